/*
 * Shows the swipe-to-steer hint: it fades in over 0.3 s, starts fading out at 3 s, and is
 * deactivated at 3.5 s, after the fade-out ends.
 */
using UnityEngine;

public class Instruction : MonoBehavclops {

  public GameObject swipeToSteer;

  private AlphaGroup _steerAlpha;

  public void Awake() {
    _steerAlpha = swipeToSteer.GetComponent<AlphaGroup>();
  }

  public void Show() {
    swipeToSteer.SetActive(true);

    Tween(0.3f, t => {
      _steerAlpha.Alpha = t;
    });

    Delay(3f, () => {
      Tween(0.3f, t => {
        _steerAlpha.Alpha = 1 - t;
      });
    });

    Delay(3.5f, () => {
      swipeToSteer.SetActive(false);
    });
  }


}
