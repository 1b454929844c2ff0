using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// The engine's state is static: the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Starts each test from an empty world, with the example's scenes and fresh PlayerPrefs.</summary>
public abstract class World : IDisposable
{
    protected readonly string prefs = Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid() + ".json");

    protected World()
    {
        Host.Echo = Environment.GetEnvironmentVariable("TEST_ECHO") == "1";
        Host.Reset(prefs);
        Host.Seed(7);
        Scenes.Register();
    }

    public virtual void Dispose()
    {
        Host.Reset();
        File.Delete(prefs);
    }

    /// <summary>Starts the game in MainMenu, as the player does, and lets the first frames run.</summary>
    protected static void Start(string scene = "MainMenu")
    {
        Host.LoadNow(scene);
        Host.Frames(3);
    }

    protected static void Press(string button, int frames = 5) { Scenes.Press(button); Host.Frames(frames); }

    protected static GameObject Find(string name) { return GameObject.Find(name); }

    protected static T Get<T>(string name) { return GameObject.Find(name).GetComponent<T>(); }

    protected static string Scene => UnityEngine.SceneManagement.SceneManager.GetActiveScene().name;

    protected static int Count(string shown) { return Host.Shown.Count(s => s == shown); }

    protected static string Text(GameObject go, int child) { return go.transform.GetChild(child).GetComponent<TMPro.TMP_Text>().text; }
}
