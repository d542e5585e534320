/*
 * Drives the Title scene and the systems around it: profile creation, loading, selection and
 * deletion, the menu's windows, scene loads behind the loading screen, music and sound volumes,
 * the pause window on focus loss, and localization of texts, logo and background. Most tests start
 * from a fresh data folder, register TitleScene.Build and boot with or without a profile name. A
 * null name leaves no profile, so the create window opens. Find searches inactive children too,
 * while Click goes through the Button's own pointer handler, so clicks on disabled buttons do
 * nothing.
 */
using System.IO;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;
using static Solitaire.Example.SceneBuilder;

namespace Solitaire.Tests
{
    public class TitleTests
    {
        /// <summary>
        /// These are evaluated on every use, so after a reboot or scene load they return the new
        /// instance and the newly loaded Title root.
        /// </summary>
        static ProfilesController Profiles => ProfilesController.Instance;
        static GameObject Title => UnityEngine.Object.FindObjectOfType<TitleController>().gameObject;

        /// <summary>
        /// The builder must be registered before Boot, which loads Title. The returned folder is
        /// where the profiles are saved, for tests that boot again from it.
        /// </summary>
        static string Start(string profile)
        {
            string folder = Engine.Fresh();
            EngineHost.AddSceneBuilder(Scenes.Title, TitleScene.Build);
            Engine.Boot(profile);
            return folder;
        }

        /// <summary>
        /// Includes inactive children, so buttons inside closed windows are found. First throws
        /// when no object has that name, which fails the test.
        /// </summary>
        static T Find<T>(GameObject root, string name) where T : Component
        {
            return root.GetComponentsInChildren<T>(true).First(c => c.name == name);
        }

        /// <summary>
        /// Button.OnPointerClick invokes onClick only for an active, interactable button and a
        /// left-button event, which a new PointerEventData is by default. A disabled button's click
        /// is therefore silently ignored.
        /// </summary>
        static void Click(GameObject root, string name)
        {
            Find<Button>(root, name).OnPointerClick(new PointerEventData(null));
        }

        /// <summary>
        /// Setting the field's text is enough for the create window to recheck the name: the
        /// warning text below toggles without any click.
        /// </summary>
        static void Type(string text)
        {
            Profiles.ProfileNameInputField.text = text;
        }

        [Fact]
        public void FirstStartOpensTheCreateProfileWindowWithTheDefaultNameAndNoClose()
        {
            Start(null);

            GameObject create = Profiles.CreateProfileWindowObject;
            Assert.True(create.activeInHierarchy);
            // Without a profile, the create window opens with "Player" filled in and its Close
            // button disabled, so the first profile cannot be skipped.
            Assert.Equal("Player", Profiles.ProfileNameInputField.text);
            Assert.False(Profiles.CloseProfileButtonCreateProfileWindow.Button.interactable);
            Click(create, "Close");
            Assert.True(create.activeSelf);
        }

