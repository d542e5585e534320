/*
 * Registers itself as Instance in Awake, so the last one to wake wins, and starts the splash
 * sequence only when Initialize is called.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Solitaire
{
    /// <summary>
    /// Shows the splash screens one after another, each for SplashScreenTime seconds, then loads
    /// the title scene.
    /// </summary>
    public class SplashScreensController : MonoBehaviour
    {
        private static SplashScreensController instance;

        [SerializeField] private List<GameObject> splashScreens;
        [Space]
        [SerializeField] private float splashScreenTime = 2f;

        public static SplashScreensController Instance { get => instance; set => instance = value; }
        public List<GameObject> SplashScreens { get => splashScreens; set => splashScreens = value; }
        public float SplashScreenTime { get => splashScreenTime; set => splashScreenTime = value; }

        private void Awake()
        {
            Instance = this;
        }

        public void Initialize()
        {
            StartCoroutine(ShowSplashScreens());
        }

        private IEnumerator ShowSplashScreens()
        {
            // Each screen is switched on, left for SplashScreenTime, then switched off before the
            // next. With BootScene's two screens at 1 second each, the title load is requested
            // after about 2 seconds; an empty list requests it at once.
            for (int i = 0; i < SplashScreens.Count; i++)
            {
                SplashScreens[i].SetActive(true);
                yield return new WaitForSeconds(SplashScreenTime);
                SplashScreens[i].SetActive(false);
            }

            ScenesController.LoadSceneAsync(Scenes.Title);
        }
    }
}
