/// <summary>
/// Stand-in for the report to the app monitoring service: it only logs the report.
/// </summary>
public static class UpdateAPMSender
{
    public static void Send(int code, string msg)
    {
        GLogger.Warning("APM report {0}: {1}", code, msg);
    }
}
