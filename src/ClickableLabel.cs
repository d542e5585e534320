/*
 * Forwards a mouse click on this object to the minigame controller as its configured index, unless
 * a window is open.
 */
using UnityEngine;

namespace Solitaire
{
    public class ClickableLabel : MonoBehaviour
    {
        [Header("Info. Start indexing at 0")]
        [Space, 
            SerializeField]
        private int index;
        #region Properties
        public int Index
        {
            get { return index; }
            set { index = value; }
        }
        #endregion
        void OnMouseDown()
        {
            if (!Game.Instance.AnyWindowActive)
                MinigameController.Instance.CheckLabel(Index);
        }
    }
}
