/*
 * Builds the Map scene's object tree in code with SceneBuilder's Object, Add, Set and Get and
 * wires its UnityEvents through EngineHost.Wire, so map tests run without a scene asset.
 * Components the wiring needs early (MapController, ObjectiveWindow) are added bare first, and the
 * later Add on the same object passes their field name and value pairs. Build keeps the root
 * inactive until every reference is in place, then activates it. The static fields hand the tests
 * the buttons, window, objectives, progress ruler, markers and moving marker they click or
 * inspect; they are overwritten on every build.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using static Solitaire.Example.SceneBuilder;

namespace Solitaire.Tests
{
    /// <summary>
    /// The Map scene's objects as the scene holds them: MapController with its world buttons, level
    /// holder (40 MapLevel buttons, levels' ScrollPosition), map ScrollRectMover, two MapObjectives
    /// and their ObjectiveWindow, DialogsController (one page), TutorialController, the first
    /// world's MapWorld with its level markers and ruler, and a MovingToObjectOnMap marker.
    /// </summary>
    public static class MapScene
    {
        /// <summary>
        /// One button per world, in world order; each starts inactive and is shown only when its
        /// world's opened event runs.
        /// </summary>
        public static List<Button> WorldButtons;
        public static Button ContinueButton, CloseHolderButton, AchieveButton;
        public static ObjectiveWindow Window;
        public static List<MapObjective> Objectives;
        public static ProgressRuler Ruler;
        public static List<MapLevel> Markers;
        public static MovingToObjectOnMap Mover;
        /// <summary>
        /// Child of the moving marker that the element's finish event shows and its start event
        /// hides, so tests can see which event fired last.
        /// </summary>
        public static GameObject MoverArrived;

        public static void Build()
        {
            // The root is kept inactive until the end of Build, so no component starts before the
            // fields it reads are set.
            GameObject root = Object("Map", null, false);
            // Added now so the button and dialog wiring below can call it; its fields are supplied
            // at the end.
            MapController map = Add<MapController>(Object("MapController", root));

            GameObject mapScroll = Object("Map Scroll", root);
            ScrollRect mapRect = Add<ScrollRect>(mapScroll);
            RectTransform content = Add<RectTransform>(Object("Content", mapScroll));
            mapRect.content = content;
            // The map scroll mover moves Content and gets (0, 1000, 0) as its base position.
            ScrollRectMover mover = Add<ScrollRectMover>(mapScroll, "scrollRect", mapRect, "scrollRectBasePosition", new Vector3(0, 1000, 0));

            WorldButtons = new List<Button>();
            List<CustomEvent> worldEvents = new List<CustomEvent>();
            List<Vector3> worldPositions = new List<Vector3>();
            for (int w = 0; w < 5; w++)
            {
                // Copies the loop variable so each button's handler keeps its own world index.
                int world = w;
                Button button = Add<Button>(Object("World " + (w + 1), content.gameObject, false));
                EngineHost.Wire(button.onClick, () => map.SetWorldId(world));
                // One opened event per world, handed to MapController as enableWorldButtons;
                // running it shows that world's button.
                CustomEvent opened = new CustomEvent { Name = "World " + (w + 1) + " Opened", MainEvent = new UnityEvent() };
                EngineHost.Wire(opened.MainEvent, () => button.gameObject.SetActive(true));
                WorldButtons.Add(button);
                worldEvents.Add(opened);
                // World scroll positions step 400 apart: -800, -400, 0, 400, 800 for worlds 1 to
                // 5.
                worldPositions.Add(new Vector3(0, -800 + 400 * w, 0));
            }

            GameObject holder = Object("Level Holder", root);
            GameObject levelsView = Object("Levels", holder);
            ScrollRect levelsRect = Add<ScrollRect>(levelsView);
            levelsRect.content = Add<RectTransform>(Object("Content", levelsView));
            List<MapLevel> levels = new List<MapLevel>();
            // The holder always holds 40 level buttons; tests index them 0-39 within the chosen
            // world.
            for (int id = 1; id <= 40; id++)
            {
                levels.Add(Level(levelsRect.content.gameObject, id));
            }
            Slider slider = Add<Slider>(Object("Slider", holder));
            // Five buttons per row for the scroll position's row arithmetic.
            ScrollPosition scrollPosition = Add<ScrollPosition>(levelsView, "slider", slider, "scrollRect", levelsRect, "numberElementsInRow", 5);
            // The slider and the scroll rect are wired both ways, so moving either one updates the
            // other.
            EngineHost.Wire(slider.onValueChanged, value => scrollPosition.ChangeScrollVertical());
            EngineHost.Wire(levelsRect.onValueChanged, value => scrollPosition.ChangeSliderValue());
            CloseHolderButton = Add<Button>(Object("Close Holder", root, false));
            EngineHost.Wire(CloseHolderButton.onClick, () => map.EnableLevelHolder(false));
            ContinueButton = Add<Button>(Object("Continue", root, false));
            EngineHost.Wire(ContinueButton.onClick, map.GoToLastOpenLevel);

            GameObject dialogs = Object("Dialogs", root);
            // A single dialog page, key objective, with one step; its end event is empty.
            DialogPage page = new DialogPage { Id = 1, Key = "objective", EndDialogEvent = new UnityEvent() };
            page.AddDialogStep(new DialogStep(DialogAnimations.Empty, "objective_1_description", 0, 30, true));
            DialogsController dialogsController = Add<DialogsController>(dialogs, "animator", Add<Animator>(dialogs), "backgroundImage", Add<Image>(Object("Background", dialogs, false)),
                "dialogText", Add<TextMeshProUGUI>(Object("Text", dialogs)), "skipButtonObject", Object("Skip", dialogs), "dialogPages", new List<DialogPage> { page });
            // Objectives are initialized when a dialog closes, which is what turns the map to a
            // newly announced objective.
            EngineHost.Wire(dialogsController.ClosingDialogEvent, map.InitializeObjectives);
            Add<TutorialController>(Object("Tutorial", root));

            // Added bare so the cost panels below can wire to it before its fields are set.
            Window = Add<ObjectiveWindow>(Object("Objective Window", root, false));
            List<CurrencyPanel> panels = new List<CurrencyPanel>();
            // Three cost panels; an objective with fewer costs leaves the extra panels hidden.
            for (int i = 0; i < 3; i++)
            {
                GameObject panelObject = Object("Cost " + i, Window.gameObject, false);
                CurrencyPanel panel = Add<CurrencyPanel>(panelObject, "currencyIconImage", Add<Image>(Object("Icon", panelObject)), "panelText", Add<TextMeshProUGUI>(Object("Text", panelObject)), "isReset", false);
                // Clicking a cost panel passes that panel to the window's SelectLevelsWithResourc.
                EngineHost.Wire(Add<Button>(panelObject).onClick, () => Window.SelectLevelsWithResourc(panel));
                panels.Add(panel);
            }
            GameObject achieve = Object("Achieve", Window.gameObject);
            AchieveButton = Add<Button>(achieve);
            EngineHost.Wire(AchieveButton.onClick, Window.Achieve);
            Add<ObjectiveWindow>(Window.gameObject, "objectiveImage", Add<Image>(Object("Icon", Window.gameObject)), "windowText", Add<TextMeshProUGUI>(Object("Text", Window.gameObject)),
                "currencyPanels", panels, "achivedButtonState", Add<ButtonState>(achieve, "buttonImage", Add<Image>(achieve), "currentButton", AchieveButton, "allowInteractable", true));

            // Objective 1 is available from level 5 with no previous objective at height 600 and
            // costs three Resource1 and two Resource2; objective 2 needs level 13 and objective 1,
            // sits at -300 and costs one Resource1.
            Objectives = new List<MapObjective>
            {
                Objective(map, content.gameObject, 1, 5, 0, 600, new Currency(CurrencyTypes.Resource1, 3), new Currency(CurrencyTypes.Resource2, 2)),
                Objective(map, content.gameObject, 2, 13, 1, -300, new Currency(CurrencyTypes.Resource1, 1))
            };

            // World 1's progress view: 40 markers laid out like the holder's buttons and one ruler
            // whose fill shows the world's stars.
            GameObject worldView = Object("World 1 Progress", content.gameObject);
            Markers = new List<MapLevel>();
            for (int id = 1; id <= 40; id++)
            {
                Markers.Add(Level(worldView, id));
            }
            Ruler = Add<ProgressRuler>(worldView, "fillImage", Add<Image>(Object("Fill", worldView)));
            Add<MapWorld>(worldView, "progressRulers", new List<ProgressRuler> { Ruler }, "levels", Markers);

            Mover = Add<MovingToObjectOnMap>(Object("Map Marker", content.gameObject));
            MoverArrived = Object("Arrived", Mover.gameObject, false);
            // MovingElement is created by reflection from its full name in the assembly that holds
            // MovingToObjectOnMap.
            object element = Activator.CreateInstance(typeof(MovingToObjectOnMap).Assembly.GetType("Solitaire.MovingElement"));
            Set(element, "defaultStartScale", Vector3.one);
            // Moves from its start to (300, 200, 0) and scale 2 in half a second by default.
            Set(element, "defaultFinishPosition", new Vector3(300, 200, 0));
            Set(element, "defaultFinishScale", new Vector3(2, 2, 2));
            Set(element, "defaultTime", 0.5f);
            Set(element, "defaultStartMoveEvent", new UnityEvent());
            Set(element, "defaultFinishMoveEvent", new UnityEvent());
            // Arrival shows MoverArrived; a new start hides it again.
            EngineHost.Wire((UnityEvent)Get(element, "defaultFinishMoveEvent"), () => MoverArrived.SetActive(true));
            EngineHost.Wire((UnityEvent)Get(element, "defaultStartMoveEvent"), () => MoverArrived.SetActive(false));
            ((IList)Get(Mover, "element")).Add(element);

            // Gives MapController everything built above, including the world scroll positions and
            // the world-opened events in world order.
            Add<MapController>(map.gameObject, "scrollRectMover", mover, "levels", levels, "objectives", Objectives, "levelHolder", Add<Animator>(holder),
                "scrollPosition", worldPositions, "worldNameText", Add<TextMeshProUGUI>(Object("World Name", holder)), "starsCountInWorld", Add<TextMeshProUGUI>(Object("Stars", holder)),
                "warningWindow", Object("Warning Window", root, false), "continueButton", ContinueButton.gameObject, "buttonCloseHolder", CloseHolderButton.gameObject,
                "enableWorldButtons", worldEvents, "scrollPositionLevels", scrollPosition);
            // Only now does the whole Map tree become active.
            root.SetActive(true);
        }

        /// <summary>
        /// A level button at row (id - 1) / 5 of its list, 100 apart, with three stars.
        /// </summary>
        static MapLevel Level(GameObject parent, int id)
        {
            GameObject levelObject = Object("Level " + id, parent);
            // Integer division puts five buttons per row: ids 1-5 at y 0, id 6 at -100, id 40 at
            // -700.
            levelObject.transform.localPosition = new Vector3(0, -100 * ((id - 1) / 5), 0);
            GameObject stars = Object("Stars", levelObject);
            // Three star objects; a level shows as many of them active as it has stars.
            List<GameObject> starObjects = new List<GameObject> { Object("Star", stars), Object("Star", stars), Object("Star", stars) };
            Button button = Add<Button>(levelObject);
            MapLevel level = Add<MapLevel>(levelObject, "id", id, "activeStateImageObject", Object("Active", levelObject), "starsParentObject", stars, "starsObjects", starObjects,
                "idLevelText", Add<TextMeshProUGUI>(Object("Id", levelObject)), "levelButton", button);
            // Clicking a level button asks that level to load itself.
            EngineHost.Wire(button.onClick, level.RequestLoadLevel);
            return level;
        }

        /// <summary>
        /// An objective at height y: its button opens the window, its available event records the
        /// announcement and starts the dialog; its built object has art.
        /// </summary>
        static MapObjective Objective(MapController map, GameObject parent, int id, int level, int previous, float y, params Currency[] costs)
        {
            // Starts inactive and is placed at the given height on the map content.
            GameObject objectiveObject = Object("Objective " + id, parent, false);
            objectiveObject.transform.localPosition = new Vector3(0, y, 0);
            Add<Animator>(objectiveObject);
            GameObject buttonObject = Object("Button", objectiveObject, false);
            Add<Image>(buttonObject);
            Add<Animator>(buttonObject);
            GameObject mainObject = Object("Built", objectiveObject, false);
            // A 64 by 64 sprite gives the built object art.
            Add<Image>(mainObject).sprite = Sprite.Create(new Texture2D(64, 64), new Rect(0, 0, 64, 64), Vector2.zero, 100f);
            // levelIdToAvailable and objectiveIdToAvailable name the level and the earlier
            // objective this one waits for; 0 means no earlier objective.
            MapObjective objective = Add<MapObjective>(objectiveObject, "id", id, "levelIdToAvailable", level, "objectiveIdToAvailable", previous, "currenciesToAchieved", new List<Currency>(costs),
                "objectiveButtonObject", buttonObject, "mainObject", mainObject, "objectiveWindow", Window);
            // The objective's button asks to achieve it, which opens the shared window.
            EngineHost.Wire(Add<Button>(buttonObject).onClick, objective.RequestAchieve);
            EngineHost.Wire(objective.ObjectiveAvailableEvent, () => objective.SetAvailableState(true));
            // Becoming available both marks the objective and starts the first dialog page, so
            // announcing an objective shows the dialog.
            EngineHost.Wire(objective.ObjectiveAvailableEvent, () => map.StartDialog(0));
            return objective;
        }
    }
}
