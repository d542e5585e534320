/*
 * Fills a TextMeshPro text with the localized string for Key when the component starts;
 * LocalizeText can be called again to refresh it.
 */
using System;
using TMPro;
using UnityEngine;

namespace Solitaire
{
    [Serializable]
    public class LocalizationModule : MonoBehaviour
    {
        [SerializeField] private string key;
        [SerializeField] private TMP_Text localizableText;

        [SerializeField] private bool toLower;

        public string Key
        {
            get { return key; }
            set { key = value; }
        }
        public TMP_Text LocalizableText
        {
            get { return localizableText; }
            set { localizableText = value; }
        }
        public bool ToLowe
        {
            get { return toLower; }
            set { toLower = value; }
        }

        private void Start()
        {
            LocalizeText();
        }

        public void LocalizeText()
        {
            // A key missing from the table comes back unchanged and is displayed as it is.
            string text = Localizator.GetText(Key);

            // When this flag is set, the string goes through ToUpper before it is displayed.
            if (ToLowe)
            {
                text = text.ToUpper();
            }

            // Without a target text the lookup still runs, but nothing is shown.
            if(LocalizableText != null)
            {
                LocalizableText.SetText(text);
            }
        }
    }
}
