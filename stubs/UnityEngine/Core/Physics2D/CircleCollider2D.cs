// Stand-in for the Unity engine: UnityEngine.CircleCollider2D (overlaps as its bounding box, a unit box).
namespace UnityEngine
{
    public class CircleCollider2D : Collider2D
    {
    }
}
