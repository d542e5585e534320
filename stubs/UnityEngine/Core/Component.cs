// Stand-in for the Unity engine: UnityEngine.Component.
using System;

namespace UnityEngine
{
    /// <summary>
    /// Unlike Unity's, lacks tag, CompareTag and GetComponents.
    /// </summary>
    public class Component : Object
    {
        [NonSerialized] internal GameObject owner;

        public GameObject gameObject => owner;

        public Transform transform => owner.transform;

        public T GetComponent<T>() => owner.GetComponent<T>();

        public T GetComponentInChildren<T>(bool includeInactive = false) => owner.GetComponentInChildren<T>(includeInactive);

        public T GetComponentInParent<T>() => owner.GetComponentInParent<T>();

        public void SendMessage(string methodName, object value = null) => owner.SendMessage(methodName, value);
    }
}
