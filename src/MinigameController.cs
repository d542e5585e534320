/*
 * Runs a find-the-differences minigame on two mirrored panels. On Awake it lays out the label
 * images and hit areas for the current background, fills a list with every label index, and starts
 * the hint button pulse. CheckLabel starts ShowLabel for an index still in that list; ShowLabel
 * removes it, updates the counter, animates both labels and then calls CheckFinish, which ends the
 * round once the list is empty. UseHint sends the hint effect to the first index still in the
 * list, and ReloadHint locks the button for a countdown before the pulse resumes. The pause window
 * methods read and save profile settings.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace Solitaire
{
    /// <summary>
    /// Holds one background's label layout, one ItemVector2Part per label, whose Vector2s Awake
    /// reads as rotation (element 0), anchored position (element 1) and size (element 2).
    /// </summary>
    [System.Serializable]
    public class PolygonCollider2DTrigger
    {
        [SerializeField] private List<ItemVector2Part> pointsTrigger;
        public List<ItemVector2Part> PointsTrigger { get => pointsTrigger; set => pointsTrigger = value; }
    }

    public class MinigameController : MonoBehaviour
    {
        /// <summary>
        /// Set in Awake so that other objects reach the live controller through Instance.
        /// </summary>
        private static MinigameController instance;
        [Header("Minigame")]
        [Space]
        [Header("Other")]
        [SerializeField] private SequentialEvents sequentialEvents;
        [Space]
        [SerializeField] private TMP_Text counterNumberOfDiffFound;
        [Header("Hint")]
        [Space]
        [SerializeField] private float speedHintFocuEffect;
        [Space]
        [SerializeField] private TMP_Text timeRemainingText;
        [Space]
        [SerializeField] private float timeAwaitedInSec;
        /// <summary>
        /// Seconds left in the hint cooldown; StartReloadHint counts it down each frame.
        /// </summary>
        private float timeRemaining;
        [Space]
        [SerializeField] private int numberTriggers;
        [Space]
        [SerializeField] private GameObject hintButtonDisable;
        [Space]
        [SerializeField] private MovingObject movingHintEffect;
        [Space]
        [SerializeField] private Image hintButtonImage;
        [Space]
        [SerializeField] private Color hintColorButtonImageForFocus;
        [Header("Backgrounds")]
        [Space]
        [SerializeField] private List<Sprite> leftMarginImages;
        [Space]
        [SerializeField] private List<Sprite> rightMarginImages;
        [Space]
        [SerializeField] private Image leftMarginImagesSource;
        [Space]
        [SerializeField] private Image rightMarginImagesSource;
        [Header("Label")]
        [Space]
        [SerializeField] private List<Image> leftLabelImages;
        [Space]
        [SerializeField] private List<Image> rightLabelImages;
        [Space]
        [SerializeField] private float labelAnimeSpeed;
        /// <summary>
        /// True while ShowLabel is animating; CheckLabel ignores clicks until it clears, so only
        /// one label animates at a time.
        /// </summary>
        private bool isLabelAnime;
        /// <summary>
        /// Indices of the differences not yet found; emptied one at a time by ShowLabel, and the
        /// round is over when it is empty.
        /// </summary>
        private List<int> labelIndices = new List<int>();
        [Header("Triggers")]
        [Space]
        [SerializeField] private List<ItemVector2Part> triggerAreasPositions;
        [Space]
        [SerializeField] private List<PolygonCollider2DTrigger> pointsTriggerPolygon;
        [Space]
        [SerializeField] private List<RectTransform> leftLabelTriggers;
        [Space]
        [SerializeField] private List<RectTransform> rightLabelTriggers;
        [Header("Particle")]
        [Space]
        [SerializeField] private GameObject fanfarObject;
        [Space]
        [SerializeField] private RectTransform starsExplosion;
        [Header("Windows")]
        [Space]
        [SerializeField] private GameObject pauseWindowObject;
        [SerializeField] private GameObject rulesWindowObject;
        [Space]
        [Header("Pause Window")]
        [SerializeField] private List<GameObject> shirtsBorderObjects;
        [SerializeField] private List<GameObject> suitsBorderObjects;
        [Space]
        [SerializeField] private Slider musicSlider;
        [SerializeField] private Slider soundSlider;
        [SerializeField] private Toggle fullscreenToggle;
        [SerializeField] private Toggle cursorToggle;

        public static MinigameController Instance { get => instance; set => instance = value; }
        public SequentialEvents SequentialEvents { get => sequentialEvents; set => sequentialEvents = value; }
        public TMP_Text CounterNumberOfDiffFound { get => counterNumberOfDiffFound; set => counterNumberOfDiffFound = value; }
        public float SpeedHintFocuEffect { get => speedHintFocuEffect; set => speedHintFocuEffect = value; }
        public TMP_Text TimeRemainingText { get => timeRemainingText; set => timeRemainingText = value; }
        public float TimeAwaitedInSec { get => timeAwaitedInSec; set => timeAwaitedInSec = value; }
        public float TimeRemaining { get => timeRemaining; set => timeRemaining = value; }
        public int NumberTriggers { get => numberTriggers; set => numberTriggers = value; }
        public GameObject HintButtonDisable { get => hintButtonDisable; set => hintButtonDisable = value; }
        public MovingObject MovingHintEffect { get => movingHintEffect; set => movingHintEffect = value; }
        public Image HintButtonImage { get => hintButtonImage; set => hintButtonImage = value; }
        public Color HintColorButtonImageForFocus { get => hintColorButtonImageForFocus; set => hintColorButtonImageForFocus = value; }
        public List<Sprite> LeftMarginImages { get => leftMarginImages; set => leftMarginImages = value; }
        public List<Sprite> RightMarginImages { get => rightMarginImages; set => rightMarginImages = value; }
        public Image LeftMarginImagesSource { get => leftMarginImagesSource; set => leftMarginImagesSource = value; }
        public Image RightMarginImagesSource { get => rightMarginImagesSource; set => rightMarginImagesSource = value; }
        public List<Image> LeftLabelImages { get => leftLabelImages; set => leftLabelImages = value; }
        public List<Image> RightLabelImages { get => rightLabelImages; set => rightLabelImages = value; }
        public float LabelAnimeSpeed { get => labelAnimeSpeed; set => labelAnimeSpeed = value; }
        public bool IsLabelAnime { get => isLabelAnime; set => isLabelAnime = value; }
        public List<int> LabelIndices { get => labelIndices; set => labelIndices = value; }
        public List<ItemVector2Part> TriggerAreasPositions { get => triggerAreasPositions; set => triggerAreasPositions = value; }
        public List<PolygonCollider2DTrigger> PointsTriggerPolygon { get => pointsTriggerPolygon; set => pointsTriggerPolygon = value; }
        public List<RectTransform> LeftLabelTriggers { get => leftLabelTriggers; set => leftLabelTriggers = value; }
        public List<RectTransform> RightLabelTriggers { get => rightLabelTriggers; set => rightLabelTriggers = value; }
        public GameObject FanfarObject { get => fanfarObject; set => fanfarObject = value; }
        public RectTransform StarsExplosion { get => starsExplosion; set => starsExplosion = value; }
        public GameObject PauseWindowObject { get => pauseWindowObject; set => pauseWindowObject = value; }
        public GameObject RulesWindowObject { get => rulesWindowObject; set => rulesWindowObject = value; }
        public List<GameObject> ShirtsBorderObjects { get => shirtsBorderObjects; set => shirtsBorderObjects = value; }
        public List<GameObject> SuitsBorderObjects { get => suitsBorderObjects; set => suitsBorderObjects = value; }
        public Slider MusicSlider { get => musicSlider; set => musicSlider = value; }
        public Slider SoundSlider { get => soundSlider; set => soundSlider = value; }
        public Toggle FullscreenToggle { get => fullscreenToggle; set => fullscreenToggle = value; }
        public Toggle CursorToggle { get => cursorToggle; set => cursorToggle = value; }

        private void Awake()
        {
            Instance = this;

            // With NumberTriggers 5 this leaves LabelIndices as 0,1,2,3,4, so every difference
            // starts unfound.
            for (int i = 0; i < NumberTriggers; i++) LabelIndices.Add(i);

            // CurrentBackSelect is used 1-based here and below: a value of 1 selects element 0.
            // The loop runs over the left triggers and indexes the right triggers and
            // PointsTrigger by the same i, so both lists need at least that many entries.
            for(int i = 0; i < LeftLabelTriggers.Count; i++)
            {
                LeftLabelTriggers[i].anchoredPosition = new Vector2(PointsTriggerPolygon[Game.Instance.CurrentBackSelect - 1].PointsTrigger[i].Vector2s[1].x, PointsTriggerPolygon[Game.Instance.CurrentBackSelect - 1].PointsTrigger[i].Vector2s[1].y);
                // Element 0 holds Euler angles about the x and z axes, with y left at 0.
                LeftLabelTriggers[i].transform.localRotation = Quaternion.Euler(PointsTriggerPolygon[Game.Instance.CurrentBackSelect - 1].PointsTrigger[i].Vector2s[0].x, 0, PointsTriggerPolygon[Game.Instance.CurrentBackSelect - 1].PointsTrigger[i].Vector2s[0].y);
                LeftLabelTriggers[i].sizeDelta = new Vector2(PointsTriggerPolygon[Game.Instance.CurrentBackSelect - 1].PointsTrigger[i].Vector2s[2].x, PointsTriggerPolygon[Game.Instance.CurrentBackSelect - 1].PointsTrigger[i].Vector2s[2].y);
                // Element 2 sets both the visual size and the BoxCollider2D size, so the clickable
                // area matches the drawn rectangle.
                LeftLabelTriggers[i].gameObject.GetComponent<BoxCollider2D>().size = new Vector2(PointsTriggerPolygon[Game.Instance.CurrentBackSelect - 1].PointsTrigger[i].Vector2s[2].x, PointsTriggerPolygon[Game.Instance.CurrentBackSelect - 1].PointsTrigger[i].Vector2s[2].y);

                // The right panel gets exactly the same values, so a difference sits in the same
                // place on both panels.
                RightLabelTriggers[i].anchoredPosition = new Vector2(PointsTriggerPolygon[Game.Instance.CurrentBackSelect - 1].PointsTrigger[i].Vector2s[1].x, PointsTriggerPolygon[Game.Instance.CurrentBackSelect - 1].PointsTrigger[i].Vector2s[1].y);
                RightLabelTriggers[i].transform.localRotation = Quaternion.Euler(PointsTriggerPolygon[Game.Instance.CurrentBackSelect - 1].PointsTrigger[i].Vector2s[0].x, 0, PointsTriggerPolygon[Game.Instance.CurrentBackSelect - 1].PointsTrigger[i].Vector2s[0].y);
                RightLabelTriggers[i].sizeDelta = new Vector2(PointsTriggerPolygon[Game.Instance.CurrentBackSelect - 1].PointsTrigger[i].Vector2s[2].x, PointsTriggerPolygon[Game.Instance.CurrentBackSelect - 1].PointsTrigger[i].Vector2s[2].y);
                RightLabelTriggers[i].gameObject.GetComponent<BoxCollider2D>().size = new Vector2(PointsTriggerPolygon[Game.Instance.CurrentBackSelect - 1].PointsTrigger[i].Vector2s[2].x, PointsTriggerPolygon[Game.Instance.CurrentBackSelect - 1].PointsTrigger[i].Vector2s[2].y);
            }

            for (int i = 0; i < NumberTriggers; i++)
            {
                // Left and right label images get the same anchored position from the selected
                // background's entry.
                LeftLabelImages[i].rectTransform.anchoredPosition = TriggerAreasPositions[Game.Instance.CurrentBackSelect - 1].Vector2s[i];
                RightLabelImages[i].rectTransform.anchoredPosition = TriggerAreasPositions[Game.Instance.CurrentBackSelect - 1].Vector2s[i];
            }

            LeftMarginImagesSource.sprite = LeftMarginImages[Game.Instance.CurrentBackSelect - 1];
            RightMarginImagesSource.sprite = RightMarginImages[Game.Instance.CurrentBackSelect - 1];

            // Starts the counter at "0/N" before any label is found.
            CounterNumberOfDiffFound.text = "0/" + NumberTriggers.ToString();

            StartCoroutine(HintButtonFocus());
        }

        public System.Collections.IEnumerator ShowLabel(int index)
        {
            IsLabelAnime = true;

            float progress = 0;

            // Removing the index first means a second CheckLabel for the same difference fails its
            // Contains test.
            LabelIndices.Remove(index);

            // Found count is total minus remaining; with 5 triggers and 2 left it shows "3/5".
            CounterNumberOfDiffFound.text = (NumberTriggers - LabelIndices.Count).ToString() + "/" + NumberTriggers.ToString();

            // Only the left image is tested; both images get the same increment, so they fill
            // together.
            while (LeftLabelImages[index].fillAmount < 1)
            {
                // Progress rises by deltaTime times LabelAnimeSpeed over 1000 each frame. With a
                // speed of 1000 and a 0.02 s frame, progress becomes 0.02.
                progress += Time.deltaTime * LabelAnimeSpeed / 1000;
                // The increment sqrt(1 - (progress - 1)^2) is a circular ease. At progress 0.02 it
                // is about 0.199, so fill rises quickly. It is added to the current fill rather
                // than assigned.
                LeftLabelImages[index].fillAmount += Mathf.Sqrt(1f - Mathf.Pow(progress - 1, 2));
                RightLabelImages[index].fillAmount += Mathf.Sqrt(1f - Mathf.Pow(progress - 1, 2));
                yield return null;
            }

            IsLabelAnime = false;
            // Checked only after the animation, so the finish effects wait for the last label to
            // fill.
            CheckFinish();
        }

        private void CheckFinish()
        {
            if (LabelIndices.Count == 0)
            {
                // Stops every coroutine on this behaviour, including the hint pulse and any
                // cooldown, before the completion effects play.
                StopAllCoroutines();
                AudioController.Instance.PlaySound(AudioKey.LevelComplete);
                FanfarObject.SetActive(true);
                // Records the current background's minigame as complete in the active profile.
                ProfilesController.Instance.CurrentProfile.SetCompliteStatusMiniGameWithIndex(Game.Instance.CurrentBackSelect);
                SequentialEvents.StartEvets();
            }
        }

        public void CheckLabel(int index)
        {
            // Rejects clicks while a label animates, after every difference is found, or for an
            // index already found.
            if (!IsLabelAnime && LabelIndices.Count > 0 && LabelIndices.Contains(index))
            {
                AudioController.Instance.PlaySound(AudioKey.SkillReset);
                StartCoroutine(ShowLabel(index));
            }
        }

        #region Hint
        /// <summary>
        /// Pulses the hint button's colour until HintButtonDisable becomes active, which
        /// StartReloadHint does at the start of a cooldown.
        /// </summary>
        private System.Collections.IEnumerator HintButtonFocus()
        {
            float t = 0;

            while (!HintButtonDisable.activeSelf)
            {
                t += Time.deltaTime * SpeedHintFocuEffect;

                // PingPong(t, 1) goes 0 to 1 and back. With SpeedHintFocuEffect 2, after 0.75 s t
                // is 1.5, which gives 0.5, halfway between white and the focus colour.
                HintButtonImage.color = Color.Lerp(Color.white, HintColorButtonImageForFocus, Mathf.PingPong(t, 1));

                yield return null;
            }
        }

        /// <summary>
        /// Points the hint at LabelIndices[0], the lowest index not yet found; with none left it
        /// does nothing.
        /// </summary>
        public void UseHint()
        {
            if (LabelIndices.Count == 0)
            {
                return;
            }

            AudioController.Instance.PlaySound(AudioKey.SkillUsed);

            // The hint's end point and the star burst both use the stored position of the first
            // remaining label for the current background.
            MovingHintEffect.DefaultFinishPosition = TriggerAreasPositions[Game.Instance.CurrentBackSelect - 1].Vector2s[LabelIndices[0]];

            StarsExplosion.anchoredPosition = TriggerAreasPositions[Game.Instance.CurrentBackSelect - 1].Vector2s[LabelIndices[0]];
            
            // Resetting to the start position before activating makes every hint travel the same
            // path.
            MovingHintEffect.transform.localPosition = MovingHintEffect.DefaultStartPosition;
            MovingHintEffect.gameObject.SetActive(true);

            MovingHintEffect.MoveTo(true);
        }

        public void ReloadHint()
        {
            StopCoroutine(HintButtonFocus());
            StartCoroutine(StartReloadHint());
        }

        private System.Collections.IEnumerator StartReloadHint()
        {
            // Activating the disabled overlay also ends the HintButtonFocus loop on its next
            // frame.
            HintButtonDisable.SetActive(true);

            TimeRemaining = TimeAwaitedInSec;

            TimeRemainingText.text = TimeAwaitedInSec.ToString();

            // The full value stays on screen for one second before the countdown starts, so the
            // lock lasts TimeAwaitedInSec plus one second.
            yield return new WaitForSeconds(1f);

            while (TimeRemaining > 0)
            {
                TimeRemaining -= Time.deltaTime;

                // Shows the remaining time rounded to whole seconds.
                TimeRemainingText.text = Mathf.Round(TimeRemaining).ToString();

                yield return null;
            }

            HintButtonDisable.SetActive(false);

            // Restarts the pulse once the overlay is hidden again.
            StartCoroutine(HintButtonFocus());
        }
        #endregion

        #region Windows
        private void Update()
        {
            // Keeps the toggle in step with the real screen mode every frame, including changes
            // made outside this window.
            FullscreenToggle.isOn = Screen.fullScreen;
        }

        public void EnableRulesWindow(bool value)
        {
            RulesWindowObject.SetActive(value);
        }
        public void EnablePauseWindow(bool value)
        {
            if (value)
            {
                // Clears every border so that only the profile's choice stays highlighted.
                for (int i = 0; i < ShirtsBorderObjects.Count; i++)
                {
                    ShirtsBorderObjects[i].SetActive(false);
                }

                for (int i = 0; i < SuitsBorderObjects.Count; i++)
                {
                    SuitsBorderObjects[i].SetActive(false);
                }

                // The profile stores 1-based shirt and suit indices, so index 1 lights border
                // element 0.
                ShirtsBorderObjects[ProfilesController.Instance.CurrentProfile.SelectedShirtIndex - 1].SetActive(true);
                SuitsBorderObjects[ProfilesController.Instance.CurrentProfile.SelectedSuitIndex - 1].SetActive(true);

                // Loads the saved volumes and cursor setting into the controls each time the
                // window opens; closing only hides the window.
                MusicSlider.value = ProfilesController.Instance.CurrentProfile.MusicVolumeValue;
                SoundSlider.value = ProfilesController.Instance.CurrentProfile.SoundVolumeValue;
                FullscreenToggle.isOn = Screen.fullScreen;
                CursorToggle.isOn = ProfilesController.Instance.CurrentProfile.IsCursorEnable;
            }

            PauseWindowObject.SetActive(value);
        }
        /// <summary>
        /// Takes a 1-based index, highlights the matching border, stores the index in the profile
        /// and saves at once.
        /// </summary>
        public void SelectShirt(int index)
        {
            for (int i = 0; i < ShirtsBorderObjects.Count; i++)
            {
                ShirtsBorderObjects[i].SetActive(false);
            }

            ShirtsBorderObjects[index-1].SetActive(true);

            AudioController.Instance.PlaySound(AudioKey.Click2);

            ProfilesController.Instance.CurrentProfile.SelectedShirtIndex = index;

            ProfilesController.Instance.SaveProfilesData();
        }
        /// <summary>
        /// Same flow as SelectShirt, applied to the suit borders and SelectedSuitIndex.
        /// </summary>
        public void SelectSuit(int index)
        {
            for (int i = 0; i < SuitsBorderObjects.Count; i++)
            {
                SuitsBorderObjects[i].SetActive(false);
            }

            SuitsBorderObjects[index - 1].SetActive(true);

            AudioController.Instance.PlaySound(AudioKey.Click2);

            ProfilesController.Instance.CurrentProfile.SelectedSuitIndex = index;

            ProfilesController.Instance.SaveProfilesData();
        }

        /// <summary>
        /// Each change plays a click, stores the value and saves the profiles immediately.
        /// </summary>
        public void MusicSliderValueChanged(float value)
        {
            AudioController.Instance.PlaySound(AudioKey.Click3);

            ProfilesController.Instance.CurrentProfile.MusicVolumeValue = value;

            ProfilesController.Instance.SaveProfilesData();
        }
        public void SoundSliderValueChanged(float value)
        {
            AudioController.Instance.PlaySound(AudioKey.Click3);

            ProfilesController.Instance.CurrentProfile.SoundVolumeValue = value;

            ProfilesController.Instance.SaveProfilesData();
        }

        public void OnClose()
        {
        }
        public void FullscreenValueChange()
        {
            // Stores the opposite of the current mode, so each call flips full screen whatever the
            // toggle shows.
            ProfilesController.Instance.CurrentProfile.IsFullScreenEnable = !Screen.fullScreen;

            ProfilesController.Instance.SaveProfilesData();

            // Reapplies a fixed 1366×768 resolution with the new full-screen flag.
            Screen.SetResolution(1366, 768, ProfilesController.Instance.CurrentProfile.IsFullScreenEnable);

            AudioController.Instance.PlaySound(AudioKey.Click1);
        }
        public void CursorToggleValueChange(bool value)
        {
            if (value)
            {
                // Loads the "Cursor" texture from Resources and draws it in software with its
                // hotspot at the top-left corner.
                Cursor.SetCursor((Texture2D)Resources.Load("Cursor", typeof(Texture2D)), new Vector2(0, 0), CursorMode.ForceSoftware);
            }
            else
            {
                // A null texture puts back the system default cursor.
                Cursor.SetCursor(null, new Vector2(0, 0), CursorMode.Auto);
            }

            AudioController.Instance.PlaySound(AudioKey.Click1);

            ProfilesController.Instance.CurrentProfile.IsCursorEnable = value;

            ProfilesController.Instance.SaveProfilesData();
        }

        public void Restart()
        {
            // Reloads the Minigame scene, which runs Awake again and starts a fresh round.
            ScenesController.LoadSceneAsync(Scenes.Minigame);
        }

        /// <summary>
        /// Sets a flag on Game that tells the Title scene which selection to open, then loads that
        /// scene.
        /// </summary>
        public void ToExtras(bool openMinigamesSelect)
        {
            if (openMinigamesSelect)
            {
               Game.Instance.OpenMinigamesSelect = true;
            }
           else
            {
               Game.Instance.OpenExtrasSelect = true;
            }

            ScenesController.LoadSceneAsync(Scenes.Title);
        }
        #endregion
    }
}
