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
        UnityEngine.Random.InitState(7);
        Program.paced = false;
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

    protected static void Frames(int count)
    {
        for (var i = 0; i < count; i++) Host.Step(1 / 60f);
    }
}
