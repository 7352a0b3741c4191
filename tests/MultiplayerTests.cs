/*
 * Runs matches through the FindMatch scene. Each message the hero sends is added to
 * PlayGamesPlatform.Instance.RealTime.Sent, and passing those messages back through Receive plays
 * them as the opponent's moves. The match flag on MultiplayerController is checked while play goes
 * on and after a kill or a Back click turns it off. After a match ends, the tests also check that
 * later calls do not reopen it or change the result already shown.
 */
using System.Collections.Generic;
using System.Linq;
using GooglePlayGames;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class MultiplayerTests : GameTest {
    /// <summary>
    /// Holds every message sent so far, oldest first; each one is a byte array.
    /// </summary>
    static List<byte[]> Wire { get { return PlayGamesPlatform.Instance.RealTime.Sent; } }

    static bool MatchOn { get { return MultiplayerController.instance.isStartMultiplayerMatch; } }

    static Vector2 Velocity(Arrow arrow) {
        return arrow.GetComponent<Rigidbody2D>().velocity;
    }

    [Fact]
    public void MyShotIsSentTheOpponentsIsReplayedMirroredAndItsKillEndsTheMatch() {
        Load("FindMatch");
        Assert.True(MatchOn);
        MultiplayerGameManager manager = Find<MultiplayerGameManager>();
        Assert.NotNull(manager);
        Assert.Same(manager.hero, MultiplayerController.instance.player1);

        Arrow mine = Program.Shoot();
        // One shot sends three messages, whose first bytes are 1, 2 and 3 in that order.
        Assert.Equal(new byte[] { 1, 2, 3 }, Wire.Select(m => m[0]).ToArray());
        Arrow[] before = Object.FindObjectsOfType<Arrow>();
        // The loop runs over a copy, so it is not disturbed if handling a message sends more.
        foreach (byte[] message in Wire.ToList()) {
            PlayGamesPlatform.Instance.RealTime.Receive(message);
        }
        // Exactly one new arrow should appear. It is the replay, on the EnemyArrow layer, with its
        // x velocity negated and its y velocity kept, to three decimals.
        Arrow theirs = Object.FindObjectsOfType<Arrow>().Except(before).Single();
        Assert.Equal(LayerMask.NameToLayer("EnemyArrow"), theirs.gameObject.layer);
        Assert.True(Velocity(mine).x > 1f);
        Assert.Equal(-Velocity(mine).x, Velocity(theirs).x, 3);
        Assert.Equal(Velocity(mine).y, Velocity(theirs).y, 3);

        // When the opponent's arrow hits the hero's head, the player loses and the match ends.
        Engine.Collide(theirs.gameObject, Program.Part(manager.hero, "golova"), new Vector2(-12f, 6f));
        Engine.Run(0.1f);
        MenuInGame menu = Find<MenuInGame>();
        Assert.True(menu.GetIsGameOver());
        Assert.Equal("You lose", menu.textGameOverResult.text);
        Assert.False(MatchOn);
    }

    [Fact]
    public void MatchmakingWithoutSignInStartsNoMatch() {
        // With Activate called first, no one is signed in, and FindMatch stays up with no game
        // manager.
        PlayGamesPlatform.Activate();
        Load("FindMatch");
        Assert.False(MatchOn);
        Assert.True(Find<FindMatchMultiplayer>() != null);
        Assert.True(Find<MultiplayerGameManager>() == null);
    }

    [Fact]
    public void AfterTheEndMessageTheNextSendCarriesZeroPositions() {
        Load("FindMatch");
        Program.Shoot();
        // The shot's third message, the end message, holds a nonzero float at byte offset 9.
        Assert.NotEqual(0f, System.BitConverter.ToSingle(Wire[2], 9));
        BaseGameManager.instance.hero.TrySendMultiplayerData();
        Assert.Equal(4, Wire.Count);
        // The fourth send must carry zero floats at offsets 1, 5, 9 and 13.
        for (int offset = 1; offset < 17; offset += 4) {
            Assert.Equal(0f, System.BitConverter.ToSingle(Wire[3], offset));
        }
    }

    [Fact]
    public void EnemyKilledInAMatchIsAWinAndTheGameIsOverOnce() {
        Load("FindMatch");
        MultiplayerGameManager manager = Find<MultiplayerGameManager>();
        Engine.Collide(Program.Shoot().gameObject, Program.Part(manager.enemy, "golova"), new Vector2(12f, 6f));
        Engine.Run(0.1f);
        MenuInGame menu = Find<MenuInGame>();
        Assert.True(menu.GetIsGameOver());
        Assert.Equal("You win", menu.textGameOverResult.text);
        Assert.False(MatchOn);

        // After the match is over, a further score and a second GameOver must change neither the
        // result nor the shown score.
        string shownScore = menu.textGameOverScore.text;
        BaseGameManager.instance.IncScore();
        menu.GameOver(false);
        Assert.Equal("You win", menu.textGameOverResult.text);
        Assert.Equal(shownScore, menu.textGameOverScore.text);
    }

    [Fact]
    public void BackFromMatchmakingLeavesTheMatchForTheMainMenu() {
        Load("FindMatch");
        Assert.True(MatchOn);
        // FindMatch is reloaded and Back is clicked before any frame runs. The match flag must
        // drop at once and stay off after the scene changes.
        SceneManager.LoadScene("FindMatch");
        Find<FindMatchMultiplayer>().ClickBack();
        Assert.False(MatchOn);
        Engine.Run(0.1f);
        Assert.True(Find<FindMatchMultiplayer>() == null);
        Assert.True(Find<MultiplayerGameManager>() == null);
        Assert.False(MatchOn);
    }
}
