/*
 * Runs the in-game store. A purchase request is checked against the active profile's currency,
 * held in CurrentItem while a confirm window is shown, and on confirmation applied to the profile
 * according to the item's Id. The controller also pages the item strip, keeping CurrentStep
 * between MinStepCount and MaxStepCount and setting the page buttons to match. The object survives
 * scene loads and is reached through the static Instance, and item views are redrawn through
 * StoreItem.Initialize after each change.
 */
#region Usings

using System.Collections.Generic;
using TMPro;
using UnityEngine;

#endregion

namespace Solitaire
{
    public class StoreController : MonoBehaviour
    {
        #region StaticAccess

        private static StoreController instance;

        public static StoreController Instance { get => instance; set => instance = value; }

        #endregion

        #region Variables

        [SerializeField] private List<StoreItem> items;
        public List<StoreItem> Items { get => items; set => items = value; }

        /// <summary>
        /// The item awaiting confirmation; RequstBuyItem sets it, and ConfirmBuyItem or
        /// CancelBuyItem clears it.
        /// </summary>
        [Space]
        [SerializeField] private StoreItem currentItem;
        public StoreItem CurrentItem { get => currentItem; set => currentItem = value; }

        [Space][Header("Scroll Rect")]
        [SerializeField] private ScrollRectMover scrollRectMover;
        public ScrollRectMover ScrollRectMover { get => scrollRectMover; set => scrollRectMover = value; }

        /// <summary>
        /// The scroll target for step n is BasePosition - StepSize * n.
        /// </summary>
        [Space]
        [SerializeField] private Vector3 basePosition;
        public Vector3 BasePosition { get => basePosition; set => basePosition = value; }
        [SerializeField] private Vector3 stepSize;
        public Vector3 StepSize { get => stepSize; set => stepSize = value; }

        [Space]
        [SerializeField] private int maxStepCount;
        public int MaxStepCount { get => maxStepCount; set => maxStepCount = value; }
        [Space]
        [SerializeField] private int minStepCount;
        public int MinStepCount { get => minStepCount; set => minStepCount = value; }
        [Space]
        [SerializeField] private int currentStep;
        /// <summary>
        /// The setter clamps the value to the range and sets the page buttons: reaching
        /// MaxStepCount disables Next, reaching MinStepCount disables Previous, and any step
        /// strictly between enables both. Example: with Min 0 and Max 3, stepping from 3 to 4
        /// stores 3 and keeps Next disabled.
        /// </summary>
        public int CurrentStep 
        { 
            get => currentStep; 
            set 
            { 
                currentStep = value;

                if(currentStep>= MaxStepCount)
                {
                    NextPage.Disabled();
                    currentStep = MaxStepCount;
                }
                else if (currentStep <= MinStepCount)
                {
                    PreviousPage.Disabled();
                    currentStep = MinStepCount;
                }
                else
                {
                    NextPage.Enabled();
                    PreviousPage.Enabled();
                }
            } 
        }

        [Space][Header("Buttons")]
        [SerializeField] private ButtonState nextPage;
        public ButtonState NextPage { get => nextPage; set => nextPage = value; }
        [Space]
        [SerializeField] private ButtonState previousPage;
        public ButtonState PreviousPage { get => previousPage; set => previousPage = value; }

        [Space][Header("Windows")]
        [SerializeField] private GameObject storeWindowObject;
        public GameObject StoreWindowObject { get => storeWindowObject; set => storeWindowObject = value; }
        [Space]
        [SerializeField] private GameObject confirmWindowObject;
        public GameObject ConfirmWindowObject { get => confirmWindowObject; set => confirmWindowObject = value; }
        [Space]
        [SerializeField] private GameObject noCurrencyWindowObject;
        public GameObject NoCurrencyWindowObject { get => noCurrencyWindowObject; set => noCurrencyWindowObject = value; }

        [Space][Header("Confirm Window")]
        [SerializeField] private TMP_Text confirmWindowText;
        public TMP_Text ConfirmWindowText { get => confirmWindowText; set => confirmWindowText = value; }

        #endregion

        #region Monobehaviour

        private void Awake()
        {
            Instance = this;

            DontDestroyOnLoad(gameObject);
        }

        #endregion

        #region Methods

        /// <summary>
        /// Stores the item and opens the confirm window only when the profile holds at least the
        /// price in the item's currency type. Otherwise the no-currency window opens and
        /// CurrentItem is left unchanged.
        /// </summary>
        public void RequstBuyItem(StoreItem item)
        {
            if (ProfilesController.Instance.CurrentProfile.GetCurrency(item.Price.Type).Quantity >= item.Price.Quantity)
            {
                CurrentItem = item;
                EnableConfirmWindow(true);
            }
            else
            {
                EnableNoCurrencyWindow(true);
            }
        }

