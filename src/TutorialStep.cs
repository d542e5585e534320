using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Solitaire
{
    /// <summary>
    /// A tutorial step reacts to clicks on listed buttons, mouse releases, idle time and external
    /// calls, driven by lists of ParameterizedEvent set in the inspector.
    /// </summary>
    public class TutorialStep : MonoBehaviour
    {
        #region Fields & Properties
        /// <summary>
        /// This property contains objects
        /// </summary>
        [SerializeField]
        private List<Button> objects;

        /// <summary>
        /// This property contains max no action time
        /// </summary>
        [Space]
        [SerializeField]
        private float maxNoActionTime = 0f;

        /// <summary>
        /// This property contains current no action time;
        /// </summary>
        [SerializeField]
        private float currentNoActionTime = 0f;

        /// <summary>
        /// This property contains awaken events
        /// </summary>
        [Space]
        [SerializeField]
        private List<ParameterizedEvent> awakenEvents;

        /// <summary>
        /// This property contains list of starting events
        /// </summary>
        [SerializeField]
        private List<ParameterizedEvent> startingEvents;

        /// <summary>
        /// This property contains enabled events
        /// </summary>
        [SerializeField]
        private List<ParameterizedEvent> enabledEvents;

        /// <summary>
        /// This property contains disabled events
        /// </summary>
        [SerializeField]
        private List<ParameterizedEvent> disabledEvents;

        /// <summary>
        /// This property contains left mouse down events
        /// </summary>
        [SerializeField]
        private List<ParameterizedEvent> leftMouseButtonDownEvents;

        /// <summary>
        /// This property contains right mouse down events
        /// </summary>
        [SerializeField]
        private List<ParameterizedEvent> rightMouseButtonDownEvents;

        /// <summary>
        /// This property contains button events
        /// </summary>
        [SerializeField]
        private List<ParameterizedEvent> buttonEvents;

        /// <summary>
        /// This property contains no action events
        /// </summary>
        [SerializeField]
        private List<ParameterizedEvent> noActionEvents;

        /// <summary>
        /// This property contains disable action events
        /// </summary>
        [SerializeField]
        private List<ParameterizedEvent> disableActionEvents;

        /// <summary>
        /// This property contains list of other events
        /// </summary>
        [SerializeField]
        private List<ParameterizedEvent> otherEvents;

        /// <summary>
        /// Get-set accessor for <see cref="objects"/>
        /// </summary>
        public List<Button> Objects
        {
            get
            {
                return objects;
            }
            set
            {
                objects = value;
            }
        }

        /// <summary>
        /// Get-set accessor for <see cref="maxNoActionTime"/>
        /// </summary>
        public float MaxNoActionTime
        {
            get
            {
                return maxNoActionTime;
            }
            set
            {
                maxNoActionTime = value;
            }
        }

        /// <summary>
        /// Get-set accessor for <see cref="currentNoActionTime"/>
        /// </summary>
        public float CurrentNoActionTime
        {
            get
            {
                return currentNoActionTime;
            }
            set
            {
                currentNoActionTime = value;
            }
        }

        /// <summary>
        /// Get-set accessor for <see cref="awakenEvents"/>
        /// </summary>
        public List<ParameterizedEvent> AwakenEvents
        {
            get
            {
                return awakenEvents;
            }
            set
            {
                awakenEvents = value;
            }
        }

        /// <summary>
        /// Get-set accessor for <see cref="startingEvents"/>
        /// </summary>
        public List<ParameterizedEvent> StartingEvents
        {
            get
            {
                return startingEvents;
            }
            set
            {
                startingEvents = value;
            }
        }

        /// <summary>
        /// Get-set accessor for <see cref="enabledEvents"/>
        /// </summary>
        public List<ParameterizedEvent> EnabledEvents
        {
            get
            {
                return enabledEvents;
            }
            set
            {
                enabledEvents = value;
            }
        }

        /// <summary>
        /// Get-set accessor for <see cref="disabledEvents"/>
        /// </summary>
        public List<ParameterizedEvent> DisabledEvents
        {
            get
            {
                return disabledEvents;
            }
            set
            {
                disabledEvents = value;
            }
        }

        /// <summary>
        /// Get-set accessor for <see cref="leftMouseButtonDownEvents"/>
        /// </summary>
        public List<ParameterizedEvent> LeftMouseButtonDownEvents
        {
            get
            {
                return leftMouseButtonDownEvents;
            }
            set
            {
                leftMouseButtonDownEvents = value;
            }
        }

        /// <summary>
        /// Get-set accessor for <see cref="rightMouseButtonDownEvents"/>
        /// </summary>
        public List<ParameterizedEvent> RightMouseButtonDownEvents
        {
            get
            {
                return rightMouseButtonDownEvents;
            }
            set
            {
                rightMouseButtonDownEvents = value;
            }
        }

        /// <summary>
        /// Get-set accessor for <see cref="buttonEvents"/>
        /// </summary>
        public List<ParameterizedEvent> ButtonEvents
        {
            get
            {
                return buttonEvents;
            }
            set
            {
                buttonEvents = value;
            }
        }

        /// <summary>
        /// Get-set accessor for <see cref="noActionEvents"/>
        /// </summary>
        public List<ParameterizedEvent> NoActionEvents
        {
            get
            {
                return noActionEvents;
            }
            set
            {
                noActionEvents = value;
            }
        }

        /// <summary>
        /// Get-set accessor for <see cref="disableActionEvents"/>
        /// </summary>
        public List<ParameterizedEvent> DisableActionEvenets
        {
            get
            {
                return disableActionEvents;
            }
            set
            {
                disableActionEvents = value;
            }
        }

        /// <summary>
        /// Get-set accessor for <see cref="otherEvents"/>
        /// </summary>
        public List<ParameterizedEvent> OtherEvents
        {
            get
            {
                return otherEvents;
            }
            set
            {
                otherEvents = value;
            }
        }
        #endregion

        #region Functionality
        /// <summary>
        /// This function initilizate
        /// </summary>
        public void Initialize()
        {
            // Fore all objects
            for (int i = 0; i < Objects.Count; i++)
            {
                // Go through all buttons events
                for (int j = 0; j < ButtonEvents.Count; j++)
                {
                    // Add button event to every button object
                    Objects[i].onClick.AddListener(ButtonEvents[j].Invoke);
                }
            }
        }

        /// <summary>
        /// This function finallize script
        /// </summary>
        public void Finalize()
        {
            // Fore all objects
            for (int i = 0; i < Objects.Count; i++)
            {
                // Go through all buttons events
                for (int j = 0; j < ButtonEvents.Count; j++)
                {
                    // Remove button event to every button object
                    Objects[i].onClick.RemoveListener(ButtonEvents[j].Invoke);
                }
            }
        }

        /// <summary>
        /// This function is called when the script instance is being loaded.
        /// </summary>
        private void Awake()
        {
            // Fore all awaken events
            for (int i = 0; i < AwakenEvents.Count; i++)
            {
                // Invoke awaken events
                AwakenEvents[i].Invoke();
            }

            // Set current no action time
            CurrentNoActionTime = 0f;
        }

        /// <summary>
        /// This function is called when the script is enabled just before any of the Update methods is called the first time
        /// </summary>
        private void Start()
        {
            // Fore all starting events
            for (int i = 0; i < StartingEvents.Count; i++)
            {
                // Invoke starting events
                StartingEvents[i].Invoke();
            }

            // Set current no action time
            CurrentNoActionTime = 0f;
        }

        /// <summary>
        /// This function is called every frame, if the MonoBehaviour is enabled.
        /// </summary>
        private void Update()
        {
            // Increase no action time
            CurrentNoActionTime += Time.deltaTime;

            // Chech no action time
            if(CurrentNoActionTime >= MaxNoActionTime)
            {
                // Go through all no action events
                for (int i = 0; i < NoActionEvents.Count; i++)
                {
                    // Invoke event
                    NoActionEvents[i].Invoke();
                }

                // Clear no action time
                CurrentNoActionTime = 0f;
            }

            // Check left mouse button down events
            if (LeftMouseButtonDownEvents.Count > 0 && Input.GetMouseButtonUp(0))
            {
                // Go through all left mouse button down events
                for (int i = 0; i < LeftMouseButtonDownEvents.Count; i++)
                {
                    // Invoke left mouse botton down event
                    LeftMouseButtonDownEvents[i].Invoke();
                }

                // Go though all disable action events
                for (int i = 0; i < DisableActionEvenets.Count; i++)
                {
                    // Invoke disable action event
                    DisableActionEvenets[i].Invoke();
                }

                // Clear current no action time
                CurrentNoActionTime = 0f;
            }
            else if(RightMouseButtonDownEvents.Count > 0 && Input.GetMouseButtonUp(1))
            {
                // Go through all right mouse button down events
                for (int i = 0; i < RightMouseButtonDownEvents.Count; i++)
                {
                    // Invoke right mouse botton down event
                    RightMouseButtonDownEvents[i].Invoke();
                }

                // Go though all disable action events
                for (int i = 0; i < DisableActionEvenets.Count; i++)
                {
                    // Invoke disable action event
                    DisableActionEvenets[i].Invoke();
                }

                // Clear current no action time
                CurrentNoActionTime = 0f;
            }
        }

        /// <summary>
        /// This function is called when the object becomes enabled and active.
        /// </summary>
        private void OnEnable()
        {
            // Initialize
            Initialize();

            // Go through all enabled events
            for (int i = 0; i < EnabledEvents.Count; i++)
            {
                // Invoke events
                EnabledEvents[i].Invoke();
            }

            // Go though all disable action events
            for (int i = 0; i < DisableActionEvenets.Count; i++)
            {
                // Invoke disable action event
                DisableActionEvenets[i].Invoke();
            }

            // Clear current no action time
            CurrentNoActionTime = 0f;
        }

        /// <summary>
        /// This function is called when the behaviour becomes disabled or inactive.
        /// </summary>
        private void OnDisable()
        {
            // Fanallize
            Finalize();

            // Go through all disabled events
            for (int i = 0; i < DisabledEvents.Count; i++)
            {
                // Invoke events
                DisabledEvents[i].Invoke();
            }

            // Go though all disable action events
            for (int i = 0; i < DisableActionEvenets.Count; i++)
            {
                // Invoke disable action event
                DisableActionEvenets[i].Invoke();
            }

            // Clear current no action time
            CurrentNoActionTime = 0f;
        }
        #endregion

        #region Events
        /// <summary>
        /// This function invoke other events
        /// </summary>
        public void ActivateEvent(int value = 0)
        {
            // An index outside OtherEvents, or an exception from an event, is swallowed; the
            // disable-action events and the timer reset run only when the event succeeds.
            try
            {
                // Invoke other event
                OtherEvents[value].Invoke();

                // Go though all disable action events
                for (int i = 0; i < DisableActionEvenets.Count; i++)
                {
                    // Invoke disable action event
                    DisableActionEvenets[i].Invoke();
                }

                // Clear current no action time
                CurrentNoActionTime = 0f;
            }
            catch
            { }
        }

        /// <summary>
        /// This function activate all other events
        /// </summary>
        public void ActivateAllOtherEvents()
        {
            // Go through all other events
            for (int i = 0; i < OtherEvents.Count; i++)
            {
                // Each event is guarded on its own, so one failing does not stop the rest;
                // disable-action events are not run on this path.
                try
                {
                    // Invoke other events
                    OtherEvents[i].Invoke();

                    // Clear current no action time
                    CurrentNoActionTime = 0f;
                }
                catch
                { }
            }
        }
        #endregion
    }
}
