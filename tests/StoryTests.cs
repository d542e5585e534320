/*
 * Plays the story features end to end inside the test engine: tutorial pages and steps, dialogs,
 * comics, the single and multiple button-state components, and the animation and collider event
 * relays. Each test resets the engine, boots a profile, builds or loads a scene, then drives it
 * with mouse presses, button callbacks, SendMessage calls and timed engine steps. StoryScene.Log
 * is the shared record that the scene's objects and the wired handlers append to. TakeLog reads
 * and empties it, so every assertion on the log sees only what happened since the previous read.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;
using static Solitaire.Example.SceneBuilder;

namespace Solitaire.Tests
{
    public class StoryTests
    {
        /// <summary>
        /// Order matters here: the engine is reset and booted before the scene builder is
        /// registered, and the log is cleared before Load. The log afterwards therefore holds only
        /// what loading this scene produced, such as the dialog's "start 1".
        /// </summary>
        static void Start(string scene, System.Action builder)
        {
            Engine.Fresh();
            Engine.Boot("Tester");
            TrophiesScene.Windows();
            StoryScene.Log.Clear();
            EngineHost.AddSceneBuilder(scene, builder);
            Engine.Load(scene);
        }

        /// <summary>
        /// Each press and release is followed by an engine step, so the button goes down on one
        /// frame and up on the next rather than both in the same frame.
        /// </summary>
        static void Click(int button)
        {
            EngineHost.PressMouse(button);
            EngineHost.Step();
            EngineHost.ReleaseMouse(button);
            EngineHost.Step();
        }

        /// <summary>
        /// Copies the log, then clears it, so consecutive calls return separate slices. Assertions
        /// made on StoryScene.Log directly, such as Assert.Empty, leave the log untouched.
        /// </summary>
        static string[] TakeLog()
        {
            string[] log = StoryScene.Log.ToArray();
            StoryScene.Log.Clear();
            return log;
        }

        [Fact]
        public void TutorialPageRunsItsStepsEventsAndGameplayActionThenClosesWithTheTrophy()
        {
            Start(Scenes.Gameplay, StoryScene.Gameplay);
            TutorialController tutorial = TutorialController.Instance;
            List<TutorialPage> pages = StoryScene.Pages;
            List<TutorialStep> steps = StoryScene.Steps;
            Assert.False(tutorial.TutorialIsActive());
            // Drops whatever loading logged, so the next TakeLog holds only the first page's step
            // lifecycle.
            StoryScene.Log.Clear();

            // Page numbers given to EnablePage start at 1, so page 1 is pages[0]. Its first step,
            // steps[0], becomes active while steps[1] stays off, and the assertions follow one
            // engine step.
            tutorial.EnablePage(1);
            EngineHost.Step();
            Assert.True(pages[0].gameObject.activeSelf && !pages[1].gameObject.activeSelf);
            Assert.True(steps[0].gameObject.activeSelf && !steps[1].gameObject.activeSelf);
            Assert.True(tutorial.TutorialIsActive());
            // The active step logs its Awake, then its OnEnable with index 0, then its Start, in
            // Unity's lifecycle order.
            Assert.Equal(new[] { "awake", "enabled 0", "start" }, TakeLog());

            // A left click, a right click and the first step's button each log once. Then 0.6
            // seconds without input logs "idle".
            Click(0);
            Click(1);
            StoryScene.StepButtons[0].onClick.Invoke();
            Assert.Equal(new[] { "left", "right", "button" }, TakeLog());
            EngineHost.StepSeconds(0.6f);
            Assert.Equal(new[] { "idle" }, TakeLog());

            // The step's start added the page's NextStep to the gameplay event.
            StoryScene.Controller.InvokeGameplayEvent("Card Collected");
            // The gameplay event advances the page, logging "disabled 1", switching steps[0] off
            // and steps[1] on.
            Assert.Equal(new[] { "disabled 1" }, TakeLog());
            Assert.True(!steps[0].gameObject.activeSelf && steps[1].gameObject.activeSelf);
            // The first step's button logs nothing once its step is inactive.
            StoryScene.StepButtons[0].onClick.Invoke();
            Assert.Empty(StoryScene.Log);

            // The last step's button closes the whole page. Closing page 1 is what awards
            // TrophiesType1, and the check reads the saved profile, so the award is already saved
            // when the page closes.
            StoryScene.StepButtons[1].onClick.Invoke();
            Assert.False(pages[0].gameObject.activeSelf);
            Assert.False(tutorial.TutorialIsActive());
            Assert.Equal(new[] { "closed 1" }, TakeLog());
            Assert.True(Engine.SavedProfile().GetTrophy(TrophiesTypes.TrophiesType1).Achieved);
            Assert.True(TrophiesWindowsController.Instance.TrophyWindow.gameObject.activeSelf);

            // Page 2 (pages[1]) opens at steps[2]. Skip closes it part way through and still logs
            // the usual "closed 2".
            tutorial.EnablePage(2);
            EngineHost.Step();
            Assert.True(steps[2].gameObject.activeSelf && tutorial.TutorialIsActive());
            tutorial.Skip();
            Assert.False(pages[1].gameObject.activeSelf || tutorial.TutorialIsActive());
            Assert.Equal(new[] { "closed 2" }, TakeLog());
        }

        [Fact]
        public void DialogPlaysOnceItsStepsByClickAndTimeThenClosesAndSkips()
        {
            // Loading Gameplay starts dialog 1 by itself and marks it shown in the saved profile
            // as soon as it opens, before it ends. Dialog 3 stays unmarked.
            Start(Scenes.Gameplay, StoryScene.Gameplay);
            DialogsController dialogs = DialogsController.Instance;
            Assert.Equal(new[] { "start 1" }, TakeLog());
            Assert.True(Engine.SavedProfile().GetDialogsShowedStateWithId(1).Achieved);
            Assert.False(Engine.SavedProfile().GetDialogsShowedStateWithId(3).Achieved);
            AssertStep(dialogs, "Meadow", 0, "Appearance", true);

            // A click right after the dialog opens does not advance it. After one second the same
            // click moves to the Forest step, which uses art 1, plays Shake and hides the skip
            // button.
            Click(0);
            AssertStep(dialogs, "Meadow", 0, "Appearance", true);
            EngineHost.StepSeconds(1f);
            Click(0);
            AssertStep(dialogs, "Forest", 1, "Shake", false);
            // PreviousStep returns to the Meadow step and restores its art, animation and skip
            // button. Left alone, it advances by time within three seconds, and one more second
            // ends the dialog, logging its end and then "closing".
            dialogs.PreviousStep();
            AssertStep(dialogs, "Meadow", 0, "Appearance", true);
            EngineHost.StepSeconds(3f);
            AssertStep(dialogs, "Forest", 1, "Shake", false);
            EngineHost.StepSeconds(1f);
            Assert.False(dialogs.BackgroundImage.gameObject.activeSelf || dialogs.GetDialogIsActive());
            Assert.Equal(new[] { "end 1", "closing" }, TakeLog());

            // A page can be opened by name. SkipDialog ends it at once but still logs start, end
            // and closing in that order.
            dialogs.EnablePage("tale");
            Assert.Equal("Desert", dialogs.DialogText.text);
            dialogs.SkipDialog();
            Assert.False(dialogs.BackgroundImage.gameObject.activeSelf || dialogs.GetDialogIsActive());
            Assert.Equal(new[] { "start 2", "end 2", "closing" }, TakeLog());
            dialogs.EnablePage(0); // by index: the page with id 3
            Assert.Equal(("Castle", true), (dialogs.DialogText.text, dialogs.GetDialogIsActive()));

            // Reloading Gameplay does not replay dialog 1, which is saved as shown: only "closing"
            // is logged and no dialog is active. The entries from the Map load are discarded
            // first.
            Engine.Load(Scenes.Map);
            TakeLog();
            Engine.Load(Scenes.Gameplay);
            Assert.False(DialogsController.Instance.GetDialogIsActive());
            Assert.Equal(new[] { "closing" }, TakeLog());
        }

        /// <summary>
        /// Checks one dialog step in full: the panel is visible, the text matches, the sprite is
        /// the same instance as StoryScene.Art at that index (Assert.Same, so a copy would fail),
        /// the shared step color is applied, layer 0 of the animator is in the named state, and the
        /// skip button's visibility matches.
        /// </summary>
        static void AssertStep(DialogsController dialogs, string text, int art, string animation, bool skip)
        {
            Assert.True(dialogs.BackgroundImage.gameObject.activeSelf);
            Assert.Equal(text, dialogs.DialogText.text);
            Assert.Same(StoryScene.Art[art], dialogs.BackgroundImage.sprite);
            Assert.Equal(StoryScene.StepColor, dialogs.BackgroundImage.color);
            Assert.True(dialogs.Animator.GetCurrentAnimatorStateInfo(0).IsName(animation));
            Assert.Equal(skip, dialogs.SkipButtonObject.activeSelf);
        }

        [Fact]
        public void ComicsOpensAtItsLevelOnceShowsEachFrameThenClosesAndReplays()
        {
            // Map needs one engine step after loading before comic 1 appears under ComicsParent.
            // It is marked shown in the saved profile as soon as it opens, and comic 2 is not.
            Start(Scenes.Map, StoryScene.Map);
            EngineHost.Step();
            Comics comics = StoryScene.ComicsParent.GetComponentInChildren<Comics>();
            Assert.Equal(1, comics.Id);
            Assert.True(Engine.SavedProfile().GetComicsShowedStateWithId(1).Achieved);
            Assert.False(Engine.SavedProfile().GetComicsShowedStateWithId(2).Achieved);
            // Each press of the comic's button reveals one more frame and switches to the next
            // localized key. Before the first press, one frame shows with "comics_1_step_1";
            // before the third, three frames show with "comics_1_step_3". Nothing is logged until
            // the press after the last frame.
            Button next = comics.GetComponentInChildren<Button>();
            for (int frame = 0; frame < 3; frame++)
            {
                Assert.Equal(frame + 1, comics.Frames.FindAll(f => f.activeSelf).Count);
                Assert.Equal(Localizator.GetText("comics_1_step_" + (frame + 1)), comics.ComicsText.text);
                Assert.Empty(StoryScene.Log);
                next.onClick.Invoke();
            }
            // The third press ends the comic, logging "end 1" then "closing". After one more step
            // its object is destroyed, which Unity's overloaded == reports as null even though the
            // C# reference remains.
            Assert.Equal(new[] { "end 1", "closing" }, TakeLog());
            EngineHost.Step();
            Assert.True(comics == null);

            // Comic 2 (level 2) is not seen, but the highest level is 3.
            ProfilesController.Instance.CurrentProfile.MaximumAvailableLevel = 3;
            // With comic 1 seen, reloading Map opens no comic and logs only "closing".
            // ShowComics(1) still replays it on demand, starting again from its first text.
            ScenesController.LoadScene(Scenes.Map);
            EngineHost.Steps(2);
            Assert.Null(StoryScene.ComicsParent.GetComponentInChildren<Comics>());
            Assert.Equal(new[] { "closing" }, TakeLog());
            ComicsController.Instance.ShowComics(1);
            EngineHost.Step();
            comics = StoryScene.ComicsParent.GetComponentInChildren<Comics>();
            Assert.Equal(Localizator.GetText("comics_1_step_1"), comics.ComicsText.text);
        }

        [Fact]
        public void ButtonStatesFollowThePointerClickAndEnabling()
        {
            // Builds two objects by hand. Single has one Image driven by ButtonState. Multiple has
            // two child Images, each with its own DataButtonState entry. All of them share the
            // same four sprites: art[0] normal, art[1] hover, art[2] pressed and art[3] disable.
            // Both objects are activated only after every field is set.
            Engine.Fresh();
            Engine.Boot("Tester");
            Sprite[] art = StoryScene.NewArt();
            GameObject single = Object("Single", null, false);
            Image image = Add<Image>(single);
            Button button = Add<Button>(single);
            Add<ButtonState>(single, "allowInteractable", true, "normal", art[0], "hover", art[1], "pressed", art[2], "disable", art[3]);
            GameObject multiple = Object("Multiple", null, false);
            Image[] images = { Add<Image>(Object("A", multiple)), Add<Image>(Object("B", multiple)) };
            List<DataButtonState> states = new List<DataButtonState>();
            foreach (Image part in images)
            {
                states.Add(new DataButtonState { Image = part, Normal = art[0], Hover = art[1], Pressed = art[2], Disable = art[3] });
            }
            Button multipleButton = Add<Button>(multiple);
            Add<MultipleButtonState>(multiple, "dataButttonsState", states);
            single.SetActive(true);
            multiple.SetActive(true);

            AssertStates(single, button, new[] { image });
            AssertStates(multiple, multipleButton, images);
        }

        /// <summary>
        /// Runs the same pointer script against either component and checks every Image after each
        /// message. SendMessage calls the component's handlers by name, so the pointer event needs
        /// no EventSystem.
        /// </summary>
        static void AssertStates(GameObject gameObject, Button button, Image[] images)
        {
            PointerEventData pointer = new PointerEventData(null);
            // The click sound's source is looked up by key. It is stopped before each press, so
            // isPlaying proves that this particular press started it.
            AudioSource click = AudioController.Instance.Sounds.Find(s => s.Key == AudioKey.Click1).Source;
            void Expect(int art)
            {
                foreach (Image image in images)
                {
                    Assert.Same(StoryScene.Art[art], image.sprite);
                }
            }
            Expect(0);
            gameObject.SendMessage("OnPointerEnter", pointer);
            Expect(1);
            click.Stop();
            gameObject.SendMessage("OnPointerDown", pointer);
            Expect(2);
            Assert.True(click.isPlaying);
            gameObject.SendMessage("OnPointerUp", pointer);
            Expect(1);
            // Pressing and then leaving shows the normal sprite, but the press is remembered:
            // entering again while the button is still held shows pressed. Leaving and then
            // releasing outside shows normal.
            gameObject.SendMessage("OnPointerDown", pointer);
            gameObject.SendMessage("OnPointerExit", pointer);
            Expect(0);
            gameObject.SendMessage("OnPointerEnter", pointer);
            Expect(2);
            gameObject.SendMessage("OnPointerExit", pointer);
            gameObject.SendMessage("OnPointerUp", pointer);
            Expect(0);

            // Disabled shows the disable sprite and turns off the Button's interactable flag.
            // Pointer messages then change nothing and play no click, until Enabled restores the
            // normal sprite and interactable.
            gameObject.SendMessage("Disabled");
            Expect(3);
            Assert.False(button.interactable);
            click.Stop();
            gameObject.SendMessage("OnPointerDown", pointer);
            gameObject.SendMessage("OnPointerEnter", pointer);
            Expect(3);
            Assert.False(click.isPlaying);
            gameObject.SendMessage("Enabled");
            Expect(0);
            Assert.True(button.interactable);
        }

        [Fact]
        public void AnimationAndColliderEventsFireTheirEvents()
        {
            Engine.Fresh();
            Engine.Boot("Tester");
            StoryScene.Log.Clear();
            // The panel's AnimationEvents holds three named events, two of them named "Show". The
            // star has its own AnimationEvents, whose Enable and Disable are what the first two
            // events call.
            GameObject panel = Object("Panel", null, false);
            GameObject star = Object("Star", panel, false);
            AnimationEvents starEvents = Add<AnimationEvents>(star);
            List<CustomEvent> events = new List<CustomEvent>();
            foreach (string name in new[] { "Show", "Hide", "Show" })
            {
                events.Add(new CustomEvent { Name = name, MainEvent = new UnityEngine.Events.UnityEvent() });
            }
            EngineHost.Wire(events[0].MainEvent, starEvents.Enable);
            EngineHost.Wire(events[1].MainEvent, starEvents.Disable);
            EngineHost.Wire(events[2].MainEvent, () => StoryScene.Log.Add("second Show"));
            Add<AnimationEvents>(panel, "events", events);

            // The zone relays mouse and trigger messages through four events. Each wired handler
            // logs its label and, when the event passes a Collider2D, that collider's name.
            GameObject zone = Object("Zone", null, false);
            Add<BoxCollider2D>(zone);
            ColliderEvenets colliderEvents = Add<ColliderEvenets>(zone);
            Event[] contacts = { colliderEvents.OnMouseDownEvent, colliderEvents.OnMouseEnterEvent, colliderEvents.OnMouseExitEvent, colliderEvents.OnTriggerStay2DEvent };
            string[] labels = { "down", "enter", "exit", "stay" };
            for (int i = 0; i < contacts.Length; i++)
            {
                string label = labels[i];
                EngineHost.Wire(contacts[i], value => StoryScene.Log.Add(label + (value is Collider2D other ? " " + other.name : "")));
            }
            // The card carries a Rigidbody2D so that physics reports its contact with the zone. It
            // starts at x = 5, clear of the zone.
            GameObject card = Object("Card");
            Add<BoxCollider2D>(card);
            Add<Rigidbody2D>(card);
            card.transform.position = new Vector3(5, 0, 0);
            panel.SetActive(true);
            zone.SetActive(true);

            // EnableEventWithName fires only the first event with that name: the star turns on and
            // the second "Show" does not log. EnableEvent takes a zero-based index, so 1 is Hide
            // and 2 is the second Show.
            panel.SendMessage("EnableEventWithName", "Show");
            Assert.True(star.activeSelf);
            Assert.Empty(StoryScene.Log);
            panel.SendMessage("EnableEvent", 1);
            Assert.False(star.activeSelf);
            panel.SendMessage("EnableEvent", 2);
            // PlaySound takes the key as an int, so the enum is cast. That sound becomes the
            // controller's current sound and plays.
            panel.SendMessage("PlaySound", (int)AudioKey.CoinMove);
            Assert.True(AudioController.Instance.CurrentSound.Key == AudioKey.CoinMove && AudioController.Instance.CurrentSound.Source.isPlaying);
            panel.SendMessage("Disable");
            Assert.False(panel.activeSelf);

            // The mouse messages log in the order they are sent. The card then overlaps the zone
            // at x = 0.5 for three steps and is moved back, and the log ends with exactly two
            // "stay Card" entries.
            zone.SendMessage("OnMouseEnter");
            zone.SendMessage("OnMouseDown");
            zone.SendMessage("OnMouseExit");
            EngineHost.Steps(2);
            card.transform.position = new Vector3(0.5f, 0, 0);
            EngineHost.Steps(3);
            card.transform.position = new Vector3(5, 0, 0);
            EngineHost.Steps(2);
            Assert.Equal(new[] { "second Show", "enter", "down", "exit", "stay Card", "stay Card" }, StoryScene.Log);
        }
    }
}
