// Stand-in for the Unity engine: UnityEngine.UI.Selectable.
namespace UnityEngine.UI
{
    public class Selectable : MonoBehaviour
    {
        [field: SerializeField] public bool interactable { get; set; } = true;
    }
}
