// Tags that prefix tagged log lines.
public static class LogDefine
{
    public const string LOG_TAG = "Game";
}
