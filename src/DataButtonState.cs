/*
 * Holds one UI Image together with four sprites, one for each look of a button, and swaps the
 * Image's sprite when a state method is called. MultipleButtonState keeps a list of these and
 * calls the same state method on every entry, so several images change together for one button.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Solitaire
{
    [System.Serializable]
    public class DataButtonState
    {
        #region Serialize Variables
        /// <summary>
        /// Image must be assigned before any Set...State call, because each of them writes straight
        /// to Image.sprite.
        /// </summary>
        [SerializeField]
        private Image image;
        #endregion

        [Space]
        [Header("Sprites")]
        [SerializeField]
        private Sprite normal;
        [SerializeField]
        private Sprite hover;
        [SerializeField]
        private Sprite pressed;
        [SerializeField]
        private Sprite disable;

        public Image Image
        {
            get
            {
                return image;
            }

            set
            {
                image = value;
            }
        }

        public Sprite Normal
        {
            get
            {
                return normal;
            }

            set
            {
                normal = value;
            }
        }

        public Sprite Hover
        {
            get
            {
                return hover;
            }

            set
            {
                hover = value;
            }
        }

        public Sprite Pressed
        {
            get
            {
                return pressed;
            }

            set
            {
                pressed = value;
            }
        }

        public Sprite Disable
        {
            get
            {
                return disable;
            }

            set
            {
                disable = value;
            }
        }

        #region Actions
        /// <summary>
        /// Each state method only replaces the sprite. A null sprite field is written as it is,
        /// with no fallback to Normal.
        /// </summary>
        public void SetNormalState()
        {
            Image.sprite = this.Normal;
        }

        public void SetHoverState()
        {
            Image.sprite = this.Hover;
        }

        public void SetPressedState()
        {
            Image.sprite = this.Pressed;
        }

        public void SetDisableState()
        {
            Image.sprite = this.Disable;
        }
        #endregion
    }
}
