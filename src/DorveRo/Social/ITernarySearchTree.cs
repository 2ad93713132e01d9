/*
 * A string-keyed lookup with exact containment, single-value adds, an indexer returning an array
 * of T per key, and prefix searches over keys or values.
 */
using System.Collections.Generic;

namespace DorveRo.Social
{
    public interface ITernarySearchTree<T>
    {
        bool Contains(string key);

        void Add(string key, T nodeValue);
        T[] this[string key] { get; }

        IEnumerable<string> GetPrefixMatches(string prefix);
        IEnumerable<T> PrefixSearch(string prefix);
    }
}
