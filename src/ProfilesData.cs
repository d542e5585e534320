/*
 * A serializable container for all profiles and the name of the active one, which
 * ProfilesController saves and loads. Profiles are identified by name.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Solitaire
{
    [System.Serializable]
    public class ProfilesData
    {
        #region Variables

        [Space]
        [SerializeField] private List<Profile> profiles;
        [Space]
        [SerializeField] private string currentProfileName;

        #endregion

        #region Properties

        public List<Profile> Profiles { get => profiles; set => profiles = value; }
        public string CurrentProfileName { get => currentProfileName; set => currentProfileName = value; }

        #endregion

        #region Methods

        /// <summary>
        /// A linear scan with an exact, case-sensitive match that returns the first profile with
        /// that name, or null when none matches.
        /// </summary>
        public Profile GetProfile(string name)
        {
            for (int i = 0; i < Profiles.Count; i++)
            {
                if (Profiles[i].Name == name)
                {
                    return Profiles[i];
                }
            }

            return null;
        }

        /// <summary>
        /// Runs the same scan as GetProfile but only reports whether a match exists.
        /// </summary>
        public bool HasProfileWithName(string name)
        {
            for (int i = 0; i < Profiles.Count; i++)
            {
                if (Profiles[i].Name == name)
                {
                    return true;
                }
            }

            return false;
        }

        #endregion
    }
}
