/*
 * Shows a texture on a RawImage from either a web address or a TextureManager path. LoadWWW
 * ignores empty or unchanged urls. Addresses beginning with "http:" are fetched with WWW on a
 * CoroutineManager coroutine, and any other string goes through TextureManager. mUrl names the
 * current request, so stale web replies are dropped and a failed load clears it to allow retrying
 * the same url.
 */
using UnityEngine;
using System.Collections;
using LitJson;
using UnityEngine.UI;

public class GUIHttpImage : MonoBehaviour
{
    [HideInInspector]
    public RawImage rawImage;
    [HideInInspector]
    public bool setNativeSize;

    public bool initHide = true;

    protected string mUrl;

    public System.Action loadComplete;

    TextureManager.TextureLoadInfo loadInfo;

    /// <summary>
    /// Texture from the web path, owned here and destroyed when replaced or on destroy.
    /// </summary>
    Texture2D wwwTexture;

    void Awake()
    {
        rawImage = GetComponent<RawImage>();

        // With initHide, the RawImage stays off until a texture arrives.
        rawImage.enabled = !initHide;

        // Covers a local load that finished before Awake, when DownLoadComplete skipped it because
        // rawImage was still null.
        if (loadInfo != null && loadInfo.done)
        {
            var cache = Singleton<TextureManager>.Instance.GetTextureCache(loadInfo.url);
            DownLoadComplete(cache.mainTexture, cache.mainSprite);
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
        Destroy(wwwTexture);
        rawImage.texture = null;
        mUrl = string.Empty;
        loadComplete = null;
    }

    public string url
    {
        get
        {
            return mUrl;
        }
    }

    public void LoadWWW(string url)
    {
        if (!string.IsNullOrEmpty(url))
        {
            if (mUrl != url)
            {
                mUrl = url;
                if (url.StartsWith("http:"))
                {
                    if (loadInfo != null)
                    {
                        loadInfo.Dispose();
                        loadInfo = null;
                    }
                    SingletonMonoBehaviour<CoroutineManager>.Instance.StartCoroutine(StartWWWLoad(url));
                }
                else
                {
                    LoadLocal();
                }
            }
        }
    }

    protected IEnumerator StartWWWLoad(string url)
    {
        WWW www = new WWW(url);
        yield return www;
        // A newer url or OnDestroy has changed mUrl meanwhile: this answer is stale.
        if (mUrl != url)
        {
            www.Dispose();
            yield break;
        }
        if (string.IsNullOrEmpty(www.error))
        {
            Destroy(wwwTexture);
            wwwTexture = www.texture;
            rawImage.texture = wwwTexture;
            rawImage.enabled = true;

            if (setNativeSize)
            {
                rawImage.SetNativeSize();
            }
            if (www.assetBundle != null)
            {
                www.assetBundle.Unload(false);
            }
        }
        else
        {
            // Clearing mUrl lets the same url be requested again.
            mUrl = string.Empty;
            GLogger.Error("Load icon error:" + www.error);
        }
        www.Dispose();
    }

	protected void LoadLocal()
    {
        // Reads the url property, which LoadWWW has just set to the new address.
        if (!string.IsNullOrEmpty(url))
        {
            if (loadInfo != null)
            {
                loadInfo.Dispose();
                loadInfo = null;
            }
            loadInfo = Singleton<TextureManager>.Instance.LoadTexture(url, DownLoadComplete);
        }
    }

    void DownLoadComplete(Texture tex,Sprite sp)
    {
        if (rawImage != null)
        {
            // A null texture leaves the previous one shown but clears mUrl so the same url can be
            // retried.
            if (tex != null)
            {
                rawImage.texture = tex;
                rawImage.enabled = true;
                if (setNativeSize)
                {
                    rawImage.SetNativeSize();
                }
            }
            else
            {
                mUrl = string.Empty;
            }

            // Fires on both success and failure, but only for local loads; the web path never
            // calls it.
            if(loadComplete != null)
            {
                loadComplete.Invoke();
            }
        }
    }
}
