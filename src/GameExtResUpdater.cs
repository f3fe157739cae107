// Downloads the extra resources in the background while the game runs; Instance is set while its
// component lives.
using System.Collections.Generic;
using UnityEngine;

public class GameExtResUpdater : MonoBehaviour
{
    public static GameExtResUpdater Instance;
    private readonly HashSet<string> m_Downloading = new HashSet<string>();

    void Awake()
    {
        Instance = this;
    }

    void OnDestroy()
    {
        if (Instance == this)
        {
            Instance = null;
        }
    }

    public bool IsDownloading(string assetBundleName)
    {
        return m_Downloading.Contains(assetBundleName);
    }
}
