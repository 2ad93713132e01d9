/*
 * Stores string keys in a ternary search tree where a key can carry several values, and answers
 * exact lookups, sorted key lists and prefix queries. Add builds the path one character per level,
 * Get walks it without changes, and the queries use Get to reach a prefix's node, then a
 * left-self-mid-right traversal that yields keys in ascending ordinal order. A node ends a key
 * only when its value array is non-null.
 */
using UnityEngine;
using System.Collections.Generic;

namespace DorveRo.MyVegas.Mobile.DataStructures
{
    public class TernaryTreeNode<T>
    {
        /// <summary>
        /// Character tested here; left and right hold smaller and larger characters at the same key
        /// position, mid the next position.
        /// </summary>
        internal char c;
        internal TernaryTreeNode<T> left, mid, right;
        /// <summary>
        /// All values added under the key ending here, in insertion order; adding the same key
        /// again appends.
        /// </summary>
        internal T[] val;

        public TernaryTreeNode()
            : this('\0')
        {
        }

        public TernaryTreeNode(char nodeChar)
        {
            c = nodeChar;
            val = null;
            left = mid = right = null;
        }
    }

    public class TernaryTreeSearch<T> : ITernarySearchTree<T> {

        private TernaryTreeNode<T> root;
        /// <summary>
        /// Distinct keys only; re-adding an existing key leaves it unchanged.
        /// </summary>
        public int Count { get; private set; }

        public bool Contains(string key)
        {
            TernaryTreeNode<T> temp = Get(root, key);
            // Get may return a node that only lies on a longer key's path: with only "cat" stored,
            // "ca" is not contained.
            return temp != null && temp.val != null;
        }

        //returns a list of all keys - strings created via DFS search is used to generate permutations for all keys in the dictionary. 
        public IEnumerable<string> Keys
        {
            get
            {
                Queue<string> permutations = new Queue<string>();
                // After adding "cat", "car" and "dog" the queue yields car, cat, dog.
                NeighborSearch(root, string.Empty     , permutations);
                return permutations;
            }
        }
		
		public T[] this[string key]
		{
			get
			{
				TernaryTreeNode<T> temp = Get(root, key);
				// Missing keys and prefix-only nodes both give null.
				if ( temp == null ) return default( T[] );
				return temp.val;
			}
		}
        
        //returns generated keys that match prefix
        public IEnumerable<string> GetPrefixMatches(string prefix)
        {
            if ( string.IsNullOrEmpty(prefix) )
            {
                PSLog.LogError("Can't search prefix match on empty or null string! Please pass a valid value");
                // Unlike PrefixSearch, which returns an empty queue here, this returns null.
                return null;
            }

            Queue<string> permutations = new Queue<string>();
            TernaryTreeNode<T> node = Get(root, prefix);
            if (node == null)
                return permutations;

            // The prefix counts when it is itself a key; the traversal starts at mid because the
            // prefix's last character is already consumed, so with "car" and "cat" stored, "ca"
            // yields car then cat.
            if (node.val != null)
                permutations.Enqueue(prefix);

            NeighborSearch(node.mid, prefix, permutations);
            return permutations;
        }

        public IEnumerable<T> PrefixSearch(string prefix)
        {
            if ( string.IsNullOrEmpty(prefix) )
            {
                PSLog.LogError("Can't search for index keys with a null or empty prefix!");
                return new Queue<T>();
            }

            Queue<T> resultList = new Queue<T>();
            TernaryTreeNode<T> startNode = Get(root, prefix);
            if (startNode == null)
                return resultList;

            if (startNode.val != null)
                foreach (T t in startNode.val)
                    resultList.Enqueue(t);

            // Values come grouped by key in ascending order, each key's values in insertion order.
            GetVals(startNode.mid, prefix, resultList);
            return resultList;
        }

        private void GetVals(TernaryTreeNode<T> rootNode, string prefix, Queue<T> keys)
        {
            if (rootNode == null) return;

            GetVals(rootNode.left, prefix, keys);

            if (rootNode.val != null)
                foreach (T t in rootNode.val)
                    keys.Enqueue(t);

            GetVals(rootNode.mid, prefix + rootNode.c, keys);
            GetVals(rootNode.right, prefix, keys);
        }

        //Depth First O(n) lookup
        private void NeighborSearch(TernaryTreeNode<T> rootNode, string prefix, Queue<string> permutations)
        {
            if (rootNode == null) return;

            NeighborSearch(rootNode.left, prefix, permutations);

            if (rootNode.val != null)
                permutations.Enqueue(prefix + rootNode.c);

            // Only mid moves to the next key position, so only it appends this node's character.
            NeighborSearch(rootNode.mid, prefix + rootNode.c, permutations);
            NeighborSearch(rootNode.right, prefix, permutations);
        }

        public void Add(string key, T nodeValue)
        {
            if ( string.IsNullOrEmpty(key) )
            {
                PSLog.LogError("Can't add null or empty string to the Tree!");
                return;
            }

            // Checked before inserting, since afterwards the key would always be present.
            if (!Contains(key))
                Count++;

            Add(key, nodeValue, 0, ref root);
        }

        private void Add(string key, T nodeValue, int charIndex, ref TernaryTreeNode<T> parentNode)
        {
            if (charIndex >= key.Length)
                throw new System.ArgumentOutOfRangeException("Index of char is greater than the length of the key!");

            char currentChar = key[charIndex];

            // The ref parameter links a newly created node straight into its parent's field.
            if (parentNode == null)
            {
                parentNode = new TernaryTreeNode<T>(currentChar);
            }

            // Char subtraction orders by UTF-16 code, the same order Get uses.
            int compareValue = currentChar - parentNode.c;

            if (compareValue < 0)
            {
                Add(key, nodeValue, charIndex, ref parentNode.left);
            }
            else if (compareValue > 0)
            {
                Add(key, nodeValue, charIndex, ref parentNode.right);
            }
            else
            {
                // Last character reached, so the value is stored here instead of descending.
                if (charIndex + 1 == key.Length)
                {
                    if (parentNode.val == null)
                        parentNode.val = new T[] { nodeValue };
                    else
                    {
                        System.Array.Resize(ref parentNode.val, parentNode.val.Length + 1);
                        parentNode.val[parentNode.val.Length - 1] = nodeValue;
                    }
                    return;
                }

                Add(key, nodeValue, ++charIndex, ref parentNode.mid);
            }
        }

        private TernaryTreeNode<T> Get(TernaryTreeNode<T> root, string key)
        {
            if ( string.IsNullOrEmpty(key) )
            {
                PSLog.LogError("Can't search for a null or empty string!");
                return null;
            }

            if (root == null)
                return null;

            int index = 0;
            string currentChar = key[index].ToString ();

            TernaryTreeNode<T> current = root;
            int result = 0;

            while (current != null)
            {

                // Lookup compares one-character strings by raw char code, matching insertion.
                result = string.CompareOrdinal(currentChar, current.c.ToString());

                if (result < 0)
                    current = current.left;
                else if (result > 0)
                    current = current.right;
                else
                {
                    // Returned even when val is null; callers decide whether it ends a key.
                    if (++index == key.Length)
                        return current;

                    current = current.mid;
                    currentChar = key[index].ToString ();
                }
            }

            return null;
        }
    }
}
