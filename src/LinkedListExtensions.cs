/*
 * Removes, in one pass, every linked-list node whose value satisfies the predicate.
 */
using System.Collections.Generic;

public static class LinkedListExtensions
{
    public static void RemoveAll<T>(this LinkedList<T> linkedList, System.Func<T, bool> predicate)
    {
        var next = linkedList.First;
        while (next != null)
        {
            var node = next;
            // Read before removal, since a removed node's Next is null.
            next = next.Next;
            if (predicate(node.Value))
                linkedList.Remove(node);

        }
    }
}
