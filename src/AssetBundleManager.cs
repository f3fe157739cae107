/*
 * Loads asset bundles and keeps them by name with reference counts. A load first records and loads
 * the bundle's dependencies from the manifest. It then picks a source (cache folder, streaming
 * assets or CDN) and queues a download operation. Each frame a hidden Driver object steps every
 * queued operation and drops finished ones, replacing a failed bundle's entry with its error.
 * Dependencies are looked up only while AssetBundleManifestObject is set, so a bundle loaded
 * before that gets no dependency list.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// Loads bundles from the local cache, the streaming assets or the CDN, keeps them with reference
/// counts, and drives the load operations each frame.
/// </summary>
public static class AssetBundleManager
{
    /// <summary>
    /// A MonoBehaviour only so that Unity calls the static Update once per frame.
    /// </summary>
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

    private static Driver _driver;
    private static readonly Dictionary<string, LoadedAssetBundle> _bundles = new Dictionary<string, LoadedAssetBundle>();
    private static readonly Dictionary<string, string> _errors = new Dictionary<string, string>();
    private static readonly HashSet<string> _common = new HashSet<string>();
    /// <summary>
    /// Simulated bundles are entered as done with no AssetBundle, and LoadAssetAsync returns null
    /// for them.
    /// </summary>
    private static readonly HashSet<string> _simulated = new HashSet<string>();
    /// <summary>
    /// Maps a bundle to the dependency list read from the manifest when it was first loaded;
    /// present only for bundles loaded with dependency lookup.
    /// </summary>
    private static readonly Dictionary<string, string[]> _dependencies = new Dictionary<string, string[]>();
    private static readonly List<AssetBundleLoadOperation> _operations = new List<AssetBundleLoadOperation>();

    public static AssetBundleLoadOperation Initialize()
    {
        // The manifest bundle is loaded without dependency lookup, with no progress list, and from
        // the cache or streaming assets only, never the CDN.
        LoadAssetBundle(ManifestAssetBundleName, null, false, true);
        return AddOperation(new AssetBundleLoadManifestOperation(ManifestAssetBundleName, "AssetBundleManifest", typeof(AssetBundleManifest)));
    }

    private static void Drive()
    {
        if (_driver == null)
        {
            GameObject go = new GameObject("AssetBundleManager");
            Object.DontDestroyOnLoad(go);
            _driver = go.AddComponent<Driver>();
        }
    }

    public static void SetCommonAssetBundle(string assetBundleName)
    {
        _common.Add(assetBundleName);
    }

    public static void CreateSimulateAssetBundle(string assetBundleName)
    {
        _simulated.Add(assetBundleName);
        _bundles[assetBundleName] = new LoadedAssetBundle(assetBundleName) { isDone = true };
    }

    public static LoadedAssetBundle GetLoadingAssetBundle(string assetBundleName)
    {
        LoadedAssetBundle bundle;
        _bundles.TryGetValue(assetBundleName, out bundle);
        return bundle;
    }

    public static LoadedAssetBundle GetLoadedAssetBundle(string assetBundleName)
    {
        string error;
        return GetLoadedAssetBundle(assetBundleName, out error);
    }

    /// <summary>
    /// error is filled only from _errors: the bundle's own error, or else the first failed
    /// dependency's. A bundle or dependency still loading gives null with a null error.
    /// </summary>
    public static LoadedAssetBundle GetLoadedAssetBundle(string assetBundleName, out string error)
    {
        if (!IsLoaded(assetBundleName, out error))
        {
            return null;
        }
        string[] dependencies;
        if (_dependencies.TryGetValue(assetBundleName, out dependencies))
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
        if (_errors.TryGetValue(assetBundleName, out error))
        {
            return false;
        }
        LoadedAssetBundle bundle = GetLoadingAssetBundle(assetBundleName);
        return bundle != null && bundle.isDone;
    }

    /// <summary>
    /// Does nothing for a name not in _bundles, so a dependency whose download already failed and
    /// was removed gets no count.
    /// </summary>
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
        foreach (LoadedAssetBundle bundle in _bundles.Values)
        {
            if (bundle.assetBundle == assetBundle)
            {
                return bundle.referencedCount > 0 || _common.Contains(bundle.name);
            }
        }
        return false;
    }

    public static void UnloadAssetBundle(string assetBundleName)
    {
        LoadedAssetBundle bundle = GetLoadingAssetBundle(assetBundleName);
        // The count is decremented even for a common bundle, which still stays loaded. Example: a
        // count of 2 becomes 1 and returns; the next call makes it 0 and unloads a non-common
        // bundle.
        if (bundle == null || --bundle.referencedCount > 0 || _common.Contains(assetBundleName))
        {
            return;
        }
        if (bundle.assetBundle != null)
        {
            bundle.assetBundle.Unload(false);
        }
        _bundles.Remove(assetBundleName);
        string[] dependencies;
        if (_dependencies.TryGetValue(assetBundleName, out dependencies))
        {
            _dependencies.Remove(assetBundleName);
            foreach (string dependency in dependencies)
            {
                // Each dependency was referenced once when this bundle first recorded its list, so
                // this gives back that one count, recursing into any list the dependency recorded
                // itself.
                UnloadAssetBundle(dependency);
            }
        }
    }

    public static AssetBundleLoadOperation LoadAssetAsync(string assetBundleName, string assetName, System.Type type, List<AssetBundleLoadOperation> progressLoaders, bool loadFromCacheOrWebServer)
    {
        if (_simulated.Contains(assetBundleName))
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
        // Dependencies are recorded and referenced only the first time a bundle is loaded while
        // the manifest is set; a repeat load adds no counts.
        if (!withoutDependencies && AssetBundleManifestObject != null && !_dependencies.ContainsKey(assetBundleName))
        {
            string[] dependencies = AssetBundleManifestObject.GetAllDependencies(assetBundleName);
            _dependencies[assetBundleName] = dependencies;
            foreach (string dependency in dependencies)
            {
                // GetAllDependencies already gives the whole chain, so each dependency is loaded
                // without looking up its own.
                LoadAssetBundle(dependency, progressLoaders, loadFromCacheOrWebServer, true);
                ReferenceAssetBundle(dependency);
            }
        }
        LoadedAssetBundle bundle = GetLoadingAssetBundle(assetBundleName);
        if (bundle != null)
        {
            // A bundle still loading, or done with an AssetBundle, is left as is; one marked done
            // without an AssetBundle is loaded again.
            if (!bundle.isDone || bundle.assetBundle != null)
            {
                return;
            }
            bundle.isDone = false;
        }
        else
        {
            _bundles[assetBundleName] = new LoadedAssetBundle(assetBundleName);
        }
        _errors.Remove(assetBundleName);

        string source = ResUrl.MappingUrl(assetBundleName);
        string path = ApplicationConfig.cacheRootPath + "/" + assetBundleName;
        // The cache file is looked up by the bundle name, while the CDN and streaming paths use
        // the name mapped by ResUrl.
        bool cached = File.Exists(path);
        AssetBundleDownloadFromWWWOperation operation;
        // Example: if the file is not cached and loadFromCacheOrWebServer is true, it downloads
        // cdnResRootUrl + mapped name. If not cached and the flag is false, it reads
        // streamingAssetsPath + "/" + mapped name. A cached file is always read from the cache.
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
        // The operation is stepped once straight away and queued only if it still needs frames;
        // one finished on that first step is returned but never queued.
        if (Step(operation))
        {
            _operations.Add(operation);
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
        // A failed download swaps its bundle entry for an error entry, so IsLoaded reports the
        // error and the next LoadAssetBundle starts afresh.
        if (download != null && !string.IsNullOrEmpty(download.error))
        {
            _errors[download.assetBundleName] = download.error;
            _bundles.Remove(download.assetBundleName);
        }
        return false;
    }

    private static void Update()
    {
        for (int i = 0; i < _operations.Count; )
        {
            if (Step(_operations[i]))
            {
                i++;
            }
            else
            {
                // Not advancing i after RemoveAt keeps the next operation from being skipped.
                _operations.RemoveAt(i);
            }
        }
    }
}
