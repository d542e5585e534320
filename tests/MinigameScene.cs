/*
 * Builds test scenes out of plain GameObjects: the spot-the-difference minigame with its
 * controller, a two-piece puzzle, the title's extras and minigames windows, and the Cheats object.
 * Each builder creates its root inactive, attaches components with their serialized fields passed
 * to Add as name–value pairs, and activates the root last. The built objects are exposed through
 * static fields so tests can reach them after a scene load reruns a builder. Every button made
 * through the private Button helper is stored in Buttons under its name. Build and BuildTitle
 * clear that map first, so it holds the buttons of whichever of the two was built last.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using static Solitaire.Example.SceneBuilder;

namespace Solitaire.Tests
{
    /// <summary>
    /// The minigame scene (two backgrounds of three differences), a puzzle, the title's extras windows, the
    /// trophy pop-up and the Cheats object, as their scenes hold them.
    /// </summary>
    public static class MinigameScene
    {
        /// <summary>
        /// Number of differences per background. It sizes the trigger and label lists and reaches
        /// the controller as numberTriggers, which the tests see as the "/3" in the counter text.
        /// </summary>
        public const int Triggers = 3;
        /// <summary>
        /// Buttons by name. The helper assigns through the indexer, so a later button with the same
        /// name replaces an earlier one.
        /// </summary>
        public static readonly Dictionary<string, Button> Buttons = new Dictionary<string, Button>();
        /// <summary>
        /// One sprite per background, shared by both pictures. The tests expect background b to
        /// show Sprites[b - 1].
        /// </summary>
        public static List<Sprite> Sprites;
        public static GameObject WinText, ContinueButton;
        public static TitleController Title;
        public static List<MinigameButton> MinigameButtons;
        public static List<PuzzlePart> Parts;
        public static GameObject[] CheatWindows;

        /// <summary>Trigger i's place and size on background b (1-based); its rotation is (0, 10 i + b).</summary>
        public static Vector2 Position(int b, int i) => new Vector2(100 * b + 10 * i, -20 * i);

        /// <summary>
        /// For b = 2, i = 1 this gives (32, 41), and Position gives (210, -20).
        /// </summary>
        public static Vector2 Size(int b, int i) => new Vector2(30 + b, 40 + i);

        public static void Build()
        {
            // Cleared so that title buttons named "Extras" or "Minigames" from an earlier build
            // cannot be clicked in place of the pause window's buttons.
            Buttons.Clear();
            // Kept inactive until the last line, so the components' Awake runs only after every
            // serialized field below has been set.
            GameObject root = Object("Minigame", null, false);
            Add<Camera>(Object("Main Camera", root)).transform.position = new Vector3(10, 20, -10);
            GameObject canvas = Object("Canvas", root);

            GameObject sequence = Object("Win Sequence", canvas);
            WinText = Object("Win Text", sequence, false);
            ContinueButton = Object("Continue", sequence, false);
            // The win sequence shows Win Text first, then Continue. The tests see Continue appear
            // between 0.9 and 1.1 seconds after the text, matching the 1-second wait on the first
            // item.
            List<SequentialEventsItem> items = new List<SequentialEventsItem> { new SequentialEventsItem { WaitForSeconds = 1f }, new SequentialEventsItem() };
            // Each item gets its own UnityEvent so that Wire has something to add a listener to.
            items.ForEach(item => item.Events = new UnityEvent());
            EngineHost.Wire(items[0].Events, () => WinText.SetActive(true));
            EngineHost.Wire(items[1].Events, () => ContinueButton.SetActive(true));

            List<ItemVector2Part> areas = new List<ItemVector2Part>();
            List<PolygonCollider2DTrigger> polygons = new List<PolygonCollider2DTrigger>();
            Sprites = new List<Sprite>();
            for (int b = 1; b <= 2; b++)
            {
                ItemVector2Part area = new ItemVector2Part();
                PolygonCollider2DTrigger polygon = new PolygonCollider2DTrigger { PointsTrigger = new List<ItemVector2Part>() };
                for (int i = 0; i < Triggers; i++)
                {
                    // A label sits at its trigger's position shifted by (5, 5). For example, b =
                    // 2, i = 1 gives (215, -15).
                    area.Vector2s.Add(Position(b, i) + new Vector2(5, 5));
                    // Each trigger's entry holds three vectors in this order: rotation (0, 10 i +
                    // b), position, size. The tests read them back as the trigger's z rotation,
                    // anchored position, sizeDelta and collider size.
                    polygon.PointsTrigger.Add(new ItemVector2Part { Vector2s = new List<Vector2> { new Vector2(0, 10 * i + b), Position(b, i), Size(b, i) } });
                }
                areas.Add(area);
                polygons.Add(polygon);
                Sprites.Add(Sprite.Create(null, new Rect(0, 0, 1, 1), Vector2.zero, 100));
            }

            // Index 0 is the left picture and 1 the right. Both get the same triggers and labels,
            // so index i on either side is the same difference.
            List<RectTransform>[] triggers = { new List<RectTransform>(), new List<RectTransform>() };
            List<Image>[] labels = { new List<Image>(), new List<Image>() };
            Image[] margins = new Image[2];
            for (int side = 0; side < 2; side++)
            {
                GameObject picture = Object(side == 0 ? "Left Picture" : "Right Picture", canvas);
                margins[side] = Add<Image>(picture);
                for (int i = 0; i < Triggers; i++)
                {
                    GameObject trigger = Object("Trigger " + i, picture);
                    triggers[side].Add(Add<RectTransform>(trigger));
                    Add<BoxCollider2D>(trigger);
                    // The index tells the controller which difference a click on this trigger hit.
                    Add<ClickableLabel>(trigger, "index", i);
                    // Labels start with fill 0 and are siblings of the triggers, not their
                    // children.
                    labels[side].Add(Add<Image>(Object("Label " + i, picture), "m_FillAmount", 0f));
                }
            }

            GameObject hint = Object("Hint", canvas);
            GameObject hintDisable = Object("Hint Disable", hint, false);
            MovingObject hintEffect = Add<MovingObject>(Object("Hint Effect", canvas, false), "defaultStartPosition", new Vector3(0, -300, 0), "defaultTime", 0.5f);

            GameObject rules = Object("Rules Window", canvas, false);
            GameObject pause = Object("Pause Window", canvas, false);
            Add<WindowPause>(pause);
            List<GameObject> shirts = new List<GameObject>(), suits = new List<GameObject>();
            for (int i = 1; i <= 3; i++)
            {
                shirts.Add(Object("Shirt Border " + i, pause, false));
                suits.Add(Object("Suit Border " + i, pause, false));
            }

            // Wires everything built above into the controller by field name. Passing the same
            // Sprites list to both margins means both pictures show one sprite per background.
            MinigameController controller = Add<MinigameController>(Object("MinigameController", root),
                "sequentialEvents", Add<SequentialEvents>(sequence, "items", items),
                "counterNumberOfDiffFound", Add<TextMeshProUGUI>(Object("Counter", canvas)),
                "speedHintFocuEffect", 1f, "timeRemainingText", Add<TextMeshProUGUI>(Object("Time", hintDisable)),
                "timeAwaitedInSec", 3f, "numberTriggers", Triggers, "hintButtonDisable", hintDisable,
                "movingHintEffect", hintEffect, "hintButtonImage", Add<Image>(hint), "hintColorButtonImageForFocus", Color.red,
                "leftMarginImages", Sprites, "rightMarginImages", Sprites,
                "leftMarginImagesSource", margins[0], "rightMarginImagesSource", margins[1],
                "leftLabelImages", labels[0], "rightLabelImages", labels[1], "labelAnimeSpeed", 1000f,
                "triggerAreasPositions", areas, "pointsTriggerPolygon", polygons,
                "leftLabelTriggers", triggers[0], "rightLabelTriggers", triggers[1],
                "fanfarObject", Object("Fanfare", canvas, false), "starsExplosion", Add<RectTransform>(Object("Stars", canvas)),
                "pauseWindowObject", pause, "rulesWindowObject", rules, "shirtsBorderObjects", shirts, "suitsBorderObjects", suits,
                "musicSlider", Add<Slider>(Object("Music", pause)), "soundSlider", Add<Slider>(Object("Sound", pause)),
                "fullscreenToggle", Add<Toggle>(Object("Fullscreen", pause)), "cursorToggle", Add<Toggle>(Object("Cursor", pause)));

            // UseHint is the button's own call. ReloadHint is wired to the same onClick
            // afterwards, so one click runs both.
            Button(hint, "Hint", controller.UseHint);
            EngineHost.Wire(Buttons["Hint"].onClick, controller.ReloadHint);
            Button(canvas, "Rules", () => controller.EnableRulesWindow(true));
            Button(rules, "Close Rules", () => controller.EnableRulesWindow(false));
            Button(canvas, "Pause", () => controller.EnablePauseWindow(true));
            Button(pause, "Close Pause", () => controller.EnablePauseWindow(false));
            Button(pause, "Restart", controller.Restart);
            Button(pause, "Extras", () => controller.ToExtras(false));
            Button(pause, "Minigames", () => controller.ToExtras(true));
            for (int i = 1; i <= 3; i++)
            {
                // The copy is needed because a for loop's variable is shared across iterations.
                // Without it, every lambda would select index 4 once the loop ended.
                int index = i;
                Button(pause, "Shirt " + i, () => controller.SelectShirt(index));
                Button(pause, "Suit " + i, () => controller.SelectSuit(index));
            }
            EngineHost.Wire(controller.MusicSlider.onValueChanged, controller.MusicSliderValueChanged);
            EngineHost.Wire(controller.SoundSlider.onValueChanged, controller.SoundSliderValueChanged);
            // The toggle's bool is dropped because FullscreenValueChange takes no argument.
            EngineHost.Wire(controller.FullscreenToggle.onValueChanged, value => controller.FullscreenValueChange());
            EngineHost.Wire(controller.CursorToggle.onValueChanged, controller.CursorToggleValueChange);
            root.SetActive(true);
        }

        /// <summary>Two puzzle pieces at home spots (100, 50) and (-100, -50), under a camera at (10, 20).</summary>
        public static void Puzzle()
        {
            GameObject root = Object("Puzzle", null, false);
            Add<Camera>(Object("Main Camera", root)).transform.position = new Vector3(10, 20, -10);
            Parts = new List<PuzzlePart>();
            foreach (Vector3 home in new[] { new Vector3(100, 50, 0), new Vector3(-100, -50, 0) })
            {
                GameObject part = Object("Part", root);
                // The home spot. A part that snaps is expected to end back at this localPosition.
                part.transform.localPosition = home;
                Add<PolygonCollider2D>(part);
                // The light starts hidden. The puzzle test expects it shown while the part is
                // held.
                Parts.Add(Add<PuzzlePart>(part, "mainImage", Add<Image>(Object("Image", part)), "lightGameObject", Object("Light", part, false)));
            }
            root.SetActive(true);
        }

        /// <summary>The title's extras window holding the minigames window with three minigame buttons.</summary>
        public static void BuildTitle()
        {
            Buttons.Clear();
            GameObject root = Object("Title", null, false);
            GameObject extras = Object("Extras Window", root, false);
            GameObject minigames = Object("Minigames Window", extras, false);
            MinigameButtons = new List<MinigameButton>();
            for (int k = 1; k <= 3; k++)
            {
                GameObject buttonObject = Object("Minigame " + k, minigames);
                // k is the minigame's number. The tests show button 2 locked at maximum level 20,
                // open at 21, and loading background 2 when clicked.
                MinigameButton button = Add<MinigameButton>(buttonObject, "index", k, "lockImageObject", Object("Lock", buttonObject));
                Button(buttonObject, "Minigame " + k, button.LoadMinigame);
                MinigameButtons.Add(button);
            }
            Title = Add<TitleController>(root, "extraWindowObject", extras, "minigamesWindowObject", minigames);
            Button(root, "Extras", () => Title.EnableExtrasWindow(true));
            Button(extras, "Minigames", () => Title.EnableMinigamesWindow(true));
            root.SetActive(true);
        }

        /// <summary>The Cheats object with its map, gameplay and minigame debug windows and the joker store item; opens 3 levels on Keypad5.</summary>
        public static Cheats Cheats()
        {
            GameObject root = Object("Cheats", null, false);
            GameObject joker = Object("Joker", root, false);
            // The joker is priced at 50 coins. Its buy button is made by StateButton, so it is not
            // in Buttons.
            StoreItem item = Add<StoreItem>(joker, "id", -1, "price", new Currency(CurrencyTypes.Coins, 50), "priceText", Add<TextMeshProUGUI>(Object("Price", joker)),
                "buyButtonObject", Example.BootScene.StateButton("Buy", joker).gameObject);
            // The order must be map, gameplay, minigame. F1 opens the entry matching the current
            // scene.
            CheatWindows = new[] { Object("Map Debug", root, false), Object("Gameplay Debug", root, false), Object("Minigame Debug", root, false) };
            // With numberOfLevelsToOpen at 3, Keypad5 on the map raises the maximum level from 2
            // to 5.
            Cheats cheats = Add<Cheats>(root, "jokerItem", item, "mapWindowObject", CheatWindows[0], "gameplayWindowObject", CheatWindows[1],
                "minigameWindowObject", CheatWindows[2], "numberOfLevelsToOpen", 3);
            root.SetActive(true);
            // When no cheats file exists, this object is destroyed after a frame, and Unity's
            // overloaded == then reports the reference as null.
            return cheats;
        }

        static void Button(GameObject parent, string name, UnityAction call)
        {
            // Creates the button through SceneBuilder and records it under its name.
            Buttons[name] = Example.SceneBuilder.Button(name, parent, call);
        }
    }
}
