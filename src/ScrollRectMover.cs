using UnityEngine;
using UnityEngine.UI;

namespace Solitaire
{
    /// <summary>
    /// Moves a ScrollRect's content; the content's y is kept within plus or minus
    /// ScrollRectBasePosition.y.
    /// </summary>
    public class ScrollRectMover : MonoBehaviour
    {
        [SerializeField] private ScrollRect scrollRect;
        [SerializeField] private Vector3 scrollRectBasePosition;

        public ScrollRect ScrollRect { get => scrollRect; set => scrollRect = value; }
        public Vector3 ScrollRectBasePosition { get => scrollRectBasePosition; set => scrollRectBasePosition = value; }

        public void MoveTo(Vector3 position)
        {
            ScrollRect.content.localPosition = new Vector3(position.x, Mathf.Clamp(position.y, -ScrollRectBasePosition.y, ScrollRectBasePosition.y), position.z);
        }
    }
}
