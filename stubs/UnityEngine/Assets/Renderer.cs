// Stand-in for the Unity engine: UnityEngine.Renderer (draws nothing).
namespace UnityEngine
{
    public class Renderer : Component
    {
        [field: SerializeField] public int sortingOrder { get; set; }

        [field: SerializeField] public string sortingLayerName { get; set; } = "Default";
    }
}
