/*
 * Runs all items in one coroutine started by StartEvets; Items.Count is read on every pass, so
 * items appended during a run are reached, and calling StartEvets again starts a second run
 * alongside the first.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Solitaire
{
    /// <summary>
    /// Runs its items in order: each item's events, then its wait.
    /// </summary>
    public class SequentialEvents : MonoBehaviour
    {
        [SerializeField] private List<SequentialEventsItem> items;

        public List<SequentialEventsItem> Items { get => items; set => items = value; }

        public void StartEvets()
        {
            StartCoroutine(RunEvents());
        }

        private IEnumerator RunEvents()
        {
            for (int i = 0; i < Items.Count; i++)
            {
                Items[i].Events.Invoke();
                yield return new WaitForSeconds(Items[i].WaitForSeconds);
            }
        }
    }
}
