/*
 * Checks the start-up path, where Engine.Fresh resets the engine, optional loose files under
 * EngineHost.DataPath supply Game.xml and Profiles, and Engine.Boot sets the language, the window
 * title, the active scene and the music. Each test calls Fresh before anything else, so
 * Game.Instance and the controllers it reads come from that test's own boot.
 */
using System.Runtime.InteropServices;
using UnityEngine;
using Xunit;

namespace Solitaire.Tests
{
    public class BootTests
    {
        /// <summary>
        /// Win32 SetWindowText with Unicode strings; used only to blank the title before a boot.
        /// </summary>
        [DllImport("user32.dll", CharSet = CharSet.Unicode)]
        private static extern bool SetWindowText(System.IntPtr hwnd, string text);

        [Fact]
        public void BootReadsGameXmlLocalizesTheWindowAndReachesTitle()
        {
            Engine.Fresh();
            // Blanking the title first means the WindowTitle assertion below can only pass if this
            // boot wrote it.
            SetWindowText(System.IntPtr.Zero, "");  // the title an earlier boot in this process left
            Engine.Boot();

            Assert.Equal("en", Game.Instance.Language);
            Assert.Equal("Solitaire", Example.Program.WindowTitle());
            Assert.Equal(Scenes.Title, ScenesController.GetActiveSceneName());
            Assert.Equal(AudioKey.TitleTrack, AudioController.Instance.CurrentTrack.Key);
        }

        [Fact]
        public void AutoLocalizationPicksTheSystemLanguageAndFallsBackToEnglishStrings()
        {
            Engine.Fresh();
            // A Data folder with Resources/Game.xml, then DataPath pointing at it, makes boot read
            // this loose file instead of the built-in one.
            string data = System.IO.Path.Combine(EngineHost.PersistentDataPath, "Data");
            System.IO.Directory.CreateDirectory(data + "/Resources");
            System.IO.File.WriteAllText(data + "/Resources/Game.xml", "<Game autoLocalization=\"true\" language=\"en\" />");
            EngineHost.DataPath = data;
            // With autoLocalization on, the system language wins over the file's "en"; the default
            // profile name still reads "Player", the English text.
            EngineHost.SystemLanguage = SystemLanguage.German;
            Engine.Boot();

            Assert.Equal("de", Game.Instance.Language);
            Assert.Equal("Player", Localizator.GetText("profile_default_name"));
        }

        [Fact]
        public void WithoutLooseFilesAndWithACorruptProfileFileTheBootUsesTheBuiltInDataAndAsksForAProfile()
        {
            // Fresh returns the test's folder; using it as DataPath with no Resources inside
            // leaves boot only the built-in Game.xml.
            string folder = Engine.Fresh();
            EngineHost.DataPath = folder;
            // Boot must get past a Profiles file that does not parse: the profile list comes up
            // empty and the create-profile window opens.
            System.IO.File.WriteAllText(folder + "/Profiles", "{ not json");
            Engine.Boot();

            Assert.Equal("en", Game.Instance.Language);
            Assert.Equal("Solitaire", Example.Program.WindowTitle());
            Assert.Empty(ProfilesController.Instance.ProfilesData.Profiles);
            Assert.True(ProfilesController.Instance.CreateProfileWindowObject.activeSelf);

            // The unreadable file is kept aside before the first save writes a new one.
            ProfilesController.Instance.CreateProfile("Tester");
            Assert.Equal("{ not json", System.IO.File.ReadAllText(folder + "/Profiles.bak"));
            // Read back from disk, so this shows the new file holds the created profile.
            Assert.Equal("Tester", Engine.SavedProfiles().CurrentProfileName);
        }
    }
}
