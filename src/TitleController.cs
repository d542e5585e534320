using UnityEngine;

namespace Solitaire
{
    /// <summary>
    /// This class controls the title of the game
    /// </summary>
    public class TitleController : MonoBehaviour
    {
        #region Fields & Properties
        [Header("Windows")]
        [Space]

        /// <summary>
        /// This property contains gameObject of extra window
        /// </summary>
        [SerializeField]
        private GameObject extraWindowObject;

        /// <summary>
        /// This property contains gameObject of storys window
        /// </summary>
        [SerializeField]
        private GameObject storysWindowObject;

        /// <summary>
        /// This property contains gameObject of wallpaper window
        /// </summary>
        [SerializeField]
        private GameObject wallpaperWindowObject;

        /// <summary>
        /// This property contains gameObject of minigames window
        /// </summary>
        [SerializeField]
        private GameObject minigamesWindowObject;

        /// <summary>
        /// Get-set accessor for <see cref="extraWindowObject"/>
        /// </summary>
        public GameObject ExtraWindowObject
        {
            get
            {
                return extraWindowObject;
            }
            set
            {
                extraWindowObject = value;
            }
        }

        /// <summary>
        /// Get-set accessor for <see cref="storysWindowObject"/>
        /// </summary>
        public GameObject StorysWindowObject
        {
            get
            {
                return storysWindowObject;
            }
            set
            {
                storysWindowObject = value;
            }
        }

        /// <summary>
        /// Get-set accessor for <see cref="wallpaperWindowObject"/>
        /// </summary>
        public GameObject WallpaperWindowObject
        {
            get
            {
                return wallpaperWindowObject;
            }
            set
            {
                wallpaperWindowObject = value;
            }
        }

        /// <summary>
        /// Get-set accessor for <see cref="minigamesWindowObject"/>
        /// </summary>
        public GameObject MinigamesWindowObject
        {
            get
            {
                return minigamesWindowObject;
            }
            set
            {
                minigamesWindowObject = value;
            }
        }
        #endregion

        /// <summary>
        /// This function is called when the script instance is being loaded
        /// </summary>
        private void Awake()
        {
            // Runs once when the title scene loads and reads two one-shot flags on Game so another
            // scene can ask the title to reopen a sub-window.
            if (Game.Instance.OpenMinigamesSelect)
            {
                // The minigames window is opened together with the extras window, since this code
                // only opens it from the extras path.
                EnableExtrasWindow(true);
                EnableMinigamesWindow(true);

                // Each flag is cleared after use so that a later plain return to the title opens
                // no windows.
                Game.Instance.OpenMinigamesSelect = false;
            }

            // This flag is checked after the minigames one, so if both are set the extras window
            // is simply activated again and both flags end up cleared.
            if (Game.Instance.OpenExtrasSelect)
            {
                EnableExtrasWindow(true);

                Game.Instance.OpenExtrasSelect = false;
            }
        }

        #region Enable Windows Requist
        /// <summary>
        /// This function enable extras window
        /// </summary>
        public void EnableExtrasWindow(bool value)
        {
            // Enable extras window
            ExtraWindowObject.SetActive(value);
        }

        /// <summary>
        /// This function enable storys window
        /// </summary>
        public void EnableStorysWindow(bool value)
        {
            // Enable storys window
            StorysWindowObject.SetActive(value);
        }

        /// <summary>
        /// This function enable wallpaper window
        /// </summary>
        public void EnableWallpaperWindow(bool value)
        {
            // Enable wallpaper window
            WallpaperWindowObject.SetActive(value);
        }

        /// <summary>
        /// This function enable minigames window
        /// </summary>
        public void EnableMinigamesWindow(bool value)
        {
            // Enable minigames window
            MinigamesWindowObject.SetActive(value);
        }

        /// <summary>
        /// This function enable options window
        /// </summary>
        public void EnableOptionsWindow(bool value)
        {
            // Enable options window
            OptionsController.Instance.EnableOptionsWindows(value);
        }

        /// <summary>
        /// This function load awards
        /// </summary>
        public void LoadAwards()
        {
            // Load awards
            ScenesController.LoadSceneAsync(Scenes.Trophies);
        }

        /// <summary>
        /// This function enable profiles window
        /// </summary>
        public void EnableProfilesWindow(bool value)
        {
            // Enable profiles window
            ProfilesController.Instance.EnableProfileWindow(value);
        }
        #endregion

        #region Buttons Events
        /// <summary>
        /// This function request play
        /// </summary>
        public void RequestPlay()
        {
            // Request scene change to map
            ScenesController.LoadSceneAsync(Scenes.Map);
        }

        /// <summary>
        /// This function request exit
        /// </summary>
        public void RequestExit()
        {
            // Quit
            Application.Quit();
        }
        #endregion
    }
}
