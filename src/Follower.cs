using UnityEngine;

/// <summary>
/// Joins the player once seen, may pile onto the player, and reports kills to score, combo and
/// audio.
/// </summary>
public class Follower : ActorBase {

    public Animator animator;

    public Transform likePrefab;

    public GameObject fire;
    
    public float tackleRadius;

    private ActionAtInterval _rewardInterval;
    
    private bool _hasTackled = false;

    public void OnEnable() {

        // Subscribed on enable and removed on disable, since pooled followers are enabled again on
        // reuse.
        GetComponent<Killable>().WasKilledBy += WasKilledBy;
        
        //Set the target again for the RigidbodyFollow so that it begins following the player
        Cached<RigidbodyFollow>().target = Game.Instance.player.Cached<Transform>();
    }

    /// <summary>
    /// Restores everything SetOnFire and Tackle turned off, so a respawned follower comes back able
    /// to follow, collide and tackle.
    /// </summary>
    public void OnDisable() {

        ToggleFire(false);
        
        Cached<FollowsAtDistance>().enabled = true;
        Cached<RigidbodyFollow>().enabled = true;
        Cached<Rigidbody2D>().isKinematic = false;
        _hasTackled = false;

        //Re-Enable this collider (Turned off in the SetOnFire() method)
        Cached<CircleCollider2D>().enabled = true;

        GetComponent<Killable>().WasKilledBy -= WasKilledBy;
    }
    
    public void Update() {
        CheckForTackle();
    }

    public void ToggleFire(bool value) {
        
        if (value) {
            
            fire.SetActive(true);
            
        } else {
            
            fire.SetActive(false);
            
        }
        
    }

    private void CheckForTackle() {

        //This means they're a full-time speedo
        if (tackleRadius == 0) {
            
            animator.SetFloat("speed", Cached<Rigidbody2D>().velocity != Vector2.zero ? Cached<RigidbodyFollow>().speed : 0.0f);

            return;
        }
        
        // A follower tackles once a spawn; it is despawned two seconds later.
        if (_hasTackled) return;

        var delta = new VectorDelta(Position, Game.Instance.player.Position);

        if (delta.magnitude < tackleRadius) {

            _hasTackled = true;
            Tackle(delta.direction);

        } else {
            animator.SetFloat("speed", Cached<Rigidbody2D>().velocity != Vector2.zero ? Cached<RigidbodyFollow>().speed : 0.0f);
        }

    }

    private void Tackle(Vector3 dir) {

        Cached<Transform>().up = dir;

        Cached<RigidbodyFollow>().enabled = false;
        // Kinematic with zero velocity pins the follower in place for the pile-on animation.
        Cached<Rigidbody2D>().isKinematic = true;
        
        Cached<Rigidbody2D>().velocity = Vector2.zero;

        animator.Play("pileOn"); 
        
        Delay(2.0f, () => {
            
            //Destroy the Follower GameObject
            TrashMan.despawn(GameObject);
            
        });
        
    }

    private void WasKilledBy(KillOnContact killer, KillOnContact.KillableLayer layer) {
        
        //We can't die unless they're already following us and this code only makes sense in a Game
        if (Game.Instance != null && Game.Instance.IsActive && Cached<FollowsAtDistance>().IsFollowing) {
            
            //Add to the Kill Count
            Game.Instance.scoreManager.AddKills(1);

            //Let the Combo Listener know that we died
            Game.Instance.comboListener.FollowerDidDie(killer);
            
            //Play our Death Audio through the Audio Manager
            Game.Instance.audio.FollowerKilledBy(killer.killType);

            //Kill and destroy ourselves
            KillFollower(killer.killType, layer);
        }
        
    }

    private void KillFollower(KillType killType, KillOnContact.KillableLayer layer) {
        
        var delay = 0.0f;

        // Fire deaths wait one second so the burning follower shows before the death animation and
        // despawn.
        if (killType == KillType.Fire) {
            SetOnFire();
            delay = 1.0f;
        }
        
        Delay(delay, () => {
            ShowDeathAnimations(layer);
            
            TrashMan.despawn(GameObject);
        });

    }

    private void SetOnFire() {
        
        ToggleFire(true);
        
        Cached<FollowsAtDistance>().enabled = false;
        Cached<RigidbodyFollow>().enabled = false;
        Cached<CircleCollider2D>().enabled = false;

        animator.SetFloat("speed", Cached<RigidbodyFollow>().speed / 2.0f);
    }
    
}
