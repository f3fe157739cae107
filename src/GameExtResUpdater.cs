using UnityEngine;

/// <summary>
/// The background updater of the extra resources; Instance is set while its component lives.
/// </summary>
public class GameExtResUpdater : MonoBehaviour
{
    public static GameExtResUpdater Instance;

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
        return false;
    }
}
