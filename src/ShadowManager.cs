/*
 * Renders projected shadows: a disabled orthographic camera draws the caster layers with a
 * replacement shader into a render texture. The texture, a matching view-projection matrix and a
 * shadow color are published as global shader properties. The constructor sets the static
 * Instance. Create must run before casters are added or shadows rendered, because it builds the
 * texture and camera; Release tears both down. ShadowRenderer's pre-render hook calls
 * RenderShadow, which aims the camera at one caster or at the combined bounds of several, then
 * renders.
 */
using UnityEngine;
using System.Collections.Generic;
using XLua;

public class ShadowManager {
	 public static ShadowManager Instance;
	 public const string PROJECT_SHADOW_MATRIX_NAME = "g_matProjShadow";
	 public const string PROJECT_SHADOW_TEXTURE_NAME = "g_texProjShadow";
	 private const string PROJECT_SHADOW_COLOR = "g_colorProjectShadow";
	 private RenderTexture mShadowRT;
	 private Vector3 mShadowCastDir;
	 /// <summary>
	 /// Registered casters; it is a set, so adding the same collider twice has no effect.
	 /// </summary>
	 private HashSet<Collider> mShadowCastObjects;
	 /// <summary>
	 /// Optional anchor caster; other casters farther than mMaxCastRadius from it are left out of
	 /// the combined bounds.
	 /// </summary>
	 private GameObject mMainShadowCast;
	 private float mMaxCastRadius;
	 private List<Collider> mListRealCastGO;
	 private Camera mRenderShadowCamera;
	 private Camera mRenderCamera;
	 private Transform mRenderCameraTRS;
	 private Shader mRenderShadowShader;
	 /// <summary>
	 /// When false, RenderShadow renders with an empty culling mask each frame until
	 /// mReCreateContextTime seconds have accumulated.
	 /// </summary>
	 private bool mLostGPUContext;
	 private float mReCreateContextTick;
	 private float mReCreateContextTime = 0.3f;
	 public ShadowManager () {
        // A second instance only logs a warning and returns, leaving Instance on the first one.
        if (Instance != null) {
            GLogger.Warning("This is a singlon: " + this.ToString());
            return;
        }
        Instance = this;
        mLostGPUContext = false;
        mShadowCastObjects = new HashSet<Collider>();
        mListRealCastGO = new List<Collider>();
        mMaxCastRadius = 100.0f;
        Shader.SetGlobalColor(PROJECT_SHADOW_COLOR, new Color(0.6627451f, 0.6f, 0.69803923f));
    }
	/// <summary>
	/// Replaces any existing texture and camera. The camera object is inactive and the camera
	/// disabled, so it draws only on explicit Render calls, and both objects survive scene loads.
	/// The first Render clears the texture to white before it is published.
	/// </summary>
	public void Create(int rtWidth, int rtHeight)
	{
		if (mShadowRT != null)
		{
			mShadowRT.Release();
			GameObject.Destroy(mShadowRT);
			mShadowRT = null;
		}
		if (mRenderShadowCamera != null)
		{
			GameObject.Destroy(mRenderShadowCamera.gameObject);
		}
		mShadowRT = new RenderTexture(rtWidth, rtHeight, 16);
		mShadowRT.anisoLevel = 0;
		mShadowRT.antiAliasing = 1;
		mShadowRT.filterMode = FilterMode.Point;
		mShadowRT.wrapMode = TextureWrapMode.Clamp;
		mShadowRT.format = RenderTextureFormat.ARGB32;
		mShadowRT.autoGenerateMips = false;
		mShadowRT.Create();
		GameObject.DontDestroyOnLoad(mShadowRT);
		GameObject renderCameraGo = new GameObject();
        renderCameraGo.SetActive(false);
		GameObject.DontDestroyOnLoad(renderCameraGo);
		mRenderShadowCamera = renderCameraGo.AddComponent<Camera> ();
        mRenderShadowCamera.name = "Project Shadow Camera";
        mRenderShadowCamera.enabled = false;
		mRenderShadowCamera.orthographic = true;
        mRenderShadowCamera.clearFlags = CameraClearFlags.SolidColor;
        mRenderShadowCamera.backgroundColor = Color.white;
        mRenderShadowCamera.nearClipPlane = 0.1f;
        mRenderShadowCamera.farClipPlane = 100.0f;
        mRenderShadowCamera.aspect = 1.0f;
        mRenderShadowCamera.useOcclusionCulling = false;
        mRenderShadowCamera.depthTextureMode = DepthTextureMode.None;
        mRenderShadowCamera.renderingPath = RenderingPath.Forward;
        mRenderShadowCamera.targetTexture = mShadowRT;
		mRenderCameraTRS = mRenderShadowCamera.transform;
        mRenderShadowShader = ShaderManager.Find("X/Shadow/ShadowDepthTexture");
        mRenderShadowCamera.SetReplacementShader(mRenderShadowShader, null);
		mRenderShadowCamera.Render ();
		// set to shader
		Shader.SetGlobalTexture (PROJECT_SHADOW_TEXTURE_NAME, mShadowRT);
        Rect rect = new Rect(0, 0, mShadowRT.width, mShadowRT.height);
        mRenderShadowCamera.pixelRect = rect;
		// Starting in the lost-context state makes RenderShadow take its plain render path until
		// ResetGPUContext is called.
		mLostGPUContext = true;
	}
	public RenderTexture renderTexture {
		get { return mShadowRT; }
	}
	/// <summary>
	/// Also clears Instance, so ShadowRenderer stops calling RenderShadow and a new ShadowManager
	/// can take over.
	/// </summary>
	public void Release() {
		if (mShadowRT != null) {
			mShadowRT.Release ();
			GameObject.Destroy (mShadowRT);
			mShadowRT = null;
		}
		ClearCaster ();
		if (mRenderShadowCamera != null) {
			GameObject.Destroy(mRenderShadowCamera.gameObject);
			mRenderShadowCamera = null;
		}
		mRenderCameraTRS = null;
		mRenderShadowShader = null;
		Instance = null;
	}
	public void SetShadowColor(Color kColor) {
        Shader.SetGlobalColor (PROJECT_SHADOW_COLOR, kColor);
	}
	/// <summary>
	/// Normalised so that the 20-unit camera offset in RenderShadow is a true distance.
	/// </summary>
	public void SetShadowCastDir(Vector3 vec3CastDir) {
		mShadowCastDir = vec3CastDir;
		mShadowCastDir.Normalize ();
	}
	/// <summary>
	/// Goes through the static Instance rather than this object. It replaces every caster with one,
	/// which also becomes the main caster, with a default radius of 12.
	/// </summary>
	public void AddOnlyCaster(Collider kGO, Vector3 castDir, float dist = 12.0f) {
		Instance.RemoveAllCaster ();
		Instance.AddCaster (kGO);
		Instance.SetMainCaster (kGO.gameObject);
		Instance.SetShadowCastDir (castDir);
		Instance.maxCastRadius = dist;
	}
	/// <summary>
	/// Needs Create to have run. Only the first caster sets the camera size and culling mask; a
	/// collider reported with zero extent logs a warning and skips that setup but stays in the set.
	/// </summary>
	public void AddCaster(Collider kGO) {
		mShadowCastObjects.Add (kGO);
		if (mShadowCastObjects.Count == 1) {
			Vector3 centerOffset;
			Vector3 extent;
			IzMisc.GetColliderExtendAndCenter (kGO, out extent, out centerOffset, false);
			if (extent == Vector3.zero) {
				GLogger.Warning ("Invalid collider: " + kGO.name);
				return;
			}
            mRenderShadowCamera.orthographicSize = 4.0f;
            mRenderShadowCamera.cullingMask = LayerName.GetMask("MainRole", "Avatar");
		}
	}
	public void RemoveCaster(Collider kGO) {
		mShadowCastObjects.Remove (kGO);
	}
	public void RemoveAllCaster() {
		mShadowCastObjects.Clear ();
	}
	public void SetMainCaster(GameObject kGO) {
		mMainShadowCast = kGO;
	}
	public float maxCastRadius {
		get { return mMaxCastRadius; }
		set { mMaxCastRadius = value; }
	}
	public void ClearCaster() {
		mShadowCastObjects.Clear ();
	}
	public Camera renderCamera {
		set { mRenderCamera = value; }
	}
	/// <summary>
	/// The main caster is always kept, and the others must lie within maxCastRadius of it, compared
	/// squared. With radius 12, a caster 11 units away is kept (121 against 144) and one 13 away is
	/// dropped (169). Survivors must also be inside the view frustum of renderCamera or, when that
	/// is unset, Camera.main.
	/// </summary>
	protected void EvaluateRealCasts() {
		mListRealCastGO.Clear ();
		Collider item;
		float sqrDist;
		float fullCastRadiusSqr;
		// Squaring float.MaxValue would overflow to infinity, so that value is used unsquared.
		if (mMaxCastRadius < float.MaxValue) {
			fullCastRadiusSqr = mMaxCastRadius * mMaxCastRadius;
		} else {
			fullCastRadiusSqr = float.MaxValue;
		}
		Vector3 tempVec3;
		Camera kMainCamera = (mRenderCamera == null ? Camera.main : mRenderCamera);
		HashSet<Collider>.Enumerator itr = mShadowCastObjects.GetEnumerator ();
		while (itr.MoveNext ()) {
			item = itr.Current;
			if (item == null) {
				continue;
			}
			if (mMainShadowCast != null) {
				if (item.gameObject == mMainShadowCast) {
					mListRealCastGO.Add (item);
					continue;
				}
				tempVec3 = item.transform.position - mMainShadowCast.transform.position;
				sqrDist = tempVec3.sqrMagnitude;
				if (sqrDist > fullCastRadiusSqr) continue;
			}
			if (IzMisc.IsObjectInViewFrustum(kMainCamera, item)){
				mListRealCastGO.Add(item);
			}
		}
	}
	/// <summary>
	/// Unions the bounds of the evaluated casters and sets the culling mask to their layers;
	/// colliders on layers 8 and 9 give mask 0x300. An empty list yields zero-size bounds at the
	/// origin and a mask of 0.
	/// </summary>
	protected Bounds ComputeTargetBounds() {
		Bounds targetBounds = new Bounds(Vector3.zero, Vector3.zero);
		Bounds tempBounds = new Bounds(Vector3.zero, Vector3.zero);
		Collider item;
		int item_i;
		int mask = 0;
		int shownRendererCount = 0;
		for (item_i = 0; item_i < mListRealCastGO.Count; ++item_i) {
			item = mListRealCastGO[item_i];
			mask = mask | (1 << item.gameObject.layer);
			// A disabled collider reports empty bounds in Unity, so it is enabled just long enough
			// to read them.
			if (item.enabled) {
				tempBounds = item.bounds;
			} else {
				item.enabled = true;
				tempBounds = item.bounds;
				item.enabled = false;
			}
			if (shownRendererCount == 0)
				targetBounds = tempBounds;
			else
				targetBounds.Encapsulate (tempBounds);
			++shownRendererCount;
		}
		mRenderShadowCamera.cullingMask = mask;
		return targetBounds;
	}
	/// <summary>
	/// Does nothing without a texture; otherwise it restarts the empty-mask phase with a zeroed
	/// timer.
	/// </summary>
	public void ResetGPUContext() {
        if (mShadowRT != null) {
            mLostGPUContext = false;
            Rect rect = new Rect(0, 0, mShadowRT.width, mShadowRT.height);
            mRenderShadowCamera.pixelRect = rect;
            mReCreateContextTick = 0.0f;
        }
	}
	public void RenderShadow() {
		// Destroyed colliders compare equal to null in Unity, so they are pruned before counting.
		mShadowCastObjects.RemoveWhere(item => item == null);
		// With no casters, the culling mask is zeroed and the render only clears the texture to
		// white.
		if (mShadowCastObjects.Count == 0) {
			mRenderShadowCamera.cullingMask = 0;
            mRenderShadowCamera.Render();
			return;
		}

        // A texture whose contents were lost reports not created, so this restarts the empty-mask
        // phase.
        if (!mShadowRT.IsCreated())
        {
            ResetGPUContext();
        }
		EvaluateRealCasts ();
		Vector3 cameraPos;
		Vector3 lookAtPos;
		// Several casters: the camera sits 20 units back along the cast direction from their
		// combined center.
		if (mShadowCastObjects.Count > 1) {
			Bounds bounds = ComputeTargetBounds ();
			lookAtPos = bounds.center;
			cameraPos = lookAtPos - mShadowCastDir * 20.0f;
			mRenderCameraTRS.position = cameraPos;
			mRenderCameraTRS.LookAt (bounds.center);
			mRenderShadowCamera.orthographicSize = 4.0f;
		} else {
			// One caster: aim at its position, raised by the collider's center offset times the
			// object's lossy height scale.
			Vector3 centerOffset;
			Vector3 extent;
			var itr = mShadowCastObjects.GetEnumerator ();
			itr.MoveNext ();
            IzMisc.GetColliderExtendAndCenter(itr.Current, out extent, out centerOffset, false);
			Transform targetTransform = itr.Current.transform;
			itr.Dispose();
			lookAtPos = targetTransform.position;
			lookAtPos.y += centerOffset.y * targetTransform.lossyScale.y;
			cameraPos = lookAtPos - mShadowCastDir * 20.0f;
			mRenderCameraTRS.position = cameraPos;
			mRenderCameraTRS.LookAt (lookAtPos);
		}

        Matrix4x4 matView = IzMisc.MatrixLookAtLH(cameraPos, lookAtPos, Vector3.up);
        // Built from the camera's own size, aspect and clip planes: orthographic size 4 and aspect
        // 1 give an 8 by 8 unit volume, 0.1 to 100 units in front of a camera placed 20 units
        // back.
        float height = mRenderShadowCamera.orthographicSize * 2.0f;
        float width = height * mRenderShadowCamera.aspect;
        Matrix4x4 matProj = IzMisc.MatrixOrthoLH (width, height, mRenderShadowCamera.nearClipPlane, mRenderShadowCamera.farClipPlane);

        Matrix4x4 matViewProj = matView * matProj;
        Shader.SetGlobalMatrix (PROJECT_SHADOW_MATRIX_NAME, matViewProj.transpose);

        // Empty-mask phase: each frame renders with culling mask 0. Frame time is capped at 0.1
        // seconds, so reaching 0.3 seconds takes at least three frames, about 18 at 60 frames per
        // second.
        if (!mLostGPUContext) {
            int cullingMask = mRenderShadowCamera.cullingMask;
            mRenderShadowCamera.cullingMask = 0;
            mRenderShadowCamera.Render();
            mRenderShadowCamera.cullingMask = cullingMask;
            float deltaTime = Time.deltaTime;
            if (deltaTime > 0.1f) {
                deltaTime = 0.1f;
            }
            mReCreateContextTick += deltaTime;
            if (mReCreateContextTick >= mReCreateContextTime) {
                Rect rect = new Rect (0, 0, mShadowRT.width, mShadowRT.height);
                mRenderShadowCamera.pixelRect = rect;
                mLostGPUContext = true;
            }
        } else {
            mRenderShadowCamera.Render();
        }
	}
}

/// <summary>
/// Unity calls OnPreRender on scripts attached to a camera just before that camera renders, so the
/// shadow texture is refreshed before that camera draws.
/// </summary>
public class ShadowRenderer : MonoBehaviour {

	void OnPreRender() {
		if (ShadowManager.Instance != null){
            ShadowManager.Instance.RenderShadow();
        }
	}
}
