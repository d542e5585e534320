/*
 * Serializable dialog page: an ordered list of steps plus a cursor, with events at start and end.
 * Initialize rewinds to step 0 and asks DialogsController to display it. IncreaseStep and
 * DecreaseStep move the cursor and redisplay, and the controller treats false from IncreaseStep as
 * the page being finished.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace Solitaire
{
    [Serializable]
    public class DialogPage
    {
        [SerializeField] private string key;
        [SerializeField] private int id;
        [SerializeField] private int levelIdToAvailable;
        [SerializeField] private bool autoplay;
        [Space(7)]
        [SerializeField] private List<DialogStep> dialogSteps = new List<DialogStep>();
        [Space(7)]
        [SerializeField] private int currentStep;
        [Space(7)]
        [SerializeField] private UnityEvent startDialogEvent;
        [Space(7)]
        [SerializeField] private UnityEvent endDialogEvent;

        public string Key { get => key; set => key = value; }
        public int Id { get => id; set => id = value; }
        public int LevelIdToAvailable { get => levelIdToAvailable; set => levelIdToAvailable = value; }
        public bool Autoplay { get => autoplay; set => autoplay = value; }
        public List<DialogStep> DialogSteps { get => dialogSteps; set => dialogSteps = value; }

        /// <summary>
        /// Negative values are clamped to 0, which keeps DecreaseStep on the first step from
        /// indexing before the list.
        /// </summary>
        public int CurrentStep { get => currentStep; set {
                currentStep = value;
                if (currentStep < 0)
                {
                    currentStep = 0;
                }
            } 
        }
        public UnityEvent StartDialogEvent { get => startDialogEvent; set => startDialogEvent = value; }
        public UnityEvent EndDialogEvent { get => endDialogEvent; set => endDialogEvent = value; }

        public void Initialize()
        {
            CurrentStep = 0;
            if(StartDialogEvent != null)
            {
                StartDialogEvent.Invoke();
            }
            // An empty step list makes this index throw. EnablePage(int) catches that;
            // EnablePage(string) does not.
            DialogsController.Instance.ShowStep(DialogSteps[CurrentStep]);
        }

        public bool IncreaseStep()
        {
            CurrentStep++;

            // Past the last step the cursor is left at DialogSteps.Count and nothing is shown;
            // Initialize resets it on the next run.
            if (CurrentStep < DialogSteps.Count)
            {
                DialogsController.Instance.ShowStep(DialogSteps[CurrentStep]);
                return true;
            }
            else
            {
                return false;
            }
        }

        public bool DecreaseStep()
        {
            // From step 0 the clamp holds the cursor at 0, so the first step is simply shown
            // again; the result is always true.
            CurrentStep--;

            DialogsController.Instance.ShowStep(DialogSteps[CurrentStep]);

            return true;
        }
        
        public void AddDialogStep(DialogStep step)
        {
            DialogSteps.Add(step);
        }
    }
}
