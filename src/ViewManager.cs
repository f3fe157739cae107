/*
 * Loads UI view prefabs from asset bundles one at a time. Requests queue in loadItemList, and
 * LoadNextViewItem moves the head into currentItem and starts its load. DownLoadComplete
 * instantiates the prefab, hands it to the caller and starts the next request. _isLoading guards
 * the single slot, so a new request starts a load only when nothing is in flight.
 */
using System.Collections.Generic;
using UnityEngine;

public class ViewManager : Singleton<ViewManager>
{
    bool _isLoading;
    protected List<ViewLoadItem> loadItemList = new List<ViewLoadItem>();

    #region LoadView

    public ViewLoadItem Load(string url, System.Action<GameObject> callBack, bool loadFromCacheOrWebServer = false)
    {
        // A URL that is already loading or queued is not loaded again; its item takes the new
        // callback, which replaces the earlier caller's.
        var item = GetLoadingItem(url);
        if (item != null)
        {
            item._callBack = callBack;
            return item;
        }

        item = new ViewLoadItem();
        item.loadFromCacheOrWebServer = loadFromCacheOrWebServer;
        item._callBack = callBack;
        item._url = url;
        var ab = AssetBundleManager.GetLoadedAssetBundle(url);
        // An already-loaded bundle completes synchronously and returns null, so the caller has no
        // item to track.
        if (ab != null && ab.isDone)
        {
            DownLoadComplete(ab, item);
            return null;
        }
        else
        {
            loadItemList.Add(item);
            if (!_isLoading)
            {
                LoadNextViewItem();
            }
        }

        return item;
    }

    ViewLoadItem currentItem;
    public ViewLoadItem GetLoadingItem(string url)
    {
        var ret = currentItem != null && currentItem._url == url;
        if (!ret)
        {
            for (int i = 0; i < loadItemList.Count; i++)
            {
                if (loadItemList[i] != null && loadItemList[i]._url == url)
                {
                    return loadItemList[i];
                }
            }
            return null;
        }
        return currentItem;
    }

    private void LoadNextViewItem()
    {
        if (_isLoading)
        {
            return;
        }
        if (loadItemList.Count > 0)
        {
            _isLoading = true;
            ViewLoadItem viewItem = loadItemList[0];
            loadItemList.RemoveAt(0);
            currentItem = viewItem;
            // The item itself travels as user data, so DownLoadComplete can tell which request
            // finished.
            var task = LoaderManager.Instance.Load(currentItem._url, DownLoadComplete, viewItem, 99);
            task.loadFromCacheOrWebServer = currentItem.loadFromCacheOrWebServer;
        }
        else
        {
            currentItem = null;
        }
    }
    #endregion

    #region DownLoadComplete

    void DownLoadComplete(LoadedAssetBundle ab, object userData)
    {
        UIWaitLoading.Close();
        ViewLoadItem viewItem = userData as ViewLoadItem;
        // Only the in-flight item frees the slot; a synchronous completion from Load leaves a
        // running load undisturbed.
        if (viewItem == currentItem)
        {
            _isLoading = false;
        }
        if (viewItem._callBack != null)
        {
            if (ab != null)
            {
                viewItem.ui = GameObject.Instantiate(ab.GetAsset<GameObject>());
                if (viewItem.uiController != null)
                {
                    viewItem.ui.name = viewItem.uiController.Name;
                    // When a controller type is set, the instance is named after it and gets that
                    // component.
                    viewItem.ui.AddComponent(viewItem.uiController);
                }
                // The bundle is referenced once for each instantiated view.
                AssetBundleManager.ReferenceAssetBundle(viewItem._url);
                viewItem._callBack(viewItem.ui);
            }
            else
            {
                viewItem._callBack(null);
            }
            viewItem._callBack = null;
            LoadNextViewItem();
        }
        else
        {
            // A cleared callback, as after Destroy, skips instantiation but still advances the
            // queue.
            LoadNextViewItem();
        }
    }

    #endregion
    /// <summary>
    /// Cancels all callbacks and empties the queue but leaves _isLoading set. A load already in
    /// flight still completes and then finds an empty queue.
    /// </summary>
    public void Destroy()
    {
        if (currentItem != null)
        {
            currentItem._callBack = null;
        }

        foreach (ViewLoadItem item in loadItemList)
        {
            item._callBack = null;
        }
        loadItemList.Clear();
    }
}
