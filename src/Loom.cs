/*
 * Runs work on the thread pool and hands callbacks back to the main thread. QueueOnMainThread
 * appends to a locked static list, and Update, running on the main thread, moves that list into
 * m_Running before running each action. Initialize creates a GameObject, so its first call must
 * happen on the main thread.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using UnityEngine;

/// <summary>
/// Runs work on a pool thread and hands results back to the main thread, where its component
/// runs the queued actions each frame.
/// </summary>
public class Loom : MonoBehaviour
{
    private static Loom _current;
    private static readonly List<Action> _queue = new List<Action>();
    private readonly List<Action> m_Running = new List<Action>();

    public static void Initialize()
    {
        if (_current == null)
        {
            GameObject go = new GameObject("Loom");
            DontDestroyOnLoad(go);
            _current = go.AddComponent<Loom>();
        }
    }

    public static void RunAsync(Action action)
    {
        Initialize();
        // An exception in the work does not escape on the pool thread; it is queued and logged on
        // the main thread.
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
        lock (_queue)
        {
            _queue.Add(action);
        }
    }

    void Update()
    {
        lock (_queue)
        {
            // The actions are copied out under the lock and run outside it. Actions they queue
            // land in _queue and run on the next frame, not this one.
            m_Running.AddRange(_queue);
            _queue.Clear();
        }
        foreach (Action action in m_Running)
        {
            // One failing action is logged, and the rest still run.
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
