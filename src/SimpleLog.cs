// A small debug logger that writes through UnityEngine.Debug.
using UnityEngine;

public static class SimpleLog
{
    public static void Debug(object msg)
    {
        UnityEngine.Debug.Log(msg);
    }
}
