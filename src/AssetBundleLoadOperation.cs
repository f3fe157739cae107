/*
 * Asset bundle load operations that a Unity coroutine can yield on: the base class's MoveNext
 * stays true until IsDone, so the waiting coroutine resumes only after the operation finishes. The
 * two download operations, from a local file and through WWW, start their work on the first Update
 * that finds a free slot under a static cap. Until then they return true, asking to be polled
 * again. Their FinishDownload hands the finished bundle to the manager's loading entry for the
 * bundle name. The asset operation polls the manager until the bundle is loaded, then starts an
 * asynchronous asset request; the manifest operation builds on it to store the manifest.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// In the subclasses shown, Update returns true while it still needs to be called again and false
/// once it has nothing more to do; IsDone decides when a yielding coroutine resumes.
/// </summary>
public abstract class AssetBundleLoadOperation : IEnumerator {
	abstract public bool Update();

	abstract public bool IsDone();

	protected bool disposed = false;

	/// <summary>
	/// The enumerator produces no values; only MoveNext drives the waiting.
	/// </summary>
	public object Current {
		get {
			return null;
		}
	}

	/// <summary>
	/// Unity calls MoveNext every frame on a yielded enumerator, so returning true here keeps the
	/// caller suspended until IsDone becomes true.
	/// </summary>
	public bool MoveNext() {
		return !IsDone();
	}

	public void Reset() {
	}

	/// <summary>
	/// The default progress is binary; subclasses that hold a Unity request report finer values.
	/// </summary>
	public virtual float Progress() {
		return IsDone() ? 1f : 0;
	}

	/// <summary>
	/// Dispose only raises the flag, and the downloaders check it in Update so that work which has
	/// not yet begun is never started.
	/// </summary>
	public virtual void Dispose()
	{
		disposed = true;
	}

    public virtual bool CaculateProgress()
    {
        return true;
    }

    public virtual AssetBundle GetAssetBundle()
    {
        return null;
    }
}

public class AssetBundleDownloadFromFileOperation : AssetBundleDownloadFromWWWOperation {
    /// <summary>
    /// Shared by every file operation: at most this many asynchronous file loads may be in flight
    /// at once.
    /// </summary>
    public static int limitLoadFileCount = 6;

    /// <summary>
    /// Raised when LoadFromFileAsync starts and lowered after its request completes; the
    /// synchronous LoadFromFile path never changes it.
    /// </summary>
    public static int currentLoadCount = 0;

    private AssetBundleCreateRequest assetBundleRequestFile;

    private bool isLoadComplete = false;

    private string m_Url;

    private bool mIsDownLoadBegin = false;

    public AssetBundleDownloadFromFileOperation(string assetBundleName, string url) :base(assetBundleName)
    {
        this.m_Url = url;
    }

    /// <summary>
    /// Runs as a coroutine, and the caller's StartCoroutine advances it to the yield, so the
    /// request field is already set before Update returns; isLoadComplete turns true only after
    /// Unity finishes the request.
    /// </summary>
    protected IEnumerator LoadFromFileAsync()
    {
        currentLoadCount++;
        isLoadComplete = false;
        assetBundleRequestFile = AssetBundle.LoadFromFileAsync(m_Url);
        yield return assetBundleRequestFile;
        isLoadComplete = true;
        --currentLoadCount;
    }

    /// <summary>
    /// isLoadComplete is set first, so downloadIsDone is true immediately afterward; on failure
    /// only error is set and the loading entry is left untouched.
    /// </summary>
    protected void LoadFromFile()
    {
        isLoadComplete = true;

        var assetBundle = AssetBundle.LoadFromFile(m_Url);
        if (assetBundle == null)
        {
            error = string.Format("{0} is not a valid asset bundle.", m_Url);
            GLogger.Error(error);
        }
        else
        {
            this.assetBundle = AssetBundleManager.GetLoadingAssetBundle(assetBundleName);
            this.assetBundle.assetBundle = assetBundle;
            this.assetBundle.isDone = true;
        }
    }

    /// <summary>
    /// If disposed before starting, polling stops. Otherwise the operation waits for a free slot;
    /// with the limit at 6 and six async loads running, a seventh keeps returning true each frame
    /// until one decrements currentLoadCount. Once started, control passes to the base Update.
    /// </summary>
    public override bool Update()
    {
        if (disposed && !mIsDownLoadBegin)
        {
            return false;
        }
        if (!mIsDownLoadBegin)
        {
            if (currentLoadCount < limitLoadFileCount)
            {
                mIsDownLoadBegin = true;

                if (AssetBundleManager.BundleLoadAssetAsync)
                {
                    SingletonMonoBehaviour<CoroutineManager>.Instance.StartCoroutine(LoadFromFileAsync());
                }
                else
                {
                    LoadFromFile();
                }
            }
        }

        if (!mIsDownLoadBegin)
        {
            return true;
        }

        return base.Update();
    }

    /// <summary>
    /// Both flags are needed, so the download counts as done only after a load was actually started
    /// and has finished.
    /// </summary>
    override protected bool downloadIsDone
    {
        get {
            return isLoadComplete && mIsDownLoadBegin;
        }
    }

    /// <summary>
    /// Only the asynchronous path leaves a request here; after a synchronous load the field is null
    /// and nothing happens. The request is cleared after use so the bundle is handed over only
    /// once.
    /// </summary>
    override protected void FinishDownload()
    {
        try
        {
            if (assetBundleRequestFile != null)
            {
                var assetBundle = assetBundleRequestFile.assetBundle;
                if (assetBundle == null)
                {
                    error = string.Format("{0} is not a valid asset bundle.", m_Url);
                    GLogger.Error(error);
                }
                else
                {
                    this.assetBundle = AssetBundleManager.GetLoadingAssetBundle(assetBundleName);
                    this.assetBundle.assetBundle = assetBundleRequestFile.assetBundle;
                    this.assetBundle.isDone = true;
                }
                assetBundleRequestFile = null;
            }
        }
        catch (System.Exception e)
        {
            GLogger.Exception(e);
        }
    }

    public override float Progress()
    {
        // A finished synchronous load has no request, so isLoadComplete alone reports it as
        // complete.
        if (isLoadComplete || IsDone() || (assetBundleRequestFile  != null && assetBundleRequestFile.isDone))
            return 1f;
        else 
        {
            if(assetBundleRequestFile != null)
            {
                return assetBundleRequestFile.progress;
            }
        }
        return 0f;
    }
    public override string GetSourceURL()
    {
        return m_Url;
    }
}

public class AssetBundleWWWLoader : AssetBundleDownloadFromWWWOperation {
    /// <summary>
    /// Returns null when all slots are taken, and Update simply retries on the next call; with the
    /// limit at 5, a sixth call gets null until a LoadAssetBundle coroutine releases its slot.
    /// </summary>
    public static UnityEngine.WWW CreateWWW(string url)
    {
        if ( currentWWWCount < limitWWWCount)
        {
            currentWWWCount ++;
            return new UnityEngine.WWW(url);
        }
        return null;
    }
    public static int limitWWWCount = 5;

    public static int currentWWWCount = 0;

    /// <summary>
    /// Bundle names whose cache write has been claimed, shared by all loaders. It is locked because
    /// the background write removes entries from another thread.
    /// </summary>
    private static Dictionary<string, bool> mAsyncWritings = new Dictionary<string, bool>();
    private bool mWriteCache;

    private bool mIsDownLoadBegin;
    private bool mIsDownLoadEnd;

    private WWW mWWW;
    private byte[] mFileBuffer;
    private AssetBundle mAssetBundle;

    private string m_Url;

    public AssetBundleWWWLoader(string assetBundleName, string url, bool writeCache = false) : base(assetBundleName)
	{
        this.m_Url = url;
        this.mIsDownLoadBegin = false;
        this.mIsDownLoadEnd = false;
        this.mWriteCache = writeCache;
    }

    /// <summary>
    /// The slot is released whatever the outcome. The raw bytes are kept so FinishDownload can
    /// write them to the cache.
    /// </summary>
    public IEnumerator LoadAssetBundle()
    {
        yield return mWWW;
        error = mWWW.error;
        currentWWWCount--;
        if (!string.IsNullOrEmpty(mWWW.error))
        {
            mIsDownLoadEnd = true;
            mAssetBundle = null;
            GLogger.Error("AssetBundle load error. url:{0}  error:{1}",mWWW.url,mWWW.error);
        }
        else
        {
            mFileBuffer = mWWW.bytes;
            mAssetBundle = mWWW.assetBundle;
            mIsDownLoadEnd = true;
        }
       
   }

    /// <summary>
    /// Same start pattern as the file operation, except that the slot check happens inside
    /// CreateWWW, and a null result means it tries again next time.
    /// </summary>
    public override bool Update()
    {
        if (disposed && !mIsDownLoadBegin)
        {
            return false;
        }
        if (!mIsDownLoadBegin)
        {
            mWWW = CreateWWW(m_Url);
            if (mWWW != null)
            {
                mIsDownLoadBegin = true;
                SingletonMonoBehaviour<CoroutineManager>.Instance.StartCoroutine(LoadAssetBundle());
            }
        }

        if (!mIsDownLoadBegin)
        {
            return true;
        }

        return base.Update();
    }

    override protected bool downloadIsDone
    {
        get {
            // Both flags are needed, so the download counts as done only after it was actually
            // started and has ended.
            return mIsDownLoadBegin && mIsDownLoadEnd;
        }
    }

    /// <summary>
    /// On success the bundle is registered. When caching is requested and the updater is not
    /// already downloading the same name, the bytes are written on a background thread. The WWW is
    /// disposed and the buffers cleared in every case.
    /// </summary>
    override protected void FinishDownload()
    {
        try
        {
            if (string.IsNullOrEmpty(error))
            {
                if (mAssetBundle == null)
                {
                    error = string.Format("{0} is not a valid asset bundle.", m_Url);
                }
                else
                {
                    this.assetBundle = AssetBundleManager.GetLoadingAssetBundle(assetBundleName);
                    this.assetBundle.assetBundle = mAssetBundle;
                    this.assetBundle.isDone = true;

                    if (mWriteCache)
                    {
                        bool isDownloading = false;
                        if (GameExtResUpdater.Instance != null)
                            isDownloading = GameExtResUpdater.Instance.IsDownloading(assetBundleName);

                        if (!isDownloading)
                        {
                            bool isWriting;
                            lock (mAsyncWritings)
                            {
                                // TryAdd works as a claim, so only one loader writes a given
                                // bundle name. A successful write keeps the name claimed, so later
                                // loads of the same bundle skip rewriting it.
                                isWriting = !mAsyncWritings.TryAdd(assetBundleName, true);
                            }
                            if (!isWriting)
                            {
                                // The buffer and name are copied to locals because the fields are
                                // cleared at the end of this method, before the background work
                                // runs.
                                byte[] tempBuff = mFileBuffer;
                                string tempAssetBundleName = assetBundleName;
                                Loom.RunAsync(() =>
                                {
                                    try
                                    {
                                        string filePath = string.Format("{0}/{1}", ApplicationConfig.cacheRootPath, tempAssetBundleName);
                                        bool result = AppTools.CreateBinFile(filePath, tempBuff);
                                        if (result)
                                        {
                                            ResItem resItem = new ResItem();
                                            resItem.Update(tempAssetBundleName, Engine.MD5Hash.Get(tempBuff), tempBuff.Length);

                                            // Registering the item is queued back onto the main
                                            // thread rather than done on the worker thread.
                                            Loom.QueueOnMainThread(() =>
                                            {
                                                ApplicationConfig.AddLocalItem(resItem);
                                                GLogger.Info("游戏中远程下载资源完毕，写入到本地文件:{0},{1},{2}", resItem.path, resItem.md5, resItem.size);
                                            });

                                        }
                                        else
                                        {
                                            // Releasing the claim after a failed write lets a
                                            // later load try again.
                                            lock (mAsyncWritings)
                                            {
                                                mAsyncWritings.Remove(tempAssetBundleName);
                                            }
                                        }
                                    }
                                    catch (System.Exception e)
                                    {
                                        lock (mAsyncWritings)
                                        {
                                            mAsyncWritings.Remove(tempAssetBundleName);
                                        }
                                        GLogger.Exception(e);
                                    }
                                });
                            }
                        }
                    }
                }
            }
        }
        catch (System.Exception e)
        {
            GLogger.Exception(e);
        }
        mFileBuffer = null;
        mAssetBundle = null;
        mWWW.Dispose();
        mWWW = null;
    }

    /// <summary>
    /// Before the WWW exists, progress is 0; while it runs, the WWW's own progress is reported.
    /// </summary>
    public override float Progress()
    {
        if (!mIsDownLoadBegin)
            return 0f;
        if (!IsDone())
            return mWWW.progress;
        return 1f;
    }
    public override string GetSourceURL()
    {
        return m_Url;
    }
}

/// <summary>
/// Waits for the named bundle to be loaded through the manager, then loads an asset from it
/// asynchronously. It records the request on the shared loaded-bundle entry.
/// </summary>
public class AssetBundleLoadAssetOperationFull : AssetBundleLoadOperation {
    protected string m_AssetBundleName;
    protected string m_AssetName;

    protected string m_DownloadingError;

    protected System.Type m_Type;

    protected AssetBundleRequest m_Request = null;

    protected bool assetLoaded = false;

	public AssetBundleLoadAssetOperationFull (string bundleName, string assetName, System.Type type)
	{
        m_AssetBundleName = bundleName;
        m_AssetName = assetName;
        m_Type = type;
    }

	public string assetBundleName {
        get { return m_AssetBundleName; }
	}
	public string assetName {
        get { return m_AssetName; }
    }

    public override AssetBundle GetAssetBundle()
    {
        LoadedAssetBundle bundle = AssetBundleManager.GetLoadedAssetBundle(m_AssetBundleName);
        return bundle != null ? bundle.assetBundle : null;
    }

    public override void Dispose()
    {
        base.Dispose();
        m_Request = null;
    }

    /// <summary>
    /// Returns true while the bundle is neither loaded nor failed. Once it is loaded, the load
    /// coroutine starts and runs up to its first yield, so m_Request is set before the method
    /// returns, and later calls stop at the first check.
    /// </summary>
    public override bool Update()
    {
        if (m_Request != null)
            return false;

        if (disposed)
            return false;

        LoadedAssetBundle bundle = AssetBundleManager.GetLoadedAssetBundle(m_AssetBundleName, out m_DownloadingError);
        if (bundle != null)
        {
            // The bundle at this path is loaded as a whole: every asset of m_Type, not just the
            // named one.
            if (m_AssetBundleName == ResUrl.UITemplatePath)
            {
                SingletonMonoBehaviour<CoroutineManager>.Instance.StartCoroutine(LoadAllAssetAsync(bundle));
            }
            else
            {
                SingletonMonoBehaviour<CoroutineManager>.Instance.StartCoroutine(LoadAssetAsync(bundle));
            }
            return false;
        }
        else
        {
            if (!string.IsNullOrEmpty(m_DownloadingError))
                return false;
        }
		return true;
    }


    /// <summary>
    /// The asset name and request are written onto the shared bundle entry, so anything else
    /// holding that entry can read the result from it.
    /// </summary>
    protected IEnumerator LoadAssetAsync(LoadedAssetBundle bundle)
    {
        bundle.assetName = m_AssetName;
        assetLoaded = false;
        m_Request = bundle.assetBundle.LoadAssetAsync(bundle.assetName, m_Type);
        bundle.request = m_Request;
        yield return m_Request;
        assetLoaded = true;
    }


    protected IEnumerator LoadAllAssetAsync(LoadedAssetBundle bundle)
    {
        bundle.assetName = m_AssetName;
        assetLoaded = false;
        // A missing bundle is reported as an error and marked loaded, so IsDone turns true instead
        // of waiting forever.
        if (bundle.assetBundle == null)
        {
            m_DownloadingError = "LoadAllAssetAsync failure assetBundle is null";
            assetLoaded = true;
            yield break;
        }

        m_Request = bundle.assetBundle.LoadAllAssetsAsync(m_Type);
        bundle.request = m_Request;
        yield return m_Request;
        assetLoaded = true;
    }

    /// <summary>
    /// An error before any request started ends the operation, and the error is logged on each
    /// call. Otherwise completion follows the load coroutine.
    /// </summary>
    public override bool IsDone()
	{
        if (m_Request == null && m_DownloadingError != null)
        {
            GLogger.Error(m_DownloadingError);
            return true;
        }
        else
        {
            return assetLoaded;
        }
    }

    /// <summary>
    /// This reports 0 until a request exists, even if the operation has already ended with an
    /// error.
    /// </summary>
    public override float Progress()
    {
        if (m_Request != null)
        {
            if (IsDone())
            {
                return 1f;
            }
            else 
            {
                return m_Request.progress;
            }
        }

        return 0f;
    }
}

public class AssetBundleLoadManifestOperation : AssetBundleLoadAssetOperationFull
{
	public AssetBundleLoadManifestOperation (string bundleName, string assetName, System.Type type)
		: base (bundleName, assetName, type)
	{

	}

    /// <summary>
    /// Keeps returning true until the manifest request completes, then stores the manifest once and
    /// stops; stops at once when the manifest bundle fails.
    /// </summary>
    public override bool Update()
    {
        if (!base.Update() && m_Request == null)
        {
            return false;
        }

        if (m_Request != null && m_Request.isDone)
        {
            // This assumes the manifest bundle is still registered as loaded when its request
            // completes. The manifest is stored here and Update returns false.
            AssetBundleManager.AssetBundleManifestObject = AssetBundleManager.GetLoadedAssetBundle(m_AssetBundleName).GetAsset<AssetBundleManifest>();
            return false;
        }
        else
        {
            return true;
        }
    }
}
