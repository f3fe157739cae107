// Debug output of the push-service helpers, written through UnityEngine.Debug.
public static class Debugger
{
    public static void Log(object msg)
    {
        UnityEngine.Debug.Log(msg);
    }
}
