using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The client's configuration: cache folders, channel, versions, design resolution, CDN root and
/// the list of resources held in the local cache.
/// </summary>
public static class ApplicationConfig
{
    public static string FNChannel = "default";
    public static VersionCode appVersion = new VersionCode();
    public static VersionCode resVersion = new VersionCode();
    public static int ResolutionW = 1280;
    public static int ResolutionH = 720;
    public static string cdnResRootUrl = "";
    public static readonly Dictionary<string, ResItem> localItems = new Dictionary<string, ResItem>();

    public static string cacheRootPath
    {
        get { return Application.persistentDataPath + "/cache"; }
    }

    public static string cacheVersionPath
    {
        get { return Application.persistentDataPath + "/version"; }
    }

    public static void AddLocalItem(ResItem item)
    {
        localItems[item.path] = item;
    }
}
