// Stand-in for UnityEngine.UI.Image: a sprite shown in the UI, with its fill amount and native size.
namespace UnityEngine.UI
{
    public class Image : MaskableGraphic
    {
        private Sprite m_Sprite;
        private float m_FillAmount = 1f;

        public Sprite sprite
        {
            get { return m_Sprite; }
            set { m_Sprite = value; }
        }

        public float fillAmount
        {
            get { return m_FillAmount; }
            set { m_FillAmount = Mathf.Clamp01(value); }
        }

        // The sprite's size in pixels, as Unity sets it on a canvas of 100 reference pixels per unit.
        public override void SetNativeSize()
        {
            if (m_Sprite == null || rectTransform == null)
                return;
            float pixelsPerUnit = m_Sprite.pixelsPerUnit / 100f;
            if (pixelsPerUnit <= 0f)
                pixelsPerUnit = 1f;
            rectTransform.anchorMax = rectTransform.anchorMin;
            rectTransform.sizeDelta = new Vector2(m_Sprite.rect.width / pixelsPerUnit, m_Sprite.rect.height / pixelsPerUnit);
        }
    }
}
