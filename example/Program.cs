/*
 * Drives the game from the command line as a scripted player. Main checks that every argument
 * names an entry in plays, registers the scene builders, loads MainMenu, then runs each requested
 * play in argument order. Each play loads its scene and advances time with Engine.Run. It acts
 * through Shoot's drag gesture or direct Engine.Trigger and Engine.Collide contacts, then prints
 * what the scene shows through Screen or Console. All plays read the same managers built by
 * MainMenu and the diamonds count in PlayerPrefs, so a run of several scenes carries the wallet
 * from one to the next.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GooglePlayGames;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Plays as the host would: loads MainMenu, then each scene named on the command line in turn, and
/// plays a short round there with touches and contacts, printing what the screen shows.
/// </summary>
public static class Program {
    /// <summary>
    /// Maps each accepted argument to its play. The keys are also the list printed in the usage
    /// text, so an entry here is what makes a play reachable.
    /// </summary>
    static readonly Dictionary<string, Action> plays = new Dictionary<string, Action> {
        { "PlayBottles", PlayBottles }, { "PlaySingle", PlaySingle }, { "FindMatch", FindMatch },
        { "PlayApple", PlayApple }, { "Shop", Shop }, { "MoreGames", MoreGames }
    };

    public static int Main(string[] args) {
        // Any unknown name rejects the whole run before anything loads. "Shop Foo" prints usage
        // and returns 1, while "Shop Shop" is accepted and plays the shop twice.
        if (args.Length == 0 || args.Any(a => !plays.ContainsKey(a))) {
            Console.WriteLine("usage: dotnet run --project example -- SCENE [SCENE...]");
            Console.WriteLine("scenes: " + string.Join(" ", plays.Keys));
            return 1;
        }
        // Builders are registered before the first LoadScene so that the scene names resolve to
        // the code in Scenes.
        Scenes.Register();
        SceneManager.LoadScene("MainMenu");
        // Engine.Run takes seconds of game time, as the 5 s message in PlayBottles reads it. Here
        // 0.1 s passes before the frame rate and wallet are read.
        Engine.Run(0.1f);
        Console.WriteLine("[screen] main menu: target frame rate " + Application.targetFrameRate + ", wallet " + Wallet());
        foreach (string scene in args) {
            plays[scene]();
        }
        return 0;
    }

    /// <summary>
    /// Returns one loaded object of type T, or null when none exists. Callers that dereference the
    /// result depend on the current scene having built one.
    /// </summary>
    static T Find<T>() where T : UnityEngine.Object {
        return UnityEngine.Object.FindObjectOfType<T>();
    }

    /// <summary>
    /// Reads the same "diamonds" key that SkinsManager.IncDiamonds writes, giving 0 before any
    /// diamonds are earned.
    /// </summary>
    static string Wallet() {
        return PlayerPrefs.GetInt("diamonds", 0).ToString();
    }

    static void Screen(string what) {
        // Needs a MenuInGame in the current scene, so only the play scenes built through
        // Scenes.Level can use it. The game-over part is appended only once MenuInGame.GameOver
        // has run.
        MenuInGame menu = Find<MenuInGame>();
        Console.WriteLine("[screen] " + what + " | score " + menu.scoreText.text + ", wallet " + SkinsManager.instance.diamondsText.text
            + (menu.GetIsGameOver() ? ", GAME OVER (score " + menu.textGameOverScore.text + ") " + menu.textGameOverResult.text : ""));
    }

    /// <summary>A drag down and left, then the release; returns the arrow it fired.</summary>
    public static Arrow Shoot() {
        // Arrows present before the gesture are recorded so that the new one can be found by
        // difference afterwards.
        Arrow[] before = UnityEngine.Object.FindObjectsOfType<Arrow>();
        // The drag runs from (1060, 600) to (660, 400) in screen units, which is 400 left and 200
        // down, and is released where it ends.
        Vector3 start = new Vector3(1060f, 600f, 0f), end = new Vector3(660f, 400f, 0f);
        // Each touch is followed by a zero-length Run, so began, moved and ended are handled one
        // at a time in that order.
        Engine.Touch(start, true);
        Engine.Run(0f);
        Engine.Touch(end, true);
        Engine.Run(0f);
        Engine.Touch(end, false);
        Engine.Run(0f);
        // FirstOrDefault yields null when the gesture fired nothing. PlayApple reads that null as
        // a blocked shot.
        return UnityEngine.Object.FindObjectsOfType<Arrow>().Except(before).FirstOrDefault();
    }

    public static GameObject Part(Component archer, string name) {
        // Searches only the direct children of the archer by exact name and throws when none
        // matches, so it depends on the part names Scenes gives.
        return archer.transform.Cast<Transform>().First(t => t.name == name).gameObject;
    }

    static void PlayBottles() {
        SceneManager.LoadScene("PlayBottles");
        // The manager is taken right after the load, before any time passes.
        BottlesGameManager manager = (BottlesGameManager)BaseGameManager.instance;
        GameObject floor = GameObject.Find("Floor");
        // After 2.1 s, Find<Bottle> assumes that a bottle has been thrown and is present.
        Engine.Run(2.1f);
        Bottle bottle = Find<Bottle>();
        Screen("a bottle is thrown up from " + bottle.transform.position);
        Arrow arrow = Shoot();
        Screen("the hero's arrow flies at " + arrow.GetComponent<Rigidbody2D>().velocity);
        // The hit is made as a direct contact, so the result does not depend on the arrow's flight
        // path.
        Engine.Trigger(arrow.gameObject, bottle.gameObject);
        Engine.Run(0.1f);
        Screen("the arrow breaks the bottle");
        for (int i = 0; i < 3; i++) {
            Engine.Run(2f);
            Engine.Trigger(Find<Bottle>().gameObject, floor);
            Engine.Run(0.1f);
            // Lives are counted as the try images whose z rotation is exactly 0, so an image
            // turned by any angle counts as a spent try.
            int lives = new[] { manager.imageTry1, manager.imageTry2, manager.imageTry3 }.Count(image => image.rectTransform.localEulerAngles.z == 0f);
            Screen("a bottle falls to the floor: lives " + lives + ", lives panel " + (manager.panelLives.activeSelf ? "shown" : "hidden"));
        }
        // Counts the bottles still present 5 s after the third fall, to show whether spawning goes
        // on.
        Engine.Run(5f);
        Screen("bottles in the air 5 s later: " + UnityEngine.Object.FindObjectsOfType<Bottle>().Length);
    }

    static void PlaySingle() {
        SceneManager.LoadScene("PlaySingle");
        Engine.Run(0.1f);
        SingleGameManager manager = (SingleGameManager)BaseGameManager.instance;
        // The first enemy is kept in a local so that its state can still be read after
        // manager.enemy moves on to the next one.
        RagdollWithBow enemy = manager.enemy;
        Screen("the duel begins");
        // Arrows flying toward the enemy pass (12, 6) as the third argument. Arrows flying the
        // other way pass the mirrored (-12, 6).
        Engine.Collide(Shoot().gameObject, Part(enemy, "telo"), new Vector2(12f, 6f));
        Screen("the arrow hits the enemy's body: health " + enemy.currentHealth + ", bar " + enemy.healthGreen.transform.localScale.x);
        // 0.6 s passes between the body hit and the head hit.
        Engine.Run(0.6f);
        Engine.Collide(Shoot().gameObject, Part(enemy, "golova"), new Vector2(12f, 6f));
        Screen("the arrow hits the enemy's head: dead " + enemy.isDead + ", next enemy " + manager.enemy.name + " at " + manager.enemy.transform.position);
        // The contact is triggered on the dead enemy's bow, which Scenes.Archer gives a collider
        // of its own.
        Engine.Trigger(enemy.bowBody, GameObject.Find("Water"));
        Screen("the dead enemy's bow falls into the water: gravity " + enemy.bowBody.GetComponent<Rigidbody2D>().gravityScale);
        Engine.Run(5f);
        // After 5 s the first enemy's object is expected to be gone, and the Unity null comparison
        // then reports true.
        Screen("the dead enemy is removed: " + (enemy == null));
        // The enemy's shot is picked out by its layer, which separates it from the hero's arrows
        // still in the scene. First throws if the enemy has not shot yet.
        Arrow enemyArrow = UnityEngine.Object.FindObjectsOfType<Arrow>().First(a => a.gameObject.layer == LayerMask.NameToLayer("EnemyArrow"));
        Screen("the enemy shoots back at " + enemyArrow.GetComponent<Rigidbody2D>().velocity);
        Engine.Collide(enemyArrow.gameObject, Part(manager.hero, "golova"), new Vector2(-12f, 6f));
        Engine.Run(0.1f);
        Screen("the enemy's arrow hits the hero's head");
    }

    static void FindMatch() {
        SceneManager.LoadScene("FindMatch");
        Engine.Run(0.1f);
        // OnRoomConnected calls FindMatchMultiplayer.Play. After that, a MultiplayerGameManager is
        // looked up and its name printed.
        Console.WriteLine("[screen] signed in, match found: " + MultiplayerController.instance.isStartMultiplayerMatch + ", scene with " + Find<MultiplayerGameManager>().name);
        // The sent-message list is read after Shoot, so the messages produced by the shot appear
        // in it.
        List<byte[]> wire = PlayGamesPlatform.Instance.RealTime.Sent;
        Shoot();
        foreach (byte[] message in wire) {
            // Decodes with SendMyUpdate's layout: the type byte at index 0 and floats at offsets
            // 1, 5, 9 and 13.
            Console.WriteLine("[wire] type " + message[0] + ", start (" + BitConverter.ToSingle(message, 1) + ", " + BitConverter.ToSingle(message, 5)
                + "), end (" + BitConverter.ToSingle(message, 9) + ", " + BitConverter.ToSingle(message, 13) + ")");
        }
        // Arrows are recorded before the replay so that the enemy's new arrow is found by
        // difference.
        Arrow[] before = UnityEngine.Object.FindObjectsOfType<Arrow>();
        // A copy is iterated, so the loop is not affected if the list changes during the replay.
        foreach (byte[] message in wire.ToList()) {
            // Each sent message is fed back as if the opponent had sent it.
            // OnRealTimeMessageReceived negates the x values, so the enemy repeats the hero's shot
            // facing the other way.
            PlayGamesPlatform.Instance.RealTime.Receive(message);
        }
        Arrow enemyArrow = UnityEngine.Object.FindObjectsOfType<Arrow>().Except(before).First();
        Screen("the opponent's shot replayed mirrored by the enemy: arrow at " + enemyArrow.GetComponent<Rigidbody2D>().velocity);
        Engine.Collide(enemyArrow.gameObject, Part(BaseGameManager.instance.hero, "golova"), new Vector2(-12f, 6f));
        Engine.Run(0.1f);
        // If the hit ends the round, MenuInGame.GameOver calls Leave, which clears the flag
        // printed here.
        Screen("the opponent's arrow hits the hero's head: match on " + MultiplayerController.instance.isStartMultiplayerMatch);
        // The matchmaking scene is loaded again to try its back button. The lookup of Managers by
        // name throws if that object is not found.
        SceneManager.LoadScene("FindMatch");
        Find<FindMatchMultiplayer>().ClickBack();
        Console.WriteLine("[screen] back from matchmaking: match on " + MultiplayerController.instance.isStartMultiplayerMatch + ", managers " + GameObject.Find("Managers").name);
    }

    static void PlayApple() {
        SceneManager.LoadScene("PlayApple");
        // 0.6 s passes before the first apple is looked up.
        Engine.Run(0.6f);
        AppleGameManager manager = (AppleGameManager)BaseGameManager.instance;
        Screen("an apple on the man's head at " + Find<Apple>().transform.position);
        // Apple.ContactWithArrow scores, credits diamonds and moves the cart, then destroys the
        // apple.
        Engine.Collide(Shoot().gameObject, Find<Apple>().gameObject, new Vector2(12f, 6f));
        Engine.Run(0.6f);
        // The second Shoot is made while the cart is moving, and a null result means that no arrow
        // was fired.
        Screen("the arrow hits the apple; shooting while the cart moves fires " + (Shoot() == null ? "nothing" : "an arrow"));
        // After 2 s the cart's position and a new apple are checked.
        Engine.Run(2f);
        Screen("the cart stands at " + manager.telega.transform.position + ", a new apple: " + (Find<Apple>() != null));
        Engine.Collide(Shoot().gameObject, Find<Apple>().gameObject, new Vector2(12f, 6f));
        Screen("the second apple is hit");
        Engine.Run(3f);
        // The last shot hits the man rather than an apple. Part finds telo among the direct
        // children of the RagdollWithApple object.
        Engine.Collide(Shoot().gameObject, Part(Find<RagdollWithApple>(), "telo"), new Vector2(12f, 6f));
        Engine.Run(0.1f);
        Screen("the arrow hits the man");
    }

    static void Shop() {
        SceneManager.LoadScene("Shop");
        Engine.Run(0.1f);
        // The rewarded button is built hidden, and ShopDiamondsButtons.Start decides whether it
        // shows.
        Console.WriteLine("[screen] shop: rewarded button " + (Find<ShopDiamondsButtons>().rewardedButton.activeSelf ? "shown" : "hidden") + ", wallet " + Wallet());
        AdmobManager.instance.ShowVideoRewarded();
        Console.WriteLine("[screen] after the rewarded video: wallet " + Wallet());
        IAPManager.instance.BuyProductID(IAPManager.pDiamonds500);
        Console.WriteLine("[screen] after buying 500 diamonds: wallet " + Wallet());
        GalriTraUtils.THIS.showToastOnUiThread("Not enough diamonds");
        HeroSkins hero = Find<HeroSkins>();
        // Each change uses a second-set name built in MainMenu. The shop is then reloaded to show
        // whether the choice outlasts the load.
        hero.ChangeBody("skin2", true);
        hero.ChangeHead("skin2", true);
        hero.ChangeBow("bow2", true);
        hero.ChangeArrow("arrow2", true);
        SceneManager.LoadScene("Shop");
        Engine.Run(0.1f);
        hero = Find<HeroSkins>();
        // Sprite names come from Scenes.Blank, so telo2, golova2, bow2 and arrow2 would mean the
        // second set is worn.
        Console.WriteLine("[screen] the shop again: the hero wears " + hero.telo.sprite.name + ", " + hero.golova.sprite.name + ", " + hero.bow.sprite.name + ", " + hero.arrow1.sprite.name);
        GooglePlayServicesManager.instance.ShowLeaderboard();
    }

    static void MoreGames() {
        // The loader component is created directly on a new object rather than through a scene,
        // and a zero-length run follows before the buttons are searched.
        new GameObject("LoadMoreGames").AddComponent<LoadMoreGamesScene>();
        Engine.Run(0f);
        ButtonMoreGames[] buttons = UnityEngine.Object.FindObjectsOfType<ButtonMoreGames>();
        // Scenes.MoreGames makes one button per TypeMoreGamesButton value, so each First here
        // finds exactly one button.
        buttons.First(b => b.typeButton == TypeMoreGamesButton.AddedOnlyScrollScene).Click();
        Console.WriteLine("[screen] the scroll-only button opens the games list on top: " + (Find<MoreGamesScroll>() != null)
            + ", managers still there: " + (GameObject.Find("Managers") != null));
        Console.WriteLine("[screen] the mini game button opens its store page:");
        buttons.First(b => b.typeButton == TypeMoreGamesButton.RandomMiniButton).Click();
        Engine.Run(0.1f);
        Console.WriteLine("[screen] more games on top: buttons left " + UnityEngine.Object.FindObjectsOfType<ButtonMoreGames>().Length
            + ", mini game " + MoreGamesManager.instance.miniGame.name + ", managers still there: " + (GameObject.Find("Managers") != null));
        // The fullscreen scene is loaded additively twice. The printed text expects the first load
        // to open the preview and the second to close at once because it was already shown.
        for (int i = 0; i < 2; i++) {
            SceneManager.LoadScene("MoreGamesFullscreen", LoadSceneMode.Additive);
            Engine.Run(0.1f);
            MGFullscreen fullscreen = Find<MGFullscreen>();
            Console.WriteLine("[screen] fullscreen preview " + (fullscreen == null ? "closed at once: already shown" : "opened"));
            // Only an opened preview is driven further; a null result just reports the early
            // close.
            if (fullscreen != null) {
                fullscreen.ShowFullscreenGame(MoreGamesManager.instance.miniGame, MoreGamesManager.instance.miniGame.preview);
                Console.WriteLine("[screen] it shows " + fullscreen.imageGamePreview.sprite.name + ": " + fullscreen.imageGamePreview.gameObject.activeSelf);
                fullscreen.ClickGame();
                Engine.Run(0.1f);
                Console.WriteLine("[screen] after its click: fullscreen closed " + (Find<MGFullscreen>() == null));
            }
        }
    }
}
