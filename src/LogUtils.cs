// Tagged logging: "[tag] message", written through UnityEngine.Debug.
using UnityEngine;

public static class LogUtils
{
    public static void LogErrorFormat(string tag, string fmt, params object[] args)
    {
        Debug.LogError("[" + tag + "] " + GLogger.Format(fmt, args));
    }
}
