/*
 * A generic search tree keyed by strings, with insertion, membership checks, lookup of an array of
 * values per key, and prefix queries that return keys or values.
 */
using System.Collections.Generic;

namespace DorveRo.MyVegas.Mobile.DataStructures
{
    public interface ITernarySearchTree<T>
    {
        T[] this[string key] { get; }

        bool Contains(string key);

        void Add(string key, T nodeValue);

        IEnumerable<string> GetPrefixMatches(string prefix);

        IEnumerable<T> PrefixSearch(string prefix);
    }
}
