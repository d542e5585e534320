/*
 * Holds an inspector list of named UnityEvents and offers single-argument methods that fire one by
 * index or by name, show or hide this GameObject, or play a sound through the AudioController
 * singleton.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace Solitaire
{
    public class AnimationEvents : MonoBehaviour
    {
        [SerializeField] private List<CustomEvent> events;

        public List<CustomEvent> Events
        {
            get { return events; }
            set { events = value; }
        }

        /// <summary>
        /// Looks the event up by list position; an index outside the list throws instead of being
        /// ignored.
        /// </summary>
        public void EnableEvent(int value)
        {
            Events[value].MainEvent.Invoke();
        }

        public void EnableEventWithName(string name)
        {
            // Only the first entry whose Name matches is invoked; with no match nothing happens.
            for (int iEvent = 0; iEvent < Events.Count; iEvent++)
            {
                if (Events[iEvent].Name == name)
                {
                    Events[iEvent].MainEvent.Invoke();
                    break;
                }
            }
        }

        public void Enable()
        {
            this.gameObject.SetActive(true);
        }
        public void Disable()
        {
            this.gameObject.SetActive(false);
        }

        /// <summary>
        /// The int is cast straight to AudioKey, so it must equal the number of a defined key.
        /// </summary>
        public void PlaySound(int key)
        {
            AudioController.Instance.PlaySound((AudioKey)key);
        }
    }
}
