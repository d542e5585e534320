using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace Solitaire
{
    /// <summary>
    /// This class control and contains currency panel
    /// </summary>
    public class CurrencyPanel : MonoBehaviour
    {
        #region Fields & Properties
        /// <summary>
        /// This property containt  type
        /// </summary>
        [SerializeField]
        private CurrencyTypes type;

        /// <summary>
        /// This property contains current currency
        /// </summary>
        [HideInInspector]
        private Currency currentCurrency = null;

        /// <summary>
        /// This property contains currency icon image
        /// </summary>
        [Space]
        [SerializeField]
        private Image currencyIconImage;

        /// <summary>
        /// This property contains panel text
        /// </summary>
        [SerializeField]
        private TMP_Text panelText = null;

        /// <summary>
        /// This property contains reset state
        /// </summary>
        [Space]
        [SerializeField]
        private bool isReset = true;

        /// <summary>
        /// Get-set accessor for <see cref="type"/>
        /// </summary>
        public CurrencyTypes Type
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
        /// Get-set accessor for <see cref="currentCurrency"/>
        /// </summary>
        public Currency CurrentCurrency
        {
            get
            {
                return currentCurrency;
            }
            set
            {
                currentCurrency = value;
            }
        }

        /// <summary>
        /// Get-set accessor for <see cref="currencyIconImage"/>
        /// </summary>
        public Image CurrencyIconImage
        {
            get
            {
                return currencyIconImage;
            }
            set
            {
                currencyIconImage = value;
            }
        }

        /// <summary>
        /// Get-set accessor for <see cref="panelText"/>
        /// </summary>
        public TMP_Text PanelText
        {
            get
            {
                return panelText;
            }
            set
            {
                panelText = value;
            }
        }

        /// <summary>
        /// Get-set accessor for <see cref="isReset"/>
        /// </summary>
        public bool IsReset
        {
            get
            {
                return isReset;
            }
            set
            {
                isReset = value;
            }
        }
        #endregion

        #region MonoBehaviours

        /// <summary>
        /// This function is called when the object becomes enabled and active.
        /// </summary>
        private void OnEnable()
        {
            // Initilize
            CurrentCurrency = ProfilesController.Instance.CurrentProfile.GetCurrency(Type);
            // Resources.Load picks the icon by enum name, e.g. a type named Gold loads
            // "Textures/Resources/Gold Icon".
            CurrencyIconImage.sprite  = Resources.Load<Sprite>("Textures/Resources/" + Type.ToString() + " Icon");
        }

        /// <summary>
        /// This function is called every fixed framerate frame, if the MonoBehaviour is enabled
        /// </summary>
        private void FixedUpdate()
        {
            // Reset
            if (IsReset)
            {
                // Set quantity text
                PanelText.text = CurrentCurrency.Quantity.ToString();
            }
        }
        #endregion

        #region Functionality
        /// <summary>
        /// This function set text to text component
        /// </summary>
        public void SetQuantityText(string value)
        {
            // Set text
            PanelText.text = value;
        }

        /// <summary>
        /// This function set text, color to text component
        /// </summary>
        public void SetQuantityText(string value, Color color)
        {
            // Set text
            PanelText.text = value;

            // Set color
            PanelText.color = color;
        }
        #endregion
    }
}
