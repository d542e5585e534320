/*
 * Pairs a language key with a logo sprite, and LogoController compares Key with
 * Game.Instance.Language to choose the sprite. Key has only a getter, so it is set in the
 * inspector.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Solitaire
{
    [System.Serializable]
    public class LogoObject
    {
        #region Serialize Variables
        [SerializeField]
        private string key;

        [SerializeField]
        private Sprite image;
        #endregion

        #region Properties
        public string Key
        {
            get
            {
                return key;
            }
        }

        public Sprite Image
        {
            get
            {
                return image;
            }

            set
            {
                image = value;
            }
        }
        #endregion
    }
}
