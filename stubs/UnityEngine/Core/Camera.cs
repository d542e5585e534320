// Stand-in for the Unity engine: UnityEngine.Camera (draws nothing; screen to world is a plain shift).
using System.Linq;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        /// <summary>The first enabled camera on an active object.</summary>
        public static Camera main => EngineHost.FindAll<Camera>().FirstOrDefault(c => c.enabled);

        /// <summary>The screen point plus the camera's x, y.</summary>
        public Vector3 ScreenToWorldPoint(Vector3 position) => new Vector3(position.x + transform.position.x, position.y + transform.position.y, position.z);
    }
}
