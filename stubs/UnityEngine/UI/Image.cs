// Stand-in for the Unity engine: UnityEngine.UI.Image (draws nothing).
namespace UnityEngine.UI
{
    public class Image : Graphic
    {
        private const float ReferencePixelsPerUnit = 100f;

        [SerializeField] private float m_FillAmount = 1f;

        [field: SerializeField] public Sprite sprite { get; set; }

        public float fillAmount
        {
            get => m_FillAmount;
            set => m_FillAmount = Mathf.Clamp01(value);
        }

        /// <summary>Sizes the rect to the sprite's pixels (scaled by its pixels per unit against 100).</summary>
        public override void SetNativeSize()
        {
            if (sprite != null)
            {
                float scale = ReferencePixelsPerUnit / sprite.pixelsPerUnit;
                rectTransform.sizeDelta = new Vector2(sprite.rect.width * scale, sprite.rect.height * scale);
            }
        }
    }
}
