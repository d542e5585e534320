using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace Solitaire
{
    /// <summary>
    /// One tutorial page is an ordered list of steps, and exactly one step is active at a time
    /// until the index passes the end.
    /// </summary>
    public class TutorialPage : MonoBehaviour
    {
        #region Fields & Properties
        /// <summary>
        /// This property contains id
        /// </summary>
        [SerializeField]
        private int id = 0;

        /// <summary>
        /// This property contains quantity completed level
        /// </summary>
        [Space]
        [SerializeField]
        private int levelIdToAvailable = 0;

        /// <summary>
        /// This property contains page steps
        /// </summary>
        [Space]
        [SerializeField]
        private List<TutorialStep> pageSteps;

        [Space]
        [SerializeField]
        private UnityEvent closePageEvent;

        /// <summary>
        /// This property contains current step
        /// </summary>
        [Space]
        [HideInInspector]
        private int currentStep = 0;

        /// <summary>
        /// Get-set accessor for <see cref="id"/>
        /// </summary>
        public int Id
        {
            get
            {
                return id;
            }
            set
            {
                id = value;
            }
        }

        /// <summary>
        /// Get accessor for <see cref="levelIdToAvailable"/>
        /// </summary>
        public int LevelIdToAvailable
        {
            get
            {
                return levelIdToAvailable;
            }
            private set
            {
                levelIdToAvailable = value;
            }
        }

        /// <summary>
        /// Get-set accessor for <see cref="pageSteps"/>
        /// </summary>
        public List<TutorialStep> PageSteps
        {
            get
            {
                return pageSteps;
            }
            set
            {
                pageSteps = value;
            }
        }

        /// <summary>
        /// Get-set accessor for <see cref="closePageEvent"/>
        /// </summary>
        public UnityEvent ClosePageEvent
        {
            get
            {
                return closePageEvent;
            }
            set
            {
                closePageEvent = value;
            }
        }

        /// <summary>
        /// Get-set accessor for <see cref="currentStep"/>
        /// </summary>
        public int CurrentStep
        {
            get
            {
                return currentStep;
            }
            set
            {
                currentStep = value;
            }
        }
        #endregion

        /// <summary>
        /// This function is called when the scrpt is enabled just before any of the Update methods is called the first time
        /// </summary>
        private void Start()
        {
            // Activate step
            ActivateStep();
        }

        /// <summary>
        /// This function activate next step
        /// </summary>
        public void NextStep()
        {
            // Increate
            CurrentStep++;

            // Activate step
            ActivateStep();
        }

        /// <summary>
        /// This function activate step
        /// </summary>
        private void ActivateStep()
        {
            // Disable all steps
            for (int i = 0; i < PageSteps.Count; i++)
            {
                // Disable
                PageSteps[i].gameObject.SetActive(false);
            }

            // Check current step
            if (CurrentStep < PageSteps.Count)
            {
                // Enable current step
                PageSteps[CurrentStep].gameObject.SetActive(true);
            }
            else
            {
                // Invoke close page event
                if(ClosePageEvent != null)
                {
                    // Invoke
                    ClosePageEvent.Invoke();
                }

                // Disable canvas
                gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// This function reset page
        /// </summary>
        public void Reset()
        {
            // Reset current step
            CurrentStep = 0;

            // Activate step
            ActivateStep();
        }
    }
}
