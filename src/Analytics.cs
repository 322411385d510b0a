/*
 * Defines string constants for event names and a scene component that exposes itself through a
 * static Instance and offers three TrackEvent overloads. Only the dictionary overload does any
 * work: it builds a colon-joined string from the key and the argument values.
 */
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using Debug = UnityEngine.Debug;

public static class AnalyticsKey {
    public static string Play = "play";
    public static string Died = "died";
    public static string Continue = "continue";
    public static string GiveUp = "giveup";
    public static string Retry = "retry";
    
    public static string AdStart = "ad-start";
    public static string AdComplete = "ad-complete";
    public static string AdFailed = "ad-failed";
    
    public static string Kills = "kills";
}

public class Analytics : MonoBehavclops {

    private static Analytics _instance;
    public static Analytics Instance { get { return _instance; } }

    private void Awake() {
        // Each Awake overwrites the static reference, so the most recently awakened Analytics
        // becomes Instance.
        _instance = this;
    }

    private void Start() {
    }

    private string GetUserID() {
        return SystemInfo.deviceUniqueIdentifier;
    }

    public void TrackEvent(string key) {
        
    }

    public void TrackEvent(string key, Dictionary<string, string> args) {

        var builder = new StringBuilder();

        builder.AppendFormat(key);
        
        // Only the values are appended, in dictionary enumeration order, and the keys are dropped.
        // For example, key "died" with one value "4" builds "died:4". A null args throws here.
        foreach (var value in args.Values) {
            builder.AppendFormat(":{0}", value);
        }
    }

    public void TrackEvent(string key, float param) {
        
    }

}
