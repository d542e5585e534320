// Stand-in for the Unity engine: UnityEngine.Random (seeded, so runs repeat; EngineHost.Reset seeds 0).
namespace UnityEngine
{
    public static class Random
    {
        private static System.Random generator = new System.Random(0);

        public static void InitState(int seed) => generator = new System.Random(seed);

        /// <summary>max is exclusive; min when max equals it.</summary>
        public static int Range(int min, int max) => min < max ? generator.Next(min, max) : min;

        public static int RandomRange(int min, int max) => Range(min, max);
    }
}
