// Stand-ins for Unity's Image, RawImage and Text: their state, and the quad each one builds over its rect (sprite
// UVs, uvRect); Text builds that quad only when it has text, with no glyphs.
using UnityEngine.Sprites;

namespace UnityEngine.UI
{
    public class Image : MaskableGraphic
    {
        [SerializeField] Sprite m_Sprite;
        Sprite m_OverrideSprite;

        public Sprite sprite { get { return m_Sprite; } set { m_Sprite = value; SetAllDirty(); } }
        public Sprite overrideSprite { get { return m_OverrideSprite != null ? m_OverrideSprite : m_Sprite; } set { m_OverrideSprite = value; SetAllDirty(); } }

        public override void SetNativeSize()
        {
            var s = overrideSprite;
            if (s == null)
                return;
            var rt = rectTransform;
            rt.anchorMax = rt.anchorMin;
            // Uses the sprite's pixel size directly, while Unity divides it by the image's
            // pixels-per-unit ratio against the canvas.
            rt.sizeDelta = new Vector2(s.rect.width, s.rect.height);
            SetAllDirty();
        }

        protected override void OnPopulateMesh(VertexHelper vh)
        {
            // Builds one quad whatever the image type: unlike Unity, there is no sliced, tiled or
            // filled mesh and no preserveAspect.
            AddQuad(vh, GetPixelAdjustedRect(), DataUtility.GetOuterUV(overrideSprite));
        }
    }

    public class RawImage : MaskableGraphic
    {
        [SerializeField] Texture m_Texture;
        [SerializeField] Rect m_UVRect = new Rect(0f, 0f, 1f, 1f);

        public Texture texture { get { return m_Texture; } set { m_Texture = value; SetAllDirty(); } }

        public override void SetNativeSize()
        {
            if (m_Texture == null)
                return;
            var rt = rectTransform;
            rt.anchorMax = rt.anchorMin;
            rt.sizeDelta = new Vector2(m_Texture.width * m_UVRect.width, m_Texture.height * m_UVRect.height);
            SetAllDirty();
        }

        protected override void OnPopulateMesh(VertexHelper vh)
        {
            Rect u = m_UVRect;
            AddQuad(vh, GetPixelAdjustedRect(), new Vector4(u.x, u.y, u.x + u.width, u.y + u.height));
        }
    }

    public class Text : MaskableGraphic
    {
        [SerializeField] string m_Text = "";

        public virtual string text { get { return m_Text; } set { if (m_Text != value) { m_Text = value ?? ""; SetVerticesDirty(); } } }

        protected override void OnPopulateMesh(VertexHelper vh)
        {
            if (!string.IsNullOrEmpty(m_Text))
                base.OnPopulateMesh(vh);
        }
    }
}
