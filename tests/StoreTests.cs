/*
 * Drives the store window, the currency panel, flying currency and the trophy window and scene the
 * way a player would. It invokes button onClick events and steps frames, then checks both what the
 * UI shows and what the saved profile holds. StoreWindow.Build and TrophiesScene supply the
 * objects, and each test starts from Engine.Fresh.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Solitaire.Example.SceneBuilder;

namespace Solitaire.Tests
{
    public class StoreTests
    {
        static Profile Profile => ProfilesController.Instance.CurrentProfile;

        static void Click(string button) => StoreWindow.Buttons[button].onClick.Invoke();

        static void Buy(StoreItem item) => item.BuyButtonObject.GetComponent<Button>().onClick.Invoke();

        [Fact]
        public void StoreShowsItemStatesPagesAndBuysSkillUnlockAndWildCards()
        {
            Engine.Fresh();
            Engine.Boot("Tester");
            // Setup: 150 coins, maximum level 12, skills 1 and 2 emerged, item 2 already owned and
            // three wild cards collected.
            Profile.AddCurrency(CurrencyTypes.Coins, 150);
            Profile.MaximumAvailableLevel = 12;
            Profile.SetSkillEmergedStateWitId(1, true);
            Profile.SetSkillEmergedStateWitId(2, true);
            Profile.SetItemStateWithId(2, true);
            for (int i = 0; i < 3; i++)
            {
                Profile.AddWildCardToCollectedWildCards(new GameplayCardState());
            }
            StoreController store = StoreWindow.Build();
            store.EnableStoryWindow(true);
            EngineHost.Step();
            StoreItem unlock = store.Items[0], skill = store.Items[1], wild = store.Items[5];

            Assert.Equal("50", skill.PriceText.text);
            Assert.True(skill.BuyButtonObject.activeSelf);
            // Items[2] is id 2, already owned, so it shows Purchased instead of a buy button;
            // Items[3] opens at level 15, above the maximum of 12, so it shows that level and no
            // buy button.
            Assert.True(store.Items[2].PurchasedTextObject.activeSelf);
            Assert.False(store.Items[2].BuyButtonObject.activeSelf);
            Assert.True(store.Items[3].OpenInLevelText.gameObject.activeSelf);
            Assert.Equal("Opens at level 15", store.Items[3].OpenInLevelText.text);
            Assert.False(store.Items[3].BuyButtonObject.activeSelf);
            // Only the page in view has entered the Store View collider during the first step, so
            // Unlock has played Appear and the skill one page over has not.
            Assert.True(unlock.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("Appear"));
            Assert.False(skill.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("Appear"));

            // Next shifts the content by one 300 step, and the step after it lets the skill's
            // trigger fire; Previous moves it back without a step and leaves the previous button
            // not interactable on the first page.
            Click("Next");
            EngineHost.Step();
            Assert.Equal(new Vector3(-300, 0, 0), StoreWindow.Content.localPosition);
            Assert.True(skill.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("Appear"));
            Click("Previous");
            Assert.Equal(Vector3.zero, StoreWindow.Content.localPosition);
            Assert.False(store.PreviousPage.CurrentButton.interactable);

            Buy(unlock);
            Click("No");
            Assert.False(store.ConfirmWindowObject.activeSelf);
            Assert.Null(store.CurrentItem);
            Assert.Equal(150, Engine.SavedProfile().GetCurrency(CurrencyTypes.Coins).Quantity);

            // Coins trace 150, minus 100 for Unlock to 50, minus 50 for the skill to 0; the
            // 30-coin wild card then opens the no-currency window instead of the confirm window,
            // and adding 40 then buying again leaves 10.
            Buy(unlock);
            Assert.True(store.ConfirmWindowObject.activeSelf);
            Assert.Equal("Buy for 100 coins?", store.ConfirmWindowText.text);
            Click("Yes");
            Buy(skill);
            Click("Yes");
            Buy(wild);
            Assert.False(store.ConfirmWindowObject.activeSelf);
            Assert.True(store.NoCurrencyWindowObject.activeSelf);
            Click("Ok");
            Profile.AddCurrency(CurrencyTypes.Coins, 40);
            Buy(wild);
            Click("Yes");
            Profile saved = Engine.SavedProfile();
            Assert.Equal(10, saved.GetCurrency(CurrencyTypes.Coins).Quantity);
            Assert.True(saved.GetItemStateWithId(0).Achieved);
            Assert.True(saved.GetItemStateWithId(1).Achieved);
            // The bought skill is expected at count 2, and the bought wild card is appended as the
            // fourth collected card, flagged as wild.
            Assert.Equal(2, saved.GetCurrentSkillCountWithId(1));
            Assert.Equal(4, saved.CollectedWildCards.Count);
            Assert.True(saved.CollectedWildCards[3].IsWildCard);
            Assert.True(skill.PurchasedTextObject.activeSelf);
            Assert.False(wild.BuyButtonObject.GetComponent<Button>().interactable);
        }

        [Fact]
        public void CurrencyPanelShowsTheProfileAndMovingCurrencyFliesSoundsThenCallsBack()
        {
            Engine.Fresh();
            Engine.Boot("Tester");
            Profile.AddCurrency(CurrencyTypes.Coins, 120);
            // The later add of 5 shows as 125 after a single step, so the panel follows the live
            // profile.
            StoreWindow.Build().EnableStoryWindow(true);
            EngineHost.Steps(2);
            Assert.Equal("120", StoreWindow.CoinsPanel.PanelText.text);
            Profile.AddCurrency(CurrencyTypes.Coins, 5);
            EngineHost.Step();
            Assert.Equal("125", StoreWindow.CoinsPanel.PanelText.text);

            // Each currency type has its own movement sound, checked right after MoveTo starts the
            // flight.
            foreach ((CurrencyTypes type, AudioKey sound) in new[] { (CurrencyTypes.Coins, AudioKey.CoinMove), (CurrencyTypes.Resource3, AudioKey.ResourceMove) })
            {
                GameObject flyer = Object(type.ToString(), null, false);
                CurrencyMovingObject moving = Add<CurrencyMovingObject>(flyer, "mainSpriteRenderer", Add<SpriteRenderer>(flyer), "currentCurrency", new Currency(type, 3));
                moving.Initialize(null, "Gameplay", 2, Vector3.one, Vector2.one * 70);
                int arrived = 0;
                moving.MoveTo(new Vector3(100, 50, 0), 1, Vector3.one, Vector2.one * 40, () => arrived++);
                Assert.Equal(sound, AudioController.Instance.CurrentSound.Key);
                // At 0.6 s the flight is still running and the callback has not run; 1 s later it
                // has reached the target, its sprite has gone from 70 to 40, the callback has run
                // once and the object is inactive.
                EngineHost.StepSeconds(0.6f);
                Assert.True(moving.IsMove);
                Assert.Equal(0, arrived);
                EngineHost.StepSeconds(1f);
                Assert.Equal(1, arrived);
                Assert.Equal(new Vector3(100, 50, 0), flyer.transform.localPosition);
                Assert.Equal(Vector2.one * 40, moving.MainSpriteRenderer.size);
                Assert.False(flyer.activeSelf);
            }
        }

        [Fact]
        public void TrophyReachingItsTargetShowsOnceQueuesTheNextAndTheTrophiesSceneListsThem()
        {
            Engine.Fresh();
            Engine.Boot("Tester");
            TrophiesWindowsController windows = TrophiesScene.Windows();
            GameObject window = windows.TrophyWindow.gameObject;
            // TrophiesType3 is reached with one increase, while TrophiesType8 is still unreached
            // after 9, so only the first trophy's window opens.
            Profile.IncreaseTrophyQuanity(TrophiesTypes.TrophiesType3, 1);
            Profile.IncreaseTrophyQuanity(TrophiesTypes.TrophiesType8, 9);
            Assert.True(window.activeSelf);
            Assert.Equal(AudioKey.TrophyAchieved, AudioController.Instance.CurrentSound.Key);
            Assert.Equal("Long Chain", windows.TrophyWindow.Trophy.NameText.text);
            Assert.True(Engine.SavedProfile().GetTrophy(TrophiesTypes.TrophiesType3).Showed);
            Assert.False(Engine.SavedProfile().GetTrophy(TrophiesTypes.TrophiesType8).Achieved);

            // Reaching TrophiesType8 while the window is open queues it, and the shown trophy
            // stays TrophiesType3.
            Profile.IncreaseTrophyQuanity(TrophiesTypes.TrophiesType8, 1);
            Assert.Equal(TrophiesTypes.TrophiesType3, windows.TrophyWindow.Trophy.Type);
            TrophiesScene.CloseWindow.onClick.Invoke();
            Assert.True(windows.TrophyWindow.Animator.GetCurrentAnimatorStateInfo(0).IsName("Disable"));
            // EnableEvent is called directly through SendMessage once Disable has started; with a
            // trophy queued, it shows the next one and marks it shown.
            window.SendMessage("EnableEvent", 0);
            Assert.Equal("Combo Maker", windows.TrophyWindow.Trophy.NameText.text);
            Assert.True(Engine.SavedProfile().GetTrophy(TrophiesTypes.TrophiesType8).Showed);
            // Left alone for 5.1 s the window starts Disable by itself; with the queue empty, the
            // same event hides the window, and CheckAllTrophies does not reopen it for trophies
            // already shown.
            EngineHost.StepSeconds(5.1f);
            Assert.True(windows.TrophyWindow.Animator.GetCurrentAnimatorStateInfo(0).IsName("Disable"));
            window.SendMessage("EnableEvent", 0);
            Assert.False(window.activeSelf);
            Profile.CheckAllTrophies();
            Assert.False(window.activeSelf);

            EngineHost.AddSceneBuilder(Scenes.Trophies, TrophiesScene.Build);
            Engine.Load(Scenes.Trophies);
            // In the Trophies scene only the two reached trophies show their main image, the rest
            // their lock, and both texts come from Localizator keys built from the trophy type's
            // number.
            foreach (Trophy trophy in TrophiesScene.Trophies)
            {
                bool achieved = trophy.Type == TrophiesTypes.TrophiesType3 || trophy.Type == TrophiesTypes.TrophiesType8;
                Assert.Equal(achieved, trophy.MainImage.gameObject.activeSelf);
                Assert.Equal(!achieved, trophy.LockImageObject.activeSelf);
                Assert.Equal(Localizator.GetText("achievements_" + (int)trophy.Type + "_description"), trophy.DiscriptionText.text);
                Assert.Equal(Localizator.GetText("achievements_" + (int)trophy.Type + "_name"), trophy.NameText.text);
            }
            Assert.Equal(("Long Chain", "Collect 15 cards in a row"), (TrophiesScene.Trophies[2].NameText.text, TrophiesScene.Trophies[2].DiscriptionText.text));
            TrophiesScene.Back.onClick.Invoke();
            Engine.StepUntil(() => ScenesController.GetActiveSceneName() == Scenes.Title);
        }
    }
}
