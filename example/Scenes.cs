/*
 * Supplies the scene contents that SceneManager.LoadScene builds, as code instead of scene files.
 * Register binds each scene name to a builder. The builders create objects with Make, link their
 * fields to one another, and register templates with Engine.Prefab so they can be instantiated
 * later. The play scenes share one frame: Level adds the camera and in-game menu, and Archer
 * builds a ragdoll archer with bow, arrow and health bar. MainMenu builds the managers that later
 * scenes and Program reach through their static instances.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

/// <summary>
/// Builds in code the objects each scene would hold; every sprite is a blank placeholder.
/// </summary>
public static class Scenes {
    /// <summary>
    /// Names here must match the strings passed to SceneManager.LoadScene. Registering the same
    /// name again replaces its builder.
    /// </summary>
    public static void Register() {
        Engine.Scenes["MainMenu"] = MainMenu;
        Engine.Scenes["PlayBottles"] = PlayBottles;
        Engine.Scenes["PlaySingle"] = PlaySingle;
        // FindMatch and MoreGamesScrollOnly each hold a single component on its own object.
        Engine.Scenes["FindMatch"] = () => Make<FindMatchMultiplayer>("FindMatch");
        Engine.Scenes["PlayMultiplayer"] = PlayMultiplayer;
        Engine.Scenes["PlayApple"] = PlayApple;
        Engine.Scenes["Shop"] = Shop;
        Engine.Scenes["MoreGames"] = MoreGames;
        Engine.Scenes["MoreGamesFullscreen"] = MoreGamesFullscreen;
        Engine.Scenes["MoreGamesScrollOnly"] = () => Make<MoreGamesScroll>("MoreGamesScroll");
    }

    /// <summary>
    /// The parent is set before the position, so x and y are local to the parent. For example,
    /// ArrowPoint at 0.5 under an Aim at (0.3, 0.5) sits at (0.8, 0.5) from an unscaled archer's
    /// root.
    /// </summary>
    static GameObject Make(string name, Transform parent = null, float x = 0f, float y = 0f) {
        GameObject go = new GameObject(name);
        if (parent != null) {
            go.transform.parent = parent;
        }
        go.transform.localPosition = new Vector3(x, y, 0f);
        return go;
    }

    /// <summary>
    /// Adds T to a fresh object, so each component made this way sits alone on its object unless
    /// more are added to it.
    /// </summary>
    static T Make<T>(string name, Transform parent = null, float x = 0f, float y = 0f) where T : Component, new() {
        return Make(name, parent, x, y).AddComponent<T>();
    }

    /// <summary>
    /// Only the name is set. Program reads sprite names back to tell which skin is worn.
    /// </summary>
    static Sprite Blank(string name) {
        return new Sprite { name = name };
    }

    /// <summary>The persistent managers: sound, skins and wallet, purchases, ads, leaderboards, multiplayer, FPS.</summary>
    static void MainMenu() {
        // All managers share one object named Managers, which Program looks up by that name to
        // check that it is still present in later scenes.
        GameObject managers = Make("Managers");
        managers.AddComponent<SoundManager>();
        SkinsManager skins = managers.AddComponent<SkinsManager>();
        // Two entries of each kind are built, with names ending in 1 and 2. These are the names
        // the shop and the random skin pickers choose among.
        skins.skins = new SkinInfo[2];
        skins.bows = new BowInfo[2];
        skins.arrows = new ArrowInfo[2];
        for (int i = 0; i < 2; i++) {
            string n = (i + 1).ToString();
            skins.skins[i] = new SkinInfo { name = "skin" + n, golova = Blank("golova" + n), telo = Blank("telo" + n),
                rukaVerh = Blank("rukaVerh" + n), rukaNiz = Blank("rukaNiz" + n), nogaVerh = Blank("nogaVerh" + n), nogaNiz = Blank("nogaNiz" + n) };
            // Color(i, 0, 0) makes the string color black for the first bow and red for the
            // second.
            skins.bows[i] = new BowInfo { name = "bow" + n, bow = Blank("bow" + n), colorTeteva = new Color(i, 0f, 0f) };
            // All three arrow sprites of a set share one name, such as arrow2.
            skins.arrows[i] = new ArrowInfo { name = "arrow" + n, arrow1 = Blank("arrow" + n), arrow2 = Blank("arrow" + n), arrow3 = Blank("arrow" + n) };
        }
        // The text is attached after SkinsManager was added, so a refresh before this point finds
        // no text, which RefreshAllAvailables skips.
        skins.diamondsText = Make<Text>("DiamondsText", managers.transform);
        managers.AddComponent<IAPManager>();
        managers.AddComponent<AdmobManager>();
        managers.AddComponent<GooglePlayServicesManager>();
        managers.AddComponent<MultiplayerController>();
        managers.AddComponent<FPSManager>();
    }

    static void PlayBottles() {
        Level(PlayMode.Bottle);
        // The three try images are children of the lives panel, so hiding the panel hides them
        // all.
        BottlesGameManager manager = Make<BottlesGameManager>("GameManager");
        manager.panelLives = Make("PanelLives");
        manager.imageTry1 = Make<Image>("Try1", manager.panelLives.transform);
        manager.imageTry2 = Make<Image>("Try2", manager.panelLives.transform);
        manager.imageTry3 = Make<Image>("Try3", manager.panelLives.transform);
        Archer("Hero", -6f, false);

        // The bottle built here is the template: it is registered with Engine.Prefab and given to
        // the spawner.
        GameObject bottle = Make("Bottle");
        bottle.tag = "Bottle";
        bottle.AddComponent<Explodable>();
        bottle.AddComponent<ExplosionForce>();
        // Kinematic, so gravity and forces do not move it; its motion comes from code.
        bottle.AddComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Kinematic;
        bottle.AddComponent<Collider2D>();
        // The spawner sits at (2, -6), below and to the right of the hero at (-6, -2).
        BottlesSpawner spawner = Make<BottlesSpawner>("BottlesSpawner", null, 2f, -6f);
        spawner.bottlePrefab = bottle.AddComponent<Bottle>();
        Engine.Prefab(bottle);
        // The floor at y -8 carries RemoveToContact. Program triggers bottles against it to count
        // falls.
        Make<Collider2D>("Floor", null, 0f, -8f).gameObject.AddComponent<RemoveToContact>();
    }

    static void PlaySingle() {
        Level(PlayMode.Single);
        SingleGameManager manager = Make<SingleGameManager>("GameManager");
        Archer("Hero", -6f, false);
        // The live enemy and the template are built the same way, but only the template goes to
        // Engine.Prefab. AddNewEnemy instantiates it after a death.
        manager.enemy = Archer("Enemy", 6f, true);
        manager.prefabEnemy = Archer("Enemy", 6f, true);
        Engine.Prefab(manager.prefabEnemy.gameObject);
        // Water at y -7 carries WaterPhysics. Program triggers the dead enemy's bow against it.
        Make<Collider2D>("Water", null, 0f, -7f).gameObject.AddComponent<WaterPhysics>();
    }

    static void PlayMultiplayer() {
        Level(PlayMode.Multiplayer);
        MultiplayerGameManager manager = Make<MultiplayerGameManager>("GameManager");
        Archer("Hero", -6f, false);
        // Without this enemy, OnRealTimeMessageReceived drops every opponent message.
        manager.enemy = Archer("Enemy", 6f, true);
    }

    /// <summary>The man stands on the cart with the apple spawner on his head.</summary>
    static void PlayApple() {
        Level(PlayMode.Apple);
        AppleGameManager manager = Make<AppleGameManager>("GameManager");
        // The apple template is kinematic and has a collider so that arrow contacts can reach it.
        manager.prefabApple = Make<Apple>("Apple");
        manager.prefabApple.gameObject.AddComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Kinematic;
        manager.prefabApple.gameObject.AddComponent<Collider2D>();
        Engine.Prefab(manager.prefabApple.gameObject);
        Archer("Hero", -6f, false);

        // The cart stands at (2, -3) with its wheels half a unit below it. The man is its child at
        // 1 unit above, so moving the cart carries him along.
        Telega telega = Make<Telega>("Telega", null, 2f, -3f);
        telega.wheel1 = Make("Wheel1", telega.transform, -0.5f, -0.5f).transform;
        telega.wheel2 = Make("Wheel2", telega.transform, 0.5f, -0.5f).transform;
        GameObject man = Make("Man", telega.transform, 0f, 1f);
        man.AddComponent<Animator>();
        man.AddComponent<AudioSource>();
        // Only golova is raised, by 1 unit. These parts are direct children of the man, which is
        // what Program's Part needs to find telo.
        foreach (string part in new[] { "golova", "telo", "noga" }) {
            GameObject body = Make(part, man.transform, 0f, part == "golova" ? 1f : 0f);
            body.AddComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Kinematic;
            body.AddComponent<Collider2D>();
        }
        man.AddComponent<RagdollRefreshJointsScript>();
        // The apple spawner rides 1.6 units above the man, which is 0.6 above golova.
        man.AddComponent<RagdollWithApple>().spawnerApple = Make("SpawnerApple", man.transform, 0f, 1.6f).transform;
    }

    static void Shop() {
        ShopDiamondsButtons shop = Make<ShopDiamondsButtons>("ShopDiamondsButtons");
        shop.rewardedButton = Make("RewardedButton", shop.transform);
        // Starts hidden; ShopDiamondsButtons.Start sets whether it shows.
        shop.rewardedButton.SetActive(false);
        // The hero at x 0 is the figure whose worn skins the shop changes and Program reads.
        Archer("Hero", 0f, false);
    }

    static void MoreGames() {
        MoreGamesManager manager = Make<MoreGamesManager>("MoreGamesManager");
        // Two games, so ResetMiniGame picks index 0 or 1.
        manager.games = new[] {
            new GameInfo { name = "Game A", url = "https://play.google.com/store/apps/details?id=com.example.gamea", preview = Blank("previewA") },
            new GameInfo { name = "Game B", url = "https://play.google.com/store/apps/details?id=com.example.gameb", preview = Blank("previewB") }
        };
        Make<MoreGamesTryThisGame>("TryThisGame");
        // One button per enum value, named for example ButtonRandomMiniButton. Program selects the
        // buttons by typeButton.
        foreach (TypeMoreGamesButton type in System.Enum.GetValues(typeof(TypeMoreGamesButton))) {
            Make<ButtonMoreGames>("Button" + type).typeButton = type;
        }
    }

    static void MoreGamesFullscreen() {
        // Both images are children of the fullscreen object.
        MGFullscreen fullscreen = Make<MGFullscreen>("MGFullscreen");
        fullscreen.imageBkg = Make<Image>("Bkg", fullscreen.transform);
        fullscreen.imageGamePreview = Make<Image>("GamePreview", fullscreen.transform);
    }

    /// <summary>Camera and the in-game menu: score, game-over panel, "+N" popup prefab.</summary>
    static MenuInGame Level(PlayMode mode) {
        // The camera is pulled back to z -10, so objects at z 0 lie in front of it.
        Make<Camera>("Main Camera").transform.position = new Vector3(0f, 0f, -10f);
        MenuInGame menu = Make<MenuInGame>("MenuInGame");
        menu.playMode = mode;
        menu.scoreText = Make<Text>("ScoreText", menu.transform);
        menu.scoreText.text = "0";
        menu.panelGameOver = Make("PanelGameOver", menu.transform);
        menu.panelGameOver.SetActive(false);
        menu.textGameOverScore = Make<Text>("GameOverScore", menu.panelGameOver.transform);
        menu.textGameOverResult = Make<Text>("GameOverResult", menu.panelGameOver.transform);
        // The popup template carries a TextMeshProUGUI for its count and is registered with
        // Engine.Prefab so that AddPlusDiamonds can instantiate it.
        menu.prefabPlusDiamonds = Make<PlusDiamonds>("PlusDiamonds");
        menu.prefabPlusDiamonds.diamondsText = menu.prefabPlusDiamonds.gameObject.AddComponent<TextMeshProUGUI>();
        Engine.Prefab(menu.prefabPlusDiamonds.gameObject);
        return menu;
    }

    /// <summary>
    /// An archer standing at (x, -2): body parts named as the skins and the code expect, the bow
    /// with its strings and held arrow under the aim, the health bar and, for the hero, the touch
    /// circles. An enemy faces left and wears random skins.
    /// </summary>
    public static RagdollWithBow Archer(string name, float x, bool isEnemy) {
        // Every archer stands at y -2. The callers place the hero at x -6 and the enemy at x 6.
        GameObject root = Make(name, null, x, -2f);
        // A scale of -1 on x mirrors the enemy to face left, and it also mirrors the local offsets
        // of all its children.
        root.transform.localScale = new Vector3(isEnemy ? -1f : 1f, 1f, 1f);
        Animator animator = root.AddComponent<Animator>();
        // The controller lists a single clip, AimingWithBow.
        animator.runtimeAnimatorController = new RuntimeAnimatorController { animationClips = new[] { new AnimationClip { name = "AimingWithBow" } } };
        root.AddComponent<AudioSource>();
        HeroSkins skins = root.AddComponent<HeroSkins>();
        skins.needRandomSkin = isEnemy;
        // The array order matches names and the skin fields assigned below: index 0 is golova, 1
        // is telo, then the eight limb parts.
        SpriteRenderer[] parts = new SpriteRenderer[10];
        string[] names = { "golova", "telo", "rukaRT", "rukaRB", "rukaLT", "rukaLB", "nogaRT", "nogaRB", "nogaLT", "nogaLB" };
        for (int i = 0; i < parts.Length; i++) {
            // Only golova is raised, by 1 unit; the other nine parts sit at the root.
            parts[i] = Make<SpriteRenderer>(names[i], root.transform, 0f, i == 0 ? 1f : 0f);
            parts[i].gameObject.AddComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Kinematic;
            parts[i].gameObject.AddComponent<Collider2D>();
            HingeJoint2D joint = parts[i].gameObject.AddComponent<HingeJoint2D>();
            // Each joint may swing at most 30 degrees either way.
            joint.limits = new JointAngleLimits2D { min = -30f, max = 30f };
        }
        skins.golova = parts[0];
        skins.telo = parts[1];
        skins.rukaRT = parts[2];
        skins.rukaRB = parts[3];
        skins.rukaLT = parts[4];
        skins.rukaLB = parts[5];
        skins.nogaRT = parts[6];
        skins.nogaRB = parts[7];
        skins.nogaLT = parts[8];
        skins.nogaLB = parts[9];
        root.AddComponent<RagdollRefreshJointsScript>();

        RagdollWithBow archer = root.AddComponent<RagdollWithBow>();
        archer.isEnemy = isEnemy;
        // Aim sits at (0.3, 0.5) from the root. The bow and the held arrow are its children, so
        // they move with it.
        archer.aimObject = Make("Aim", root.transform, 0.3f, 0.5f);
        archer.transformForArrow = Make("ArrowPoint", archer.aimObject.transform, 0.5f).transform;
        skins.bow = Make<SpriteRenderer>("Bow", archer.aimObject.transform);
        archer.bowBody = skins.bow.gameObject;
        // The bow gets its own collider, so it can touch the water separately from the body.
        archer.bowBody.AddComponent<Collider2D>();
        skins.bowString1 = Make<SpriteRenderer>("String1", archer.bowBody.transform);
        skins.bowString2 = Make<SpriteRenderer>("String2", archer.bowBody.transform);
        archer.bowString1 = skins.bowString1.transform;
        archer.bowString2 = skins.bowString2.transform;
        archer.arrowBody = Make("Arrow", archer.aimObject.transform);
        skins.arrow1 = Make<SpriteRenderer>("Arrow1", archer.arrowBody.transform);
        skins.arrow2 = Make<SpriteRenderer>("Arrow2", archer.arrowBody.transform);
        skins.arrow3 = Make<SpriteRenderer>("Arrow3", archer.arrowBody.transform);
        // The health bar sits 2 units above the root. Program reads HealthGreen's x scale as the
        // bar's fill.
        archer.healthViewObject = Make("Health", root.transform, 0f, 2f);
        archer.healthGreen = Make("HealthGreen", archer.healthViewObject.transform);
        // Touch circles are made only for the hero. They are root-level objects, so the archer's
        // scale does not apply to them, and both start hidden.
        if (!isEnemy) {
            archer.touchCircleBegin = Make<SpriteRenderer>("TouchBegin").gameObject;
            archer.touchCircleEnd = Make<SpriteRenderer>("TouchEnd").gameObject;
            archer.touchCircleEnd.AddComponent<LineRenderer>();
            archer.touchCircleBegin.SetActive(false);
            archer.touchCircleEnd.SetActive(false);
        }
        // Each archer gets a separate arrow template.
        archer.arrowPrefab = ArrowPrefab();
        return archer;
    }

    static GameObject ArrowPrefab() {
        // Tagged Arrow, kinematic and with a collider. Its three sprite renderers match the three
        // sprites of an ArrowInfo.
        Arrow arrow = Make<Arrow>("Arrow");
        arrow.tag = "Arrow";
        arrow.gameObject.AddComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Kinematic;
        arrow.gameObject.AddComponent<Collider2D>();
        arrow.gameObject.AddComponent<Animator>();
        arrow.gameObject.AddComponent<AudioSource>();
        arrow.trailGameObject = Make("Trail", arrow.transform);
        arrow.spriteRenderer1 = Make<SpriteRenderer>("Sprite1", arrow.transform);
        arrow.spriteRenderer2 = Make<SpriteRenderer>("Sprite2", arrow.transform);
        arrow.spriteRenderer3 = Make<SpriteRenderer>("Sprite3", arrow.transform);
        // Returns whatever Engine.Prefab returns for the template.
        return Engine.Prefab(arrow.gameObject);
    }
}
