/*
 * After 2 seconds, fades the AlphaGroup out over 0.4 seconds.
 */
using UnityEngine;

public class FadeAfterInterval : MonoBehavclops {

  public void Start() {
    Delay(2f, () => {
      Tween(0.4f, t => {
        Cached<AlphaGroup>().Alpha = 1 - t;
      });
    });
  }
}
