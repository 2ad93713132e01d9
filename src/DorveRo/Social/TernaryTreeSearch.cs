/*
 * Maps string keys to one or more values in a ternary search tree. A key's values are kept in
 * insertion order in an array on the node of its last character. Add finds or creates nodes, going
 * left or right by ordinal character order and down the mid link for each matched character, and
 * Get follows that same path. Keys, GetPrefixMatches and PrefixSearch locate a node and then walk
 * its subtree left, self, mid, right, so keys come out in ordinal order. Count tracks distinct
 * keys, not values.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
namespace DorveRo.Social
{
    public class TernaryTreeSearch<T> : ITernarySearchTree<T>
    {
        /// <summary>
        /// Null until the first Add, which assigns it through the ref parameter.
        /// </summary>
        private TernaryTreeNode<T> root;

        /// <summary>
        /// Grows only when a key that was not already present is added; extra values for an
        /// existing key leave it unchanged.
        /// </summary>
        public int Count { get; private set; }

        /// <summary>
        /// Get returns the last character's node, whether or not values end there, so a key is
        /// contained only where values end.
        /// </summary>
        public bool Contains(string key)
        {
            var item = Get(root, key);
            return !(item == null) && item.val != null;
        }

        public IEnumerable<string> Keys
        {
            get
            {
                // On an empty tree NeighborSearch returns at once and the queue is empty.
                var allPartialMatches = new Queue<string>();
                NeighborSearch(root, string.Empty, allPartialMatches);
                return allPartialMatches;
            }
        }

        public T[] this[string key]
        {
            get
            {
                var value = Get(root, key);
                // Returns the node's own array, not a copy. It is null when the key is missing or
                // is only a prefix of longer keys.
                return value == null ? null : value.val;
            }
        }

        /// <summary>
        /// Gets the keys that perfectly prefix match the given key
        /// </summary>
        public IEnumerable<string> GetPrefixMatches(string prefix)
        {
            // A null or empty prefix gives null here, whereas PrefixSearch gives an empty queue.
            if (string.IsNullOrEmpty(prefix))
            {
                Trace.TraceError("Can't search prefix match on empty or null string! Please pass a valid value");
                return null;
            }
            var keys = new Queue<string>();
            var root = Get(this.root, prefix);
            if (root == null)
                return keys;
            // The left and right links of the prefix node belong to other keys, so only mid is
            // searched. Example: with keys car, cart and cat, prefix "ca" yields car, cart, cat.
            if (root.val != null)
                keys.Enqueue(prefix);
            NeighborSearch(root.mid, prefix, keys);
            return keys;
        }

        /// <summary>
        /// Gets the values for only perfect prefix matches.
        /// </summary>
        /// <param name="prefix">The Key to search for. Prefix Should be greater than 1</param>
        /// <returns>The values a given key maps to.</returns>
        public IEnumerable<T> PrefixSearch(string prefix)
        {
            if (string.IsNullOrEmpty(prefix))
            {
                Trace.TraceError("Can't search for index keys with a null or empty prefix!");
                return new Queue<T>();
            }
            var keys = new Queue<T>();
            var root = Get(this.root, prefix);
            if (root == null)
                return keys;
            if (root.val != null)
            {
                foreach (var x in root.val)
                    keys.Enqueue(x);
            }
            // Yields the prefix node's values first, then the values of every longer key, in key
            // order; each key's values stay in insertion order.
            GetVals(root.mid, prefix, keys);
            return keys;
        }

        /// <summary>
        /// Uses the same in-order walk as NeighborSearch but collects values instead of key
        /// strings.
        /// </summary>
        private void GetVals(TernaryTreeNode<T> rootNode, string prefix, Queue<T> keys)
        {
            if (rootNode == null)
                return;
            GetVals(rootNode.left, prefix, keys);
            if (rootNode.val != null)
            {
                foreach (var x in rootNode.val)
                    keys.Enqueue(x);
            }
            GetVals(rootNode.mid, prefix + rootNode.c, keys);
            GetVals(rootNode.right, prefix, keys);
        }

        /// <summary>
        /// Left and right siblings stand for other characters at the same position, so they keep
        /// the same prefix. Mid continues the key, so it appends this node's character. A node with
        /// values completes the key prefix + c.
        /// </summary>
        private void NeighborSearch(TernaryTreeNode<T> rootNode, string prefix, Queue<string> permutations)
        {
            if (rootNode == null)
                return;
            NeighborSearch(rootNode.left, prefix, permutations);
            if (rootNode.val != null)
                permutations.Enqueue(prefix + rootNode.c);
            NeighborSearch(rootNode.mid, prefix + rootNode.c, permutations);
            NeighborSearch(rootNode.right, prefix, permutations);
        }

        public void Add(string key, T nodeValue)
        {
            if (string.IsNullOrEmpty(key))
            {
                Trace.TraceError("Can't add null or empty string to the Tree!");
                return;
            }
            // Must run before insertion, because after it the key would always be found.
            if (!Contains(key))
                ++Count;
            Add(key, nodeValue, 0, ref root);
        }

        private void Add(string key, T nodeValue, int charIndex, ref TernaryTreeNode<T> parentNode)
        {
            if (charIndex >= key.Length)
            {
                throw new ArgumentOutOfRangeException("Index of char is greater than the length of the key!");
            }
            char currentNodeChar = key[charIndex];
            if (parentNode == null)
            {
                // The new node takes the current character, so the comparison below is zero. The
                // ref parameter stores the node in its parent's link, or in root.
                parentNode = new TernaryTreeNode<T>(currentNodeChar);
            }
            // Char subtraction gives the ordinal difference, for example 'a' - 'c' = -2, so the
            // path goes left.
            var compareResult = currentNodeChar - (parentNode.c);
            if (compareResult < 0)
            {
                Add(key, nodeValue, charIndex, ref parentNode.left);
            }
            else if (compareResult > 0)
            {
                Add(key, nodeValue, charIndex, ref parentNode.right);
            }
            else
            {
                // On the last character the value is appended, and duplicates are kept: adding
                // ("cat", 1) twice gives [1, 1].
                if (charIndex + 1 == key.Length)
                {
                    if (parentNode.val == null)
                    {
                        parentNode.val = new T[] { nodeValue };
                    }
                    else
                    {
                        // Array.Resize allocates a new array, so an array returned earlier by the
                        // indexer does not show the added value.
                        Array.Resize(ref parentNode.val, parentNode.val.Length + 1);
                        parentNode.val[parentNode.val.Length - 1] = nodeValue;
                    }
                }
                else
                {
                    Add(key, nodeValue, charIndex + 1, ref parentNode.mid);
                }
            }
        }

        private TernaryTreeNode<T> Get(TernaryTreeNode<T> root, string key)
        {
            if (string.IsNullOrEmpty(key))
            {
                Trace.TraceError("Can't search for a null or empty string!");
                return null;
            }
            if (root == null)
                return null;
            var currentIndex = 0;
            var keyToSearch = key[currentIndex].ToString();
            var compareResult = 0;
            var parentNode = root;
            while (parentNode != null)
            {
                // Ordinal comparison of single characters uses the same order as the char
                // subtraction in Add, so the lookup follows the path taken on insertion.
                compareResult = string.CompareOrdinal(keyToSearch, parentNode.c.ToString());
                if (compareResult < 0)
                {
                    parentNode = parentNode.left;
                }
                else if (compareResult > 0)
                {
                    parentNode = parentNode.right;
                }
                else
                {
                    // Returns the node of the last character even when no key ends there, so
                    // callers check val.
                    if ((++currentIndex) == key.Length)
                    {
                        return parentNode;
                    }
                    else
                    {
                        parentNode = parentNode.mid;
                        keyToSearch = key[currentIndex].ToString();
                    }
                }
            }
            // Reached when some character of the key has no matching node.
            return null;
        }
    }
}
