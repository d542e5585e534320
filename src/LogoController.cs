/*
 * Shows a localized logo in a UI Image for the current game language. Start first picks a sprite
 * from the Logos list whose Key equals Game.Instance.Language. LoadLogo may then replace it with a
 * cached sprite, or with a gameLogo.png file found in that language's folder under
 * Application.dataPath.
 */
using System.Collections.Generic;
using System.IO;

using UnityEngine;
using UnityEngine.UI;

namespace Solitaire
{
    public class LogoController : MonoBehaviour
    {
        #region Variables
        [HideInInspector]
        private Sprite currentLogo;
        #endregion

        #region Serialize Variables
        [SerializeField]
        private List<LogoObject> logos;

        [Space]
        [SerializeField]
        private Image currentImage;
        #endregion

        #region Properties
        public Sprite CurrentLogo
        {
            get
            {
                return currentLogo;
            }

            set
            {
                currentLogo = value;
            }
        }

        public List<LogoObject> Logos
        {
            get
            {
                return logos;
            }

            set
            {
                logos = value;
            }
        }

        public Image CurrentImage
        {
            get
            {
                return currentImage;
            }

            set
            {
                currentImage = value;
            }
        }
        #endregion

        private void Start()
        {
            // The loop does not stop at a match, so if several entries share the language key, the
            // last one wins. With no match, the Image keeps its current sprite.
            for(int i = 0; i < Logos.Count; i++)
            {
                if(Logos[i].Key == Game.Instance.Language)
                {
                    CurrentImage.sprite = Logos[i].Image;
                }
            }

            LoadLogo();
        }

        private void LoadLogo()
        {
            // A sprite already held in CurrentLogo is reused instead of reading the file again.
            if(CurrentLogo != null)
            {
                CurrentImage.sprite = CurrentLogo;
                return;
            }

            if (Directory.Exists(Application.dataPath + "/Resources/Localization/" + Game.Instance.Language + "/"))
            {
                WWW logoRequest;
                string path = Application.dataPath + "/Resources/Localization/" + Game.Instance.Language + "/gameLogo.png";

                if (File.Exists(path))
                {
                    logoRequest = new WWW("file:///" + path);

                    // The sprite covers the whole texture, pivots on its bottom-left corner and
                    // uses 10 pixels per unit.
                    CurrentLogo = Sprite.Create(logoRequest.texture, new Rect(0, 0, logoRequest.texture.width, logoRequest.texture.height), new Vector2(0.0f, 0.0f), 10.0f);

                    CurrentImage.sprite = CurrentLogo;
                    logoRequest.Dispose();
                }
            }
        }
    }
}
