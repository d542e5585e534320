/*
 * Serializable record of one level's saved state: deck size, tutorial page, a level object id and
 * count, resource id and quantity lists, temporary effect ids and the card states. The
 * constructors that take card states copy them into a fresh list, and the helper methods add,
 * remove or replace entries in that list.
 */
namespace Solitaire
{
    using System;
    using System.Collections.Generic;
    using UnityEngine;

    [Serializable]
    public class GameplayLevel
    {
        [SerializeField]
        private int cardsInDeckCount;

        [SerializeField]
        private int tutorialPageInLevel;

        [SerializeField]
        private int objectIDInLevel;

        [SerializeField]
        private int objectCountInLevel;

        [SerializeField] 
        private List<int> resourcesIDInLevel = new List<int>();

        [SerializeField] 
        private List<int> resourcesQuantityInLevel = new List<int>();

        [SerializeField]
        private List<int> tempEffectsIDInLevel = new List<int>();

        /// <summary>
        /// Unlike the other lists it has no initializer; each constructor assigns it a new list.
        /// </summary>
        [SerializeField]
        private List<GameplayCardState> cardsStates;

        public int CardsInDeckCount { get => cardsInDeckCount; set => cardsInDeckCount = value; }

        public int TutorialPageInLevel { get => tutorialPageInLevel; set => tutorialPageInLevel = value; }

        public int ObjectIDInLevel { get => objectIDInLevel; set => objectIDInLevel = value; }

        public int ObjectCountInLevel { get => objectCountInLevel; set => objectCountInLevel = value; }

        public List<int> ResourcesIDInLevel { get => resourcesIDInLevel; set => resourcesIDInLevel = value; }

        public List<int> ResourcesQuantityInLevel { get => resourcesQuantityInLevel; set => resourcesQuantityInLevel = value; }

        public List<int> TempEffectsIDInLevel { get => tempEffectsIDInLevel; set => tempEffectsIDInLevel = value; }

        public List<GameplayCardState> CardsStates { get => cardsStates; set => cardsStates = value; }

        public GameplayLevel()
        {
            this.CardsInDeckCount = 0;
            this.CardsStates = new List<GameplayCardState>();
        }

        /// <summary>
        /// Copies cardsStates element by element into a new list, so later adds or removes on the
        /// caller's list do not reach this level; the elements themselves are shared if
        /// GameplayCardState is a reference type. TutorialPageInLevel stays 0, and the temporary
        /// effect list keeps its initializer. A null cardsStates throws at Count.
        /// </summary>
        public GameplayLevel(int cardsInDeckCount, List<GameplayCardState> cardsStates)
        {
            this.CardsInDeckCount = cardsInDeckCount;
            this.ObjectIDInLevel = 0;
            this.ObjectCountInLevel = 0;
            this.ResourcesIDInLevel = new List<int>();
            this.ResourcesQuantityInLevel = new List<int>();
            this.CardsStates = new List<GameplayCardState>();

            for (int i = 0; i < cardsStates.Count; i++)
            {
                this.CardsStates.Add(cardsStates[i]);
            }
        }

        public GameplayLevel(int cardsInDeckCount, int tutorialPageInLevel, int objectIdInLevel, int objectCountInLevel, List<int> resourcesIDInLevel, List<int> resourcesQuantityInLevel, List<GameplayCardState> cardsStates)
        {
            this.CardsInDeckCount = cardsInDeckCount;
            this.TutorialPageInLevel = tutorialPageInLevel;
            this.ObjectIDInLevel = objectIdInLevel;
            this.ObjectCountInLevel = objectCountInLevel;
            // Unlike the card states, both resource lists are stored by reference, so the caller
            // and this level share the same list objects.
            this.ResourcesIDInLevel = resourcesIDInLevel;
            this.ResourcesQuantityInLevel = resourcesQuantityInLevel;
            this.CardsStates = new List<GameplayCardState>();

            for (int i = 0; i < cardsStates.Count; i++)
            {
                this.CardsStates.Add(cardsStates[i]);
            }
        }

        public void SetCardsInDeckCount(int value)
        {
            this.CardsInDeckCount = value;
        }

        public void AddCardState(GameplayCardState cardState)
        {
            this.CardsStates.Add(cardState);
        }

        public void RemoveCardState(GameplayCardState cardState)
        {
            // List.Remove drops only the first equal entry and does nothing when none matches.
            this.CardsStates.Remove(cardState);
        }

        public void RemoveAllCardsStates()
        {
            // Assigns a new list instead of clearing, so a list read earlier from CardsStates
            // keeps its old entries.
            this.CardsStates = new List<GameplayCardState>();
        }
    }
}