        [Fact]
        public void CreatingProfilesChecksTheNameSavesTheDefaultsAndStopsAtTheMaximum()
        {
            string folder = Start(null);
            GameObject create = Profiles.CreateProfileWindowObject;

            // A name of only spaces is refused, and Add creates nothing.
            Type("   ");
            Click(create, "Add");
            Assert.Empty(Profiles.ProfilesData.Profiles);
            Type("Player");
            // Adding the first profile makes it current, closes the window and writes it to the
            // saved profiles at once, with the full default set of currencies, objectives, skills,
            // items, trophies and story states.
            Click(create, "Add");

            Profile player = Profiles.CurrentProfile;
            Assert.False(create.activeSelf);
            Assert.Equal("Player", player.Name);
            Assert.Equal(Enumerable.Range(0, 21), player.Currencies.Select(c => (int)c.Type));
            Assert.Equal((1, 1), (player.CurrentLevel, player.MaximumAvailableLevel));
            Assert.Equal(new[] { 0 }, player.StarsInLevels);
            Assert.Equal(Enumerable.Range(1, 40), player.Objectives.Where(o => !o.Achieved).Select(o => o.Id));
            Assert.Equal((40, 40, 200), (player.ObjectivesAvailableEventStates.Count, player.ObjectivesAchievedEventStates.Count, player.CollectedWildCardsInLevelsCount.Count));
            Assert.Equal(new[] { 1, 1, 1, 1 }, player.CurrentSkillsCount);
            Assert.Equal((4, 4), (player.SkillsEmerged.Count, player.CurrentSkillsCooldonwTime.Count));
            Assert.Equal(new[] { 0, 1, 2, 3, 4 }, player.Items.Select(i => i.Id));
            Assert.Equal(Game.Instance.TrophiesData.Select(t => t.Type), player.TrophiesData.Select(t => t.Type));
            // The profile's trophies are copies of the game's list: the same types in the same
            // order, but separate objects. Changing a profile's trophy therefore does not change
            // the objects in Game.Instance.TrophiesData.
            Assert.NotSame(Game.Instance.TrophiesData[0], player.TrophiesData[0]);
            Assert.Equal((3, 12), (player.ComicsShowedStates.Count, player.DialogsShowedStates.Count));
            Assert.Equal((1, 1, 0.5f, 0.5f, true), (player.SelectedShirtIndex, player.SelectedSuitIndex, player.MusicVolumeValue, player.SoundVolumeValue, player.IsCursorEnable));
            Assert.Equal("Player", Engine.SavedProfiles().CurrentProfileName);
            Assert.Equal(40, Engine.SavedProfiles().Profiles.Single().Objectives.Count);

            // The default name is taken now, and so is a typed one.
            Click(Title, "Profiles");
            // With "Player" already taken, the reopened window warns at once and disables Add, and
            // Close is enabled now that a profile exists. Typing a free name hides the warning,
            // typing the taken one shows it again, and Add then creates nothing.
            Click(Profiles.ProfilesWindowObject, "Add");
            Assert.True(Profiles.ExtraCreateProfileWindowTextObject.activeSelf);
            Assert.False(Profiles.AddProfileButtonCreateProfileWindow.Button.interactable);
            Assert.True(Profiles.CloseProfileButtonCreateProfileWindow.Button.interactable);
            Type("Ann");
            Assert.False(Profiles.ExtraCreateProfileWindowTextObject.activeSelf);
            Type("Player");
            Assert.True(Profiles.ExtraCreateProfileWindowTextObject.activeSelf);
            Click(create, "Add");
            Assert.Single(Profiles.ProfilesData.Profiles);

            // Each new profile becomes current, so Cid, the last one added, is current. With four
            // profiles, the Add button no longer opens the create window.
            foreach (string name in new[] { "Ann", "Bob", "Cid" })
            {
                Click(Profiles.ProfilesWindowObject, "Add");
                Type(name);
                Click(create, "Add");
            }
            Assert.Equal(4, Engine.SavedProfiles().Profiles.Count);
            Assert.Equal("Cid", Profiles.CurrentProfile.Name);
            Click(Profiles.ProfilesWindowObject, "Add");
            Assert.False(create.activeSelf);
        }

        [Fact]
        public void ALaterStartLoadsTheSavedCurrentProfileWithItsProgress()
        {
            // Bob's level is raised twice, from 1 to 3, which also grows StarsInLevels to three
            // entries. His coins and objective 2 are changed without any explicit save.
            string folder = Start("Ann");
            Profiles.CreateProfile("Bob");
            Profile bob = Profiles.CurrentProfile;
            bob.IncreaseLevel();
            bob.IncreaseLevel();
            bob.AddCurrency(CurrencyTypes.Coins, 50);
            bob.AchieveObjectiveWithId(2);

            // The host is reset but pointed back at the same folder, and Boot gets no name, so the
            // saved current profile is the one that loads. All of Bob's progress must already be
            // on disk at this point.
            EngineHost.Reset();
            EngineHost.PersistentDataPath = folder;
            EngineHost.AddSceneBuilder(Scenes.Title, TitleScene.Build);
            Engine.Boot();

            bob = Profiles.CurrentProfile;
            Assert.Equal("Bob", bob.Name);
            // Profiles keep their creation order, and the profile buttons follow it, so Bob's name
            // is on the second button.
            Assert.Equal(new[] { "Ann", "Bob" }, Profiles.ProfilesData.Profiles.Select(p => p.Name));
            Assert.Equal((3, 3, 3), (bob.CurrentLevel, bob.MaximumAvailableLevel, bob.StarsInLevels.Count));
            Assert.Equal(50, bob.GetCurrency(CurrencyTypes.Coins).Quantity);
            Assert.True(bob.GetObjectiveWithId(2).Achieved);
            Assert.False(Profiles.CreateProfileWindowObject.activeSelf);
            Assert.Equal("Bob", Profiles.ProfilesButtons[1].ProfileButtonText.text);
        }

