/*
 * Keeps the list of player profiles and the active one, stores them as JSON in the persistent data
 * folder, and runs the profile menu windows. On Start it loads the saved data. With no profiles it
 * waits for the Title scene and then opens the create window; otherwise it restores the active
 * profile and applies that profile's cursor and screen settings. Create, delete and select each
 * change ProfilesData, refresh the profile buttons and the add/delete button states, and then save
 * the whole file. Other controllers read the active profile through the static Instance and
 * CurrentProfile.
 */
#region Usings

using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization.Json;
using UnityEngine;
using UnityEngine.SceneManagement;
using TMPro;

#endregion

namespace Solitaire
{
    public class ProfilesController : MonoBehaviour
    {
        #region StaticAccess

        /// <summary>
        /// Set in Awake on an object that survives scene loads, so controllers in any scene reach
        /// the profiles through this reference.
        /// </summary>
        private static ProfilesController instance;

        public static ProfilesController Instance { get => instance; set => instance = value; }

        #endregion

        #region ProfilesMenu
        
        /// <summary>
        /// LoadProfilesData replaces this whole object when the saved file reads; otherwise the
        /// inspector-assigned value stays in use.
        /// </summary>
        [SerializeField] private ProfilesData profilesData;
        public ProfilesData ProfilesData { get => profilesData; set => profilesData = value; }
        
        [Space]
        [SerializeField] private Profile currentProfile;
        /// <summary>
        /// Assigning runs AudioController.Instance.Refresh, so the audio controller must exist
        /// whenever a profile is set, including in Initialize, CreateProfile, DeleteProfile and
        /// SelectProfile.
        /// </summary>
        public Profile CurrentProfile { get => currentProfile; set { currentProfile = value; AudioController.Instance.Refresh(); } }
        
        [Space][Header("Windows")]
        [SerializeField] private GameObject profilesWindowObject;
        public GameObject ProfilesWindowObject { get => profilesWindowObject; set => profilesWindowObject = value; }
        [SerializeField] private GameObject createProfileWindowObject;
        public GameObject CreateProfileWindowObject { get => createProfileWindowObject; set => createProfileWindowObject = value; }
        [SerializeField] private GameObject deleteProfileWindowObject;
        public GameObject DeleteProfileWindowObject { get => deleteProfileWindowObject; set => deleteProfileWindowObject = value; }

        /// <summary>
        /// A fixed pool of buttons that ResetProfilesButtonsState fills in profile order, so the
        /// pool needs at least as many buttons as there can be profiles.
        /// </summary>
        [Space][Header("Profiles Window")]
        [SerializeField] private List<ProfileButton> profilesButtons;
        public List<ProfileButton> ProfilesButtons { get => profilesButtons; set => profilesButtons = value; }
        [SerializeField] private MultipleButtonState addProfileButtonState;
        public MultipleButtonState AddProfileButtonState { get => addProfileButtonState; set => addProfileButtonState = value; }
        [SerializeField] private MultipleButtonState deleteProfileButtonState;
        public MultipleButtonState DeleteProfileButtonState { get => deleteProfileButtonState; set => deleteProfileButtonState = value; }

        [Space][Header("Create Profile Window")]
        [SerializeField] private TMP_InputField profileNameInputField;
        public TMP_InputField ProfileNameInputField { get => profileNameInputField; set => profileNameInputField = value; }
        [SerializeField] private MultipleButtonState addProfileButtonCreateProfileWindow;
        public MultipleButtonState AddProfileButtonCreateProfileWindow { get => addProfileButtonCreateProfileWindow; set => addProfileButtonCreateProfileWindow = value; }
        [SerializeField] private MultipleButtonState closeProfileButtonCreateProfileWindow;
        public MultipleButtonState CloseProfileButtonCreateProfileWindow { get => closeProfileButtonCreateProfileWindow; set => closeProfileButtonCreateProfileWindow = value; }
        /// <summary>
        /// Shown while the typed name matches an existing profile.
        /// </summary>
        [SerializeField] private GameObject extraCreateProfileWindowTextObject;
        public GameObject ExtraCreateProfileWindowTextObject { get => extraCreateProfileWindowTextObject; set => extraCreateProfileWindowTextObject = value; }

        [Space][Header("Delete Profile Window")]
        [SerializeField] private TMP_Text deleteProfileWindowText;
        public TMP_Text DeleteProfileWindowText { get => deleteProfileWindowText; set => deleteProfileWindowText = value; }

        #endregion

        #region Monobehaviour

