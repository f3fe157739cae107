using UnityEngine;

/// <summary>
/// Tagged logging: "[tag] message".
/// </summary>
public static class LogUtils
{
    public static void LogErrorFormat(string tag, string fmt, params object[] args)
    {
        Debug.LogError("[" + tag + "] " + GLogger.Format(fmt, args));
    }
}