        [Fact]
        public void SelectingAProfileButtonMakesItCurrentRefreshesAudioAndSaves()
        {
            string folder = Start("Ann");
            Profiles.CreateProfile("Bob");
            Profile ann = Profiles.ProfilesData.GetProfile("Ann");
            // Ann's music volume is changed on her profile alone. The playing track keeps the
            // current profile's 0.5 until Ann is selected through her button, which applies her
            // 0.2 and saves her as the current profile.
            ann.MusicVolumeValue = 0.2f;
            AudioSource music = AudioController.Instance.CurrentTrack.Source;
            Assert.Equal(0.5f, music.volume);

            Click(Title, "Profiles");
            Click(Profiles.ProfilesWindowObject, "Profile Button 0");

            Assert.Same(ann, Profiles.CurrentProfile);
            Assert.Equal(0.2f, music.volume);
            Assert.Equal("Ann", Engine.SavedProfiles().CurrentProfileName);
        }

        [Fact]
        public void DeletingTheCurrentProfileSelectsTheFirstAndSavesUntilOneIsLeft()
        {
            string folder = Start("Ann");
            Profiles.CreateProfile("Bob");
            Profiles.CreateProfile("Cid");
            Click(Title, "Profiles");
            // Cid, the last profile created, is current, so Delete asks about Cid.
            Click(Profiles.ProfilesWindowObject, "Delete");
            Assert.True(Profiles.DeleteProfileWindowObject.activeSelf);
            Assert.Equal("Delete profile Cid?", Profiles.DeleteProfileWindowText.text);

            // Deleting the current profile selects the first remaining one, Ann, and saves both
            // the profile list and the current name.
            Click(Profiles.DeleteProfileWindowObject, "Yes");

            Assert.False(Profiles.DeleteProfileWindowObject.activeSelf);
            Assert.Equal("Ann", Profiles.CurrentProfile.Name);
            Assert.Equal(new[] { "Ann", "Bob" }, Engine.SavedProfiles().Profiles.Select(p => p.Name));
            Assert.Equal("Ann", Engine.SavedProfiles().CurrentProfileName);
            // Deleting Ann leaves only Bob and hides the second profile button. With one profile
            // left, Delete no longer opens its window.
            Click(Profiles.ProfilesWindowObject, "Delete");
            Click(Profiles.DeleteProfileWindowObject, "Yes");
            Assert.Equal("Bob", Engine.SavedProfiles().Profiles.Single().Name);
            Assert.False(Profiles.ProfilesButtons[1].gameObject.activeSelf);
            Click(Profiles.ProfilesWindowObject, "Delete");
            Assert.False(Profiles.DeleteProfileWindowObject.activeSelf);
        }

