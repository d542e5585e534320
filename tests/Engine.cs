using System;
using System.IO;
using System.Runtime.Serialization.Json;
using Solitaire.Example;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Solitaire.Tests
{
    /// <summary>
    /// Starts each test on a fresh engine with its own data and profile folders, then runs the boot
    /// scene as the start does until Title has loaded.
    /// </summary>
    public static class Engine
    {
        public static string Fresh()
        {
            EngineHost.Reset();
            string folder = Path.Combine(Path.GetTempPath(), "solitaire-tests", Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            EngineHost.PersistentDataPath = folder;
            EngineHost.DataPath = AppContext.BaseDirectory.TrimEnd('/');
            EngineHost.SystemLanguage = SystemLanguage.English;
            Localizator.Text.Clear();
            return folder;
        }

        /// <summary>
        /// Boots to Title; with a profile name, that profile is created and current.
        /// </summary>
        public static void Boot(string profileName = null)
        {
            BootScene.Build();
            StepUntil(() => ScenesController.GetActiveSceneName() == Scenes.Title);
            EngineHost.Step();
            if (profileName != null)
            {
                ProfilesController.Instance.CreateProfile(profileName);
                ProfilesController.Instance.EnableCreateProfileWindow(false);
            }
        }

        /// <summary>
        /// The profiles as the last save wrote them to the profile file.
        /// </summary>
        public static ProfilesData SavedProfiles()
        {
            using (FileStream stream = File.OpenRead(Path.Combine(EngineHost.PersistentDataPath, "Profiles")))
            {
                return (ProfilesData)new DataContractJsonSerializer(typeof(ProfilesData)).ReadObject(stream);
            }
        }

        public static Profile SavedProfile() => SavedProfiles().GetProfile(ProfilesController.Instance.CurrentProfile.Name);

        public static void StepUntil(Func<bool> done, int frames = 2000)
        {
            for (int i = 0; i < frames && !done(); i++)
            {
                EngineHost.Step();
            }
            Assert.True(done(), "condition not reached");
        }

        /// <summary>
        /// Loads (or reloads) a scene as the game does, through the loading screen, and waits until it has loaded.
        /// </summary>
        public static void Load(string scene)
        {
            bool loaded = false;
            UnityAction<Scene, LoadSceneMode> done = (s, mode) => loaded = s.name == scene;
            SceneManager.sceneLoaded += done;
            ScenesController.LoadSceneAsync(scene);
            StepUntil(() => loaded);
            SceneManager.sceneLoaded -= done;
            EngineHost.Step();
        }
    }
}
