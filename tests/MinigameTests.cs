/*
 * xUnit tests that drive the scenes from MinigameScene through EngineHost's simulated frames,
 * time, mouse and keys. Start boots a fresh engine with the title and minigame builders
 * registered, so every load rebuilds those scenes and refreshes MinigameScene's statics. Tests
 * click buttons from the Buttons map, send Unity mouse callbacks with SendMessage, and advance
 * time by frames or seconds before asserting. Assertions read both the live profile and
 * Engine.SavedProfile(), so they check what reached storage as well as what is in memory.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;
using static Solitaire.Tests.MinigameScene;

namespace Solitaire.Tests
{
    public class MinigameTests
    {
        /// <summary>
        /// The in-memory profile. Comparing it with Engine.SavedProfile() separates live changes
        /// from saved ones.
        /// </summary>
        static Profile Profile => ProfilesController.Instance.CurrentProfile;

        /// <summary>Boots with a profile, the trophy pop-up and the title and minigame scenes' builders.</summary>
        static void Start()
        {
            Engine.Fresh();
            // Registered before Boot, so any later load of Title or Minigame runs BuildTitle or
            // Build again.
            EngineHost.AddSceneBuilder(Scenes.Title, BuildTitle);
            EngineHost.AddSceneBuilder(Scenes.Minigame, Build);
            Engine.Boot("Tester");
            // Builds the trophy pop-up after boot. The win test expects a trophy to be achieved.
            TrophiesScene.Windows();
        }

        static void StartMinigame(int background)
        {
            Start();
            // Set before the load so the new controller uses this background. A value of 2 selects
            // Sprites[1] and Position(2, i).
            Game.Instance.CurrentBackSelect = background;
            Engine.Load(Scenes.Minigame);
        }

        /// <summary>
        /// Invokes onClick directly, with no pointer event or raycast involved.
        /// </summary>
        static void Click(string button) => Buttons[button].onClick.Invoke();

        /// <summary>
        /// Sends Unity's OnMouseDown callback straight to the trigger. Side 0 is the left picture
        /// and 1 the right.
        /// </summary>
        static void ClickLabel(int side, int i) => (side == 0 ? MinigameController.Instance.LeftLabelTriggers : MinigameController.Instance.RightLabelTriggers)[i].SendMessage("OnMouseDown");

        static void Drop(PuzzlePart part, Vector3 mouse)
        {
            // The mouse moves and a frame runs before the release, so the part follows to the drop
            // point before OnMouseUp judges where it landed.
            EngineHost.MousePosition = mouse;
            EngineHost.Step();
            EngineHost.ReleaseMouse(0);
            part.SendMessage("OnMouseUp");
        }

        static void Press(KeyCode key)
        {
            // The key is held for exactly one frame between press and release.
            EngineHost.PressKey(key);
            EngineHost.Step();
            EngineHost.ReleaseKey(key);
        }

        [Fact]
        public void MinigameButtonOpensFromItsLevelAndLoadsTheMinigame()
        {
            Start();
            // At level 20, minigame 2 stays locked, and clicking it leaves the title showing after
            // 100 frames with no background chosen.
            Profile.MaximumAvailableLevel = 20;
            Click("Extras");
            Click("Minigames");
            EngineHost.Step();
            Assert.Equal(new[] { false, true, true }, MinigameButtons.Select(b => b.LockImageObject.activeSelf));
            Click("Minigame 2");
            EngineHost.Steps(100);
            Assert.Equal(Scenes.Title, ScenesController.GetActiveSceneName());
            Assert.Equal(0, Game.Instance.CurrentBackSelect);

            Profile.MaximumAvailableLevel = 21;
            // BuildTitle replaces Title on every rebuild, so a changed reference means the
            // reloaded title exists.
            TitleController title = Title;
            ScenesController.LoadSceneAsync(Scenes.Title);
            Engine.StepUntil(() => Title != title);
            EngineHost.Step();
            Click("Extras");
            Click("Minigames");
            EngineHost.Step();
            // Raising the level to 21 unlocks button 2, and clicking it now loads background 2.
            Assert.Equal(new[] { false, false, true }, MinigameButtons.Select(b => b.LockImageObject.activeSelf));
            Click("Minigame 2");
            Engine.StepUntil(() => ScenesController.GetActiveSceneName() == Scenes.Minigame);
            Assert.Equal(2, Game.Instance.CurrentBackSelect);
        }

        [Fact]
        public void SpottingEveryDifferenceCompletesTheMinigame()
        {
            StartMinigame(2);
            MinigameController controller = MinigameController.Instance;
            for (int i = 0; i < Triggers; i++)
            {
                foreach (var trigger in new[] { controller.LeftLabelTriggers[i], controller.RightLabelTriggers[i] })
                {
                    // Both pictures' triggers must carry background 2's values. Rotation z is 10 i
                    // + 2 degrees, compared to three decimal places.
                    Assert.Equal(Position(2, i), trigger.anchoredPosition);
                    Assert.Equal(Size(2, i), trigger.sizeDelta);
                    Assert.Equal(Size(2, i), trigger.GetComponent<BoxCollider2D>().size);
                    Assert.Equal(10 * i + 2, trigger.localRotation.eulerAngles.z, 3);
                }
                Assert.Equal(Position(2, i) + new Vector2(5, 5), controller.RightLabelImages[i].rectTransform.anchoredPosition);
            }
            Assert.Same(Sprites[1], controller.LeftMarginImagesSource.sprite);
            Assert.Equal("0/3", controller.CounterNumberOfDiffFound.text);

            // Finding a difference on the right side fills the labels on both sides.
            ClickLabel(1, 1);
            Assert.Equal("1/3", controller.CounterNumberOfDiffFound.text);
            Engine.StepUntil(() => !controller.IsLabelAnime);
            Assert.Equal((1f, 1f), (controller.LeftLabelImages[1].fillAmount, controller.RightLabelImages[1].fillAmount));
            // A repeat click on a found difference, and a click while the pause window is open,
            // both leave the counter at 1/3.
            ClickLabel(0, 1);
            Click("Pause");
            ClickLabel(0, 0);
            Assert.Equal("1/3", controller.CounterNumberOfDiffFound.text);
            Click("Close Pause");

            ClickLabel(0, 0);
            // Each find is left to finish its label animation before the next click.
            Engine.StepUntil(() => !controller.IsLabelAnime);
            ClickLabel(1, 2);
            Engine.StepUntil(() => controller.FanfarObject.activeSelf);
            Assert.Equal("3/3", controller.CounterNumberOfDiffFound.text);
            Assert.True(AudioController.Instance.Sounds.First(s => s.Key == AudioKey.LevelComplete).Source.isPlaying);
            // The saved list records the background number, 2, as completed.
            Assert.Equal(new[] { 2 }, Engine.SavedProfile().MiniGamesComplite);
            Assert.True(Engine.SavedProfile().GetTrophy(TrophiesTypes.TrophiesType2).Achieved);
            Assert.True(WinText.activeSelf);
            // Win Text shows at once, while Continue waits until between 0.9 and 1.1 seconds
            // later.
            Assert.False(ContinueButton.activeSelf);
            EngineHost.StepSeconds(0.9f);
            Assert.False(ContinueButton.activeSelf);
            EngineHost.StepSeconds(0.2f);
            Assert.True(ContinueButton.activeSelf);
        }

        [Fact]
        public void HintPointsAtTheFirstLabelLeftAndReopensAfterItsWait()
        {
            StartMinigame(1);
            MinigameController controller = MinigameController.Instance;
            ClickLabel(0, 0);
            Engine.StepUntil(() => !controller.IsLabelAnime);

            Click("Hint");
            // With difference 0 found, the hint targets difference 1. Position(1, 1) is (110,
            // -20), plus (5, 5) gives (115, -15), where both the moving effect and the stars must
            // end.
            Vector3 target = Position(1, 1) + new Vector2(5, 5);
            Assert.Equal(target, controller.MovingHintEffect.DefaultFinishPosition);
            Assert.Equal((Vector2)target, controller.StarsExplosion.anchoredPosition);
            Assert.True(controller.MovingHintEffect.gameObject.activeSelf);
            Assert.True(controller.HintButtonDisable.activeSelf);
            // "3" is the controller's timeAwaitedInSec.
            Assert.Equal("3", controller.TimeRemainingText.text);
            // The disable cover is still up at 3.8 seconds and gone by 4.2.
            EngineHost.StepSeconds(3.8f);
            Assert.True(controller.HintButtonDisable.activeSelf);
            EngineHost.StepSeconds(0.4f);
            Assert.False(controller.HintButtonDisable.activeSelf);
            // Once the hint is available again, the button's colour changes within five frames.
            Color color = controller.HintButtonImage.color;
            EngineHost.Steps(5);
            Assert.NotEqual(color, controller.HintButtonImage.color);
        }

        [Fact]
        public void MinigameWindowsSaveSettingsRestartAndLeaveForExtras()
        {
            StartMinigame(1);
            MinigameController controller = MinigameController.Instance;
            Click("Rules");
            Assert.True(controller.RulesWindowObject.activeSelf);
            Click("Close Rules");
            Assert.False(controller.RulesWindowObject.activeSelf);

            Click("Pause");
            Assert.True(controller.PauseWindowObject.activeSelf);
            Assert.True(Game.Instance.AnyWindowActive);
            // The default shirt 1 is marked by border index 0. Selecting shirt 3 moves the mark to
            // index 2.
            Assert.True(controller.ShirtsBorderObjects[0].activeSelf);
            Click("Shirt 3");
            Click("Suit 2");
            controller.MusicSlider.value = 0.25f;
            controller.SoundSlider.value = 0.75f;
            // The toggles are flipped through OnPointerClick so their onValueChanged listeners run
            // as for a real click.
            controller.FullscreenToggle.OnPointerClick(new PointerEventData(null));
            controller.CursorToggle.OnPointerClick(new PointerEventData(null));
            Assert.Equal(new[] { false, false, true }, controller.ShirtsBorderObjects.Select(o => o.activeSelf));
            Assert.True(Screen.fullScreen);
            Assert.Equal(CursorMode.Auto, EngineHost.CursorMode);
            // Every change is already saved while the pause window is still open.
            Profile saved = Engine.SavedProfile();
            Assert.Equal((3, 2, 0.25f, 0.75f, true, false), (saved.SelectedShirtIndex, saved.SelectedSuitIndex, saved.MusicVolumeValue, saved.SoundVolumeValue, saved.IsFullScreenEnable, saved.IsCursorEnable));
            Click("Close Pause");
            Assert.False(controller.PauseWindowObject.activeSelf);
            Assert.False(Game.Instance.AnyWindowActive);

            Click("Pause");
            Click("Restart");
            // Restart reloads the scene, and a different controller instance shows the reload
            // happened.
            Engine.StepUntil(() => MinigameController.Instance != controller);

            Click("Pause");
            Click("Extras");
            Engine.StepUntil(() => ScenesController.GetActiveSceneName() == Scenes.Title);
            // Extras from pause lands on the title with only the extras window open.
            Assert.True(Title.ExtraWindowObject.activeSelf);
            Assert.False(Title.MinigamesWindowObject.activeSelf);

            Engine.Load(Scenes.Minigame);
            Click("Pause");
            Click("Minigames");
            Engine.StepUntil(() => ScenesController.GetActiveSceneName() == Scenes.Title);
            Assert.True(Title.ExtraWindowObject.activeSelf);
            Assert.True(Title.MinigamesWindowObject.activeSelf);
            // Minigames opens both windows, and the request flags are cleared once the title has
            // used them.
            Assert.False(Game.Instance.OpenMinigamesSelect || Game.Instance.OpenExtrasSelect);
        }

        [Fact]
        public void PuzzlePartFollowsTheMouseAndSnapsNearItsPlace()
        {
            Start();
            // Loading Minigame now runs Puzzle, which fills Parts.
            EngineHost.AddSceneBuilder(Scenes.Minigame, Puzzle);
            Engine.Load(Scenes.Minigame);
            PuzzlePart near = Parts[0], far = Parts[1];

            // Pressed 5 left of and 10 below near's home (100, 50), so the part keeps that offset:
            // a mouse at (300, 200) puts it at (305, 210).
            EngineHost.MousePosition = new Vector3(95, 40, 0);
            EngineHost.PressMouse(0);
            near.SendMessage("OnMouseDown");
            Assert.True(near.LightGameObject.activeSelf);
            EngineHost.MousePosition = new Vector3(300, 200, 0);
            EngineHost.Step();
            Assert.Equal(new Vector3(305, 210, 0), near.transform.position);
            Drop(near, new Vector3(105, 26, 0));
            Assert.True(near.IsReady);
            Assert.Equal(new Vector3(100, 50, 0), near.transform.localPosition);
            // A disabled collider gets no more mouse events.
            Assert.False(near.GetComponent<PolygonCollider2D>().enabled);

            // far is grabbed exactly at its home, so it has no offset. Dropped 16 to the right, it
            // stays at (-84, -50), unsnapped, with its collider still on.
            EngineHost.MousePosition = new Vector3(-100, -50, 0);
            EngineHost.PressMouse(0);
            far.SendMessage("OnMouseDown");
            Drop(far, new Vector3(-84, -50, 0));
            EngineHost.Step();
            Assert.False(far.IsReady || !far.GetComponent<PolygonCollider2D>().enabled);
            Assert.Equal(new Vector3(-84, -50, 0), far.transform.localPosition);

            // A move started while another runs is the one that ends.
            far.MoveForTime(new Vector3(200, 0, 0), 2f);
            EngineHost.StepSeconds(0.5f);
            far.MoveForTime(new Vector3(0, 100, 0), 0.5f);
            // By now 2.5 seconds have passed, beyond the first move's 2 seconds. Had that move
            // kept running, the part would have ended at (200, 0, 0).
            EngineHost.StepSeconds(2f);
            Assert.Equal((new Vector3(0, 100, 0), true), (far.transform.localPosition, far.IsAvailable));
        }

        [Fact]
        public void CheatsNeedTheirFileThenKeysOpenWindowsAddCurrencyTrophiesLevelsAndLabels()
        {
            Start();
            // Points DataPath at a new Data folder under the persistent path. The cheats file is
            // looked for here, and the next test shows the folder above also works.
            EngineHost.DataPath = Directory.CreateDirectory(EngineHost.PersistentDataPath + "/Data").FullName;
            Cheats cheats = MinigameScene.Cheats();
            EngineHost.Step();
            // Uses == rather than Assert.Null because Unity reports a destroyed object as null
            // only through its overloaded operator.
            Assert.True(cheats == null);
            File.WriteAllText(EngineHost.DataPath + "/Cheats", "");
            // With an empty Cheats file present, this second object stays. Its windows are reached
            // through CheatWindows, which this call replaced.
            MinigameScene.Cheats();

            Press(KeyCode.KeypadPlus);
            // KeypadPlus saves 100000 of every currency, and KeypadPeriod saves every trophy as
            // achieved.
            Assert.All(Engine.SavedProfile().Currencies, c => Assert.Equal(100000, c.Quantity));
            Press(KeyCode.KeypadPeriod);
            Assert.All(Engine.SavedProfile().TrophiesData, t => Assert.True(t.Achieved));

            Engine.Load(Scenes.Map);
            Press(KeyCode.F1);
            Assert.Equal(new[] { true, false, false }, CheatWindows.Select(w => w.activeSelf));
            Press(KeyCode.Keypad1);
            // Keypad1 opens one more level, taking the maximum from 1 to 2.
            Assert.Equal(2, Profile.MaximumAvailableLevel);
            Press(KeyCode.Keypad5);
            Assert.Equal(5, Profile.MaximumAvailableLevel);
            // Keypad5 opens three more levels, 2 to 5, giving three stars to levels 1–4 and none
            // to level 5.
            Assert.Equal(new[] { 3, 3, 3, 3, 0 }, Profile.StarsInLevels);
            Press(KeyCode.Keypad0);
            // Keypad0 opens all 200 levels, makes 200 current and gives three stars to the first
            // 199, without leaving the map.
            Assert.Equal(200, Engine.SavedProfile().MaximumAvailableLevel);
            Assert.Equal(200, Profile.CurrentLevel);
            Assert.All(Profile.StarsInLevels.Take(199), s => Assert.Equal(3, s));
            EngineHost.Step();
            Assert.Equal(Scenes.Map, ScenesController.GetActiveSceneName());

            Game.Instance.CurrentBackSelect = 1;
            Engine.Load(Scenes.Minigame);
            Press(KeyCode.F1);
            Assert.Equal(new[] { false, false, true }, CheatWindows.Select(w => w.activeSelf));
            // In the minigame, Keypad0 finds every difference, filling every label and reaching
            // the fanfare.
            Press(KeyCode.Keypad0);
            Engine.StepUntil(() => MinigameController.Instance.FanfarObject.activeSelf);
            Assert.All(MinigameController.Instance.LeftLabelImages, l => Assert.Equal(1f, l.fillAmount));
            Assert.Equal("3/3", MinigameController.Instance.CounterNumberOfDiffFound.text);
            // A second F1 closes the open window, leaving none shown.
            Press(KeyCode.F1);
            Assert.All(CheatWindows, w => Assert.False(w.activeSelf));
        }

        [Fact]
        public void CheatsWithTheirFileAboveTheDataFinishTheGameplayLevelAndBuyAJoker()
        {
            GameplayController gc = GameplayScene.Start(1);
            TrophiesScene.Windows();
            EngineHost.DataPath = Directory.CreateDirectory(EngineHost.PersistentDataPath + "/Data").FullName;
            // The file is written one folder above DataPath.
            File.WriteAllText(EngineHost.PersistentDataPath + "/Cheats", "");
            MinigameScene.Cheats();
            Press(KeyCode.F1);
            Assert.True(CheatWindows[1].activeSelf);
            Press(KeyCode.KeypadPlus);
            // Keypad7 buys the joker for 50 coins, adding one wild card to the saved profile and
            // one card to the wild deck.
            Press(KeyCode.Keypad7);
            Assert.Single(Engine.SavedProfile().CollectedWildCards);
            Assert.Equal(100000 - 50, Engine.SavedProfile().GetCurrency(CurrencyTypes.Coins).Quantity);
            Assert.Single(gc.CardsInWildDeck);
            // In gameplay, Keypad1 finishes level 1, which opens level 2.
            Press(KeyCode.Keypad1);
            Engine.StepUntil(() => gc.FinishWindowObject.activeSelf);
            Assert.Equal(2, Engine.SavedProfile().MaximumAvailableLevel);
        }

        [Fact]
        public void WorkshopLogsLevelsWithoutTempEffectsAndWithResources()
        {
            Start();
            TextWriter console = Console.Out;
            StringWriter log = new StringWriter();
            // Captures everything the workshop prints during its first frame. The finally restores
            // the previous writer even if that frame throws.
            Console.SetOut(log);
            try
            {
                new GameObject("Workshop").AddComponent<WorkshopController>();
                EngineHost.Step();
            }
            finally
            {
                Console.SetOut(console);
            }
            // Trim also strips the '\r' of CRLF line endings, so the exact matches below work.
            string[] lines = log.ToString().Split('\n', StringSplitOptions.RemoveEmptyEntries).Select(l => l.Trim()).ToArray();
            // xUnit's Subset requires the second set to lie inside the first, so all four lines
            // must appear in the log.
            Assert.Subset(lines.ToHashSet(), new[] { "Level 1 haven't temp effects", "Level 199 haven't temp effects", "Level 13 have resources", "Level 191 have resources" }.ToHashSet());
            Assert.DoesNotContain("Level 200 haven't temp effects", lines);
            Assert.DoesNotContain("Level 1 have resources", lines);
            // Counts every line ending in "temp effects", whatever words come before it.
            Assert.Equal(163, lines.Count(l => l.EndsWith("temp effects")));
            Assert.Equal(45, lines.Count(l => l.EndsWith("have resources")));
        }
    }
}
