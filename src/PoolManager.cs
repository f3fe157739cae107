/*
 * Keeps a per-type stack of reusable objects shared across the program. Get pops the most recently
 * released object or makes a new one, and Release pushes one back. A hash set rejects an object
 * that is already in the pool, and pool changes are locked on the list.
 */
using System.Collections.Generic;
using System;

public static class PoolManager<T> where T : new()
{
    // Global pool
    private static readonly List<T> pool = new List<T>();
    private static readonly HashSet<T> inPool = new HashSet<T>();

    public static T Get()
    {
        lock (pool)
        {
            // Released objects come back as they were, since nothing resets them. When the pool is
            // empty, a value type returns default(T) and a reference type gets a new instance.
            if (pool.Count > 0)
            {
                T tmp = pool[pool.Count - 1];
                pool.RemoveAt(pool.Count - 1);
                inPool.Remove(tmp);
                return tmp;
            }
            else
            {
                // 不可用构造函数 用new不知道C#怎么弄的
                return default(T) != null ? default(T) : Activator.CreateInstance<T>();
            }
        }
    }

    public static void Release(T t)
    {
        lock (pool)
        {
            // Uses the type's equality, so two equal value-type values count as the same entry and
            // the second release throws.
            if (!inPool.Add(t))
            {
                throw new InvalidOperationException("You are trying to pool a list twice. Please make sure that you only pool it once.");
            }
            pool.Add(t);
        }
    }

    public static void DiposeObjectList(List<T> objects)
    {
        if (objects != null)
        {
            int length = objects.Count;
            for (int i = 0; i < length; ++i)
            {
                // A duplicate throws partway through, leaving the list uncleared.
                PoolManager<T>.Release(objects[i]);
            }

            objects.Clear();
        }
    }
    /// <summary>Clear all lists in this pool</summary>
    public static void Clear()
    {
        lock (pool)
        {
            inPool.Clear();
            pool.Clear();
        }
    }

    /// <summary>Number of lists currently in the pool</summary>
    public static int GetSize()
    {
        return pool.Count;
    }
}
