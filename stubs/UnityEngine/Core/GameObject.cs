// Stand-in for the Unity engine: UnityEngine.GameObject.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        [NonSerialized] internal readonly List<Component> components = new List<Component>();
        [NonSerialized] internal bool isActive = true;
        [NonSerialized] internal bool asset;
        [NonSerialized] internal int sceneHandle;

        /// <summary>Active, in the active scene.</summary>
        public GameObject(string name) : this(name, typeof(Transform), false)
        {
        }

        /// <summary>An asset (a prefab) is in no scene and never runs lifecycle messages.</summary>
        internal GameObject(string name, Type transformType, bool asset)
        {
            this.name = name;
            this.asset = asset;
            Transform t = (Transform)Activator.CreateInstance(transformType, true);
            t.owner = this;
            components.Add(t);
            if (asset)
            {
                EngineHost.assets.Add(this);
            }
            else
            {
                sceneHandle = EngineHost.activeScene.handle;
                EngineHost.objects.Add(this);
            }
        }

        public GameObject gameObject => this;

        public Transform transform => (Transform)components[0];

        public bool activeSelf => isActive;

        public bool activeInHierarchy => isActive && (transform.parent is null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (isActive != value)
            {
                bool was = activeInHierarchy;
                isActive = value;
                ActiveChanged(was);
            }
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        /// <summary>
        /// Adds what [RequireComponent] asks first; a Transform type replaces the Transform. Null serialized fields
        /// get defaults as the inspector gives them; on an object active in the hierarchy Awake and OnEnable run at once.
        /// </summary>
        public Component AddComponent(Type componentType)
        {
            foreach (RequireComponent r in componentType.GetCustomAttributes(typeof(RequireComponent), true))
            {
                if (GetComponent(r.m_Type0) == null)
                {
                    AddComponent(r.m_Type0);
                }
            }
            Component c = (Component)Activator.CreateInstance(componentType, true);
            c.owner = this;
            Serialization.FillDefaults(c, 0);
            if (c is Transform newTransform)
            {
                transform.MoveTo(newTransform);
                components[0] = newTransform;
                return c;
            }
            components.Add(c);
            if (c is MonoBehaviour mb && !asset && activeInHierarchy)
            {
                mb.Activated();
            }
            return c;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public Component GetComponent(Type type) => components.FirstOrDefault(type.IsInstanceOfType);

        /// <summary>By the component's class name.</summary>
        public Component GetComponent(string type) => components.FirstOrDefault(c => c.GetType().Name == type);

        public T GetComponentInChildren<T>(bool includeInactive = false) => GetComponentsInChildren<T>(includeInactive).FirstOrDefault();

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            return Tree(!includeInactive).Where(g => includeInactive || g.activeInHierarchy).SelectMany(g => g.components.OfType<T>()).ToArray();
        }

        /// <summary>
        /// This stub also searches inactive objects, unlike Unity, whose GetComponentInParent by
        /// default skips components on inactive objects.
        /// </summary>
        public T GetComponentInParent<T>()
        {
            for (Transform t = transform; t != null; t = t.parent)
            {
                T found = t.gameObject.GetComponent<T>();
                if (found != null)
                {
                    return found;
                }
            }
            return default;
        }

        /// <summary>Calls the method on every MonoBehaviour of the object that has it.</summary>
        public void SendMessage(string methodName, object value = null)
        {
            MonoBehaviour[] receivers = components.OfType<MonoBehaviour>().Where(mb => MonoBehaviour.Method(mb.GetType(), methodName) != null).ToArray();
            if (receivers.Length == 0)
            {
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
            }
            foreach (MonoBehaviour mb in receivers)
            {
                mb.Message(methodName, value);
            }
        }

        /// <summary>This object and its descendants; with activeOnly, only the branches whose objects are activeSelf.</summary>
        internal IEnumerable<GameObject> Tree(bool activeOnly)
        {
            yield return this;
            foreach (Transform child in transform.children.ToArray())
            {
                if (!activeOnly || child.gameObject.isActive)
                {
                    foreach (GameObject go in child.gameObject.Tree(activeOnly))
                    {
                        yield return go;
                    }
                }
            }
        }

        /// <summary>Runs Awake/OnEnable, or OnDisable (and stops coroutines), when activeInHierarchy changed.</summary>
        internal void ActiveChanged(bool wasActive)
        {
            if (asset || wasActive == activeInHierarchy)
            {
                return;
            }
            foreach (GameObject go in Tree(true))
            {
                foreach (MonoBehaviour mb in go.components.OfType<MonoBehaviour>().ToArray())
                {
                    if (wasActive)
                    {
                        if (mb.awoken && mb.enabled)
                        {
                            mb.Message("OnDisable");
                        }
                        EngineHost.coroutines.ForEach(c => c.done |= ReferenceEquals(c.owner, mb) && c.invokeName == null);
                    }
                    else if (!mb.destroyed && go.activeInHierarchy)
                    {
                        mb.Activated();
                    }
                }
            }
        }

        /// <summary>Moves the subtree into a scene, or makes it an asset (out of every scene).</summary>
        internal void SetScene(int handle, bool toAsset)
        {
            foreach (GameObject go in Tree(false))
            {
                go.sceneHandle = handle;
                if (toAsset && !go.asset)
                {
                    go.asset = true;
                    EngineHost.objects.Remove(go);
                }
            }
        }
    }
}
