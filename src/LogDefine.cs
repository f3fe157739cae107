/// <summary>
/// Tags that prefix tagged log lines.
/// </summary>
public static class LogDefine
{
    public const string LOG_TAG = "Game";
}
