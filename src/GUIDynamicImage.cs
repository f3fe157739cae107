/*
 * Shows a sprite, loaded by path through TextureManager, on an Image. Load replaces the pending
 * load handle, and OnSpriteLoaded applies the result along with the size options. OnDestroy
 * disposes the handle and forgets the path and the callback.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Image))]
public class GUIDynamicImage : MonoBehaviour
{
	protected Image mImage;

	private string _path;

    public bool setNativeSize = true;

    public bool keepAspect = false;

    public bool initHide = true;

    public System.Action loadComplete;

    TextureManager.TextureLoadInfo loadInfo;

    void Awake()
    {
        mImage = GetComponent<Image>();

        // With initHide, the Image stays off until a non-null sprite arrives.
        mImage.enabled = !initHide;

        // Load may run before Awake. A load already finished by then is applied here from
        // TextureManager's cache, because the callback skipped it while mImage was null.
        if (loadInfo != null && loadInfo.done)
        {
            var cache = Singleton<TextureManager>.Instance.GetTextureCache(loadInfo.url);
            OnSpriteLoaded(cache.mainTexture, cache.mainSprite);
        }
    }

    void OnDestroy()
    {
        ClearTextureCache();
    }

    private void ClearTextureCache()
    {
        if (loadInfo != null)
        {
	        loadInfo.Dispose();
	        loadInfo = null;
        }
        mImage.sprite = null;
        _path = string.Empty;
        loadComplete = null;
    }

	public void Load(string path)
	{
        // A repeated path does nothing; a new path disposes the old handle before requesting.
        if (_path != path)
        {
            if (loadInfo != null)
            {
                loadInfo.Dispose();
                loadInfo = null;
            }

            _path = path;
            loadInfo = Singleton<TextureManager>.Instance.LoadTexture(path, OnSpriteLoaded);
        }
	}

	void OnSpriteLoaded(Texture texture,Sprite sprite)
	{
		if (mImage != null)
		{
			mImage.sprite = sprite;

            if (keepAspect && sprite != null && sprite.texture.height > 0 && sprite.texture.width > 0)
            {
                float aspect = (float)sprite.texture.width / sprite.texture.height;
                // Height follows the width and the texture's aspect; for example, a 200x100
                // texture at width 300 gives height 150.
                mImage.rectTransform.sizeDelta = new Vector2(mImage.rectTransform.sizeDelta.x, mImage.rectTransform.sizeDelta.x / aspect);
            }

            if (sprite != null)
            {
                mImage.enabled = true;
            }

            // This runs after keepAspect, so when both are on the native size is what remains.
            if (setNativeSize)
            {
                mImage.SetNativeSize();
            }

            // Invoked even when the sprite is null.
            if (loadComplete != null)
            {
                loadComplete.Invoke();
            }
        }
	}
}
