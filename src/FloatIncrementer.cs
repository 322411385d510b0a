/*
 * Stepper for a float setting: the up and down buttons add or subtract increment. Every assignment
 * to Value is clamped to min and max, shown with format, announced, and saved to PlayerPrefs when
 * persistKey is set.
 */
using UnityEngine;
using System;

public class FloatIncrementer : MonoBehavclops {

  public event Action<FloatIncrementer> OnValueChanged;

  public Button downButton;
  public Button upButton;

  public float min;
  public float max;

  public TextMesh valueLabel;

  public float increment;
  public string persistKey;

  public string format = "{0:0.0}";

  /// <summary>
  /// Writing this field directly skips clamping, the label, the event and saving.
  /// </summary>
  public float _value;
  
  public float Value {
    get {
      return _value;
    }

    set {
      // Example: with min 0, max 1 and increment 0.1, a value of 0.95 plus one step gives 1.05,
      // stored as 1 and shown as "1.0".
      _value = Mathf.Clamp(value, min, max);
      valueLabel.text = string.Format(format, _value);

      if(OnValueChanged != null) {
        OnValueChanged(this);
      }

      if(!string.IsNullOrEmpty(persistKey)) {
        PlayerPrefs.SetFloat(persistKey, _value);
      }
    }
  }

  /// <summary>
  /// Must be called explicitly; a missing key reads as 0 and is then clamped into range.
  /// </summary>
  public void Init() {
    if(!string.IsNullOrEmpty(persistKey)) {
      Value = PlayerPrefs.GetFloat(persistKey);
    }
  }
  
  public void Start() {
    downButton.OnDown += OnDown;
    upButton.OnDown += OnUp;
  }

  public void OnUp(Button button) {
    Value += increment;
  }

  public void OnDown(Button button) {
    Value -= increment;
  }
}
