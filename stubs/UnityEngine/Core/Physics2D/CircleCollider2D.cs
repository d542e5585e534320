// Stand-in for the Unity engine: UnityEngine.CircleCollider2D (overlaps as its bounding box).
namespace UnityEngine
{
    public class CircleCollider2D : Collider2D
    {
        [SerializeField] private float m_Radius = 0.5f;

        public float radius
        {
            get => m_Radius;
            set => m_Radius = value;
        }

        internal override Vector2 LocalSize => Vector2.one * (2f * m_Radius);
    }
}
