// Runs work on a pool thread and hands results back to the main thread, where its component
// runs the queued actions each frame.
using System;
using System.Collections.Generic;
using System.Threading;
using UnityEngine;

public class Loom : MonoBehaviour
{
    private static Loom s_Current;
    private static readonly List<Action> s_Queue = new List<Action>();
    private readonly List<Action> m_Running = new List<Action>();

    public static void Initialize()
    {
        if (s_Current == null)
        {
            GameObject go = new GameObject("Loom");
            DontDestroyOnLoad(go);
            s_Current = go.AddComponent<Loom>();
        }
    }

    public static void RunAsync(Action action)
    {
        Initialize();
        ThreadPool.QueueUserWorkItem(_ =>
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                QueueOnMainThread(() => GLogger.Exception(e));
            }
        });
    }

    public static void QueueOnMainThread(Action action)
    {
        Initialize();
        lock (s_Queue)
        {
            s_Queue.Add(action);
        }
    }

    void Update()
    {
        lock (s_Queue)
        {
            m_Running.AddRange(s_Queue);
            s_Queue.Clear();
        }
        foreach (Action action in m_Running)
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                GLogger.Exception(e);
            }
        }
        m_Running.Clear();
    }
}
