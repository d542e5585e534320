// Stand-in for the Unity engine: UnityEngine.UI.ScrollRect (no layout: the normalized positions are kept as set).
using System;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public class ScrollRect : MonoBehaviour
    {
        [Serializable]
        public class ScrollRectEvent : UnityEvent<Vector2>
        {
        }

        private Vector2 m_NormalizedPosition;

        [field: SerializeField] public RectTransform content { get; set; }

        [field: SerializeField] public ScrollRectEvent onValueChanged { get; set; } = new ScrollRectEvent();

        /// <summary>A change raises onValueChanged (at once; Unity raises it in the same frame's LateUpdate).</summary>
        public Vector2 normalizedPosition
        {
            get => m_NormalizedPosition;
            set
            {
                bool changed = m_NormalizedPosition != value;
                m_NormalizedPosition = value;
                if (changed)
                {
                    onValueChanged.Invoke(value);
                }
            }
        }

        public float verticalNormalizedPosition
        {
            get => m_NormalizedPosition.y;
            set => normalizedPosition = new Vector2(m_NormalizedPosition.x, value);
        }
    }
}
