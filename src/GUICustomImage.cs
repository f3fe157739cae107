/*
 * Downloads an image into a RawImage, optionally asking a check service first whether the url may
 * be shown. Loading starts in Start and runs again whenever url changes after that. With
 * needCheck, the service's reply code chooses between url and defaultUrl; otherwise url is fetched
 * directly. Downloads run as coroutines on CoroutineManager and retry once on error, and the
 * component destroys the texture it last received.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using LitJson;
using UnityEngine.UI;

[RequireComponent(typeof(RawImage))]
public class GUICustomImage : MonoBehaviour
{
    public string checkUrl = "ht" + "tp" + ":" + "//api." + "imagecheck" + ".example" + "/service/upload" + "/check";

    public string defaultUrl = "";

    public bool setNativeSize;

    public string appID = "YOUR_APP_ID";

    public bool needCheck = false;

    /// <summary>
    /// Retry budgets, reset to 2 whenever url changes; each is decremented before it is tested, so
    /// a value of 2 allows one retry.
    /// </summary>
    int tryGetImageStateCount = 2;
    int tryGetImageCount = 2;

    RawImage mRawImage;

    Texture2D mTexture;

    string mUrl;

    /// <summary>
    /// Reply code of the check: 1 shows url, -3 asks again, and any other value shows defaultUrl.
    /// </summary>
    private int mImageState = 0;

    private bool initWithStart = false;

    public System.Action OnImageStateChange;

    void Awake()
    {
        mRawImage = GetComponent<RawImage>();
    }

    void Start()
    {
        // Before Start, setting url only stores it; this flag makes later changes load at once.
        initWithStart = true;
        CheckImageState();
    }

    void OnDestroy()
    {
        Destroy(mTexture);
    }


    void CheckImageState()
    {
        if (needCheck)
        {
            // Stays 100 if the reply carries no code, which then falls through to the default
            // image.
            mImageState = 100;
            // The query sends the escaped image url together with appID.
            Singleton<HttpClientManager>.Instance.WebHttpGet(checkUrl, string.Format("url={0}&client_id={1}", WWW.EscapeURL(url),appID), OnCheckImageState);
        }
        else
        {
            mImageState = 1;
            // Without a check, OnImageStateChange never fires.
            SingletonMonoBehaviour<CoroutineManager>.Instance.StartCoroutine(DownloadImageByHttp(url));
        }
    }

    void OnCheckImageState(string result)
    {
        if (string.IsNullOrEmpty(result))
        {
            mImageState = 0;
        }
        else
        {
            JsonData json = JsonMapper.ToObject(result);
            if (json != null && json.Keys.Contains("code"))
            {
                mImageState = int.Parse(json["code"].ToString());
            }
        }
        GLogger.Info("查询状态返回：" + mImageState);
        if (mImageState == 1)
        {
            SingletonMonoBehaviour<CoroutineManager>.Instance.StartCoroutine(DownloadImageByHttp(url));
        }
        else if (mImageState == 0)
        {
            SingletonMonoBehaviour<CoroutineManager>.Instance.StartCoroutine(DownloadImageByHttp(defaultUrl));
        }
        else if (mImageState == -1)
        {
            SingletonMonoBehaviour<CoroutineManager>.Instance.StartCoroutine(DownloadImageByHttp(defaultUrl));
        }
        else if (mImageState == -2)
        {
            SingletonMonoBehaviour<CoroutineManager>.Instance.StartCoroutine(DownloadImageByHttp(defaultUrl));
        }
        else if (mImageState == -3)
        {
            // With the budget at 2, the first -3 asks again; the second gives up without loading
            // either image but still fires the callback.
            if(--tryGetImageStateCount > 0)
            {
                CheckImageState();
                // Returning here skips the callback, so it fires only on the final reply.
                return;
            }
        }
        else
        {
            SingletonMonoBehaviour<CoroutineManager>.Instance.StartCoroutine(DownloadImageByHttp(defaultUrl));
        }

        OnImageStateCallBack();
    }


    void OnImageStateCallBack()
    {
        if (OnImageStateChange != null)
            OnImageStateChange.Invoke();
    }


    public string url
    {
        get
        {
            return mUrl;
        }
        set
        {
            if (mUrl != value)
            {
                mUrl = value;
                tryGetImageStateCount = 2;
                tryGetImageCount = 2;
                if (initWithStart)
                    CheckImageState();
            }
        }
    }

    IEnumerator DownloadImageByHttp(string httpUrl)
    {
        // A null or empty address skips the download entirely.
        if (!string.IsNullOrEmpty(httpUrl))
        {
            WWW www = new WWW(httpUrl);
            yield return www;
            // Destroyed meanwhile: the image is gone, so the answer is dropped.
            if (this == null)
            {
                www.Dispose();
                yield break;
            }
            if (string.IsNullOrEmpty(www.error))
            {
                // The previous texture is destroyed because this component owns it.
                Destroy(mTexture);
                mTexture = www.texture;
                mRawImage.texture = mTexture;
                if (setNativeSize)
                {
                    mRawImage.SetNativeSize();
                }
                if (www.assetBundle != null)
                {
                    www.assetBundle.Unload(false);
                }
            }
            else
            {
                // This budget is shared with defaultUrl downloads, and each retry uses the same
                // address.
                if (--tryGetImageCount > 0)
                {
                    SingletonMonoBehaviour<CoroutineManager>.Instance.StartCoroutine(DownloadImageByHttp(httpUrl));
                }
                else
                {
                    // Clearing mUrl lets a later assignment of the same url pass the change test
                    // and reload.
                    mUrl = string.Empty;
                }
                GLogger.Error("download custom image error {0}", www.error);
            }
            www.Dispose();
        }
    }
}
