using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Loading of a scene bundle: once the bundle is loaded the level is loaded from it; done when the
/// level is loaded or the bundle has failed.
/// </summary>
public class AssetBundleLoadLevelOperation : AssetBundleLoadOperation
{
    private readonly string m_AssetBundleName;
    private readonly string m_LevelName;
    private readonly bool m_IsAdditive;
    private AsyncOperation m_Request;
    private bool m_Failed;

    public AssetBundleLoadLevelOperation(string assetBundleName, string levelName, bool isAdditive)
    {
        m_AssetBundleName = assetBundleName;
        m_LevelName = levelName;
        m_IsAdditive = isAdditive;
    }

    public override bool Update()
    {
        string error;
        if (AssetBundleManager.GetLoadedAssetBundle(m_AssetBundleName, out error) != null && !disposed)
        {
            m_Request = SceneManager.LoadSceneAsync(m_LevelName, m_IsAdditive ? LoadSceneMode.Additive : LoadSceneMode.Single);
        }
        m_Failed = disposed || error != null;
        return m_Request == null && !m_Failed;
    }

    public override bool IsDone()
    {
        return m_Failed || (m_Request != null && m_Request.isDone);
    }

    public override AssetBundle GetAssetBundle()
    {
        LoadedAssetBundle bundle = AssetBundleManager.GetLoadedAssetBundle(m_AssetBundleName);
        return bundle != null ? bundle.assetBundle : null;
    }
}
