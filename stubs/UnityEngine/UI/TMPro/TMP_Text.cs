// Stand-in for the Unity engine: TextMeshPro's TMPro.TMP_Text (keeps the text, draws nothing).
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
    public abstract class TMP_Text : Graphic
    {
        [SerializeField] protected string m_text = string.Empty;

        public virtual string text
        {
            get => m_text;
            set => m_text = value;
        }

        public void SetText(string sourceText)
        {
            text = sourceText;
        }
    }
}
