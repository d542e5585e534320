/*
 * Initializes every level on this map, then fills each progress ruler with the stars earned as a
 * share of three per level.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Solitaire
{
    public class MapWorld : MonoBehaviour
    {
        [Space, SerializeField] List<ProgressRuler> progressRulers;

        [Space, SerializeField] List<MapLevel> levels;

        #region PROPERTIES
        public List<ProgressRuler> ProgressRulers
        {
            get { return progressRulers; }
            set { progressRulers = value; }
        }

        public List<MapLevel> Levels
        {
            get { return levels; }
            set { levels = value; }
        }
        #endregion

        private void Start()
        {
            Initialize();
        }

        public void Initialize()
        {
            // Level Ids are 1-based into StarsInLevels, and a level whose Id lies beyond the saved
            // list adds nothing. Example: four levels with saved stars 3, 2 and 1 and no entry for
            // the fourth give 6 / 12 = 0.5.
            int countOfStars = 0;
            for (int i = 0; i < Levels.Count; i++)
            {
                Levels[i].Initialize();

                if (ProfilesController.Instance.CurrentProfile.StarsInLevels.Count >= Levels[i].Id)
                {
                    countOfStars += ProfilesController.Instance.CurrentProfile.StarsInLevels[Levels[i].Id - 1];
                }
            }

            for (int i = 0; i < ProgressRulers.Count; i++)
            {
                ProgressRulers[i].Initalize((float)countOfStars / (Levels.Count * 3));
            }
        }
    }
}
