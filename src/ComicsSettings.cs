/*
 * Serializable configuration for one comic: its Id, the level it belongs to, the prefab to spawn
 * and the event fired when it ends.
 */
using System;
using UnityEngine;
using UnityEngine.Events;

namespace Solitaire
{
    [Serializable]
    public class ComicsSettings
    {
        [Space(7)]
        [SerializeField] private int id;
        [Space(7)]
        [SerializeField] private int level;
        [Space(7)]
        [SerializeField] private GameObject mainObject;
        [Space(7)]
        [SerializeField] private UnityEvent endComicsEvent;

        public int Id { get => id; set => id = value; }
        public int Level { get => level; set => level = value; }
        public GameObject MainObject { get => mainObject; set => mainObject = value; }
        public UnityEvent EndComicsEvent { get => endComicsEvent; set => endComicsEvent = value; }

        public bool Enable()
        {
            // True only when the profile's maximum available level equals Level exactly and the
            // comic has not been shown yet. The shown state is looked up by the Id on MainObject's
            // Comics component, not by this entry's Id.
            return Level == ProfilesController.Instance.CurrentProfile.MaximumAvailableLevel && !ProfilesController.Instance.CurrentProfile.GetComicsShowedStateWithId(MainObject.GetComponent<Comics>().Id).Achieved;
        }
    }
}
