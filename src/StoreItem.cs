/*
 * One store entry that shows its price and whether it can be bought, is already owned, or unlocks
 * at a later level, reading all of this from the active profile. Buy passes the request to
 * StoreController after a currency check, and a trigger contact can raise a configured event. The
 * entry's meaning depends on Id, matching the branches in StoreController.ConfirmBuyItem.
 */
#region Usings

using TMPro;
using UnityEngine;
using UnityEngine.Events;

#endregion

namespace Solitaire
{
    public class StoreItem : MonoBehaviour
    {
        #region Variables

        [SerializeField] private int id;
        public int Id { get => id; set => id = value; }
        
        [Space]
        [SerializeField] private int levelForEmerged;
        /// <summary>
        /// The lowest MaximumAvailableLevel at which the entry unlocks; it is shown in the "open in
        /// level" text.
        /// </summary>
        public int LevelForEmerged { get => levelForEmerged; set => levelForEmerged = value; }

        [Space]
        [SerializeField] private Currency price;
        public Currency Price { get => price; set => price = value; }
        [Space]
        [SerializeField] private TMP_Text priceText;
        public TMP_Text PriceText { get => priceText; set => priceText = value; }

        [Space]
        [SerializeField] private GameObject buyButtonObject;
        public GameObject BuyButtonObject { get => buyButtonObject; set => buyButtonObject = value; }
        [SerializeField] private GameObject purchasedTextObject;
        public GameObject PurchasedTextObject { get => purchasedTextObject; set => purchasedTextObject = value; }
        [SerializeField] private TMP_Text openInLevelText;
        public TMP_Text OpenInLevelText { get => openInLevelText; set => openInLevelText = value; }

        [Space]
        [SerializeField] private string onTriggerEnterColliderName;
        public string OnTriggerEnterColliderName { get => onTriggerEnterColliderName; set => onTriggerEnterColliderName = value; }
        [SerializeField] private UnityEvent onTriggerEnterEvent;
        public UnityEvent OnTriggerEnterEvent { get => onTriggerEnterEvent; set => onTriggerEnterEvent = value; }

        #endregion

        #region Methods

        /// <summary>
        /// Redraws the entry from the active profile; StoreController calls this when the store
        /// opens and after each purchase.
        /// </summary>
        public void Initialize()
        {
            AchievedObject currentPurchasedItem;

            // A skill item needs both the level and the emergence of the skill with the same id.
            // Until then only the "open in level" text shows, and neither the buy button nor the
            // purchased label is visible.
            if (id > 0)
            {
                OpenInLevelText.text = Localizator.GetRegexText("open_in_level_txt", "%s", LevelForEmerged.ToString());

                if (ProfilesController.Instance.CurrentProfile.MaximumAvailableLevel >= LevelForEmerged && ProfilesController.Instance.CurrentProfile.GetSkillEmergedStateWithId(id).Achieved)
                {
                    currentPurchasedItem = ProfilesController.Instance.CurrentProfile.GetItemStateWithId(Id);

                    PriceText.text = Price.Quantity.ToString();

                    BuyButtonObject.GetComponent<MultipleButtonState>().Enabled();
                    BuyButtonObject.SetActive(!currentPurchasedItem.Achieved);
                    PurchasedTextObject.SetActive(currentPurchasedItem.Achieved);

                    OpenInLevelText.gameObject.SetActive(false);
                }
                else
                {
                    currentPurchasedItem = ProfilesController.Instance.CurrentProfile.GetItemStateWithId(Id);

                    PriceText.text = Price.Quantity.ToString();

                    OpenInLevelText.gameObject.SetActive(true);
                    BuyButtonObject.SetActive(false);
                    PurchasedTextObject.SetActive(false);
                }

            }
            else if (id == 0)
            {
                // For Id 0 only the level matters: below it the buy button stays visible but
                // disabled, and in either case ownership hides the button in favour of the
                // purchased label.
                if (ProfilesController.Instance.CurrentProfile.MaximumAvailableLevel >= LevelForEmerged)
                {
                    currentPurchasedItem = ProfilesController.Instance.CurrentProfile.GetItemStateWithId(Id);

                    PriceText.text = Price.Quantity.ToString();

                    BuyButtonObject.GetComponent<MultipleButtonState>().Enabled();
                    BuyButtonObject.SetActive(!currentPurchasedItem.Achieved);
                    PurchasedTextObject.SetActive(currentPurchasedItem.Achieved);
                }
                else
                {
                    currentPurchasedItem = ProfilesController.Instance.CurrentProfile.GetItemStateWithId(Id);

                    PriceText.text = Price.Quantity.ToString();

                    BuyButtonObject.GetComponent<MultipleButtonState>().Disabled();
                    BuyButtonObject.SetActive(!currentPurchasedItem.Achieved);
                    PurchasedTextObject.SetActive(currentPurchasedItem.Achieved);
                }
            }
            else
            {
                // Wild cards are never marked owned. The button stays enabled while fewer than
                // four are collected, so three collected still allows one more.
                PriceText.text = Price.Quantity.ToString();

                if (ProfilesController.Instance.CurrentProfile.CollectedWildCards.Count < 4)
                {
                    BuyButtonObject.GetComponent<MultipleButtonState>().Enabled();
                }
                else
                {
                    BuyButtonObject.GetComponent<MultipleButtonState>().Disabled();
                }
            }
        }

        /// <summary>
        /// Repeats the currency check that RequstBuyItem makes, so when the profile is short both
        /// paths end at the no-currency window.
        /// </summary>
        public void Buy()
        {
            if (ProfilesController.Instance.CurrentProfile.GetCurrency(Price.Type).Quantity >= Price.Quantity)
            {
                StoreController.Instance.RequstBuyItem(this);
            }
            else
            {
                StoreController.Instance.EnableNoCurrencyWindow(true);
            }
        }

        /// <summary>
        /// Raises OnTriggerEnterEvent only for a collider whose GameObject name equals
        /// OnTriggerEnterColliderName; other trigger contacts are ignored.
        /// </summary>
        private void OnTriggerEnter2D(Collider2D collision)
        {
            if (collision.name == OnTriggerEnterColliderName)
            {
                OnTriggerEnterEvent.Invoke();
            }
        }

        #endregion
    }
}
