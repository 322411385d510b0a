/*
 * Destroys its own GameObject when AnimationComplete is called.
 */
using UnityEngine;


public class LikeAnim : MonoBehaviour {

    public void AnimationComplete() {
        Destroy(gameObject);
    }
}
