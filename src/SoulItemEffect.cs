/*
 * Draws an Image as a soft radial glow whose size and opacity follow a 0-to-1 value. Setting value
 * marks the graphic dirty. ModifyMesh then clamps the value, clears the mesh at 0 and leaves the
 * original mesh untouched at 1. In between, it builds a centre vertex, an inner quad and a
 * transparent outer quad. Sprite UVs are cached once, and ImageChange drops that cache.
 */
using UnityEngine;
using UnityEngine.UI;

public class SoulItemEffect : BaseMeshEffect
{
    private Color alphaCenter = new Color(1, 1, 1, 1);
    private Color alphaInner = new Color(1, 1, 1, 0.8f);
    private Color alpha0 = new Color(1, 1, 1, 0);

    /// <summary>
    /// Each rebuild clamps this to 0..1 and writes it back; setting the field directly does not
    /// mark the graphic dirty.
    /// </summary>
    public float _value = 0;
    public float value
    {
        set
        {
            _value = value;
            graphic.SetAllDirty();
        }
        get
        {
            return _value;
        }
    }

    public override void ModifyMesh(VertexHelper vh)
    {
        if (!IsActive())
        {
            return;
        }

        //顶点数量
        int count = vh.currentVertCount;
        if (count == 0)
        {
            return;
        }

        _value = Mathf.Clamp01(_value);
        if (_value == 0)
        {
            vh.Clear();
        }
        else if (_value < 1)
        {
            // UVs are read on the first partial rebuild after creation or ImageChange; without an
            // Image the full 0..1 texture range is used.
            if (!isInitUv)
            {
                isInitUv = true;
                Image image = GetComponent<Image>();
                if (image != null)
                {
                    Vector4 uv = UnityEngine.Sprites.DataUtility.GetOuterUV(image.overrideSprite);
                    uvMinX = uv.x;
                    uvMinY = uv.y;
                    uvRangeX = uv.z - uv.x;
                    uvRangeY = uv.w - uv.y;
                }
                else
                {
                    uvMinX = 0;
                    uvMinY = 0;
                    uvRangeX = 1;
                    uvRangeY = 1;
                }
            }

            // Vertices sit around the local origin, with sizeDelta giving the width and height.
            Vector2 size = graphic.rectTransform.sizeDelta;

            vh.Clear();
            // Both branches agree at 0.4, giving inner 0.4, outer 0.6, inner alpha 0.32 and centre
            // alpha 1. A value of 0.2 gives inner 0.4, outer 0.6 and alphas 0.16 and 0.5, while
            // 0.6 gives inner 0.6, outer 0.9 and alphas 0.48 and 1.
            if (_value > 0.4f)
            {
                inSize = _value;
                alphaInner.a = 0.8f * _value;
                outSize = Mathf.Clamp01(_value * 1.5f);
                alphaCenter.a = 1;
            }
            else
            {
                inSize = 0.4f;
                outSize = 0.6f;
                alphaInner.a = 0.32f * _value / 0.4f;
                alphaCenter.a = _value / 0.4f;
            }

            // Vertex 0 is the centre, and 1 to 4 are the inner bottom-left, top-left, top-right
            // and bottom-right. Each UV takes the same fraction of the sprite range as its
            // position takes of the size.
            vh.AddVert(Vector3.zero, alphaCenter, new Vector2(uvMinX + uvRangeX * 0.5f, uvMinY + uvRangeY * 0.5f));
            vh.AddVert(new Vector3(-size.x / 2 * inSize, -size.y / 2 * inSize, 0), alphaInner, new Vector2(uvMinX + uvRangeX * (0.5f - inSize / 2), uvMinY + uvRangeY * (0.5f - inSize / 2)));
            vh.AddVert(new Vector3(-size.x / 2 * inSize, size.y / 2 * inSize, 0), alphaInner, new Vector2(uvMinX + uvRangeX * (0.5f - inSize / 2), uvMinY + uvRangeY * (0.5f + inSize / 2)));
            vh.AddVert(new Vector3(size.x / 2 * inSize, size.y / 2 * inSize, 0), alphaInner, new Vector2(uvMinX + uvRangeX * (0.5f + inSize / 2), uvMinY + uvRangeY * (0.5f + inSize / 2)));
            vh.AddVert(new Vector3(size.x / 2 * inSize, -size.y / 2 * inSize, 0), alphaInner, new Vector2(uvMinX + uvRangeX * (0.5f + inSize / 2), uvMinY + uvRangeY * (0.5f - inSize / 2)));

            vh.AddTriangle(0, 1, 2);
            vh.AddTriangle(0, 2, 3);
            vh.AddTriangle(0, 3, 4);
            vh.AddTriangle(0, 4, 1);

            // Vertices 5 to 8 repeat that order at outSize with zero alpha, and the triangles
            // below join each inner edge to its outer edge so the glow fades out.
            vh.AddVert(new Vector3(-size.x / 2 * outSize, -size.y / 2 * outSize, 0), alpha0, new Vector2(uvMinX + uvRangeX * (0.5f - outSize / 2), uvMinY + uvRangeY * (0.5f - outSize / 2)));
            vh.AddVert(new Vector3(-size.x / 2 * outSize, size.y / 2 * outSize, 0), alpha0, new Vector2(uvMinX + uvRangeX * (0.5f - outSize / 2), uvMinY + uvRangeY * (0.5f + outSize / 2)));
            vh.AddVert(new Vector3(size.x / 2 * outSize, size.y / 2 * outSize, 0), alpha0, new Vector2(uvMinX + uvRangeX * (0.5f + outSize / 2), uvMinY + uvRangeY * (0.5f + outSize / 2)));
            vh.AddVert(new Vector3(size.x / 2 * outSize, -size.y / 2 * outSize, 0), alpha0, new Vector2(uvMinX + uvRangeX * (0.5f + outSize / 2), uvMinY + uvRangeY * (0.5f - outSize / 2)));

            vh.AddTriangle(2, 5, 6);
            vh.AddTriangle(1, 5, 2);
            vh.AddTriangle(2, 6, 7);
            vh.AddTriangle(3, 2, 7);
            vh.AddTriangle(3, 7, 8);
            vh.AddTriangle(4, 3, 8);
            vh.AddTriangle(4, 8, 5);
            vh.AddTriangle(1, 4, 5);
        }
    }

    private float inSize;
    private float outSize;
    private bool isInitUv;
    private float uvMinX;
    private float uvRangeX;
    private float uvMinY;
    private float uvRangeY;
    public void ImageChange()
    {
        isInitUv = false;
    }
}
