/*
 * Keeps a vertical ScrollRect and a Slider in step, with the slider inverted so 0 is the top, and
 * scrolls to the row holding a given element.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Solitaire
{
    public class ScrollPosition : MonoBehaviour
    {
        [SerializeField]
        private Slider slider;
        [SerializeField]
        private ScrollRect scrollRect;
        [SerializeField]
        private int numberElementsInRow;

        public Slider Slider { get => slider; set => slider = value; }
        public ScrollRect ScrollRect { get => scrollRect; set => scrollRect = value; }
        public int NumberElementsInRow { get => numberElementsInRow; set => numberElementsInRow = value; }

        private void Start()
        {
            ScrollRect.verticalNormalizedPosition = 1f;         
        }

        public void ScrollTo(int numberElement)
        {
            // Example with 20 levels and 5 per row: 20 / 5 * 0.5 gives 2, so each row moves 0.5;
            // element 7 is in row 2, giving 1 - 0.5 * 1 = 0.5.
            ScrollRect.verticalNormalizedPosition = 1f - (1f / ((Game.Instance.LevelInWorldCount / NumberElementsInRow) * 0.5f) * (Mathf.Ceil(1f * numberElement / NumberElementsInRow) - 1f));
        }
        public void ChangeScrollVertical()
        {
            ScrollRect.verticalNormalizedPosition = 1f - Slider.value;
        }
        public void ChangeSliderValue()
        {
            Slider.value = 1f - ScrollRect.verticalNormalizedPosition;
        }
    }
}
