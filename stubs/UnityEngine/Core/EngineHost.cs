// Stand-in for the Unity engine: the host side that drives it (frames, input, paths, assets, scene builders).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class EngineHost
    {
        internal const int DontDestroyOnLoadHandle = -1;

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<GameObject> assets = new List<GameObject>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<(Object obj, long ticks)> destroyQueue = new List<(Object, long)>();
        internal static readonly Dictionary<string, Object> prefabs = new Dictionary<string, Object>();
        internal static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
        internal static readonly HashSet<KeyCode> keysHeld = new HashSet<KeyCode>();
        internal static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
        internal static readonly HashSet<int> mouseHeld = new HashSet<int>();
        internal static readonly HashSet<int> mouseDown = new HashSet<int>();
        internal static readonly HashSet<int> mouseUp = new HashSet<int>();
        internal static Scene activeScene;
        internal static long Frame;
        internal static long Ticks;
        internal static float DeltaTime;

        static EngineHost()
        {
            DataPath = AppContext.BaseDirectory.TrimEnd('/', '\\');
            PersistentDataPath = Path.Combine(DataPath, "PersistentData");
            ResourcesFolder = Path.Combine(DataPath, "Resources");
            ProductName = "Solitaire";
            SystemLanguage = SystemLanguage.English;
            Reset();
        }

        public static Vector3 MousePosition { get; set; }

        public static string DataPath { get; set; }

        public static string PersistentDataPath { get; set; }

        public static string ProductName { get; set; }

        public static string ResourcesFolder { get; set; }

        public static SystemLanguage SystemLanguage { get; set; }

        /// <summary>Set by Application.Quit.</summary>
        public static bool QuitRequested { get; internal set; }

        /// <summary>What Cursor.SetCursor was last given.</summary>
        public static Texture2D CursorTexture { get; internal set; }

        public static CursorMode CursorMode { get; internal set; }

        /// <summary>
        /// Destroys everything without lifecycle messages and clears scenes, time, input, prefabs, builders,
        /// sceneLoaded handlers, screen, cursor and the random seed; the active scene is "Boot".
        /// </summary>
        public static void Reset()
        {
            foreach (GameObject go in objects.Concat(assets).ToArray())
            {
                foreach (GameObject g in go.Tree(false))
                {
                    g.destroyed = true;
                    g.components.ForEach(c => c.destroyed = true);
                }
            }
            foreach (Object asset in prefabs.Values)
            {
                asset.destroyed = true;
            }
            objects.Clear();
            assets.Clear();
            coroutines.Clear();
            destroyQueue.Clear();
            prefabs.Clear();
            builders.Clear();
            Collider2D.contacts.Clear();
            SceneManager.Reset();
            activeScene = new Scene(0, "Boot");
            Frame = 0;
            Ticks = 0;
            DeltaTime = 0f;
            keysHeld.Clear();
            keysDown.Clear();
            mouseHeld.Clear();
            mouseDown.Clear();
            mouseUp.Clear();
            MousePosition = Vector3.zero;
            Screen.SetResolution(1366, 768, false);
            CursorTexture = null;
            CursorMode = CursorMode.Auto;
            QuitRequested = false;
            Random.InitState(0);
        }

        /// <summary>
        /// One frame: time; a due scene load; FixedUpdate; 2D trigger contacts; Start; Update; coroutines and
        /// Invoke timers; due destroys; then the one-frame input flags are cleared.
        /// </summary>
        public static void Step(float deltaTime = 0.02f)
        {
            Frame++;
            Ticks += ToTicks(deltaTime);
            DeltaTime = deltaTime;
            SceneManager.Advance();
            // FixedUpdate runs exactly once per Step whatever deltaTime is, and before Start; in
            // Unity it runs on a fixed timestep, zero or several times a frame, and a new
            // behaviour's Start comes before its first FixedUpdate.
            Broadcast("FixedUpdate");
            Collider2D.UpdateContacts();
            foreach (MonoBehaviour mb in Behaviours().Where(mb => !mb.started))
            {
                if (mb.Live)
                {
                    mb.started = true;
                    if (mb.Message("Start") is System.Collections.IEnumerator routine)
                    {
                        mb.StartCoroutine(routine);
                    }
                }
            }
            // This stub never sends LateUpdate, unlike Unity, which calls it after Update every
            // frame.
            Broadcast("Update");
            foreach (Coroutine c in coroutines.ToArray())
            {
                if (!c.done && c.Ready)
                {
                    c.Resume();
                }
            }
            coroutines.RemoveAll(c => c.done);
            for (int i = destroyQueue.FindIndex(d => d.ticks <= Ticks); i >= 0; i = destroyQueue.FindIndex(d => d.ticks <= Ticks))
            {
                Object obj = destroyQueue[i].obj;
                destroyQueue.RemoveAt(i);
                DestroyNow(obj);
            }
            keysDown.Clear();
            mouseDown.Clear();
            mouseUp.Clear();
        }

        public static void Steps(int frames, float deltaTime = 0.02f)
        {
            for (int i = 0; i < frames; i++)
            {
                Step(deltaTime);
            }
        }

        /// <summary>Steps until at least the given seconds have passed.</summary>
        public static void StepSeconds(float seconds, float deltaTime = 0.02f)
        {
            for (long end = Ticks + ToTicks(seconds); Ticks < end;)
            {
                Step(deltaTime);
            }
        }

        /// <summary>GetKeyDown is true during the next frame only; GetKey while held.</summary>
        public static void PressKey(KeyCode key)
        {
            if (keysHeld.Add(key))
            {
                keysDown.Add(key);
            }
        }

        public static void ReleaseKey(KeyCode key) => keysHeld.Remove(key);

        public static void PressMouse(int button)
        {
            if (mouseHeld.Add(button))
            {
                mouseDown.Add(button);
            }
        }

        public static void ReleaseMouse(int button)
        {
            if (mouseHeld.Remove(button))
            {
                mouseUp.Add(button);
            }
        }

        /// <summary>An asset object: never runs lifecycle messages, is in no scene; children parented to it join it.</summary>
        public static GameObject Prefab(string name) => new GameObject(name, typeof(Transform), true);

        /// <summary>Served by Resources.Load(path).</summary>
        public static void AddPrefab(string path, Object asset) => prefabs[path] = asset;

        /// <summary>Run when the scene of that name loads, after the old objects are gone and before sceneLoaded.</summary>
        public static void AddSceneBuilder(string sceneName, Action builder) => builders[sceneName] = builder;

        /// <summary>An inspector listener: survives RemoveAllListeners and is retargeted by Instantiate.</summary>
        public static void Wire(UnityEvent e, UnityAction call) => e.persistent.Add(call);

        public static void Wire<T>(UnityEvent<T> e, UnityAction<T> call) => e.persistent.Add(call);

        internal static long ToTicks(float seconds) => (long)Math.Round(seconds * 1e6);

        /// <summary>Components of type T on live objects, in creation order.</summary>
        internal static IEnumerable<T> FindAll<T>() where T : class
        {
            foreach (GameObject go in objects.ToArray().Where(g => !g.destroyed && g.activeInHierarchy))
            {
                if (go is T found)
                {
                    yield return found;
                }
                foreach (T c in go.components.ToArray().Where(c => !c.destroyed).OfType<T>())
                {
                    yield return c;
                }
            }
        }

        private static IEnumerable<MonoBehaviour> Behaviours() => objects.ToArray().SelectMany(go => go.components.OfType<MonoBehaviour>().ToArray());

        private static void Broadcast(string message)
        {
            foreach (MonoBehaviour mb in Behaviours())
            {
                if (mb.started && mb.Live)
                {
                    mb.Message(message);
                }
            }
        }

        /// <summary>OnDisable and OnDestroy, then the object (with its children) is gone and compares equal to null.</summary>
        internal static void DestroyNow(Object obj)
        {
            if (obj.destroyed)
            {
                return;
            }
            GameObject go = obj as GameObject;
            if (obj is Component component)
            {
                if (component is MonoBehaviour mb && mb.awoken)
                {
                    mb.enabled = false;
                    mb.Message("OnDestroy");
                }
                component.owner.components.Remove(component);
            }
            else if (go != null)
            {
                go.SetActive(false);
                foreach (MonoBehaviour mb in go.Tree(false).SelectMany(g => g.components.OfType<MonoBehaviour>()).Where(mb => mb.awoken).ToArray())
                {
                    mb.Message("OnDestroy");
                }
                go.transform.parent?.children.Remove(go.transform);
                foreach (GameObject g in go.Tree(false))
                {
                    g.destroyed = true;
                    g.components.ForEach(c => c.destroyed = true);
                }
                objects.RemoveAll(g => g.destroyed);
            }
            obj.destroyed = true;
            coroutines.ForEach(c => c.done |= c.owner.destroyed);
        }
    }
}
