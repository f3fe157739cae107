// The framework logger: writes through UnityEngine.Debug and keeps the last error or exception
// reported to it through the engine's log callback.
using UnityEngine;

public static class BaseLogger
{
    public static string lastReport;
    public static int reportCount;

    public static void Info(object msg)
    {
        Debug.Log(msg);
    }

    public static void Info(string fmt, params object[] args)
    {
        Debug.Log(GLogger.Format(fmt, args));
    }

    public static void Warning(object msg)
    {
        Debug.LogWarning(msg);
    }

    public static void Warning(string fmt, params object[] args)
    {
        Debug.LogWarning(GLogger.Format(fmt, args));
    }

    public static void Error(object msg)
    {
        Debug.LogError(msg);
    }

    public static void Error(string fmt, params object[] args)
    {
        Debug.LogError(GLogger.Format(fmt, args));
    }

    public static void ProcessExceptionReport(string condition, string stackTrace, LogType type)
    {
        if (type == LogType.Exception || type == LogType.Error || type == LogType.Assert)
        {
            lastReport = string.IsNullOrEmpty(stackTrace) ? condition : condition + "\n" + stackTrace;
            reportCount++;
        }
    }
}
