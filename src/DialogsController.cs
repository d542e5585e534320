/*
 * Drives on-screen dialogs as a static singleton. It picks a page and shows its steps one at a
 * time on the shared background, text, skip button and animator. Steps advance on a mouse release
 * or a timer. CurrentPage is set while a page runs. Both the natural end in NextStep and
 * SkipDialog clear it, fire the page's end event and then fire ClosingDialogEvent. Pages call back
 * into ShowStep, so all step display and click timing goes through this class.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Solitaire
{
    public class DialogsController : MonoBehaviour
    {
        private static DialogsController instance;
        [SerializeField] private Animator animator;
        [SerializeField] private Image backgroundImage;
        [SerializeField] private TMP_Text dialogText;
        [SerializeField] private GameObject skipButtonObject;
        [Space(7)]
        [SerializeField] private List<DialogPage> dialogPages;
        [HideInInspector] private DialogPage currentPage;
        [Space(7)]
        [SerializeField] private UnityEvent closingDialogEvent;
        [Space(7)]
        [SerializeField] private bool isClickAvailable;

        public static DialogsController Instance { get => instance; set => instance = value; }
        public Animator Animator { get => animator; set => animator = value; }
        public Image BackgroundImage { get => backgroundImage; set => backgroundImage = value; }
        public TMP_Text DialogText { get => dialogText; set => dialogText = value; }
        public GameObject SkipButtonObject { get => skipButtonObject; set => skipButtonObject = value; }
        public List<DialogPage> DialogPages { get => dialogPages; set => dialogPages = value; }
        public DialogPage CurrentPage { get => currentPage; set => currentPage = value; }
        public UnityEvent ClosingDialogEvent { get => closingDialogEvent; set => closingDialogEvent = value; }
        public bool IsClickAvailable { get => isClickAvailable; set => isClickAvailable = value; }

        private void Awake()
        {
            Instance = this;
        }

        /// <summary>
        /// Starts the first autoplay page whose level threshold the profile has reached and that it
        /// has not shown yet, then marks it shown. Any exception while checking a page skips to the
        /// next page. With no such page, the closing event fires at once.
        /// </summary>
        public void Initialize()
        {
            for (int i = 0; i < DialogPages.Count; i++)
            {
                if (DialogPages[i].Autoplay)
                {
                    try
                    {
                        if (ProfilesController.Instance.CurrentProfile.MaximumAvailableLevel >= DialogPages[i].LevelIdToAvailable && !ProfilesController.Instance.CurrentProfile.GetDialogsShowedStateWithId(DialogPages[i].Id).Achieved)
                        {
                            EnablePage(i);
                            // The page is marked shown even if EnablePage swallowed a failure.
                            ProfilesController.Instance.CurrentProfile.SetDialogsShowedStateWithId(DialogPages[i].Id, true);
                            return;
                        }
                    }
                    catch { }
                }
            }
            ClosingDialogEvent.Invoke();
        }

        private void Update()
        {
            if (Input.GetMouseButtonUp(0) && IsClickAvailable)
            {
                NextStep();
            }
        }

        public bool GetDialogIsActive()
        {
            return CurrentPage != null;
        }

        public void SkipDialog()
        {
            // Stopping coroutines first keeps a pending AutoClick from advancing a page that is
            // being torn down.
            StopAllCoroutines();
            Animator.Play("Dialogs Idle");
            IsClickAvailable = false;
            if (CurrentPage != null)
            {
                CurrentPage.EndDialogEvent.Invoke();
            }
            CurrentPage = null;
            BackgroundImage.gameObject.SetActive(false);
            ClosingDialogEvent.Invoke();
        }

        /// <summary>
        /// An out-of-range index or a failing page start is swallowed; the background then stays
        /// hidden and no page is current.
        /// </summary>
        public void EnablePage(int value)
        { 
            try
            {
                CurrentPage = DialogPages[value];
                CurrentPage.Initialize();
                BackgroundImage.gameObject.SetActive(true);
            }
            catch
            {
                CurrentPage = null;
            }
        }

        /// <summary>
        /// Uses the first page whose Key matches, and an unknown key does nothing. Unlike the index
        /// overload, exceptions from the page propagate.
        /// </summary>
        public void EnablePage(string key)
        {
            for (int i = 0; i < DialogPages.Count; i++)
            {
                if (DialogPages[i].Key == key)
                {
                    CurrentPage = DialogPages[i];
                    CurrentPage.Initialize();
                    BackgroundImage.gameObject.SetActive(true);
                    break;
                }
            }
        }

        public void ShowStep(DialogStep step)
        {
            // Restarting the timers per step means each step's lock and auto-advance replace the
            // previous step's. The auto-advance is always scheduled, even when AutoClickTime is 0.
            StopAllCoroutines();
            StartCoroutine(LockClick(step.LockClickTime));
            StartCoroutine(AutoClick(step.AutoClickTime));
            BackgroundImage.sprite = step.StepBackgroundSprite;
            BackgroundImage.color = step.StepColor;
            SkipButtonObject.SetActive(step.AvailableSkipButton);
            // An empty key or the Empty animation leaves the previous text or animator state in
            // place. Otherwise the enum name must match an animator state.
            if (step.TextKey != "")
            {
                DialogText.text = Localizator.GetText(step.TextKey);
            }
            if (step.Animation != DialogAnimations.Empty)
            {
                Animator.Play(step.Animation.ToString());
            }
        }

        public void NextStep()
        {
            // Does nothing while another window is active, so a timed auto-advance that lands then
            // is lost rather than retried.
            if (CurrentPage != null && !Game.Instance.AnyWindowActive)
            {
                // False means the page ran past its last step, so the dialog closes the same way
                // as in SkipDialog, except that no idle animation is played.
                if (!CurrentPage.IncreaseStep())
                {
                    StopAllCoroutines();
                    IsClickAvailable = false;
                    BackgroundImage.gameObject.SetActive(false);
                    if (CurrentPage != null)
                    {
                        CurrentPage.EndDialogEvent.Invoke();
                    }
                    CurrentPage = null;

                    ClosingDialogEvent.Invoke();
                }
            }
        }

        public void PreviousStep()
        {
            if (CurrentPage != null)
            {
                CurrentPage.DecreaseStep();
            }
        }

        public void UnLockClick()
        {
            // Re-enables clicks after 0.15 seconds; the next ShowStep or skip cancels this delay.
            StartCoroutine(UnLockClick(0.15f));
        }

        private IEnumerator UnLockClick(float time)
        {
            yield return new WaitForSeconds(time);

            IsClickAvailable = true;
        }
        private IEnumerator LockClick(int time)
        {
            IsClickAvailable = false;

            yield return new WaitForSeconds(time);

            IsClickAvailable = true;
        }
        private IEnumerator AutoClick(int time)
        {
            yield return new WaitForSeconds(time);

            NextStep();
        }
    }
}
