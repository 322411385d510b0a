/*
 * Holds the build number that RatePrompt and RemoteConfig compare against stored or fetched
 * builds.
 */
using UnityEngine;

public static class Global {

    public static int BuildNumber = 1;
    public static string RateURL {
        get {
            return(string.Empty);
        }
    }
}
