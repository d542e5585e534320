/*
 * Covers Profile, ProfilesController, gameplay events, scene loading and moving objects through
 * calls the scene tests leave out. Each test boots a fresh engine with a profile named Tester and
 * changes state through the live current profile. Results are read back from that profile or from
 * Engine.SavedProfile(). Timed behaviour is driven by EngineHost stepping, so an assertion after a
 * step checks what that span of frames or seconds produced.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using static Solitaire.Example.SceneBuilder;

namespace Solitaire.Tests
{
    /// <summary>
    /// Rules, branches and error paths that the scene tests do not reach.
    /// </summary>
    public class RulesTests
    {
        static Profile Profile => ProfilesController.Instance.CurrentProfile;

        static void Boot()
        {
            Engine.Fresh();
            Engine.Boot("Tester");
        }

        static bool Achieved(TrophiesTypes type) => Engine.SavedProfile().GetTrophy(type).Achieved;

        [Fact]
        public void TrophiesForAllObjectivesAllItemsAndANewMinigameComeOnlyWhenComplete()
        {
            Boot();
            TrophiesScene.Windows();
            // Objectives 1 to 39 alone leave TrophiesType9 unreached; id 40 completes it.
            for (int id = 1; id < 40; id++)
            {
                Profile.SetObjectiveAchievedEventStateWithId(id, true);
            }
            Assert.False(Achieved(TrophiesTypes.TrophiesType9));
            Profile.SetObjectiveAchievedEventStateWithId(40, true);
            Assert.True(Achieved(TrophiesTypes.TrophiesType9));

            for (int id = 0; id < 4; id++)
            {
                Profile.SetItemStateWithId(id, true);
            }
            Assert.False(Achieved(TrophiesTypes.TrophiesType11));
            Profile.SetItemStateWithId(4, true);
            Assert.True(Achieved(TrophiesTypes.TrophiesType11));

            // Completing index 3 twice must record it once, so the saved list is expected to be
            // exactly { 3 }.
            Profile.SetCompliteStatusMiniGameWithIndex(3);
            Profile.SetCompliteStatusMiniGameWithIndex(3);
            Assert.Equal(new[] { 3 }, Engine.SavedProfile().MiniGamesComplite);
            Assert.True(Achieved(TrophiesTypes.TrophiesType2));
        }

        [Fact]
        public void LevelsStopOnePastTheLastAndABalanceNeverGoesBelowZero()
        {
            Boot();
            // Starting at level 200 with 199 star entries, two IncreaseLevel calls are expected to
            // stop current and maximum level at 201, with the star list also at 201 entries.
            Profile.MaximumAvailableLevel = Profile.CurrentLevel = 200;
            Profile.StarsInLevels.AddRange(Enumerable.Repeat(3, 199));
            Profile.IncreaseLevel();
            Profile.IncreaseLevel();
            Profile saved = Engine.SavedProfile();
            Assert.Equal((201, 201, 201), (saved.CurrentLevel, saved.MaximumAvailableLevel, saved.StarsInLevels.Count));
            // Setting 0 reads back as 1, so the level setter keeps values at or above 1.
            Profile.CurrentLevel = 0;
            Assert.Equal(1, Profile.CurrentLevel);

            // Coins go 30 then minus 50, and the expected quantity is 0, not -20; the cast type 2
            // keeps its 4 as the third entry, and the untouched second entry stays 0.
            Profile.AddCurrency(new Currency(CurrencyTypes.Coins, 30));
            Profile.AddCurrency((CurrencyTypes)2, 4);
            Profile.RemoveCurrency(new Currency(CurrencyTypes.Coins, 50));
            Assert.Equal(new[] { 0, 0, 4 }, Engine.SavedProfile().Currencies.Take(3).Select(c => c.Quantity));
        }

        [Fact]
        public void TheZeroStarSearchStaysInsideTheWorldAndTheStarList()
        {
            Boot();
            Profile.StarsInLevels.Clear();
            Profile.StarsInLevels.AddRange(Enumerable.Range(0, 50).Select(i => i == 10 || i == 45 ? 0 : 3));
            ProfilesController controller = ProfilesController.Instance;

            // No world before the first; world 2 starts past the list's end.
            Assert.Equal(new[] { -1, 10, 45, -1 }, new[] { -1, 0, 1, 2 }.Select(controller.CheckingLevelsWithZeroStars));
            // Giving index 45 a star leaves world 1 with no zero-star level, so the search reports
            // -1 instead of falling back to index 10 in world 0.
            Profile.StarsInLevels[45] = 1;
            Assert.Equal(-1, controller.CheckingLevelsWithZeroStars(1));
        }

        [Fact]
        public void AParameterBindsAMethodAsItsDelegateKindWhichARepeatableEventOfThatKindFiresEachTime()
        {
            Boot();
            AudioController audio = AudioController.Instance;
            AudioSource music = audio.CurrentTrack.Source;
            foreach (DelegatesTypes kind in Enum.GetValues(typeof(DelegatesTypes)))
            {
                Parameter pause = new Parameter { TargetObject = audio.gameObject, ComponentName = "AudioController", ParameterName = "PauseTrack", IsMethod = true, DelegateType = kind };
                // IsMethod makes GetParameter return PauseTrack bound as a delegate whose type is
                // expected to be Solitaire.<kind>Delegate, for example Solitaire.VoidDelegate for
                // Void.
                object action = pause.GetParameter();
                Assert.Equal("Solitaire." + kind + "Delegate", action.GetType().FullName);

                GameplayEvent gameplayEvent = new GameplayEvent { Name = "Pause", IsRepeatable = true };
                Set(gameplayEvent, "delegateEventType", kind);
                gameplayEvent.Initialize();
                gameplayEvent.AddEvent(action);
                // Invoking with a kind other than the event's own must do nothing: Object is used
                // when the event is Void, Void otherwise, and the music keeps playing.
                gameplayEvent.Invoke(kind == DelegatesTypes.Void ? DelegatesTypes.Object : DelegatesTypes.Void);
                Assert.True(music.isPlaying);
                // Two rounds show that a repeatable event fires every time; ResumeTrack between
                // them restarts the music so each pause can be seen.
                for (int i = 0; i < 2; i++)
                {
                    gameplayEvent.Invoke();
                    Assert.False(music.isPlaying);
                    audio.ResumeTrack();
                }
            }
        }

        [Fact]
        public void AOneShotGameplayEventFiresOnceAndRunsActionsAddedAfterItAtOnce()
        {
            Boot();
            TrophiesScene.Windows();
            EngineHost.AddSceneBuilder(Scenes.Gameplay, StoryScene.Gameplay);
            Engine.Load(Scenes.Gameplay);
            GameplayController controller = GameplayController.Instance;
            int early = 0, removed = 0, late = 0;
            VoidDelegate remove = () => removed++;
            // Actions go in as a list holding the event name and a delegate, the same shape a
            // tutorial step's parameters produce; adding one before the event fires does not run
            // it.
            controller.AddActionToGameplayEvent(new List<object> { "Card Collected", (VoidDelegate)(() => early++) });
            controller.AddActionToGameplayEvent(new List<object> { "Card Collected", remove });
            controller.RemoveActionFromGameplayEvent(new List<object> { "Card Collected", remove });
            Assert.Equal(0, early);

            controller.InvokeGameplayEvent("Card Collected");
            controller.InvokeGameplayEvent("Card Collected");
            // The event has already fired, so late runs at once when added; the second and third
            // invokes run nothing, giving (1, 0, 1).
            controller.AddActionToGameplayEvent(new List<object> { "Card Collected", (VoidDelegate)(() => late++) });
            controller.InvokeGameplayEvent("Card Collected");
            Assert.Equal((1, 0, 1), (early, removed, late));
        }

        [Fact]
        public void ASecondLoadWhileLoadingIsIgnored()
        {
            Boot();
            int activated = 0;
            EngineHost.Wire(ScenesController.LoadingScreen.AnimationEvent, () => activated++);
            ScenesController.LoadSceneAsync(Scenes.Map);
            ScenesController.LoadSceneAsync(Scenes.Trophies);
            Engine.StepUntil(() => !ScenesController.LoadingScreen.Loading);
            // One more second after loading ends lets the loading screen's animation event run,
            // which the counter expects exactly once.
            EngineHost.StepSeconds(1f);

            Assert.Equal(Scenes.Map, ScenesController.GetActiveSceneName());
            Assert.Equal(Scenes.Title, ScenesController.LastActiveScene);
            Assert.Equal(1, activated);
        }

        [Fact]
        public void AMoverStartsOverFromItsStartAndARestartedCurrencyFlightKeepsOnlyTheNewCallback()
        {
            Boot();
            GameObject mover = Object("End Combo", null, false);
            MovingObject moving = Add<MovingObject>(mover, "mainSpriteRenderer", Add<SpriteRenderer>(mover), "defaultStartPosition", new Vector3(0, 300, 0),
                "defaultFinishPosition", new Vector3(300, 300, 0), "defaultTime", 0.5f, "defaultFinishScale", Vector3.one * 2);
            int finished = 0;
            EngineHost.Wire(moving.DefaultFinishMoveEvent, () => finished++);
            // Where its last flight left it.
            mover.transform.localPosition = moving.DefaultFinishPosition;
            mover.SetActive(true);
            moving.MoveTo(true);
            EngineHost.StepSeconds(0.3f);
            // Started over mid-flight, only the new move runs on.
            moving.MoveTo(true);
            Assert.Equal(moving.DefaultStartPosition, mover.transform.localPosition);
            // 0.5 s into the restarted flight the mover is still moving and the finish event has
            // not fired.
            EngineHost.StepSeconds(0.5f);
            Assert.True(moving.IsMove);
            Assert.Equal(0, finished);
            // By 0.8 s after the restart it has arrived, reached scale 2 and deactivated itself,
            // and the finish event has fired once; the abandoned first flight adds no second call.
            EngineHost.StepSeconds(0.3f);
            Assert.Equal((1, false), (finished, mover.activeSelf));
            Assert.Equal((moving.DefaultFinishPosition, Vector3.one * 2), (mover.transform.localPosition, mover.transform.localScale));

            GameObject flyer = Object("Coin", null, false);
            CurrencyMovingObject coin = Add<CurrencyMovingObject>(flyer, "mainSpriteRenderer", Add<SpriteRenderer>(flyer), "currentCurrency", new Currency(CurrencyTypes.Coins, 5));
            coin.Initialize(null, "Gameplay", 2, Vector3.one, Vector2.one * 70);
            int first = 0, second = 0;
            coin.MoveTo(new Vector3(100, 0, 0), 1, Vector3.one, Vector2.one * 40, () => first++);
            EngineHost.StepSeconds(0.65f);
            // Restarted 0.65 s into a flight towards (100, 0, 0); after 1.5 s more only second has
            // run and the coin sits at the new target.
            coin.MoveTo(new Vector3(0, 100, 0), 1, Vector3.one, Vector2.one * 40, () => second++);
            EngineHost.StepSeconds(1.5f);
            Assert.Equal((0, 1), (first, second));
            Assert.Equal(new Vector3(0, 100, 0), flyer.transform.localPosition);
        }
    }
}
