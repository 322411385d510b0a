/*
 * Starts hidden; Show sets the text, activates the object and fades its color alpha from 0 to 1
 * over 0.4 s.
 */
using UnityEngine;

public class Message : MonoBehavclops {

  public void Start() {
    GameObject.SetActive(false);
  }

  public void Show(string text) {
    Cached<TextMesh>().text = text;

    Color color = Cached<TextMesh>().color;
    GameObject.SetActive(true);

    Tween(0.4f, t => {
      color.a = t;
      Cached<TextMesh>().color = color;
    });
  }
}
