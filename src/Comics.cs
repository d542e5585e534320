/*
 * Plays one comic as a sequence of frames. Start shows frame CurrentFrame and records in the
 * current profile that comic Id was shown. Each NextFrame call turns on the next frame and its
 * localized caption, and stepping past the last frame calls Close. Close asks ComicsController to
 * fire the end event for this Id and then the shared closing event, then destroys MainWindow.
 */
using TMPro;
using UnityEngine;

namespace Solitaire
{
    public class Comics : Window
    {
        [SerializeField] private int id;
        [Space(7)]
        [SerializeField] private GameObject mainWindow;
        [Space(7)]
        [SerializeField] private System.Collections.Generic.List<GameObject> frames;
        [Space(7)]
        [SerializeField] private TextMeshProUGUI comicsText;
        [Space(7)]
        [HideInInspector] private int currentFrame;

        public int Id { get => id; set => id = value; }
        public GameObject MainWindow { get => mainWindow; set => mainWindow = value; }
        public System.Collections.Generic.List<GameObject> Frames { get => frames; set => frames = value; }
        public TextMeshProUGUI ComicsText { get => comicsText; set => comicsText = value; }
        public int CurrentFrame { get => currentFrame; set => currentFrame = value; }

        private void Start()
        {
            EnableFrame(CurrentFrame);
            ProfilesController.Instance.CurrentProfile.SetComicsShowedStateWithId(Id, true);
        }
        public void NextFrame()
        {
            CurrentFrame++;
            if (CurrentFrame < Frames.Count)
            {
                EnableFrame(CurrentFrame);
            }
            else
            {
                Close();
            }
        }

        public void Close()
        {
            ComicsController.Instance.EnableEndComicsEvent(Id);
            ComicsController.Instance.EnableClosingComicsEvent();
            Destroy(MainWindow);
        }

        private void EnableFrame(int value)
        {
            // Frames are only ever activated and never hidden, so earlier frames stay visible
            // beneath later ones.
            Frames[value].SetActive(true);
            // Caption keys are one-based: with Id 3, frame index 0 reads "comics_3_step_1".
            ComicsText.text = Localizator.GetText("comics_" + Id + "_step_" + (value + 1));
        }
    }
}
