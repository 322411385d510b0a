/*
 * Shows one result row in three timed steps: the label slides in, then the value field slides in,
 * then the number counts up from zero when animateText is set, with an optional "new best" badge
 * popping in last. Each step starts from the previous Go tween's onComplete callback.
 * AnimationDidComplete fires once the whole chain ends, which lets a caller sequence several rows.
 * Resting positions are read in Start and reused as tween targets on every AnimateIn.
 */
using UnityEngine;
using System;

public class AnimatedField : MonoBehavclops {

  /// <summary>
  /// Shared by every instance; durations are in seconds.
  /// </summary>
  public static float TweenInTime = 0.12f;
  public static GoEaseType TweenInEaseType = GoEaseType.CubicOut;
  public static float TextAnimateTime = 0.12f;

  public GameObject label;
  public GameObject field;
  public GameObject newBest;
  public bool formatAsTime;
  public bool animateText;

  [HideInInspector]
  public int fieldValue;
  [HideInInspector]
  public bool isNewBest;

  public System.Action<AnimatedField> AnimationDidComplete;

  
  private Transform _labelTransform;
  private Transform _fieldTransform;

  private Transform _newBestTransform;
  private AlphaGroup _newBestAlpha;

  private TextMesh _fieldText;

  private Vector3 _labelPos;
  private Vector3 _fieldPos;

  /// <summary>
  /// Backing value for DisplayValue, kept as a float so the count-up tween can drive it smoothly.
  /// </summary>
  private float _displayValue;
  
  public void Awake() {
    _labelTransform = label.GetComponent<Transform>();
    _fieldTransform = field.GetComponent<Transform>();

    if(newBest != null) {
      _newBestTransform = newBest.GetComponent<Transform>();
      _newBestAlpha = newBest.GetComponent<AlphaGroup>();
    }

    _fieldText = field.GetComponent<TextMesh>();
  }

  public void Start() {
    // Resting positions; each slide-in starts 20 units to the right of these and tweens back to
    // them.
    _labelPos = _labelTransform.position;
    _fieldPos = _fieldTransform.position;
  }

  public void Hide() {
    label.SetActive(false);
    field.SetActive(false);

    if(newBest != null) {
      newBest.SetActive(false);
    }

    // Hide clears the badge flag, so a caller must set isNewBest again before the next AnimateIn.
    isNewBest = false;
  }
  
  public void AnimateIn() {
    if(animateText) {
      // Starting from zero gives the count-up a range to animate; otherwise the final value shows
      // at once.
      DisplayValue = 0;
    } else {
      DisplayValue = fieldValue;
    }

    AnimateLabelIn();
  }

  private void AnimateLabelIn() {
    label.SetActive(true);
    _labelTransform.position = _labelPos + Vector3.right * 20;
    
    Go.to(_labelTransform, TweenInTime, new GoTweenConfig().position(_labelPos).setEaseType(TweenInEaseType).onComplete(tween => {
      AnimateFieldIn();
    }));
  }

  private void AnimateFieldIn() {
    field.SetActive(true);
    _fieldTransform.position = _fieldPos + Vector3.right * 20;

    Go.to(_fieldTransform, TweenInTime, new GoTweenConfig().position(_fieldPos).setEaseType(TweenInEaseType).onComplete(tween => {
      AnimateFieldText();
    }));
  }

  private void AnimateFieldText() {
    float lastSoundTime = 0;

    // Both paths below share this handler, so the badge or the completion callback runs whether or
    // not the number animated.
    Action<AbstractGoTween> completeHandler = tween => {
      if(isNewBest && newBest != null) {
        AnimateNewBest();
      } else if(AnimationDidComplete != null) {
        AnimationDidComplete(this);
      }
    };

    // Skipped when the value already matches, e.g. a fieldValue of 0 with a count-up starting at
    // 0, which completes immediately.
    if(animateText && fieldValue != DisplayValue) {
      // The tween finds the property by the string "DisplayValue", so renaming the property
      // requires changing this string too.
      Go.to(this, TextAnimateTime, new GoTweenConfig().floatProp("DisplayValue", fieldValue).onUpdate(tween => {
        if(Time.time - lastSoundTime > 0.05f) {
          lastSoundTime = Time.time;
        }
      }).onComplete(completeHandler));
    } else {
      completeHandler(null);
    }
  }

  private void AnimateNewBest() {
    newBest.SetActive(true);
    // The badge starts invisible and flat, then alpha and scale tween together; only the scale
    // tween reports completion.
    _newBestAlpha.Alpha = 0f;
    _newBestTransform.localScale = new Vector3(0, 0, 1);

    Go.to(_newBestAlpha, TextAnimateTime, new GoTweenConfig().floatProp("Alpha", 1));
    Go.to(_newBestTransform, TextAnimateTime, new GoTweenConfig().scale(Vector3.one).setEaseType(GoEaseType.BounceInOut).onComplete(tween => {
      if(AnimationDidComplete != null) {
        AnimationDidComplete(this);
      }
    }));
  }

  public float DisplayValue {
    get {
      return _displayValue;
    }

    set {
      _displayValue = value;

      if(formatAsTime) {
        // Time format example: 125 becomes 2 minutes and 5 seconds, shown as "2:05".
        int minutes = (int) (_displayValue / 60);
        int seconds = (int) (_displayValue % 60);

        _fieldText.text = string.Format("{0}:{1:00}", minutes, seconds);
      } else {
        // The cast truncates toward zero, so 3.7 shows as "3".
        _fieldText.text = string.Format("{0}", (int) _displayValue);
      }
    }
  }
}
