/*
 * Builds the Gameplay scene in code and gives tests handles into it. Start resets the engine,
 * boots with profile "Tester", lets setup edit that profile, then calls Load, which sets
 * CurrentLevel, registers Build as the Gameplay scene builder, loads the scene and steps until the
 * new controller has dealt. Build creates its roots inactive, passes serialized fields by name
 * through SceneBuilder.Add and records each named button in a static dictionary. Tests then act
 * through Click, Button and Skill and read events with Fired.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Solitaire.Example;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using static Solitaire.Example.SceneBuilder;

namespace Solitaire.Tests
{
    /// <summary>
    /// The Gameplay scene as the scene holds it: the card prefab, the cards' parent, the HUD with the coin
    /// and resource panels, skills 1..4, the combo, pause, finish and store windows, DialogsController
    /// (its closing event loads the level), TutorialController with no page, and GameplayController,
    /// activated last. Field cards lie around the origin; the deck, the pile and the wild deck lie below.
    /// </summary>
    public static class GameplayScene
    {
        /// <summary>
        /// Shared by all tests; Build clears it, so after a reload names refer to the newest
        /// scene's buttons.
        /// </summary>
        static readonly Dictionary<string, Button> buttons = new Dictionary<string, Button>();

        /// <summary>
        /// Reads the singleton each time, so after a reload it is the new controller; callers
        /// compare it to an old reference to see the reload.
        /// </summary>
        public static GameplayController Controller => GameplayController.Instance;

        /// <summary>Buttons by name: Pause, Undo, Complete Level, Store, Resume, Pause Restart, Pause Map,
        /// Shirt 1..3, Suit 1..3, Restart, Next Level, To Map.</summary>
        public static Button Button(string name) => buttons[name];

        /// <summary>
        /// LINQ First throws when no skill has the id.
        /// </summary>
        public static GameplaySkill Skill(int id) => Controller.Skills.First(s => s.Id == id);

        /// <summary>Fresh engine, boot, profile "Tester" (setup may change it), then the level loads and deals.</summary>
        public static GameplayController Start(int level, Action<Profile> setup = null)
        {
            Engine.Fresh();
            Engine.Boot("Tester");
            // Setup runs after boot, when the profile exists, and before Load, so the level is
            // dealt from the edited profile.
            setup?.Invoke(ProfilesController.Instance.CurrentProfile);
            return Load(level);
        }

        /// <summary>Loads level N through the loading screen and waits until it is dealt.</summary>
        public static GameplayController Load(int level)
        {
            GameplayController old = Controller;
            // The level number travels to the loaded scene through the profile.
            ProfilesController.Instance.CurrentProfile.CurrentLevel = level;
            EngineHost.AddSceneBuilder(Scenes.Gameplay, Build);
            Engine.Load(Scenes.Gameplay);
            // Controller != old tells a reloaded instance apart; a card on the pile, the blocker
            // off and no card moving mean dealing and its animations are over.
            Engine.StepUntil(() => Controller != null && Controller != old && Controller.CardsInCollection.Count > 0 && !Controller.UIBlockerObject.activeSelf && Controller.Cards.All(c => !c.IsMove));
            EngineHost.Steps(2);
            return Controller;
        }

        /// <summary>The player's click on a card or skill, then the moves it starts are let finish.</summary>
        public static void Click(Component target)
        {
            // SendMessage calls OnMouseDown on the target's GameObject; 1.5 s lets the moves it
            // starts finish.
            target.SendMessage("OnMouseDown");
            EngineHost.StepSeconds(1.5f);
        }

        /// <summary>
        /// Looks the event up by one of the names Events defines.
        /// </summary>
        public static bool Fired(string gameplayEvent) => Controller.GetEventWithName(gameplayEvent).IsTriggered;

        public static void Build()
        {
            buttons.Clear();
            GameObject root = Object("GameplayController", null, false);
            // gc exists from here on, so the dialog, combo, skill and button wires below can point
            // at its methods.
            GameplayController gc = Add<GameplayController>(root);
            GameObject tutorial = Object("TutorialController", null, false);
            Add<TutorialController>(tutorial);
            GameObject dialogs = Object("DialogsController", null, false);
            EngineHost.Wire(Add<DialogsController>(dialogs).ClosingDialogEvent, gc.LoadLevel);

            GameObject cards = Object("Cards", null, false);
            GameObject canvas = Object("Canvas", null, false);
            GameObject hud = Object("HUD", canvas);
            // Coins come first and active; resource panel i sits at panels[i + 1], and
            // resourcePanels holds the same three objects.
            List<CurrencyPanel> panels = new List<CurrencyPanel> { Panel("Coins", hud, true) };
            List<GameObject> resourcePanels = new List<GameObject>();
            for (int i = 0; i < 3; i++)
            {
                panels.Add(Panel("Resource " + i, hud, false));
                resourcePanels.Add(panels[i + 1].gameObject);
            }
            List<CurrencyMovingObject> movingObjects = new List<CurrencyMovingObject>();
            // A pool of twenty flying currency objects under the cards' parent.
            for (int i = 0; i < 20; i++)
            {
                GameObject moving = Object("Currency " + i, cards, false);
                movingObjects.Add(Add<CurrencyMovingObject>(moving, "mainSpriteRenderer", Add<SpriteRenderer>(moving), "animator", Add<Animator>(moving)));
            }
            GameObject endCombo = Object("End Combo", hud, false);
            // The end-combo object flies from (0, 300) to (300, 300) in 0.5 s.
            MovingObject endComboMoving = Add<MovingObject>(endCombo, "mainSpriteRenderer", Add<SpriteRenderer>(endCombo), "animator", Add<Animator>(endCombo), "defaultStartPosition", new Vector3(0, 300, 0), "defaultFinishPosition", new Vector3(300, 300, 0), "defaultTime", 0.5f);
            // The flying "end combo" lands on the multiplier and shows the new value.
            EngineHost.Wire(endComboMoving.DefaultFinishMoveEvent, gc.ResetComboMultiplier);

            // Skill 4's using event has two listeners: it unlocks the blocked cards and removes three random ones.
            List<GameplaySkill> skills = new List<GameplaySkill>();
            // actions[id - 1] lists skill id's listeners: 1 shuffles, 2 enables destroy mode, 3
            // sets the last deck card to an available value, 4 has two.
            UnityAction[][] actions = { new UnityAction[] { gc.ShuffleAllCards }, new UnityAction[] { gc.EnableDestroyEffect },
                new UnityAction[] { gc.SetLastCardInDeckToAvailableCard }, new UnityAction[] { gc.UnlockAllBlockedCards, () => gc.RemoveRandomCards(3) } };
            for (int id = 1; id <= actions.Length; id++)
            {
                GameObject skillObject = Object("Skill " + id, hud, false);
                CustomEvent usingEvent = new CustomEvent { Name = "Using", MainEvent = new UnityEvent() };
                foreach (UnityAction action in actions[id - 1])
                {
                    EngineHost.Wire(usingEvent.MainEvent, action);
                }
                // Every skill emerges at level id + 1 and cools down over 3 taken cards; its
                // request event has no listener.
                skills.Add(Add<GameplaySkill>(skillObject, "id", id, "levelForEmerged", id + 1, "baseCooldownTime", 3, "animator", Add<Animator>(skillObject),
                    "mainSpriteRenderer", Add<SpriteRenderer>(Object("Main", skillObject)), "cooldownImage", Add<Image>(Object("Cooldown", skillObject)),
                    "requestUsingEvent", new CustomEvent { Name = "Request", MainEvent = new UnityEvent() }, "usingEvent", usingEvent));
            }

            GameObject pause = Object("Pause Window", canvas, false);
            Add<WindowPause>(pause);
            List<GameObject> shirts = new List<GameObject>();
            List<GameObject> suits = new List<GameObject>();
            for (int i = 1; i <= 3; i++)
            {
                // The for variable is one variable shared by all iterations, so each lambda needs
                // its own copy of the index.
                int index = i;
                // Each shirt and suit button gets an inactive Border child; the lists keep button
                // order, which is the order the selection borders are read in.
                shirts.Add(Object("Border", Wire(Btn("Shirt " + i, pause), () => gc.SelectShirt(index)).gameObject, false));
                suits.Add(Object("Border", Wire(Btn("Suit " + i, pause), () => gc.SelectSuit(index)).gameObject, false));
            }
            Slider music = Add<Slider>(Object("Music", pause));
            Slider sound = Add<Slider>(Object("Sound", pause));
            Toggle fullscreen = Add<Toggle>(Object("Fullscreen", pause));
            Toggle cursor = Add<Toggle>(Object("Cursor", pause));
            EngineHost.Wire(music.onValueChanged, gc.MusicSliderValueChanged);
            EngineHost.Wire(sound.onValueChanged, gc.SoundSliderValueChanged);
            // The bool is dropped; FullscreenValueChange takes no argument.
            EngineHost.Wire(fullscreen.onValueChanged, value => gc.FullscreenValueChange());
            EngineHost.Wire(cursor.onValueChanged, gc.CursorToggleValueChange);
            Wire(Btn("Resume", pause), () => gc.EnablePauseWindow(false));
            Wire(Btn("Pause Restart", pause), () => gc.Restart(false));
            Wire(Btn("Pause Map", pause), gc.ToMap);
            Wire(Btn("Store", pause), () => gc.EnableStore(true));
            Wire(Btn("Pause", hud), () => gc.EnablePauseWindow(true));

            GameObject finish = Object("Finish Window", canvas, false);
            List<GameObject> stars = Enumerable.Range(1, 3).Select(i => Object("Star " + i, finish, false)).ToList();
            List<GameObject> finishPanels = Enumerable.Range(0, 3).Select(i => Panel("Resource " + i, finish, false).gameObject).ToList();
            Wire(Btn("Restart", finish), () => gc.Restart(true));
            Wire(Btn("Next Level", finish), gc.NextLevel);
            Wire(Btn("To Map", finish), gc.ToMap);
            // The complete button starts hidden; the controller shows it when no move is left.
            GameObject completeButton = Wire(Btn("Complete Level", hud), gc.CompleteLevel).gameObject;
            completeButton.SetActive(false);
            // The Undo button comes from BootScene.StateButton rather than Btn, so it is added to
            // the dictionary by hand.
            MultipleButtonState undo = BootScene.StateButton("Undo", hud);
            buttons["Undo"] = undo.Button;
            EngineHost.Wire(undo.Button.onClick, gc.RemoveCardsStateFromBuffer);

            // Deck, pile and wild deck lie on y = -300 at x -400, -200 and 0; minimalComboSize 3
            // is the 3 in the finish coin multiplier.
            Add<GameplayController>(root,
                "cardsParentObject", cards, "cardPrefab", CardPrefab(), "levelText", Text("Level", hud), "cardsCounterText", Text("Cards Counter", hud),
                "removeLastActionButtonState", undo, "deckSize", new Vector3(-60, 0, 0), "deckCardPosition", new Vector3(-400, -300, 0),
                "collectedCardPosition", new Vector3(-200, -300, 0), "collectedWildCardPosition", new Vector3(0, -300, 0),
                "minimalComboSize", 3, "comboObject", Object("Combo", hud, false), "comboFilledImage", Add<Image>(Object("Combo Fill", hud)),
                "comboMultiplierText", Text("Combo Multiplier", hud), "finishComboButtonObject", Object("Finish Combo", hud, false),
                "completeLevelButtonObject", completeButton, "cardsCountBlockerObject", Object("Cards Count Blocker", hud),
                "uiBlockerObject", Object("UI Blocker", canvas, false), "uiEffectsBlockerObject", Object("UI Effects Blocker", canvas, false),
                "skills", skills, "destroyEffectObject", Object("Destroy Effect", hud, false), "gameplayEvents", Events(),
                "currencyPanels", panels, "currencyMovingObjects", movingObjects, "endComboMovingObject", endComboMoving,
                "levelsRedirectToMap", new List<int> { 41, 81, 121, 161 }, "resourcesPanelsObjects", resourcePanels, "resourcesPanelSize", new Vector3(300, 0, 0),
                "pauseWindowObject", pause, "finishWindowObject", finish, "shirtsBorderObjects", shirts, "suitsBorderObjects", suits,
                "musicSlider", music, "soundSlider", sound, "fullscreenToggle", fullscreen, "cursorToggle", cursor,
                "starsObjects", stars, "headWindowText", Text("Head", finish), "timeText", Text("Time", finish), "earnedCurrencyText", Text("Earned", finish),
                "allAmountCurrencyText", Text("All Amount", finish), "maximumComboText", Text("Maximum Combo", finish), "resourcesPanelsObjectsFinishWindow", finishPanels);

            // The store and the trophy pop-up keep themselves across scenes: only the first load makes them.
            if (StoreController.Instance == null)
            {
                StoreWindow.Build();
            }
            if (TrophiesWindowsController.Instance == null)
            {
                TrophiesScene.Windows();
            }
            // Roots are switched on in this order, the controller's root last.
            foreach (GameObject r in new[] { tutorial, dialogs, canvas, cards, root })
            {
                r.SetActive(true);
            }
        }

        /// <summary>The card asset: collider of the card's size, body, animator, the face-up/face-down
        /// main elements with the effect child, the selection borders and the arrow.</summary>
        static GameObject CardPrefab()
        {
            // The card's collider matches Constants.CardSize.
            GameObject card = EngineHost.Prefab("Card");
            Add<BoxCollider2D>(card).size = Constants.CardSize;
            Add<Rigidbody2D>(card);
            Add<Animator>(card);
            GameObject main = Object("Main Elements", card);
            GameObject effect = Object("Effect", main, false);
            // The effect shows a back and a front number and up to six mark objects, all inactive.
            Add<GameplayCardEffect>(effect, "mainSpriteRenderer", Add<SpriteRenderer>(effect), "cardEffectParameterBackText", Add<TextMeshPro>(Object("Back Text", effect)),
                "cardEffectParameterFrontText", Add<TextMeshPro>(Object("Front Text", effect)), "extraImagesObjects", Enumerable.Range(0, 6).Select(i => Object("Mark " + i, effect, false)).ToList());
            Add<GameplayCard>(card, "mainElementsObject", main, "faceSpriteRenderer", Add<SpriteRenderer>(Object("Face", main)), "shirtSpriteRenderer", Add<SpriteRenderer>(Object("Shirt", main)),
                "cardSelectionBorderObject", Object("Selection Border", card, false), "cardExtraSelectionBorderObject", Object("Extra Selection Border", card, false), "arrowObject", Object("Arrow", card, false));
            return card;
        }

        static List<GameplayEvent> Events()
        {
            // Every event is repeatable; four "Skill N Achieved" events follow the eleven named
            // here.
            string[] names = { "Level Loaded", "Cards Handed Out", "Card Collected", "Wild Card Collected", "Resource Collected", "Destroy Card", "Start Combo", "End Combo",
                "No Moves Available", "Level Complete", "Remove Cards State From Buffer" };
            return names.Concat(Enumerable.Range(1, 4).Select(id => "Skill " + id + " Achieved")).Select(n => new GameplayEvent { Name = n, IsRepeatable = true }).ToList();
        }

        static CurrencyPanel Panel(string name, GameObject parent, bool active)
        {
            GameObject panel = Object(name, parent, active);
            // isReset is set to false on every panel.
            return Add<CurrencyPanel>(panel, "currencyIconImage", Add<Image>(Object("Icon", panel)), "panelText", Text("Text", panel), "isReset", false);
        }

        static TMP_Text Text(string name, GameObject parent) => Add<TextMeshProUGUI>(Object(name, parent));

        /// <summary>
        /// Registers the button under its name, replacing any earlier entry with that name.
        /// </summary>
        static Button Btn(string name, GameObject parent) => buttons[name] = Add<Button>(Object(name, parent));

        /// <summary>
        /// Returns the button so a Btn call can be wired and used in one expression.
        /// </summary>
        static Button Wire(Button button, UnityAction call)
        {
            EngineHost.Wire(button.onClick, call);
            return button;
        }
    }
}
