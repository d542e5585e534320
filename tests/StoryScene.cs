/*
 * Builds the Gameplay and Map scene contents in code, with tutorial steps, dialogs and comics
 * wired to log strings so tests can read the order in which events happened. Gameplay and Map each
 * replace the static handles they set. Log is shared and never cleared here, so entries from both
 * builds pile up. Tutorial steps hold ParameterizedEvents whose Parameters give either a plain
 * name or a value read or method bound from a named component on a target object.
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
    /// The story parts as their scenes hold them: Gameplay with its controller, dialogs and two tutorial
    /// pages; Map with two comics. Listeners that the scenes point at other objects write to Log.
    /// </summary>
    public static class StoryScene
    {
        public static readonly List<string> Log = new List<string>();
        public static Sprite[] Art;
        public static GameplayController Controller;
        public static List<TutorialPage> Pages;
        public static List<TutorialStep> Steps;
        public static List<Button> StepButtons;
        public static GameObject ComicsParent;

        /// <summary>
        /// Every dialog step gets this colour through Step, so a test can compare a step's colour
        /// against one known value.
        /// </summary>
        public static readonly Color StepColor = new Color(1f, 0.5f, 0f, 0.8f);

        /// <summary>Four distinct sprites (art itself is absent).</summary>
        public static Sprite[] NewArt()
        {
            // Replaced on every call, so sprites from an earlier build never equal the new ones by
            // reference.
            Art = new Sprite[4];
            for (int i = 0; i < Art.Length; i++)
            {
                Art[i] = Sprite.Create(null, new Rect(0, 0, 1, 1), Vector2.zero, 100);
            }
            return Art;
        }

        public static void Gameplay()
        {
            NewArt();
            GameObject root = Object("Gameplay", null, false);

            GameObject dialogs = Object("Dialogs", root);
            GameObject background = Object("Background", dialogs, false);
            // Listed as ids 3, 1, 2 rather than in id order. Page 1 has two steps: the first
            // skippable with lock 1 and auto 3, the second unskippable with lock 0 and auto 1.
            // Page 3 opens at level 5 and its step has no sprite, and page 2 is the only one not
            // autoplayed.
            List<DialogPage> pages = new List<DialogPage>
            {
                Dialog(3, "late", 5, true, Step(DialogAnimations.Shake, "world_5_name", 0, 1, false, null)),
                Dialog(1, "intro", 1, true, Step(DialogAnimations.Appearance, "world_1_name", 1, 3, true, Art[0]), Step(DialogAnimations.Shake, "world_2_name", 0, 1, false, Art[1])),
                Dialog(2, "tale", 1, false, Step(DialogAnimations.Empty, "world_3_name", 0, 9, true, Art[2])),
            };
            DialogsController dialogsController = Add<DialogsController>(dialogs, "animator", Add<Animator>(dialogs), "backgroundImage", Add<Image>(background),
                "dialogText", Add<TextMeshProUGUI>(Object("Text", background)), "skipButtonObject", Object("Skip", background, false), "dialogPages", pages);
            EngineHost.Wire(dialogsController.ClosingDialogEvent, () => Log.Add("closing"));

            GameObject gameplay = Object("GameplayController", root);
            // The single Card Collected event is left non-repeatable, which the one-shot event
            // test relies on.
            Controller = Add<GameplayController>(gameplay, "cardsCountBlockerObject", Object("Blocker", gameplay), "levelText", Add<TextMeshProUGUI>(Object("Level", gameplay)),
                "cardsCounterText", Add<TextMeshProUGUI>(Object("Counter", gameplay)), "fullscreenToggle", Add<Toggle>(Object("Fullscreen", gameplay)),
                "gameplayEvents", new List<GameplayEvent> { new GameplayEvent { Name = "Card Collected" } });

            GameObject tutorial = Object("Tutorial", root);
            TutorialController tutorialController = Add<TutorialController>(tutorial);
            Pages = new List<TutorialPage>();
            Steps = new List<TutorialStep>();
            StepButtons = new List<Button>();
            for (int id = 1; id <= 2; id++)
            {
                GameObject pageObject = Object("Page " + id, tutorial, false);
                List<TutorialStep> steps = new List<TutorialStep>();
                // 3 - id gives page 1 two steps and page 2 one, so Steps and StepButtons hold page
                // 1's steps at indexes 0 and 1 and page 2's at index 2.
                for (int s = 0; s < 3 - id; s++)
                {
                    GameObject stepObject = Object("Step " + s, pageObject, false);
                    StepButtons.Add(Add<Button>(Object("Button", stepObject)));
                    steps.Add(Add<TutorialStep>(stepObject, "objects", new List<Button> { StepButtons[StepButtons.Count - 1] }, "maxNoActionTime", 0.5f));
                }
                Steps.AddRange(steps);
                Pages.Add(Add<TutorialPage>(pageObject, "id", id, "pageSteps", steps));
                // A for loop's variable is shared across iterations, so the lambda gets a copy;
                // capturing id itself would log closed 3 for every page.
                int page = id;
                EngineHost.Wire(Pages[id - 1].ClosePageEvent, () => Log.Add("closed " + page));
            }
            // The first step reports every moment to the log, with the page's step or its own name,
            // and on start waits for a card to be collected; the second step's button turns the page.
            GameObject page1 = Pages[0].gameObject;
            Add<TutorialStep>(Steps[0].gameObject,
                "awakenEvents", Logged("awake"), "enabledEvents", Logged("enabled", page1), "disabledEvents", Logged("disabled", page1),
                "leftMouseButtonDownEvents", Logged("left"), "rightMouseButtonDownEvents", Logged("right"),
                "buttonEvents", Logged("button"), "noActionEvents", Logged("idle"),
                "startingEvents", new List<ParameterizedEvent>
                {
                    Logged("start")[0],
                    Parameterized(Controller.AddActionToGameplayEvent, Param("Card Collected"), Param("NextStep", page1, "TutorialPage", true)),
                });
            EngineHost.Wire(StepButtons[1].onClick, Pages[0].NextStep);
            // Closing page 1 also calls GetTutorialAchievement.
            EngineHost.Wire(Pages[0].ClosePageEvent, tutorialController.GetTutorialAchievement);
            Add<TutorialController>(tutorial, "pages", Pages);
            // Activated last, after all components and listeners are in place.
            root.SetActive(true);
        }

        public static void Map()
        {
            GameObject root = Object("Map", null, false);
            ComicsParent = Object("Comics Canvas", root);
            List<ComicsSettings> settings = new List<ComicsSettings>();
            for (int id = 1; id <= 2; id++)
            {
                // Each comic gets three inactive frames under its prefab, and its Next button
                // calls NextFrame.
                GameObject prefab = EngineHost.Prefab("Comics " + id);
                List<GameObject> frames = new List<GameObject>();
                for (int i = 0; i < 3; i++)
                {
                    frames.Add(Object("Frame " + i, prefab, false));
                }
                Comics comics = Add<Comics>(prefab, "id", id, "mainWindow", prefab, "frames", frames, "comicsText", Add<TextMeshProUGUI>(Object("Text", prefab)));
                EngineHost.Wire(Add<Button>(Object("Next", prefab)).onClick, comics.NextFrame);
                // Id and Level both equal the loop id, so comic 1 goes with level 1 and comic 2
                // with level 2.
                ComicsSettings setting = new ComicsSettings { Id = id, Level = id, MainObject = prefab, EndComicsEvent = new UnityEvent() };
                // Copied for the same capture reason as in Gameplay.
                int comic = id;
                EngineHost.Wire(setting.EndComicsEvent, () => Log.Add("end " + comic));
                settings.Add(setting);
            }
            ComicsController controller = Add<ComicsController>(Object("ComicsController", root), "comicsSettings", settings, "parent", ComicsParent);
            EngineHost.Wire(controller.ClosingComicsEvent, () => Log.Add("closing"));
            root.SetActive(true);
        }

        /// <summary>
        /// DialogStep's constructor takes only animation, key, times and skip, so the sprite and
        /// colour are set by field name afterwards.
        /// </summary>
        static DialogStep Step(DialogAnimations animation, string key, int lockTime, int autoTime, bool skip, Sprite sprite)
        {
            DialogStep step = new DialogStep(animation, key, lockTime, autoTime, skip);
            Set(step, "stepBackgroundSprite", sprite);
            Set(step, "stepColor", StepColor);
            return step;
        }

        /// <summary>
        /// Each page logs start and end with its id, for example start 1 and end 1.
        /// </summary>
        static DialogPage Dialog(int id, string key, int level, bool autoplay, params DialogStep[] steps)
        {
            DialogPage page = new DialogPage { Id = id, Key = key, LevelIdToAvailable = level, Autoplay = autoplay, StartDialogEvent = new UnityEvent(), EndDialogEvent = new UnityEvent() };
            page.DialogSteps.AddRange(steps);
            EngineHost.Wire(page.StartDialogEvent, () => Log.Add("start " + id));
            EngineHost.Wire(page.EndDialogEvent, () => Log.Add("end " + id));
            return page;
        }

        /// <summary>One event logging its name and, with a page, that page's current step.</summary>
        static List<ParameterizedEvent> Logged(string name, GameObject page = null)
        {
            // The name comes first, and with a page given, that page's CurrentStep follows as a
            // value read, so an enabled event on page 1 logs enabled and then its step.
            List<Parameter> parameters = new List<Parameter> { Param(name) };
            if (page != null)
            {
                parameters.Add(Param("CurrentStep", page, "TutorialPage", false));
            }
            // The event's value is cast to List<object>, the form in which the parameter values
            // arrive, and joined with spaces.
            return new List<ParameterizedEvent> { Parameterized(value => Log.Add(string.Join(" ", (List<object>)value)), parameters.ToArray()) };
        }

        static ParameterizedEvent Parameterized(UnityAction<object> call, params Parameter[] parameters)
        {
            // MainEvent gets the call as its only listener, and Parameters holds a copy of the
            // array.
            ParameterizedEvent parameterized = new ParameterizedEvent { MainEvent = new Event(), Parameters = new List<Parameter>(parameters) };
            EngineHost.Wire(parameterized.MainEvent, call);
            return parameterized;
        }

        static Parameter Param(string name, GameObject target = null, string component = null, bool method = false)
        {
            // DelegateType is always Void, so a method parameter binds as a VoidDelegate.
            return new Parameter { ParameterName = name, TargetObject = target, ComponentName = component, IsMethod = method, DelegateType = DelegatesTypes.Void };
        }
    }
}
