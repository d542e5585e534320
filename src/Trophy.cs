using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace Solitaire
{
    /// <summary>
    /// This class control and contains data "trophy"
    /// </summary>
    public class Trophy : MonoBehaviour
    {
        #region Fields & Properties
        /// <summary>
        /// This property contains type
        /// </summary>
        [SerializeField]
        private TrophiesTypes type;

        /// <summary>
        /// This property contains main image
        /// </summary>
        [Space]
        [SerializeField]
        private Image mainImage;

        /// <summary>
        /// This property contains lock image gameObject
        /// </summary>
        [Space]
        [SerializeField]
        private GameObject lockImageObject;

        /// <summary>
        /// This property contains name text
        /// </summary>
        [Space]
        [SerializeField]
        private TMP_Text nameText;

        /// <summary>
        /// This property contains discription text
        /// </summary>
        [SerializeField]
        private TMP_Text discriptionText;

        /// <summary>
        /// Get-set accessor for <see cref="type"/>
        /// </summary>
        public TrophiesTypes Type
        {
            get
            {
                return type;
            }
            set
            {
                type = value;
            }
        }

        /// <summary>
        /// Get-set accessor for <see cref="mainImage"/>
        /// </summary>
        public Image MainImage
        {
            get
            {
                return mainImage;
            }
            set
            {
                mainImage = value;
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
        /// Get-set accessor for <see cref="nameText"/>
        /// </summary>
        public TMP_Text NameText
        {
            get
            {
                return nameText;
            }
            set
            {
                nameText = value;
            }
        }

        /// <summary>
        /// Get-set accessor for <see cref="discriptionText"/>
        /// </summary>
        public TMP_Text DiscriptionText
        {
            get
            {
                return discriptionText;
            }
            set
            {
                discriptionText = value;
            }
        }
        #endregion

        /// <summary>
        /// This function is called when the script instance is being loaded
        /// </summary>
        private void Awake()
        {
            Initialize();
        }

        /// <summary>
        /// This function initilize trophy
        /// </summary>
        public void Initialize()
        {
            // Get trophy data
            TrophyData data = ProfilesController.Instance.CurrentProfile.GetTrophy(Type);
            if (data != null)
            {
                // Set main image
                MainImage.sprite = Resources.Load<Sprite>("Textures/Trophies/Trophy " + ((int)Type).ToString());
                MainImage.gameObject.SetActive(data.Achieved);
                LockImageObject.SetActive(!data.Achieved);
            }

            // Set name text
            NameText.text = Localizator.GetText("achievements_" + ((int)Type).ToString() + "_name");

            // Set description text
            DiscriptionText.text = Localizator.GetText("achievements_" + ((int)Type).ToString() + "_description");
        }
    }
}