        [Fact]
        public void TitleMenuOpensAndClosesItsWindowsReopensThemOnRequestAndQuits()
        {
            Start("Ann");
            TitleController title = Title.GetComponent<TitleController>();
            // Each extra window opens from a button inside Extras and closes from its own Close
            // button. Options and Profiles open from the title menu.
            Click(Title, "Extras");
            Assert.True(title.ExtraWindowObject.activeSelf);
            foreach ((string open, GameObject window) in new[] { ("Stories", title.StorysWindowObject), ("Wallpaper", title.WallpaperWindowObject), ("Minigames", title.MinigamesWindowObject) })
            {
                Click(Title, open);
                Assert.True(window.activeSelf);
                Click(Title, "Close " + open);
                Assert.False(window.activeSelf);
            }
            Click(Title, "Close Extras");
            Assert.False(title.ExtraWindowObject.activeSelf);
            Click(Title, "Options Button");
            Assert.True(OptionsController.Instance.OptionsWindowObject.activeSelf);
            Click(Title, "Close Options");
            Assert.False(OptionsController.Instance.OptionsWindowObject.activeSelf);
            Click(Title, "Profiles");
            Assert.True(Profiles.ProfilesWindowObject.activeSelf);
            Click(Profiles.ProfilesWindowObject, "Close");
            Assert.False(Profiles.ProfilesWindowObject.activeSelf);

            // What the minigame's ToExtras sets before it loads Title.
            foreach ((bool minigames, bool extras) in new[] { (true, false), (false, true) })
            {
                // Both flags are set after Minigame loads and before Title loads, so Title reads
                // them as it starts. Either flag opens Extras, only the first also opens
                // Minigames, and Title clears both afterwards.
                Engine.Load(Scenes.Minigame);
                Game.Instance.OpenMinigamesSelect = minigames;
                Game.Instance.OpenExtrasSelect = extras;
                Engine.Load(Scenes.Title);
                title = Title.GetComponent<TitleController>();
                Assert.Equal((true, minigames), (title.ExtraWindowObject.activeSelf, title.MinigamesWindowObject.activeSelf));
                Assert.False(Game.Instance.OpenMinigamesSelect || Game.Instance.OpenExtrasSelect);
            }

            Click(Title, "Exit");
            Assert.True(EngineHost.QuitRequested);
        }

        /// <summary>
        /// Clicks a button that loads a scene and checks that the loading screen covers the wait.
        /// </summary>
        static void LoadBehindTheLoadingScreen(GameObject root, string button, string scene)
        {
            // The scene being left is recorded as LastActiveScene the moment the button is
            // clicked, with the loading screen already showing. A quarter second later the old
            // scene is still active, so the switch waits behind the screen, which hides once the
            // target scene is active.
            string left = ScenesController.GetActiveSceneName();
            Click(root, button);
            Assert.True(ScenesController.LoadingScreen.LoadingObject.activeSelf);
            Assert.Equal(left, ScenesController.LastActiveScene);
            EngineHost.StepSeconds(0.25f);
            Assert.Equal(left, ScenesController.GetActiveSceneName());
            Engine.StepUntil(() => ScenesController.GetActiveSceneName() == scene);
            Assert.False(ScenesController.LoadingScreen.LoadingObject.activeSelf);
        }

        [Fact]
        public void PlayAwardsAndTheLoaderLoadBehindTheLoadingScreenAndTrophiesGoBack()
        {
            Start("Ann");
            // Map and Trophies get minimal scenes: Map's loader opens Trophies, and the Back
            // button in Trophies returns to LastActiveScene. The chain shows that Back returns to
            // Title after a visit from Title and to Map after a visit from Map.
            EngineHost.AddSceneBuilder(Scenes.Map, () =>
            {
                LoaderController loader = Add<LoaderController>(Object("Loader"));
                EngineHost.Wire(Add<Button>(Object("Awards", loader.gameObject)).onClick, () => loader.LoadScene(Scenes.Trophies));
            });
            EngineHost.AddSceneBuilder(Scenes.Trophies, () =>
            {
                TrophiesController trophies = Add<TrophiesController>(Object("Trophies"));
                EngineHost.Wire(Add<Button>(Object("Back", trophies.gameObject)).onClick, trophies.LoadLastScene);
            });

            LoadBehindTheLoadingScreen(Title, "Awards", Scenes.Trophies);
            LoadBehindTheLoadingScreen(UnityEngine.Object.FindObjectOfType<TrophiesController>().gameObject, "Back", Scenes.Title);
            LoadBehindTheLoadingScreen(Title, "Play", Scenes.Map);
            LoadBehindTheLoadingScreen(UnityEngine.Object.FindObjectOfType<LoaderController>().gameObject, "Awards", Scenes.Trophies);
            LoadBehindTheLoadingScreen(UnityEngine.Object.FindObjectOfType<TrophiesController>().gameObject, "Back", Scenes.Map);
        }

