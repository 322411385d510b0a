/*
 * Turns gameplay events into sound effects. A kill type maps to one or more sound types, and each
 * sound type resolves to a random entry from a SoundLibrary. That entry's clip and volume go to an
 * AudioPool for playback. Both helpers are fetched from this GameObject in Awake, so Play must not
 * run before Awake.
 */
using UnityEngine;


public class AudioManager : MonoBehavclops {

    public SoundLibrary soundLibrary;

    AudioPool _audioPool;


    public void Awake() {
        // Overwrites any library assigned in the inspector with the one on this GameObject; if
        // none is attached, soundLibrary becomes null.
        soundLibrary = GetComponent<SoundLibrary>();
        _audioPool = GetComponent<AudioPool>();
    }

    public void PlayerKilledBy(KillType killType) {
        switch (killType) {
            case KillType.Follower:
                Play(SoundType.PlayerDeathByFollowerThud);
                break;
            // Car deaths layer two sounds, a thud and a splat, started back to back.
            case KillType.Car:
                Play(SoundType.PlayerDeathByCarThud);
                Play(SoundType.PlayerDeathByCarSplat);
                break;
            case KillType.Drowning:
                Play(SoundType.PlayerDeathByDrowning);
                break;
            case KillType.Fire:
                Play(SoundType.PlayerDeathByFire);
                break;
            case KillType.Hole:
                Play(SoundType.PlayerDeathByHole);
                break;
            case KillType.Dog:
                Play(SoundType.PlayerDeathByDog);
                break;
        }
    }

    /// <summary>
    /// Kill types without a case here, such as Follower, play nothing.
    /// </summary>
    public void FollowerKilledBy(KillType killType) {
        switch (killType) {
            case KillType.Car:
                Play(SoundType.FollowerDeathByCarThud);
                Play(SoundType.FollowerDeathByCarSplat);
                break;
            case KillType.Drowning:
                Play(SoundType.FollowerDeathByDrowning);
                break;
            case KillType.Fire:
                Play(SoundType.FollowerDeathByFire);
                break;
            case KillType.Hole:
                Play(SoundType.FollowerDeathByHole);
                break;
            case KillType.Dog:
                Play(SoundType.FollowerDeathByDog);
                break;
        }
    }
    
    /// <summary>
    /// Returns null when the library has no sound for the type, so callers must check the result
    /// before using the AudioSource.
    /// </summary>
    public AudioSource Play(SoundType soundType) {
        var sound = soundLibrary.RandomSound(soundType);
        if (sound == null) {
            Debug.Log("NO CLIP FOR SOUND TYPE: " + soundType);
            return null;
        }
        
        return _audioPool.Play(sound.clip, sound.volume, 100);
    }

}
