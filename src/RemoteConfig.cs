/*
 * A lazily created singleton that downloads a JSON config and applies two settings from it, both
 * read from keys with an Android suffix. One is whether this build is listed as needing a
 * mandatory update; the other is how many games run per interstitial. Fetch sends a GET request,
 * clears IsFetching when the response arrives, and reports Failure, Timeout or Success to the
 * caller. On success, the parsed dictionary sits in _fetchedDict only while the two setters read
 * it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using MiniJSON;

public class RemoteConfig {

    private static RemoteConfig instance;
    public static RemoteConfig Instance {
        get {
            // The outer test skips the lock once the instance exists. The inner test stops two
            // threads that both passed the outer one from each creating an instance.
            if (instance == null) {
                lock (syncRoot) {
                    if (instance == null)
                        instance = new RemoteConfig();
                }
            }
            
            return instance;
        }
    }

    public bool needsMandatoryUpdate = false;

    /// <summary>
    /// Stays -1 until a fetched config supplies a value; a missing or unconvertible value keeps
    /// whatever was there before.
    /// </summary>
    public int gamesPerInterstitial = -1;
    
    private Dictionary<string, object> _fetchedDict;
    
    private static string URL = "https://game-config.example/wawr-config.json";
    private bool _isFetching = false;
    public bool IsFetching {
        get { return _isFetching; }
    }
    
    private static object syncRoot = new object();
    
    //Platform Specific Things
    private string PlatformSuffix {
        get {
            return "-android";
        }
    }
     
    //Key Properties
    private string MandatoryUpdateKey {
        get { return string.Format("mandatoryUpdateVersions{0}", PlatformSuffix);}
    }

    private string GamesPerInterstitialKey {
        get { return string.Format("gamesPerInterstitial{0}", PlatformSuffix);}
    }
    
    public void Fetch(NetworkCompletion completion) {
        
        _isFetching = true;
            
        URLGetRequest request = new URLGetRequest(URL);

        request.Send((response) => {

            _isFetching = false;
            
            if (response.didTimeOut == false) {
                
                if (response.error != null) {
                    Debug.LogError("Remote Config Error: " + response.error);
                    completion(NetworkResult.Failure);
                } else {
                        
                    var text = response.responseText;
                    
                    // A top-level value that is not a JSON object gives null from the cast.
                    // PopulateFromDictionary then changes nothing, yet completion still reports
                    // Success.
                    Dictionary<string, object> dict = Json.Deserialize(text) as Dictionary<string, object>;
                    
                    PopulateFromDictionary(dict);

                    completion(NetworkResult.Success);
                }

            } else {
                
                completion(NetworkResult.Timeout);
            }

        });
    }
    
    private void PopulateFromDictionary (Dictionary<string, object> dict) {
        
        if (dict == null)
            return;
        
        // The setters read _fetchedDict, directly and through ListForKey, so it must be set before
        // them; it is cleared afterwards.
        _fetchedDict = dict;
        
        SetMandatoryUpdate();
        SetGamesPerInterstitial();

        _fetchedDict = null;

    }

    private void SetMandatoryUpdate() {
        
        // Reset first, so that a fetched list no longer naming this build clears an earlier true.
        needsMandatoryUpdate = false;
        var list = ListForKey(MandatoryUpdateKey);
        
        if (list == null) return;
            
        foreach (object num in list) {
            
            try {
                
                // Entries are converted one at a time, and any that throw are skipped; for
                // example, [3, "x", 1] with build 1 still matches.
                int number = Convert.ToInt32(num);

                if (number == Global.BuildNumber) {
                    needsMandatoryUpdate = true;
                    break;
                }
            }
            catch(Exception) {}
        }
        
    }

    private void SetGamesPerInterstitial() {
        
        if (_fetchedDict.ContainsKey(GamesPerInterstitialKey)) {
            try {
            
                gamesPerInterstitial = Convert.ToInt32(_fetchedDict[GamesPerInterstitialKey]);
            
            } catch (Exception) {}
        }
    }
    
    //HELPERS
    private List<object> ListForKey(string key) {

        // Starts null, so a key the helper does not fill yields null, which SetMandatoryUpdate
        // treats as no list.
        List<object> value = null;

        DictionaryExtensions.GetValueIfExists(_fetchedDict, key, ref value);

        return value;
    }
}
