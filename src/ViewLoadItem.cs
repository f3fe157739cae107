/*
 * Holds a bundle URL, a GameObject callback, a Type and a GameObject ui. Dispose unloads _url and
 * destroys ui only when ui is set, then nulls all four.
 */
using System;
using UnityEngine;

public class ViewLoadItem : IDisposable {
    
    public Action<GameObject> _callBack;
    public string _url;
    public Type uiController;
    public GameObject ui;
    public bool loadFromCacheOrWebServer;

	public void Dispose () {
        if (ui != null)
        {
            AssetBundleManager.UnloadAssetBundle(_url);
            GameUtility.Destroy(ui);
        }
        _callBack = null;
        _url = null;
        uiController = null;
        ui = null;
    }
}
