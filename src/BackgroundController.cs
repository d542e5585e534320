/*
 * Shows the background sprite for the profile's current level, with levels grouped
 * LevelInWorldCount to a world. The index (CurrentLevel - 1) / LevelInWorldCount picks the world's
 * sprite; with 20 per world, level 20 gives 0 and level 21 gives 1.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Solitaire
{
    public class BackgroundController : MonoBehaviour
    {
        [SerializeField] private Image bakcgroundImage;
        [SerializeField] private List<Sprite> backgrounds;

        public Image BackgroundImage
        {
            get { return bakcgroundImage; }
            set { bakcgroundImage = value; }
        }
        public List<Sprite> Backgrounds
        {
            get { return backgrounds; }
            set { backgrounds = value; }
        }

        private void Start()
        {
            BackgroundImage.sprite = Backgrounds[(ProfilesController.Instance.CurrentProfile.CurrentLevel - 1) / Game.Instance.LevelInWorldCount];
        }

        /// <summary>
        /// On first activation Unity calls OnEnable before Start; on later activations only
        /// OnEnable runs and refreshes the sprite.
        /// </summary>
        private void OnEnable()
        {
            BackgroundImage.sprite = Backgrounds[(ProfilesController.Instance.CurrentProfile.CurrentLevel - 1) / Game.Instance.LevelInWorldCount];
        }
    }
}
