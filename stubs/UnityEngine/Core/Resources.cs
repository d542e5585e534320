// Stand-in for the Unity engine: UnityEngine.Resources (host-registered objects, else text files; no art).
using System;
using System.IO;

namespace UnityEngine
{
    public static class Resources
    {
        /// <summary>What the host registered under the path; else a TextAsset of ResourcesFolder/path.xml or .txt; else null.</summary>
        public static Object Load(string path)
        {
            if (EngineHost.prefabs.TryGetValue(path, out Object asset))
            {
                return asset;
            }
            foreach (string extension in new[] { ".xml", ".txt" })
            {
                string file = Path.Combine(EngineHost.ResourcesFolder, path + extension);
                if (File.Exists(file))
                {
                    return new TextAsset(File.ReadAllText(file)) { name = Path.GetFileName(path) };
                }
            }
            return null;
        }

        public static T Load<T>(string path) where T : Object => Load(path) as T;

        public static Object Load(string path, Type systemTypeInstance)
        {
            Object found = Load(path);
            return systemTypeInstance.IsInstanceOfType(found) ? found : null;
        }

        public static AsyncOperation UnloadUnusedAssets() => new AsyncOperation(null, 1f);
    }
}
