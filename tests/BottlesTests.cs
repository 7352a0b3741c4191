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
        Engine.Trigger(arrow.gameObject, bottle.gameObject);
        Engine.Run(0.1f);
        MenuInGame menu = Find<MenuInGame>();
        Assert.Equal("1", menu.scoreText.text);
        Assert.Equal(1, PlayerPrefs.GetInt("diamonds"));
        Assert.True(bottle == null);

        GameObject floor = GameObject.Find("Floor");
        for (int i = 0; i < 3; i++) {
            Engine.Run(2f);
            Engine.Trigger(Find<Bottle>().gameObject, floor);
        }
        Engine.Run(0.1f);
        Assert.True(menu.GetIsGameOver());
        Assert.True(menu.panelGameOver.activeSelf);
        Engine.Run(5f);
        Assert.Empty(Object.FindObjectsOfType<Bottle>());
    }
}
