using UnityEngine;

namespace Solitaire
{
    /// <summary>
    /// Opens and closes the options window for the title and map scenes.
    /// </summary>
    public class OptionsController : MonoBehaviour
    {
        private static OptionsController instance;

        [SerializeField] private GameObject optionsWindowObject;

        public static OptionsController Instance { get => instance; set => instance = value; }
        public GameObject OptionsWindowObject { get => optionsWindowObject; set => optionsWindowObject = value; }

        private void Awake()
        {
            Instance = this;
        }

        public void EnableOptionsWindows(bool value)
        {
            OptionsWindowObject.SetActive(value);
        }
    }
}
