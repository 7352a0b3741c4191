using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Plays as the host would: loads MainMenu, then the scene named on the command line, and plays a
/// short round with touches and contacts, printing what the screen shows.
/// </summary>
public static class Program {
    public static int Main(string[] args) {
        Scenes.Register();
        string scene = args.Length > 0 ? args[0] : "";
        if (!Engine.Scenes.ContainsKey(scene) || scene == "MainMenu") {
            Console.WriteLine("usage: dotnet run --project example -- SCENE");
            Console.WriteLine("scenes: PlayBottles");
            return 1;
        }
        SceneManager.LoadScene("MainMenu");
        Engine.Run(0.1f);
        SceneManager.LoadScene(scene);
        Engine.Run(0.1f);
        if (scene == "PlayBottles") {
            PlayBottles();
        }
        return 0;
    }

    /// <summary>A drag from the middle of the screen down and left, then the release.</summary>
    public static void Shoot(float dx = -400f, float dy = -200f) {
        Vector3 start = new Vector3(960f, 540f, 0f);
        Engine.Touch(start, true);
        Engine.Run(0f);
        Engine.Touch(start + new Vector3(dx, dy, 0f), true);
        Engine.Run(0f);
        Engine.Touch(start + new Vector3(dx, dy, 0f), false);
        Engine.Run(0f);
    }

    static void Screen(string what) {
        MenuInGame menu = UnityEngine.Object.FindObjectOfType<MenuInGame>();
        Console.WriteLine("[screen] " + what + " | score " + menu.scoreText.text + ", wallet " + SkinsManager.instance.diamondsText.text
            + (menu.GetIsGameOver() ? ", GAME OVER (score " + menu.textGameOverScore.text + ") " + menu.textGameOverResult.text : ""));
    }

    static void PlayBottles() {
        BottlesGameManager manager = (BottlesGameManager)BaseGameManager.instance;
        GameObject floor = GameObject.Find("Floor");
        Engine.Run(2f);
        Bottle bottle = UnityEngine.Object.FindObjectOfType<Bottle>();
        Screen("a bottle is thrown up from " + bottle.transform.position);
        Shoot();
        Arrow arrow = UnityEngine.Object.FindObjectOfType<Arrow>();
        Screen("the hero's arrow flies at " + arrow.GetComponent<Rigidbody2D>().velocity);
        Engine.Trigger(arrow.gameObject, bottle.gameObject);
        Engine.Run(0.1f);
        Screen("the arrow breaks the bottle");
        for (int i = 0; i < 3; i++) {
            Engine.Run(2f);
            bottle = UnityEngine.Object.FindObjectOfType<Bottle>();
            Engine.Trigger(bottle.gameObject, floor);
            Engine.Run(0.1f);
            int lives = 0;
            foreach (Image image in new[] { manager.imageTry1, manager.imageTry2, manager.imageTry3 }) {
                lives += image.rectTransform.localEulerAngles.z == 0f ? 1 : 0;
            }
            Screen("a bottle falls to the floor: lives " + lives + ", lives panel " + (manager.panelLives.activeSelf ? "shown" : "hidden"));
        }
        Engine.Run(5f);
        Screen("bottles left after 5 s: " + UnityEngine.Object.FindObjectsOfType<Bottle>().Length);
    }
}
