// Stand-in for the Unity engine: UnityEngine.BoxCollider2D.
namespace UnityEngine
{
    /// <summary>
    /// Keeps only a size, defaulting to one, with no offset.
    /// </summary>
    public class BoxCollider2D : Collider2D
    {
        [SerializeField] private Vector2 m_Size = Vector2.one;

        public Vector2 size
        {
            get => m_Size;
            set => m_Size = value;
        }

        internal override Vector2 LocalSize => m_Size;
    }
}
