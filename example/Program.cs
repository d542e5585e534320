using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Solitaire.Example
{
    /// <summary>
    /// The start: plays the engine's part for the boot scene, steps frames until the Title scene
    /// has loaded, prints what the boot did and ends.
    /// </summary>
    public static class Program
    {
        [DllImport("user32.dll", EntryPoint = "GetWindowText", CharSet = CharSet.Unicode)]
        private static extern int GetWindowText(IntPtr hwnd, StringBuilder text, int maxCount);

        public static int Main(string[] args)
        {
            EngineHost.PersistentDataPath = args.Length > 0 ? args[0] : Path.Combine(Path.GetTempPath(), "solitaire-start");
            Directory.CreateDirectory(EngineHost.PersistentDataPath);
            SceneManager.sceneLoaded += (scene, mode) => Console.WriteLine("Scene loaded: " + scene.name);

            BootScene.Build();
            for (int i = 0; i < 1000 && ScenesController.GetActiveSceneName() != Scenes.Title; i++)
            {
                EngineHost.Step();
            }
            EngineHost.Step();

            Console.WriteLine("Language: " + Game.Instance.Language);
            Console.WriteLine("Window title: " + WindowTitle());
            Console.WriteLine("Profiles found: " + ProfilesController.Instance.ProfilesData.Profiles.Count);
            foreach (Profile profile in ProfilesController.Instance.ProfilesData.Profiles)
            {
                Console.WriteLine("  " + profile.Name + ", level " + profile.CurrentLevel);
            }
            return ScenesController.GetActiveSceneName() == Scenes.Title ? 0 : 1;
        }

        /// <summary>
        /// The title that user32 was given for the window.
        /// </summary>
        public static string WindowTitle()
        {
            StringBuilder title = new StringBuilder(256);
            GetWindowText(IntPtr.Zero, title, title.Capacity);
            return title.ToString();
        }
    }
}
