/*
 * Offers two ways to make HTTP calls. Blocking HttpWebRequest GET and POST calls run through Loom
 * on a worker thread, and their results are posted back to the main thread. Coroutine-based
 * requests go through HttpClient components kept in a reuse list. Request takes a client from
 * unusedHttp or creates one on a new GameObject, resets it, and starts it with no retries; each
 * client returns itself through DestroyHttpClient when it is done.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Net;
using System.IO;
using System.Text;
using System.Threading;

public class HttpClientManager : Singleton<HttpClientManager> {
    /// <summary>
    /// Clients waiting for reuse. DestroyHttpClient adds each client at most once, and
    /// GetHttpClient takes from the front.
    /// </summary>
    List<HttpClient> unusedHttp = new List<HttpClient>();
    //同步Get
    public void WebHttpGet(string Url, string Querydata, Action<string> callBack)
    {
        GLogger.Info("url:" + Url + "   " + Querydata);
        // The blocking request runs on a worker thread. Results are queued back to the main
        // thread. On a WebException a log line is written and callBack gets null.
        Loom.RunAsync(() =>
        {
            HttpWebRequest request = null;
            HttpWebResponse response = null;

            Stream stream = null;
            StreamReader sr = null;

            try
            {
                // An empty Querydata leaves the url as it is; otherwise Querydata is appended
                // after '?', so Url "a/b" with "x=1" becomes "a/b?x=1". A null Querydata does not
                // equal string.Empty, so it yields the url followed by a lone '?'.
                request = WebRequest.Create(Url + ((Querydata == string.Empty) ? string.Empty : "?" + Querydata)) as HttpWebRequest;
                request.Method = "GET";
                request.ContentType = "text/html;charset=UTF-8";
                // Timeout is in milliseconds, so this gives 10 seconds.
                request.Timeout = 10 * 1000;
                response = request.GetResponse() as HttpWebResponse;
                stream = response.GetResponseStream();
                sr = new StreamReader(stream, Encoding.GetEncoding("utf-8"));
                string retString = sr.ReadToEnd();
                sr.Close();
                stream.Close();
                Loom.QueueOnMainThread(() =>
                {
                    callBack(retString);
                });
            }
            catch (WebException ex)
            {
                // Only WebException is caught, so other exceptions thrown by the request never
                // reach callBack.
                Loom.QueueOnMainThread(() =>
                {
                    GLogger.Info("HttpGetLoomSync WebException:" + ex.Status);
                    callBack(null);
                });
            }
            finally
            {
                // Closing the response in finally releases it on both the success path and the
                // error path.
                if (response != null)
                {
                    response.Close();
                }
            }
        });
    }

    //同步Post
    public void WebHttpPost(string Url, string postDataStr)
    {
        Loom.RunAsync(() =>
        {
            HttpWebRequest request = null;
            request = WebRequest.Create(Url) as HttpWebRequest;
            // The POST is sent as HTTP 1.0 with a form-urlencoded UTF-8 body. Its reply is only
            // logged on the main thread and is never returned to the caller.
            request.ProtocolVersion = HttpVersion.Version10;
            request.Method = "POST";
            request.Timeout = 10 * 1000;
            request.ContentType = "application/x-www-form-urlencoded";
            try
            {
                string response = null;
                byte[] bs = Encoding.UTF8.GetBytes(postDataStr);
                using (Stream reqStream = request.GetRequestStream())
                {
                    reqStream.Write(bs, 0, bs.Length);
                }
                using (StreamReader sr = new StreamReader(request.GetResponse().GetResponseStream()))
                {
                    response = sr.ReadToEnd();
                }
                Loom.QueueOnMainThread(() =>
                {
                    Debug.Log("HttpPostLoomSync DispatchEvent:");
                    Debug.Log("HttpPostLoomSync retString:" + response);
                });
            }
            catch (WebException ex)
            {
                Loom.QueueOnMainThread(() =>
                {
                    Debug.Log("HttpPostLoomSync WebException:" + ex.Status);
                });
            }
        });
    }

    /// <summary>
    /// 请求
    /// </summary>
    /// <param name="url">Url.</param>
    /// <param name="onCallBack">回调</param>
    public void Request(string url, HttpClient.OnCallBack onCallBack)
    {
        // Reset clears state left over from a previous use, and tryCount 0 means the first failure
        // or timeout is reported directly.
        HttpClient httpClient = GetHttpClient();
        httpClient.Reset();
        httpClient.tryCount = 0;
        httpClient.Request(url, onCallBack);
    }
    /// <summary>
    /// 销毁对象
    /// </summary>
    public void DestroyHttpClient(HttpClient httpClient)
    {
        if(!unusedHttp.Contains(httpClient))
            unusedHttp.Add(httpClient);        
    }

    protected HttpClient GetHttpClient()
    {   
        // Reused clients are reactivated before they are returned, and new clients get their own
        // GameObject.
        if(unusedHttp.Count > 0)
        {
            HttpClient httpClient = unusedHttp[0];
            unusedHttp.RemoveAt(0);
            GameUtility.SetActiveSelf(httpClient.gameObject, true);
            return httpClient;    
        }
        GameObject httpObject = new GameObject("HttpClient");
        return httpObject.AddComponent<HttpClient>();
    }

}
