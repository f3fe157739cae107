using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Runtime.CompilerServices;
using Object = UnityEngine.Object;

public class LoaderManager : SingletonMonoBehaviour<LoaderManager>
{
    public delegate void OnLoadComplete(LoadedAssetBundle ab, object args);
    public delegate void OnLoadProgress(float progress);
    public delegate void OnLoadItemComplete(LoadedAssetBundle ab, object args);

    uint mMaxLoaderCount = 5;

    uint mCurrentLoaderCount = 0;

    List<LoadTaskItem> mLoadTasks;
    List<LoadTaskItem> mProgressLoadTasks;


    public static bool OutputUIBaseResUrls;

    protected override void Awake()
    {
        base.Awake();

        mLoadTasks = new List<LoadTaskItem>();
        mProgressLoadTasks = new List<LoadTaskItem>();

    }

    public IEnumerator Initialize()
    {
        var request = AssetBundleManager.Initialize();
        if (request != null)
            yield return StartCoroutine(request);
    }

    public GameObject LoadAssetAtPath(string assetPath)
    {
#if UNITY_EDITOR
        var bundle = UnityEditor.AssetDatabase.LoadAssetAtPath<Object>(assetPath);
        if (bundle != null)
        {
            return GameObject.Instantiate(bundle) as GameObject;
        }
#endif
        return null;
    }

    public void UnloadScene(string sceneName)
    {
        UnityEngine.SceneManagement.SceneManager.UnloadSceneAsync(sceneName);
    }

    public LoadTaskItem Load(string assetBundleName, OnLoadComplete onAssetBundleLoadComplete, object args = null, int prority = 0)
    {
        return Load(assetBundleName, null, null, onAssetBundleLoadComplete, args, prority);
    }

    public LoadTaskItem Load(string assetBundleName, string assetName, System.Type assetType, OnLoadComplete onAssetBundleLoadComplete, object args = null, int prority = 0)
    {
        LoadTaskItem loadTask = PoolManager<LoadTaskItem>.Get();

        loadTask.Reset();

        loadTask.urls.Add(assetBundleName);
        loadTask.assetName = assetName;
        loadTask.assetType = assetType;

        loadTask.args = args;
        loadTask.prority = prority;
        loadTask.loadID = LoadTaskItem.GetID();
        loadTask.OnAssetBundleLoadComplete = onAssetBundleLoadComplete;

        mLoadTasks.Add(loadTask);
        mLoadTasks.Sort(CompareAssetLoadQueue);

        return loadTask;
    }

    public LoadTaskItem Load(List<string> assetbundles, OnLoadComplete onAssetBundleLoadComplete, OnLoadItemComplete onAssetBundleLoadItemComplete, object args, int prority = 0)
    {
        LoadTaskItem loadTask = PoolManager<LoadTaskItem>.Get();

        loadTask.Reset();

        loadTask.urls.AddRange(assetbundles);

        loadTask.OnAssetBundleLoadComplete = onAssetBundleLoadComplete;
        loadTask.OnAssetBundleLoadItemComplete = onAssetBundleLoadItemComplete;

        loadTask.args = args;
        loadTask.prority = prority;
        loadTask.loadID = LoadTaskItem.GetID();

        mLoadTasks.Add(loadTask);
        mLoadTasks.Sort(CompareAssetLoadQueue);

        return loadTask;
    }


    protected int CompareAssetLoadQueue(LoadTaskItem item1, LoadTaskItem item2)
    {
        //比较优先级
        if (item1.prority > item2.prority)
            return 1;
        else if (item1.prority < item2.prority)
            return -1;
        //比较标识
        else
        {
            if (item1.loadID > item2.loadID)
                return 1;
            else if (item1.loadID < item2.loadID)
                return -1;
            else
                return 0;
        }
    }

