// Stand-in for the Unity engine: UnityEngine.SceneManagement.SceneManager (scenes are built by the host's builders).
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        private static readonly List<AsyncOperation> loads = new List<AsyncOperation>();
        private static int lastHandle;

        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

        public static Scene GetActiveScene() => EngineHost.activeScene;

        /// <summary>As in Unity, the load happens at the next frame (the start of the next step).</summary>
        public static void LoadScene(string sceneName) => loads.Add(new AsyncOperation(sceneName, 0.9f));

        /// <summary>Progress reaches 0.9 at the next frame and waits there while allowSceneActivation is false.</summary>
        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            AsyncOperation load = new AsyncOperation(sceneName, 0f);
            loads.Add(load);
            return load;
        }

        /// <summary>Moves the first queued load one stage on.</summary>
        internal static void Advance()
        {
            AsyncOperation load = loads.FirstOrDefault();
            if (load == null)
            {
                return;
            }
            if (load.progress < 0.9f)
            {
                load.progress = 0.9f;
            }
            else if (load.allowSceneActivation)
            {
                loads.Remove(load);
                Load(load.sceneName);
                load.progress = 1f;
                load.isDone = true;
            }
        }

        /// <summary>Destroys every object not kept by DontDestroyOnLoad, makes the scene active, builds it, raises sceneLoaded.</summary>
        private static void Load(string sceneName)
        {
            foreach (GameObject go in EngineHost.objects.ToArray().Where(go => go.transform.parent is null && go.sceneHandle != EngineHost.DontDestroyOnLoadHandle))
            {
                EngineHost.DestroyNow(go);
            }
            Scene scene = new Scene(++lastHandle, sceneName);
            EngineHost.activeScene = scene;
            if (EngineHost.builders.TryGetValue(sceneName, out Action builder))
            {
                builder();
            }
            foreach (UnityAction<Scene, LoadSceneMode> handler in sceneLoaded?.GetInvocationList() ?? Array.Empty<Delegate>())
            {
                try
                {
                    handler(scene, LoadSceneMode.Single);
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }

        internal static void Reset()
        {
            loads.Clear();
            sceneLoaded = null;
            lastHandle = 0;
        }
    }
}
