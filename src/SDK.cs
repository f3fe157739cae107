/*
 * Keeps one SDK wrapper, created on the first Init call. That call also tells the native side
 * which GameObject should receive callbacks. Instance is null until Init runs, and later Init
 * calls change nothing.
 */
using UnityEngine;

public class SDK : BaseSDK
{
    private static SDK _instance;
    public static SDK Instance
    {
        get
        {
            return _instance;
        }
    }

    public static void Init(GameObject gameObj)
    {
        if (_instance == null)
        {
            _instance = new SDK();

            _instance.Call(SDKFunction.SetAndroidCallbackUnityObjectName, gameObj.name);
        }
    }

    public bool CallReturnBool(string funname, params object[] args)
    {
        return CallReturn<bool>(funname, args);
    }
}