        /// <summary>
        /// Initialize runs in Start rather than here, so it runs after the Awake calls of the
        /// objects in the loaded scene.
        /// </summary>
        private void Awake()
        {
            Instance = this;

            DontDestroyOnLoad(gameObject);
        }

        private void Start()
        {
            Initialize();
        }

        #endregion

        #region Methods

        /// <summary>
        /// Returns the global index of the first level in the given world that has zero stars, or
        /// -1 for a negative world or when no level qualifies. The scan runs from worldId *
        /// LevelInWorldCount up to the next world's first index and stops early at the end of
        /// StarsInLevels. Example: with 10 levels per world and worldId 1, indices 10 to 19 are
        /// checked; if StarsInLevels holds 13 entries and entry 12 is 0, the result is 12.
        /// </summary>
        public int CheckingLevelsWithZeroStars(int worldId)
        {
            if (worldId < 0)
            {
                return -1;
            }
            for (int i = worldId * Game.Instance.LevelInWorldCount; i < (worldId + 1) * Game.Instance.LevelInWorldCount && i < CurrentProfile.StarsInLevels.Count; i++)
            {
                if (CurrentProfile.StarsInLevels[i] == 0)
                {
                    return i;
                }
            }
            return -1;
        }

        private void Initialize()
        {
            // This must run first, because every branch below reads ProfilesData.
            LoadProfilesData();

            // With no saved profiles the create window cannot open yet, so OnSceneLoaded opens it
            // once the Title scene loads, and a new player gets the custom cursor.
            if (ProfilesData.Profiles.Count <= 0)
            {
                SceneManager.sceneLoaded += OnSceneLoaded;

                Cursor.SetCursor(Resources.Load<Texture2D>("Cursor"), Vector2.zero, CursorMode.ForceSoftware);
            }
            else
            {
                // Restores the profile saved as current, by name; its cursor and full-screen flags
                // are applied below at a fixed 1366x768 resolution.
                CurrentProfile = ProfilesData.GetProfile(ProfilesData.CurrentProfileName);

                if (CurrentProfile.IsCursorEnable)
                {
                    Cursor.SetCursor(Resources.Load<Texture2D>("Cursor"), Vector2.zero, CursorMode.ForceSoftware);
                }
                else
                {
                    Cursor.SetCursor(null, Vector2.zero, CursorMode.Auto);
                }

                if (CurrentProfile.IsFullScreenEnable)
                {
                    Screen.SetResolution(1366, 768, true);
                }
                else
                {
                    Screen.SetResolution(1366, 768, false);
                }

                CurrentProfile.CheckAllTrophies();
            }

            // Runs in both branches, so the menu matches the loaded data even when the list is
            // empty.
            ResetProfilesButtonsState();
            ResetWindowButtonsState();
        }

        /// <summary>
        /// Builds a profile with default progress sized from the Game.Instance counts, adds it,
        /// makes it current and saves. The name is used as given, so callers of this overload must
        /// check it for duplicates and blanks themselves.
        /// </summary>
        public void CreateProfile(string name)
        {
            Profile createdProfile;

            createdProfile = new Profile();

            createdProfile.Name = name;

            // Adds one zero-quantity entry for each CurrencyTypes value from 0 to 20.
            for (int i = 0; i < 21; i++)
            {
                createdProfile.Currencies.Add(new Currency((CurrencyTypes)i, 0));
            }

            createdProfile.MaximumAvailableLevel = 1;
            createdProfile.CurrentLevel = 1;

            // Objective ids start at 1, and the three lists hold one matching entry per objective.
            for (int i = 0; i < Game.Instance.ObjectivesCount; i++)
            {
                createdProfile.Objectives.Add(new AchievedObject((i + 1), false));
                createdProfile.ObjectivesAvailableEventStates.Add(new AchievedObject((i + 1), false));
                createdProfile.ObjectivesAchievedEventStates.Add(new AchievedObject((i + 1), false));
            }

            for (int i = 0; i < Game.Instance.MaximumLevel; i++)
            {
                createdProfile.CollectedWildCardsInLevelsCount.Add(0);
            }

            // Each skill starts with a count of 1 and no cooldown; skill ids start at 1.
            for (int i = 0; i < Game.Instance.SkillsCount; i++)
            {
                createdProfile.SkillsEmerged.Add(new AchievedObject((i + 1), false));
                createdProfile.CurrentSkillsCount.Add(1);
                createdProfile.CurrentSkillsCooldonwTime.Add(0);

            }

            // Item ids start at 0, unlike the 1-based objective, skill, comic and dialog ids.
            for (int i = 0; i < Game.Instance.ItemsCount; i++)
            {
                createdProfile.Items.Add(new AchievedObject(i, false));
            }

            // A new TrophyData is constructed from each template in Game.Instance.TrophiesData.
            for (int i = 0; i < Game.Instance.TrophiesData.Count; i++)
            {
                createdProfile.TrophiesData.Add(new TrophyData(Game.Instance.TrophiesData[i]));
            }

            for (int i = 0; i < Game.Instance.ComicsCount; i++)
            {
                createdProfile.ComicsShowedStates.Add(new AchievedObject((i + 1), false));
            }

            for (int i = 0; i < Game.Instance.DialogsCount; i++)
            {
                createdProfile.DialogsShowedStates.Add(new AchievedObject((i + 1), false));
            }

            // Only the first level has a star entry, so on a new profile
            // CheckingLevelsWithZeroStars returns 0 for world 0.
            createdProfile.StarsInLevels.Add(0);

            createdProfile.SelectedShirtIndex = 1;
            createdProfile.SelectedSuitIndex = 1;

            createdProfile.MusicVolumeValue = 0.5f;
            createdProfile.SoundVolumeValue = 0.5f;

            // Full-screen follows the current window state rather than a fixed default.
            createdProfile.IsFullScreenEnable = Screen.fullScreen;
            createdProfile.IsCursorEnable = true;

            // Saving comes last, after the new profile is current and the buttons are refreshed.
            ProfilesData.Profiles.Add(createdProfile);
            ProfilesData.CurrentProfileName = createdProfile.Name;
            CurrentProfile = createdProfile;

            ResetProfilesButtonsState();
            ResetWindowButtonsState();

            SaveProfilesData();
        }
        
