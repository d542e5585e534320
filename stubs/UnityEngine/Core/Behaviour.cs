// Stand-in for the Unity engine: UnityEngine.Behaviour.
namespace UnityEngine
{
    public class Behaviour : Component
    {
        [SerializeField] private bool m_Enabled = true;

        /// <summary>On an awake MonoBehaviour of an active object a change runs OnEnable or OnDisable.</summary>
        public bool enabled
        {
            get => m_Enabled;
            set
            {
                if (m_Enabled == value)
                {
                    return;
                }
                m_Enabled = value;
                if (this is MonoBehaviour mb && mb.awoken && !owner.asset && owner.activeInHierarchy)
                {
                    mb.Message(value ? "OnEnable" : "OnDisable");
                }
            }
        }

        public bool isActiveAndEnabled => m_Enabled && owner.activeInHierarchy;
    }
}
