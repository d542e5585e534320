/*
 * Tests of the gameplay rules, each built on a level started through GameplayScene's Start or
 * Load: dealing from level data, moving field cards and deck cards to the pile, wild cards, the
 * card effects and combos. Take and Pile set card values and suits just before a click, so each
 * step's outcome depends on the rule under test and not on the level's random deal. Click and
 * Fired, also from GameplayScene, drive the controller and report its events. Tests that reuse
 * field cards by index snapshot the field with ToArray, because cards leave the live list as they
 * are taken.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using static Solitaire.Tests.GameplayScene;

namespace Solitaire.Tests
{
    public class GameplayTests
    {
        /// <summary>
        /// Successor in rank with wrap-around: Ten gives Jack, King gives Ace, so a card set with
        /// this value always follows the pile's card by value.
        /// </summary>
        static CardValues Next(CardValues value) => value == CardValues.King ? CardValues.Ace : value + 1;

        /// <summary>Gives the card the value after the pile's (and the suit, if given), then clicks it.</summary>
        static void Take(GameplayCard card, CardSuits? suit = null)
        {
            // The pile's value is read at call time, so consecutive Take calls build a rising run:
            // on a Ten the cards become Jack, then Queen, then King.
            card.Value = Next(Controller.CurrentCardValue);
            // Without a suit the card keeps the suit it was dealt, which matters only for the
            // colour-dependent effects.
            card.Suit = suit ?? card.Suit;
            Click(card);
        }

        /// <summary>
        /// Forces the pile to a known card by changing both the top card in the collection and the
        /// controller's current value and suit, so the two stay in agreement.
        /// </summary>
        static void Pile(CardValues value, CardSuits suit)
        {
            // Last is the top of the pile; a dealt level always has at least the one card the deal
            // puts there.
            GameplayCard top = Controller.CardsInCollection.Last();
            top.Value = Controller.CurrentCardValue = value;
            top.Suit = Controller.CurrentCardSuit = suit;
        }

        [Fact]
        public void LoadingALevelReadsTheLooseFileFirstAndDealsDeckFieldAndResources()
        {
            GameplayController gc = Start(12, profile =>
            {
                // The loose file: level 12 (static cards) with a smaller deck and two resources.
                string data = Path.Combine(Application.persistentDataPath, "Data");
                Directory.CreateDirectory(data + "/Resources/Levels");
                // Copies the packaged level 12 file, lowers its deck from 10 to 7 cards and
                // appends resource IDs 1 and 2 with quantities 3 and 2, so the test can tell the
                // loose copy was read instead of the packaged one.
                File.WriteAllText(data + "/Resources/Levels/12.xml", File.ReadAllText(Application.dataPath + "/Resources/Levels/12.xml")
                    .Replace("<CardsInDeckCount>10</CardsInDeckCount>", "<CardsInDeckCount>7</CardsInDeckCount><ResourcesIDInLevel><int>1</int><int>2</int></ResourcesIDInLevel><ResourcesQuantityInLevel><int>3</int><int>2</int></ResourcesQuantityInLevel>"));
                // Points the engine at the folder holding the edited copy before the level loads.
                EngineHost.DataPath = data;
            });
            var field = gc.CardsOnThePlayingField;

            // The edited file asks for seven deck cards; with one of them dealt onto the pile, six
            // stay in the deck.
            Assert.Equal(6, gc.CardsInDeck.Count);
            GameplayCard pile = Assert.Single(gc.CardsInCollection);
            Assert.True(pile.IsActive);
            Assert.Equal(pile.Value, gc.CurrentCardValue);
            Assert.Equal((CardSuits.Hearts, CardValues.Seven), (field[0].Suit, field[0].Value));
            Assert.Equal((CardSuits.Spades, CardValues.Eight), (field[4].Suit, field[4].Value));
            // All dealt cards together hold thirteen distinct suit-and-value pairs.
            Assert.Equal(13, gc.Cards.Select(c => (c.Suit, c.Value)).Distinct().Count());
            Assert.Equal(new Vector3(-150, 80, 0), field[4].transform.localPosition);
            foreach (GameplayCard card in field)
            {
                // Only top-layer cards start playable and face up (rotation 0); lower cards lie
                // face down at 180 degrees.
                Assert.Equal(card.Layer == 1, card.IsActive);
                Assert.Equal(card.Layer == 1 ? 0 : 180, card.MainElementsObject.transform.localEulerAngles.y, 1);
                // Currency pickups sit only on bottom-layer cards.
                Assert.Equal(card.Layer == 0, card.CurrencyMovingObject != null);
            }
            // Coins always come first, then the resource types listed in the loose file in file
            // order.
            Assert.Equal(new[] { CurrencyTypes.Coins, (CurrencyTypes)1, (CurrencyTypes)2 }, gc.Currencies.Select(c => c.Type));
            // Sorting descending makes the check independent of which of the field cards from
            // index 4 on received which resource quantity.
            Assert.Equal(new[] { 3, 2 }, field.Skip(4).Select(c => c.CurrencyMovingObject.CurrentCurrency.Quantity).OrderByDescending(q => q));
            Assert.True(gc.ResourcesPanelsObjects[1].activeSelf && !gc.ResourcesPanelsObjects[2].activeSelf);
            Assert.True(Fired("Cards Handed Out"));
        }

        [Fact]
        public void AnUncoveredCardNextToThePilesCardMovesToThePileAndUncoversTheCardsBelow()
        {
            GameplayController gc = Start(1);
            // Snapshot, so field[n] keeps naming the same card after earlier cards move to the
            // pile.
            var field = gc.CardsOnThePlayingField.ToArray();
            // With a King on the pile, the Ace follows by wrap-around and the Queen and King are
            // the only other neighbours.
            Pile(CardValues.King, CardSuits.Clubs);
            field[0].Value = CardValues.Ace;
            field[1].Value = CardValues.King;
            field[2].Value = CardValues.Five;
            field[4].Value = CardValues.Queen;

            Click(field[2]);
            Click(field[4]);
            // The Five is not next to the King and the Queen is still covered, so neither click
            // moves a card and all six stay.
            Assert.Equal(6, gc.CardsOnThePlayingField.Count);

            Click(field[0]);
            Assert.Same(field[0], gc.CardsInCollection.Last());
            Assert.Equal(CardValues.Ace, gc.CurrentCardValue);
            // Taking the Ace alone does not uncover field[4]; the King laid on it below is still
            // covering it.
            Assert.False(field[4].IsActive);

            Click(field[1]);
            // Two field cards in a row make a combo of 2 and raise coins to 10, shown in the first
            // currency panel.
            Assert.Equal((2, 10, "10"), (gc.ComboCollected, gc.Currencies[0].Quantity, gc.CurrencyPanels[0].PanelText.text));
            Assert.True(field[4].IsActive);
            // Uncovering also turns the card face up.
            Assert.Equal(0, field[4].MainElementsObject.transform.localEulerAngles.y, 1);
            Click(field[4]);
            Assert.Same(field[4], gc.CardsInCollection.Last());

            // With no card on the pile any card follows.
            gc.CurrentCardValue = CardValues.Joker;
            // After the controller's current value is set to Joker, a Nine, next to neither
            // neighbour, is still taken.
            field[2].Value = CardValues.Nine;
            Click(field[2]);
            Assert.Same(field[2], gc.CardsInCollection.Last());
        }

        [Fact]
        public void ClickingTheDeckMovesItsTopCardToThePileAndResetsTheCombo()
        {
            GameplayController gc = Start(1);
            // One card is taken first so the combo is running when the deck is clicked.
            Take(gc.CardsOnThePlayingField[0]);
            // Take removed the old first card, so index 0 now names the next one; it is made
            // playable to check how it is shown after the draw.
            GameplayCard playable = gc.CardsOnThePlayingField[0];
            playable.Value = Next(gc.CurrentCardValue);
            GameplayCard top = gc.CardsInDeck.Last();

            // The click lands on the deck's first card, yet the card moved is the deck's last one,
            // captured as top above.
            Click(gc.CardsInDeck.First());

            Assert.Equal(8, gc.CardsInDeck.Count);
            Assert.Same(top, gc.CardsInCollection.Last());
            // A draw ends the combo, so ComboCollected drops to 0 and the pile takes the drawn
            // card's value.
            Assert.Equal((top.Value, 0), (gc.CurrentCardValue, gc.ComboCollected));
            Assert.True(top.IsActive && !top.IsInDeck);
            Assert.Equal(gc.CollectedCardPosition.x, top.transform.localPosition.x);
            // The field card left playable before the draw is expected in its Drag animation
            // state.
            Assert.True(playable.Animator.GetCurrentAnimatorStateInfo(0).IsName("Drag"));
        }

        [Fact]
        public void AWildCardGoesToTheWildDeckIsSavedDealtOnTheNextLevelAndLetsAnyCardFollow()
        {
            GameplayController gc = Start(2);
            GameplayCard wild = gc.CardsOnThePlayingField[1];
            // Level 2's second field card is dealt as an uncovered wild card.
            Assert.True(wild.IsWildCard && wild.IsActive);

            Click(wild);
            // A wild card clicked on the field goes to the wild deck, not onto the pile.
            Assert.Equal(new[] { wild }, gc.CardsInWildDeck);
            Assert.DoesNotContain(wild, gc.CardsInCollection);
            Assert.Equal((gc.CollectedWildCardPosition.x, gc.CollectedWildCardPosition.y), (wild.transform.localPosition.x, wild.transform.localPosition.y));
            Assert.True(Fired("Wild Card Collected"));
            // The collected wild card is written to the saved profile at once and counted against
            // level 2.
            Assert.Single(Engine.SavedProfile().CollectedWildCards);
            Assert.Equal(1, Engine.SavedProfile().GetCollectedWildCardsInLevelsCount(2));

            // The next level deals the saved wild card into its wild deck, ready to play.
            gc = Load(3);
            wild = Assert.Single(gc.CardsInWildDeck);
            Assert.True(wild.IsWildCard && wild.IsPlayable);
            // A King is put on the pile to show the wild card does not need a neighbouring value.
            Pile(CardValues.King, CardSuits.Clubs);
            Click(wild);
            Assert.Same(wild, gc.CardsInCollection.Last());
            Assert.Empty(gc.CardsInWildDeck);
            // Playing the wild card removes it from the saved profile too.
            Assert.Empty(Engine.SavedProfile().CollectedWildCards);
            GameplayCard any = gc.CardsOnThePlayingField[1];
            any.Value = CardValues.Seven;
            // A Seven follows the wild card, though it is no neighbour of the King underneath.
            Click(any);
            Assert.Same(any, gc.CardsInCollection.Last());

            // A full wild deck (4) sends the next wild card to the pile.
            gc = Start(2, profile => profile.CollectedWildCards.AddRange(Enumerable.Range(0, 4).Select(i => new GameplayCardState { IsWildCard = true, IsActive = true })));
            // The four pre-saved wild cards fill the wild deck when level 2 is dealt.
            Assert.Equal(4, gc.CardsInWildDeck.Count);
            Click(gc.CardsOnThePlayingField[1]);
            Assert.Equal(4, gc.CardsInWildDeck.Count);
            // With the wild deck full, the level's own wild card goes to the pile and the deck
            // stays at four.
            Assert.True(gc.CardsInCollection.Last().IsWildCard);
        }

        [Fact]
        public void BlockAndKingStampHoldTheirCardsUntilJackQueenAndKingAreTaken()
        {
            GameplayController gc = Start(3);
            GameplayCard blocked = gc.CardsOnThePlayingField[0];
            // On level 3 the first field card is blocked, so even a card of the right value stays
            // on the field.
            Take(blocked);
            Assert.Contains(blocked, gc.CardsOnThePlayingField);

            gc = Start(4);
            var field = gc.CardsOnThePlayingField.ToArray();
            // From a Ten, the Take calls below give Jack, then Queen, then King.
            Pile(CardValues.Ten, CardSuits.Clubs);
            Take(field[0]);
            // Taking the Jack turns off the first of the stamp's extra images.
            Assert.False(field[3].Effect.ExtraImagesObjects[0].activeSelf);
            // The stamped card is refused, so the pile stays on the Jack and the next Take gives a
            // Queen.
            Take(field[3]);
            Take(field[1]);
            Assert.Contains(field[3], gc.CardsOnThePlayingField);
            Take(field[2]);
            // Once Jack, Queen and King are all taken, the stamp leaves the card and the
            // controller drops its KingStamp entry.
            Assert.Null(field[3].Effect);
            Assert.False(gc.Effects.ContainsKey(CardEffects.KingStamp));
            Take(field[3]);
            Assert.Same(field[3], gc.CardsInCollection.Last());
        }

        [Theory]
        [InlineData(5, CardEffects.RedStamp, CardSuits.Hearts, CardSuits.Spades)]
        [InlineData(6, CardEffects.BlackStamp, CardSuits.Clubs, CardSuits.Diamonds)]
        public void ColourStampsCountDownOnTheirColourAndGoAtZero(int level, CardEffects stamp, CardSuits counted, CardSuits other)
        {
            GameplayController gc = Start(level);
            var field = gc.CardsOnThePlayingField.ToArray();
            GameplayCardEffect effect = field[2].Effect;
            Assert.Equal(stamp, effect.Effect);

            Take(field[3], other);
            // A card of the other colour leaves the count at 2.
            Assert.Equal(2, effect.CurrentEffectParameter);
            Take(field[0], counted);
            // Each card of the stamp's colour lowers the count by one, and the card's front text
            // follows it.
            Assert.Equal((1, "1"), (effect.CurrentEffectParameter, effect.CardEffectParameterFrontText.text));
            // The stamped card stays held while the count is above zero.
            Take(field[2]);
            Assert.Contains(field[2], gc.CardsOnThePlayingField);
            Take(field[1], counted);
            // The second card of the stamp's colour brings the count to zero and removes the
            // effect.
            Assert.Null(field[2].Effect);
            Take(field[2]);
            Assert.Same(field[2], gc.CardsInCollection.Last());
        }

        [Fact]
        public void KingChainGoesWhenTheComboReachesItsParameter()
        {
            GameplayController gc = Start(7);
            var field = gc.CardsOnThePlayingField.ToArray();
            Take(field[0]);
            Take(field[2]);
            // After two takes in a row the chain shows 1 on its front.
            Assert.Equal("1", field[1].Effect.CardEffectParameterFrontText.text);
            // The chained card is refused; the takes before and after it still count, so the third
            // take removes the chain.
            Take(field[1]);
            Assert.Contains(field[1], gc.CardsOnThePlayingField);
            Take(field[3]);
            Assert.Null(field[1].Effect);
            Take(field[1]);
            Assert.Same(field[1], gc.CardsInCollection.Last());
        }

        [Theory]
        [InlineData(8, 0, CardSuits.Hearts, CardSuits.Clubs)]
        [InlineData(9, 3, CardSuits.Spades, CardSuits.Diamonds)]
        public void BurningCardsAreTakenOnlyOnAPileCardOfTheirColour(int level, int index, CardSuits colour, CardSuits otherColour)
        {
            GameplayController gc = Start(level);
            GameplayCard burning = gc.CardsOnThePlayingField[index];
            // Burning card refused while the pile card is of the other colour, whatever its value.
            Pile(CardValues.Five, otherColour);
            Take(burning);
            Assert.Contains(burning, gc.CardsOnThePlayingField);

            // Another field card of the burning card's colour is taken first, so the pile becomes
            // that colour.
            Take(gc.CardsOnThePlayingField[1], colour);
            Take(burning);
            Assert.Same(burning, gc.CardsInCollection.Last());
        }

        [Theory]
        [InlineData(10, 0, 1)]
        [InlineData(11, 3, -1)]
        public void AddingAndRemovingCardsCountDownOnEachCardTakenAndChangeTheDeckAtZero(int level, int index, int deckChange)
        {
            GameplayController gc = Start(level);
            GameplayCardEffect effect = gc.CardsOnThePlayingField[index].Effect;
            int deck = gc.CardsInDeck.Count;
            // Excludes the effect card by index and keeps only cards playable now; the array keeps
            // them fixed as the field changes.
            var others = gc.CardsOnThePlayingField.Where((c, i) => i != index && c.IsActive).Take(3).ToArray();

            Take(others[0]);
            Take(others[1]);
            // The counter starts at 3: two takes bring it to 1 and the deck is untouched.
            Assert.Equal((1, deck), (effect.CurrentEffectParameter, gc.CardsInDeck.Count));
            Take(others[2]);
            // The third take reaches zero: the deck gains (level 10) or loses (level 11) one card,
            // and the counter starts again at 3.
            Assert.Equal((3, "3", deck + deckChange), (effect.CurrentEffectParameter, effect.CardEffectParameterFrontText.text, gc.CardsInDeck.Count));
            // After the change every deck slot still holds a real card marked as in the deck.
            Assert.True(gc.CardsInDeck.All(c => c != null && c.IsInDeck));
        }

        [Fact]
        public void AComboStartsAtTheMinimalSizeEndsOnADrawAndSetsTheMultiplier()
        {
            GameplayController gc = Start(187);
            var field = gc.CardsOnThePlayingField.ToArray();
            Take(field[0]);
            Take(field[1]);
            // Two cards in a row are below the minimal combo size, so no combo shows and Start
            // Combo has not fired.
            Assert.False(gc.ComboObject.activeSelf || Fired("Start Combo"));
            Take(field[2]);
            // The third card starts the combo and shows the button that finishes it.
            Assert.True(gc.ComboObject.activeSelf && gc.FinishComboButtonObject.activeSelf && Fired("Start Combo"));
            foreach (int i in new[] { 3, 4, 5, 6, 7, 8, 9 })
            {
                Take(field[i]);
            }
            // A combo keeps running through ten cards; only a draw or the finish button ends it.
            Assert.Equal((10, false), (gc.ComboCollected, Fired("End Combo")));

            // Clicking the deck draws, ending the combo.
            Click(gc.CardsInDeck.Last());
            Assert.Equal(0, gc.ComboCollected);
            Assert.False(gc.FinishComboButtonObject.activeSelf);
            Assert.True(Fired("End Combo"));
            // A ten-card combo leaves the multiplier text at 1.7.
            Assert.Equal("1.7", gc.ComboMultiplierText.text);
        }
    }
}