        /// <summary>
        /// Uses the same initialization as CreateProfile(string name), with the name read from
        /// ProfileNameInputField. A change to the defaults has to be made in both methods.
        /// </summary>
        public void CreateProfile()
        {
            Profile createdProfile;

            createdProfile = new Profile();

            createdProfile.Name = ProfileNameInputField.text;

            for (int i = 0; i < 21; i++)
            {
                createdProfile.Currencies.Add(new Currency((CurrencyTypes)i, 0));
            }

            createdProfile.MaximumAvailableLevel = 1;
            createdProfile.CurrentLevel = 1;

            for (int i = 0; i < Game.Instance.ObjectivesCount; i++)
            {
                createdProfile.Objectives.Add(new AchievedObject((i + 1), false));
                createdProfile.ObjectivesAvailableEventStates.Add(new AchievedObject((i + 1), false));
                createdProfile.ObjectivesAchievedEventStates.Add(new AchievedObject((i+1), false));

            }

            for (int i = 0; i < Game.Instance.MaximumLevel; i++)
            {
                createdProfile.CollectedWildCardsInLevelsCount.Add(0);
            }

            for (int i = 0; i < Game.Instance.SkillsCount; i++)
            {
                createdProfile.SkillsEmerged.Add(new AchievedObject((i + 1), false));
                createdProfile.CurrentSkillsCount.Add(1);
                createdProfile.CurrentSkillsCooldonwTime.Add(0);
             }

            for (int i = 0; i < Game.Instance.ItemsCount; i++)
            {
                createdProfile.Items.Add(new AchievedObject(i, false));
            }

            for (int i = 0; i < Game.Instance.TrophiesData.Count; i++)
            {
                createdProfile.TrophiesData.Add(new TrophyData(Game.Instance.TrophiesData[i]));
            }

            for (int i = 0; i < Game.Instance.ComicsCount; i++)
            {
                createdProfile.ComicsShowedStates.Add(new AchievedObject((i + 1), false));
            }

            for (int i = 0; i < Game.Instance.DialogsCount; i++)
            {
                createdProfile.DialogsShowedStates.Add(new AchievedObject((i + 1), false));
            }

            createdProfile.StarsInLevels.Add(0);

            createdProfile.SelectedShirtIndex = 1;
            createdProfile.SelectedSuitIndex = 1;

            createdProfile.MusicVolumeValue = 0.5f;
            createdProfile.SoundVolumeValue = 0.5f;

            createdProfile.IsFullScreenEnable = Screen.fullScreen;
            createdProfile.IsCursorEnable = true;

            ProfilesData.Profiles.Add(createdProfile);
            ProfilesData.CurrentProfileName = createdProfile.Name;
            CurrentProfile = createdProfile;

            ResetProfilesButtonsState();
            ResetWindowButtonsState();

            SaveProfilesData();
        }
        
