// Stand-in for the Unity engine: UnityEngine.Object (a destroyed object compares equal to null).
using System;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        [NonSerialized] private string objectName;
        [NonSerialized] internal bool destroyed;

        /// <summary>A component's name is its GameObject's name.</summary>
        public string name
        {
            get => this is Component c ? c.gameObject.name : objectName;
            set
            {
                if (this is Component c)
                {
                    c.gameObject.name = value;
                }
                else
                {
                    objectName = value;
                }
            }
        }

        public static bool operator ==(Object x, Object y)
        {
            bool xNull = x is null || x.destroyed;
            bool yNull = y is null || y.destroyed;
            return xNull || yNull ? xNull && yNull : ReferenceEquals(x, y);
        }

        public static bool operator !=(Object x, Object y) => !(x == y);

        public override bool Equals(object other) => other is Object o ? this == o : other is null && destroyed;

        public override int GetHashCode() => base.GetHashCode();

        public override string ToString() => name + " (" + GetType().FullName + ")";

        public static Object Instantiate(Object original) => Serialization.Instantiate(original);

        public static T Instantiate<T>(T original) where T : Object => (T)Instantiate((Object)original);

        /// <summary>Takes effect at the end of the frame step in which t seconds have passed.</summary>
        public static void Destroy(Object obj, float t = 0f)
        {
            if (obj != null)
            {
                EngineHost.destroyQueue.Add((obj, EngineHost.Ticks + EngineHost.ToTicks(t)));
            }
        }

        /// <summary>As in Unity, only a root GameObject (or a component on one) is kept.</summary>
        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (go.transform.parent != null)
            {
                Debug.LogWarning("DontDestroyOnLoad only works for root GameObjects or components on root GameObjects.");
                return;
            }
            go.SetScene(EngineHost.DontDestroyOnLoadHandle, false);
        }

        public static T FindObjectOfType<T>() where T : Object => EngineHost.FindAll<T>().FirstOrDefault();

        internal Object ShallowCopy() => (Object)MemberwiseClone();
    }
}
