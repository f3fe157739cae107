/// <summary>
/// Base of the operations that bring one bundle in: FinishDownload runs once, when the subclass
/// reports the download done.
/// </summary>
public abstract class AssetBundleDownloadFromWWWOperation : AssetBundleLoadOperation
{
    public LoadedAssetBundle assetBundle;
    public string error;
    private bool finished;

    public string assetBundleName { get; private set; }

    protected AssetBundleDownloadFromWWWOperation(string assetBundleName)
    {
        this.assetBundleName = assetBundleName;
    }

    protected abstract bool downloadIsDone { get; }

    protected abstract void FinishDownload();

    public virtual string GetSourceURL()
    {
        return assetBundleName;
    }

    public override bool Update()
    {
        if (!finished && downloadIsDone)
        {
            finished = true;
            FinishDownload();
        }
        return !finished;
    }

    public override bool IsDone()
    {
        return finished;
    }
}
