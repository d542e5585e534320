using System.Collections.Generic;
using UnityEngine;

namespace Solitaire
{
    /// <summary>
    /// An Event fired with the values of its parameters, in order, as one List&lt;object&gt;
    /// (e.g. [event name, delegate] for GameplayController.AddActionToGameplayEvent).
    /// </summary>
    [System.Serializable]
    public class ParameterizedEvent
    {
        [SerializeField] private Event mainEvent;
        [Space]
        [SerializeField] private List<Parameter> parameters;

        public Event MainEvent { get => mainEvent; set => mainEvent = value; }
        public List<Parameter> Parameters { get => parameters; set => parameters = value; }

        public void Invoke()
        {
            List<object> values = new List<object>();

            for (int i = 0; i < Parameters.Count; i++)
            {
                values.Add(Parameters[i].GetParameter());
            }

            MainEvent.Invoke(values);
        }
    }
}
