/*
 * Polls FollowsAtDistance every half second and, once it reports following, destroys this
 * GameObject one second later.
 */
using System.Collections;
using UnityEngine;


public class Collectable : MonoBehavclops {

    void Start() {
        StartCoroutine(DestroyIfNotCollected());
    }

    void OnDestroy() {
        StopCoroutine(DestroyIfNotCollected());
    }

    IEnumerator DestroyIfNotCollected() {
        for (;;) {
            if (this.Cached<FollowsAtDistance>().IsFollowing) {
                yield return new WaitForSeconds(1);
                Destroy(gameObject);

                yield return null;
            }

            yield return new WaitForSeconds(0.5f);
        }
    }
}
