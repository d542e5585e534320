/*
 * Swaps a UI button's Image between normal, hover, pressed and disabled sprites as pointer events
 * arrive, using the hover and pressed flags to choose the sprite on each transition, and plays a
 * click sound on press. Disabled blocks all pointer handling until Enabled resets the flags;
 * whether the Button also stops being interactable depends on AllowInteractable. Pulsate is a
 * separate endless coroutine that scales the object up and down.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Solitaire
{
    public class ButtonState : MonoBehaviour,
        IPointerDownHandler,
        IPointerUpHandler,
        IPointerEnterHandler,
        IPointerExitHandler
    {
        [SerializeField] private Image buttonImage;
        [SerializeField] private Button currentButton;

        /// <summary>
        /// Only when this is true does Disabled also switch off the Button's interactable;
        /// otherwise the button keeps taking clicks while it shows the disabled sprite.
        /// </summary>
        [Space]
        [SerializeField] private bool allowInteractable;

        [Header("Sprites")]
        [SerializeField] private Sprite normal;
        [SerializeField] private Sprite hover;
        [SerializeField] private Sprite pressed;
        [SerializeField] private Sprite disable;

        /// <summary>
        /// Unity does not serialize private fields without SerializeField, so these flags are
        /// runtime state only.
        /// </summary>
        [HideInInspector] private bool onNormal;
        [HideInInspector] private bool onHover;
        [HideInInspector] private bool onPressed;
        [HideInInspector] private bool onDisabled;

        public Image ButtonImage
        {
            get { return buttonImage; }
            set { buttonImage = value; }
        }
        public Button CurrentButton
        {
            get { return currentButton; }
            set { currentButton = value; }
        }
        public bool AllowInteractable
        {
            get { return allowInteractable; }
            set { allowInteractable = value; }
        }
        public Sprite Normal
        {
            get { return normal; }
            set { normal = value; }
        }
        public Sprite Hover
        {
            get { return hover; }
            set { hover = value; }
        }
        public Sprite Pressed
        {
            get { return pressed; }
            set { pressed = value; }
        }
        public Sprite Disable
        {
            get { return disable; }
            set { disable = value; }
        }
        public bool OnNormal
        {
            get { return onNormal; }
            set { onNormal = value; }
        }
        public bool OnHover
        {
            get { return onHover; }
            set { onHover = value; }
        }
        public bool OnPressed
        {
            get { return onPressed; }
            set { onPressed = value; }
        }
        public bool OnDisabled
        {
            get { return onDisabled; }
            set { onDisabled = value; }
        }

        private void Awake()
        {
            // Falls back to components on the same GameObject when these fields were left empty in
            // the inspector.
            if(ButtonImage == null)
            {
                ButtonImage = GetComponent<Image>();
            }
            if(CurrentButton == null)
            {
                CurrentButton = GetComponent<Button>();
            }
        }

        /// <summary>
        /// Each activation shows Normal and clears hover, but leaves OnPressed and OnDisabled as
        /// they were.
        /// </summary>
        private void OnEnable()
        {
            ButtonImage.sprite = Normal;

            OnHover = false;
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            if (!OnDisabled)
            {
                ButtonImage.sprite = Pressed;
                OnPressed = true;

                AudioController.Instance.PlaySound(AudioKey.Click1);
            }
        }

        /// <summary>
        /// On release the button shows Hover if the pointer is still over it, matching what
        /// OnPointerEnter would show.
        /// </summary>
        public void OnPointerUp(PointerEventData eventData)
        {
            if (!OnDisabled)
            {
                if (OnHover)
                {
                    ButtonImage.sprite = Hover;
                }
                else
                {
                    ButtonImage.sprite = Normal;
                }

                OnPressed = false;
            }
        }

        public void OnPointerEnter(PointerEventData eventData)
        {
            if (!OnDisabled)
            {
                // Re-entering while still held shows Pressed again, so dragging out and back keeps
                // the pressed look.
                if (OnPressed)
                {
                    ButtonImage.sprite = Pressed;
                }
                else
                {
                    ButtonImage.sprite = Hover;
                }

                OnHover = true;
            }
        }

        public void OnPointerExit(PointerEventData eventData)
        {
            if (!OnDisabled)
            {
                // Leaving always shows Normal, even mid-press, while OnPressed stays true for a
                // later re-entry.
                ButtonImage.sprite = Normal;

                OnHover = false;
            }
        }

        public void Enabled()
        {
            OnPressed = false;
            OnHover = false;
            OnDisabled = false;

            // The null checks let Enabled run even before Awake has filled in the components.
            if (ButtonImage != null)
            {
                ButtonImage.sprite = normal;
            }

            if(CurrentButton != null)
            {
                CurrentButton.interactable = true;
            }
        }

        public void Disabled()
        {
            ButtonImage.sprite = Disable;
            OnDisabled = true;

            if(CurrentButton != null)
            {
                if (AllowInteractable)
                {
                    CurrentButton.interactable = false;
                }
            }
        }

        /// <summary>
        /// Never ends by itself, so the caller must stop it or deactivate the object. Each frame
        /// MoveTowards moves the scale 0.01 along the line to (1.1,1.1,1.1) or back to (1,1,1).
        /// That distance is about 0.173, so each half of the pulse takes about 18 frames.
        /// </summary>
        public IEnumerator Pulsate()
        {
            bool growing = true;

            while (true)
            {
                if (growing)
                {
                    if(gameObject.transform.localScale != new Vector3(1.1f, 1.1f, 1.1f))
                    {
                        gameObject.transform.localScale = Vector3.MoveTowards(gameObject.transform.localScale, new Vector3(1.1f, 1.1f, 1.1f), 0.01f);
                    }
                    else
                    {
                        growing = false;
                    }
                }
                else
                {
                    if(gameObject.transform.localScale != new Vector3(1, 1, 1))
                    {
                        gameObject.transform.localScale = Vector3.MoveTowards(gameObject.transform.localScale, new Vector3(1, 1, 1), 0.01f);
                    }
                    else
                    {
                        growing = true;
                    }
                }

                yield return null;
            }
        }
    }
}
