/*
 * Replaces an Image's mesh with a rectangular frame around an uncovered hole. Start caches the
 * sprite's outer UV and an inner UV box. Setting HoleSize marks the graphic dirty, and ModifyMesh
 * then rebuilds the frame from the cached values.
 */
using UnityEngine;
using UnityEngine.UI;
public class GuideItemBgRenderer : BaseMeshEffect
{

	protected override void Start ()
	{
		base.Start ();
		Image image = GetComponent<Image> ();
		if (image != null && image.overrideSprite != null) {
			uv = UnityEngine.Sprites.DataUtility.GetOuterUV (image.overrideSprite);
			// The inner UV box is the outer one inset by 40% of its range on each side; outer
			// (0,0,1,1) gives (0.4,0.4,0.6,0.6).
			uv2.x = uv.x + (uv.z - uv.x) * 0.4f;
			uv2.y = uv.y + (uv.w - uv.y) * 0.4f;
			uv2.z = uv.z - (uv.z - uv.x) * 0.4f;
			uv2.w = uv.w - (uv.w - uv.y) * 0.4f;
		}
	}

	public Vector4 HoleSize{
		set{
			holeSize = value;
			graphic.SetAllDirty ();
		}
	}

	/// <summary>
	/// Left, bottom, right and top in the rect's local coordinates; the frame only tiles cleanly
	/// when these lie inside the rect.
	/// </summary>
	private Vector4 holeSize = new Vector4 (100, 100, 200, 200);

	private Vector4 uv = new Vector4(0, 0, 1, 1);
	private Vector4 uv2 = new Vector4 (0.2f, 0.2f, 0.8f, 0.8f);

	public override void ModifyMesh (VertexHelper vh)
	{
		if (!IsActive ()) {
			return;
		}
		//顶点数量
		int count = vh.currentVertCount;
		if (count == 0) {
			return;
		}
		Rect rect = graphic.rectTransform.rect;
		vh.Clear ();

		Color col = graphic.color ;
		// Vertices 0 to 3 are the rect's top-left, top-right, bottom-left and bottom-right
		// corners, and 4 to 7 are the hole's corners in that order.
		vh.AddVert (new Vector2 (rect.x, rect.y + rect.height), col, new Vector2 (uv.x, uv.w));
		vh.AddVert (new Vector2 (rect.x + rect.width, rect.y + rect.height), col, new Vector2 (uv.z, uv.w));
		vh.AddVert (new Vector2 (rect.x, rect.y), col, new Vector2 (uv.x, uv.y));
		vh.AddVert (new Vector2 (rect.x + rect.width, rect.y), col, new Vector2 (uv.z, uv.y));
		vh.AddVert (new Vector2 (holeSize.x, holeSize.w), col, new Vector2 (uv2.x, uv2.w));
		vh.AddVert (new Vector2 (holeSize.z, holeSize.w), col, new Vector2 (uv2.z, uv2.w));
		vh.AddVert (new Vector2 (holeSize.x, holeSize.y), col, new Vector2 (uv2.x, uv2.y));
		vh.AddVert (new Vector2 (holeSize.z, holeSize.y), col, new Vector2 (uv2.z, uv2.y));

		// Two triangles for each side strip join outer and inner corners, leaving the hole empty.
		vh.AddTriangle (0, 4, 2);
		vh.AddTriangle (0, 1, 4);
		vh.AddTriangle (1, 5, 4);
		vh.AddTriangle (1, 7, 5);
		vh.AddTriangle (2, 4, 6);
		vh.AddTriangle (2, 6, 7);
		vh.AddTriangle (3, 7, 1);
		vh.AddTriangle (3, 2, 7);
	}
}
