/*
 * Moves the player at normalSpeed along Direction each frame while the game is active, and stops
 * motion, animation and audio otherwise. Contacts with the Environment layer turn Direction 20
 * degrees aside when the player heads into a wall. Kill reports from the Killable component mark
 * the player dead and raise DidDie. Revive clears nearby enemies and grants a timed invincibility
 * that disables killing, ignores follower and non-trigger car collisions, and pulses the sprite
 * alpha.
 */
using System;
using UnityEngine;

public class Player : ActorBase {

    public Action<Player> DidDie;
    
    public Animator animator;
    
    public GameObject body;
    
    public float normalSpeed;
    [HideInInspector] public bool isDead = false;

    public float invincibleDuration;

    public GameObject invincibleSprite;

    public float radiusToDestroyEnemies;

    public LayerMask enemyLayers;

    private Vector2 _direction = Vector2.up;
    public Vector2 Direction {
        get { return _direction; }
        // Direction is always stored at unit length, so the velocity magnitude equals normalSpeed;
        // a zero vector normalizes to zero and stops the player.
        set { _direction = value.normalized; }
    }

    private AbstractGoTween _invincibleTween;
    private bool _isInvincible;
    public bool IsInvincible {
        get { return _isInvincible; }
        set {
            
            // The early return keeps repeated sets from restarting the tween or toggling the layer
            // collisions again.
            if (value == _isInvincible) return;

            _isInvincible = value;

            Cached<Killable>().isKillable = !_isInvincible;

            if (_isInvincible) {
                StartInvincibleTween();
            } else {
                StopInvincibleTween();
            }
            
            // Ignoring layer collisions applies to every object on those layers, not only this
            // player.
            Physics2D.IgnoreLayerCollision(LayerMask.NameToLayer(Layers.Player), LayerMask.NameToLayer(Layers.Follower), _isInvincible);
            Physics2D.IgnoreLayerCollision(LayerMask.NameToLayer(Layers.Player), LayerMask.NameToLayer(Layers.CarNonTrigger), _isInvincible);
        }
    }

    public void Start() {
        GetComponent<Killable>().WasKilledBy += WasKilledBy;
    }

    private void CalculateDirection() {
    }

    public void Update() {
        
        if (!Game.Instance.IsActive) {
            
            Cached<Rigidbody2D>().velocity = Vector2.zero;
            
            if (animator.gameObject.activeInHierarchy)
                animator.SetFloat("speed", 0.0f);

            Cached<AudioSource>().Stop();
            
            return;
        }
        
        CalculateDirection();

        Cached<Rigidbody2D>().velocity = Direction * normalSpeed;

        Cached<Transform>().up = Direction;
        
        animator.SetFloat("speed", normalSpeed);
        
        // Restarts the run sound after the inactive branch has stopped it.
        if (Cached<AudioSource>().isPlaying == false)
            Cached<AudioSource>().Play();
    }

    public void OnCollisionStay2D(Collision2D coll) {

        if (coll.gameObject.layer != LayerMask.NameToLayer(Layers.Environment)) return;
        if (coll.contacts == null || coll.contacts.Length == 0) return;

        var location = coll.contacts[0].point;

        // Approximates the wall normal as the direction from the player's center toward the first
        // contact point.
        var normal = (location - Position.ToVector2()).normalized;

        var dot = Vector2.Dot(Direction, normal);

        // A dot above 0.7 means heading within about 45 degrees of straight into the wall;
        // glancing contacts are left alone.
        if (dot > 0.7f) {
            
            // The z angle of the rotation from the normal to Direction shows which side of the
            // normal the player heads toward. Above 180 means clockwise, so the turn is flipped to
            // -20, and either way Direction swings further from the normal. This repeats every
            // stay frame until the dot drops to 0.7 or below.
            var worldAngle = Quaternion.FromToRotation(normal, Direction).eulerAngles.z;

            float angleMod = 20.0f;

            if (worldAngle > 180.0f)
                angleMod *= -1.0f;

            Direction = Quaternion.Euler(0, 0, angleMod) * Direction;
        }
            
    }

    public void WasKilledBy(KillOnContact killer, KillOnContact.KillableLayer layer) {
        // The guards make a death happen once and ignore kills during invincibility, which
        // Killable also blocks while isKillable is false.
        if (isDead == true) return;
        if (IsInvincible == true) return;
        
        isDead = true;

        body.SetActive(false);

        ShowDeathAnimations(layer);

        Game.Instance.audio.PlayerKilledBy(killer.killType);
        
        if (DidDie != null)
            DidDie(this);

        Cached<AudioSource>().Stop();
    }
    
    public void Revive() {

        isDead = false;

        DestroyNearbyEnemies();
        
        body.SetActive(true);
        
        animator.Play("playerRun");
        
        body.transform.localScale = Vector3.one;

        // Invincibility starts once the body is shown again, and Delay clears it
        // invincibleDuration seconds later.
        IsInvincible = true;
        
        Delay(invincibleDuration, () => {
            IsInvincible = false;
        });

    }

    private void StartInvincibleTween() {

        // Animates Alpha toward 0.2 over 0.3 s and back, repeating without end because the
        // iteration count is -1 with ping-pong looping.
        _invincibleTween = Go.to(Cached<AlphaGroup>(), 0.3f, new GoTweenConfig()
            .floatProp("Alpha", 0.2f, false)
            .setEaseType(GoEaseType.SineInOut)
            .setIterations(-1, GoLoopType.PingPong)
        );
        
    }

    private void StopInvincibleTween() {

        if (_invincibleTween == null) return;
        
        _invincibleTween.destroy();
        _invincibleTween = null;
        
        // Alpha is restored to 1 only when a tween existed to stop.
        Cached<AlphaGroup>().Alpha = 1.0f;
        
    }

    private void DestroyNearbyEnemies() {

        var enemies = Physics2D.OverlapCircleAll(Position, radiusToDestroyEnemies, enemyLayers);

        foreach (var enemy in enemies) {

            TrashMan.despawn(enemy.gameObject);
        }
        
    }
}
