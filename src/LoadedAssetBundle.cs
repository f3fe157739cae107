using UnityEngine;

/// <summary>
/// A bundle that AssetBundleManager loads or holds, with its reference count and the asset request
/// made on it.
/// </summary>
public class LoadedAssetBundle
{
    public string name;
    public AssetBundle assetBundle;
    public bool isDone;
    public string assetName;
    public AssetBundleRequest request;
    public int referencedCount;

    public LoadedAssetBundle(string name)
    {
        this.name = name;
    }

    public T GetAsset<T>() where T : Object
    {
        if (request != null && request.isDone && request.asset is T)
        {
            return (T)request.asset;
        }
        if (string.IsNullOrEmpty(assetName) && name != null)
        {
            assetName = System.IO.Path.GetFileNameWithoutExtension(name);
        }
        return LoadAsset<T>(assetName);
    }

    public T LoadAsset<T>(string name) where T : Object
    {
        return assetBundle != null ? assetBundle.LoadAsset<T>(name) : null;
    }
}
