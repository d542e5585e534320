/*
 * A persistent singleton that plays music tracks and sound effects chosen by AudioKey, scaling
 * each source's base volume by the current profile's music or sound setting. Initialize must run
 * once before playback: it captures base volumes, points the current track and sound at Blank, and
 * subscribes to scene loads. OnSceneLoaded then picks the music: the title track on Title, or on
 * Gameplay a chain of random gameplay tracks rescheduled with Invoke at each clip's length.
 * LevelComplete and Gameover sounds briefly duck the music through the profile's own volume value.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Solitaire
{
    public class AudioController : MonoBehaviour
    {
        /// <summary>
        /// Set by whichever instance ran Awake last.
        /// </summary>
        private static AudioController instance;

        [Space]
        [SerializeField] private List<AudioObject> tracks;
        [Space]
        [SerializeField] private List<AudioObject> sounds;
        [Space]
        [SerializeField] private AudioObject blank;
        [Space]
        [SerializeField] private AudioObject currentTrack;
        [SerializeField] private AudioObject currentSound;
        /// <summary>
        /// Holds the music volume saved before ducking; zero means no duck is in progress.
        /// </summary>
        [Space]
        [SerializeField] private float tempVolume;

        public static AudioController Instance
        {
            get { return instance; }
            set { instance = value; }
        }
        public List<AudioObject> Tracks
        {
            get { return tracks; }
            set { tracks = value; }
        }
        public List<AudioObject> Sounds
        {
            get { return sounds; }
            set { sounds = value; }
        }
        public AudioObject Blank
        {
            get { return blank; }
            set { blank = value; }
        }
        public AudioObject CurrentTrack
        {
            get { return currentTrack; }
            set { currentTrack = value; }
        }
        public AudioObject CurrentSound
        {
            get { return currentSound; }
            set { currentSound = value; }
        }
        public float TempVolume
        {
            get { return tempVolume; }
            set { tempVolume = value; }
        }

        private void Awake()
        {
            Instance = this;
            DontDestroyOnLoad(this.gameObject);
        }

        public void Initialize()
        {
            for (int iTrack = 0; iTrack < Tracks.Count; iTrack++)
            {
                Tracks[iTrack].Initialize();
            }
            for (int iSound = 0; iSound < Sounds.Count; iSound++)
            {
                Sounds[iSound].Initialize();
            }

            // Blank gives Stop, Pause and Refresh a source to act on before any real track or
            // sound has played.
            CurrentTrack = Blank;
            CurrentSound = Blank;
            
            // Each call adds another subscription, and a duplicate would make OnSceneLoaded run
            // twice per load.
            SceneManager.sceneLoaded += OnSceneLoaded;
        }

        private void LoweVolume()
        {
            // A nonzero TempVolume means a duck is already running, so overlapping calls neither
            // stack the cut nor overwrite the saved value. Example: 0.6 becomes 0.18, and 2.5
            // seconds later NormolizeVolume restores 0.6.
            if (TempVolume == 0)
            {
                TempVolume = ProfilesController.Instance.CurrentProfile.MusicVolumeValue;
                // This writes the profile's own music setting, so whatever reads or saves the profile
                // in those 2.5 seconds sees the lowered value; NormolizeVolume saves it back.
                ProfilesController.Instance.CurrentProfile.MusicVolumeValue *= 0.3f;
                Refresh();
                Invoke("NormolizeVolume", 2.5f);
            }
        }

        /// <summary>
        /// Restores the saved volume, clears the duck marker and saves profiles, so the restored
        /// value is the one that persists.
        /// </summary>
        private void NormolizeVolume()
        {
            ProfilesController.Instance.CurrentProfile.MusicVolumeValue = TempVolume;
            TempVolume = 0;
            ProfilesController.Instance.SaveProfilesData();
            Refresh();
        }

        public void PlayTrack(AudioKey key)
        {
            // The current source is stopped only once a matching key is found, so an unknown key
            // leaves the music playing. Volume is the base times the profile music setting, or
            // times 0.5 without a profile: a base of 0.8 with a setting of 0.5 gives 0.4.
            for (int iTrack = 0; iTrack < Instance.Tracks.Count; iTrack++)
            {
                if (Instance.Tracks[iTrack].Key == key)
                {
                    Instance.CurrentTrack.Source.Stop();
                    Instance.CurrentTrack = Instance.Tracks[iTrack];
                    Instance.CurrentTrack.Source.volume = Instance.Tracks[iTrack].Volume * 
                        (ProfilesController.Instance.CurrentProfile != null ? 
                        ProfilesController.Instance.CurrentProfile.MusicVolumeValue : 
                        0.5f);
                    // This AudioSource.Play overload takes a delay counted in samples.
                    Instance.CurrentTrack.Source.Play(1);

                    return;
                }
            }
        }

        public void PlaySound(AudioKey key)
        {
            if(Instance != null)
            {
                for (int iSound = 0; iSound < Instance.Sounds.Count; iSound++)
                {
                    // There is no return after a match, so every entry with this key plays, and
                    // the last one becomes the CurrentSound that Refresh adjusts.
                    if (Instance.Sounds[iSound].Key == key)
                    {
                        if(Instance.Sounds[iSound].Key == AudioKey.LevelComplete ||
                            Instance.Sounds[iSound].Key == AudioKey.Gameover)
                        {
                            Instance.LoweVolume();
                        }

                        Instance.CurrentSound = Instance.Sounds[iSound];
                        Instance.CurrentSound.Source.volume = Instance.Sounds[iSound].Volume * 
                            (ProfilesController.Instance.CurrentProfile != null ? 
                            ProfilesController.Instance.CurrentProfile.SoundVolumeValue : 
                            0.5f);
                        Instance.CurrentSound.Source.Play();
                    }
                }
            }
        }

        public void PauseTrack()
        {
            // Exceptions, such as a missing source, are swallowed so that pausing never interrupts
            // the caller.
            try
            {
                Instance.CurrentTrack.Source.Pause();
            }
            catch { }
        }

        public void ResumeTrack()
        {
            try
            {
                Instance.CurrentTrack.Source.UnPause();
            }
            catch { }
        }

        public void Refresh()
        {
            // Separate try blocks let the sound volume still update when the track update fails,
            // for example with no current profile.
            try
            {
                Instance.CurrentTrack.Source.volume = Instance.CurrentTrack.Volume * ProfilesController.Instance.CurrentProfile.MusicVolumeValue;
            }
            catch { }

            try
            {
                Instance.CurrentSound.Source.volume = Instance.CurrentSound.Volume * ProfilesController.Instance.CurrentProfile.SoundVolumeValue;
            }
            catch { }
        }

        private void PlayGameplayTracks()
        {
            // With int arguments Random.Range excludes the upper bound, so keyIndex is 1, 2 or 3.
            // The comparison below assumes that Tracks at that index holds the same gameplay track
            // the switch plays.
            int keyIndex = Random.Range(1, 4);

            if(CurrentTrack.Key != Tracks[keyIndex].Key)
            {
                switch (keyIndex)
                {
                    case 1:
                        PlayTrack(AudioKey.GameplayTrack1);
                        break;
                    case 2:
                        PlayTrack(AudioKey.GameplayTrack2);
                        break;
                    case 3:
                        PlayTrack(AudioKey.GameplayTrack3);
                        break;
                    case 4:
                        PlayTrack(AudioKey.GameplayTrack4);
                        break;
                }

                // Schedules the next pick for when this clip would end; CancelInvoke on the Title
                // scene breaks the chain.
                Invoke("PlayGameplayTracks", CurrentTrack.Source.clip.length);
            }
            else
            {
                // The same track came up, so this draws again at once until a different one is
                // chosen.
                PlayGameplayTracks();
            }
        }

        private void OnSceneLoaded(Scene scene, LoadSceneMode mode)
        {
            // Scenes other than Title and Gameplay leave the music unchanged.
            if(ScenesController.GetActiveSceneName() == Scenes.Title)
            {
                try
                {
                    CancelInvoke("PlayGameplayTracks");
                }
                catch { }

                // Avoids restarting the title music when the player returns to Title while it is
                // already playing.
                if (CurrentTrack.Key != AudioKey.TitleTrack)
                {
                    PlayTrack(AudioKey.TitleTrack);
                }
            }
            else if(ScenesController.GetActiveSceneName() == Scenes.Gameplay)
            {
                // The chain starts only when no gameplay track is current, so reloading Gameplay
                // keeps the running track and its scheduled successor.
                if(CurrentTrack.Key != AudioKey.GameplayTrack1 &&
                    CurrentTrack.Key != AudioKey.GameplayTrack2 &&
                    CurrentTrack.Key != AudioKey.GameplayTrack3 &&
                    CurrentTrack.Key != AudioKey.GameplayTrack4)
                {
                    PlayGameplayTracks();
                }
            }
        }
    }
}
