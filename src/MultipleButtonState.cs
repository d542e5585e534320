/*
 * Drives the sprites of several images as one button from pointer events. It keeps hover, pressed
 * and disabled flags, and each pointer handler uses them to pick a look, then calls the matching
 * state method on every DataButtonState in the list. Disabled and Enabled switch the whole button
 * off and on, including the Button's interactable flag, and while OnDisabled is set every pointer
 * handler does nothing. Pulsate is a separate coroutine that scales the object up and down for a
 * caller to start and stop.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Solitaire
{
    public class MultipleButtonState : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerEnterHandler, IPointerExitHandler
    {
        #region Variables
        [HideInInspector]
        private bool onNormal;
        [HideInInspector]
        private bool onHover;
        [HideInInspector]
        private bool onPressed;
        [HideInInspector]
        private bool onDisabled;
        #endregion

        #region Serialize Variables
        [SerializeField]
        private Button button;

        [Space]
        [SerializeField]
        private List<DataButtonState> dataButttonsState;
        #endregion

        #region Properties
        public Button Button
        {
            get
            {
                return button;
            }

            set
            {
                button = value;
            }
        }

        public List<DataButtonState> DataButttonsState
        {
            get
            {
                return dataButttonsState;
            }

            set
            {
                dataButttonsState = value;
            }
        }

        public bool OnNormal
        {
            get
            {
                return onNormal;
            }

            set
            {
                onNormal = value;
            }
        }

        public bool OnHover
        {
            get
            {
                return onHover;
            }

            set
            {
                onHover = value;
            }
        }

        public bool OnPressed
        {
            get
            {
                return onPressed;
            }

            set
            {
                onPressed = value;
            }
        }

        public bool OnDisabled
        {
            get
            {
                return onDisabled;
            }

            set
            {
                onDisabled = value;
            }
        }
        #endregion

        /// <summary>
        /// Falls back to a Button on the same GameObject when none is assigned. Enabled and
        /// Disabled still check for null because there may be none.
        /// </summary>
        private void Awake()
        {
            if (Button == null)
            {
                Button = GetComponent<Button>();
            }
        }

        /// <summary>
        /// Each time the object becomes active, all images go back to normal and OnHover is
        /// cleared. OnPressed and OnDisabled keep their values.
        /// </summary>
        private void OnEnable()
        {
            for (int i = 0; i < DataButttonsState.Count; i++)
            {
                DataButttonsState[i].SetNormalState();
            }

            OnHover = false;
        }

        #region Events
        public void OnPointerDown(PointerEventData eventData)
        {
            if (!OnDisabled)
            {
                for (int i = 0; i < DataButttonsState.Count; i++)
                {
                    DataButttonsState[i].SetPressedState();
                }

                // OnPressed lets OnPointerEnter restore the pressed look when the pointer leaves
                // and comes back while still held. A click sound plays on every press of an
                // enabled button.
                OnPressed = true;

                AudioController.Instance.PlaySound(AudioKey.Click1);
            }
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            if (!OnDisabled)
            {
                // On release, the look depends on whether the pointer is still over the button:
                // hover if it is, normal if it left.
                if (OnHover)
                {
                    for (int i = 0; i < DataButttonsState.Count; i++)
                    {
                        DataButttonsState[i].SetHoverState();
                    }
                }
                else
                {
                    for (int i = 0; i < DataButttonsState.Count; i++)
                    {
                        DataButttonsState[i].SetNormalState();
                    }
                }

                OnPressed = false;
            }
        }

        public void OnPointerEnter(PointerEventData eventData)
        {
            if (!OnDisabled)
            {
                if (OnPressed)
                {
                    for (int i = 0; i < DataButttonsState.Count; i++)
                    {
                        DataButttonsState[i].SetPressedState();
                    }
                }
                else
                {
                    for (int i = 0; i < DataButttonsState.Count; i++)
                    {
                        DataButttonsState[i].SetHoverState();
                    }
                }

                OnHover = true;
            }
        }

        /// <summary>
        /// Leaving always shows normal, even while pressed. OnPressed stays set, so re-entering
        /// before release shows pressed again.
        /// </summary>
        public void OnPointerExit(PointerEventData eventData)
        {
            if (!OnDisabled)
            {
                for (int i = 0; i < DataButttonsState.Count; i++)
                {
                    DataButttonsState[i].SetNormalState();
                }

                OnHover = false;
            }
        }
        #endregion

        /// <summary>
        /// Resets all three flags so that the next pointer events start from the normal state.
        /// </summary>
        public void Enabled()
        {
            for (int i = 0; i < DataButttonsState.Count; i++)
            {
                DataButttonsState[i].SetNormalState();
            }

            OnPressed = false;
            OnHover = false;
            OnDisabled = false;

            if (Button != null)
            {
                Button.interactable = true;
            }
        }

        /// <summary>
        /// OnPressed and OnHover are left as they were, and Enabled clears them when the button
        /// comes back.
        /// </summary>
        public void Disabled()
        {
            for (int i = 0; i < DataButttonsState.Count; i++)
            {
                DataButttonsState[i].SetDisableState();
            }

            OnDisabled = true;

            if (Button != null)
            {
                Button.interactable = false;
            }
        }

        /// <summary>
        /// Runs forever, so stopping it needs StopCoroutine with this IEnumerator or
        /// StopAllCoroutines. Each frame, the scale moves 0.01 toward (1.1, 1.1, 1.1) or back to
        /// one. The distance between them is about 0.173, so each half of the pulse takes about 18
        /// frames and its speed depends on frame rate. MoveTowards lands exactly on the target,
        /// which lets the != checks flip direction.
        /// </summary>
        public IEnumerator Pulsate()
        {
            bool growing = true;

            while (true)
            {
                if (growing)
                {
                    if (gameObject.transform.localScale != new Vector3(1.1f, 1.1f, 1.1f))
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
                    if (gameObject.transform.localScale != new Vector3(1.0f, 1.0f, 1.0f))
                    {
                        gameObject.transform.localScale = Vector3.MoveTowards(gameObject.transform.localScale, new Vector3(1.0f, 1.0f, 1.0f), 0.01f);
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
