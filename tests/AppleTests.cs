/*
 * Drives the apple scene through simulated time, key presses and arrow collisions, then checks
 * score, diamonds, cart position and game over. Every helper acts and then advances the engine
 * long enough for the game to react, so each assertion depends on the waits before it. Play waits
 * 0.5 s because the first apple exists only after the scene has run. ShootAt advances 0.1 s so the
 * hit is handled before anything is checked.
 */
using UnityEngine;
using Xunit;

public class AppleTests : GameTest {
    static AppleGameManager Play() {
        Load("PlayApple");
        Engine.Run(0.5f);
        return (AppleGameManager)BaseGameManager.instance;
    }

    static void ShootAt(GameObject target) {
        // Fires a new arrow and reports its collision with the target at a fixed contact point.
        // Call this only while shooting is allowed, since Shoot returns null while the cart moves.
        Engine.Collide(Program.Shoot().gameObject, target, new Vector2(12f, 6f));
        Engine.Run(0.1f);
    }

    static float CartX(AppleGameManager manager) {
        return manager.telega.transform.position.x;
    }

    static void Steps(KeyCode key, int count) {
        for (int i = 0; i < count; i++) {
            Engine.Key(key);
            // Waiting 1.1 s lets a key-driven step finish, so each press starts from rest.
            Engine.Run(1.1f);
        }
    }

    [Fact]
    public void HitAppleScoresThenTheCartMovesAndAnArrowInTheManEndsTheGame() {
        Load("PlayApple");
        // Straight after loading no apple exists; one appears only after the scene has run 0.5 s.
        Assert.True(Find<Apple>() == null);
        Engine.Run(0.5f);
        AppleGameManager manager = (AppleGameManager)BaseGameManager.instance;
        Apple apple = Find<Apple>();
        Assert.Same(manager.enemy.spawnerApple, apple.transform.parent);
        float start = CartX(manager);

        ShootAt(apple.gameObject);
        MenuInGame menu = Find<MenuInGame>();
        Assert.Equal("1", menu.scoreText.text);
        Assert.Equal(1, PlayerPrefs.GetInt("diamonds"));
        Assert.True(apple == null);
        // At 1.2 s after the hit the cart has moved right but not finished, and no arrow can be
        // fired yet.
        Engine.Run(1.2f);
        Assert.True(CartX(manager) > start);
        Assert.Null(Program.Shoot());

        // By 2.5 s after the hit the cart rests one step, 2 units, to the right, and a new apple
        // has spawned.
        Engine.Run(1.3f);
        Assert.Equal(start + 2f, CartX(manager), 3);
        Assert.True(Find<Apple>() != null);
        // Hitting the part named telo ends the game.
        ShootAt(Program.Part(manager.enemy, "telo"));
        Assert.True(menu.GetIsGameOver());
        Assert.True(menu.panelGameOver.activeSelf);
    }

    [Fact]
    public void EachCartMoveAddsOneDiamondToTheNextApple() {
        Play();
        ShootAt(Find<Apple>().gameObject);
        // Waits out the 2.5 s cart move so that a second apple exists.
        Engine.Run(2.5f);
        ShootAt(Find<Apple>().gameObject);
        Assert.Equal("2", Find<MenuInGame>().scoreText.text);
        // The first apple gave 1 diamond and the apple after one cart move gives 2, for a total of
        // 3.
        Assert.Equal(1 + 2, PlayerPrefs.GetInt("diamonds"));
    }

    [Fact]
    public void CartStaysWithinTenStepsRightOfItsStart() {
        AppleGameManager manager = Play();
        float start = CartX(manager);
        // A left step from the start is refused, because the start is the leftmost position.
        Steps(KeyCode.A, 1);
        Assert.Equal(start, CartX(manager), 3);
        Engine.Key(KeyCode.D);
        Engine.Run(0.5f);
        Steps(KeyCode.D, 1); // pressed again mid-step: the step still ends one step right
        Assert.Equal(start + 2f, CartX(manager), 3);
        // From one step right, eleven presses end at start+20, ten steps of 2 units, so presses
        // past that limit are ignored.
        Steps(KeyCode.D, 11);
        Assert.Equal(start + 20f, CartX(manager), 3);
        // Eleven left presses from the right limit return exactly to start, and the extra press is
        // refused.
        Steps(KeyCode.A, 11);
        Assert.Equal(start, CartX(manager), 3);
    }

    [Fact]
    public void RefusedRightStepStillBringsANewAppleAndShooting() {
        AppleGameManager manager = Play();
        // Ten steps put the cart at its right limit; the extra 0.5 s lets the last step settle.
        Steps(KeyCode.D, 10);
        Engine.Run(0.5f);
        float end = CartX(manager);
        int apples = Object.FindObjectsOfType<Apple>().Length;

        ShootAt(Find<Apple>().gameObject);
        Assert.Equal(apples - 1, Object.FindObjectsOfType<Apple>().Length);
        // After 1.6 s the cart has not moved, yet the apple count is restored and an arrow can be
        // fired again.
        Engine.Run(1.6f);
        Assert.Equal(end, CartX(manager), 3);
        Assert.Equal(apples, Object.FindObjectsOfType<Apple>().Length);
        Assert.NotNull(Program.Shoot());
    }

    [Fact]
    public void HitsOnTheManAfterTheFirstCountForNothing() {
        AppleGameManager manager = Play();
        AudioSource voice = manager.enemy.GetComponent<AudioSource>();
        // The first hit on telo kills the man and plays his voice once.
        ShootAt(Program.Part(manager.enemy, "telo"));
        Assert.True(manager.enemy.isDead);
        Assert.Equal(1, voice.played);

        Engine.Run(0.5f);
        GameObject head = Program.Part(manager.enemy, "golova");
        // A later hit on golova neither replays the voice nor sets the head moving.
        ShootAt(head);
        Assert.Equal(1, voice.played);
        Assert.Equal(Vector2.zero, head.GetComponent<Rigidbody2D>().velocity);
    }
}
