/*
 * Drives the camera's zoom, roll and follow offset for the intros, the switch to gameplay and the
 * death sequence. Both intros start zoomed in to size 4; the launch intro's own tween or StartGame
 * widens the view to 18 with a 2.5 upward follow offset. StartDeathTween starts an endless
 * zoom-and-spin coroutine. Only StopDeathTween ends it, tweening back to size 18 and no roll.
 */
using System.Collections;
using UnityEngine;


public class GameCamera : MonoBehavclops {
    Coroutine _deathCoroutine;

    
    public void PlayLaunchIntro() {
        this.Cached<Camera>().orthographicSize = 4;
        this.Cached<Transform>().localEulerAngles = new Vector3(0, 0, 180);
        this.Cached<Follow>().offset = Vector3.zero;

        // After a 1.4 s hold, the camera rolls from 180° to 0 and zooms from 4 to 18 over another
        // 1.4 s.
        Delay(1.4f, delegate {
            Tween(1.4f, true, delegate(float t) {
                this.Cached<Camera>().orthographicSize = Mathf.Lerp(4, 18, t);
                this.Cached<Transform>().localEulerAngles = Vector3.Lerp(new Vector3(0, 0, 180), Vector3.zero, t);
                this.Cached<Follow>().offset = Vector3.Lerp(Vector3.zero, new Vector3(0, 2.5f, 0), t);
            });
        });
    }

    public void PlayRestartIntro() {
        this.Cached<Camera>().orthographicSize = 4;
        this.Cached<Follow>().offset = Vector3.zero;
    }

    public void Start() {
        this.Cached<Follow>().smooth = 0;
    }

    public void StartGame() {
        this.Cached<Follow>().smooth = 0.1f;
        Tween(1, delegate(float t) {
            // Same as Mathf.Lerp(4, 18, t): at t = 0.5 the size is 11.
            this.Cached<Camera>().orthographicSize = 4 + t * (18 - 4);
            this.Cached<Follow>().offset = Vector3.Lerp(Vector3.zero, new Vector3(0, 2.5f, 0), t);
        });
    }

    public void StartDeathTween() {
        // This guard stops repeated deaths from stacking a second spinning coroutine.
        if (_deathCoroutine != null)
            return;

        _deathCoroutine = StartCoroutine(DoDeathTween());
    }

    IEnumerator DoDeathTween() {
        var time = 0f;

        for (;;) {
            Vector3 eulers = this.Cached<Transform>().localEulerAngles;
            if (time < 1) {
                var t = time / 1;
                // Smoothstep eases the spin from 0 to 60°/s over the first second, while the size
                // shrinks linearly by 10 per second, from about 18 to 8.
                t = t * t * (3 - 2 * t);
                this.Cached<Camera>().orthographicSize -= 10 * Time.deltaTime;
                eulers.z += t * 60 * Time.deltaTime;
            } else {
                // After the first second the zoom stops and the roll keeps spinning at 60°/s until
                // StopDeathTween.
                eulers.z += 60 * Time.deltaTime;
            }
            this.Cached<Transform>().localEulerAngles = eulers;


            time += Time.deltaTime;
            yield return null;
        }
    }


    public void StopDeathTween() {
        if (_deathCoroutine != null)
            StopCoroutine(_deathCoroutine);
        _deathCoroutine = null;

        Go.to(this.Cached<Camera>(), 0.3f, new GoTweenConfig().floatProp("orthographicSize", 18, false).setEaseType(GoEaseType.SineInOut));
        Go.to(this.Cached<Transform>(), 0.3f, new GoTweenConfig().localEulerAngles(new Vector3(0, 0, 0), false).setEaseType(GoEaseType.SineInOut));
    }
}
