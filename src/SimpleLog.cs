using UnityEngine;

/// <summary>
/// A small debug logger.
/// </summary>
public static class SimpleLog
{
    public static void Debug(object msg)
    {
        UnityEngine.Debug.Log(msg);
    }
}
