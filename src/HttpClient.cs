/*
 * Runs one WWW request per component and reports a single HttpResponseData through the stored
 * callback. HttpRequest keeps url, form and callback in fields, starts the WWW and yields on it
 * while Update advances _loadingTick. The tick is -1 when idle, so time is only counted while a
 * request is pending. On an error or a timeout the request is restarted until _tryLoadCount
 * reaches _tryCount. Otherwise the result is reported and the component hands itself back to
 * HttpClientManager for reuse.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using Time = UnityEngine.Time;

public class HttpClient : MonoBehaviour {
    public enum HttpState{
        Success,
        TimeOut,
        Error,
    }

    public struct HttpResponseData{
        public HttpState state;
        //success
        public byte[] data;
        public string text;
        //error
        public string error;
    }
    public delegate void OnCallBack(HttpResponseData reponse);

    private WWW _www;
    private string _url;
    private WWWForm _wwwForm; 
    private OnCallBack _callBack;

    //加载计时
    private float _loadingTick = -1;
    //超时多长时间未返回，XXS超时
    private float _loadingTimeOut = 10;
    /// <summary>
    /// _tryLoadCount counts the retries already made, and _tryCount is the number of retries
    /// allowed; 0 disables retrying.
    /// </summary>
    private int _tryLoadCount;
    private int _tryCount;

    /// <summary>
    /// 复位当前
    /// </summary>
    public void Reset()
    {
        // Restores the state a reused client needs: an idle tick, a 10 second timeout, no retries
        // and no callback.
        _loadingTick = -1;
        _tryLoadCount = 0;
        _loadingTimeOut = 10;
        _tryCount = 0;
        _callBack = null;
    }
    /// <summary>
    /// 超时时间
    /// </summary>
    public float timeOut
    {
        set{
            _loadingTimeOut = value;
        }
    }
    /// <summary>
    /// 设置尝试次数
    /// </summary>
    public int tryCount
    {
        set{
            _tryCount = value;
        }
    }
    public void Request(string url, OnCallBack callBack){
        StartCoroutine(HttpRequest(url, null, callBack));
    }
    public void Request(string url, WWWForm wwwForm, OnCallBack callBack){
        StartCoroutine(HttpRequest(url, wwwForm, callBack));
    }
    protected IEnumerator HttpRequest(string url, WWWForm wwwForm, OnCallBack callBack)
    {
        _callBack = callBack;
        _url = url;
        _wwwForm = wwwForm;

        //计时开始
        _loadingTick = 0;
      
        // A null form sends a GET, and with a form WWW posts it.
        if(_wwwForm == null)
        {
            _www = new WWW(url);
        }
        else
        {
            _www = new WWW(url, _wwwForm);
        }
        
        yield return _www;
        //计时停止
        _loadingTick = -1;
        
        if(_www != null)
        {
            HttpResponseData responseData = new HttpResponseData();
            if(string.IsNullOrEmpty(_www.error))
            {
                responseData.state = HttpState.Success;
                responseData.text = _www.text;
                responseData.data = _www.bytes;
                _www.Dispose();
                _www = null;
                if(_callBack != null)
                {
                    _callBack(responseData);
                }
                // DestroyHttpClient only adds this component to the manager's reuse list.
                Singleton<HttpClientManager>.Instance.DestroyHttpClient(this);
            }
            else
            {
                _www.Dispose();
                _www = null;
                // Example: with _tryCount 2, a url that keeps failing is requested three times in
                // all, as _tryLoadCount goes 0, 1, 2 before the error is reported.
                if(_tryCount > 0 && _tryLoadCount < _tryCount)
                {
                    _tryLoadCount++;
                    Request(url, wwwForm, callBack);
                }   
                else
                {
                    responseData.state = HttpState.Error;
                    if(_callBack != null)
                    {
                        _callBack(responseData);
                    }
                    Singleton<HttpClientManager>.Instance.DestroyHttpClient(this);
                }     
            }
        }
    }
    public void Update()
    {
        if(_loadingTick >= 0)
        {
            _loadingTick += Time.deltaTime;
            // Time.deltaTime follows Time.timeScale, so the timeout is measured in scaled game
            // time.
            if(_loadingTick >= _loadingTimeOut)
            {
                //超时回到
                _loadingTick = -1;
                // StopAllCoroutines ends the pending HttpRequest so it cannot also report after
                // the timeout. The retry below starts a fresh request with the stored url, form
                // and callback.
                StopAllCoroutines();
                _www.Dispose();
                _www = null;
                if(_tryCount > 0 && _tryLoadCount < _tryCount)
                {
                    _tryLoadCount++;
                    Request(_url, _wwwForm, _callBack);
                }
                else
                {
                    HttpResponseData responseData = new HttpResponseData();
                    responseData.state = HttpState.TimeOut;
                    if(_callBack != null)
                    {
                        _callBack(responseData);
                    }
                    Singleton<HttpClientManager>.Instance.DestroyHttpClient(this);
                }     
            }            
        }
    }

}
