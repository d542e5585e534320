// Stand-in for the Unity engine: UnityEngine.Events.UnityEventBase (persistent listeners come from EngineHost.Wire).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Events
{
    [Serializable]
    public abstract class UnityEventBase
    {
        internal readonly List<Delegate> persistent = new List<Delegate>();
        internal readonly List<Delegate> runtime = new List<Delegate>();

        /// <summary>Removes the listeners added in code; the persistent (inspector) ones stay.</summary>
        public void RemoveAllListeners() => runtime.Clear();

        /// <summary>Persistent then runtime listeners; as in Unity, one whose target object is destroyed is skipped.</summary>
        internal IEnumerable<T> Calls<T>() where T : Delegate => persistent.Concat(runtime).Where(d => !(d.Target is Object o) || o != null).Cast<T>().ToArray();
    }
}
