// Loading of a scene bundle: done once the bundle is loaded or has failed (scenes are engine
// content the stand-in engine does not hold).
public class AssetBundleLoadLevelOperation : AssetBundleLoadOperation
{
    private readonly string m_AssetBundleName;
    private bool m_Done;

    public AssetBundleLoadLevelOperation(string assetBundleName)
    {
        m_AssetBundleName = assetBundleName;
    }

    public override bool Update()
    {
        string error;
        m_Done = disposed || AssetBundleManager.GetLoadedAssetBundle(m_AssetBundleName, out error) != null || error != null;
        return !m_Done;
    }

    public override bool IsDone()
    {
        return m_Done;
    }
}
