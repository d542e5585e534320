using UnityEngine.SceneManagement;

namespace Solitaire
{
    /// <summary>
    /// Scene changes: LoadScene switches at once, LoadSceneAsync goes through the loading screen.
    /// </summary>
    public static class ScenesController
    {
        private static LoadingScreen loadingScreen;
        private static string lastActiveScene;

        /// <summary>
        /// Set by the loading screen itself when it wakes.
        /// </summary>
        public static LoadingScreen LoadingScreen { get => loadingScreen; set => loadingScreen = value; }

        /// <summary>
        /// The scene that was active when the last LoadSceneAsync started.
        /// </summary>
        public static string LastActiveScene { get => lastActiveScene; set => lastActiveScene = value; }

        public static string GetActiveSceneName()
        {
            return SceneManager.GetActiveScene().name;
        }

        public static void LoadScene(string name)
        {
            SceneManager.LoadScene(name);
        }

        public static void LoadSceneAsync(string name)
        {
            LoadingScreen.Load(name);
        }
    }
}
