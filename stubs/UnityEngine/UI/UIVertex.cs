// Stand-ins for Unity's UIVertex and UnityEngine.Sprites.DataUtility (UVs from the sprite's rect in its texture).
namespace UnityEngine
{
    public struct UIVertex
    {
        public Vector3 position;
        public Vector3 normal;
        public Vector4 tangent;
        public Color32 color;
        public Vector2 uv0;
        /// <summary>
        /// Unity's UIVertex also carries uv2 and uv3, which this stub lacks.
        /// </summary>
        public Vector2 uv1;

        public static UIVertex simpleVert = new UIVertex
        {
            position = Vector3.zero,
            normal = Vector3.back,
            tangent = new Vector4(1f, 0f, 0f, -1f),
            color = new Color32(255, 255, 255, 255),
            uv0 = Vector2.zero,
            uv1 = Vector2.zero
        };
    }
}

namespace UnityEngine.Sprites
{
    public static class DataUtility
    {
        public static Vector4 GetOuterUV(Sprite sprite)
        {
            if (sprite == null || sprite.texture == null)
                return new Vector4(0f, 0f, 1f, 1f);
            Rect r = sprite.rect;
            float w = sprite.texture.width, h = sprite.texture.height;
            if (w <= 0f || h <= 0f)
                return new Vector4(0f, 0f, 1f, 1f);
            return new Vector4(r.x / w, r.y / h, (r.x + r.width) / w, (r.y + r.height) / h);
        }
    }
}