        /// <summary>
        /// Applies the pending purchase according to Id: positive ids are skill items, 0 is a
        /// single unlock item, and negative ids add a wild card. The confirm window closes in every
        /// case, even with nothing pending. Currency is not checked again here.
        /// </summary>
        public void ConfirmBuyItem()
        {
            if (CurrentItem != null)
            {
                // Marks the item owned and charges the price; a skill with the same Id and zero
                // cooldown gets its count set to 2.
                if (CurrentItem.Id > 0)
                {
                    ProfilesController.Instance.CurrentProfile.SetItemStateWithId(CurrentItem.Id, true);
                    ProfilesController.Instance.CurrentProfile.RemoveCurrency(CurrentItem.Price);

                    CurrentItem.Initialize();

                    if (ProfilesController.Instance.CurrentProfile.GetCurrentSkillCooldonwTimeWithId(CurrentItem.Id) == 0)
                    {
                        ProfilesController.Instance.CurrentProfile.SetCurrentSkillCountWithId(CurrentItem.Id, 2);
                    }

                    CurrentItem = null;
                }
                else if(CurrentItem.Id == 0)
                {
                    // Id 0 marks the item owned, charges the price, and hides the gameplay
                    // card-count blocker when a GameplayController instance exists.
                    ProfilesController.Instance.CurrentProfile.SetItemStateWithId(CurrentItem.Id, true);
                    ProfilesController.Instance.CurrentProfile.RemoveCurrency(CurrentItem.Price);

                    if (GameplayController.Instance != null)
                    {
                        GameplayController.Instance.CardsCountBlockerObject.SetActive(false);
                    }

                    CurrentItem.Initialize();

                    CurrentItem = null;
                }
                else
                {
                    // Negative ids add a playable Joker of Clubs with blank effects to the
                    // collected wild cards. The item is not marked owned, so it can be bought
                    // again while StoreItem keeps its button enabled under four collected cards.
                    GameplayCardState tempState;

                    tempState = new GameplayCardState(Vector3.zero, Quaternion.identity, Quaternion.identity, CardSuits.Clubs, CardValues.Joker, false, true, true, 0, CardEffects.Blank, 0, CardEffects.Blank, 0, 0, CardTempEffects.Blank);
                    tempState.IsPlayable = true;

                    ProfilesController.Instance.CurrentProfile.AddWildCardToCollectedWildCards(tempState);
                    ProfilesController.Instance.CurrentProfile.RemoveCurrency(CurrentItem.Price);

                    if (GameplayController.Instance != null)
                    {
                        GameplayController.Instance.ReloadWildCard();
                    }

                    CurrentItem.Initialize();

                    CurrentItem = null;
                }
            }

            EnableConfirmWindow(false);
        }

        /// <summary>
        /// Drops the pending item without charging anything.
        /// </summary>
        public void CancelBuyItem()
        {
            CurrentItem = null;

            EnableConfirmWindow(false);
        }

        /// <summary>
        /// Shows or hides the store. On show it sets the page buttons from the current step the way
        /// the CurrentStep setter does, but without clamping, and redraws every item from the
        /// active profile.
        /// </summary>
        public void EnableStoryWindow(bool value)
        {
            StoreWindowObject.SetActive(value);

            if (value)
            {
                if (currentStep >= MaxStepCount)
                {
                    NextPage.Disabled();
                }
                else if (currentStep <= MinStepCount)
                {
                    PreviousPage.Disabled();
                }
                else
                {
                    NextPage.Enabled();
                    PreviousPage.Enabled();
                }

                for (int i = 0; i < Items.Count; i++)
                {
                    Items[i].Initialize();
                }
            }
        }

        /// <summary>
        /// The price text is set only when opening with a pending item; hiding leaves it as it is.
        /// </summary>
        public void EnableConfirmWindow(bool value)
        {
            if (value && CurrentItem!=null)
            {
                ConfirmWindowText.text = Localizator.GetRegexText("want_to_buy_for_txt", "%s", CurrentItem.Price.Quantity.ToString());
            }

            ConfirmWindowObject.SetActive(value);
        }

        public void EnableNoCurrencyWindow(bool value)
        {
            NoCurrencyWindowObject.SetActive(value);
        }

        /// <summary>
        /// Advances one step and moves the strip only when the target x lies left of this object's
        /// local x. Example: with BasePosition (0,0,0) and StepSize (200,0,0), step 2 gives the
        /// target (-400,0,0). At MaxStepCount the clamped step gives the same target as before.
        /// </summary>
        public void ScrollToNextItem()
        {
            CurrentStep++;

            Vector3 position = basePosition - stepSize * CurrentStep;

            if (position.x < transform.localPosition.x)
            {
                ScrollRectMover.MoveTo(position);
            }
        }

        /// <summary>
        /// Goes back one step and always moves, with no position check.
        /// </summary>
        public void ScrollToPreviousItem()
        {
            CurrentStep--;

            ScrollRectMover.MoveTo(BasePosition - stepSize * CurrentStep);
        }

        #endregion
    }
}
