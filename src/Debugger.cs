/// <summary>
/// Debug output of the push-service helpers.
/// </summary>
public static class Debugger
{
    public static void Log(object msg)
    {
        UnityEngine.Debug.Log(msg);
    }
}
