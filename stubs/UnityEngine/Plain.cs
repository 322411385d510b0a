// Plain stand-ins for Unity components with no device behind them: sound (nothing is heard; a
// source counts as playing for its clip's length), animation, text, sprites, particles and gizmos.
using System.Collections.Generic;
using UnityEngine.Audio;

namespace UnityEngine.Audio
{
    public class AudioMixerGroup : Object { }
}

namespace UnityEngine
{
    public class AudioClip : Object
    {
        public float length { get; private set; }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name, length = (float)lengthSamples / frequency };
        }
    }

    public static class AudioListener
    {
        public static bool pause;
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1;
        public float pitch = 1;
        public float panStereo;
        public bool loop;
        public int priority = 128;
        public float spatialBlend;
        public float maxDistance = 500;
        public bool playOnAwake = true;
        public AudioMixerGroup outputAudioMixerGroup;

        bool _playing;
        float _startTime;

        void OnEnable()
        {
            if (playOnAwake && clip != null) Play();
        }

        public void Play()
        {
            _playing = true;
            _startTime = Time.time;
        }

        public void Stop() { _playing = false; }

        public bool isPlaying
        {
            // Play lasts the clip's length whatever the pitch, while Unity's playback at pitch 2
            // ends in half the time.
            get { return _playing && clip != null && (loop || Time.time - _startTime < clip.length); }
        }
    }

    public class Animator : Behaviour
    {
        readonly Dictionary<string, int> _ints = new Dictionary<string, int>();

        /// <summary>
        /// Float values and Play calls are dropped, and SetInteger stores any name, where Unity
        /// keeps only parameters the controller declares and warns on others.
        /// </summary>
        public void SetFloat(string name, float value) { }
        public void SetInteger(string name, int value) { _ints[name] = value; }
        public int GetInteger(string name) { int v; return _ints.TryGetValue(name, out v) ? v : 0; }
        public void Play(string stateName) { }
    }

    public class TextMesh : Component
    {
        public string text = "";
        public Color color = Color.white;
    }

    public class Sprite : Object { }

    public class SpriteRenderer : Behaviour
    {
        public Color color = Color.white;
        public Sprite sprite;
    }

    // Alive for duration seconds after it comes on, or always when it loops.
    public class ParticleSystem : Component
    {
        public float emissionRate = 10;
        public float duration = 1;
        public bool loop;

        float _startTime;

        void OnEnable() { _startTime = Time.time; }

        public bool IsAlive(bool withChildren) { return loop || Time.time - _startTime < duration; }
    }

    public static class Gizmos
    {
        public static Color color;
        public static void DrawWireSphere(Vector3 center, float radius) { }
        public static void DrawWireCube(Vector3 center, Vector3 size) { }
    }
}
