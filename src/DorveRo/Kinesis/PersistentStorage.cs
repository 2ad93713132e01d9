/*
 * Keeps the queued record text as one PlayerPrefs string under StorageKey; reading a key that was
 * never written returns an empty string.
 */
using UnityEngine;

namespace DorveRo.Kinesis{
    /// <summary>
    /// Persistance storage for the Kinesis manager.
    /// </summary>
    class PersistentStorage : ILocalStorage
    {
        #region Public Properties

        #region Public Variables
        public string StorageKey = "DorveRo.Kinesis.RecordQueue";
        #endregion

        #region Local Variables
        public string Data {
            get {
                return PlayerPrefs.GetString(this.StorageKey);
            }

            set {
                PlayerPrefs.SetString(this.StorageKey, value);
            }
        }
        #endregion

        #endregion
    }
}
