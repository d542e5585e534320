// Stand-in for the Unity engine: UnityEngine.Rigidbody2D (no motion; a simulated body lets its colliders' overlaps count).
namespace UnityEngine
{
    public class Rigidbody2D : Component
    {
        [SerializeField] private bool m_Simulated = true;

        public bool simulated
        {
            get => m_Simulated;
            set => m_Simulated = value;
        }

        /// <summary>Bodies never sleep here: overlaps are checked every frame.</summary>
        public void WakeUp()
        {
        }
    }
}