    void Update()
    {
        //启动资源加载
        for (int i = 0; i < mLoadTasks.Count; ++i)
        {
            if (!HasFreeLoader())
                break;
            LoadTaskItem task = mLoadTasks[i];
            mLoadTasks.RemoveAt(i);
            i--;

            if (task.isFinished)
                continue;

            if (task.OnAssetLoadProgress != null)
            {
                mProgressLoadTasks.Add(task);
            }

            StartCoroutine(BeginLoad(task));
        }

		for(int i = 0; i < mProgressLoadTasks.Count; ++i)
		{
			LoadTaskItem task = mProgressLoadTasks[i];

			if(task.OnAssetLoadProgress != null)
			{
				task.OnAssetLoadProgress(task.Progress());
			}
		}

    }
    protected bool HasFreeLoader()
    {
        return mCurrentLoaderCount < mMaxLoaderCount;
    }


    protected IEnumerator BeginLoad(LoadTaskItem assetLoader)
    {
        bool isLoadUrl = assetLoader.loadFromCacheOrWebServer;
        mCurrentLoaderCount++;

        try
        {
            AssetBundleLoadOperation request = null;
            string assetName = "";
            //加载单个或多个AssetBundle
            for (int i = 0; i < assetLoader.urls.Count; ++i)
            {
                string url = assetLoader.urls[i];

                assetLoader.progressLoaders[url] = new List<AssetBundleLoadOperation>();

                if (!string.IsNullOrEmpty(assetLoader.assetName))
                {
                    request = AssetBundleManager.LoadAssetAsync(url, assetLoader.assetName, assetLoader.assetType, assetLoader.progressLoaders[url], isLoadUrl);
                }
                else if (url == assetLoader.sceneName)
                {
                    string[] paths = url.Split('/');
                    assetName = paths[paths.Length - 1].Replace(ResUrl.Endfix, "");
                    request = AssetBundleManager.LoadLevelAsync(url, assetName, assetLoader.additive, assetLoader.progressLoaders[url], isLoadUrl);
                }
                else
                {
                    string[] paths = url.Split('/');
                    assetName = paths[paths.Length - 1].Replace(ResUrl.Endfix, "");
                    request = AssetBundleManager.LoadAssetAsync(url, assetName, typeof(UnityEngine.Object), assetLoader.progressLoaders[url], isLoadUrl);
                }

                if (request == null)
                {
                    try
                    {
                        //通知加载完了1个Item，并非加载了一个asset
                        if (assetLoader.OnAssetBundleLoadItemComplete != null)
                            assetLoader.OnAssetBundleLoadItemComplete(AssetBundleManager.GetLoadedAssetBundle(url), assetLoader.args);
                    }
                    catch (System.Exception e)
                    {
                        GLogger.Exception(e);
                    }
                    continue;
                }
                else
                {
                    assetLoader.subLoaders.Add(request);
                    yield return request;
                }
                try
                {
                    //通知加载完了1个Item
                    if (assetLoader.OnAssetBundleLoadItemComplete != null)
                        assetLoader.OnAssetBundleLoadItemComplete(AssetBundleManager.GetLoadedAssetBundle(url), assetLoader.args);
                }
                catch (System.Exception e)
                {
                    GLogger.Exception(e);
                }
            }
            yield return null;
            try
            {
                //通知加载队列完了
                if (assetLoader.OnAssetBundleLoadComplete != null)
                {
                    if (!string.IsNullOrEmpty(assetLoader.sceneName))
                        assetLoader.OnAssetBundleLoadComplete(assetLoader.subLoaders.Count > 0 ? AssetBundleManager.GetLoadingAssetBundle(assetLoader.urls[0]) : null, assetLoader.args);
                    else
                        assetLoader.OnAssetBundleLoadComplete(assetLoader.subLoaders.Count > 0 ? AssetBundleManager.GetLoadedAssetBundle(assetLoader.urls[0]) : null, assetLoader.args);
                }
            }
            catch (System.Exception e)
            {
                GLogger.Exception(e);
            }
            if (mProgressLoadTasks.Contains(assetLoader))
            {
                mProgressLoadTasks.Remove(assetLoader);
            }
            yield return null;
            //请空加载器
            assetLoader.UnloadAssetBundles();
            //回收加载器
            PoolManager<LoadTaskItem>.Release(assetLoader);
        }
        finally
        {
            mCurrentLoaderCount--;
        }
        yield return true;
    }

    public void Destroy()
    {
        //清理当前的加载器
        foreach (var assetLoader in mLoadTasks)
            assetLoader.UnloadAssetBundles();
    }
}
