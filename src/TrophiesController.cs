using UnityEngine;

namespace Solitaire
{
    /// <summary>
    /// Trophies scene controller; it returns to whichever scene ScenesController recorded as last
    /// active, not to a fixed scene.
    /// </summary>
    public class TrophiesController : MonoBehaviour
    {
        /// <summary>
        /// This function load last scene
        /// </summary>
        public void LoadLastScene()
        {
            // Load last scene
            ScenesController.LoadSceneAsync(ScenesController.LastActiveScene);
        }
    }
}
