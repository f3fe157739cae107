/*
 * Tracks one load request: its parameters, callbacks, dependency URLs and the
 * AssetBundleLoadOperation objects loading them, and reports whether the whole group is done and
 * how far along it is. Reset rebuilds every collection and clears every callback so an instance
 * can be reused; a new instance starts with null lists, so IsDone and Progress only see real data
 * after Reset and filling. UnloadAssetBundles walks subLoaders and urls together by index, so both
 * lists are expected to be filled in the same order.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;


/// <summary>
/// 自定义Loader操作
/// </summary>
public class LoadTaskItem
{
	/// <summary>
	/// Shared counter behind GetID; Lua can also read and overwrite it through the wrapper.
	/// </summary>
	public static int ID = 0;

	public LoaderManager.OnLoadComplete OnAssetBundleLoadComplete;         //  一个异步加载组加载完成
    public LoaderManager.OnLoadItemComplete OnAssetBundleLoadItemComplete; // 一个AssetBundle 引用加载完成
    public LoaderManager.OnLoadProgress OnAssetLoadProgress;               // 加载进度更新

    public List<string> urls; // 多个依赖资源
    public string sceneName; 
    public string assetName;
    public System.Type assetType;
    public object args;

    // for scene manager
    public bool additive;

    // for download
    public bool loadFromCacheOrWebServer;
	
	public int prority;

	public int loadID;

	// 这是当前这个item持有的所有依赖资源加载引用
	public List<AssetBundleLoadOperation> subLoaders;

	public Dictionary<string, List<AssetBundleLoadOperation>> progressLoaders; // 每一个加载进度
	
	// 该加载任务是否已经结束了
	public bool isFinished = false;
	
	public static int GetID()
	{
		// Post-increment: on a fresh counter the first call returns 0 and leaves ID at 1.
		return ID++;
	}

	public bool IsDone()
	{
		// A task with no loaders counts as not done, so an empty or never-reset item never reports
		// completion.
		if(subLoaders == null || subLoaders.Count == 0)
		{
			return false;
		}

        for(int i = 0; i < subLoaders.Count; i++)
        {
            var item = subLoaders[i];
            if(item == null)
            {
                Debug.LogError("[LoaderManager].CheckFinishAssetBundle 这种情况不应该有 item = null!!!");
                continue;
            }
            if(!item.IsDone())
                return false;
        }

        // Reached when every non-null loader is done; a list holding only nulls also ends here and
        // returns true.
        return true;
	}
	
	public void Reset()
	{
		if(subLoaders == null)
		{
			SimpleLog.Debug("LoadTaskItem.subLoaders == null");
		}
		// New objects rather than Clear(), so a list handed out earlier is not emptied; prority
		// and loadID keep their values.
		subLoaders = new List<AssetBundleLoadOperation>();
		urls = new List<string>();
		progressLoaders = new Dictionary<string, List<AssetBundleLoadOperation>>();
		OnAssetBundleLoadComplete = null;
		OnAssetBundleLoadItemComplete = null;
		OnAssetLoadProgress = null;
		sceneName = assetName = null;
		assetType = null;
		args = null;
		additive = loadFromCacheOrWebServer = false;
		isFinished = false;
	}

	public float Progress()
	{
		if (subLoaders == null)
		{
			return 0.0f;
		}
		// Divides by urls.Count, not subLoaders.Count: with 4 urls and 2 loaders each at 1.0 the
		// result is 2 / 4 = 0.5.
		var subCount = urls.Count;
		if (subCount == 0)
			return 0.0f;
		
		float p = 0.0f;
		for (var i = 0; i < subLoaders.Count; i++)
		{
			var sub = subLoaders[i];
			if (sub != null)
			{
				p += sub.Progress();
			}
		}
		return p / subCount;
	}

	public void Dispose()
	{
		if (subLoaders == null || subLoaders.Count == 0)
			return;
	}

	// 卸载所有依赖资源
	public void UnloadAssetBundles()
	{
		if(subLoaders == null || subLoaders.Count == 0)
		{
			return;
		}

        for(int i = 0; i < subLoaders.Count; i++)
        {
            var item = subLoaders[i];
            if(item == null)
            {
                continue;
            }

            var bundle = item;
            if (null == bundle) continue;
            
            //如果bundle为null ,那么加载没有完成
            if (null == bundle.GetAssetBundle())
            {
                LogUtils.LogErrorFormat(LogDefine.LOG_TAG, "有资源加载未完成，无法卸载");
                continue;
            }
            // Bundles that AssetBundleManager reports as kept are skipped and stay loaded.
            if (AssetBundleManager.IsKept(bundle.GetAssetBundle()))
            {
                continue;
            }
            
            // urls[i] is paired with subLoaders[i], so urls needs at least as many entries as
            // subLoaders.
            var text = string.Format("UnloadAssetBundles = {0}  bundle.GetAssetBundle() = {1}", urls[i],
                bundle.GetAssetBundle().name);
            var timer = System.Diagnostics.Stopwatch.StartNew();
            // Unload(false) releases the bundle but leaves assets already loaded from it alive.
            bundle.GetAssetBundle().Unload(false);
            
            var elapsedMS = (float) timer.Elapsed.TotalMilliseconds;
            text += string.Format("  WaitFinish.UnloadAssetBundles = {0:f0}ms", elapsedMS);
            Debug.LogWarning(text);
			bundle = null;
		}
	}
}
