// Stand-in for the Unity engine: UnityEngine.AsyncOperation.
namespace UnityEngine
{
    /// <summary>
    /// Unlike Unity's, has no completed event or priority.
    /// </summary>
    public class AsyncOperation : YieldInstruction
    {
        internal readonly string sceneName;

        internal AsyncOperation(string sceneName, float progress)
        {
            this.sceneName = sceneName;
            this.progress = progress;
            isDone = progress >= 1f;
        }

        public bool isDone { get; internal set; }

        public float progress { get; internal set; }

        public bool allowSceneActivation { get; set; } = true;
    }
}
