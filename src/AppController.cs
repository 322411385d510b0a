/*
 * Routes application pause and resume events, forwarded by the AppControllerStarter component, to
 * the rate-prompt logic. The first unpause counts as a launch. Later unpauses count as resumes,
 * which also start a remote config fetch. Each pause lets RatePrompt save its state.
 */
using UnityEngine;

public static class AppController {

    public static bool hasSeenIntro = false;

    private static bool _hasLaunched;

    public static void OnApplicationPause(bool paused) {
        if (paused == false) {

            // _hasLaunched is static, so the launch path runs once per process no matter how many
            // starter components forward pauses.
            if (_hasLaunched == false) {

                OnApplicationLaunch();

                _hasLaunched = true;

            } else {

                OnApplicationResume();
            }

        } else {

            RatePrompt.OnApplicationPause();
        }
    }

    public static void OnSceneStart() {
    }

    //Called the first time the app is launched
    private static void OnApplicationLaunch() {

        RatePrompt.OnApplicationLaunch();
    }

    private static void OnApplicationResume() {

        RatePrompt.OnApplicationResume();

        RemoteConfig.Instance.Fetch((result) => {
            
        });
        
    }
}

public class AppControllerStarter : MonoBehavclops {
    
    //App Only
    public void OnApplicationPause(bool paused) {
        
        AppController.OnApplicationPause(paused);
    }

    public void Start() {
        AppController.OnSceneStart();
    }
}
