using UnityEngine;

/// <summary>
/// Plays clips on the AudioSources of its own GameObject, adding another when all are busy.
/// </summary>
public class AudioPool : MonoBehavclops {

    public AudioSource Play(AudioClip clip, float volume, int priority) {
        AudioSource source = null;

        foreach (var candidate in GetComponents<AudioSource>()) {
            if (!candidate.isPlaying) {
                source = candidate;
                break;
            }
        }

        if (source == null)
            source = gameObject.AddComponent<AudioSource>();

        source.clip = clip;
        source.volume = volume;
        source.priority = priority;
        source.Play();

        return source;
    }
}
