// Stand-in for the Unity engine: UnityEngine.Events.UnityEvent<T0>.
using System;

namespace UnityEngine.Events
{
    /// <summary>
    /// Lacks AddListener and RemoveListener, unlike Unity's.
    /// </summary>
    [Serializable]
    public class UnityEvent<T0> : UnityEventBase
    {
        public void Invoke(T0 arg0)
        {
            foreach (UnityAction<T0> call in Calls<UnityAction<T0>>())
            {
                call(arg0);
            }
        }
    }
}
