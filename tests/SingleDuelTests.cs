/*
 * Plays single duels in PlaySingle: health, kills, reloading and aiming. The constructor loads the
 * scene and keeps the manager in a field. Drag turns two screen points into a press, a move and a
 * release, and Hit throws a copy of an archer's own arrow prefab at one body part. Both use the
 * same contact point. The velocity checks follow worked numbers, so a drag of length 0.8 gives a
 * speed of 16.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class SingleDuelTests : GameTest {
    static readonly Vector2 hit = new Vector2(12f, 6f);

    SingleGameManager manager;

    public SingleDuelTests() {
        Load("PlaySingle");
        manager = (SingleGameManager)BaseGameManager.instance;
    }

    /// <summary>The hero drags from one screen point to another and releases; returns the new arrow.</summary>
    static Arrow Drag(float x0, float y0, float x1, float y1) {
        // Arrows that existed before are excluded, so only the arrow fired by this drag is
        // returned; null means nothing was fired.
        Arrow[] before = Object.FindObjectsOfType<Arrow>();
        // A zero-length frame follows each press, move and release, so input is read at each step.
        Engine.Touch(new Vector3(x0, y0, 0f), true);
        Engine.Run(0f);
        Engine.Touch(new Vector3(x1, y1, 0f), true);
        Engine.Run(0f);
        Engine.Touch(new Vector3(x1, y1, 0f), false);
        Engine.Run(0f);
        return Object.FindObjectsOfType<Arrow>().Except(before).FirstOrDefault();
    }

    /// <summary>A fresh copy of the archer's arrow hits that part of the archer.</summary>
    static void Hit(RagdollWithBow archer, string part) {
        // The prefab copy hits the part directly with no shot fired, so reloading plays no part.
        Engine.Collide(Object.Instantiate(archer.arrowPrefab), Program.Part(archer, part), hit);
    }

    static void AssertVelocity(float x, float y, Arrow arrow) {
        Vector2 v = arrow.GetComponent<Rigidbody2D>().velocity;
        Assert.Equal(x, v.x, 0.01f);
        Assert.Equal(y, v.y, 0.01f);
    }

    [Fact]
    public void HeroKillsAnEnemyAndTheNextOneShootsHimDead() {
        RagdollWithBow enemy = manager.enemy;
        Assert.Equal("0", SkinsManager.instance.diamondsText.text);
        // A body hit takes health from 2 to 1 and shrinks the green bar to half scale.
        Engine.Collide(Program.Shoot().gameObject, Program.Part(enemy, "telo"), hit);
        Assert.Equal(1, enemy.currentHealth);
        Assert.Equal(0.5f, enemy.healthGreen.transform.localScale.x);

        // The 0.6 s covers the 0.5 s reload before the second shot.
        Engine.Run(0.6f);
        Engine.Collide(Program.Shoot().gameObject, Program.Part(enemy, "golova"), hit);
        Engine.Run(0.1f);
        Assert.True(enemy.isDead);
        Assert.Equal("1", Find<MenuInGame>().scoreText.text);
        Assert.Equal(1, PlayerPrefs.GetInt("diamonds"));
        // A head kill scores 1 and gives 1 diamond, and a new enemy at full health of 2 takes the
        // old one's place.
        Assert.NotSame(enemy, manager.enemy);
        Assert.Equal(2, manager.enemy.currentHealth);

        // After 4 s the new enemy has shot. Its arrow is found by its layer, and when it hits the
        // hero's head the game is over.
        Engine.Run(4f);
        Arrow enemyArrow = Object.FindObjectsOfType<Arrow>().First(a => a.gameObject.layer == LayerMask.NameToLayer("EnemyArrow"));
        Engine.Collide(enemyArrow.gameObject, Program.Part(manager.hero, "golova"), hit);
        Engine.Run(0.1f);
        Assert.True(Find<MenuInGame>().GetIsGameOver());
    }

    [Fact]
    public void DrawShorterThanTheDeadZoneFiresNothing() {
        Assert.Null(Drag(1000f, 600f, 800f, 600f)); // 1.85 world units: length 0.17 < 0.2
        Assert.NotNull(Program.Shoot());
    }

    [Fact]
    public void NoArrowWhileReloadingOrWithShootingOff() {
        Assert.NotNull(Program.Shoot());
        Engine.Run(0.4f);
        Assert.Null(Program.Shoot()); // reloading for 0.5 s
        Engine.Run(0.1f);
        Assert.NotNull(Program.Shoot());
        Engine.Run(0.6f);
        manager.hero.SetAccessShoot(false);
        Assert.Null(Program.Shoot());
    }

    [Fact]
    public void BodyTakesOneHeadTwoHealthStopsAtZeroAndTheDeadTakeNoHits() {
        SoundManager.instance = null; // as in a scene started without the main menu's managers
        RagdollWithBow first = manager.enemy;
        // A head hit takes two health, so health goes from 1 to 0 and no lower. A hit on the dead
        // enemy changes nothing, and the score stays at 1.
        Hit(first, "telo");
        Assert.Equal(1, first.currentHealth);
        Hit(first, "golova");
        Assert.Equal(0, first.currentHealth);
        Hit(first, "telo");
        Assert.Equal(1, manager.GetScore());
        RagdollWithBow second = manager.enemy;
        Assert.NotSame(first, second);

        Engine.Run(0.1f);
        // A head hit kills the new enemy, at 2 health, in one blow, bringing the score to 2.
        Hit(second, "golova");
        Assert.True(second.isDead);
        Assert.Equal(2, manager.GetScore());
    }

    [Fact]
    public void ArrowPowerIsDrawLengthTimes1000AimedWithin60Degrees() {
        // drag (-3, -4) world units: length (5 - 1) / 5 = 0.8, power 800 along (0.6, 0.8); x 0.02 per AddForce
        AssertVelocity(9.6f, 12.8f, Drag(1200f, 800f, 876f, 368f));
        // The 0.6 s lets the reload finish before the second drag.
        Engine.Run(0.6f);
        // a long steep drag up: aim clamped to -60 degrees, length clamped to 1
        AssertVelocity(10f, -17.32f, Drag(1200f, 20f, 1100f, 1060f));
    }

    [Fact]
    public void EnemyArrowFliesMirroredOnItsLayerWithItsSkin() {
        RagdollWithBow enemy = manager.enemy;
        Vector2 start = enemy.transform.position;
        // Drag (4, -3) from the enemy's own position has length 5, giving 0.8 as in the hero's
        // case. The arrow is fired opposite the drag, along (-0.8, 0.6), so its velocity is
        // (-12.8, 9.6).
        enemy.TouchBegan(start, false);
        enemy.TouchEnded(start + new Vector2(4f, -3f), false);
        Arrow arrow = Find<Arrow>();
        AssertVelocity(-12.8f, 9.6f, arrow);
        Assert.Equal(LayerMask.NameToLayer("EnemyArrow"), arrow.gameObject.layer);
        // The arrow takes its sprite from the enemy's own skin.
        Assert.Same(enemy.GetComponent<HeroSkins>().arrow1.sprite, arrow.spriteRenderer1.sprite);
    }
}
