// Stand-in for the Unity engine: UnityEngine.Events.UnityEvent.
using System;

namespace UnityEngine.Events
{
    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) => runtime.Add(call);

        public void RemoveListener(UnityAction call) => runtime.RemoveAll(d => d.Equals(call));

        public void Invoke()
        {
            foreach (UnityAction call in Calls<UnityAction>())
            {
                call();
            }
        }
    }
}
