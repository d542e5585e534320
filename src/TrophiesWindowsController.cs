using System.Collections.Generic;
using UnityEngine;

namespace Solitaire
{
    /// <summary>
    /// This class control trophies showing
    /// </summary>
    public class TrophiesWindowsController : MonoBehaviour
    {
        #region Fields & Properties
        /// <summary>
        /// This property contains instance
        /// </summary>
        private static TrophiesWindowsController instance = null;

        /// <summary>
        /// This property contains trophy window script object
        /// </summary>
        [SerializeField]
        private TrophyWindow trophyWindow = null;

        /// <summary>
        /// This property contains trophies queue
        /// </summary>
        [Space]
        [SerializeField]
        private List<TrophiesTypes> trophiesQueue = null;

        /// <summary>
        /// Get-set accessor for <see cref="instance"/>
        /// </summary>
        public static TrophiesWindowsController Instance
        {
            // Set in Awake by the last instance to wake; nothing here stops a second instance from
            // replacing the first.
            get
            {
                return instance;
            }
            set
            {
                instance = value;
            }
        }

        /// <summary>
        /// Get-set accessor for <see cref="trophyWindow"/>
        /// </summary>
        public TrophyWindow TrophyWindow
        {
            get
            {
                return trophyWindow;
            }
            set
            {
                trophyWindow = value;
            }
        }

        /// <summary>
        /// Get-set accessor for <see cref="trophiesQueue"/>
        /// </summary>
        public List<TrophiesTypes> TrophiesQueue
        {
            // Trophies waiting to be shown, in the order they were earned; index 0 is always the
            // next one.
            get
            {
                return trophiesQueue;
            }
            set
            {
                trophiesQueue = value;
            }
        }
        #endregion

        /// <summary>
        /// This function is called when the script instance is being loaded.
        /// </summary>
        private void Awake()
        {
            // Initilize
            Instance = this;

            // Makes object to be dont destroyed on load
            DontDestroyOnLoad(gameObject);
        }

        /// <summary>
        /// This function request to show trophy
        /// </summary>
        public void ShowTrophy(TrophiesTypes type)
        {
            // Add trophy to queue
            TrophiesQueue.Add(type);

            // Chech window state
            if (!TrophyWindow.gameObject.activeInHierarchy)
            {
                // Show next trophy in queue
                ShowNextTrophy();
            }
        }

        /// <summary>
        /// This function show next trophy
        /// </summary>
        public void ShowNextTrophy()
        {
            // Check queue
            if (TrophiesQueue.Count > 0)
            {
                // Play trophy achieved
                AudioController.Instance.PlaySound(AudioKey.TrophyAchieved);

                // Show next trophy
                TrophyWindow.Enable(TrophiesQueue[0]);

                // Set trophy showed state
                ProfilesController.Instance.CurrentProfile.SetTrophyShowedState(TrophiesQueue[0], true);

                // Remove showed trophy
                TrophiesQueue.RemoveAt(0);
            }
            else
            {
                // Disable trophy window
                TrophyWindow.Disable();
            }
        }
    }
}
