// Stand-in for the Unity engine: UnityEngine.Cursor (EngineHost.CursorTexture/CursorMode keep what it is given).
namespace UnityEngine
{
    public static class Cursor
    {
        public static void SetCursor(Texture2D texture, Vector2 hotspot, CursorMode cursorMode)
        {
            EngineHost.CursorTexture = texture;
            EngineHost.CursorMode = cursorMode;
        }
    }
}
