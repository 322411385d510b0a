/*
 * Base modal: Show activates it, fades its AlphaGroup from 0 to 1 over 0.1 s, then calls the
 * AnimateInComplete hook that subclasses override. Hide only deactivates it.
 */
using UnityEngine;

public class ModalClops : MonoBehavclops {

  public virtual void Show() {
    AnimateIn();    
  }

  public virtual void Hide() {
    GameObject.SetActive(false);
  }

  protected virtual void AnimateIn() {
    GameObject.SetActive(true);
    Cached<AlphaGroup>().Alpha = 0;

    Go.to(Cached<AlphaGroup>(), 0.1f, new GoTweenConfig().floatProp("Alpha", 1).onComplete(tween => {
      AnimateInComplete();
    }));
  }

  protected virtual void AnimateInComplete() {
    
  }
}
