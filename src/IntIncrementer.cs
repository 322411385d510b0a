/*
 * Integer stepper: button presses add or subtract increment. Each Value assignment is clamped,
 * formatted, announced, and saved under persistKey when one is set.
 */
using UnityEngine;
using System;

public class IntIncrementer : MonoBehavclops {

  public event Action<IntIncrementer> OnValueChanged;

  public Button downButton;
  public Button upButton;

  public int min;
  public int max;

  public TextMesh valueLabel;

  public int increment;
  public string persistKey;

  public string format = "{0}";

  private int _value;
  
  public int Value {
    get {
      return _value;
    }

    set {
      // Example: with min 1, max 5 and increment 2, a value of 4 plus a step gives 6, clamped to
      // 5.
      _value = Mathf.Clamp(value, min, max);
      valueLabel.text = string.Format(format, _value);

      if(OnValueChanged != null) {
        OnValueChanged(this);
      }

      if(!string.IsNullOrEmpty(persistKey)) {
        PlayerPrefs.SetInt(persistKey, _value);
      }
    }
  }

  /// <summary>
  /// Must be called explicitly; a missing key reads as 0 and is clamped, so with min 1 it yields 1.
  /// </summary>
  public void Init() {
    if(!string.IsNullOrEmpty(persistKey)) {
      Value = PlayerPrefs.GetInt(persistKey);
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
