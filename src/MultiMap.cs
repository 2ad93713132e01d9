/*
 * Maps each key to a list of values, creating the list on a key's first Add, and keeps a running
 * total of values across all keys. Add, RemoveKey and Remove change that total, by one value or by
 * a whole list's length.
 */
using System.Collections.Generic;

public class MultiMap<TKey, TListObject> {
    
    private Dictionary<TKey, List<TListObject>> multiMap = new Dictionary<TKey, List<TListObject>>();

    /// <summary>
    /// Running total across every list, e.g. Add(a,x), Add(a,y), Add(b,z) gives 3.
    /// </summary>
    private int count = 0;
    public int Count
    {
        get
        {
            return count;
        }
        set { }
    }

    public List<TListObject> Add(TKey key, TListObject obj) {

        List<TListObject> objList;

        if (multiMap.ContainsKey(key))
        {
            objList = multiMap[key];
            objList.Add(obj);
        }
        else
        {
            objList = new List<TListObject>();
            objList.Add(obj);
            multiMap.Add(key, objList);
        }
        count++;

        // Returns the list stored in the map, not a copy.
        return objList;
    }

    public bool RemoveKey(TKey key)
    {
        if (multiMap.ContainsKey(key) == false)
            return false;

        // The list's length is subtracted before the entry is dropped, while it can still be read.
        count -= multiMap[key].Count;
        return multiMap.Remove(key);
    }

    public bool Remove(TKey key, TListObject obj) {
        if (multiMap.ContainsKey(key) == false)
            return false;

        List<TListObject> objList = multiMap[key];
        // Removes only the first equal value, and the key stays in the map even when its list
        // becomes empty.
        bool removed = objList.Remove(obj);
        if (removed)
            count--;
        return removed;
    }

    public List<TListObject> GetValueList(TKey key) {
        List<TListObject> objList;

        if (multiMap.ContainsKey(key) == false)
        {
            // A missing key gets a new empty list that is not stored, so adding to it leaves the
            // map unchanged.
            objList = new List<TListObject>();
        }
        else
        {
            objList = multiMap[key];
        }

        return objList;
    }

    public List<TKey> GetKeyList() {
        ICollection<TKey> keys = multiMap.Keys;

        // Keys are copied into a new list, so later changes to the map don't alter the returned
        // list.
        List<TKey> newKeys = new List<TKey>();

        foreach (TKey key in keys)
        {
            newKeys.Add(key);
        }

        return newKeys;
    }
}
