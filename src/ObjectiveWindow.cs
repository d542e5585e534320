using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace Solitaire
{
    /// <summary>
    /// This class control objective window
    /// </summary>
    public class ObjectiveWindow : Window
    {
        #region Fields & Properties
        /// <summary>
        /// This property contains objectiveWindowData
        /// </summary>
        [SerializeField]
        private MapObjective objective = null;

        /// <summary>
        /// This property contains objective image
        /// </summary>
        [Space]
        [Header("Components")]
        [SerializeField]
        private Image objectiveImage = null;

        /// <summary>
        /// This property contains window text
        /// </summary>
        [SerializeField]
        private TMP_Text windowText = null;

        /// <summary>
        /// This property contains currency pannels
        /// </summary>
        [SerializeField]
        private List<CurrencyPanel> currencyPanels;

        /// <summary>
        /// This property contains achived button state
        /// </summary>
        [Space]
        [SerializeField]
        private ButtonState achivedButtonState = null;

        /// <summary>
        /// Get-set accessor for <see cref="objective"/>
        /// </summary>
        public MapObjective Objective
        {
            get
            {
                return objective;
            }
            set
            {
                objective = value;
            }
        }

        /// <summary>
        /// Get-set accessor for <see cref="objectiveImage"/>
        /// </summary>
        public Image ObjectiveImage
        {
            get
            {
                return objectiveImage;
            }
            set
            {
                objectiveImage = value;
            }
        }

        /// <summary>
        /// Get-set accessor for <see cref="windowText"/>
        /// </summary>
        public TMP_Text WindowText
        {
            get
            {
                return windowText;
            }
            set
            {
                windowText = value;
            }
        }

        /// <summary>
        /// Get-set accessor for <see cref="currencyPanels"/>
        /// </summary>
        public List<CurrencyPanel> CurrencyPanels
        {
            get
            {
                return currencyPanels;
            }
            set
            {
                currencyPanels = value;
            }
        }

        /// <summary>
        /// Get-set accessor for <see cref="achivedButtonState"/>
        /// </summary>
        public ButtonState AchivedButtonState
        {
            get
            {
                return achivedButtonState;
            }
            set
            {
                achivedButtonState = value;
            }
        }
        #endregion

        #region Functionality  
        /// <summary>
        /// This function initilize objective window
        /// </summary>
        public void Initialize(MapObjective objective, string windowText)
        {
            // Set objective
            Objective = objective;

            // Set objective image
            Sprite sprite = Resources.Load<Sprite>("Textures/Objectives/Objective " + objective.Id.ToString() + " Icon");
            // Falls back to the default icon when no objective-specific sprite exists, e.g. for
            // "Objective 7 Icon".
            ObjectiveImage.sprite = sprite != null ? sprite : Resources.Load<Sprite>("Textures/Objectives/Objective Default Icon");
            // Resizes the image to the sprite's own pixel size because icons can differ in size.
            ObjectiveImage.SetNativeSize();

            // Set window text
            WindowText.text = windowText;

            // Clear currency panels
            for (int i = 0; i < CurrencyPanels.Count; i++)
            {
                // Disable
                CurrencyPanels[i].gameObject.SetActive(false);
            }

            // Go through all curriencis to archived
            for (int i = 0; i < Objective.CurrenciesToAchieved.Count; i++)
            {
                // Enable
                CurrencyPanels[i].Type = Objective.CurrenciesToAchieved[i].Type;
                // The text shows owned | required, e.g. "4 | 10" in red when the player is short,
                // and white when owned meets the cost.
                CurrencyPanels[i].SetQuantityText(ProfilesController.Instance.CurrentProfile.GetCurrency(Objective.CurrenciesToAchieved[i].Type).Quantity.ToString()
                    + " | " + Objective.CurrenciesToAchieved[i].Quantity.ToString(), ProfilesController.Instance.CurrentProfile.GetCurrency(Objective.CurrenciesToAchieved[i].Type).Quantity >= Objective.CurrenciesToAchieved[i].Quantity ? Color.white : Color.red);
                CurrencyPanels[i].gameObject.SetActive(true);
            }

            // Set active window
            gameObject.SetActive(true);

            // Set archived button interactable
            AchivedButtonState.Enabled();

            // Go through all currencies to archived
            for (int i = 0; i < Objective.CurrenciesToAchieved.Count; i++)
            {
                // Check profile have current currency
                if(ProfilesController.Instance.CurrentProfile.GetCurrency(Objective.CurrenciesToAchieved[i].Type).Quantity < Objective.CurrenciesToAchieved[i].Quantity)
                {
                    // Set archived button uninteractable
                    AchivedButtonState.Disabled();
                    break;
                }
            }
        }
        #endregion

        #region Button Events
        /// <summary>
        /// This function achieve objective
        /// </summary>
        public void Achieve()
        {
            // Achive objective
            ProfilesController.Instance.CurrentProfile.AchieveObjectiveWithId(Objective.Id);

            // Clear currencies curenrt profile
            for (int i = 0; i < Objective.CurrenciesToAchieved.Count; i++)
            {
                // Remove currency
                ProfilesController.Instance.CurrentProfile.RemoveCurrency(Objective.CurrenciesToAchieved[i]);
            }

            // Call objective confirm acheive
            Objective.ConfirmAchieve();
            // The reference is cleared after ConfirmAchieve, so Initialize must run again before
            // Achieve is called a second time.
            Objective = null;

            // Disable window
            gameObject.SetActive(false);
        }

        /// <summary>
        /// THis function select level with current resource
        /// </summary>
        public void SelectLevelsWithResourc(CurrencyPanel panel)
        {
            // When several available levels hold this resource in the last chosen world, the last
            // one in the list wins.
            MapLevel mapLevel = null;
            for (int i = 0; i < MapController.Instance.Levels.Count; i++)
            {
                // Uses panel.CurrentCurrency, which is only set in that panel's OnEnable.
                if (MapController.Instance.Levels[i].ResourcesIDInLevel[Game.Instance.LastChoosedWorld].Contains((int)panel.CurrentCurrency.Type) &&
                    MapController.Instance.Levels[i].Available)
                {
                    // Set map level
                    mapLevel = MapController.Instance.Levels[i];
                }
            }

            // The content is moved so the level sits in view, clamped to within plus or minus the
            // base y; e.g. a level at y 800 with base 500 gives content y -500.
            if (mapLevel != null)
            {
                // Content y border
                float yBorder = MapController.Instance.ScrollRectMover.ScrollRectBasePosition.y;

                // Set content limit
                MapController.Instance.ScrollRectMover.ScrollRect.content.localPosition = new Vector3(0f, Mathf.Clamp(-mapLevel.transform.localPosition.y, -yBorder, yBorder));
            }
        }
        #endregion
    }
}
