/*
 * Assembles the store in code: a root holding the StoreController, a window with the coin panel, a
 * scrolling view of items and the page buttons, and separate confirm and no-currency windows.
 * Build has to run before Item, which parents each item under Content and places it by Content's
 * child count. Static fields keep Buttons, Content and CoinsPanel from the latest build so the
 * tests can reach them.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using static Solitaire.Example.SceneBuilder;

namespace Solitaire.Tests
{
    /// <summary>
    /// The store's window as the scene holds it; it keeps itself across scenes. Items (one a page,
    /// 300 apart in the scrolled content): Unlock (id 0, level 1, 100 coins), Skill 1-4 (ids 1-4,
    /// levels 5, 10, 15, 20, 50 coins each), Wild Card (id -1, 30 coins). Each item has a kinematic
    /// body and plays "Appear" when it enters the "Store View" collider. A coin CurrencyPanel shows
    /// the coins. Buttons by name: Next, Previous, Close, Yes, No (confirm window), Ok (no-currency window).
    /// </summary>
    public static class StoreWindow
    {
        /// <summary>
        /// Filled through Wire, which assigns by name, so a repeated name keeps only the latest
        /// button.
        /// </summary>
        public static Dictionary<string, Button> Buttons = new Dictionary<string, Button>();
        public static RectTransform Content;
        public static CurrencyPanel CoinsPanel;

        public static StoreController Build()
        {
            // Replaced on each Build, so clicks never reach buttons from an earlier store.
            Buttons = new Dictionary<string, Button>();
            GameObject root = Object("Store", null, false);
            // This instance is the one Build returns, and its methods are the ones the page,
            // Close, Yes, No and Ok buttons call.
            StoreController store = Add<StoreController>(root);
            GameObject window = Object("Store Window", root, false);
            GameObject coins = Object("Coins", window);
            CoinsPanel = Add<CurrencyPanel>(coins, "type", CurrencyTypes.Coins, "currencyIconImage", Add<Image>(Object("Icon", coins)), "panelText", Text("Text", coins));

            GameObject view = Object("Store View", window);
            // The view is 300 wide, one page: an item at x = 300 with its 280-wide collider spans
            // 160 to 440 and stays clear of -150 to 150, so only the current page's item touches
            // the view.
            Add<BoxCollider2D>(view, "m_Size", new Vector2(300, 400));
            ScrollRect scrollRect = Add<ScrollRect>(view);
            Content = Add<RectTransform>(Object("Content", view));
            scrollRect.content = Content;
            List<StoreItem> items = new List<StoreItem> { Item("Unlock", 0, 1, 100) };
            for (int id = 1; id <= 4; id++)
            {
                items.Add(Item("Skill " + id, id, id * 5, 50));
            }
            items.Add(Item("Wild Card", -1, 1, 30));

            GameObject confirm = Object("Confirm Window", root, false);
            GameObject noCurrency = Object("No Currency Window", root, false);
            // stepSize matches the 300 item spacing, and maxStepCount of items.Count - 1 is 5, so
            // paging stops at the wild card.
            Add<StoreController>(root, "items", items, "scrollRectMover", Add<ScrollRectMover>(view, "scrollRect", scrollRect),
                "stepSize", new Vector3(300, 0, 0), "maxStepCount", items.Count - 1,
                "nextPage", Page("Next", window, store.ScrollToNextItem), "previousPage", Page("Previous", window, store.ScrollToPreviousItem),
                "storeWindowObject", window, "confirmWindowObject", confirm, "noCurrencyWindowObject", noCurrency, "confirmWindowText", Text("Text", confirm));
            Wire(window, "Close", () => store.EnableStoryWindow(false));
            Wire(confirm, "Yes", store.ConfirmBuyItem);
            Wire(confirm, "No", store.CancelBuyItem);
            Wire(noCurrency, "Ok", () => store.EnableNoCurrencyWindow(false));
            // Activated only after every field and listener is set.
            root.SetActive(true);
            return store;
        }

        static StoreItem Item(string name, int id, int level, int price)
        {
            GameObject item = Object(name, Content.gameObject);
            // Object has already parented the item, so childCount counts it: the first item lands
            // at 0, the second at 300, the sixth at 1500.
            item.transform.localPosition = new Vector3(300 * Content.childCount - 300, 0, 0);
            Add<BoxCollider2D>(item, "m_Size", new Vector2(280, 400));
            // Unity reports trigger contact only when one of the two colliders has a Rigidbody2D.
            Add<Rigidbody2D>(item);
            Animator animator = Add<Animator>(item);
            MultipleButtonState buy = Example.BootScene.StateButton("Buy", item);
            StoreItem storeItem = Add<StoreItem>(item, "id", id, "levelForEmerged", level, "price", new Currency(CurrencyTypes.Coins, price),
                "priceText", Text("Price", item), "buyButtonObject", buy.gameObject, "purchasedTextObject", Object("Purchased", item, false),
                "openInLevelText", Text("Open In Level", item), "onTriggerEnterColliderName", "Store View");
            EngineHost.Wire(buy.Button.onClick, storeItem.Buy);
            EngineHost.Wire(storeItem.OnTriggerEnterEvent, () => animator.Play("Appear"));
            return storeItem;
        }

        static ButtonState Page(string name, GameObject parent, UnityEngine.Events.UnityAction call)
        {
            Button button = Wire(parent, name, call);
            return Add<ButtonState>(button.gameObject, "buttonImage", Add<Image>(button.gameObject), "currentButton", button, "allowInteractable", true);
        }

        static Button Wire(GameObject parent, string name, UnityEngine.Events.UnityAction call)
        {
            return Buttons[name] = Example.SceneBuilder.Button(name, parent, call);
        }

        static TMP_Text Text(string name, GameObject parent) => Add<TextMeshProUGUI>(Object(name, parent));
    }
}
