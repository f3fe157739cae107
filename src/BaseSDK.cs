// Base of the SDK bridge: each call goes to the phone's current activity.
using UnityEngine;

public class BaseSDK
{
    private AndroidJavaObject _activity;

    protected AndroidJavaObject Activity
    {
        get
        {
            if (_activity == null)
            {
                _activity = new AndroidJavaClass("com.unity3d.player.UnityPlayer").GetStatic<AndroidJavaObject>("currentActivity");
            }
            return _activity;
        }
    }

    public void Call(string funname, params object[] args)
    {
        try
        {
            Activity.Call(funname, args);
        }
        catch (System.Exception e)
        {
            GLogger.Error("SDK call {0} failed: {1}", funname, e.Message);
        }
    }

    public T CallReturn<T>(string funname, params object[] args)
    {
        try
        {
            return Activity.Call<T>(funname, args);
        }
        catch (System.Exception e)
        {
            GLogger.Error("SDK call {0} failed: {1}", funname, e.Message);
            return default(T);
        }
    }
}
