/*
 * A developer shortcut handler that survives scene loads only when a file named Cheats exists in
 * the data folder or the folder above it; otherwise it logs and destroys itself. Every frame, F1
 * toggles the debug window for the active scene. At most one keypad key per frame grants
 * currencies, completes trophies, unlocks levels with three stars, finishes the current gameplay
 * or minigame, or buys a configured store item. All changes go through the ProfilesController,
 * GameplayController, MinigameController and StoreController singletons.
 */
using System.IO;
using UnityEngine;

namespace Solitaire
{
    public class Cheats : MonoBehaviour
    {
        [SerializeField] private GameObject mapWindowObject;

        [Space]
        [SerializeField] private GameObject gameplayWindowObject;

        [Space]
        [SerializeField] private GameObject minigameWindowObject;

        [Space]
        [Header("Press 5")]
        [SerializeField] private int numberOfLevelsToOpen;

        [Space]
        [Header("Press 7")]
        [SerializeField] private StoreItem jokerItem;

        private void Awake()
        {
            if (File.Exists(Application.dataPath + "/Cheats") ||
                File.Exists(Application.dataPath + "/../Cheats"))
            {
                DontDestroyOnLoad(this.gameObject);
            }
            else
            {
                Debug.LogError("Cheats deastroy");
                Destroy(this.gameObject);
            }
        }

