/*
 * Every level formats through Format and writes to the Unity console; Error also takes a raw
 * object, and Exception logs the exception itself.
 */
using System;
using UnityEngine;

/// <summary>
/// The game's main logger: formats a message and writes it to the log.
/// </summary>
public static class GLogger
{
    internal static string Format(string fmt, object[] args)
    {
        // With no arguments the text is logged as it is, so braces in it are not parsed: Info("a
        // {0}") prints "a {0}".
        if (fmt == null || args == null || args.Length == 0)
        {
            return fmt;
        }
        return string.Format(fmt, args);
    }

    public static void Info(string fmt, params object[] args)
    {
        Debug.Log(Format(fmt, args));
    }

    public static void Warning(string fmt, params object[] args)
    {
        Debug.LogWarning(Format(fmt, args));
    }

    public static void Error(object msg)
    {
        Debug.LogError(msg);
    }

    public static void Error(string fmt, params object[] args)
    {
        Debug.LogError(Format(fmt, args));
    }

    public static void Exception(Exception e)
    {
        Debug.LogException(e);
    }

    public static void Assert(bool condition)
    {
        if (!condition)
        {
            // A failed check only logs; execution goes on.
            Debug.LogError("Assertion failed");
        }
    }
}
