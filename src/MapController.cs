/*
 * Drives the world map: it unlocks world buttons, scrolls to the player's current world, opens a
 * world's level holder through the MapLevel buttons, and sequences objectives and map tutorial
 * pages. Start reads the current profile from ProfilesController and the last chosen world kept on
 * Game, and reopens that world unless the current level is listed in LevelsRedirectToMap.
 * SetWorldId records the world on Game before EnableLevelHolder and the MapLevel.Initialize calls,
 * because both read Game.Instance.LastChoosedWorld. Objectives queued through AddObjectiveToQueue
 * are released one per AvailableNextObjective call, and once none remain the first unseen unlocked
 * tutorial page is shown.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using UnityEngine.UI;

namespace Solitaire
{
    public class MapController : MonoBehaviour
    {
        static MapController instance;
        public static MapController Instance { get => instance; set => instance = value; }
        [SerializeField] ScrollRectMover scrollRectMover;
        public ScrollRectMover ScrollRectMover { get => scrollRectMover; set => scrollRectMover = value; }
        [Space, SerializeField] List<MapLevel> levels;
        public List<MapLevel> Levels { get => levels; set => levels = value; }
        [Space, SerializeField] List<MapObjective> objectives;
        public List<MapObjective> Objectives { get => objectives; set => objectives = value; }
        [Space, SerializeField] List<MapObjective> objectivesQueue;
        public List<MapObjective> ObjectivesQueue { get => objectivesQueue; set => objectivesQueue = value; }
        [Space, SerializeField] Animator levelHolder;
        public Animator LevelHolder { get => levelHolder; set => levelHolder = value; }
        /// <summary>
        /// Holds one content position per world, indexed by world; SetStartScrollPosition reads the
        /// entry for the player's furthest world, so it needs MaximumLevel / LevelInWorldCount
        /// entries.
        /// </summary>
        [Space, SerializeField] List<Vector3> scrollPosition;
        public List<Vector3> ScrollPosition { get => scrollPosition; set => scrollPosition = value; }
        [Space, SerializeField] TMP_Text worldNameText;
        public TMP_Text WorldNameText { get => worldNameText; set => worldNameText = value; }
        [Space, SerializeField] TMP_Text starsCountInWorld;
        public TMP_Text StarsCountInWorld { get => starsCountInWorld; set => starsCountInWorld = value; }
        [Space, SerializeField] GameObject warningWindow;
        public GameObject WarningWindow { get => warningWindow; set => warningWindow = value; }
        [Space, SerializeField] GameObject continueButton;
        public GameObject ContinueButton { get => continueButton; set => continueButton = value; }
        [Space, SerializeField] GameObject buttonCloseHolder;
        public GameObject ButtonCloseHolder { get => buttonCloseHolder; set => buttonCloseHolder = value; }
        /// <summary>
        /// Entries are matched by the name "World N Opened", with N counted from 1; each match's
        /// MainEvent is invoked to show world N as unlocked.
        /// </summary>
        [Space, SerializeField] List<CustomEvent> enableWorldButtons;
        public List<CustomEvent> EnableWorldButtons { get => enableWorldButtons; set => enableWorldButtons = value; }
        /// <summary>
        /// If the profile's current level is in this list, Start leaves the level holder closed
        /// instead of reopening the last chosen world.
        /// </summary>
        [Space, Header("Other"), SerializeField] List<int> levelsRedirectToMap;
        public List<int> LevelsRedirectToMap { get => levelsRedirectToMap; set => levelsRedirectToMap = value; }
        [Space, SerializeField] ScrollPosition scrollPositionLevels;
        public ScrollPosition ScrollPositionLevels { get => scrollPositionLevels; set => scrollPositionLevels = value; }
        public void StartDialog(int i)
        {
            DialogsController.Instance.EnablePage(i);
        }
        void Awake()
        {
            Instance = this;
        }
        void Start()
        {
            DialogsController.Instance.Initialize();
            // A remembered world (not -1) is reopened only when the current level is not one of
            // the redirect levels.
            if(!LevelsRedirectToMap.Contains(ProfilesController.Instance.CurrentProfile.CurrentLevel))
            {
                if(Game.Instance.LastChoosedWorld >= 0) SetWorldId(Game.Instance.LastChoosedWorld);
            }
            // Continue is shown while the furthest unlocked level is within MaximumLevel; once it
            // passes MaximumLevel, as SetStartScrollPosition also allows for, the button is
            // hidden.
            ContinueButton.SetActive(ProfilesController.Instance.CurrentProfile.MaximumAvailableLevel <= Game.Instance.MaximumLevel);
            InitializeWorldButtons();
            StartCoroutine(SetStartScrollPosition());
        }
        void InitializeWorldButtons ()
        {
            if(EnableWorldButtons.Count > 0)
            {
                // World i is unlocked when i <= (MaximumAvailableLevel - 1) / LevelInWorldCount; a
                // furthest level of 41 with 40 per world gives 1, so worlds 1 and 2 are enabled.
                for(int i = 0; i < Game.Instance.MaximumLevel / Game.Instance.LevelInWorldCount; i++)
                {
                    if(i <= (ProfilesController.Instance.CurrentProfile.MaximumAvailableLevel - 1) / Game.Instance.LevelInWorldCount)
                    {
                        for(int i2 = 0; i2 < EnableWorldButtons.Count; i2++)
                        {
                            if(EnableWorldButtons[i2] != null)
                            {
                                if(EnableWorldButtons[i2].Name == "World " + (i + 1).ToString() + " Opened")
                                {
                                    InitializeWorldButton(i2);
                                }
                            }                        
                        }
                    }
                }
            }
        }
        /// <summary>
        /// A missing entry or event is logged as an error rather than thrown; the caller has
        /// already checked the entry for null.
        /// </summary>
        void InitializeWorldButton(int index)
        {
            if(EnableWorldButtons.Count > 0 && EnableWorldButtons[index] != null && EnableWorldButtons[index].MainEvent != null)
            {
                EnableWorldButtons[index].MainEvent.Invoke();
            }
            else
            {
                Debug.LogError("Check element EnabledWorldButtons is not null");
            }       
        }
        void Update()
        {
            // The R key reloads the map scene from scratch.
            if(Input.GetKeyDown(KeyCode.R))
            {
                ScenesController.LoadScene(Scenes.Map);
            }
        }
        public IEnumerator SetStartScrollPosition()
        {
            // The content position is applied one frame after Start rather than during it.
            yield return null;
            // Gives the world of the furthest unlocked level as (max - 1) / count, so 45 gives 1.
            // Past MaximumLevel, 2 is subtracted instead: 201 gives 199 / 40 = 4, the last of five
            // positions, not 5.
            int worldIndex = (ProfilesController.Instance.CurrentProfile.MaximumAvailableLevel - (ProfilesController.Instance.CurrentProfile.MaximumAvailableLevel > Game.Instance.MaximumLevel ? 2 : 1)) / Game.Instance.LevelInWorldCount;
            ScrollRectMover.ScrollRect.content.localPosition = new Vector3(ScrollPosition[worldIndex].x, ScrollPosition[worldIndex].y);
        }
        /// <summary>
        /// The world is stored first because EnableLevelHolder and MapLevel.Initialize read it; if
        /// EnableLevelHolder resets it to -1, the level buttons are not refreshed.
        /// </summary>
        public void SetWorldId(int WorldId)
        {
            Game.Instance.LastChoosedWorld = WorldId;
            EnableLevelHolder(true);
            WorldNameText.text = Localizator.GetText("world_" + (WorldId + 1).ToString() + "_name");
            if(Game.Instance.LastChoosedWorld >= 0)
            {
                for(int i = 0; i < Levels.Count; i++)
                {
                    Levels[i].Initialize();
                }
            }
        }
        public void EnableLevelHolder(bool value)
        {
            // Ignored while a window such as the pause window is open, unless a tutorial is
            // running.
            if(!Game.Instance.AnyWindowActive || TutorialController.Instance.TutorialIsActive())
            {
                if(value)
                {
                    // A result of 0 or more is used as the 0-based global index of a starless
                    // level in the previous world; in that case the warning is shown and the
                    // choice is cleared.
                    if(ProfilesController.Instance.CheckingLevelsWithZeroStars(Game.Instance.LastChoosedWorld - 1) >= 0)
                    {
                        WarningWindow.SetActive(true);
                        Game.Instance.LastChoosedWorld = -1;
                        return;
                    }
                    else
                    {
                        // Scrolls to the first starless level of this world by its number within
                        // the world: index 45 with 40 per world gives 45 % 40 + 1 = 6, and -1
                        // (none found) gives 0.
                        ScrollPositionLevels.ScrollTo((ProfilesController.Instance.CheckingLevelsWithZeroStars(Game.Instance.LastChoosedWorld) % Game.Instance.LevelInWorldCount) + 1);
                        StarsCountInWorld.text = GetStarsInWorld().ToString();
                        buttonCloseHolder.SetActive(true);
                        LevelHolder.Play("ShowHolder");
                    }
                }
                else
                {
                    // Clearing the choice stops Start from reopening this world on the next map
                    // load.
                    Game.Instance.LastChoosedWorld = -1;
                    LevelHolder.Play("HideHolder");
                }
            }
        }
        public void GoToLastOpenLevel()
        {
            // Worlds are searched in order for the first starless level, and its world is taken
            // from index / count. If none is found, LastChoosedWorld keeps its old value and the
            // index holds the last world's result.
            int zeroStarLevelIndex = 0;
            for(int i = 0; i < Game.Instance.MaximumLevel / Game.Instance.LevelInWorldCount; i++)
            {
                zeroStarLevelIndex = ProfilesController.Instance.CheckingLevelsWithZeroStars(i);
                if(zeroStarLevelIndex >= 0)
                {
                    Game.Instance.LastChoosedWorld = zeroStarLevelIndex / Game.Instance.LevelInWorldCount;
                    break;
                }
            }
            if(Game.Instance.LastChoosedWorld >= 0)
            {
                for(int i = 0; i < Levels.Count; i++)
                {
                    // Button ids are 1-based within a world, so id + count * world is the 1-based
                    // global number; id 6 in world 1 gives 46, which matches index 45 + 1.
                    if(Levels[i].Id + Game.Instance.LevelInWorldCount * Game.Instance.LastChoosedWorld == zeroStarLevelIndex + 1)
                    {
                        Levels[i].Initialize();
                        // Initialize must run first because RequestLoadLevel loads only when
                        // Available, which Initialize sets.
                        Levels[i].RequestLoadLevel();
                        break;
                    }
                }
            }
        }
        int GetStarsInWorld()
        {
            // -1 signals that no world is chosen.
            if(Game.Instance.LastChoosedWorld < 0)
            {
                return -1;
            }
            int stars = 0;
            // Sums stars for indices world * count up to (world + 1) * count - 1, stopping at the
            // end of StarsInLevels; world 1 with 40 per world sums indices 40 to 79.
            for(int i = Game.Instance.LastChoosedWorld * Game.Instance.LevelInWorldCount; (i < ((Game.Instance.LastChoosedWorld + 1) * Game.Instance.LevelInWorldCount)) && (i < ProfilesController.Instance.CurrentProfile.StarsInLevels.Count); i++)
            {
                stars += ProfilesController.Instance.CurrentProfile.StarsInLevels[i];
            }
            return stars;
        }
        public void InitializeObjectives()
        {
            for(int i = 0; i < Objectives.Count; i++)
            {
                Objectives[i].Initialize();
            }
            AvailableNextObjective();
        }
        /// <summary>
        /// The queue is first-in first-out; AvailableNextObjective releases entries from the front.
        /// </summary>
        public void AddObjectiveToQueue(MapObjective value)
        {
            ObjectivesQueue.Add(value);
        }
        public void AvailableNextObjective()
        {
            // Releases one objective per call: the front entry's event is invoked and then
            // removed, so the next one waits for another call.
            if(ObjectivesQueue.Count > 0)
            {
                ObjectivesQueue[0].CurrentObjectiveEvent.Invoke();
                ObjectivesQueue.RemoveAt(0);
            }
            else
            {
                // Tutorial pages are considered only when the queue is empty and no dialog is
                // active. Pages are checked in list order, and the first unlocked page whose state
                // is missing or not achieved is shown and marked achieved, at most one per call.
                if(DialogsController.Instance.GetDialogIsActive() == false)
                {
                    for(int i = 0; i < TutorialController.Instance.Pages.Count; i++)
                    {
                        if(ProfilesController.Instance.CurrentProfile.MaximumAvailableLevel >= TutorialController.Instance.Pages[i].LevelIdToAvailable)
                        {
                            if(ProfilesController.Instance.CurrentProfile.GetTutorialPagesOnMapStatesWithId(TutorialController.Instance.Pages[i].Id) != null)
                            {
                                if(ProfilesController.Instance.CurrentProfile.GetTutorialPagesOnMapStatesWithId(TutorialController.Instance.Pages[i].Id).Achieved == false)
                                {
                                    TutorialController.Instance.EnablePage(TutorialController.Instance.Pages[i].Id);
                                    ProfilesController.Instance.CurrentProfile.SetTutorialPagesOnMapStatesWithId(TutorialController.Instance.Pages[i].Id, true);
                                    break;
                                }
                            }
                            else
                            {
                                // On a page's first showing a state entry is added before marking
                                // it, so the setter finds an entry for that id.
                                ProfilesController.Instance.CurrentProfile.TutorialPagesOnMapStates.Add(new AchievedObject(TutorialController.Instance.Pages[i].Id, false));
                                TutorialController.Instance.EnablePage(TutorialController.Instance.Pages[i].Id);
                                ProfilesController.Instance.CurrentProfile.SetTutorialPagesOnMapStatesWithId(TutorialController.Instance.Pages[i].Id, true);
                                break;
                            }
                        }
                    }
                }
            }
        }
        public void EnableOptionsWindow(bool value)
        {
            OptionsController.Instance.EnableOptionsWindows(value);
        }
        public void EnableStore(bool value)
        {
            StoreController.Instance.EnableStoryWindow(value);
        }
        public void LoadScene(string name)
        {  
            // Returning to the title clears the chosen world so the map opens without a level
            // holder next time.
            if(name == "Title")
            {
                Game.Instance.LastChoosedWorld = -1;
            }
            ScenesController.LoadSceneAsync(name);
        }
    }
}
