/*
 * Builds the boot scene in code. Each root object is created, given components whose fields are
 * filled by name through the SceneBuilder helpers, and wired with EngineHost.Wire, which adds
 * listeners the way the inspector does, so RemoveAllListeners does not drop them.
 * BuildProfilesController assembles the profile windows from StateButton buttons, and the lambdas
 * it wires all call one ProfilesController captured early. The five roots are switched on together
 * only at the end, after every field and listener is in place.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using static Solitaire.Example.SceneBuilder;

namespace Solitaire.Example
{
    /// <summary>
    /// The boot scene's objects as the scene holds them: Game, AudioController with its tracks and
    /// sounds, ProfilesController with its windows, LoadingScreen and SplashScreensController.
    /// Game, AudioController, ProfilesController and LoadingScreen keep themselves across scenes.
    /// </summary>
    public static class BootScene
    {
        public static void Build()
        {
            GameObject game = Object("Game", null, false);
            // One trophy per loop value, cast straight to TrophiesTypes, so that enum needs values
            // 1 to 12; only i = 8 asks for a quantity of 10, and every other trophy asks for 1.
            List<TrophyData> trophies = new List<TrophyData>();
            for (int i = 1; i <= 12; i++)
            {
                TrophyData trophy = new TrophyData();
                Set(trophy, "type", (TrophiesTypes)i);
                Set(trophy, "quantityToGet", i == 8 ? 10 : 1);
                trophies.Add(trophy);
            }
            Add<Game>(game, "trophiesData", trophies);

            GameObject audio = Object("AudioController", null, false);
            List<AudioObject> tracks = new List<AudioObject>();
            List<AudioObject> sounds = new List<AudioObject>();
            // key++ steps through the enum's underlying values, so TitleTrack to TrophyAchieved
            // must be consecutive, with every track no later than GameplayTrack4; those keys go to
            // tracks with 60-second clips, and all later keys go to sounds with 1-second clips.
            for (AudioKey key = AudioKey.TitleTrack; key <= AudioKey.TrophyAchieved; key++)
            {
                (key <= AudioKey.GameplayTrack4 ? tracks : sounds).Add(Audio(audio, key, key <= AudioKey.GameplayTrack4 ? 60 : 1));
            }
            // The blank object stands for "nothing playing": its key is one no track has.
            Add<AudioController>(audio, "tracks", tracks, "sounds", sounds, "blank", Audio(audio, AudioKey.Click1, 0));

            GameObject profiles = BuildProfilesController();

            GameObject loading = Object("LoadingScreen", null, false);
            GameObject loadingObject = Object("Loading", loading, false);
            TextMeshProUGUI loadingText = Add<TextMeshProUGUI>(Object("Loading Text", loadingObject, false), "m_text", "Loading");
            LoadingScreen loadingScreen = Add<LoadingScreen>(loading, "loadingObject", loadingObject, "loadingText", loadingText);
            // The loading screen's closing animation ends by hiding it.
            EngineHost.Wire(loadingScreen.AnimationEvent, () => loadingObject.SetActive(false));

            GameObject splash = Object("SplashScreensController", null, false);
            // splashScreenTime 1 overrides the class default of 2 seconds for each of the two
            // splash screens.
            Add<SplashScreensController>(splash, "splashScreens", new List<GameObject> { Object("Splash 1", splash, false), Object("Splash 2", splash, false) }, "splashScreenTime", 1f);

            // SetActive(true) runs Awake and OnEnable, through ActiveChanged, only on a root that
            // is not already active in the hierarchy; doing it last lets such a root wake with its
            // fields and listeners already set.
            foreach (GameObject gameObject in new[] { game, audio, profiles, loading, splash })
            {
                gameObject.SetActive(true);
            }
        }

        /// <summary>
        /// A child named after the key gets an AudioSource; positive seconds give a mono clip of
        /// seconds × 1000 samples at 1000 Hz, so 60 gives 60000 samples and a 60-second length,
        /// while 0 leaves the clip null, as the blank object needs.
        /// </summary>
        static AudioObject Audio(GameObject parent, AudioKey key, int seconds)
        {
            AudioSource source = Add<AudioSource>(Object(key.ToString(), parent));
            source.clip = seconds > 0 ? AudioClip.Create(key.ToString(), seconds * 1000, 1, 1000, false) : null;
            AudioObject audioObject = new AudioObject();
            audioObject.Key = key;
            audioObject.Source = source;
            return audioObject;
        }

        static GameObject BuildProfilesController()
        {
            GameObject profiles = Object("ProfilesController", null, false);
            // Added before the windows so the lambdas below can capture controller.
            ProfilesController controller = Add<ProfilesController>(profiles);

            GameObject profilesWindow = Object("Profiles Window", profiles, false);
            List<ProfileButton> buttons = new List<ProfileButton>();
            // Four profile slots: each button gets one Image, one text, a single null sprite in
            // both its normal and selected lists, and a click that calls its own SelectProfile.
            for (int i = 0; i < 4; i++)
            {
                GameObject buttonObject = Object("Profile Button " + i, profilesWindow, false);
                ProfileButton button = Add<ProfileButton>(buttonObject, "profileButtonImage", new List<Image> { Add<Image>(buttonObject) }, "profileButtonText", Add<TextMeshProUGUI>(Object("Text", buttonObject)), "normalProfileSprite", new List<Sprite> { null }, "selectedProfileSprite", new List<Sprite> { null });
                EngineHost.Wire(Add<Button>(buttonObject).onClick, button.SelectProfile);
                buttons.Add(button);
            }
            MultipleButtonState addButton = StateButton("Add", profilesWindow);
            EngineHost.Wire(addButton.Button.onClick, () => controller.EnableCreateProfileWindow(true));
            MultipleButtonState deleteButton = StateButton("Delete", profilesWindow);
            EngineHost.Wire(deleteButton.Button.onClick, () => controller.EnableDeleteProfileWindow(true));
            EngineHost.Wire(StateButton("Close", profilesWindow).Button.onClick, () => controller.EnableProfileWindow(false));

            GameObject createWindow = Object("Create Profile Window", profiles, false);
            TMP_InputField nameField = Add<TMP_InputField>(Object("Name", createWindow));
            EngineHost.Wire(nameField.onValueChanged, controller.ProfileNameInputFieldValueChanged);
            MultipleButtonState createButton = StateButton("Add", createWindow);
            // Two listeners share this click, CreateProfile added first and then one that closes
            // the create window; Yes in the delete window pairs DeleteProfile with closing in the
            // same way.
            EngineHost.Wire(createButton.Button.onClick, controller.CreateProfile);
            EngineHost.Wire(createButton.Button.onClick, () => controller.EnableCreateProfileWindow(false));
            MultipleButtonState closeCreateButton = StateButton("Close", createWindow);
            EngineHost.Wire(closeCreateButton.Button.onClick, () => controller.EnableCreateProfileWindow(false));

            GameObject deleteWindow = Object("Delete Profile Window", profiles, false);
            MultipleButtonState yesButton = StateButton("Yes", deleteWindow);
            EngineHost.Wire(yesButton.Button.onClick, controller.DeleteProfile);
            EngineHost.Wire(yesButton.Button.onClick, () => controller.EnableDeleteProfileWindow(false));
            EngineHost.Wire(StateButton("No", deleteWindow).Button.onClick, () => controller.EnableDeleteProfileWindow(false));

            // Field names are plain strings, so the compiler cannot catch a misspelt one; every
            // window, button and text built above is handed over here.
            Add<ProfilesController>(profiles,
                "profilesWindowObject", profilesWindow, "createProfileWindowObject", createWindow, "deleteProfileWindowObject", deleteWindow,
                "profilesButtons", buttons, "addProfileButtonState", addButton, "deleteProfileButtonState", deleteButton,
                "profileNameInputField", nameField, "addProfileButtonCreateProfileWindow", createButton,
                "closeProfileButtonCreateProfileWindow", closeCreateButton, "extraCreateProfileWindowTextObject", Object("Name Taken", createWindow, false),
                "deleteProfileWindowText", Add<TextMeshProUGUI>(Object("Text", deleteWindow)));
            return profiles;
        }

        /// <summary>
        /// A button with one image whose sprites follow its state.
        /// </summary>
        public static MultipleButtonState StateButton(string name, GameObject parent)
        {
            // The Button, the Image of the single DataButtonState and the returned
            // MultipleButtonState all sit on one object named after the button, and callers reach
            // the click event through its Button property.
            GameObject buttonObject = Object(name, parent);
            DataButtonState state = new DataButtonState();
            Set(state, "image", Add<Image>(buttonObject));
            return Add<MultipleButtonState>(buttonObject, "button", Add<Button>(buttonObject), "dataButttonsState", new List<DataButtonState> { state });
        }
    }
}
