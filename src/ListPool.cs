using System.Collections.Generic;

/// <summary>
/// Shared pool of reusable lists, one pool for each element type T. Every pool access is guarded by
/// a lock on the pool list.
/// </summary>
public static class ListPool<T>
{
    // Global pool
    private static readonly List<List<T>> pool = new List<List<T>>();
    private static readonly HashSet<List<T>> inPool = new HashSet<List<T>>();
    /// <summary>
    /// Claim(int) looks at most at this many lists, counted from the end. The search stays short
    /// however large the pool grows.
    /// </summary>
    const int MaxCapacitySearchLength = 8;

    /// <summary>
    /// Claim a list from the pool. If the pool is empty a new list will be allocated.
    /// After usage, this list should be released using the <see cref="Release"/> method.
    /// </summary>
    public static List<T> Claim()
    {
        lock (pool)
        {
            if (pool.Count > 0)
            {
                // Taking from the end means RemoveAt does not shift the remaining items.
                List<T> ls = pool[pool.Count - 1];
                pool.RemoveAt(pool.Count - 1);
                inPool.Remove(ls);
                return ls;
            }
            else
            {
                return new List<T>();
            }
        }
    }

    /// <summary>
    /// Claim a list with a specified minimum capacity.
    /// After usage, this list should be released using the <see cref="Release"/> method.
    /// </summary>
    public static List<T> Claim(int capacity)
    {
        lock (pool)
        {
            List<T> candidate = null;
            int candidateIndex = -1;

            // Loop through the 8 last items in the pool the the first with a capacity of at least equal to #capacity
            // If none was found, we take the list with the highest capacity, i.e the last one we found
            // We limit ourselves to max 8 iterations to avoid too long search times
            for (int i = 0; i < pool.Count && i < MaxCapacitySearchLength; i++)
            {
                // Counts back from the end, so i = 0 is the most recently released list.
                List<T> ls = pool[pool.Count-1 - i];
                if (ls.Capacity >= capacity)
                {
                    pool.RemoveAt(pool.Count-1 - i);
                    inPool.Remove(ls);
                    return ls;
                }
                else
                {
                    // No list was large enough so far. Keep the largest one seen, so its capacity
                    // can be raised instead of allocating a new list.
                    if (candidate == null || ls.Capacity > candidate.Capacity)
                    {
                        candidate = ls;
                        candidateIndex = pool.Count-1 - i;
                    }
                }
            }

            if (candidate == null)
            {
                return new List<T>(capacity);
            }
            else
            {
                // Released lists are cleared, so raising the capacity replaces an empty backing
                // array.
                candidate.Capacity = capacity;

                // Move the list to the end, we are about to remove it
                // This prevents an array copy
                pool[candidateIndex] = pool[pool.Count-1];

                // The last slot now duplicates the item moved into candidateIndex, so removing it
                // drops exactly the candidate. Pool order is not preserved.
                pool.RemoveAt(pool.Count - 1);
                inPool.Remove(candidate);
                return candidate;
            }
        }
    }

    /// <summary>
    /// Warmup the pool with a number of list pre-allocated.
    /// Allocating (count * size) bytes in the process
    /// </summary>
    public static void Warmup(int count, int size)
    {

        // C# locks are re-entrant, so the nested Claim and Release calls on this thread do not
        // block.
        lock (pool)
        {
            // Pre-allocate a list in an array to then release them and put them in the pool
            var arr = new List<T>[count];
            // All lists are claimed before any is released, so each Claim returns a different
            // list. For example, Warmup(4, 32) leaves at least 4 pooled lists of capacity 32 or
            // more.
            for (int i = 0; i < count; i++)
            {
                arr[i] = Claim(size);
            }
            for (int i = 0; i < count; i++)
            {
                Release(arr[i]);
            }
        }
    }

    /// <summary>
    /// Releases a list back into the pool. This will also clear the list.
    /// The released list should not be used anywhere else after the call to this method.
    /// </summary>
    public static void Release(List<T> list)
    {
        // The list keeps its capacity; only Count drops to zero.
        list.Clear();
        lock (pool)
        {
            if (!inPool.Add(list))
            {
                throw new System.InvalidOperationException("You are trying to pool a list twice. Please make sure that you only pool it once.");
            }
            pool.Add(list);
        }
    }

    /// <summary>Clear all lists in this pool</summary>
    public static void Clear()
    {
        lock (pool)
        {
            pool.Clear();
            inPool.Clear();
        }
    }

    /// <summary>Number of lists currently in the pool</summary>
    public static int GetSize()
    {
        // Read without the lock, so the count can be stale while other threads claim or release.
        return pool.Count;
    }
}
