using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

// The engine stand-in is one static world: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts each test from a clean launch: no saved prefs, no launch counted, a fresh scene built by
/// the example's own code. Frames are stepped at 1/60 s as fast as they run.
/// </summary>
public abstract class SceneTest
{
    protected SceneTest(bool build = true)
    {
        Host.persistentDataPath = Path.Combine(Path.GetTempPath(), "stand-in-tests");
        Host.Reset();
        PlayerPrefs.DeleteAll();
        SetStatic(typeof(AppController), "_hasLaunched", false);
        AppController.hasSeenIntro = false;
        SetStatic(typeof(Game), "HasShownTut", false);
        SetStatic(typeof(RemoteConfig), "instance", null); // no fetch left over from another test
        UnityEngine.Random.InitState(7);
        Program.paced = false;
        Scene.invincibility = false;
        if (build) Program.Start();
    }

    protected static Game Game { get { return Game.Instance; } }
    protected static Player Runner { get { return Game.Instance.player; } }

    protected static void SetStatic(Type type, string name, object value)
    {
        type.GetField(name, BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public).SetValue(null, value);
    }

    protected static object Get(object target, string name)
    {
        return target.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(target);
    }

    protected static string Do(string command) { return Program.Command(command); }

    // Skips the tutorial, waits out the launch intro and taps to play; the spawners stay idle
    // unless asked, so that nothing kills the runner that the test does not send.
    protected static void Play(bool spawners = false)
    {
        SetStatic(typeof(Game), "HasShownTut", true);
        foreach (var spawner in new[] { Game.followerSpawner, Game.carSpawner })
            if (!spawners) spawner.interval = spawner.countAtStart = 0;
        Do("wait 4.5");
        Do("tap");
    }

    protected static void Relaunch()
    {
        Host.Reset();
        SetStatic(typeof(AppController), "_hasLaunched", false);
        Program.Start();
    }

    protected static void Drown()
    {
        Runner.Position = Scene.PondPosition;
        Frames(2);
    }

    protected static void Frames(int count)
    {
        for (var i = 0; i < count; i++) Host.Step(1 / 60f);
    }
}
