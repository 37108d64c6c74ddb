using System;
using System.IO;
using Calnoro.Net;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// The engine stand-in is one global state, as Unity is: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Plays the scenes that example/ builds, through the input that it delivers.</summary>
static class Play
{
    static Play() { Scenes.Register(); }

    /// <summary>A clean engine with no player signed in and a seeded random.</summary>
    public static void Reset(int seed = 1)
    {
        EngineHost.Reset();
        WebComms.SignInForTest(null);
        UnityEngine.Random.InitState(seed);
    }

    /// <summary>Loads the scene and runs its first frames.</summary>
    public static void Start(string scene)
    {
        SceneManager.LoadScene(scene);
        EngineHost.Run(0.2f);
    }

    public static void Load(string scene, int seed = 1)
    {
        Reset(seed);
        Start(scene);
    }

    public static void Do(params string[] lines)
    {
        foreach (string line in lines) Player.Do(line);
    }

    /// <summary>What the lines print, the log included.</summary>
    public static string Output(params string[] lines)
    {
        TextWriter console = Console.Out;
        var written = new StringWriter();
        Console.SetOut(written);
        try { Do(lines); }
        finally { Console.SetOut(console); }
        return written.ToString();
    }

    public static void Near(Vector3 expected, Vector3 actual)
    {
        Assert.True((expected - actual).magnitude < 1e-3f, "expected " + expected + ", got " + actual);
    }

    public static T Get<T>(string name) where T : Component { return GameObject.Find(name).GetComponent<T>(); }

    public static string Text(string label) { return Get<UILabel>(label).text; }

    public static bool Clickable(string name) { return GameObject.Find(name).GetComponent<Collider>().enabled; }

    public static FallProtectionController Game { get { return Get<FallProtectionController>("FallProtectionController"); } }
    public static BasicController Basic { get { return Get<BasicController>("FallProtectionController"); } }
    public static GameStateData State { get { return GameStateData.instance; } }

    /// <summary>Starts a Basic round and passes the harness step with a sound harness (the third one).</summary>
    public static void PassHarnessStep()
    {
        Do("click BasicButton", "wait 3", "click HarnessSwap", "wait 4", "click HarnessSwap", "wait 4", "click HarnessAnalyze", "wait 3");
    }

    /// <summary>Clicks the anchor point of that name if the spawned bridge has it.</summary>
    public static bool PickAnchor(string point)
    {
        if (GameObject.Find(point) == null) return false;
        Do("click " + point, "click AnchorOK", "wait 3");
        return true;
    }
}
