using System.Collections.Generic;
using UnityEngine;

namespace Solitaire
{
    public class TutorialController : MonoBehaviour
    {
        #region Fields & Properties
        /// <summary>
        /// This property contains instance
        /// </summary>
        private static TutorialController instance = null;

        /// <summary>
        /// This property contains list of all tutorial pages
        /// </summary>
        [SerializeField]
        private List<TutorialPage> pages;

        /// <summary>
        /// This property contains current tutorial page
        /// </summary>
        [SerializeField]
        private TutorialPage currentPage = null;

        /// <summary>
        /// Get-set accessor for <see cref="instance"/>
        /// </summary>
        public static TutorialController Instance
        {
            get
            {
                return instance;
            }
            set
            {
                instance = value;
            }
        }

        /// <summary>
        /// Get-set accessor for <see cref="pages"/>
        /// </summary>
        public List<TutorialPage> Pages
        {
            get
            {
                return pages;
            }
            set
            {
                pages = value;
            }
        }

        /// <summary>
        /// Get-set accessor for <see cref="currentPage"/>
        /// </summary>
        public TutorialPage CurrentPage
        {
            get
            {
                return currentPage;
            }
            set
            {
                currentPage = value;
            }
        }
        #endregion

        /// <summary>
        /// This function is called when the script instance is being loaded
        /// </summary>
        private void Awake()
        {
            // Initialize
            Instance = this;
        }

        /// <summary>
        /// This function reset tutorial
        /// </summary>
        public void Reset()
        {
            // Check page
            if (CurrentPage != null)
            {
                // Reset
                CurrentPage.Reset();
            }
        }

        public bool TutorialIsActive()
        {
            try
            {
                // Any exception, such as a null CurrentPage or null PageSteps, is treated as no
                // active tutorial instead of being thrown.
                return CurrentPage.CurrentStep < CurrentPage.PageSteps.Count;
            }
            catch { return false; }
        }

        public void Skip()
        {
            // Moving the step to Count and then advancing to Count + 1 makes ActivateStep take its
            // closing path, which fires ClosePageEvent and hides the page.
            CurrentPage.CurrentStep = CurrentPage.PageSteps.Count;

            CurrentPage.NextStep();
        }

        public void EnablePage(int id)
        {
            // Exactly one page with a matching id ends up active; if ids repeat, the last match
            // becomes CurrentPage, and if none match, every page is hidden and CurrentPage keeps
            // its old value.
            for (int i = 0; i < Pages.Count; i++)
            {
                // Check id
                if (Pages[i].Id == id)
                {
                    // Enable page
                    Pages[i].gameObject.SetActive(true);

                    // Set current page
                    CurrentPage = Pages[i];
                }
                else
                {
                    // Disable page
                    Pages[i].gameObject.SetActive(false);
                }
            }
        }

        public void GetTutorialAchievement()
        {
            // Adds one toward TrophiesType1; the trophy itself decides whether that one completes
            // it.
            ProfilesController.Instance.CurrentProfile.IncreaseTrophyQuanity(TrophiesTypes.TrophiesType1, 1);
        }
    }
}
