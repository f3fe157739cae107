// The framework logger: writes through UnityEngine.Debug; ProcessExceptionReport is the engine's
// log callback that the crash reporter registers.
using UnityEngine;

public static class BaseLogger
{
    public static void Info(string fmt, params object[] args)
    {
        Debug.Log(GLogger.Format(fmt, args));
    }

    public static void Warning(string fmt, params object[] args)
    {
        Debug.LogWarning(GLogger.Format(fmt, args));
    }

    public static void Error(string fmt, params object[] args)
    {
        Debug.LogError(GLogger.Format(fmt, args));
    }

    public static void ProcessExceptionReport(string condition, string stackTrace, LogType type)
    {
    }
}
