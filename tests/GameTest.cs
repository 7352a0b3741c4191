using System.IO;
using System.Reflection;
using GooglePlayGames;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// The engine stand-in's state is static: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts as a fresh start of the game would: nothing saved, the static state of the
/// previous test forgotten, MainMenu loaded with its managers.
/// </summary>
public abstract class GameTest {
    protected GameTest() {
        Engine.Reset();
        PlayerPrefs.DeleteAll();
        PlayGamesPlatform.Scores.Clear();
        Application.platform = RuntimePlatform.Android;
        foreach (string field in new[] { "m_StoreController", "m_StoreExtensionProvider" }) {
            typeof(IAPManager).GetField(field, BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        }
        typeof(MGFullscreen).GetField("isShowThis", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
        Scenes.Register();
        SceneManager.LoadScene("MainMenu");
        Engine.Run(0.1f);
    }

    /// <summary>Loads the scene and plays its first frames, so every Start has run.</summary>
    protected static void Load(string scene) {
        SceneManager.LoadScene(scene);
        Engine.Run(0.1f);
    }

    /// <summary>What the game printed while doing it.</summary>
    protected static string Output(System.Action act) {
        TextWriter console = System.Console.Out;
        StringWriter log = new StringWriter();
        System.Console.SetOut(log);
        try {
            act();
        } finally {
            System.Console.SetOut(console);
        }
        return log.ToString();
    }

    protected static T Find<T>() where T : Object {
        return Object.FindObjectOfType<T>();
    }
}
