/*
 * Hides the AlphaGroup at once, then fades it in after 2 seconds.
 */
using UnityEngine;

public class ShowAfterInterval : MonoBehavclops {

  public void Start() {
    Cached<AlphaGroup>().Alpha = 0;

    Delay(2f, () => {
      Tween(0.4f, t => {
        Cached<AlphaGroup>().Alpha = t;
      });
    });
  }
}
