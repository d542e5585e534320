/*
 * Holds the comic configurations as a static singleton, set in Awake. It spawns comic prefabs
 * under Parent and relays their end events. On Start it shows at most one comic, the first entry
 * whose Enable check passes. If no entry passes, it fires the closing event at once, which is the
 * same event a Comics window fires from Close.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Solitaire
{
    public class ComicsController : MonoBehaviour
    {
        private static ComicsController instance;
        [SerializeField] private List<ComicsSettings> comicsSettings;
        [Space(7)]
        [SerializeField] private GameObject parent;
        [Space(7)]
        [SerializeField] private UnityEvent closingComicsEvent;

        public static ComicsController Instance { get => instance; set => instance = value; }
        public List<ComicsSettings> ComicsSettings { get => comicsSettings; set => comicsSettings = value; }
        public GameObject Parent { get => parent; set => parent = value; }
        public UnityEvent ClosingComicsEvent { get => closingComicsEvent; set => closingComicsEvent = value; }

        private void Awake()
        {
            Instance = this;
        }

        private void Start()
        {
            for (int i = 0; i < ComicsSettings.Count; i++)
            {
                if (ComicsSettings[i].Enable())
                {
                    Create(ComicsSettings[i].MainObject);
                    return;
                }
            }
            EnableClosingComicsEvent();
        }
            private void Create(GameObject prefab)
        {
            GameObject clone = Instantiate(prefab);

            // SetParent keeps world placement, so the local scale and position are reset
            // afterwards to seat the clone at the parent's origin at unit size.
            clone.transform.SetParent(Parent.transform);

            clone.transform.localScale = Vector3.one;
            clone.transform.localPosition = Vector3.zero;
        }
            public void ShowComics(int id)
        {
            for (int i = 0; i < ComicsSettings.Count; i++)
            {
                if (ComicsSettings[i].Id == id)
                {
                    Create(ComicsSettings[i].MainObject);
                    break;
                }
            }
        }

        /// <summary>
        /// Matches on the settings Id, so the Id on the prefab's Comics component must equal its
        /// settings Id for this end event to fire. Only the first match is invoked.
        /// </summary>
        public void EnableEndComicsEvent(int id)
        {
            for (int i = 0; i < ComicsSettings.Count; i++)
            {
                if (ComicsSettings[i].Id == id)
                {
                    ComicsSettings[i].EndComicsEvent.Invoke();
                    break;
                }
            }
        }

        public void EnableClosingComicsEvent()
        {
            ClosingComicsEvent.Invoke();
        }
    }
}
