using System;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

/// <summary>
/// Decides when to show the rate prompt from days and launches since the last update or prompt,
/// stored in ObscuredPrefs.
/// </summary>
public static class RatePrompt {

    public static bool ShouldRepromptNewVersions = false;

    public static int DaysUntilPrompt = 1;
    public static int LaunchesUntilPrompt = 3;
    /// <summary>
    /// Not read by the rules shown.
    /// </summary>
    public static int ScoreUntilPrompt = 20;

    //PlayerPref Keys
    private static string _updateOrLastPromptDateKey = "RatePrompt._updateOrLastPromptDate"; //DateTime.Now.ToString works, just parse it back into a datetime
    private static string _currentBuildKey = "RatePrompt._currentBuild";
    private static string _launchesSinceUpdateOrLastPromptKey = "RatePrompt._launchesSinceUpdateOrLastPrompt";
    private static string _hasRatedThisVersionKey = "RatePrompt._hasRatedThisVersion";

    //Instance Variables
    private static DateTime _updateOrLastPromptDate;    //Date of last update, or last time the user was prompted
    private static int _currentBuild = 0;               //The current build of the game the user has
    private static int _launchesSinceUpdateOrLastPrompt;
    private static bool _hasRatedThisVersion;

    //Statics

    public static void OnApplicationLaunch() {
        
        LoadFromPlayerPrefs();
        
        CheckForUpdatedVersion();

        _launchesSinceUpdateOrLastPrompt += 1;

        SaveToPlayerPrefs();
    }

    private static DateTime _lastPauseTime;

    public static void OnApplicationPause () {
        
        SaveToPlayerPrefs();

        _lastPauseTime = DateTime.Now;
    }

    public static void OnApplicationResume () {
        
        //Add 1 launch if it's been 5min or more since we paused (don't care about being super precise here)
        if ((DateTime.Now - _lastPauseTime).TotalMinutes > 5.0f)
            _launchesSinceUpdateOrLastPrompt += 1;
    }

    public static void PromptIfNeeded() {
        if (ShouldRate())
            Prompt();
    }

    public static void Prompt() {
        Game.Instance.ratePromptModal.Show();
    }
    
    /// <summary>
    /// Restarts both the day and launch counters, so the prompt waits another full period.
    /// </summary>
    public static void RemindMeLater() {

        _updateOrLastPromptDate = DateTime.Now;
        _launchesSinceUpdateOrLastPrompt = 0;
        SaveToPlayerPrefs();
    }
    
    public static void Rate() {

        //Set the common rate vars
        _hasRatedThisVersion = true;
        SaveToPlayerPrefs();

        Application.OpenURL(Global.RateURL);
    }

    /// <summary>
    /// Rating this build blocks prompting until a newer build resets the flag; otherwise either the
    /// day or launch rule is enough.
    /// </summary>
    private static bool ShouldRate() {

        if (_hasRatedThisVersion)
            return false;

        if (((DateTime.Now - _updateOrLastPromptDate).TotalDays >= DaysUntilPrompt))
            return true;

        if (_launchesSinceUpdateOrLastPrompt >= LaunchesUntilPrompt)
                return true;

        return false;
    }

    //This function is the first thing called. It simply checks to see if the user has downloaded an updated version of the app.
    //  if they HAVE, then we set the _rated variable BACK to FALSE
    private static void CheckForUpdatedVersion () {
        
        // When this flag is true the build check is skipped entirely.
        if (ShouldRepromptNewVersions)
            return;

        // A higher build number resets the counters and the rated flag, so each new build can be
        // prompted again.
        if (Global.BuildNumber > _currentBuild) {

            _currentBuild = Global.BuildNumber;

            _launchesSinceUpdateOrLastPrompt = 0;
            _updateOrLastPromptDate = DateTime.Now;
            _hasRatedThisVersion = false;

            SaveToPlayerPrefs();
        }

    }

    private static void LoadFromPlayerPrefs() { 
        if (ObscuredPrefs.HasKey(_updateOrLastPromptDateKey))
            _updateOrLastPromptDate = DateTime.Parse(ObscuredPrefs.GetString(_updateOrLastPromptDateKey));
        else
            _updateOrLastPromptDate = DateTime.Now;

        // With no saved build, the current one is assumed, so a first install is not handled as an
        // update.
        _currentBuild = ObscuredPrefs.GetInt(_currentBuildKey, Global.BuildNumber);
        _launchesSinceUpdateOrLastPrompt = ObscuredPrefs.GetInt(_launchesSinceUpdateOrLastPromptKey, 0);
        _hasRatedThisVersion = ObscuredPrefs.GetInt(_hasRatedThisVersionKey, 0) > 0 ? true : false;
    }
        
    private static void SaveToPlayerPrefs() {
        ObscuredPrefs.SetString(_updateOrLastPromptDateKey, _updateOrLastPromptDate.ToString());
        ObscuredPrefs.SetInt(_currentBuildKey, _currentBuild);
        ObscuredPrefs.SetInt(_launchesSinceUpdateOrLastPromptKey, _launchesSinceUpdateOrLastPrompt);
        ObscuredPrefs.SetInt(_hasRatedThisVersionKey, _hasRatedThisVersion ? 1 : 0);
    }
    
}
