/*
 * Pairs a UnityEvent with a delay in seconds, for use as one step in a sequence of events.
 */
using System;
using UnityEngine;
using UnityEngine.Events;

namespace Solitaire
{
    [Serializable]
    public class SequentialEventsItem
    {
        [SerializeField]
        private UnityEvent events;
        [SerializeField]
        private float waitForSeconds;

        public UnityEvent Events { get => events; set => events = value; }
        public float WaitForSeconds { get => waitForSeconds; set => waitForSeconds = value; }
    }
}