        [Fact]
        public void MusicFollowsTheSceneAtTheProfileVolumeAndEndOfLevelSoundsLowerIt()
        {
            Engine.Fresh();
            EngineHost.AddSceneBuilder(Scenes.Title, TitleScene.Build);
            // Boots through the example boot scene instead of Engine.Boot, and sets every clip's
            // own volume to 0.8 before Title finishes loading. That base is scaled by the
            // profile's values: music 0.8 × 0.5 = 0.4 and sounds 0.8 × 0.25 = 0.2.
            Example.BootScene.Build();
            AudioController audio = AudioController.Instance;
            foreach (AudioObject clip in audio.Tracks.Concat(audio.Sounds))
            {
                clip.Source.volume = 0.8f;
            }
            Engine.StepUntil(() => ScenesController.GetActiveSceneName() == Scenes.Title);
            Profiles.CreateProfile("Ann");
            Profiles.CurrentProfile.MusicVolumeValue = 0.5f;
            Profiles.CurrentProfile.SoundVolumeValue = 0.25f;
            AudioSource title = audio.CurrentTrack.Source;

            // Loading Gameplay stops the title track and plays one of the four gameplay tracks.
            // After 60 seconds, stepped half a second at a time, a different gameplay track plays
            // at the same 0.4.
            Engine.Load(Scenes.Gameplay);
            AudioObject first = audio.CurrentTrack;
            Assert.False(title.isPlaying);
            Assert.True(first.Key >= AudioKey.GameplayTrack1 && first.Key <= AudioKey.GameplayTrack4 && first.Source.isPlaying);
            Assert.Equal(0.4f, first.Source.volume, 5);
            EngineHost.StepSeconds(60f, 0.5f);
            Assert.NotEqual(first.Key, audio.CurrentTrack.Key);
            Assert.True(audio.CurrentTrack.Source.isPlaying && !first.Source.isPlaying);
            Assert.Equal(0.4f, audio.CurrentTrack.Source.volume, 5);

            audio.PlaySound(AudioKey.Click2);
            Assert.True(audio.CurrentSound.Source.isPlaying);
            Assert.Equal((AudioKey.Click2, 0.2f), (audio.CurrentSound.Key, audio.CurrentSound.Source.volume));
            // LevelComplete and Gameover lower the music to 0.12, which is 0.4 × 0.3, and playing
            // one twice does not lower it further. The music is still low at 2.4 seconds and back
            // at 0.4 by 2.6 seconds, while the profile's 0.5 never changes.
            foreach (AudioKey key in new[] { AudioKey.LevelComplete, AudioKey.Gameover })
            {
                audio.PlaySound(key);
                audio.PlaySound(key);
                Assert.Equal(0.12f, audio.CurrentTrack.Source.volume, 5);
                EngineHost.StepSeconds(2.4f);
                Assert.Equal(0.12f, audio.CurrentTrack.Source.volume, 5);
                EngineHost.StepSeconds(0.2f);
                Assert.Equal(0.4f, audio.CurrentTrack.Source.volume, 5);
                Assert.Equal(0.5f, Profiles.CurrentProfile.MusicVolumeValue);
            }

            AudioSource gameplay = audio.CurrentTrack.Source;
            // Back on Title, the title track resumes at 0.4, and unlike the gameplay music it is
            // still the current track after 61 seconds.
            Engine.Load(Scenes.Title);
            Assert.True(title.isPlaying && !gameplay.isPlaying);
            Assert.Equal(0.4f, title.volume, 5);
            EngineHost.StepSeconds(61f, 0.5f);
            Assert.Equal(AudioKey.TitleTrack, audio.CurrentTrack.Key);
        }

