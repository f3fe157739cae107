// Loads bundles from the local cache, the streaming assets or the CDN, keeps them with reference
// counts, and drives the load operations each frame.
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public static class AssetBundleManager
{
    private class Driver : MonoBehaviour
    {
        void Update()
        {
            AssetBundleManager.Update();
        }
    }

    private const string ManifestAssetBundleName = "StreamingAssets";

    public static bool BundleLoadAssetAsync = true;
    public static AssetBundleManifest AssetBundleManifestObject;

    private static Driver s_Driver;
    private static readonly Dictionary<string, LoadedAssetBundle> s_Bundles = new Dictionary<string, LoadedAssetBundle>();
    private static readonly Dictionary<string, string> s_Errors = new Dictionary<string, string>();
    private static readonly HashSet<string> s_Common = new HashSet<string>();
    private static readonly HashSet<string> s_Simulated = new HashSet<string>();
    private static readonly Dictionary<string, string[]> s_Dependencies = new Dictionary<string, string[]>();
    private static readonly List<AssetBundleLoadOperation> s_Operations = new List<AssetBundleLoadOperation>();

    public static AssetBundleLoadOperation Initialize()
    {
        LoadAssetBundle(ManifestAssetBundleName, null, false, true);
        return AddOperation(new AssetBundleLoadManifestOperation(ManifestAssetBundleName, "AssetBundleManifest", typeof(AssetBundleManifest)));
    }

    private static void Drive()
    {
        if (s_Driver == null)
        {
            GameObject go = new GameObject("AssetBundleManager");
            Object.DontDestroyOnLoad(go);
            s_Driver = go.AddComponent<Driver>();
        }
    }

    public static void SetCommonAssetBundle(string assetBundleName)
    {
        s_Common.Add(assetBundleName);
    }

    public static void CreateSimulateAssetBundle(string assetBundleName)
    {
        s_Simulated.Add(assetBundleName);
        s_Bundles[assetBundleName] = new LoadedAssetBundle(assetBundleName) { isDone = true };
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
        if (!IsLoaded(assetBundleName, out error))
        {
            return null;
        }
        string[] dependencies;
        if (s_Dependencies.TryGetValue(assetBundleName, out dependencies))
        {
            foreach (string dependency in dependencies)
            {
                if (!IsLoaded(dependency, out error))
                {
                    return null;
                }
            }
        }
        return GetLoadingAssetBundle(assetBundleName);
    }

    private static bool IsLoaded(string assetBundleName, out string error)
    {
        if (s_Errors.TryGetValue(assetBundleName, out error))
        {
            return false;
        }
        LoadedAssetBundle bundle = GetLoadingAssetBundle(assetBundleName);
        return bundle != null && bundle.isDone;
    }

    public static void ReferenceAssetBundle(string assetBundleName)
    {
        LoadedAssetBundle bundle = GetLoadingAssetBundle(assetBundleName);
        if (bundle != null)
        {
            bundle.referencedCount++;
        }
    }

    public static bool IsKept(AssetBundle assetBundle)
    {
        foreach (LoadedAssetBundle bundle in s_Bundles.Values)
        {
            if (bundle.assetBundle == assetBundle)
            {
                return bundle.referencedCount > 0 || s_Common.Contains(bundle.name);
            }
        }
        return false;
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
        string[] dependencies;
        if (s_Dependencies.TryGetValue(assetBundleName, out dependencies))
        {
            s_Dependencies.Remove(assetBundleName);
            foreach (string dependency in dependencies)
            {
                UnloadAssetBundle(dependency);
            }
        }
    }

    public static AssetBundleLoadOperation LoadAssetAsync(string assetBundleName, string assetName, System.Type type, List<AssetBundleLoadOperation> progressLoaders, bool loadFromCacheOrWebServer)
    {
        if (s_Simulated.Contains(assetBundleName))
        {
            return null;
        }
        LoadAssetBundle(assetBundleName, progressLoaders, loadFromCacheOrWebServer, false);
        return AddOperation(new AssetBundleLoadAssetOperationFull(assetBundleName, assetName, type));
    }

    public static AssetBundleLoadOperation LoadLevelAsync(string assetBundleName, string levelName, bool isAdditive, List<AssetBundleLoadOperation> progressLoaders, bool loadFromCacheOrWebServer)
    {
        LoadAssetBundle(assetBundleName, progressLoaders, loadFromCacheOrWebServer, false);
        return AddOperation(new AssetBundleLoadLevelOperation(assetBundleName, levelName, isAdditive));
    }

    private static void LoadAssetBundle(string assetBundleName, List<AssetBundleLoadOperation> progressLoaders, bool loadFromCacheOrWebServer, bool withoutDependencies)
    {
        if (!withoutDependencies && AssetBundleManifestObject != null && !s_Dependencies.ContainsKey(assetBundleName))
        {
            string[] dependencies = AssetBundleManifestObject.GetAllDependencies(assetBundleName);
            s_Dependencies[assetBundleName] = dependencies;
            foreach (string dependency in dependencies)
            {
                LoadAssetBundle(dependency, progressLoaders, loadFromCacheOrWebServer, true);
                ReferenceAssetBundle(dependency);
            }
        }
        LoadedAssetBundle bundle = GetLoadingAssetBundle(assetBundleName);
        if (bundle != null)
        {
            if (!bundle.isDone || bundle.assetBundle != null)
            {
                return;
            }
            bundle.isDone = false;
        }
        else
        {
            s_Bundles[assetBundleName] = new LoadedAssetBundle(assetBundleName);
        }
        s_Errors.Remove(assetBundleName);

        string source = ResUrl.MappingUrl(assetBundleName);
        string path = ApplicationConfig.cacheRootPath + "/" + assetBundleName;
        bool cached = File.Exists(path);
        AssetBundleDownloadFromWWWOperation operation;
        if (!cached && loadFromCacheOrWebServer)
        {
            operation = new AssetBundleWWWLoader(assetBundleName, ApplicationConfig.cdnResRootUrl + source, true);
        }
        else
        {
            if (!cached)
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
        Drive();
        if (Step(operation))
        {
            s_Operations.Add(operation);
        }
        return operation;
    }

    private static bool Step(AssetBundleLoadOperation operation)
    {
        if (operation.Update())
        {
            return true;
        }
        AssetBundleDownloadFromWWWOperation download = operation as AssetBundleDownloadFromWWWOperation;
        if (download != null && !string.IsNullOrEmpty(download.error))
        {
            s_Errors[download.assetBundleName] = download.error;
            s_Bundles.Remove(download.assetBundleName);
        }
        return false;
    }

    private static void Update()
    {
        for (int i = 0; i < s_Operations.Count; )
        {
            if (Step(s_Operations[i]))
            {
                i++;
            }
            else
            {
                s_Operations.RemoveAt(i);
            }
        }
    }
}
