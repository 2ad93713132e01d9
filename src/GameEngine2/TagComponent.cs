using System.Collections.Generic;
using UnityEngine;

namespace GameEngine2
{
    /// <summary>
    /// Registers its GameObject under a string tag for lookup from anywhere.
    /// </summary>
    public class TagComponent : MonoBehaviour
    {
        #region public variables
        public string Tag;
        public bool DisableAfterInit;

        /// <summary>
        /// Indicates if object should be automatically initialized on Awake().
        /// </summary>
        public bool ShouldInitializeOnAwake;        
        #endregion

        #region private variables
        /// <summary>
        /// Static, so entries outlive scenes; a destroyed object remains registered under its tag.
        /// </summary>
        private static Dictionary<string, GameObject> TagDictionary = new Dictionary<string, GameObject>();
        #endregion

        public void Awake()
        {
            if (ShouldInitializeOnAwake) Init();
        }

        /// <summary>
        /// Used to add this object to a dictionary of this types of objects
        /// </summary>
        public void Init()
        {
            if (Tag != null)
            {
                // A later object with the same tag replaces the earlier one.
                TagDictionary[Tag] = this.gameObject;
                // Deactivation happens only when a tag is set.
                this.gameObject.SetActive(!DisableAfterInit);
            }            
        }

        /// <summary>
        /// Giving a tag as a string in return gives you the respective game object.
        /// </summary>
        /// <param name="tag"></param>
        /// <returns></returns>
        public static GameObject GetObjectByTag(string tag)
        {
            // Returns null for unknown tags; a null tag throws.
            if (TagDictionary.ContainsKey(tag))
                return TagDictionary[tag];

            return null;
        }

        public static void ClearAllTaggedObjects()
        {
        }
    }
}
