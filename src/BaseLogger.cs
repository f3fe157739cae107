using UnityEngine;

/// <summary>
/// The framework logger; ProcessExceptionReport is the log callback that the crash reporter registers.
/// </summary>
public static class BaseLogger
{
    public static void Info(string fmt, params object[] args)
    {
        GLogger.Info(fmt, args);
    }

    public static void Warning(string fmt, params object[] args)
    {
        GLogger.Warning(fmt, args);
    }

    public static void Error(string fmt, params object[] args)
    {
        GLogger.Error(fmt, args);
    }

    public static void ProcessExceptionReport(string condition, string stackTrace, LogType type)
    {
    }
}
