using UnityEngine;
using UnityEngine.UI;

namespace Solitaire
{
    /// <summary>
    /// Shows a 0..1 progress as the fill of an image.
    /// </summary>
    public class ProgressRuler : MonoBehaviour
    {
        [SerializeField] private Image fillImage;

        public Image FillImage { get => fillImage; set => fillImage = value; }

        public void Initalize(float value)
        {
            FillImage.fillAmount = value;
        }
    }
}