        /// <summary>
        /// Removes the profile with the given name and makes the first remaining profile current.
        /// An unknown name does nothing and saves nothing. If no profiles remain,
        /// CurrentProfileName and CurrentProfile keep their previous values.
        /// </summary>
        public void DeleteProfile(string name)
        {
            Profile deletedProfile = ProfilesData.GetProfile(name);

            if (deletedProfile != null)
            {
                // Remove works by reference, so it deletes exactly the instance that GetProfile
                // returned.
                ProfilesData.Profiles.Remove(deletedProfile);

                if (ProfilesData.Profiles.Count > 0)
                {
                    ProfilesData.CurrentProfileName = ProfilesData.Profiles[0].Name;
                    CurrentProfile = ProfilesData.Profiles[0];
                }

                ResetProfilesButtonsState();
                ResetWindowButtonsState();

                SaveProfilesData();
            }
        }
        
        /// <summary>
        /// Deletes the active profile, found through CurrentProfileName, and otherwise follows
        /// DeleteProfile(string name).
        /// </summary>
        public void DeleteProfile()
        {
            Profile deletedProfile = ProfilesData.GetProfile(ProfilesData.CurrentProfileName);

            if (deletedProfile != null)
            {
                ProfilesData.Profiles.Remove(deletedProfile);

                if (ProfilesData.Profiles.Count > 0)
                {
                    ProfilesData.CurrentProfileName = ProfilesData.Profiles[0].Name;
                    CurrentProfile = ProfilesData.Profiles[0];
                }

                ResetProfilesButtonsState();
                ResetWindowButtonsState();

                SaveProfilesData();
            }
        }
        
        /// <summary>
        /// The saved CurrentProfileName is the one Initialize restores on the next launch.
        /// </summary>
        public void SelectProfile(string name)
        {
            ProfilesData.CurrentProfileName = name;
            CurrentProfile = ProfilesData.GetProfile(name);

            ResetProfilesButtonsState();
            ResetWindowButtonsState();

            SaveProfilesData();
        }

        /// <summary>
        /// Any failure is swallowed, so a missing file on first launch simply leaves the existing
        /// data in place. A file that is there but cannot be read is moved to "Profiles.bak", so
        /// the next save does not overwrite its profiles.
        /// </summary>
        public void LoadProfilesData()
        {
            try
            {
                DataContractJsonSerializer jsonSerializer = new DataContractJsonSerializer(typeof(ProfilesData));

                // Reads the same file that SaveProfilesData writes: "Profiles", with no extension,
                // in Application.persistentDataPath.
                using (FileStream stream = new FileStream(Application.persistentDataPath + "/Profiles", FileMode.Open, FileAccess.Read))
                {
                    ProfilesData = (ProfilesData)jsonSerializer.ReadObject(stream);
                }
            }
            catch (Exception e)
            {
                if (File.Exists(Application.persistentDataPath + "/Profiles"))
                {
                    Debug.LogError(e.Message);
                    // The overwrite flag replaces any earlier backup, so only the latest
                    // unreadable file is kept.
                    File.Move(Application.persistentDataPath + "/Profiles", Application.persistentDataPath + "/Profiles.bak", true);
                }
            }
        }

        public void SaveProfilesData()
        {
            try
            {
                // ProfilesData is marked Serializable without a data contract, so the serializer
                // writes its fields; renaming those fields changes the keys in the saved file.
                DataContractJsonSerializer jsonSerializer = new DataContractJsonSerializer(typeof(ProfilesData));

                // FileMode.Create truncates the existing file, so each save rewrites every
                // profile. On failure the error is only logged and the in-memory data stays as it
                // was.
                using (FileStream stream = new FileStream(Application.persistentDataPath + "/Profiles", FileMode.Create, FileAccess.Write))
                {
                    jsonSerializer.WriteObject(stream, ProfilesData);
                }
            }
            catch (Exception e)
            {
                Debug.LogError(e.Message);
            }
        }

        /// <summary>
        /// Refreshes the buttons only when showing the window, so the list picks up changes made
        /// while it was closed.
        /// </summary>
        public void EnableProfileWindow(bool value)
        {
            ProfilesWindowObject.SetActive(value);

            if (value)
            {
                ResetProfilesButtonsState();
                ResetWindowButtonsState();
            }
        }

