/*
 * Holds one player's serializable save state and the operations that change it: currencies, level
 * progress, objectives, wild cards, skills, items, trophies, extras, comics, dialogs, tutorial
 * pages and settings. Most lists are looked up by linear search, either on an entry's Id or Type
 * or by a position derived from an id or level minus one. Nearly every mutator calls
 * ProfilesController.Instance.SaveProfilesData right after changing a value, so each change is
 * written out at once. Setting achieved-event or item states also runs CheckAllTrophies, which may
 * raise trophy counts on the current profile.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Solitaire
{
    [Serializable]
    public class Profile
    {
        [SerializeField]
        private string name;

        [Space]
        [SerializeField]
        private List<Currency> currencies = new List<Currency>();

        [Space]
        [Header("Levels Progress")]
        [SerializeField]
        private int maximumAvailableLevel;   
        [Space]
        [SerializeField]
        private int currentLevel;
        [Space]
        [SerializeField]
        private List<int> starsInLevels = new List<int>();

        [Space]
        [Header("Objectives")]
        [SerializeField]
        private List<AchievedObject> objectives = new List<AchievedObject>();
        [Space]
        [SerializeField]
        private List<AchievedObject> objectivesAvailableEventStates = new List<AchievedObject>();
        [SerializeField]
        private List<AchievedObject> objectivesAchievedEventStates = new List<AchievedObject>();

        [Space]
        [Header("Wild Cards")]
        [SerializeField]
        private List<int> collectedWildCardsInLevelsCount = new List<int>();
        [SerializeField]
        private List<GameplayCardState> collectedWildCards = new List<GameplayCardState>();

        [Space]
        [Header("Skills")]
        [SerializeField]
        private List<AchievedObject> skillsEmerged = new List<AchievedObject>();
        [Space]
        [SerializeField]
        private List<int> currentSkillsCount = new List<int>();   
        [Space]
        [SerializeField]
        private List<int> currentSkillsCooldownTime =  new List<int>();  

        [Space]
        [Header("Items")]
        [SerializeField]
        private List<AchievedObject> items = new List<AchievedObject>();

        [Space]
        [Header("Trophies")]
        [SerializeField]
        private List<TrophyData> trophiesData = new List<TrophyData>();

        [Space]
        [Header("Extras")]
        [SerializeField]
        private List<int> miniGamesComplite = new List<int>();

        [Space]
        [Header("Comics")]
        [SerializeField]
        private List<AchievedObject> comicsShowedStates = new List<AchievedObject>();

        [Space]
        [Header("Dialogs")]
        [SerializeField]
        private List<AchievedObject> dialogsShowedStates = new List<AchievedObject>();

        [Space]
        [Header("Tutorial")]
        [SerializeField]
        private List<AchievedObject> tutorialPagesOnMapStates = new List<AchievedObject>();

        [Space]
        [Header("Other")]
        [SerializeField]
        private bool isFateSelectionAvailable;
        [Space]
        [SerializeField]
        private FateTypes fateTypeSelected;

        [Space]
        [Header("Settings")]
        [SerializeField]
        private int selectedShirtIndex;
        [SerializeField]
        private int selectedSuitIndex;

        [Space]
        [SerializeField]
        [Range(0, 1)]
        private float musicVolumeValue;
        [SerializeField]
        [Range(0, 1)]
        private float soundVolumeValue;

        [SerializeField]
        private bool isFullScreenEnable;

        [SerializeField]
        private bool isCursorEnable;

        #region Property
        public string Name { get => name; set => name = value; }

        public List<Currency> Currencies { get => currencies; set => currencies = value; }

        /// <summary>
        /// The setter clamps to the range MinimalLevel to MaximumLevel + 1; the extra step above
        /// MaximumLevel lets the counter move one past the last level.
        /// </summary>
        public int MaximumAvailableLevel
        {
            get
            {
                return maximumAvailableLevel;
            }
            set
            {
                maximumAvailableLevel = value;

                // Example with MinimalLevel 1 and MaximumLevel 50: assigning 0 stores 1, assigning
                // 60 stores 51, and assigning 20 stores 20.
                if (maximumAvailableLevel < Game.Instance.MinimalLevel)
                {
                    maximumAvailableLevel = Game.Instance.MinimalLevel;
                }
                else
                {
                    if (maximumAvailableLevel > Game.Instance.MaximumLevel + 1)
                    {
                        maximumAvailableLevel = Game.Instance.MaximumLevel + 1;
                    }
                }
            }
        }

        /// <summary>
        /// Clamped by the same rule as MaximumAvailableLevel, so increments past MaximumLevel + 1
        /// stop there.
        /// </summary>
        public int CurrentLevel
        {
            get
            {
                return currentLevel;
            }
            set
            {
                currentLevel = value;
                if (currentLevel < Game.Instance.MinimalLevel)
                {
                    currentLevel = Game.Instance.MinimalLevel;
                }
                else
                {
                    if (currentLevel > Game.Instance.MaximumLevel + 1)
                    {
                        currentLevel = Game.Instance.MaximumLevel + 1;
                    }
                }
            }
        }

        public List<int> StarsInLevels { get => starsInLevels; set => starsInLevels = value; }

        public List<AchievedObject> Objectives { get => objectives; set => objectives = value; }

        public List<AchievedObject> ObjectivesAvailableEventStates { get => objectivesAvailableEventStates; set => objectivesAvailableEventStates = value; }

        public List<AchievedObject> ObjectivesAchievedEventStates { get => objectivesAchievedEventStates; set => objectivesAchievedEventStates = value; }

        public List<int> CollectedWildCardsInLevelsCount { get => collectedWildCardsInLevelsCount; set => collectedWildCardsInLevelsCount = value; }

        public List<GameplayCardState> CollectedWildCards { get => collectedWildCards; set => collectedWildCards = value; }

        public List<AchievedObject> SkillsEmerged { get => skillsEmerged; set => skillsEmerged = value; }

        public List<int> CurrentSkillsCount { get => currentSkillsCount; set => currentSkillsCount = value; }

        public List<int> CurrentSkillsCooldonwTime { get => currentSkillsCooldownTime; set => currentSkillsCooldownTime = value; }

        public List<AchievedObject> Items { get => items; set => items = value; }

        public List<TrophyData> TrophiesData { get => trophiesData; set => trophiesData = value; }

        public List<int> MiniGamesComplite { get => miniGamesComplite; set => miniGamesComplite = value; }

        public List<AchievedObject> ComicsShowedStates { get => comicsShowedStates; set => comicsShowedStates = value; }

        public List<AchievedObject> DialogsShowedStates { get => dialogsShowedStates; set => dialogsShowedStates = value; }

        public List<AchievedObject> TutorialPagesOnMapStates { get => tutorialPagesOnMapStates; set => tutorialPagesOnMapStates = value; }

        public bool IsFateSelectionAvailable { get => isFateSelectionAvailable; set => isFateSelectionAvailable = value; }

        public FateTypes FateTypeSelected { get => fateTypeSelected; set => fateTypeSelected = value; }

        public int SelectedShirtIndex { get => selectedShirtIndex; set => selectedShirtIndex = value; }
        public int SelectedSuitIndex { get => selectedSuitIndex; set => selectedSuitIndex = value; }

        public float MusicVolumeValue
        {
            get
            {
                return musicVolumeValue;
            }
            set
            {
                // Stores the value before refreshing, so AudioController reads the new volume;
                // without an AudioController instance only the field changes.
                musicVolumeValue = value;

                if (AudioController.Instance != null)
                {
                    AudioController.Instance.Refresh();
                }                
            }
        }

        public float SoundVolumeValue
        {
            get
            {
                return soundVolumeValue;
            }
            set
            {
                // Same refresh rule as MusicVolumeValue.
                soundVolumeValue = value;

                if (AudioController.Instance != null)
                {
                    AudioController.Instance.Refresh();
                }               
            }
        }
        public bool IsFullScreenEnable { get => isFullScreenEnable; set => isFullScreenEnable = value; }
        public bool IsCursorEnable { get => isCursorEnable; set => isCursorEnable = value; }

        #endregion

        #region Currency
        /// <summary>
        /// Returns the first currency whose Type matches, or null when the profile has none of that
        /// type.
        /// </summary>
        public Currency GetCurrency(CurrencyTypes type)
        {
            for (int index = 0; index < Currencies.Count; index++)
            {
                if (Currencies[index].Type == type)
                {
                    return Currencies[index];
                }
            }

            return null;
        }
        /// <summary>
        /// Adds to every entry of the given type; when none matches, nothing changes but the
        /// profile is still saved.
        /// </summary>
        public void AddCurrency(CurrencyTypes type, int quantity)
        {
            for (int index = 0; index < Currencies.Count; index++)
            {
                if (Currencies[index].Type == type)
                {
                    Currencies[index].Quantity += quantity;
                }
            }

            ProfilesController.Instance.SaveProfilesData();
        }
        /// <summary>
        /// Same as the overload above, taking type and amount from the given Currency.
        /// </summary>
        public void AddCurrency(Currency currency)
        {
            for (int index = 0; index < Currencies.Count; index++)
            {
                if (Currencies[index].Type == currency.Type)
                {
                    Currencies[index].Quantity += currency.Quantity;
                }
            }

            ProfilesController.Instance.SaveProfilesData();
        }

        /// <summary>
        /// Subtracts without a lower bound, so the quantity can go below zero; saves even when no
        /// entry matches.
        /// </summary>
        public void RemoveCurrency(CurrencyTypes type, int quantity)
        {
            for (int index = 0; index < Currencies.Count; index++)
            {
                if (Currencies[index].Type == type)
                {                    
                   Currencies[index].Quantity -= quantity;
                }
            }

            ProfilesController.Instance.SaveProfilesData();
        }
        /// <summary>
        /// Same as the overload above, taking type and amount from the given Currency.
        /// </summary>
        public void RemoveCurrency(Currency currency)
        {
            for (int index = 0; index < Currencies.Count; index++)
            {
                if (Currencies[index].Type == currency.Type)
                {               
                    Currencies[index].Quantity -= currency.Quantity;
                }
            }

            ProfilesController.Instance.SaveProfilesData();
        }

        #endregion

        #region Levels
        /// <summary>
        /// Moves to the next level and extends unlocked progress; example: current 3, maximum 3,
        /// four star entries become current 4, maximum 4, five entries... with three entries they
        /// become four.
        /// </summary>
        public void IncreaseLevel()
        {
            CurrentLevel++;

            // CurrentLevel has already been clamped by its setter, so the maximum is raised only
            // to a clamped value.
            if(CurrentLevel > MaximumAvailableLevel)
            {
                MaximumAvailableLevel = CurrentLevel;
            }
            // Appends at most one star slot per call, so StarsInLevels grows in step with
            // MaximumAvailableLevel.
            if(StarsInLevels.Count < MaximumAvailableLevel)
            {
                StarsInLevels.Add(0);
            }

            ProfilesController.Instance.SaveProfilesData();
        }
        #endregion

        #region Objectives
        /// <summary>
        /// Returns the first objective with the given Id, or null; the getters for the other state
        /// lists below follow the same pattern.
        /// </summary>
        public AchievedObject GetObjectiveWithId(int id)
        {
            for (int index = 0; index < Objectives.Count; index++)
            {
                if (Objectives[index].Id == id)
                {
                    return Objectives[index];
                }
            }

            return null;
        }
        /// <summary>
        /// Marks the first objective with this Id achieved; the save runs whether or not one was
        /// found.
        /// </summary>
        public void AchieveObjectiveWithId(int id)
        {
            for (int index = 0; index < Objectives.Count; index++)
            {
                if (Objectives[index].Id == id)
                {
                    Objectives[index].Achieved = true;
                    break;
                }
            }

            ProfilesController.Instance.SaveProfilesData();
        }

        public AchievedObject GetObjectiveAvailableEventStateWithId(int id)
        {
            for (int index = 0; index < ObjectivesAvailableEventStates.Count; index++)
            {
                if (ObjectivesAvailableEventStates[index].Id == id)
                {
                    return ObjectivesAvailableEventStates[index];
                }
            }

            return null;
        }
        /// <summary>
        /// Changes only the first matching entry and saves only when one is found; an unknown id
        /// does nothing.
        /// </summary>
        public void SetObjectiveAvailableEventStateWithId(int id, bool value)
        {
            for (int index = 0; index < ObjectivesAvailableEventStates.Count; index++)
            {
                if (ObjectivesAvailableEventStates[index].Id == id)
                {            
                    ObjectivesAvailableEventStates[index].Achieved = value;

                    ProfilesController.Instance.SaveProfilesData();

                    return;
                }
            }
        }

        public AchievedObject GetObjectiveAchievedEventStateWithId(int id)
        {
            for (int index = 0; index < ObjectivesAchievedEventStates.Count; index++)
            {
                if (ObjectivesAchievedEventStates[index].Id == id)
                {
                    return ObjectivesAchievedEventStates[index];
                }
            }

            return null;
        }
        /// <summary>
        /// After saving, reruns CheckAllTrophies, since trophies depend on how many achieved-event
        /// states are set.
        /// </summary>
        public void SetObjectiveAchievedEventStateWithId(int id, bool value)
        {
            for (int index = 0; index < ObjectivesAchievedEventStates.Count; index++)
            {
                if (ObjectivesAchievedEventStates[index].Id == id)
                {
                    ObjectivesAchievedEventStates[index].Achieved = value;

                    ProfilesController.Instance.SaveProfilesData();

                    CheckAllTrophies();


                    return;
                }
            }
        }
        #endregion

        #region Skills
        public AchievedObject GetSkillEmergedStateWithId(int id)
        {
            for (int index = 0; index < SkillsEmerged.Count; index++)
            {
                if (SkillsEmerged[index].Id == id)
                {
                    return SkillsEmerged[index];
                }
            }

            return null;
        }
        public void SetSkillEmergedStateWitId(int id, bool value)
        {
            for (int index = 0; index < SkillsEmerged.Count; index++)
            {
                if (SkillsEmerged[index].Id == id)
                {
                    SkillsEmerged[index].Achieved = value;

                    ProfilesController.Instance.SaveProfilesData();

                    return;
                }
            }
        }

        /// <summary>
        /// Maps id to index id - 1; an id outside the list, such as 0, is caught and reads as 0.
        /// </summary>
        public int GetCurrentSkillCountWithId(int id)
        {
            try
            {
                return CurrentSkillsCount[id - 1];
            }catch
            {
                return 0;
            }           
        }
        /// <summary>
        /// An out-of-range id is caught, so nothing is stored and no save happens.
        /// </summary>
        public void SetCurrentSkillCountWithId(int id, int value)
        {
            try
            {
                CurrentSkillsCount[id - 1] = value;

                ProfilesController.Instance.SaveProfilesData();
            }
            catch
            {
                
            }
        }

        /// <summary>
        /// Same id - 1 mapping and 0 fallback as GetCurrentSkillCountWithId.
        /// </summary>
        public int GetCurrentSkillCooldonwTimeWithId(int id)
        {
            try
            {
                return CurrentSkillsCooldonwTime[id - 1];
            }
            catch
            {
                return 0;
            }
        }
        /// <summary>
        /// Out-of-range ids are caught, skipping both the write and the save.
        /// </summary>
        public void SetCurrentSkillCooldownTimeWithId(int id, int value)
        {
            try
            {
                CurrentSkillsCooldonwTime[id - 1] = value;

                ProfilesController.Instance.SaveProfilesData();
            }
            catch
            {
                
            }
        }
        #endregion

        #region WildCards
        /// <summary>
        /// Reads index level - 1 with no catch, so a level outside the list throws, unlike the
        /// setter below.
        /// </summary>
        public int GetCollectedWildCardsInLevelsCount(int level)
        {
                return CollectedWildCardsInLevelsCount[level - 1];            
        }
        /// <summary>
        /// Out-of-range levels are caught, skipping the write and the save.
        /// </summary>
        public void SetCollectedWildCardsInLevelsCount(int level, int value)
        {
            try
            {
                CollectedWildCardsInLevelsCount[level - 1] = value;

                ProfilesController.Instance.SaveProfilesData();
            }
            catch
            {
                
            }
        }
        /// <summary>
        /// Adds one to the level's counter at index level - 1; out-of-range levels are caught and
        /// nothing is saved.
        /// </summary>
        public void IncreaseColledctedWildCardsInLevelsCount(int level)
        {
            try
            {
                CollectedWildCardsInLevelsCount[level - 1]++;

                ProfilesController.Instance.SaveProfilesData();
            }
            catch
            {

            }
        }

        /// <summary>
        /// Appends without a duplicate check, so the same state can be collected more than once.
        /// </summary>
        public void AddWildCardToCollectedWildCards(GameplayCardState value)
        {
            CollectedWildCards.Add(value);

            ProfilesController.Instance.SaveProfilesData();
        }
        /// <summary>
        /// First tries removal through the list's own equality check; if that finds nothing, falls
        /// back to the first card with the same Suit and Value.
        /// </summary>
        public void RemoveWildCardFromCollectedWildCards(GameplayCardState value)
        {
            if (CollectedWildCards.Contains(value))
            {
                CollectedWildCards.Remove(value);

                ProfilesController.Instance.SaveProfilesData();
            }
            else
            {
                // Removes only the first Suit and Value match and saves only when a card is
                // removed.
                for (int index = 0; index < CollectedWildCards.Count; index++)
                {
                    if(CollectedWildCards[index].Suit == value.Suit && CollectedWildCards[index].Value == value.Value)
                    {
                        CollectedWildCards.RemoveAt(index);

                        ProfilesController.Instance.SaveProfilesData();

                        return;
                    }
                }
            }
        }
        #endregion

        #region Items
        public AchievedObject GetItemStateWithId(int id)
        {
            for (int index = 0; index < Items.Count; index++)
            {
                if (Items[index].Id == id)
                {
                    return Items[index];
                }
            }

            return null;
        }
        /// <summary>
        /// After saving, reruns CheckAllTrophies, since one trophy depends on all items being
        /// achieved.
        /// </summary>
        public void SetItemStateWithId(int id, bool value)
        {
            for (int index = 0; index < Items.Count; index++)
            {
                if (Items[index].Id == id)
                {
                    Items[index].Achieved = value;

                    ProfilesController.Instance.SaveProfilesData();

                    CheckAllTrophies();   

                    return;
                }
            }
        }
        #endregion

        #region Trophies
        /// <summary>
        /// Counts achieved entries in ObjectivesAchievedEventStates and Items, grants a trophy for
        /// each list that is fully achieved, then lets every TrophyData run its own Check.
        /// </summary>
        public void CheckAllTrophies()
        {
            int achievedObjectsCount = 0;
            int achievedItemsCount = 0;

            for (int index = 0; index < ObjectivesAchievedEventStates.Count; index++)
            {
                if (ObjectivesAchievedEventStates[index].Achieved == true)
                {
                    achievedObjectsCount++;
                }
            }
            // An empty list also passes this test, because 0 achieved equals a count of 0.
            if (achievedObjectsCount == ObjectivesAchievedEventStates.Count)
            {
                // Goes through ProfilesController.Instance.CurrentProfile rather than this
                // instance, and adds one on every call that finds all entries achieved.
                ProfilesController.Instance.CurrentProfile.IncreaseTrophyQuanity(TrophiesTypes.TrophiesType9, 1);

            }

            for (int index = 0; index < Items.Count; index++)
            {
                if (Items[index].Achieved == true)
                {
                    achievedItemsCount++;
                }
            }
            if (achievedItemsCount == Items.Count)
            {
                ProfilesController.Instance.CurrentProfile.IncreaseTrophyQuanity(TrophiesTypes.TrophiesType11, 1);
            }

            for (int index = 0; index < TrophiesData.Count; index++)
            {
                TrophiesData[index].Check();
            }
        }
        /// <summary>
        /// Raises the first trophy of the given type and saves; an unknown type leaves everything
        /// unchanged and unsaved.
        /// </summary>
        public void IncreaseTrophyQuanity(TrophiesTypes type, int value)
        {
            for (int index = 0; index < TrophiesData.Count; index++)
            {
                if (TrophiesData[index].Type == type)
                {
                    TrophiesData[index].IncreaseQuanity(value);

                    ProfilesController.Instance.SaveProfilesData();

                    return;
                }
            }
        }

        /// <summary>
        /// Returns the first trophy of the given type, or null.
        /// </summary>
        public TrophyData GetTrophy(TrophiesTypes type)
        {
            for (int index = 0; index < TrophiesData.Count; index++)
            {
                if (TrophiesData[index].Type == type)
                {
                    return TrophiesData[index];                   
                }
            }

            return null;
        }
        /// <summary>
        /// Changes only the first matching trophy's Showed flag and saves only when one is found.
        /// </summary>
        public void SetTrophyShowedState(TrophiesTypes type, bool value)
        {
            for (int index = 0; index < TrophiesData.Count; index++)
            {
                if (TrophiesData[index].Type == type)
                {
                    TrophiesData[index].Showed = value;

                    ProfilesController.Instance.SaveProfilesData();

                    return;
                }
            }
        }
        #endregion

        #region Extras
        /// <summary>
        /// True only when the index is stored in MiniGamesComplite.
        /// </summary>
        public bool GetComliteStatusMiniGameWithIndex(int index)
        {
            if (MiniGamesComplite.Contains(index))
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        /// <summary>
        /// A repeated index is ignored, so the trophy is raised once per mini-game.
        /// </summary>
        public void SetCompliteStatusMiniGameWithIndex(int index)
        {
            if (!MiniGamesComplite.Contains(index))
            {
               MiniGamesComplite.Add(index);

                // No separate save is made here; the save comes from IncreaseTrophyQuanity, which
                // saves only when a TrophiesType2 entry exists.
                IncreaseTrophyQuanity(TrophiesTypes.TrophiesType2, 1);

            }
        }
        #endregion

        #region Comics
        public AchievedObject GetComicsShowedStateWithId(int id)
        {
            for (int index = 0; index < ComicsShowedStates.Count; index++)
            {
                if (ComicsShowedStates[index].Id == id)
                {
                    return ComicsShowedStates[index];
                }
            }

            return null;
        }
        /// <summary>
        /// Sets the first matching comic state and saves; an unknown id does nothing.
        /// </summary>
        public void SetComicsShowedStateWithId(int id, bool value)
        {
            for (int index = 0; index < ComicsShowedStates.Count; index++)
            {
                if (ComicsShowedStates[index].Id == id)
                {
                    ComicsShowedStates[index].Achieved = value;

                    ProfilesController.Instance.SaveProfilesData();

                    return;
                }
            }
        }
        #endregion

        #region Dialogs
        public AchievedObject GetDialogsShowedStateWithId(int id)
        {
            for (int index = 0; index < DialogsShowedStates.Count; index++)
            {
                if (DialogsShowedStates[index].Id == id)
                {
                    return DialogsShowedStates[index];
                }
            }

            return null;
        }
        /// <summary>
        /// Sets the first matching dialog state and saves; an unknown id does nothing.
        /// </summary>
        public void SetDialogsShowedStateWithId(int id, bool value)
        {
            for (int index = 0; index < DialogsShowedStates.Count; index++)
            {
                if (DialogsShowedStates[index].Id == id)
                {
                    DialogsShowedStates[index].Achieved = value;

                    ProfilesController.Instance.SaveProfilesData();

                    return;
                }
            }
        }
        #endregion

        #region Tutorial
        public AchievedObject GetTutorialPagesOnMapStatesWithId(int id)
        {
            for (int index = 0; index < TutorialPagesOnMapStates.Count; index++)
            {
                if (TutorialPagesOnMapStates[index].Id == id)
                {
                    return TutorialPagesOnMapStates[index];
                }
            }

            return null;
        }
        /// <summary>
        /// Sets the first matching tutorial page state and saves; an unknown id does nothing.
        /// </summary>
        public void SetTutorialPagesOnMapStatesWithId(int id, bool value)
        {
            for (int index = 0; index < TutorialPagesOnMapStates.Count; index++)
            {
                if (TutorialPagesOnMapStates[index].Id == id)
                {
                    TutorialPagesOnMapStates[index].Achieved = value;

                    ProfilesController.Instance.SaveProfilesData();

                    return;
                }
            }
        }
        #endregion
    }
}
