// Stand-in for the Unity engine: UnityEngine.Time (advanced by EngineHost.Step).
namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime => EngineHost.DeltaTime;

        public static float time => (float)(EngineHost.Ticks / 1e6);
    }
}
