// Stand-in for the Unity engine: UnityEngine.AudioClip (a length, no samples).
namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        private AudioClip()
        {
        }

        public int samples { get; private set; }

        public int frequency { get; private set; }

        public float length => (float)samples / frequency;

        /// <summary>
        /// channels and stream are ignored here; Unity keeps channels.
        /// </summary>
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name, samples = lengthSamples, frequency = frequency };
        }
    }
}
