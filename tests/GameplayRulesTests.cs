/*
 * Plays levels in the scene GameplayScene builds and drives them as a player would: cards and
 * skills through OnMouseDown, HUD buttons through onClick, keys and mouse through EngineHost, with
 * time moved on by stepping. Play opens a range of levels around GameplayScene.Start; Chain and
 * direct Value assignments fix card values so only the intended moves exist. Values and Snapshot
 * flatten card lists into strings for before/after comparison. Results are checked on the live
 * controller, on the current profile and, where saving matters, on the profile read back through
 * Engine.SavedProfile.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using static Solitaire.Tests.GameplayScene;

namespace Solitaire.Tests
{
    /// <summary>
    /// Gameplay rules: skills, undo, temporary effects, finishing a level, and the finish and pause windows.
    /// </summary>
    public class GameplayRulesTests
    {
        [Fact]
        public void SkillsRunTheirActionsSpendChargesAndCoolDownPerCardTaken()
        {
            // Level 3 with ten levels open; setup unlocks every skill and owns item 1, which the
            // charge counts further down depend on.
            GameplayController gc = Play(3, 10, p => { p.SkillsEmerged.ForEach(s => s.Achieved = true); p.GetItemStateWithId(1).Achieved = true; });
            Profile p = ProfilesController.Instance.CurrentProfile;
            // The assertions after skill 4 show level 3 deals its blocked card first on the field.
            GameplayCard blocked = gc.CardsOnThePlayingField[0];
            int coins = gc.Currencies[0].Quantity;

            // Skill 4 unlocks the blocked card and removes three random cards, 5 coins each.
            Use(4);
            Assert.Null(blocked.Effect);
            Assert.False(gc.Effects.ContainsKey(CardEffects.Block));
            // Three removed from the six dealt leaves three.
            Assert.Equal(3, gc.CardsOnThePlayingField.Count);
            // 3 removed cards × 5 coins = 15.
            Assert.Equal(coins + 15, gc.Currencies[0].Quantity);
            gc.UnlockAllBlockedCards(); // no blocked card left: nothing to do
            // 3 is the baseCooldownTime every skill gets in the scene build; the profile keeps the
            // same value.
            Assert.Equal(3, Skill(4).CurrentCooldownTime);
            Assert.Equal(3, p.GetCurrentSkillCooldonwTimeWithId(4));

            // The shuffle deals the same cards to other places.
            string values = Values(gc), placed = Values(gc, false);
            // Values sorts its entries, so equal strings mean the same suits and values; the
            // unsorted form keeps field-then-deck order, so a change there means cards moved.
            Use(1);
            // The shuffle plays behind the UI blocker; the rest of the test waits for it to go
            // off.
            Engine.StepUntil(() => !gc.UIBlockerObject.activeSelf);
            Assert.Equal(values, Values(gc));
            Assert.NotEqual(placed, Values(gc, false));
            Assert.True(p.GetTrophy(TrophiesTypes.TrophiesType5).Achieved);

            // Keypad 9 brings the running cooldowns (skills 1 and 4) down to 1. Skill 3 turns the pile's King next to the field's Fives.
            EngineHost.PressKey(KeyCode.Keypad9);
            EngineHost.Step();
            // Every field card becomes a Five and the pile's top card a King, so skill 3's result
            // can be told apart.
            gc.CardsOnThePlayingField.ForEach(c => c.Value = CardValues.Five);
            gc.CardsInCollection.Last().Value = gc.CurrentCardValue = CardValues.King;
            Use(3);
            // Either neighbour of Five is allowed; the pile's top card and CurrentCardValue must
            // then agree.
            Assert.Contains(gc.CurrentCardValue, new[] { CardValues.Four, CardValues.Six });
            Assert.Equal(gc.CardsInCollection.Last().Value, gc.CurrentCardValue);
            // Taking one card counts down each running cooldown by one: skills 1 and 4 go from 1
            // to 0, skill 3 from 3 to 2, skill 2 never ran.
            GameplayCard next = gc.CardsOnThePlayingField.First(c => c.IsActive && gc.CanBeCollected(c));
            Click(next);
            Assert.Contains(next, gc.CardsInCollection);
            Assert.Equal(new[] { 0, 0, 2, 0 }, gc.Skills.Select(s => s.CurrentCooldownTime));
            // The owned item 1 refills two charges; skill 4 gets one.
            Assert.Equal(new[] { 2, 1, 0, 1 }, p.CurrentSkillsCount);
            // With item 1 owned, skill 1 plays its "Using With Extra" state and spends a charge (2
            // to 1) without starting a cooldown.
            Use(1);
            Assert.True(Skill(1).Animator.GetCurrentAnimatorStateInfo(0).IsName("Using With Extra"));
            Assert.Equal(1, p.GetCurrentSkillCountWithId(1));
            Assert.Equal(0, Skill(1).CurrentCooldownTime);
            Engine.StepUntil(() => !gc.UIBlockerObject.activeSelf);

            // A right click leaves destroy mode and gives the charge back.
            Use(2);
            Assert.True(gc.DestroyEffectAvailable);
            // Button 1 is the right button; the step between press and release lets the controller
            // see it held.
            EngineHost.PressMouse(1);
            EngineHost.Step();
            EngineHost.ReleaseMouse(1);
            Assert.False(gc.DestroyEffectAvailable);
            Assert.Equal(1, p.GetCurrentSkillCountWithId(2));
            Assert.Equal(0, Skill(2).CurrentCooldownTime);

            // This time a field card is clicked in destroy mode: it is destroyed, pays 5 coins and
            // does not count toward the combo.
            Use(2);
            coins = gc.Currencies[0].Quantity;
            int combo = gc.ComboCollected;
            GameplayCard target = gc.CardsOnThePlayingField.First(c => c.IsActive);
            Click(target);
            EngineHost.Steps(3);
            // Unity's == reports a destroyed object as null, which is how the removal is checked.
            Assert.True(target == null);
            Assert.DoesNotContain(target, gc.CardsOnThePlayingField);
            Assert.Equal(coins + 5, gc.Currencies[0].Quantity);
            Assert.Equal(combo, gc.ComboCollected);
            Assert.False(gc.DestroyEffectAvailable);
        }

        [Fact]
        public void RemovingMoreCardsThanTheFieldHoldsDestroysEveryNonWildCard()
        {
            GameplayController gc = Start(2);
            List<GameplayCard> cards = gc.CardsOnThePlayingField.Where(c => !c.IsWildCard).ToList();

            // 10 is more than level 2's field holds, so every plain card must go; the two seconds
            // let the removal animations end.
            gc.RemoveRandomCards(10);
            EngineHost.StepSeconds(2f);

            Assert.All(cards, c => Assert.True(c == null));
            // The field's only wild card is all that stays.
            Assert.True(gc.CardsOnThePlayingField.Single().IsWildCard);
        }

        [Fact]
        public void UndoPutsCardsComboAndCollectedWildCardsBack()
        {
            GameplayController gc = Play(2, 2, p => p.SkillsEmerged.ForEach(s => s.Achieved = true));
            Profile p = ProfilesController.Instance.CurrentProfile;
            List<GameplayCard> plain = gc.CardsOnThePlayingField.Where(c => c.IsActive && !c.IsWildCard).ToList();
            for (int i = 0; i < plain.Count; i++)
            {
                // Each plain card follows the one before: with a Five on the pile, i = 0 gives (5
                // + 0) % 13 + 1 = 6 and i = 1 gives 7; a King gives Ace.
                plain[i].Value = (CardValues)(((int)gc.CurrentCardValue + i) % 13 + 1);
            }
            Click(plain[0]);
            // Two taken cards make a combo of 2.
            Click(plain[1]);

            // Taking the field wild card and using a skill leave the combo as it is; undo gives back the combo of that moment.
            string before = Snapshot(gc);
            // Taking the field wild card moves it into the profile's CollectedWildCards.
            Click(gc.CardsOnThePlayingField.First(c => c.IsWildCard));
            Assert.Single(p.CollectedWildCards);
            Undo();
            Assert.Equal(before, Snapshot(gc));
            Assert.Equal(2, gc.ComboCollected);
            Assert.Empty(p.CollectedWildCards);
            // One more following card brings the combo to 3 before the skill is tried.
            Click(gc.CardsOnThePlayingField.First(c => c.IsActive && !c.IsWildCard && gc.CanBeCollected(c)));
            before = Snapshot(gc);
            // Undo after a skill must restore the layout as it stood before the shuffle.
            Use(1);
            Engine.StepUntil(() => !gc.UIBlockerObject.activeSelf);
            Undo();
            Assert.Equal(before, Snapshot(gc));
            Assert.Equal(3, gc.ComboCollected);

            Click(gc.CardsOnThePlayingField.First(c => c.IsWildCard));
            before = Snapshot(gc);
            // Playing the card from the wild deck empties both the wild deck and the profile's
            // list and raises the combo to 4.
            Click(gc.CardsInWildDeck.Single());
            Assert.Empty(gc.CardsInWildDeck);
            Assert.Empty(p.CollectedWildCards);
            Assert.Equal(4, gc.ComboCollected);
            Assert.True(p.GetTrophy(TrophiesTypes.TrophiesType7).Achieved);

            // Undo puts the wild card back in the profile and the combo back to 3.
            Undo();
            Assert.Equal(before, Snapshot(gc));
            Assert.Equal(3, gc.ComboCollected);
            Assert.Single(p.CollectedWildCards);
            // The Undo button fires this gameplay event by name.
            Assert.True(Fired("Remove Cards State From Buffer"));
        }

        [Fact]
        public void TemporaryEffectsLandOnActiveCardsEvery15To34Seconds()
        {
            // Level 14; loaded is taken once dealing is over.
            GameplayController gc = Start(14);
            float loaded = Time.time;

            Engine.StepUntil(() => gc.CardsOnThePlayingField.Any(c => c.TempEffect != null));
            float first = Time.time;
            // Single: only one card holds a temporary effect after the first turn.
            GameplayCard card = gc.CardsOnThePlayingField.Single(c => c.TempEffect != null);
            Engine.StepUntil(() => gc.CardsOnThePlayingField.Count(c => c.TempEffect != null) == 2);

            Assert.InRange(first - loaded, 13f, 34f);
            Assert.InRange(Time.time - first, 15f, 35.05f);
            Assert.True(card.IsActive);
            // Only the effects with values 1 and 2 are expected here.
            Assert.Contains(card.TempEffect.Effect, new[] { (CardTempEffects)1, (CardTempEffects)2 });
            // Force-click goes only to cards holding the given temporary effect; cards without one
            // stay as they are.
            gc.EnableFocrceClickToCardsOntThePlayingFieldWithTempEffect((int)card.TempEffect.Effect);
            Assert.True(card.IsForceClick);
            Assert.All(gc.CardsOnThePlayingField.Where(c => c.TempEffect == null), c => Assert.False(c.IsForceClick));
            gc.DisableFocrceClickToCardsOntThePlayingFieldWithTempEffect((int)card.TempEffect.Effect);
            Assert.False(card.IsForceClick);

            // Once every active card holds one, the timer's next turns pass over them.
            gc.GetAllActiveCardsOnThePlayingField().ForEach(c => c.CreateTempEffect(card.TempEffect.Effect));
            // Stepping runs on a worker thread with a 30 s real-time limit, so a timer that never
            // finds a free card fails the test instead of hanging the run.
            Assert.True(System.Threading.Tasks.Task.Run(() => EngineHost.StepSeconds(70f)).Wait(30000), "the timer's turn never ended");
        }

        [Fact]
        public void AnEmptyFieldTurnsTheDeckIntoCoinsAndCompletesTheLevel()
        {
            GameplayController gc = Play(13, 13);
            // Level 13 deals seven field cards, all chained, and 11 deck cards that cannot follow
            // the last one.
            List<GameplayCard> field = Chain(gc, 7);
            Assert.Equal(11, gc.CardsInDeck.Count);

            field.ForEach(Click);
            Engine.StepUntil(() => gc.FinishWindowObject.activeSelf);
            // After the finish sequence has run, the totals below are (7 + 11) × 5 = 90 and 90 ×
            // 1.4 = 126.
            EngineHost.StepSeconds(2.5f);

            // 7 cards taken and 11 left in the deck, 5 coins each, times 1 + (7 - 3) / 10.
            Assert.Equal(126, gc.Currencies[0].Quantity);
            Assert.All(gc.StarsObjects, s => Assert.True(s.activeSelf));
            // The live profile and the one read back from disk must agree.
            foreach (Profile p in new[] { ProfilesController.Instance.CurrentProfile, Engine.SavedProfile() })
            {
                Assert.Equal(new[] { 126, 3, 2 }, new[] { 0, 1, 2 }.Select(i => p.GetCurrency((CurrencyTypes)i).Quantity));
                // StarsInLevels is zero-based, so index 12 is level 13.
                Assert.Equal(3, p.StarsInLevels[12]);
                // Completing level 13 moves the current level to 14, opens it, and grows
                // StarsInLevels to 14 entries.
                Assert.Equal(new[] { 14, 14, 14 }, new[] { p.CurrentLevel, p.MaximumAvailableLevel, p.StarsInLevels.Count });
                Assert.True(p.GetTrophy(TrophiesTypes.TrophiesType6).Achieved);
                Assert.Equal(1, p.GetTrophy(TrophiesTypes.TrophiesType8).CurrentQuantity);
                // The end-of-level sound ducks the music for 2.5 s; the player's own volume is what stays saved.
                Assert.Equal(0.5f, p.MusicVolumeValue);
            }
        }

        [Fact]
        public void WithNoMoveLeftTheFinishButtonCompletesAndStarsOnlyGoUp()
        {
            GameplayController gc = Play(71, 71);
            Profile p = ProfilesController.Instance.CurrentProfile;

            // Each round leaves `left` field cards untaken; more left means fewer stars.
            foreach ((int left, int stars) in new[] { (1, 2), (2, 1), (3, 0) })
            {
                // Level 71 deals four field cards, so Chain takes 4 - left of them.
                List<GameplayCard> field = Chain(gc, 4 - left);
                field.ForEach(Click);
                while (gc.CardsInDeck.Count > 0)
                {
                    // Deck cards are drawn straight through OnMouseDown until the deck is empty,
                    // which leaves no move and shows the complete button.
                    gc.CardsInDeck.Last().SendMessage("OnMouseDown");
                    EngineHost.Steps(3);
                }
                Assert.True(gc.CompleteLevelButtonObject.activeSelf);

                Button("Complete Level").onClick.Invoke();
                EngineHost.StepSeconds(2.5f);
                Assert.Equal(stars, gc.StarsObjects.Count(s => s.activeSelf));
                // Index 70 is level 71; it stays at the 2 stars of the first round although later
                // rounds earn fewer.
                Assert.Equal(2, p.StarsInLevels[70]);
                Assert.Equal(72, p.CurrentLevel);

                Button("Restart").onClick.Invoke();
                // Restart goes back to level 71, so the next round plays the same level.
                gc = Reloaded(gc);
                Assert.Equal(71, p.CurrentLevel);
            }
        }

        [Fact]
        public void WorldTrophiesCountTheLevelsOfTheirOwnWorld()
        {
            // Level 187 played with a combo of 15 (three wild cards, then the twelve field cards); level 1 has no star.
            GameplayController gc = Play(187, 200, p =>
            {
                // Indices 1 to 199 get 3 stars except 186, the level being played; index 0, level
                // 1, stays at zero.
                Enumerable.Range(1, 199).Where(i => i != 186).ToList().ForEach(i => p.StarsInLevels[i] = 3);
                for (int i = 0; i < 3; i++)
                {
                    // Three Joker wild cards in the profile start the level with three cards in
                    // the wild deck.
                    p.CollectedWildCards.Add(new GameplayCardState(Vector3.zero, Quaternion.identity, Quaternion.identity, CardSuits.Clubs, CardValues.Joker, false, true, true, 0, CardEffects.Blank, 0, CardEffects.Blank, 0, 0, CardTempEffects.Blank));
                }
            });
            List<GameplayCard> field = gc.CardsOnThePlayingField.ToList();
            for (int i = 0; i < field.Count; i++)
            {
                // Field cards become Ace, Two, Three and so on, so after the wild cards each one
                // follows the last: 3 + 12 = 15.
                field[i].Value = (CardValues)(i + 1);
            }
            gc.CardsInWildDeck.ToList().ForEach(Click);
            field.ForEach(Click);
            Engine.StepUntil(() => gc.FinishWindowObject.activeSelf);
            Assert.Equal(new[] { true, true, true, false }, Trophies(3, 4, 10, 12));

            // Finishing level 1 with cards left: (levels below 3 stars, trophies 4, 10, 12).
            foreach ((int[] low, bool[] trophies) in new[] { (new[] { 199 }, new[] { true, true, false }), (new int[0], new[] { true, true, true }), (new[] { 0, 40, 80 }, new[] { true, false, false }) })
            {
                // Index i is level i + 1: 199 is level 200, and 0, 40 and 80 are levels 1, 41 and
                // 81.
                Play(1, 200, p => Enumerable.Range(0, 200).ToList().ForEach(i => p.StarsInLevels[i] = low.Contains(i) ? 2 : 3));
                Button("Complete Level").onClick.Invoke();
                Assert.Equal(trophies, Trophies(4, 10, 12));
            }
        }

        [Fact]
        public void NextLevelOpensTheFirstUnstarredLevelOfTheWorldElseTheMap()
        {
            // Indices 40 to 79 are levels 41 to 80; only levels 45 and 71 stay at zero stars.
            GameplayController gc = Play(71, 80, p => Enumerable.Range(40, 40).ToList().ForEach(i => p.StarsInLevels[i] = i == 44 || i == 70 ? 0 : 3));
            Profile p = ProfilesController.Instance.CurrentProfile;
            Game.Instance.LastChoosedWorld = 1; // as the map's world button left it

            Button("Complete Level").onClick.Invoke();
            Button("Next Level").onClick.Invoke();
            gc = Reloaded(gc);
            // Next Level goes to level 45, the first with zero stars in that range, not to 72.
            Assert.Equal(45, p.CurrentLevel);
            // The reloaded level puts every card state of its level data on the field.
            Assert.Equal(gc.Level.CardsStates.Count, gc.CardsOnThePlayingField.Count);

            // With no level of the range left at zero, Next Level falls back to the map scene.
            p.StarsInLevels[44] = 1;
            p.StarsInLevels[70] = 1;
            Button("Complete Level").onClick.Invoke();
            Button("Next Level").onClick.Invoke();
            Engine.StepUntil(() => ScenesController.GetActiveSceneName() == Scenes.Map);
        }

        [Fact]
        public void ThePauseWindowSavesSettingsReskinsCardsOpensTheStoreAndLeaves()
        {
            GameplayController gc = Start(1);
            AudioController audio = AudioController.Instance;
            Button("Pause").onClick.Invoke();
            EngineHost.Step();
            // Opening the pause window shows the first shirt and suit as selected, mirrors the 0.5
            // music volume on the slider and stops the music.
            Assert.True(Game.Instance.AnyWindowActive);
            Assert.True(gc.ShirtsBorderObjects[0].activeSelf && gc.SuitsBorderObjects[0].activeSelf);
            Assert.Equal(0.5f, gc.MusicSlider.value);
            Assert.False(audio.CurrentTrack.Source.isPlaying);

            // A 1×1 sprite registered under the paths the controller loads for shirt 2 and for
            // every card face of suit set 3, so both reskins can be checked by reference.
            Sprite art = Sprite.Create(null, new Rect(0, 0, 1, 1), Vector2.zero, 100);
            EngineHost.AddPrefab("Textures/Cards/Shirts/Shirt 2", art);
            gc.Cards.ForEach(c => EngineHost.AddPrefab("Textures/Cards/Suits 3/" + c.Suit + " " + c.Value, art));
            Button("Shirt 2").onClick.Invoke();
            Button("Suit 3").onClick.Invoke();
            Assert.All(gc.Cards, c => Assert.True(c.ShirtSpriteRenderer.sprite == art && c.FaceSpriteRenderer.sprite == art));
            // Shirt buttons 1 to 3 light borders 0 to 2.
            Assert.Equal(new[] { false, true, false }, gc.ShirtsBorderObjects.Select(b => b.activeSelf));

            gc.MusicSlider.value = 0.2f;
            gc.SoundSlider.value = 0.3f;
            gc.FullscreenToggle.isOn = true;
            gc.CursorToggle.isOn = false;
            EngineHost.Step();
            // A source's volume is the clip's own volume times the slider value, compared to four
            // decimals.
            Assert.Equal(audio.CurrentTrack.Volume * 0.2f, audio.CurrentTrack.Source.volume, 4);
            Assert.Equal(audio.CurrentSound.Volume * 0.3f, audio.CurrentSound.Source.volume, 4);
            Assert.True(Screen.fullScreen && gc.FullscreenToggle.isOn);
            // Turning the cursor toggle off leaves no custom cursor texture.
            Assert.Null(EngineHost.CursorTexture);
            Profile saved = Engine.SavedProfile();
            // The saved profile keeps the 1-based indices passed to SelectShirt and SelectSuit,
            // both volumes and both toggles.
            Assert.Equal((2, 3, 0.2f, 0.3f, true, false), (saved.SelectedShirtIndex, saved.SelectedSuitIndex, saved.MusicVolumeValue, saved.SoundVolumeValue, saved.IsFullScreenEnable, saved.IsCursorEnable));

            Button("Store").onClick.Invoke();
            Assert.True(StoreController.Instance.StoreWindowObject.activeSelf);
            // Resume closes the window, clears AnyWindowActive and restarts the music.
            Button("Resume").onClick.Invoke();
            EngineHost.Step();
            Assert.False(gc.PauseWindowObject.activeSelf || Game.Instance.AnyWindowActive);
            Assert.True(audio.CurrentTrack.Source.isPlaying);

            // Pause Restart reloads the same level 1; Pause Map then leaves for the map scene.
            Button("Pause Restart").onClick.Invoke();
            gc = Reloaded(gc);
            Assert.Equal(1, ProfilesController.Instance.CurrentProfile.CurrentLevel);
            Button("Pause Map").onClick.Invoke();
            Engine.StepUntil(() => ScenesController.GetActiveSceneName() == Scenes.Map);
        }

        /// <summary>Level N with levels up to `opened` open.</summary>
        static GameplayController Play(int level, int opened, Action<Profile> setup = null) => GameplayScene.Start(level, p =>
        {
            // MaximumAvailableLevel becomes `opened` and StarsInLevels is padded with zeros to
            // that length, so indices up to opened - 1 exist; setup runs after, so it can
            // overwrite them.
            p.MaximumAvailableLevel = opened;
            while (p.StarsInLevels.Count < opened)
            {
                p.StarsInLevels.Add(0);
            }
            setup?.Invoke(p);
        });

        /// <summary>A skill click, then the end of its animation.</summary>
        static void Use(int id)
        {
            // The click requests the skill; Using() then runs its using event the way the end of
            // its animation would.
            Click(Skill(id));
            Skill(id).Using();
            EngineHost.StepSeconds(1.5f);
        }

        static void Undo()
        {
            // Wired to RemoveCardsStateFromBuffer; three frames let the restored state settle.
            Button("Undo").onClick.Invoke();
            EngineHost.Steps(3);
        }

        /// <summary>The first `count` field cards follow the pile card one after another; the others, the deck
        /// included, get values no card left can follow.</summary>
        static List<GameplayCard> Chain(GameplayController gc, int count)
        {
            // Value v + k wraps as (v - 1 + k) % 13 + 1: with a Five, count 3 gives Six, Seven,
            // Eight, the rest Queen, and the deck gets Five.
            int v = (int)gc.CurrentCardValue;
            List<GameplayCard> field = gc.CardsOnThePlayingField.ToList();
            for (int i = 0; i < field.Count; i++)
            {
                field[i].Value = (CardValues)((v - 1 + (i < count ? i + 1 : 7)) % 13 + 1);
            }
            // Deck cards take the pile's value, so drawing one opens no new move.
            gc.CardsInDeck.ForEach(c => c.Value = (CardValues)v);
            return field.Take(count).ToList();
        }

        /// <summary>
        /// Waits the same way as GameplayScene.Load: a new controller instance, a card on the pile,
        /// the blocker off and no card moving, then two more frames.
        /// </summary>
        static GameplayController Reloaded(GameplayController old)
        {
            Engine.StepUntil(() => Controller != null && Controller != old && Controller.CardsInCollection.Count > 0 && !Controller.UIBlockerObject.activeSelf && Controller.Cards.All(c => !c.IsMove));
            EngineHost.Steps(2);
            return Controller;
        }

        /// <summary>
        /// Achieved flags of the current profile's trophies, in argument order.
        /// </summary>
        static bool[] Trophies(params int[] types) => types.Select(t => ProfilesController.Instance.CurrentProfile.GetTrophy((TrophiesTypes)t).Achieved).ToArray();

        /// <summary>
        /// Field cards then deck cards as "Suit Value" text; sorted compares contents only,
        /// unsorted keeps each card's place.
        /// </summary>
        static string Values(GameplayController gc, bool sorted = true) => string.Join(",", gc.CardsOnThePlayingField.Concat(gc.CardsInDeck).Select(c => c.Suit + " " + c.Value).OrderBy(s => sorted ? s : ""));

        /// <summary>
        /// Deck, field, pile and wild deck in that order; positions and the main elements' y
        /// rotation are rounded to whole units so a restored layout compares equal.
        /// </summary>
        static string Snapshot(GameplayController gc) => string.Join("|", new[] { gc.CardsInDeck, gc.CardsOnThePlayingField, gc.CardsInCollection, gc.CardsInWildDeck }.Select(l => string.Join(",",
            l.Select(c => $"{c.Suit} {c.Value} {c.IsWildCard} {c.IsActive} {c.IsPlayable} {c.IsInDeck} {c.Layer} {c.transform.localPosition.x:0} {c.transform.localPosition.y:0} {c.MainElementsObject.transform.localEulerAngles.y:0}"))));
    }
}
