// Stand-in for the Unity engine: UnityEngine.SpriteRenderer (draws nothing).
namespace UnityEngine
{
    public class SpriteRenderer : Renderer
    {
        [field: SerializeField] public Sprite sprite { get; set; }

        [field: SerializeField] public Vector2 size { get; set; }
    }
}