        [Fact]
        public void LosingFocusOpensOnePauseWindowThatPausesTheMusicUntilClosed()
        {
            Start("Ann");
            // The pause window comes from a prefab registered under "Pause Window", whose Continue
            // button is wired to WindowPause.Destroy.
            GameObject prefab = EngineHost.Prefab("Pause Window");
            WindowPause pause = prefab.AddComponent<WindowPause>();
            EngineHost.Wire(Add<Button>(Object("Continue", prefab)).onClick, pause.Destroy);
            EngineHost.AddPrefab("Pause Window", prefab);
            AudioSource music = AudioController.Instance.CurrentTrack.Source;

            // A second focus loss while the window is open reuses it instead of making another.
            // While the window is open the music is paused rather than stopped, and its playback
            // time stays the same across a second of steps.
            Game.Instance.SendMessage("OnApplicationFocus", false);
            GameObject window = Game.Instance.PauseWindow;
            Game.Instance.SendMessage("OnApplicationFocus", false);
            Assert.Same(window, Game.Instance.PauseWindow);
            Assert.True(window.activeInHierarchy && Game.Instance.AnyWindowActive);
            Assert.False(music.isPlaying);
            float time = music.time;
            EngineHost.StepSeconds(1f);
            Assert.Equal(time, music.time);

            // Destroy takes effect after one engine step, after which Unity's == reports the
            // window as null. The music then resumes, and the next focus loss builds a new window.
            Click(window, "Continue");
            EngineHost.Step();
            Assert.True(window == null);
            Assert.True(music.isPlaying);
            Assert.False(Game.Instance.AnyWindowActive);
            Game.Instance.SendMessage("OnApplicationFocus", false);
            Assert.NotSame(window, Game.Instance.PauseWindow);
        }

        [Fact]
        public void TextsLogoAndBackgroundFollowTheLanguageAndTheCurrentLevel()
        {
            // Game.xml turns on automatic localization with "en" as its language while the host
            // reports German, and the "de" logo shows that the system language is used. The empty
            // de folder is where the logo file goes later.
            string data = Path.Combine(Engine.Fresh(), "Data");
            Directory.CreateDirectory(data + "/Resources/Localization/de");
            File.WriteAllText(data + "/Resources/Game.xml", "<Game autoLocalization=\"true\" language=\"en\" />");
            EngineHost.DataPath = data;
            EngineHost.SystemLanguage = SystemLanguage.German;
            EngineHost.AddSceneBuilder(Scenes.Title, TitleScene.Build);
            Engine.Boot("Ann");

            Assert.Equal(new[] { "Meadow", "MEADOW", "title_missing_key" }, new[] { "World Name", "World Name Upper", "Missing" }.Select(n => Find<TMP_Text>(Title, n).text));
            Assert.Same(TitleScene.Logos[1], Find<Image>(Title, "Logo").sprite);

            // A logo file for the language wins over the inspector's sprite.
            byte[] png = new byte[24];
            png[0] = 0x89;
            png[1] = (byte)'P';
            png[2] = (byte)'N';
            png[3] = (byte)'G';
            png[19] = 200;
            png[23] = 100;
            // A gameLogo.png under the language's Localization folder is read on later Title loads
            // and replaces the "de" sprite given to LogoController.
            File.WriteAllBytes(data + "/Resources/Localization/de/gameLogo.png", png);
            // Title is reloaded for levels 40 and 41, and once the old root is destroyed one more
            // step lets the background update. The background index is level / 41, so level 40
            // picks Backgrounds[0] and level 41 picks Backgrounds[1].
            foreach (int level in new[] { 40, 41 })
            {
                Profiles.CurrentProfile.CurrentLevel = level;
                GameObject old = Title;
                ScenesController.LoadSceneAsync(Scenes.Title);
                Engine.StepUntil(() => old == null);
                EngineHost.Step();
                Assert.Same(TitleScene.Backgrounds[level / 41], Find<Image>(Title, "Background").sprite);
            }
            Sprite logo = Find<Image>(Title, "Logo").sprite;
            // The logo loaded from file is told apart from the TitleScene sprites by its texture
            // size and its 10 pixels per unit, since Art builds every sprite at 100.
            Assert.Equal((200, 100, 10f), (logo.texture.width, logo.texture.height, logo.pixelsPerUnit));
        }
    }
}