        /// <summary>
        /// Opening the window fills in the localized default name and checks it only against
        /// existing names, without ValidateName; later edits go through
        /// ProfileNameInputFieldValueChanged.
        /// </summary>
        public void EnableCreateProfileWindow(bool value)
        {
            CreateProfileWindowObject.SetActive(value);

            if (value)
            {
                ProfileNameInputField.text = Localizator.GetText("profile_default_name");
                ProfileNameInputField.ActivateInputField();

                if (ProfilesData.HasProfileWithName(ProfileNameInputField.text))
                {
                    AddProfileButtonCreateProfileWindow.Disabled();
                    ExtraCreateProfileWindowTextObject.SetActive(true);
                }
                else
                {
                    AddProfileButtonCreateProfileWindow.Enabled();
                    ExtraCreateProfileWindowTextObject.SetActive(false);
                }

                // With no profiles the close button is disabled, so a first-time player has to
                // create a profile.
                if (ProfilesData.Profiles.Count <= 0)
                {
                    CloseProfileButtonCreateProfileWindow.Disabled();
                }
                else
                {
                    CloseProfileButtonCreateProfileWindow.Enabled();
                }
            }
        }

        /// <summary>
        /// The message is built from "profile_delete_txt" and the active profile's name before the
        /// window is shown; hiding the window leaves the text as it is.
        /// </summary>
        public void EnableDeleteProfileWindow(bool value)
        {
            if (value)
            {
                DeleteProfileWindowText.text = Localizator.GetRegexText("profile_delete_txt", " %s", " " + CurrentProfile.Name);
            }

            DeleteProfileWindowObject.SetActive(value);
        }

        /// <summary>
        /// Clears every button, then binds one button per profile in list order; buttons past the
        /// profile count stay deinitialized. Example: with 2 profiles and 4 buttons, buttons 2 and
        /// 3 stay empty.
        /// </summary>
        public void ResetProfilesButtonsState()
        {
            if (ProfilesData.Profiles.Count >= 0)
            {
                for (int i = 0; i < ProfilesButtons.Count; i++)
                {
                    ProfilesButtons[i].Deinitialize();
                }

                for (int i = 0; i < ProfilesData.Profiles.Count; i++)
                {
                    ProfilesButtons[i].Initialize(ProfilesData.Profiles[i]);
                }
            }
        }

        /// <summary>
        /// The add button turns off once the count reaches Game.Instance.MaxProfileCount. The
        /// delete button is off while one or no profile exists, so the last profile cannot be
        /// deleted from this window.
        /// </summary>
        public void ResetWindowButtonsState()
        {
            if (ProfilesData.Profiles.Count >= Game.Instance.MaxProfileCount)
            {
                AddProfileButtonState.Disabled();
            }
            else
            {
                AddProfileButtonState.Enabled();
            }

            if (ProfilesData.Profiles.Count <= 1)
            {
                DeleteProfileButtonState.Disabled();
            }
            else
            {
                DeleteProfileButtonState.Enabled();
            }
        }

        /// <summary>
        /// Runs on each edit of the name field. A name already in use shows the extra text and
        /// blocks adding. A new name enables adding only if ValidateName accepts it, and the extra
        /// text stays hidden either way. Matching is case-sensitive, so "Ann" and "ann" count as
        /// different names.
        /// </summary>
        public void ProfileNameInputFieldValueChanged(string value)
        {

            if (!ProfilesData.HasProfileWithName(value))
            {
                if (ValidateName(value))
                {
                    ExtraCreateProfileWindowTextObject.SetActive(false);
                    AddProfileButtonCreateProfileWindow.Enabled();
                }
                else
                {
                    ExtraCreateProfileWindowTextObject.SetActive(false);
                    AddProfileButtonCreateProfileWindow.Disabled();
                }
            }
            else
            {
                ExtraCreateProfileWindowTextObject.SetActive(true);
                AddProfileButtonCreateProfileWindow.Disabled();
            }
        }

        /// <summary>
        /// Returns true when the name has at least one character other than a space. Example: "  a"
        /// is accepted, while "   " and "" are not. Other whitespace, such as a tab, counts as a
        /// visible character. A null name throws at name.Length.
        /// </summary>
        public bool ValidateName(string name)
        {
            if (name.Length > 0 && name != string.Empty)
            {
                for (int i = 0; i < name.Length; i++)
                {
                    if (name[i].ToString() != " ")
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Opens the create window the first time the Title scene becomes active, then unsubscribes
        /// so that later loads of Title do not open it again.
        /// </summary>
        private void OnSceneLoaded(Scene scene, LoadSceneMode mode)
        {
            if (ScenesController.GetActiveSceneName() == Scenes.Title)
            {
                EnableCreateProfileWindow(true);
                SceneManager.sceneLoaded -= OnSceneLoaded;
            }
        }

        #endregion      
    }
}
