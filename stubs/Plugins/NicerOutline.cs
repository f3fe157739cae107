// Replacement for UI Extensions' NicerOutline, written from its Lua wrap: a mesh effect that draws the mesh again in effectColor at eight offsets around it.
using System.Collections.Generic;

namespace UnityEngine.UI.Extensions
{
    public class NicerOutline : BaseMeshEffect
    {
        [SerializeField]
        private Color m_EffectColor = new Color(0f, 0f, 0f, 0.5f);
        [SerializeField]
        private Vector2 m_EffectDistance = new Vector2(1f, -1f);
        [SerializeField]
        private bool m_UseGraphicAlpha = true;

        public Color effectColor
        {
            get { return m_EffectColor; }
            set { m_EffectColor = value; Dirty(); }
        }

        public Vector2 effectDistance
        {
            get { return m_EffectDistance; }
            set { m_EffectDistance = new Vector2(Mathf.Clamp(value.x, -600f, 600f), Mathf.Clamp(value.y, -600f, 600f)); Dirty(); }
        }

        public bool useGraphicAlpha
        {
            get { return m_UseGraphicAlpha; }
            set { m_UseGraphicAlpha = value; Dirty(); }
        }

        void Dirty()
        {
            if (graphic != null)
            {
                graphic.SetVerticesDirty();
            }
        }

        public override void ModifyMesh(VertexHelper vh)
        {
            if (!IsActive() || vh == null)
            {
                return;
            }
            List<UIVertex> mesh = new List<UIVertex>();
            vh.GetUIVertexStream(mesh);
            List<UIVertex> result = new List<UIVertex>(mesh.Count * 9);
            float x = m_EffectDistance.x, y = m_EffectDistance.y;
            Vector2[] offsets = { new Vector2(x, y), new Vector2(x, -y), new Vector2(-x, y), new Vector2(-x, -y), new Vector2(x, 0f), new Vector2(-x, 0f), new Vector2(0f, y), new Vector2(0f, -y) };
            Color32 effect = m_EffectColor;
            foreach (Vector2 offset in offsets)
            {
                foreach (UIVertex source in mesh)
                {
                    UIVertex v = source;
                    v.position = source.position + new Vector3(offset.x, offset.y, 0f);
                    Color32 c = effect;
                    if (m_UseGraphicAlpha)
                    {
                        c.a = (byte)(c.a * source.color.a / 255);
                    }
                    v.color = c;
                    result.Add(v);
                }
            }
            result.AddRange(mesh);
            vh.Clear();
            vh.AddUIVertexTriangleStream(result);
        }
    }
}
