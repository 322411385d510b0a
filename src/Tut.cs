/*
 * Guides the first-game player through a tutorial run as a five-step state machine. Update tests
 * the current step's position threshold on the player, and IncStep advances and runs the next
 * step's setup, showing or hiding a looping thumb swipe hint. StartTut halves the player's speed
 * and activates the tutorial. Complete restores speed, hides the maze and raises DidComplete,
 * which Game uses to start play, then deactivates the object after 0.3 s.
 */
using UnityEngine;
using System;

public class Tut : MonoBehavclops {

    public event Action DidComplete;

    public GameObject swipe;
    public GameObject thumb;

    int step;

    GoTweenChain _tween;

    float _origPlayerSpeed;
    


    public void StartTut() {
        _origPlayerSpeed = Game.Instance.player.normalSpeed;
        // The tutorial runs at half speed; Complete ramps from half of the saved speed back to full.
        Game.Instance.player.normalSpeed *= 0.5f;

        GameObject.SetActive(true);
    }


    /// <summary>
    /// Each step waits for the player to pass a position: y above -88, then x above 5, x above 12,
    /// y above -81 and y above -76. Once step is 5, nothing runs.
    /// </summary>
    public void Update() {
        if (step == 0)
            Step0Update();
        else if (step == 1)
            Step1Update();
        else if (step == 2)
            Step2Update();
        else if (step == 3)
            Step3Update();
        else if (step == 4)
            Step4Update();
    }

    void IncStep() {
        // Incrementing first means the setup of the step being entered runs, not the one being
        // left.
        ++step;

        if (step == 0)
            Step0Start();
        else if (step == 1)
            Step1Start();
        else if (step == 2)
            Step2Start();
        else if (step == 3)
            Step3Start();
        else if (step == 4)
            Step4Start();
    }
    
    void Step0Start() {

    }
    
    void Step0Update() {
        // The threshold works out to y -88; the tutorial start point is at y -98.
        if (Game.Instance.player.Position.y > -90 + 2)
            IncStep();
    }
    
    void Step1Start() {
        swipe.SetActive(true);
        thumb.SetActive(true);
        swipe.GetComponent<AlphaGroup>().FadeIn(0.3f);
        thumb.GetComponent<AlphaGroup>().FadeIn(0.3f);
        // Kept so Step2Start can destroy the looping chain, which otherwise repeats without end.
        _tween = SwipeRightAnimation();
    }
    
    void Step1Update() {
        if (Game.Instance.player.Position.x > 5)
            IncStep();
    }
    
    void Step2Start() {
        // The hint is only faded out and stays active, so Step3Start can fade it back in.
        _tween.destroy();
        swipe.GetComponent<AlphaGroup>().FadeOut(0.3f);
        thumb.GetComponent<AlphaGroup>().FadeOut(0.3f);
    }
    
    void Step2Update() {
        if (Game.Instance.player.Position.x > 12)
            IncStep();
    }

    void Step3Start() {
        swipe.GetComponent<AlphaGroup>().FadeIn(0.3f);
        thumb.GetComponent<AlphaGroup>().FadeIn(0.3f);
        _tween = SwipeUpAnimation();
    }
    
    void Step3Update() {
        if (Game.Instance.player.Position.y > -81)
            IncStep();
    }
    
    void Step4Start() {
        // FadeOut gets callbacks that deactivate the hint objects, so this time the hint is hidden
        // for good.
        _tween.destroy();
        swipe.GetComponent<AlphaGroup>().FadeOut(0.3f, delegate {
            swipe.SetActive(false);
        });
        thumb.GetComponent<AlphaGroup>().FadeOut(0.3f, delegate {
            thumb.SetActive(false);
        });
    }
    
    void Step4Update() {
        if (Game.Instance.player.Position.y > -76)
            Complete();
    }

    void Complete() {
        // Moves past the last step, so Update completes the tutorial only once.
        ++step;
        Tween(0.3f, delegate(float t) {
            Game.Instance.player.normalSpeed = Mathf.Lerp(_origPlayerSpeed * 0.5f, _origPlayerSpeed, t);
        });
        Game.Instance.tutMaze.Hide();
        // Raised before the object is deactivated; Game.StartPlaying subscribes here and
        // unsubscribes itself.
        if (DidComplete != null)
            DidComplete();

        Delay(0.3f, delegate {
            GameObject.SetActive(false);
        });
    }

    GoTweenChain SwipeRightAnimation() {
        // The thumb snaps to the start point, then moves 10 units right over 0.8 s followed by a
        // 0.4 s pause; setIterations(-1) repeats the chain until it is destroyed.
        thumb.transform.localPosition = new Vector3(-5, -12, 0);
        Vector3 destination = new Vector3(5, -12, 0);
        GoTween tween = new GoTween(thumb.transform, 0.8f, new GoTweenConfig().localPosition(destination, false).setEaseType(GoEaseType.CubicInOut));
        GoTweenChain chain = new GoTweenChain(new GoTweenCollectionConfig().setIterations(-1));
        chain.append(tween).appendDelay(0.4f);
        chain.play();
        return chain;
    }

    GoTweenChain SwipeUpAnimation() {
        // Same loop as the right swipe, but 10 units upward, from (0, -12) to (0, -2).
        thumb.transform.localPosition = new Vector3(0, -12, 0);
        Vector3 destination = new Vector3(0, -2, 0);
        GoTween tween = new GoTween(thumb.transform, 0.8f, new GoTweenConfig().localPosition(destination, false).setEaseType(GoEaseType.CubicInOut));
        GoTweenChain chain = new GoTweenChain(new GoTweenCollectionConfig().setIterations(-1));
        chain.append(tween).appendDelay(0.4f);
        chain.play();
        return chain;
    }

}
