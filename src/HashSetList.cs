using System.Collections.Generic;

/// <summary>
/// A keyed slot table for XPathfinder's open and closed lists: one slot per node ID.
/// </summary>
public class HashSetList<T> where T : class
{
    private readonly T[] mSlots;
    private readonly List<int> mUsedKeys = new List<int>();

    public HashSetList(int size)
    {
        mSlots = new T[size];
    }

    // A null value empties the slot.
    public void Add(int key, T value)
    {
        if (value != null && mSlots[key] == null)
        {
            mUsedKeys.Add(key);
        }
        mSlots[key] = value;
    }

    public T Get(int key)
    {
        return key >= 0 && key < mSlots.Length ? mSlots[key] : null;
    }

    public void Dispose()
    {
        for (int i = 0; i < mUsedKeys.Count; i++)
        {
            mSlots[mUsedKeys[i]] = null;
        }
        mUsedKeys.Clear();
    }
}
