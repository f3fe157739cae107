/*
 * Shows a named sprite from an asset bundle on this object's Image. Loaded bundles are cached in a
 * static dictionary keyed by bundle url and shared by all instances. When the bundle is cached,
 * the sprite is set at once. Otherwise a load is queued, and DownLoadComplete caches the bundle
 * and applies the most recently requested name.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class GUIAltasIcon : MonoBehaviour
{
    /// <summary>
    /// Shared by all instances; this class adds entries but never removes them.
    /// </summary>
    private static Dictionary<string, LoadedAssetBundle> bundles = new Dictionary<string, LoadedAssetBundle>();

    public string assetbundleUrl;

    private string _spName;
    private Image mIcon;

    void Awake()
    {
        mIcon = GetComponent<Image>();
    }

    public void SetIcon(string spName)
    {
        if (mIcon == null)
        {
            mIcon = GetComponent<Image>();
            if (mIcon == null)
            {
                return;
            }
        }

        if (string.IsNullOrEmpty(spName))
        {
            GameUtility.SetActiveSelf(mIcon.gameObject, false);
            return;
        }

        GameUtility.SetActiveSelf(mIcon.gameObject, true);
        mIcon.enabled = true;

        // Repeating the same name does nothing, even while its earlier load is still pending.
        if (_spName != spName)
        {
            // The name is stored before loading so that the completion handler uses the latest
            // name.
            _spName = spName;
            if (bundles.ContainsKey(assetbundleUrl)){
                Sprite sprite = bundles[assetbundleUrl].LoadAsset<Sprite>(spName);
                mIcon.sprite = sprite;
                mIcon.enabled = true;
            }else{
                LoadAssetBundle();
            }
        }
    }

    void LoadAssetBundle()
    {
        if (!bundles.ContainsKey(assetbundleUrl))
        {
            LoadTaskItem item = SingletonMonoBehaviour<LoaderManager>.Instance.Load(assetbundleUrl, DownLoadComplete);
            item.loadFromCacheOrWebServer = BaseSettings.allowLoadFromWebServer;
        }
    }

    void DownLoadComplete(LoadedAssetBundle ab, object userData)
    {
        AssetBundleManager.ReferenceAssetBundle(assetbundleUrl);

        if (ab != null)
        {
            // A null bundle is not cached, so the next name change requests it again.
            bundles[assetbundleUrl] = ab;

            Sprite sprite = ab.LoadAsset<Sprite>(_spName);
            mIcon.sprite = sprite;
            mIcon.enabled = true;
        }
    }
}
