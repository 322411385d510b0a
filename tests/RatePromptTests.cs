/*
 * Checks when RatePrompt decides the prompt is due. It is due after three counted launches or once
 * the stored date is a day old. It is not due after rating, and a newer build restarts all of
 * this. Each call to Prompted hides the modal, asks RatePrompt to prompt and reports whether the
 * modal is open 30 frames later, so every call is an independent check. The counters are held in
 * ObscuredPrefs under the two keys below.
 */
using System;
using System.IO;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using Xunit;

public class RatePromptTests : SceneTest
{
    const string DateKey = "RatePrompt._updateOrLastPromptDate", LaunchesKey = "RatePrompt._launchesSinceUpdateOrLastPrompt";

    static int Launches { get { return ObscuredPrefs.GetInt(LaunchesKey, 0); } }

    static bool Prompted()
    {
        Game.ratePromptModal.Hide();
        RatePrompt.PromptIfNeeded();
        Frames(30);
        return Game.ratePromptModal.gameObject.activeSelf;
    }

    /// <summary>
    /// Backdates the private pause time, so the next foreground sees a pause of the given length.
    /// </summary>
    static void PausedMinutesAgo(double minutes) { SetStatic(typeof(RatePrompt), "_lastPauseTime", DateTime.Now.AddMinutes(-minutes)); }

    [Fact]
    public void ThirdLaunchPromptsAndRatingStopsIt()
    {
        Assert.Equal(1, Launches); // the scene's start counted one
        RatePrompt.OnApplicationLaunch();
        Assert.False(Prompted());
        RatePrompt.OnApplicationLaunch();
        Assert.True(Prompted());
        // Console output is captured to find the OpenURL call that Rate makes. The original writer
        // is restored in finally, so a failing press cannot leave output redirected.
        var console = Console.Out;
        var log = new StringWriter();
        Console.SetOut(log);
        try { Do("press Rate"); Frames(20); }
        finally { Console.SetOut(console); }
        Assert.Contains("OpenURL: " + Global.RateURL, log.ToString());
        Assert.False(Game.ratePromptModal.gameObject.activeSelf);
        RatePrompt.OnApplicationLaunch();
        Assert.False(Prompted());
    }

    [Fact]
    public void DayOldDatePromptsAndLaterRestartsCounters()
    {
        // One minute short of a day is not due, but exactly a day is.
        ObscuredPrefs.SetString(DateKey, DateTime.Now.AddDays(-1).AddMinutes(1).ToString());
        ObscuredPrefs.SetInt(LaunchesKey, 0);
        RatePrompt.OnApplicationLaunch();
        Assert.False(Prompted());
        ObscuredPrefs.SetString(DateKey, DateTime.Now.AddDays(-1).ToString());
        ObscuredPrefs.SetInt(LaunchesKey, 0);
        RatePrompt.OnApplicationLaunch();
        Assert.True(Prompted());
        Do("press Later");
        Frames(20);
        Assert.Equal(0, Launches);
        // Later stores the current time as the new date.
        Assert.InRange(DateTime.Parse(ObscuredPrefs.GetString(DateKey)), DateTime.Now.AddMinutes(-1), DateTime.Now);
        Assert.False(Prompted());
    }

    // Through the app's own pause and resume, as the example's background and foreground send them.
    [Fact]
    public void ResumeAfterFiveMinutesCountsALaunch()
    {
        SetStatic(typeof(RemoteConfig), "URL", "http://127.0.0.1:9/");
        Do("background");
        // A 4.9-minute pause counts no launch, and a 5.1-minute pause counts one. Two counted
        // resumes make three launches and bring the prompt up.
        PausedMinutesAgo(4.9);
        Do("foreground");
        Do("background"); // saves
        Assert.Equal(1, Launches);
        PausedMinutesAgo(5.1);
        Do("foreground");
        Assert.False(Prompted());
        Do("background");
        Assert.Equal(2, Launches);
        PausedMinutesAgo(5.1);
        Do("foreground");
        Assert.True(Prompted());
    }

    [Fact]
    public void NewerBuildResetsCountersAndRating()
    {
        // Restored in finally, so later tests see the real build number.
        var build = Global.BuildNumber;
        try
        {
            RatePrompt.Rate();
            RatePrompt.OnApplicationLaunch();
            RatePrompt.OnApplicationLaunch();
            Assert.False(Prompted());
            // A two-day-old date would make the prompt due if the build change kept it.
            ObscuredPrefs.SetString(DateKey, DateTime.Now.AddDays(-2).ToString());
            Global.BuildNumber = build + 1;
            RatePrompt.OnApplicationLaunch();
            Assert.Equal(1, Launches);
            Assert.False(Prompted()); // the date restarted too
            RatePrompt.OnApplicationLaunch();
            RatePrompt.OnApplicationLaunch();
            Assert.True(Prompted()); // no longer rated
        }
        finally { Global.BuildNumber = build; }
    }
}
