/*
 * Caches one downloaded file on disk and remembers its version in PlayerPrefs. ReadThrough, run as
 * a coroutine, returns the stored copy when the saved version matches and the file exists.
 * Otherwise it downloads from the URL, writes the file and records the version. Data then holds
 * the bytes, or null after a download error.
 */
using UnityEngine;
using System.IO;
using System.Collections;
using System;
using System.Diagnostics;

namespace DorveRo.LiteConfig {

    public class FileCache {
        #region Public Variables
        readonly int version;
        readonly String url;
        readonly String name;
        #endregion
        #region Constructor
        public FileCache(int version, String url, string name) {
            this.version = version;
            this.url = url;
            this.name = name;
        }

        #endregion

        public byte[] Data {
            get;
            private set;
        }

        #region Load data after or before donwload the file.
        public IEnumerator ReadThrough() {//read from the path. (if the version is diffrent this will catch again)
            string path = Application.persistentDataPath + "/" + name + ".dat";

            byte[] data = LoadCached(version, path);
            if (data != null) {
                Trace.TraceInformation("Using cached " + name + "data version " + version);

                this.Data = data;
                yield break;
            }
            Trace.TraceInformation("Downloading " + name + "data version {0} from url {1}", version, url);
            WWW www = new WWW(url);
            yield return www;
            if (www.error != null) {
                Trace.TraceError("Download error: {0}", www.error);
                this.Data = null;
                yield break;
            }

            this.Data = www.bytes;
            // The file is written before the version is saved, so a version is recorded only after
            // the write completes.
            File.WriteAllBytes(path, this.Data);//saving the file
            SaveVersion();//assing the version for the path
        }

        private byte[] LoadCached(int version, String path) {
            if (GetVersion() != version) {
                return null;
            }
            if (!File.Exists(path)) {
                return null;
            }
            return File.ReadAllBytes(path);
        }
        #endregion

        #region Versioning
        string VersionKey { get { return BuildVersionKey(name); } }

        private int GetVersion() {
            // A missing key reads as version 0, so a request for version 0 uses any existing file.
            return !PlayerPrefs.HasKey(VersionKey) ? 0 : PlayerPrefs.GetInt(VersionKey);
        }

        private void SaveVersion() {
            PlayerPrefs.SetInt(VersionKey, version);
            PlayerPrefs.Save();
        }

        /// <summary>
        /// Deleting the key makes the next ReadThrough with a nonzero version download again, even
        /// if the file is still present.
        /// </summary>
        public static void ClearVersion(String name) {
            PlayerPrefs.DeleteKey(BuildVersionKey(name));
        }

        private static String BuildVersionKey(String name) {
            return name + "_version";
        }
        #endregion
    }
}
