/*
 * Pairs an AudioKey with an AudioSource and a base volume. Initialize copies the source's volume
 * into Volume, and AudioController multiplies that base by the profile setting. Initialize
 * therefore has to run before any volume is changed.
 */
using System;
using UnityEngine;

namespace Solitaire
{
    [Serializable]
    public class AudioObject
    {
        [SerializeField] private AudioKey key;
        [SerializeField] private AudioSource source;
        [SerializeField] private float volume;

        public AudioKey Key
        {
            get { return key; }
            set { key = value; }
        }
        public AudioSource Source
        {
            get { return source; }
            set { source = value; }
        }
        public float Volume
        {
            get { return volume; }
            set { volume = value; }
        }

        public void Initialize()
        {
            Volume = Source.volume;
        }
    }
}
