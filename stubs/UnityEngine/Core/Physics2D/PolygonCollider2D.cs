// Stand-in for the Unity engine: UnityEngine.PolygonCollider2D (overlaps as a unit box).
namespace UnityEngine
{
    public class PolygonCollider2D : Collider2D
    {
    }
}
