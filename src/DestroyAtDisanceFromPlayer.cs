/*
 * Despawns its object through TrashMan once the player is farther away than distance, checking
 * every half second while the object is enabled.
 */
using System.Collections;
using UnityEngine;

public class DestroyAtDisanceFromPlayer : MonoBehavclops {

    public float distance;
    
    //Faster version of the above for distance.sqrMagnitude comparison
    private float _sqrDistance;

    private Coroutine _checkForDestroyCoroutine;

    public void Start() {
        _sqrDistance = distance * distance;
    }

    public void OnEnable() {
        _checkForDestroyCoroutine = StartCoroutine(CheckForDestroy());
    }

    public void OnDisable() {
        StopCoroutine(_checkForDestroyCoroutine);
    }

    private IEnumerator CheckForDestroy() {
        while (true) {
            
            // The coroutine waits before its first check. Start therefore has already squared
            // distance before any comparison, even though OnEnable runs first. For example, a
            // distance of 10 is compared as 100.
            yield return new WaitForSeconds(0.5f);
            
            if ((Game.Instance.player.Position - Position).sqrMagnitude > _sqrDistance)
                TrashMan.despawn(GameObject);
        }
    }

}
