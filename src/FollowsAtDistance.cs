using UnityEngine;

/// <summary>
/// Starts following the player once it comes within seeDistance, and keeps following after that.
/// </summary>
public class FollowsAtDistance : MonoBehavclops {

    public float seeDistance;

    private bool _seesPlayer = false;
    public bool IsFollowing {
        // Following is the RigidbodyFollow enabled state, so anything that disables it also stops
        // counting as following.
        get { return Cached<RigidbodyFollow>().enabled; }
    }

    public bool SeesPlayer {
        get { return _seesPlayer; }
    }

    public void OnEnable() {
        
        // Reset on each enable so a pooled object must see the player again.
        _seesPlayer = false;
        
        //Disable following to start with
        Cached<RigidbodyFollow>().enabled = false;

        StartCoroutine(CheckPeriodically());
    }

    public void OnDisable() {
        StopCoroutine(CheckPeriodically());
    }
    
    private System.Collections.IEnumerator CheckPeriodically() {
        while(true) {
            CheckCanSeePlayer();
            yield return new WaitForSeconds(0.5f);
        }
    }
    
    //Called once every 0.5f second from CheckPeriodically()
    //This just checks if the player is within seeDistance. If so, start following
    private void CheckCanSeePlayer() {
        
        if (!Game.Instance.IsActive) return;

        if (Game.Instance.player == null) return;
        
        //Don't need to do any more checks if we already see the player
        if (_seesPlayer) return;
        
        var distanceFromPlayer = Vector2.Distance(Cached<Transform>().position, Game.Instance.player.Cached<Transform>().position);
        
        // Checked every 0.5 s while the game is active and a player exists.
        if (distanceFromPlayer < seeDistance) {
            _seesPlayer = true;

            Cached<RigidbodyFollow>().enabled = true;
        
        }
        
    }

}
