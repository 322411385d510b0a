/*
 * Drives a dog between wandering and chasing either the player or a nearby follower by switching
 * its Wander and RigidbodyFollow components on and off. Two coroutines sample the world while the
 * dog is enabled. One runs every 0.5 s, measures the player distance and barks when the player is
 * close. The other runs every 0.1 s and finds the nearest follower with a physics overlap. Both
 * store their findings in shared fields and then call Decide, which picks the state; the
 * CurrentState setter applies it only when it changes.
 */
using UnityEngine;
using System.Collections;

public class Dog : MonoBehavclops {
    
    /// <summary>
    /// The player must be strictly closer than this, in world units, to be chased and barked at.
    /// </summary>
    public float chasePlayerDistance;
    public float chaseFollowerDistance;
    /// <summary>
    /// Compared against Random.value on each Decide where a follower is the preferred target; 0
    /// never picks the follower and 1 nearly always does.
    /// </summary>
    public float chaseFollowerChance;

    public SoundLibrary.Sound[] barkSounds;
    /// <summary>
    /// Barks are spaced by a random gap between half and one and a half times this value; for
    /// example, 2 gives 1 to 3 seconds.
    /// </summary>
    public float barkInterval;
    
    private Coroutine _checkPlayerCoroutine;
    private Coroutine _checkFollowerCoroutine;

    //Member Variables
    private Transform _detectedPlayer;
    private Transform _closestDetectedFollower;
    
    /// <summary>
    /// Buffer for the overlap query; with five slots, at most five followers are considered per
    /// check.
    /// </summary>
    Collider2D[] _closeFollowers;
    private int _numberCloseFollowers;
    
    private float _playerDistance;
    private float _closestFollowerDistance;

    //Bark Audio Member Variables
    private AudioSource _barkAudio;
    private float _nextBarkTime;

    public enum State {
        Wander,
        ChasePlayer,
        ChaseFollower
    }
    
    /// <summary>
    /// This field is public, so writing it directly bypasses the setter and toggles no components.
    /// </summary>
    public State _currentState;
    private State CurrentState {
        get { return _currentState; }
        set {
            // Repeated Decide calls with the same result return here, so the follow target is not
            // reassigned each tick. A new nearest follower found while already in ChaseFollower
            // therefore leaves the old target in place.
            if (_currentState == value)
                return;

            _currentState = value;

            switch (_currentState) {

                case State.Wander:
                    Cached<Wander>().enabled = true;
                    Cached<RigidbodyFollow>().enabled = false;
                    break;

                case State.ChasePlayer:
                    Cached<RigidbodyFollow>().enabled = true;
                    Cached<RigidbodyFollow>().target = Game.Instance.player.Cached<Transform>();
                    Cached<Wander>().enabled = false;
                    break;

                case State.ChaseFollower:
                    Cached<RigidbodyFollow>().enabled = true;
                    Cached<RigidbodyFollow>().target = _closestDetectedFollower;
                    Cached<Wander>().enabled = false;
                    break;
            }
        }
    }

    public void Awake() {
        _barkAudio = GetComponent<AudioSource>();
    }

    public void OnEnable() {

        // A fresh five-slot buffer is created on each enable.
        _closeFollowers = new Collider2D[5];

        // Starts wandering, with following disabled, so the first Decide call moves the dog into a
        // state, even the one it chased in before it was disabled.
        Cached<RigidbodyFollow>().enabled = false;
        CurrentState = State.Wander;
        
        _checkPlayerCoroutine = StartCoroutine(CheckForPlayer());
        _checkFollowerCoroutine = StartCoroutine(CheckForFollower());

    }

    public void OnDisable() {
        StopCoroutine(_checkPlayerCoroutine);
        StopCoroutine(_checkFollowerCoroutine);
    }
    
    private IEnumerator CheckForPlayer() {
        while (true) {

            // While the game is inactive or has no player, this check skips both sampling and
            // Decide but keeps looping, so _detectedPlayer holds its last value.
            if (Game.Instance.IsActive && Game.Instance.player != null) {

                _playerDistance = Vector2.Distance(Position, Game.Instance.player.Cached<Transform>().position);

                if (_playerDistance < chasePlayerDistance) {

                    _detectedPlayer = Game.Instance.player.Cached<Transform>();
                    Bark();

                } else {

                    _detectedPlayer = null;

                }

                Decide();
            }
            
            yield return new WaitForSeconds(0.5f);
            
        }
    }

    /// <summary>
    /// Unlike the player check, this loop runs regardless of game state.
    /// </summary>
    private IEnumerator CheckForFollower() {
        while (true){
            
            if (_closeFollowers == null)
                _closeFollowers = new Collider2D[5];

            // Returns how many slots were filled. Entries beyond that count may be stale from
            // earlier checks, so the loop reads only up to it.
            _numberCloseFollowers = Physics2D.OverlapCircleNonAlloc(
                Cached<Transform>().position,
                chaseFollowerDistance,
                _closeFollowers,
                LayerMask.GetMask(Layers.Follower)
            );

            _closestDetectedFollower = null;
            // 1000 only seeds the minimum; the null test in the loop makes the first hit win
            // regardless of its distance.
            _closestFollowerDistance = 1000.0f;
            
            for (int i = 0; i < _numberCloseFollowers; i++) {
                
                var tr = _closeFollowers[i].transform;
                var distance = Vector2.Distance(Position, tr.position);

                if (_closestDetectedFollower == null || distance < _closestFollowerDistance) {
                    
                    _closestFollowerDistance = distance;
                    _closestDetectedFollower = tr;
                    
                }

            }
            
            Decide();
            
            yield return new WaitForSeconds(0.1f);
        }
        
    }

    /// <summary>
    /// No follower means chase the player if one is detected, else wander. A follower is rolled for
    /// with chaseFollowerChance when no player is detected or the follower is nearer; otherwise the
    /// player is chased. For example, with a follower at 3, the player at 5 and a chance of 0.3,
    /// the result is ChaseFollower about 30% of the time and ChasePlayer otherwise. The roll
    /// repeats on every call, up to about ten times a second, so the target can switch back and
    /// forth.
    /// </summary>
    void Decide() {
        
        if (_closestDetectedFollower == null) {
            
            if (_detectedPlayer == null) {
                
                CurrentState = State.Wander;
                
            } else {
                
                CurrentState = State.ChasePlayer;
                
            }
            
        } else {

            if (_detectedPlayer == null || _closestFollowerDistance < _playerDistance) {

                if (Random.value < chaseFollowerChance) {
                    
                    CurrentState = State.ChaseFollower;

                } else {
                    
                    CurrentState = State.ChasePlayer;

                }

            } else {
                
                CurrentState = State.ChasePlayer;
                
            }

        }
        
    }

    /// <summary>
    /// Called on each player check that finds the player close, but plays only after Time.time
    /// passes _nextBarkTime. Since that starts at 0, the first bark can play at once. barkSounds
    /// must be non-empty, because with no entries index 0 is out of range.
    /// </summary>
    void Bark() {
        
        //Check if we can bark right now
        if (Time.time > _nextBarkTime) {
            
            //Pick a random bark
            var sound = barkSounds[Random.Range(0, barkSounds.Length)];

            //Configure and Play
            _barkAudio.clip = sound.clip;
            _barkAudio.volume = sound.volume;
            _barkAudio.Play();
            
            //Reset the timer
            _nextBarkTime = Time.time + Random.Range(0.5f * barkInterval, 1.5f * barkInterval);

        }
        
    }

}
