// Stand-in for the Unity engine: UnityEngine.Application (values come from EngineHost).
using System.IO;

namespace UnityEngine
{
    public static class Application
    {
        public static string dataPath => EngineHost.DataPath;

        /// <summary>As in Unity, the folder exists.</summary>
        public static string persistentDataPath => Directory.CreateDirectory(EngineHost.PersistentDataPath).FullName;

        public static SystemLanguage systemLanguage => EngineHost.SystemLanguage;

        public static string productName => EngineHost.ProductName;

        /// <summary>Only records the request (EngineHost.QuitRequested).</summary>
        public static void Quit() => EngineHost.QuitRequested = true;
    }
}
