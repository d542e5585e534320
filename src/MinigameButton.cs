using UnityEngine;
using UnityEngine.UI;

namespace Solitaire
{
    /// <summary>
    /// This class control minigame button
    /// </summary>
    public class MinigameButton : MonoBehaviour
    {
        #region Fields & Properties
        /// <summary>
        /// This property contains index of minigame
        /// </summary>
        [SerializeField]
        private int index = 0;

        /// <summary>
        /// This proeprty contains lock image object
        /// </summary>
        [Space]
        [SerializeField]
        private GameObject lockImageObject = null;

        [Space]
        [SerializeField]
        private bool isAvailable = false;

        /// <summary>
        /// Get-set accessor for <see cref="index"/>
        /// </summary>
        public int Index
        {
            get
            {
                return index;
            }
            set
            {
                index = value;
            }
        }

        /// <summary>
        /// Get-set accessor for <see cref="lockImageObject"/>
        /// </summary>
        public GameObject LockImageObject
        {
            get
            {
                return lockImageObject;
            }
            set
            {
                lockImageObject = value;
            }
        }

        /// <summary>
        /// Get-set accessor for <see cref="isAvailable"/>
        /// </summary>
        public bool IsAvailable
        {
            get
            {
                return isAvailable;
            }
            set
            {
                isAvailable = value;
            }
        }
        #endregion

        /// <summary>
        /// This function is called when the script is enabled just before any of the Update methods is called the first time
        /// </summary>
        private void Start()
        {
            // Check to availability
            IsAvailable = ((ProfilesController.Instance.CurrentProfile.MaximumAvailableLevel - 1f) / (Game.Instance.LevelInWorldCount / 2)) >= (Index - 1);

            // Set lock image
            LockImageObject.SetActive(!IsAvailable);
        }

        #region Buttons Events
        /// <summary>
        /// This function load minigame scene
        /// </summary>
        public void LoadMinigame()
        {
            // Check state
            if(isAvailable)
            {
                // Initilizate game
                Game.Instance.CurrentBackSelect = Index;

                // Load scene
                ScenesController.LoadSceneAsync(Scenes.Minigame);
            }
        }
        #endregion
    }
}
