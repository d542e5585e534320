// Stand-in for the Unity engine: UnityEngine.UI.ScrollRect (no layout: the normalized positions are kept as set).
namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public class ScrollRect : MonoBehaviour
    {
        [field: SerializeField] public RectTransform content { get; set; }

        public float verticalNormalizedPosition { get; set; }

        public float horizontalNormalizedPosition { get; set; }
    }
}
