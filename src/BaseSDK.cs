using UnityEngine;

/// <summary>
/// Base of the SDK bridge: each call goes to the phone's current activity.
/// </summary>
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
        Activity.Call(funname, args);
    }

    public T CallReturn<T>(string funname, params object[] args)
    {
        return Activity.Call<T>(funname, args);
    }
}
