using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace Solitaire
{
    /// <summary>
    /// This class control button for profile
    /// </summary>
    public class ProfileButton : MonoBehaviour
    {
        #region Fields & Properties
        /// <summary>
        /// This property contains profile name
        /// </summary>
        [SerializeField]
        private string profileName = null;

        /// <summary>
        /// This property contains profile button image
        /// </summary>
        [Space]
        [SerializeField]
        private List<Image> profileButtonImage;

        /// <summary>
        /// This property contains profile button text
        /// </summary>
        [SerializeField]
        private TMP_Text profileButtonText = null;

        /// <summary>
        /// This property contains normal profile sprites
        /// </summary>
        [Space]
        [SerializeField]
        private List<Sprite> normalProfileSprite;

        /// <summary>
        /// This property contains selected profile sprites
        /// </summary>
        [SerializeField]
        private List<Sprite> selectedProfileSprite;

        /// <summary>
        /// Get-set accessor for <see cref="profileName"/>
        /// </summary>
        public string ProfileName
        {
            get
            {
                return profileName;
            }
            set
            {
                profileName = value;
            }
        }

        /// <summary>
        /// Get-set accessor for <see cref="profileButtonImage"/>
        /// </summary>
        public List<Image> ProfileButtonImage
        {
            get
            {
                return profileButtonImage;
            }
            set
            {
                profileButtonImage = value;
            }
        }

        /// <summary>
        /// Get-set accessor for <see cref="profileButtonText"/>
        /// </summary>
        public TMP_Text ProfileButtonText
        {
            get
            {
                return profileButtonText;
            }
            set
            {
                profileButtonText = value;
            }
        }

        /// <summary>
        /// Get-set accessor for <see cref="normalProfileSprite"/>
        /// </summary>
        public List<Sprite> NormalProfileSprite
        {
            get
            {
                return normalProfileSprite;
            }
            set
            {
                normalProfileSprite = value;
            }
        }

        /// <summary>
        /// Get-set accessor for <see cref="selectedProfileSprite"/>
        /// </summary>
        public List<Sprite> SelectedProfileSprite
        {
            get
            {
                return selectedProfileSprite;
            }
            set
            {
                selectedProfileSprite = value;
            }
        }
        #endregion

        #region Functionality
        /// <summary>
        /// This function initilize button
        /// </summary>
        public void Initialize(Profile profile)
        {
            // Set profile name
            ProfileName = profile.Name;
            // Name is both the display text and the key passed to SelectProfile.
            ProfileButtonText.text = profile.Name;

            // Go through all profile button image
            for (int i = 0; i < ProfileButtonImage.Count; i++)
            {
                // Check is selected
                ProfileButtonImage[i].sprite = ProfilesController.Instance.ProfilesData.CurrentProfileName == ProfileName ? SelectedProfileSprite[i] : NormalProfileSprite[i];
            }

            // Set active
            gameObject.SetActive(true);
        }

        /// <summary>
        /// This function deititlize button
        /// </summary>
        public void Deinitialize()
        {
            // Clear profile name
            ProfileName = string.Empty;
            // After this, SelectProfile sends an empty name until Initialize runs again.
            ProfileButtonText.text = "";

            // Go through all profile button image
            for (int i = 0; i < ProfileButtonImage.Count; i++)
            {
                ProfileButtonImage[i].sprite = NormalProfileSprite[i];
            }

            // Set inactive
            gameObject.SetActive(false);
        }
        #endregion

        #region Button Events
        /// <summary>
        /// This function select profile
        /// </summary>
        public void SelectProfile()
        {
            // Select profile
            ProfilesController.Instance.SelectProfile(ProfileName);
        }
        #endregion
    }
}