        private void Update()
        {
            // F1 is checked apart from the keypad chain below, so both can act in the same frame.
            if (Input.GetKeyDown(KeyCode.F1))
            {
                if(ScenesController.GetActiveSceneName() == Scenes.Map)
                {
                    // Only the current scene's window toggles and the other two are forced off; in
                    // any other scene all three close.
                    mapWindowObject.SetActive(!mapWindowObject.activeInHierarchy);
                    gameplayWindowObject.SetActive(false);
                    minigameWindowObject.SetActive(false);
                }
                else if(ScenesController.GetActiveSceneName() == Scenes.Gameplay)
                {
                    mapWindowObject.SetActive(false);
                    gameplayWindowObject.SetActive(!gameplayWindowObject.activeInHierarchy);
                    minigameWindowObject.SetActive(false);
                }
                else if (ScenesController.GetActiveSceneName() == Scenes.Minigame)
                {
                    mapWindowObject.SetActive(false);
                    gameplayWindowObject.SetActive(false);
                    minigameWindowObject.SetActive(!minigameWindowObject.activeInHierarchy);
                }
                else
                {
                    mapWindowObject.SetActive(false);
                    gameplayWindowObject.SetActive(false);
                    minigameWindowObject.SetActive(false);
                }
            }

            if (Input.GetKeyDown(KeyCode.KeypadPlus))
            {
                // Casts each integer from 0 to 20 to CurrencyTypes, adding 100000 for each of the
                // 21 values.
                for(int iType = 0; iType <= 20; iType++)
                {
                    ProfilesController.Instance.CurrentProfile.AddCurrency((CurrencyTypes)iType, 100000);
                }
            }
            else if (Input.GetKeyDown(KeyCode.KeypadPeriod))
            {
                // Raises trophy types 1 to 12 by their full QuantityToGet; CheckAllTrophies then
                // evaluates them.
                for (int iTrophy = 1; iTrophy <= 12; iTrophy++)
                {
                    ProfilesController.Instance.CurrentProfile.IncreaseTrophyQuanity((TrophiesTypes)iTrophy,
                        ProfilesController.Instance.CurrentProfile.GetTrophy((TrophiesTypes)iTrophy).QuantityToGet);
                }
                ProfilesController.Instance.CurrentProfile.CheckAllTrophies();
            }
            else if (Input.GetKeyDown(KeyCode.Keypad0))
            {
                if (ScenesController.GetActiveSceneName() == Scenes.Map)
                {
                    // Levels already available just get 3 stars. Each later index gives the last
                    // available level 3 stars and calls IncreaseLevel once.
                    for (int iLevel = 0; iLevel < Game.Instance.MaximumLevel; iLevel++)
                    {
                        if (iLevel < ProfilesController.Instance.CurrentProfile.MaximumAvailableLevel)
                        {
                            ProfilesController.Instance.CurrentProfile.StarsInLevels[iLevel] = 3;
                        }
                        else
                        {
                            ProfilesController.Instance.CurrentProfile.StarsInLevels[
                                ProfilesController.Instance.CurrentProfile.MaximumAvailableLevel - 1] = 3;
                            ProfilesController.Instance.CurrentProfile.IncreaseLevel();
                        }
                    }
                    // Moves the profile to the furthest unlocked level and reloads Map so it
                    // redraws with the new progress.
                    ProfilesController.Instance.CurrentProfile.CurrentLevel = ProfilesController.Instance.CurrentProfile.MaximumAvailableLevel;

                    ScenesController.LoadScene(Scenes.Map);
                }
                else if(ScenesController.GetActiveSceneName() == Scenes.Gameplay)
                {
                    StartCoroutine(GameplayController.Instance.MoveCardsToFinishPosition());
                }
                else if(ScenesController.GetActiveSceneName() == Scenes.Minigame)
                {
                    // StartCoroutine runs ShowLabel synchronously up to its first yield, so this
                    // loop ends only if that part removes the shown index from LabelIndices.
                    while (MinigameController.Instance.LabelIndices.Count > 0)
                    {
                        StartCoroutine(MinigameController.Instance.ShowLabel(MinigameController.Instance.LabelIndices[0]));
                    }
                }
            }
            else if (Input.GetKeyDown(KeyCode.Keypad1))
            {
                if(ScenesController.GetActiveSceneName() == Scenes.Map)
                {
                    // Completes only the newest level: it gets 3 stars, becomes the current level,
                    // and IncreaseLevel runs before Map reloads.
                    ProfilesController.Instance.CurrentProfile.StarsInLevels[
                        ProfilesController.Instance.CurrentProfile.MaximumAvailableLevel - 1] = 3;
                    ProfilesController.Instance.CurrentProfile.CurrentLevel = ProfilesController.Instance.CurrentProfile.MaximumAvailableLevel;
                    ProfilesController.Instance.CurrentProfile.IncreaseLevel();

                    ScenesController.LoadScene(Scenes.Map);
                }
                else if(ScenesController.GetActiveSceneName() == Scenes.Gameplay)
                {
                    StartCoroutine(GameplayController.Instance.MoveCardsToFinishPosition());
                }
            }
            else if (Input.GetKeyDown(KeyCode.Keypad5))
            {
                // On Map this repeats the single-level unlock numberOfLevelsToOpen times; in
                // Gameplay it finishes the board once and stops.
                for (int iLevel = 0; iLevel < numberOfLevelsToOpen; iLevel++)
                {
                    if (ScenesController.GetActiveSceneName() == Scenes.Map)
                    {
                        ProfilesController.Instance.CurrentProfile.StarsInLevels[
                            ProfilesController.Instance.CurrentProfile.MaximumAvailableLevel - 1] = 3;
                        ProfilesController.Instance.CurrentProfile.CurrentLevel = ProfilesController.Instance.CurrentProfile.MaximumAvailableLevel;
                        ProfilesController.Instance.CurrentProfile.IncreaseLevel();

                        ScenesController.LoadScene(Scenes.Map);
                    }
                    else if (ScenesController.GetActiveSceneName() == Scenes.Gameplay)
                    {
                        StartCoroutine(GameplayController.Instance.MoveCardsToFinishPosition());
                        break;
                    }
                }
            }
            else if (Input.GetKeyDown(KeyCode.Keypad7))
            {
                if (jokerItem != null && ScenesController.GetActiveSceneName() == Scenes.Gameplay)
                {
                    // Buys the configured item through the store's normal confirm path, and only
                    // in Gameplay.
                    StoreController.Instance.CurrentItem = jokerItem;
                    StoreController.Instance.ConfirmBuyItem();
                }
            }
        }
    }
}
