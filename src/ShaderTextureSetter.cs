/*
 * Puts a texture fetched by URL through TextureManager onto the _MainTex slot of this renderer's
 * shared material. Because the material is shared, every renderer using it sees the change. At
 * most one load handle is held at a time: a new URL or destruction disposes the previous one.
 */
using UnityEngine;

public class ShaderTextureSetter : MonoBehaviour
{
	protected Material mMainMaterial = null;
	protected string   mUrl;
	private TextureManager.TextureLoadInfo mTexLoadInfo = null;

	private void Awake()
	{
		Renderer renderer = GetComponent<Renderer>();
		mMainMaterial = renderer.sharedMaterial;
		// Covers a load that SetMainTex started, and that finished, before Awake ran and captured
		// the material.
		if (mTexLoadInfo != null && mTexLoadInfo.done)
		{
			TextureManager.TextureCache cache = Singleton<TextureManager>.Instance.GetTextureCache(mTexLoadInfo.url);
			OnTextureLoaded(cache.mainTexture, cache.mainSprite);
		}
	}

	private void OnDestroy()
	{
		ReleaseTexture();
	}

	private void ReleaseTexture()
	{
		if (mTexLoadInfo != null)
		{
			mTexLoadInfo.Dispose();
			mTexLoadInfo = null;
		}
		mUrl = string.Empty;
	}

	public string url { get { return mUrl; } }

	public void SetMainTex(string url)
	{
		// Null or empty URLs, and the URL already requested, are ignored, so repeated calls do not
		// restart a load.
		if (!string.IsNullOrEmpty(url) && mUrl != url)
		{
			mUrl = url;

			//set texture
			if (!string.IsNullOrEmpty(url))
			{
				if (mTexLoadInfo != null)
				{
					mTexLoadInfo.Dispose();
					mTexLoadInfo = null;
				}

				mTexLoadInfo = Singleton<TextureManager>.Instance.LoadTexture(url, OnTextureLoaded);
			}
		}
	}

	private void OnTextureLoaded(Texture tex, Sprite sp)
	{
		if (mMainMaterial != null)
		{
			if (tex != null)
			{
				mMainMaterial.SetTexture("_MainTex", tex);
			}
			else
			{
				// Clearing the URL after a failed load lets a later SetMainTex with the same URL
				// try again.
				mUrl = string.Empty;
			}
		}
	}
}
