/*
 * Static helpers that map the first touch to a world hit and fade occluders in front of the
 * camera. SetCamera must be called first, because GetTouch and OcclusionDetection do nothing
 * useful without a camera. GetTouch takes touch 0 in the requested phase, drops it if it is over
 * UI, and raycasts from currentCam up to MaxDist against hitMask. It stores the hit object, ray
 * and point in the static fields. OcclusionDetection casts forward from the camera on the
 * occlusion layer, fades the hit renderer to alpha 0.25 and restores the previously faded one to
 * alpha 1.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

public class TouchInput
{
	public static Ray LastTouchRay;
	public static GameObject LastTouchObject;
	public static Vector3 TouchWorldPos;

	public static int hitMask = LayerName.GetMask("Actor", "Walkable","Default","Npc");
	public static int occlusionMask = LayerName.GetMask("Occlusion");
	public static float MaxDist = 100f;

	protected static Camera currentCam;
	protected static Transform currentCamTS;
	/// <summary>
	/// This list is shared and cleared on each IsOverUI call, so it only ever holds the latest
	/// query's hits.
	/// </summary>
	protected static List<RaycastResult> results = new List<RaycastResult>();


	public static bool IsOverUI(Vector2 screenPos)
	{
		if (EventSystem.current.IsPointerOverGameObject())
		{
			return true;
		}
		// Any selected UI object counts as over UI, even if the touch lands elsewhere.
		if (EventSystem.current.currentSelectedGameObject != null)
		{
			return true;
		}
		PointerEventData eventData = new PointerEventData(EventSystem.current);
		eventData.position = screenPos;
		eventData.pressPosition = screenPos;
		results.Clear();
		EventSystem.current.RaycastAll(eventData, results);
		return results.Count > 0;
	}

	public static bool TouchEnd
	{
		get
		{
			// TouchEnd matches the Ended phase and TouchBegan matches Began.
			return TouchInput.GetTouch(true);
		}
	}

	public static bool TouchBegan
	{
		get
		{
			return TouchInput.GetTouch(false);
		}
	}

	public static bool IsTouched
	{
		get
		{
			if (Input.touchCount > 0)
				return true;
			return false;
		}
	}

	private static bool InScreenRange(Vector2 screen)
	{
		return true;
	}

	public static void SetCamera(Camera c)
	{
		currentCam = c;
		currentCamTS = null;
		if (currentCam != null)
		{
			currentCamTS = currentCam.transform;
		}
	}

	public static bool GetTouch(bool isRelease = true)
	{
		bool found = false;
		Vector2 screen = Vector2.zero;
		if (Input.touchCount > 0)
		{
			// Only the first touch is examined; any other touches are ignored.
			Touch t = Input.GetTouch(0);
			if ((t.phase == TouchPhase.Ended && isRelease == true)
				|| (t.phase == TouchPhase.Began && isRelease == false))
			{
				if (!TouchInput.IsOverUI(t.position))
				{
					found = true;
					screen = t.position;
				}
			}
		}
		// On any false return, LastTouchObject, LastTouchRay and TouchWorldPos keep the values
		// from the last successful hit.
		if (!found)
			return false;
		if (currentCam != null)
		{
			Ray ray = currentCam.ScreenPointToRay(screen);
			RaycastHit hitInfo;
			if (Physics.Raycast(ray, out hitInfo, MaxDist, hitMask))
			{
				LastTouchObject = hitInfo.collider.gameObject;
				Vector3 touchPos = hitInfo.point;

				LastTouchRay = ray;
				TouchWorldPos = touchPos;
				return true;
			}
			else
			{
				return false;
			}
		}
		else
		{
			return false;
		}
	}

	protected static UnityEngine.MeshRenderer lastOcclusionRenderer;
	protected static int colorPropID = Shader.PropertyToID("_Color");
	public static void OcclusionDetection()
	{
		if (currentCam != null && currentCamTS != null)
		{
			RaycastHit hitInfo;
			if (Physics.Raycast(currentCamTS.position, currentCamTS.forward, out hitInfo, 30f, occlusionMask))
			{
				GameObject obj = hitInfo.collider.gameObject;
				// The previous occluder is restored first, so only one renderer is faded at a
				// time. Hitting the same object again restores it and then fades it again.
				RestoreOcclusion();
				lastOcclusionRenderer = obj.GetComponent<MeshRenderer>();
				// Reading material rather than sharedMaterial means the alpha change stays on this
				// renderer's own material instance.
				Color c = lastOcclusionRenderer.material.GetColor(colorPropID);
				c.a = 0.25f;
				lastOcclusionRenderer.material.SetColor(colorPropID, c);
			}
			else
			{
				RestoreOcclusion();
			}
		}
	}

	static void RestoreOcclusion()
	{
		if (lastOcclusionRenderer != null)
		{
			Color c = lastOcclusionRenderer.material.GetColor(colorPropID);
			c.a = 1;
			lastOcclusionRenderer.material.SetColor(colorPropID, c);
			lastOcclusionRenderer = null;
		}
	}
}
