/*
 * Loads textures and sprites from asset bundles by URL, shares one load among every request for
 * the same URL, and caches results with a per-URL reference count. Each caller gets a
 * TextureLoadInfo whose callback fires either at once from the cache or when the loader reports to
 * OnResLoaded; each fired callback adds one reference. Disposing the info gives that reference
 * back. ReleaseUnUsedTextures then evicts entries at or below zero unless their URL matches an
 * always-cache pattern.
 */
using System.Collections.Generic;
using UnityEngine;

public class TextureManager : Singleton<TextureManager>
{
    public delegate void OnTextureLoaded(Texture tex, Sprite sp);

    public class TextureLoadInfo
    {
        public string url;

        public OnTextureLoaded _OnLoaded;
        public bool done = false;

        /// <summary>
        /// Clearing the callback first means a request disposed while still pending can no longer
        /// fire. Only a request that already fired (done) gives back a reference, so a request
        /// without a callback never takes or returns one.
        /// </summary>
        public void Dispose()
        {
            _OnLoaded = null;
            if (done)
            {
                Singleton<TextureManager>.Instance.DeReference(this.url);
            }

            Singleton<TextureManager>.Instance.RemoveTextureInfo(this);
        }

        public void OnResLoaded(Texture tex, Sprite sp)
        {
            if (_OnLoaded != null)
            {
                done = true;
                Singleton<TextureManager>.Instance.Reference(this.url);
                _OnLoaded(tex, sp);
            }
        }
    }

    public class TextureCache
    {
        public bool done = false;
        public Texture mainTexture;
        public Sprite mainSprite;
        public int referenceCount = 0;
        public bool alwayCache = false;
    }

    protected List<TextureLoadInfo> loadTextureInfos;
    protected Dictionary<string, TextureCache> textureCaches;
    protected List<string> alwayCaches = new List<string>();

    public TextureManager()
    {
        textureCaches = new Dictionary<string, TextureCache>();
        loadTextureInfos = new List<TextureLoadInfo>();
    }

    /// <summary>
    /// An empty URL calls back with nulls at once and returns null, so the caller gets nothing to
    /// Dispose.
    /// </summary>
    public TextureLoadInfo LoadTexture(string strURL, OnTextureLoaded fnLoaded)
    {
        if (string.IsNullOrEmpty(strURL))
        {
            fnLoaded(null, null);
            return null;
        }
        TextureLoadInfo ret = new TextureLoadInfo();
        ret.url = strURL;
        ret._OnLoaded = fnLoaded;

        if (HasTextureLoaded(strURL))
        {
            ret.OnResLoaded(textureCaches[strURL].mainTexture, textureCaches[strURL].mainSprite);
            return ret;
        }

        loadTextureInfos.Add(ret);
        // An entry that exists but is not done marks a load already in flight. This request just
        // waits in the list, and no second load starts.
        if (textureCaches.ContainsKey(strURL)) return ret;

        TextureCache cache = new TextureCache();
        cache.alwayCache = IsAlwaysCacheTexture(strURL);
        textureCaches[strURL] = cache;
        var task = LoaderManager.Instance.Load(strURL, OnResLoaded, strURL, 0);
        task.loadFromCacheOrWebServer = BaseSettings.allowLoadFromWebServer;
        return ret;
    }

    protected void OnResLoaded(LoadedAssetBundle assetBundle, object kData)
    {
        Texture texture = null;
        Sprite sprite = null;
        if (assetBundle != null && assetBundle.isDone)
        {
            // A sprite is tried first and its texture reused; a plain texture is loaded only if
            // the bundle has no sprite under assetName.
            sprite = assetBundle.LoadAsset<Sprite>(assetBundle.assetName);
            if (sprite != null)
            {
                texture = sprite.texture;
            }
            else
            {
                texture = assetBundle.LoadAsset<Texture>(assetBundle.assetName);
            }
        }

        string url = kData.ToString();
        CacheTexture(url, sprite, texture);

        for (int i = 0; i < loadTextureInfos.Count; i++)
        {
            TextureLoadInfo item = loadTextureInfos[i];
            // Get information associated with all scripts which use the same texture url. 
            if (item.url == url)
            {
                item.OnResLoaded(texture, sprite);
                // Removing at i and stepping back keeps the scan from skipping the next request.
                // Two requests for one URL are both answered here, which raises the count from 0
                // to 2.
                loadTextureInfos.RemoveAt(i);
                i--;
            }
        }
    }

    public void RemoveTextureInfo(TextureLoadInfo info)
    {
        if (loadTextureInfos.Contains(info))
            loadTextureInfos.Remove(info);
    }

    public TextureCache GetTextureCache(string url)
    {
        TextureCache tc = null;
        textureCaches.TryGetValue(url, out tc);
        return tc;
    }

    void CacheTexture(string url, Sprite sprite, Texture texture)
    {
        // A failed load drops the placeholder, so a later LoadTexture starts a fresh load instead
        // of queueing behind an entry that no load will finish.
        if (texture == null && sprite == null)
        {
            textureCaches.Remove(url);
            return;
        }

        TextureCache tc = null;
        textureCaches.TryGetValue(url, out tc);
        if (tc == null)
        {
            tc = new TextureCache();
            textureCaches.Add(url, tc);
        }
        tc.mainSprite = sprite;
        tc.done = true;
        tc.mainTexture = texture;
        //ReferenceCount初始化为0，后面会被减1，所以这边设为0
        tc.referenceCount = 0;
    }

    public bool HasTextureLoaded(string url)
    {
        TextureCache tc = null;
        textureCaches.TryGetValue(url, out tc);
        return tc != null && tc.done;//已缓存，且资源已成功加载完成
    }

    public void SetAlwaysCache(string url)
    {
        alwayCaches.Add(url);
    }

    public bool IsAlwaysCacheTexture(string url)
    {
        for (var i = 0; i < alwayCaches.Count; i++)
        {
            // Matching is by substring, so a pattern such as "ui/" covers every URL that contains
            // it; empty patterns are skipped.
            if (!string.IsNullOrEmpty(alwayCaches[i]) && url.Contains(alwayCaches[i]))
            {
                return true;
            }
        }
        return false;
    }

    protected void DeReference(string url)
    {
        TextureCache tc = null;
        textureCaches.TryGetValue(url, out tc);
        if (tc != null)
        {
            tc.referenceCount--;
        }
    }

    protected void Reference(string url)
    {
        TextureCache tc = null;
        textureCaches.TryGetValue(url, out tc);
        if (tc != null)
        {
            tc.referenceCount++;
        }
    }

    public void ReleaseUnUsedTextures()
    {
        Dictionary<string, TextureCache>.Enumerator iter = textureCaches.GetEnumerator();
        List<string> keysShouldRemove = new List<string>();
        while (iter.MoveNext())
        {
            // Entries still loading have a count of 0 and are evicted too; CacheTexture recreates
            // the entry when that load finishes.
            if (IsAlwaysCacheTexture(iter.Current.Key) == false)
            {
                var pair = iter.Current;
                if (pair.Value.referenceCount <= 0)
                {
                    keysShouldRemove.Add(iter.Current.Key);
                }
            }
        }
        // Keys are collected first and removed afterwards because removing from a Dictionary while
        // enumerating it throws.
        for (int i = 0; i < keysShouldRemove.Count; i++)
        {
            if (textureCaches.ContainsKey(keysShouldRemove[i]))
            {
                TextureCache tc = textureCaches[keysShouldRemove[i]];
                tc.mainSprite = null;
                tc.mainTexture = null;
                textureCaches.Remove(keysShouldRemove[i]);
            }
        }
    }
}
