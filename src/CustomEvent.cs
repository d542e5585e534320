/*
 * A serializable pair of a name and a UnityEvent. AnimationEvents finds these by list index or by
 * a matching Name, then invokes the event.
 */
using System;
using UnityEngine;
using UnityEngine.Events;

namespace Solitaire
{
    [Serializable]
    public class CustomEvent
    {
        [SerializeField] private string name;

        [Space]
        [SerializeField] private UnityEvent mainEvent;

        public string Name
        {
            get { return name; }
            set { name = value; }
        }
        public UnityEvent MainEvent
        {
            get { return mainEvent; }
            set { mainEvent = value; }
        }
    }
}
