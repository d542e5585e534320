// Stand-in for the Unity engine: UnityEngine.UI.Selectable.
namespace UnityEngine.UI
{
    public class Selectable : MonoBehaviour
    {
        [field: SerializeField] public bool interactable { get; set; } = true;

        /// <summary>Whether the control is active, enabled and interactable.</summary>
        public virtual bool IsInteractable()
        {
            return interactable && isActiveAndEnabled;
        }
    }
}
