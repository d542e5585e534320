/*
 * Tests of the map screen: which worlds open, the level holder and its buttons, star totals,
 * objectives and their costs, and the map's scrolling and moving marker. Open boots a fresh
 * engine, gives the profile a made-up progress through Progress, registers MapScene.Build for the
 * Map scene and loads it; Reopen reloads the map through the title so it is built again from the
 * current profile. Clicks go straight to a button's OnPointerClick, and animation states are read
 * from each object's Animator, so no input system is needed.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

namespace Solitaire.Tests
{
    public class MapTests
    {
        /// <summary>
        /// Boots with a profile at that highest level, levels below firstZero holding 1-3 stars and
        /// the rest none, then opens the map.
        /// </summary>
        static Profile Open(int maximum, int firstZero, Action<Profile> setup = null)
        {
            // Starts from a clean engine state so profiles and saved data from other tests do not
            // leak in.
            Engine.Fresh();
            Engine.Boot("Tester");
            Profile profile = ProfilesController.Instance.CurrentProfile;
            Progress(profile, maximum, firstZero);
            setup?.Invoke(profile);
            // Registered before the load, so loading the Map scene builds the tree from MapScene.
            EngineHost.AddSceneBuilder(Scenes.Map, MapScene.Build);
            Engine.Load(Scenes.Map);
            return profile;
        }

        static void Progress(Profile profile, int maximum, int firstZero)
        {
            profile.MaximumAvailableLevel = maximum;
            profile.StarsInLevels.Clear();
            // One entry per level up to 200; levels below firstZero get level % 3 + 1 stars (level
            // 1 has 2, level 2 has 3, level 3 has 1) and the rest 0.
            profile.StarsInLevels.AddRange(Enumerable.Range(1, Math.Min(maximum, 200)).Select(level => level < firstZero ? level % 3 + 1 : 0));
        }

        /// <summary>
        /// Back to the title and into the map again.
        /// </summary>
        static void Reopen()
        {
            // Going through the title makes the next map load build the scene again from the
            // profile as it is now.
            MapController.Instance.LoadScene(Scenes.Title);
            Engine.StepUntil(() => ScenesController.GetActiveSceneName() == Scenes.Title);
            Engine.Load(Scenes.Map);
        }

        static void Click(Component button) => Click(button.gameObject);

        /// <summary>
        /// The PointerEventData's default button is the left one, so the click reaches the button's
        /// onClick listeners.
        /// </summary>
        static void Click(GameObject button) => button.GetComponent<Button>().OnPointerClick(new PointerEventData(null));

        /// <summary>
        /// Local position of the map scroll's content, which the map moves to show a world or an
        /// objective.
        /// </summary>
        static Vector3 MapContent() => MapController.Instance.ScrollRectMover.ScrollRect.content.localPosition;

        /// <summary>
        /// Reads only the base layer (0) of the object's Animator.
        /// </summary>
        static bool Playing(GameObject gameObject, string state) => gameObject.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName(state);

        [Fact]
        public void OpeningTheMapOpensTheReachedWorldsShowsContinueAndScrollsToTheCurrentWorld()
        {
            Profile profile = Open(45, 45);

            // Level 45 lies in the second world (each world has 40 levels), so the first two world
            // buttons are shown.
            Assert.Equal(new[] { true, true, false, false, false }, MapScene.WorldButtons.Select(button => button.gameObject.activeSelf));
            Assert.True(MapScene.ContinueButton.gameObject.activeSelf);
            // The map opens on the world of the highest level reached.
            Assert.Equal(MapController.Instance.ScrollPosition[1], MapContent());

            // Every level passed: no Continue, and the map stays on the last world.
            Progress(profile, 201, 201);
            Reopen();
            Assert.All(MapScene.WorldButtons, button => Assert.True(button.gameObject.activeSelf));
            Assert.False(MapScene.ContinueButton.gameObject.activeSelf);
            Assert.Equal(MapController.Instance.ScrollPosition[4], MapContent());
        }

        [Fact]
        public void ChoosingAWorldOpensItsLevelsUnlessThePreviousWorldHasALevelWithoutStars()
        {
            Open(45, 7);

            Click(MapScene.WorldButtons[0]);
            Assert.True(Playing(MapController.Instance.LevelHolder.gameObject, "ShowHolder"));
            Assert.Equal("Meadow", MapController.Instance.WorldNameText.text);
            // Levels 1 to 6 are starred: 2 + 3 + 1 + 2 + 3 + 1 = 12 stars.
            Assert.Equal("12", MapController.Instance.StarsCountInWorld.text);
            Assert.True(MapScene.CloseHolderButton.gameObject.activeSelf);

            Click(MapScene.CloseHolderButton);
            Assert.True(Playing(MapController.Instance.LevelHolder.gameObject, "HideHolder"));

            // Level 7 has no stars yet, so the second world warns instead of opening.
            Click(MapScene.WorldButtons[1]);
            Assert.True(MapController.Instance.WarningWindow.activeSelf);
            // The refused world is not recorded as chosen.
            Assert.Equal(-1, Game.Instance.LastChoosedWorld);
            Assert.True(Playing(MapController.Instance.LevelHolder.gameObject, "HideHolder"));
        }

        [Fact]
        public void LevelButtonsShowTheirStateAndLoadTheChosenOrFirstUnstarredLevel()
        {
            Profile profile = Open(45, 44);
            // The holder now lists levels 41 to 80.
            Click(MapScene.WorldButtons[1]);
            var levels = MapController.Instance.Levels;

            Assert.Equal("1", levels[0].IdLevelText.text);
            // Level 41 has 41 % 3 + 1 = 3 stars and level 42 has 1.
            Assert.Equal(3, levels[0].StarsObjects.Count(star => star.activeSelf));
            Assert.Equal(1, levels[1].StarsObjects.Count(star => star.activeSelf));
            Assert.True(levels[4].Available);
            // Level 45 is open but below no star threshold, so its stars are hidden.
            Assert.False(levels[4].StarParentObject.activeSelf);
            Assert.False(levels[5].Available);
            // Level 46 is above the maximum, so it is locked and hides its number.
            Assert.False(levels[5].IdLevelText.gameObject.activeSelf);

            // A locked level does not start loading.
            Click(levels[5]);
            Assert.False(ScenesController.LoadingScreen.LoadingObject.activeSelf);
            Click(levels[2]);
            // levels[2] is level 43.
            Assert.Equal(43, profile.CurrentLevel);
            Assert.True(ScenesController.LoadingScreen.LoadingObject.activeSelf);
            Engine.StepUntil(() => ScenesController.GetActiveSceneName() == Scenes.Gameplay);

            Engine.Load(Scenes.Map);
            // Continue loads the first open level without stars, here 44.
            Click(MapScene.ContinueButton);
            Engine.StepUntil(() => ScenesController.GetActiveSceneName() == Scenes.Gameplay);
            Assert.Equal(44, profile.CurrentLevel);
        }

        [Fact]
        public void AWorldShowsItsStarsOverAllItsStars()
        {
            Open(20, 21);

            // Levels 1 to 20 hold six cycles of 2, 3, 1 (36) plus 2 and 3 for levels 19 and 20: 41
            // of the world's 40 × 3 = 120 stars.
            Assert.Equal(41f / 120f, MapScene.Ruler.FillImage.fillAmount, 5);
            Assert.Equal(3, MapScene.Markers[19].StarsObjects.Count(star => star.activeSelf));
            Assert.False(MapScene.Markers[20].Available);
        }

        [Fact]
        public void AnObjectiveAnnouncesItselfOnceAndIsAchievedWithItsCosts()
        {
            Sprite icon = Sprite.Create(new Texture2D(32, 48), new Rect(0, 0, 32, 48), Vector2.zero, 100f);
            // Level 12 opens objective 1 (it needs level 5); the player holds 4 Resource1 and 1
            // Resource2 against its costs of 3 and 2.
            Profile profile = Open(12, 12, p =>
            {
                p.AddCurrency(CurrencyTypes.Resource1, 4);
                p.AddCurrency(CurrencyTypes.Resource2, 1);
                // Registers the icon under objective 1's resource path so the window can be
                // checked to show it.
                EngineHost.AddPrefab("Textures/Objectives/Objective 1 Icon", icon);
            });

            Assert.True(Playing(MapScene.Objectives[0].ObjectiveButtonObject, "Pulsate"));
            // Objective 2 needs level 13, so it stays hidden.
            Assert.False(MapScene.Objectives[1].gameObject.activeSelf);
            Assert.True(DialogsController.Instance.GetDialogIsActive());
            // While the dialog is up, the map still shows the first world.
            Assert.Equal(MapController.Instance.ScrollPosition[0], MapContent());

            // The player clicks the dialog away and the map turns to the objective.
            Engine.StepUntil(() => DialogsController.Instance.IsClickAvailable);
            // A press and release, each followed by a step, closes the dialog once it accepts
            // clicks.
            EngineHost.PressMouse(0);
            EngineHost.Step();
            EngineHost.ReleaseMouse(0);
            EngineHost.Step();
            Assert.False(DialogsController.Instance.GetDialogIsActive());
            // Objective 1 sits at height 600, so the content moves to -600 to bring it into view.
            Assert.Equal(-600f, MapContent().y);

            Reopen();
            // A few frames give a repeated announcement time to start; none comes, since the
            // objective was announced once already.
            EngineHost.Steps(3);
            MapObjective objective = MapScene.Objectives[0];
            Assert.False(DialogsController.Instance.GetDialogIsActive());
            Assert.False(Playing(objective.ObjectiveButtonObject, "Pulsate"));
            Assert.Equal(MapController.Instance.ScrollPosition[0], MapContent());

            Click(objective.ObjectiveButtonObject);
            ObjectiveWindow window = MapScene.Window;
            Assert.True(window.gameObject.activeSelf);
            Assert.Equal("Bring the resources to finish task 1.", window.WindowText.text);
            Assert.Same(icon, window.ObjectiveImage.sprite);
            // Each panel reads held | needed for one cost.
            Assert.Equal(new[] { "4 | 3", "1 | 2" }, window.CurrencyPanels.Take(2).Select(panel => panel.PanelText.text));
            // White where the player holds enough, red where they fall short.
            Assert.Equal(new[] { Color.white, Color.red }, window.CurrencyPanels.Take(2).Select(panel => panel.PanelText.color));
            Assert.False(window.CurrencyPanels[2].gameObject.activeSelf);
            Click(MapScene.AchieveButton);
            // With one Resource2 too few the achieve click takes nothing.
            Assert.Equal(4, profile.GetCurrency(CurrencyTypes.Resource1).Quantity);

            profile.AddCurrency(CurrencyTypes.Resource2, 1);
            Click(objective.ObjectiveButtonObject);
            Click(MapScene.AchieveButton);
            Assert.False(window.gameObject.activeSelf);
            Assert.True(objective.MainObject.activeSelf);
            Assert.False(objective.ObjectiveButtonObject.activeSelf);
            Profile saved = Engine.SavedProfile();
            Assert.True(saved.GetObjectiveWithId(1).Achieved);
            Assert.True(saved.GetObjectiveAvailableEventStateWithId(1).Achieved);
            // Achieving takes the costs: Resource1 goes from 4 to 1 and Resource2 from 2 to 0.
            Assert.Equal(new[] { 1, 0 }, new[] { CurrencyTypes.Resource1, CurrencyTypes.Resource2 }.Select(type => saved.GetCurrency(type).Quantity));

            // Objective 2 follows objective 1 from level 13.
            Assert.False(MapScene.Objectives[1].gameObject.activeSelf);
            // Raising the maximum to 13 meets objective 2's level; objective 1 is already
            // achieved.
            Progress(profile, 13, 12);
            Reopen();
            Assert.True(Playing(MapScene.Objectives[1].ObjectiveButtonObject, "Pulsate"));

            // Built with no art, the achieved objective queues its achieved event instead of the Appearance animation.
            objective = MapScene.Objectives[0];
            objective.MainObject.GetComponent<Image>().sprite = null;
            // Initialize runs again on the already achieved objective, now with its sprite
            // removed.
            objective.Initialize();
            Assert.Same(objective.ObjectiveAchievedEvent, objective.CurrentObjectiveEvent);
        }

        [Fact]
        public void ACostPanelScrollsToTheLastAvailableLevelOfTheWorldWithThatResource()
        {
            // Levels up to 35 are open and every open level has stars.
            Profile profile = Open(35, 36);
            Click(MapScene.WorldButtons[0]);
            Click(MapScene.Objectives[0].ObjectiveButtonObject);

            // Resource 1 drops in levels 13, 17, 30 and 39 (not open yet); resource 2 in 13, 20 and 35.
            Click(MapScene.Window.CurrencyPanels[0]);
            // Level 30 is in row (30 - 1) / 5 = 5 at y -500, so the content goes to 500.
            Assert.Equal(500f, MapContent().y);
            Click(MapScene.Window.CurrencyPanels[1]);
            // Level 35 is in row 6 at y -600, so the content goes to 600.
            Assert.Equal(600f, MapContent().y);

            // No level of the third world has resources: nothing to scroll to.
            Progress(profile, 100, 100);
            // The reopened map opens all worlds up to the third.
            Reopen();
            Click(MapScene.WorldButtons[2]);
            Click(MapScene.Objectives[0].ObjectiveButtonObject);
            Click(MapScene.Window.CurrencyPanels[0]);
            // The third world stays chosen even though no level is found.
            Assert.Equal(2, Game.Instance.LastChoosedWorld);
            Assert.Equal(MapController.Instance.ScrollPosition[2], MapContent());
        }

        [Fact]
        public void MapMoversMoveTheMarkerAndKeepTheLevelsSliderInStep()
        {
            Open(60, 53);
            ScrollPosition levelsScroll = MapController.Instance.ScrollPositionLevels;
            // Before a world is chosen the levels list sits at its top and the slider at 0.
            Assert.Equal(1f, levelsScroll.ScrollRect.verticalNormalizedPosition);
            Assert.Equal(0f, levelsScroll.Slider.value);

            // Level 53 is the 13th of the second world: third row of eight.
            Click(MapScene.WorldButtons[1]);
            Assert.Equal(0.5f, levelsScroll.ScrollRect.verticalNormalizedPosition, 5);
            // Slider and scroll position add up to 1: 0.5 leaves 0.5.
            Assert.Equal(0.5f, levelsScroll.Slider.value, 5);
            levelsScroll.Slider.value = 0.25f;
            // Moving the slider to 0.25 drives the scroll rect to 0.75 through the two-way wiring.
            Assert.Equal(0.75f, levelsScroll.ScrollRect.verticalNormalizedPosition, 5);

            MovingToObjectOnMap mover = MapScene.Mover;
            // Element 0 moves over its default half second.
            mover.MoveToFinish(0);
            Assert.True(mover.IsMove);
            // A full second is twice the move time, so the marker has arrived.
            EngineHost.StepSeconds(1f);
            Assert.False(mover.IsMove);
            Assert.Equal(new Vector3(300, 200, 0), mover.transform.localPosition);
            Assert.Equal(new Vector3(2, 2, 2), mover.transform.localScale);
            Assert.True(MapScene.MoverArrived.activeSelf);

            // Back to the start values, which are position zero and scale one; the start event
            // hides MoverArrived again.
            mover.MoveToLastStart();
            EngineHost.StepSeconds(1f);
            Assert.Equal(Vector3.zero, mover.transform.localPosition);
            Assert.Equal(Vector3.one, mover.transform.localScale);
            Assert.False(MapScene.MoverArrived.activeSelf);

            // Sent back before it arrives, the marker ends at the start.
            mover.MoveToFinish(0);
            // Half a second into the forward move, the marker is turned back before its arrival
            // shows.
            EngineHost.StepSeconds(0.5f);
            mover.MoveToStart(0);
            EngineHost.StepSeconds(1.5f);
            // The marker stops at its start and MoverArrived stays hidden.
            Assert.Equal((false, Vector3.zero, false), (mover.IsMove, mover.transform.localPosition, MapScene.MoverArrived.activeSelf));
        }
    }
}
