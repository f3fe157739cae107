// Loads bundles from the local cache, the streaming assets or the CDN, keeps them with reference
// counts, and drives the load operations each frame.
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class AssetBundleManager : MonoBehaviour
{
    public static bool BundleLoadAssetAsync = true;
    public static AssetBundleManifest AssetBundleManifestObject;

    private static AssetBundleManager s_Instance;
    private static readonly Dictionary<string, LoadedAssetBundle> s_Bundles = new Dictionary<string, LoadedAssetBundle>();
    private static readonly Dictionary<string, string> s_Errors = new Dictionary<string, string>();
    private static readonly HashSet<string> s_Common = new HashSet<string>();
    private static readonly HashSet<string> s_Simulated = new HashSet<string>();
    private static readonly List<AssetBundleLoadOperation> s_Operations = new List<AssetBundleLoadOperation>();

    public static AssetBundleLoadOperation Initialize()
    {
        if (s_Instance == null)
        {
            GameObject go = new GameObject("AssetBundleManager");
            DontDestroyOnLoad(go);
            s_Instance = go.AddComponent<AssetBundleManager>();
        }
        return null;
    }

    public static void SetCommonAssetBundle(string assetBundleName)
    {
        s_Common.Add(assetBundleName);
    }

    public static void CreateSimulateAssetBundle(string assetBundleName)
    {
        s_Simulated.Add(assetBundleName);
    }

    public static LoadedAssetBundle GetLoadingAssetBundle(string assetBundleName)
    {
        LoadedAssetBundle bundle;
        s_Bundles.TryGetValue(assetBundleName, out bundle);
        return bundle;
    }

    public static LoadedAssetBundle GetLoadedAssetBundle(string assetBundleName)
    {
        string error;
        return GetLoadedAssetBundle(assetBundleName, out error);
    }

    public static LoadedAssetBundle GetLoadedAssetBundle(string assetBundleName, out string error)
    {
        if (s_Errors.TryGetValue(assetBundleName, out error))
        {
            return null;
        }
        LoadedAssetBundle bundle = GetLoadingAssetBundle(assetBundleName);
        return bundle != null && bundle.isDone ? bundle : null;
    }

    public static void ReferenceAssetBundle(string assetBundleName)
    {
        LoadedAssetBundle bundle = GetLoadingAssetBundle(assetBundleName);
        if (bundle != null)
        {
            bundle.referencedCount++;
        }
    }

    public static void UnloadAssetBundle(string assetBundleName)
    {
        LoadedAssetBundle bundle = GetLoadingAssetBundle(assetBundleName);
        if (bundle == null || --bundle.referencedCount > 0 || s_Common.Contains(assetBundleName))
        {
            return;
        }
        if (bundle.assetBundle != null)
        {
            bundle.assetBundle.Unload(false);
        }
        s_Bundles.Remove(assetBundleName);
    }

    public static AssetBundleLoadOperation LoadAssetAsync(string assetBundleName, string assetName, System.Type type, List<AssetBundleLoadOperation> progressLoaders, bool loadFromCacheOrWebServer)
    {
        if (s_Simulated.Contains(assetBundleName))
        {
            return null;
        }
        LoadAssetBundle(assetBundleName, progressLoaders, loadFromCacheOrWebServer);
        return AddOperation(new AssetBundleLoadAssetOperationFull(assetBundleName, assetName, type));
    }

    public static AssetBundleLoadOperation LoadLevelAsync(string assetBundleName, string levelName, bool isAdditive, List<AssetBundleLoadOperation> progressLoaders, bool loadFromCacheOrWebServer)
    {
        LoadAssetBundle(assetBundleName, progressLoaders, loadFromCacheOrWebServer);
        return AddOperation(new AssetBundleLoadLevelOperation(assetBundleName, levelName, isAdditive));
    }

    private static void LoadAssetBundle(string assetBundleName, List<AssetBundleLoadOperation> progressLoaders, bool loadFromCacheOrWebServer)
    {
        LoadedAssetBundle bundle = GetLoadingAssetBundle(assetBundleName);
        if (bundle != null)
        {
            bundle.referencedCount++;
            return;
        }
        s_Errors.Remove(assetBundleName);
        s_Bundles[assetBundleName] = new LoadedAssetBundle(assetBundleName);

        string source = ResUrl.MappingUrl(assetBundleName);
        string path = ApplicationConfig.cacheRootPath + "/" + assetBundleName;
        AssetBundleDownloadFromWWWOperation operation;
        if (!File.Exists(path) && loadFromCacheOrWebServer)
        {
            operation = new AssetBundleWWWLoader(assetBundleName, ApplicationConfig.cdnResRootUrl + source, true);
        }
        else
        {
            if (!File.Exists(path))
            {
                path = Application.streamingAssetsPath + "/" + source;
            }
            operation = new AssetBundleDownloadFromFileOperation(assetBundleName, path);
        }
        if (progressLoaders != null)
        {
            progressLoaders.Add(operation);
        }
        AddOperation(operation);
    }

    private static AssetBundleLoadOperation AddOperation(AssetBundleLoadOperation operation)
    {
        Initialize();
        s_Operations.Add(operation);
        return operation;
    }

    void Update()
    {
        for (int i = 0; i < s_Operations.Count; )
        {
            AssetBundleLoadOperation operation = s_Operations[i];
            if (operation.Update())
            {
                i++;
                continue;
            }
            s_Operations.RemoveAt(i);
            AssetBundleDownloadFromWWWOperation download = operation as AssetBundleDownloadFromWWWOperation;
            if (download != null && !string.IsNullOrEmpty(download.error))
            {
                s_Errors[download.assetBundleName] = download.error;
                s_Bundles.Remove(download.assetBundleName);
            }
        }
    }
}
