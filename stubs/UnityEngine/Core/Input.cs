// Stand-in for the Unity engine: UnityEngine.Input (fed by EngineHost.PressKey/PressMouse).
namespace UnityEngine
{
    /// <summary>
    /// Answers key and mouse queries from EngineHost's sets instead of a device; there is no GetKey
    /// or GetKeyUp.
    /// </summary>
    public static class Input
    {
        public static Vector3 mousePosition => EngineHost.MousePosition;

        public static bool GetKeyDown(KeyCode key) => EngineHost.keysDown.Contains(key);

        public static bool GetMouseButton(int button) => EngineHost.mouseHeld.Contains(button);

        public static bool GetMouseButtonDown(int button) => EngineHost.mouseDown.Contains(button);

        public static bool GetMouseButtonUp(int button) => EngineHost.mouseUp.Contains(button);
    }
}
