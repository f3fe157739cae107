/*
 * DownloadFile downloads through WWW as a coroutine, making up to MAX_ATTEMPTS tries. HttpRequest
 * wraps it for callers that want text, a texture or bytes. Each frame DownloadFile reports
 * progress, and it ends an attempt on completion, on an error, or when no progress has been made
 * after timeOutLimit seconds. onDownloadFinished is called once: with true after the first
 * successful attempt, or with false after the last failed one. Each HttpRequest method runs
 * DownloadFile on the CoroutineManager instance and passes null to its callback on failure.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using LitJson;
using UnityEngine;

public class HttpDownloader
{
	/// <summary>
	/// This is the total number of tries, not retries, so 2 allows a single retry.
	/// </summary>
	private static int MAX_ATTEMPTS = 2;
    public static float timeOutLimit = 10;

    public static IEnumerator DownloadFile (
        string url,
        bool isAppendRandomVer,
        System.Action<bool, WWW> onDownloadFinished,
        System.Action<float> onDownloadProgress = null,
        WWWForm wwwForm = null, byte[] byteArray = null, Dictionary<string,string>headers = null)
    {
        for (var i = 0; i < MAX_ATTEMPTS; ++i) {
            var urlTemp = System.Uri.EscapeUriString (url);

            if (isAppendRandomVer) {
                // The suffix joins the milliseconds since _startDT with a random value rounded to
                // six digits. For example, 1700000000000 and 512345.3 give ?v=1700000000000512345,
                // so each attempt uses a different url.
                urlTemp += string.Format ("?v={0:F0}{1:F0}", GenTotalMillseconds (), UnityEngine.Random.Range (1e5f, 1e6f - 1f));
            }

            BaseLogger.Info ("[{0}]: begin download ({1})", i + 1, urlTemp);

            bool isOK = false;
            float timeBegin = Time.realtimeSinceStartup;

            WWW www = null;

            // A byte body with headers takes priority over a form, and with neither a GET is made.
            if (byteArray != null) {
                www =  new WWW(urlTemp, byteArray, headers);
            }else if (wwwForm == null) {
                www = new WWW(urlTemp);
            } else {
                www = new WWW (urlTemp, wwwForm);
            }

            while (true) {
                if (null != onDownloadProgress) {
                    // A progress callback that throws is logged and does not stop the download.
                    try {
                        onDownloadProgress (www.progress);
                    } catch (System.Exception e) {
                        BaseLogger.Error ("HttpDownloader onDownloadProgress call error ({0})({1})", urlTemp, e.Message);
                    }
                }

                if (www.isDone) {
                    isOK = (null == www.error);
                    break;
                }

                if (null != www.error) {
                    break;
                }

                // The timeout only fires while progress is still 0, so a download that has begun
                // receiving data can run past timeOutLimit.
                if (0 == www.progress && Time.realtimeSinceStartup - timeBegin >= timeOutLimit) {
                    BaseLogger.Error ("[{0}]: download timeout ({1})", i + 1, urlTemp);
                    break;
                }

                yield return null;
            }

            if (isOK) {
                BaseLogger.Info ("{0}: download successful ({1})", i + 1, urlTemp);
                if (null != onDownloadFinished) {
                    try {
                        onDownloadFinished (true, www);
                    } catch (System.Exception e) {
                        BaseLogger.Error ("HttpDownloader onDownloadFinished call error ({0})({1})", urlTemp, e.Message);
                    }
                }

                // Any asset bundle loaded from the WWW is unloaded with false, which keeps objects
                // already taken from it. The WWW is then disposed, so onDownloadFinished must copy
                // what it needs before it returns.
                if (null != www.assetBundle) {
                    www.assetBundle.Unload(false);
                }

                www.Dispose ();
                break;
            } else {
                BaseLogger.Error ("[{0}]: download failed ({1})-({2})", i + 1, urlTemp, www.error);
                // Before the last attempt a failure is only logged, and the loop tries again
                // without involving the callback.
                if (i < MAX_ATTEMPTS - 1) {
                    if (www.isDone) {
                        www.Dispose ();
                    }
                    continue;
                }

                if (null != onDownloadFinished) {
                    try {
                        onDownloadFinished (false, www);
                    } catch (System.Exception e) {
                        BaseLogger.Error ("HttpDownloader onDownloadFinished call error ({0})({1})", urlTemp, e.Message);
                    }
                }

                if (www.isDone) {
                    www.Dispose ();
                }
            }
        }

        // This final yield only ends the coroutine; the outcome is delivered through
        // onDownloadFinished.
        yield return true;
    }

    private static DateTime _startDT = new DateTime (1970, 1, 1);

    /// <summary>
    /// DateTime.Now is local time, so the value depends on the machine's time zone.
    /// </summary>
    private static double GenTotalMillseconds () {
        TimeSpan ts = DateTime.Now.Subtract(_startDT);
        return ts.TotalMilliseconds;
    }
}

public class HttpRequest
{
	static public HttpRequest Instance = new HttpRequest();

	public Coroutine RequestByUrl(string path, Action<string> onRequestFinished)
	{
		return CoroutineManager.Instance.StartCoroutine(HttpDownloader.DownloadFile(path, false, delegate (bool downOK, WWW www)
		   {
			   var text = null as string;
			   if (downOK)
			   {
					text = www.text;
			   }
			   if (null != onRequestFinished)
			   {
				   onRequestFinished(text);
			   }
		   }));
	}

	public Coroutine RequestByForm(string path, Action<string> onRequestFinished, WWWForm wwwForm)
	{
		return CoroutineManager.Instance.StartCoroutine(HttpDownloader.DownloadFile(path, false, delegate (bool downOK, WWW www)
		{
			var text = null as string;
			if (downOK)
			{
				text = www.text;
			}
			if (null != onRequestFinished)
			{
				onRequestFinished(text);
			}
		}, null, wwwForm));
	}

	public Coroutine RequestByUrl(string path, Action<string> onRequestFinished, XLua.LuaTable form)
	{
		WWWForm wwwForm = new WWWForm();
		// Each key of the Lua table is read as a string and added as a form field with its string
		// value.
		foreach (string fKey in form.GetKeys<string>())
		{
			wwwForm.AddField(fKey, form.Get<string>(fKey));
		}

		return CoroutineManager.Instance.StartCoroutine(HttpDownloader.DownloadFile(path, false, delegate (bool downOK, WWW www)
		{
			var text = null as string;
			if (downOK)
			{
				text = www.text;
			}
			if (null != onRequestFinished)
			{
				onRequestFinished(text);
			}
		}, null, wwwForm));
	}
	
	public Coroutine RequestTextureByUrl(string path, Action<Texture> onRequestFinished)
	{
		return CoroutineManager.Instance.StartCoroutine(HttpDownloader.DownloadFile(path, false, delegate (bool downOK, WWW www)
		{
			var tex = null as Texture;
			if (downOK)
			{
				GLogger.Warning("RequestTextureByUrl done");
				tex = www.texture;
			}
			if (null != onRequestFinished)
			{
				onRequestFinished(tex);
			}
		}));
	}

	public Coroutine RequestVoiceByUrl(string path, Action<byte[]> onRequestFinished)
	{
		return CoroutineManager.Instance.StartCoroutine(HttpDownloader.DownloadFile(path, false, delegate (bool downOK, WWW www)
		{
			var data = null as byte[];
			if (downOK)
			{
				GLogger.Warning("RequestVoiceByUrl done");
				data = www.bytes;
			}
			if (null != onRequestFinished)
			{
				onRequestFinished(data);
			}
		}));
	}

	public Coroutine RequestBaiduVoiceAPI(string path, Action<string> onRequestFinished,byte[] bytes,string token, string cuid)
	{
		// Sends the given audio bytes base64-encoded inside a JSON object, along with their
		// length, token and cuid, as a UTF-8 body with a JSON content type. The reply text, or
		// null on failure, goes to onRequestFinished.
		var headers = new Dictionary<string, string>();
		headers.Add("Content-Type", "application/json");
		var jsonObject = new JsonData();
		jsonObject["rate"] = 16000;
		jsonObject["format"] = "amr";
		jsonObject["channel"] = 1;
		jsonObject["token"] = token;
		jsonObject["cuid"] = cuid;
		jsonObject["len"] = bytes.Length;
		jsonObject["speech"] = Convert.ToBase64String(bytes, 0, bytes.Length);
		var jsonStr = jsonObject.ToJson();

		var req = System.Text.Encoding.UTF8.GetBytes(jsonStr);
		return CoroutineManager.Instance.StartCoroutine(HttpDownloader.DownloadFile(path, false, delegate (bool downOK, WWW www)
		{
			var text = null as string;
			if (downOK)
			{
				text = www.text;
			}
			if (null != onRequestFinished)
			{
				onRequestFinished(text);
			}
		},null,null,req,headers));
	}

	public void CancelRequestByUrl(Coroutine c)
	{
		// Stopping the DownloadFile coroutine also stops the code that would invoke
		// onRequestFinished, so a cancelled request gets no callback.
		CoroutineManager.Instance.StopCoroutine(c);
	}
}
