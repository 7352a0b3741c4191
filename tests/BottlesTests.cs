/*
 * Exercises the bottle scene by advancing simulated time and raising triggers and collisions
 * directly, then checks score, diamonds, throw timing and lives. A bottle first appears 2 s after
 * loading, so each test waits at least that long before it looks for one. Arrow hits and floor
 * contacts are simulated with Engine.Trigger rather than physics, and the Run that follows lets
 * the game process them.
 */
using UnityEngine;
using Xunit;

public class BottlesTests : GameTest {
    [Fact]
    public void ArrowBreaksBottleAndThreeFallenBottlesEndTheGame() {
        Load("PlayBottles");
        Engine.Run(2f);
        Bottle bottle = Find<Bottle>();
        Arrow arrow = Program.Shoot();
        Assert.NotNull(arrow);
        // The arrow's trigger contact alone is enough to score and destroy the bottle.
        Engine.Trigger(arrow.gameObject, bottle.gameObject);
        Engine.Run(0.1f);
        MenuInGame menu = Find<MenuInGame>();
        Assert.Equal("1", menu.scoreText.text);
        Assert.Equal(1, PlayerPrefs.GetInt("diamonds"));
        Assert.True(bottle == null);

        GameObject floor = GameObject.Find("Floor");
        // Each pass waits 2 s for a new bottle and drops it on the floor; the third drop ends the
        // game.
        for (int i = 0; i < 3; i++) {
            Engine.Run(2f);
            Engine.Trigger(Find<Bottle>().gameObject, floor);
        }
        Engine.Run(0.1f);
        Assert.True(menu.GetIsGameOver());
        Assert.True(menu.panelGameOver.activeSelf);
        // No bottle appears during five more seconds, so throwing stops after game over.
        Engine.Run(5f);
        Assert.Empty(Object.FindObjectsOfType<Bottle>());
    }

    static int Bottles() {
        return Object.FindObjectsOfType<Bottle>().Length;
    }

    [Fact]
    public void ThrowIntervalFallsWithTheScoreToOneSecond() {
        Load("PlayBottles");
        Engine.Run(3.85f); // the first bottle came at 2 s; the next is due 2 s later
        Assert.Equal(1, Bottles());
        // After these eight increments the second bottle is present by 3.95 s.
        for (int i = 0; i < 8; i++) {
            BaseGameManager.instance.IncScore();
        }
        Engine.Run(0.1f);
        Assert.Equal(2, Bottles());
        Engine.Run(0.9f); // at score 8 the interval is the 1 s floor, not 0.4 s
        Assert.Equal(2, Bottles());
        // The third bottle is absent at 4.85 s and present at 4.95 s.
        Engine.Run(0.1f);
        Assert.Equal(3, Bottles());
    }

    [Fact]
    public void BottleScoresOnceHoweverManyContacts() {
        Load("PlayBottles");
        Engine.Run(2f);
        Bottle bottle = Find<Bottle>();
        Arrow arrow = Program.Shoot();
        Engine.Trigger(arrow.gameObject, bottle.gameObject);
        // The same arrow touches the bottle twice, once by trigger and once by collision, yet
        // score and diamonds rise by one only.
        Engine.Collide(arrow.gameObject, bottle.gameObject, new Vector2(12f, 6f));
        Engine.Run(0.1f);
        Assert.Equal(1, BaseGameManager.instance.GetScore());
        Assert.Equal(1, PlayerPrefs.GetInt("diamonds"));
    }

    [Fact]
    public void OnlyBottlesOnTheFloorCostALife() {
        Load("PlayBottles");
        BottlesGameManager manager = (BottlesGameManager)BaseGameManager.instance;
        GameObject floor = GameObject.Find("Floor");
        GameObject rock = new GameObject("Rock");
        rock.AddComponent<Collider2D>();
        // An object that is not a bottle is destroyed on reaching the floor without costing a
        // life, so imageTry1 stays unrotated.
        Engine.Trigger(rock, floor);
        Engine.Run(0.1f);
        Assert.True(rock == null);
        Assert.Equal(0f, manager.imageTry1.rectTransform.localEulerAngles.z);
        Engine.Run(2f);
        Engine.Trigger(Find<Bottle>().gameObject, floor);
        // A bottle on the floor costs a life at once, turning imageTry1 to 180 degrees with no
        // extra Run needed.
        Assert.Equal(180f, manager.imageTry1.rectTransform.localEulerAngles.z);
    }
}
