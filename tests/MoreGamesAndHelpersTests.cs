/*
 * Covers the more-games screens, how an arrow sticks and is removed, ragdoll joint limits, water's
 * gravity change and the main menu's frame rate, each test starting from the fresh MainMenu that
 * GameTest builds. Tests move time forward with Engine.Run, cause contacts with Engine.Collide or
 * Engine.Trigger, then read component state back. Several tests build their own objects by hand,
 * such as a wall or a ragdoll with hinge joints, instead of loading a scene, so the component
 * under test sees only what the test gave it.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class MoreGamesAndHelpersTests : GameTest {
    /// <summary>
    /// Counts the hinge joints in the whole scene that sit on the given object; it is used to show
    /// that a second contact adds no joint.
    /// </summary>
    static int JointsOn(GameObject go) {
        return Object.FindObjectsOfType<HingeJoint2D>().Count(j => j.gameObject == go);
    }

    /// <summary>
    /// Builds a kinematic child with a hinge joint of the given limits, turned to angle degrees
    /// about z. Kinematic lets the test tell later whether EnablePhysic made the body dynamic.
    /// </summary>
    static HingeJoint2D Joint(Transform parent, float min, float max, float angle) {
        GameObject part = new GameObject("part");
        part.transform.parent = parent;
        part.transform.localEulerAngles = new Vector3(0f, 0f, angle);
        part.AddComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Kinematic;
        HingeJoint2D joint = part.AddComponent<HingeJoint2D>();
        joint.limits = new JointAngleLimits2D { min = min, max = max };
        return joint;
    }

    [Fact]
    public void MoreGamesLoadsOnTopScrollButtonOpensListAndFullscreenPreviewOpensStoreOnce() {
        // After one zero-length frame, the loader object alone should have put more-games buttons
        // on screen; the test clicks the one of type AddedOnlyScrollScene.
        new GameObject("LoadMoreGames").AddComponent<LoadMoreGamesScene>();
        Engine.Run(0f);
        Object.FindObjectsOfType<ButtonMoreGames>().First(b => b.typeButton == TypeMoreGamesButton.AddedOnlyScrollScene).Click();
        Assert.NotNull(Find<MoreGamesScroll>());
        Engine.Run(0.1f);
        Assert.NotNull(Find<MoreGamesManager>());
        Assert.NotNull(GameObject.Find("Managers"));
        Assert.Empty(Object.FindObjectsOfType<ButtonMoreGames>());
        // miniGame must be one of the listed games, because its preview and url are used below.
        Assert.Contains(MoreGamesManager.instance.miniGame, MoreGamesManager.instance.games);

        // The scene is added rather than swapped in, and MoreGamesManager must survive when it
        // closes.
        SceneManager.LoadScene("MoreGamesFullscreen", LoadSceneMode.Additive);
        Engine.Run(0.1f);
        MGFullscreen fullscreen = Find<MGFullscreen>();
        Assert.False(fullscreen.imageBkg.gameObject.activeSelf);
        Assert.False(fullscreen.imageGamePreview.gameObject.activeSelf);
        GameInfo game = MoreGamesManager.instance.miniGame;
        fullscreen.ShowFullscreenGame(game, game.preview);
        Assert.True(fullscreen.imageBkg.gameObject.activeSelf);
        Assert.True(fullscreen.imageGamePreview.gameObject.activeSelf);
        Assert.Same(game.preview, fullscreen.imageGamePreview.sprite);
        // ClickGame should print an OpenURL line for the game's url, then close the fullscreen
        // scene and leave the manager in place.
        Assert.Contains("OpenURL: " + game.url, Output(fullscreen.ClickGame));
        Assert.Null(Find<MGFullscreen>());
        Assert.NotNull(Find<MoreGamesManager>());

        // A second load must not bring MGFullscreen back, because it shows only once per start;
        // GameTest clears its static isShowThis flag so each test starts unshown.
        SceneManager.LoadScene("MoreGamesFullscreen", LoadSceneMode.Additive);
        Engine.Run(0.1f);
        Assert.Null(Find<MGFullscreen>());
    }

    [Fact]
    public void ArrowSticksOnFirstContactOnlyAndLeavesAWallAfterFiveSeconds() {
        Load("PlayBottles");
        Arrow arrow = Program.Shoot();
        GameObject wall = new GameObject("Wall");
        wall.AddComponent<Collider2D>();
        // On first contact the arrow gets a hinge limited to -2 to 2 degrees, moves to the
        // IgnoreAllCollisions layer and disables its own script.
        Engine.Collide(arrow.gameObject, wall, new Vector2(12f, 6f));
        HingeJoint2D joint = arrow.GetComponent<HingeJoint2D>();
        Assert.Equal(-2f, joint.limits.min);
        Assert.Equal(2f, joint.limits.max);
        Assert.Equal(LayerMask.NameToLayer("IgnoreAllCollisions"), arrow.gameObject.layer);
        Assert.False(arrow.enabled);
        // Once disabled, the arrow must not add a second joint when hit again.
        Engine.Collide(arrow.gameObject, wall, new Vector2(12f, 6f));
        Assert.Equal(1, JointsOn(arrow.gameObject));
        // The arrow still exists at 4.9 s and is gone by 5.1 s, which places its removal at about
        // five seconds. The test uses == null because Unity's Object == overload reports a
        // destroyed object as null.
        Engine.Run(4.9f);
        Assert.True(arrow != null);
        Engine.Run(0.2f);
        Assert.True(arrow == null);
    }

    [Fact]
    public void FlyingArrowBelowMinusThirtyIsRemoved() {
        Load("PlayBottles");
        Arrow arrow = Program.Shoot();
        // At -29 the arrow is kept and at -31 it is removed, so the cut-off lies between them.
        arrow.transform.position = new Vector3(0f, -29f, 0f);
        Engine.Run(0.1f);
        Assert.True(arrow != null);
        arrow.transform.position = new Vector3(0f, -31f, 0f);
        Engine.Run(0.1f);
        Assert.True(arrow == null);
    }

    [Fact]
    public void RagdollLimitsFollowJointAngleWrapAndMirrorAndEnablePhysicGoesLimp() {
        GameObject ragdoll = new GameObject("Ragdoll");
        ragdoll.AddComponent<Animator>();
        // At 20 degrees, limits -30 to 30 become -10 to 50.
        HingeJoint2D shifted = Joint(ragdoll.transform, -30f, 30f, 20f);
        // Its own angle of -170 shifts limits -30 to -20 to -200 to -190; adding 360 wraps them to
        // 160 to 170.
        HingeJoint2D wrapped = Joint(shifted.transform, -30f, -20f, -170f);
        // The limits are already reworked when AddComponent returns, before any frame runs.
        ragdoll.AddComponent<RagdollRefreshJointsScript>();
        Assert.Equal(-10f, shifted.limits.min);
        Assert.Equal(50f, shifted.limits.max);
        Assert.Equal(160f, wrapped.limits.min);
        Assert.Equal(170f, wrapped.limits.max);

        GameObject mirrored = new GameObject("Mirrored");
        // Under an x scale of -1, the shifted range -10 to 50 is negated and swapped, giving -50
        // to 10.
        mirrored.transform.localScale = new Vector3(-1f, 1f, 1f);
        mirrored.AddComponent<Animator>();
        HingeJoint2D flipped = Joint(mirrored.transform, -30f, 30f, 20f);
        mirrored.AddComponent<RagdollRefreshJointsScript>();
        Assert.Equal(-50f, flipped.limits.min);
        Assert.Equal(10f, flipped.limits.max);

        // EnablePhysic turns off this ragdoll's Animator and makes every joint body under it
        // dynamic, nested ones included. The mirrored ragdoll's body stays kinematic, so
        // EnablePhysic touches only its own hierarchy.
        ragdoll.GetComponent<RagdollRefreshJointsScript>().EnablePhysic();
        Assert.False(ragdoll.GetComponent<Animator>().enabled);
        Assert.Equal(RigidbodyType2D.Dynamic, shifted.GetComponent<Rigidbody2D>().bodyType);
        Assert.Equal(RigidbodyType2D.Dynamic, wrapped.GetComponent<Rigidbody2D>().bodyType);
        Assert.Equal(RigidbodyType2D.Kinematic, flipped.GetComponent<Rigidbody2D>().bodyType);
    }

    [Fact]
    public void WaterSlowsBowAndArrowLessThanOtherBodiesUntilTheyLeave() {
        Load("PlaySingle");
        GameObject water = GameObject.Find("Water");
        // Bow and Arrow get gravity 0.5 in water and other bodies, here telo, get 0.15. Passing
        // true leaves the trigger and restores 1.
        foreach (var (name, gravity) in new[] { ("Bow", 0.5f), ("Arrow", 0.5f), ("telo", 0.15f) }) {
            GameObject body = new GameObject(name);
            body.AddComponent<Collider2D>();
            Rigidbody2D rigidbody = body.AddComponent<Rigidbody2D>();
            Engine.Trigger(body, water);
            Assert.Equal(gravity, rigidbody.gravityScale);
            Engine.Trigger(body, water, true);
            Assert.Equal(1f, rigidbody.gravityScale);
        }
    }

    [Fact]
    public void MainMenuSetsSixtyFramesPerSecond() {
        // The reset and the -1 frame rate undo what the constructor's MainMenu load already did,
        // so only the load below can set 60.
        Engine.Reset();
        Application.targetFrameRate = -1;
        Load("MainMenu");
        Assert.Equal(60, Application.targetFrameRate);
    }
}
