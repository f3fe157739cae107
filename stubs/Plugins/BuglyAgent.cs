// Replacement for the Bugly crash-report agent, written from its callers: logs its configuration and forwards engine logs to the registered callback.
using UnityEngine;

public enum LogSeverity
{
    LogInfo,
    LogWarning,
    LogAssert,
    LogError,
    LogException
}

public static class BuglyAgent
{
    public delegate void LogCallbackDelegate(string condition, string stackTrace, LogType type);

    static LogCallbackDelegate logCallback;
    static LogSeverity autoReportLevel = LogSeverity.LogError;
    static bool handlerEnabled, reporting;

    public static LogCallbackDelegate LogCallback
    {
        get { return logCallback; }
    }

    static void Log(string message)
    {
        Debug.Log("[Bugly] " + message);
    }

    /// <summary>
    /// These Config and Init calls only log their arguments here, and only the report level is
    /// kept; the Bugly agent uses them to set up crash reporting.
    /// </summary>
    public static void ConfigDebugMode(bool enable) { Log("ConfigDebugMode " + enable); }
    public static void ConfigDefault(string channel, string version, string user, long delay) { Log("ConfigDefault " + channel + " " + version + " " + user + " " + delay); }
    public static void ConfigAutoReportLogLevel(LogSeverity level) { autoReportLevel = level; Log("ConfigAutoReportLogLevel " + level); }
    public static void ConfigAutoQuitApplication(bool autoQuit) { Log("ConfigAutoQuitApplication " + autoQuit); }
    public static void InitWithAppId(string appId) { Log("InitWithAppId " + appId); }

    public static void RegisterLogCallback(LogCallbackDelegate handler)
    {
        logCallback = handler;
        Log("RegisterLogCallback " + (handler != null));
    }

    public static void EnableExceptionHandler()
    {
        if (!handlerEnabled)
        {
            handlerEnabled = true;
            Application.logMessageReceived += OnLog;
            Log("EnableExceptionHandler");
        }
    }

    static void OnLog(string condition, string stackTrace, LogType type)
    {
        if (reporting)
        {
            return;
        }
        logCallback?.Invoke(condition, stackTrace, type);
        LogSeverity severity = type == LogType.Exception ? LogSeverity.LogException : type == LogType.Error ? LogSeverity.LogError
            : type == LogType.Assert ? LogSeverity.LogAssert : type == LogType.Warning ? LogSeverity.LogWarning : LogSeverity.LogInfo;
        if (severity >= autoReportLevel)
        {
            reporting = true;
            // A report is only a log line in this stub, where the Bugly agent would send it to its
            // service.
            Log("report " + severity + ": " + condition);
            reporting = false;
        }
    }
}
