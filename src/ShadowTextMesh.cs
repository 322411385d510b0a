/*
 * Mirrors this TextMesh's text onto shadow, copying only on frames when the text has changed.
 */
using UnityEngine;

public class ShadowTextMesh : MonoBehavclops {
  public TextMesh shadow;

  private string _value;

  private void Start() {
    shadow.text = Cached<TextMesh>().text;
  }

  private void Update() {
    if(_value == Cached<TextMesh>().text) {
      return;
    }

    shadow.text = _value = Cached<TextMesh>().text;
  }

}
