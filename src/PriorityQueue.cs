using System;
using System.Collections.Generic;

/// <summary>
/// Priority queue where elements are ordered in
/// ascending ordered according to comparison of keys.
/// </summary>
public class PriorityQueue<TValue> : PriorityQueue<TValue, int> 
{

}

/// <summary>
/// Priority queue where elements are ordered in
/// ascending ordered according to comparison of keys.
/// </summary>
public class PriorityQueue<TValue, TPriority> where TPriority : IComparable
{
    // We use a sorted dictionary to hold our items 
    private SortedDictionary<TPriority, Queue<TValue>> dict = 
        new SortedDictionary<TPriority, Queue<TValue>>();

    /// <summary>
    /// The number of elements in the priority queue.
    /// </summary>
    public int Count { get; private set; }

    /// <summary>
    /// Whether the priority queue is empty or not.
    /// </summary>
    public bool Empty {
        get {
            return Count == 0;
        }
    }

    /// <summary>
    /// Enqueue a value with the default priority.
    /// </summary>
    /// <param name="val">The value to enqueue.</param>
    public void Enqueue(TValue val)
    {
        // Uses default(TPriority), which is 0 for int.
        Enqueue(val, default(TPriority));
    }

    /// <summary>
    /// Enqueue a value with a specified priority
    /// </summary>
    /// <param name="val">The value to enqueue.</param>
    /// <param name="pri">The priority of the value being queued.</param>
    public void Enqueue(TValue val, TPriority pri)
    {
        // Count tracks values across all buckets, not the number of priorities.
        Count++;

        //create the priority queue on first use
        if (!dict.ContainsKey(pri))
        {
            dict.Add(pri, new Queue<TValue>());
        }

        // Equal priorities dequeue first in, first out through their shared bucket.
        dict[pri].Enqueue(val);
    }

    /// <summary>
    /// Dequeue the next item from the priority queue.
    /// </summary>
    /// <returns>The value retrieved.</returns>
    public TValue Dequeue()
    {
        // An empty queue returns default(TValue) rather than throwing, so a stored default is
        // indistinguishable from empty.
        if (Count <= 0)
        {
            return default(TValue); //queue is empty
        }
        Count--;


        //find the highest priority queue
        TPriority key = default(TPriority);
        Queue<TValue> queue = null;
        // The loop ends on the last key of the ascending dictionary, so the largest priority is
        // dequeued first.
        foreach (var pair in dict)
        {
            key = pair.Key;
            queue = pair.Value;
        }


        //if the queue is now empty, remove it
        if (queue.Count == 1)
        {
            dict.Remove(key);
        }

        return queue.Dequeue();
    }

    /// <summary>
    /// Dequeue all entries with the given priority
    /// </summary>
    /// <param name="priority">The priority to remove.</param>
    public void DequeueWithPriority(TPriority priority)
    {
        if (Count > 0 && dict.ContainsKey(priority))
        {
            // Count drops by the whole bucket, keeping it equal to the total value count.
            Count -= dict[priority].Count;
            dict.Remove(priority);
        }
    }

    /// <summary>
    /// Clears the priority queue.
    /// </summary>
    public void Clear()
    {
        dict.Clear();
        Count = 0;
    }
}
