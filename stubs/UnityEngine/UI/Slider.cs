// Stand-in for the Unity engine: UnityEngine.UI.Slider.
using System;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    /// <summary>
    /// Stores only a value and onValueChanged, with no minValue, maxValue or wholeNumbers.
    /// </summary>
    public class Slider : Selectable
    {
        [Serializable]
        public class SliderEvent : UnityEvent<float>
        {
        }

        [SerializeField] private float m_Value;

        [field: SerializeField] public SliderEvent onValueChanged { get; set; } = new SliderEvent();

        /// <summary>Clamped to 0..1 (the default minValue..maxValue); a change raises onValueChanged.</summary>
        public virtual float value
        {
            get => m_Value;
            set
            {
                float newValue = Mathf.Clamp01(value);
                if (m_Value != newValue)
                {
                    m_Value = newValue;
                    onValueChanged.Invoke(newValue);
                }
            }
        }
    }
}
