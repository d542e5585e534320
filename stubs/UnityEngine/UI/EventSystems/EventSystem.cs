// Stand-in for the Unity engine: UnityEngine.EventSystems.EventSystem (sends no events).
namespace UnityEngine.EventSystems
{
    public class EventSystem : MonoBehaviour
    {
    }
}
