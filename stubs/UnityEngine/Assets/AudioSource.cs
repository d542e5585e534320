// Stand-in for the Unity engine: UnityEngine.AudioSource (plays nothing; keeps the play state on Time.time).
using System;

namespace UnityEngine
{
    public class AudioSource : Behaviour
    {
        private const float SamplesPerSecond = 44100f;

        [NonSerialized] private bool started;
        [NonSerialized] private bool paused;
        [NonSerialized] private float startTime;
        [NonSerialized] private float pausedTime;

        [field: SerializeField] public AudioClip clip { get; set; }

        [field: SerializeField] public float volume { get; set; } = 1f;

        /// <summary>False once the clip's length has passed since it started, and while paused.</summary>
        public bool isPlaying => started && !paused && clip != null && Time.time - startTime < clip.length;

        /// <summary>The playback position in seconds.</summary>
        public float time
        {
            get
            {
                if (!started || clip == null)
                {
                    return 0f;
                }
                float played = paused ? pausedTime : Time.time - startTime;
                return played < clip.length ? Mathf.Max(played, 0f) : 0f;
            }
        }

        public void Play()
        {
            Play(0);
        }

        /// <summary>Plays after a delay given in samples at 44.1 kHz.</summary>
        public void Play(ulong delay)
        {
            if (clip == null)
            {
                return;
            }
            started = true;
            paused = false;
            startTime = Time.time + delay / SamplesPerSecond;
        }

        public void Pause()
        {
            if (isPlaying)
            {
                pausedTime = time;
                paused = true;
            }
        }

        public void UnPause()
        {
            if (paused)
            {
                paused = false;
                startTime = Time.time - pausedTime;
            }
        }

        public void Stop()
        {
            started = false;
            paused = false;
        }
    }
}
