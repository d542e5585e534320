// Stand-in for the Unity engine: UnityEngine.SceneManagement.Scene.
namespace UnityEngine.SceneManagement
{
    /// <summary>
    /// Carries just a handle and a name.
    /// </summary>
    public struct Scene
    {
        internal readonly int handle;

        internal Scene(int handle, string name)
        {
            this.handle = handle;
            this.name = name;
        }

        public string name { get; }
    }
}
