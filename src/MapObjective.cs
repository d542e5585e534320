/*
 * Decides how one map objective appears, based on the current profile's saved state, and queues
 * any pending one-time event with the map controller. Initialize reads this objective's achieved
 * flag, two prerequisite objectives, the maximum available level and currency totals. It then
 * shows the button (not yet achieved), shows the main art (achieved) or hides the whole object. A
 * pending event is put into CurrentObjectiveEvent before this component is enqueued. SetFocus
 * moves the map's scroll content to this objective when a dialog closes and rewires that close to
 * call MapController.InitializeObjectives. SetAvailableState and SetAchivedState persist the
 * one-time flags that Initialize checks.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Solitaire
{
    public class MapObjective : MonoBehaviour
    {
        /// <summary>
        /// Key for this objective's saved records in the profile, and part of its localization key
        /// in RequestAchieve.
        /// </summary>
        [SerializeField] private int id;

        /// <summary>
        /// Profile records for this Id, loaded at the start of Initialize: whether the objective is
        /// achieved, and whether its available and achieved one-time events have already been
        /// shown.
        /// </summary>
        [Space, HideInInspector] private AchievedObject objective;
        [HideInInspector] private AchievedObject objectiveAvailableEventState;
        [HideInInspector] private AchievedObject objectiveAchievedEventState;

        /// <summary>
        /// Visibility conditions: the maximum available level must be at least levelIdToAvailable,
        /// the objective with objectiveIdToAvailable must be achieved and the one with
        /// objectiveIdToUnobtainable must not be. An Id whose lookup yields null drops that
        /// condition, and after this objective is achieved only the unobtainable condition still
        /// applies.
        /// </summary>
        [Space, Header("Conditions"), SerializeField] private int levelIdToAvailable;
        [SerializeField] private int objectiveIdToAvailable;
        [SerializeField] private int objectiveIdToUnobtainable;

        /// <summary>
        /// Compared with the profile's currency totals only to pick the button sprite; these
        /// amounts do not affect visibility.
        /// </summary>
        [Space, SerializeField] private List<Currency> currenciesToAchieved;

        [Space, Header("Components"), SerializeField] private GameObject objectiveButtonObject;
        /// <summary>
        /// State1 is the default button sprite; state2 replaces it when any required currency is
        /// short.
        /// </summary>
        [Space, SerializeField] private Sprite objectiveButtonState1Sprite;
        [SerializeField] private Sprite objectiveButtonState2Sprite;

        /// <summary>
        /// Art shown instead of the button once the objective is achieved; its Image sprite decides
        /// which achieved event gets queued.
        /// </summary>
        [Space, SerializeField] private GameObject mainObject;

        [Space, SerializeField] private ObjectiveWindow objectiveWindow;

        /// <summary>
        /// Inspector events for the two one-time moments; Initialize either queues one of them
        /// through CurrentObjectiveEvent or, for an achieved objective with visible art, queues an
        /// Appearance animation instead.
        /// </summary>
        [Space, Header("Events"), SerializeField] private UnityEvent objectiveAvailableEvent;
        [Space, SerializeField] private UnityEvent objectiveAchievedEvent;

        /// <summary>
        /// The event chosen by the most recent Initialize for the map controller's queue; it is
        /// left unchanged when nothing is pending.
        /// </summary>
        [Space, HideInInspector] private UnityEvent currentObjectiveEvent;
        #region Properties

        public int Id
        {
            get { return id; }
            set { id = value; }
        }

        public AchievedObject Objective
        {
            get { return objective; }
            set { objective = value; }
        }

        public AchievedObject ObjectiveAvailableEventState
        {
            get { return objectiveAvailableEventState; }
            set { objectiveAvailableEventState = value; }
        }

        public AchievedObject ObjectiveAchievedEventState
        {
            get { return objectiveAchievedEventState; }
            set { objectiveAchievedEventState = value; }
        }

        public int LevelIdToAvailable
        {
            get { return levelIdToAvailable; }
            private set { levelIdToAvailable = value; }
        }

        public int ObjectiveIdToAvailable
        {
            get { return objectiveIdToAvailable; }
            private set { objectiveIdToAvailable = value; }
        }

        public int ObjectiveIdToUnobtainable
        {
            get { return objectiveIdToUnobtainable; }
            set { objectiveIdToUnobtainable = value; }
        }

        public List<Currency> CurrenciesToAchieved
        {
            get { return currenciesToAchieved; }
            set { currenciesToAchieved = value; }
        }

        public GameObject ObjectiveButtonObject
        {
            get { return objectiveButtonObject; }
            set { objectiveButtonObject = value; }
        }

        public Sprite ObjectiveButtonState1Sprite
        {
            get { return objectiveButtonState1Sprite; }
            set { objectiveButtonState1Sprite = value; }
        }

        public Sprite ObjectiveButtonState2Sprite
        {
            get { return objectiveButtonState2Sprite; }
            set { objectiveButtonState2Sprite = value; }
        }

        public GameObject MainObject
        {
            get { return mainObject; }
            set { mainObject = value; }
        }

        public ObjectiveWindow ObjectiveWindow
        {
            get { return objectiveWindow; }
            set { objectiveWindow = value; }
        }

        public UnityEvent ObjectiveAvailableEvent
        {
            get { return objectiveAvailableEvent; }
            set { objectiveAvailableEvent = value; }
        }

        public UnityEvent ObjectiveAchievedEvent
        {
            get { return objectiveAchievedEvent; }
            set { objectiveAchievedEvent = value; }
        }

        public UnityEvent CurrentObjectiveEvent
        {
            get { return currentObjectiveEvent; }
            set { currentObjectiveEvent = value; }
        }
        #endregion

        /// <summary>
        /// Needs the current profile to be loaded, since every condition is read from it. It resets
        /// the sprite and reactivates the object first, so a repeated call starts from the same
        /// state rather than from the previous outcome.
        /// </summary>
        public void Initialize()
        {
            Objective = ProfilesController.Instance.CurrentProfile.GetObjectiveWithId(Id);
            ObjectiveAvailableEventState = ProfilesController.Instance.CurrentProfile.GetObjectiveAvailableEventStateWithId(Id);
            ObjectiveAchievedEventState = ProfilesController.Instance.CurrentProfile.GetObjectiveAchievedEventStateWithId(Id);

            // Prerequisite records; the branches below treat null, meaning no objective was found
            // for the configured Id, as no condition.
            AchievedObject objectiveToAvailable = ProfilesController.Instance.CurrentProfile.GetObjectiveWithId(ObjectiveIdToAvailable);
            AchievedObject objectiveToUnobtainable = ProfilesController.Instance.CurrentProfile.GetObjectiveWithId(ObjectiveIdToUnobtainable);

            Image image = ObjectiveButtonObject.GetComponent<Image>();

            // Example: requirements of 50 of one currency and 10 of another, against totals of 30
            // and 20, give state2, because one shortfall is enough; a later currency that is
            // covered never switches the sprite back.
            image.sprite = ObjectiveButtonState1Sprite;
            for(int i = 0; i < CurrenciesToAchieved.Count; i++)
            {
                if(ProfilesController.Instance.CurrentProfile.GetCurrency(CurrenciesToAchieved[i].Type).Quantity < CurrenciesToAchieved[i].Quantity)
                {
                    image.sprite = ObjectiveButtonState2Sprite;
                }
            }
            // Reactivated here so that a hide from an earlier call does not stick; each hiding
            // branch below turns it off again.
            gameObject.SetActive(true);

            if (!Objective.Achieved)
            {
                // Example: with MaximumAvailableLevel 4, an objective that needs level 5 stays
                // hidden, while one that needs level 4 passes.
                if (ProfilesController.Instance.CurrentProfile.MaximumAvailableLevel >= LevelIdToAvailable)
                {
                    // The four cases are both prerequisites, only the required one, only the
                    // blocking one, and neither; each visible case runs the same button setup.
                    if (objectiveToAvailable != null)
                    {
                        if (objectiveToUnobtainable != null)
                        {
                            // Both prerequisites present: visible only when the required objective
                            // is achieved and the blocking one is not.
                            if (objectiveToAvailable.Achieved && !objectiveToUnobtainable.Achieved)
                            {
                                ObjectiveButtonObject.SetActive(true);
                                MainObject.SetActive(false);

                                // Pending until the flag stored through SetAvailableState is true,
                                // so the pulse and the queueing repeat on every Initialize until
                                // then.
                                if (!ObjectiveAvailableEventState.Achieved)
                                {
                                    CurrentObjectiveEvent = ObjectiveAvailableEvent;
                                    ObjectiveButtonObject.GetComponent<Animator>().Play("Pulsate");

                                    // Adds to the shared dialog-close event; SetFocus later clears
                                    // all of that event's listeners.
                                    DialogsController.Instance.ClosingDialogEvent.AddListener(() => SetFocus());
                                    MapController.Instance.AddObjectiveToQueue(this);
                                }

                            }
                            else
                            {
                                gameObject.SetActive(false);
                            }
                        }
                        else if (objectiveToAvailable.Achieved)
                        {
                            ObjectiveButtonObject.SetActive(true);
                            MainObject.SetActive(false);

                            if (!ObjectiveAvailableEventState.Achieved)
                            {
                                CurrentObjectiveEvent = ObjectiveAvailableEvent;
                                ObjectiveButtonObject.GetComponent<Animator>().Play("Pulsate");

                                DialogsController.Instance.ClosingDialogEvent.AddListener(() => SetFocus());
                                MapController.Instance.AddObjectiveToQueue(this);
                            }

                        }
                        else
                        {
                            gameObject.SetActive(false);
                        }
                    }
                    else if (objectiveToUnobtainable != null)
                    {
                        if (!objectiveToUnobtainable.Achieved)
                        {
                            ObjectiveButtonObject.SetActive(true);
                            MainObject.SetActive(false);
                            if (!ObjectiveAvailableEventState.Achieved)
                            {
                                CurrentObjectiveEvent = ObjectiveAvailableEvent;
                                ObjectiveButtonObject.GetComponent<Animator>().Play("Pulsate");

                                DialogsController.Instance.ClosingDialogEvent.AddListener(() => SetFocus());
                                MapController.Instance.AddObjectiveToQueue(this);

                            }
                        }
                        else
                        {
                            gameObject.SetActive(false);
                        }

                    }
                    else
                    {
                        ObjectiveButtonObject.SetActive(true);
                        MainObject.SetActive(false);
                        if (!ObjectiveAvailableEventState.Achieved)
                        {
                            CurrentObjectiveEvent = ObjectiveAvailableEvent;
                            ObjectiveButtonObject.GetComponent<Animator>().Play("Pulsate");

                            DialogsController.Instance.ClosingDialogEvent.AddListener(() => SetFocus());
                            MapController.Instance.AddObjectiveToQueue(this);

                        }
                    }
                }
                else
                {
                    gameObject.SetActive(false);
                }
            }
            else
            {
                // Already achieved: the level and required-objective conditions no longer matter,
                // and only an achieved blocking objective hides it.
                if (objectiveToUnobtainable != null)
                {
                    if (!objectiveToUnobtainable.Achieved)
                    {
                        ObjectiveButtonObject.SetActive(false);
                        MainObject.SetActive(true);
                        // Queued on each Initialize until SetAchivedState stores true for this Id.
                        if (!ObjectiveAchievedEventState.Achieved)
                        {
                            // This branch tests the sprite for null; the branch below also tests
                            // its name.
                            if (MainObject.GetComponent<UnityEngine.UI.Image>().sprite != null)
                            {
                                CurrentObjectiveEvent = new UnityEvent();
                                // Plays Appearance on this object's own Animator, not on the
                                // button's.
                                CurrentObjectiveEvent.AddListener(() => GetComponent<Animator>().Play("Appearance"));
                            }
                            else
                            {
                                CurrentObjectiveEvent = ObjectiveAchievedEvent;
                            }
                            MapController.Instance.AddObjectiveToQueue(this);
                        }
                    }
                    else
                    {
                        gameObject.SetActive(false);
                    }
                }
                else
                {
                    ObjectiveButtonObject.SetActive(false);
                    MainObject.SetActive(true);

                    if (!ObjectiveAchievedEventState.Achieved)
                    {
                        // No sprite, or one named "Transparency Pixel", counts as no visible art, so
                        // the inspector achieved event is queued instead of the Appearance animation.
                        if (MainObject.GetComponent<UnityEngine.UI.Image>().sprite != null && MainObject.GetComponent<UnityEngine.UI.Image>().sprite.name != "Transparency Pixel")
                        {
                            CurrentObjectiveEvent = new UnityEvent();
                            CurrentObjectiveEvent.AddListener(() => GetComponent<Animator>().Play("Appearance"));
                        }
                        else
                        {
                            CurrentObjectiveEvent = ObjectiveAchievedEvent;
                        }
                        MapController.Instance.AddObjectiveToQueue(this);
                    }
                }
            }
        }

        /// <summary>
        /// Sets the content y to minus this objective's local y, clamped to plus or minus the
        /// scroll base position's y. Example: with a border of 500, an objective at y 800 gives
        /// -500 and one at -200 gives 200.
        /// </summary>
        public void SetFocus()
        {
            float yBorder = MapController.Instance.ScrollRectMover.ScrollRectBasePosition.y;
            MapController.Instance.ScrollRectMover.ScrollRect.content.localPosition = new Vector3(0, Mathf.Clamp(-transform.localPosition.y, -yBorder, yBorder));

            // Removes every listener, including the SetFocus listeners that other objectives
            // added, so the next close runs only the reinitialize call.
            DialogsController.Instance.ClosingDialogEvent.RemoveAllListeners();
            DialogsController.Instance.ClosingDialogEvent.AddListener(() => MapController.Instance.InitializeObjectives());
        }

        /// <summary>
        /// Persists the available-event flag under Id; once it is true, Initialize stops pulsing
        /// and queueing the available event.
        /// </summary>
        public void SetAvailableState(bool value)
        {
            ProfilesController.Instance.CurrentProfile.SetObjectiveAvailableEventStateWithId(Id, value);
        }

        /// <summary>
        /// Persists the achieved-event flag; once it is true, Initialize no longer queues an
        /// achieved event for this objective.
        /// </summary>
        public void SetAchivedState(bool value)
        {
            ProfilesController.Instance.CurrentProfile.SetObjectiveAchievedEventStateWithId(id, value);
        }

        /// <summary>
        /// Opens the objective window with this component and its localized description; for
        /// example, Id 7 looks up the key objective_7_description.
        /// </summary>
        public void RequestAchieve()
        {
            AudioController.Instance.PlaySound(AudioKey.Click1);
            objectiveWindow.Initialize(this, Localizator.GetText("objective_" + Id.ToString() + "_description"));
        }

        /// <summary>
        /// Delegates to MapController.InitializeObjectives, the same call that SetFocus registers
        /// for the next dialog close.
        /// </summary>
        public void ConfirmAchieve()
        {
            MapController.Instance.InitializeObjectives();
        }

        /// <summary>
        /// Invokes the inspector events directly, whatever Initialize last put in
        /// CurrentObjectiveEvent.
        /// </summary>
        public void InvokeObjectiveAvailableEvent()
        {
            ObjectiveAvailableEvent.Invoke();
        }

        public void InvokeObjectiveAchievedEvent()
        {
            ObjectiveAchievedEvent.Invoke();
        }
    }
}
