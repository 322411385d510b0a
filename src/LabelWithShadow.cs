/*
 * Keeps a text and its shadow copy identical; reading returns the main label's text.
 */
using UnityEngine;

public class LabelWithShadow : MonoBehavclops {

  public TextMesh label;
  public TextMesh shadow;

  public string Text {
    get {
      return label.text;
    }

    set {
      label.text = value;
      shadow.text = value;
    }
  }
  
}
