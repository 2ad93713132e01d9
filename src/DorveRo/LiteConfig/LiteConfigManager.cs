/*
 * Polls a version URL and, whenever the returned number differs from the loaded one, fetches that
 * version's config through a FileCache, deserializes it and passes it to the caller's callback.
 * LoadConfig starts an endless coroutine, using StartCoroutine from the base class, that runs
 * LoadVersion and then waits for the poll interval. Version advances only after a successful
 * deserialize, so a failed load is tried again on the next poll.
 */
using UnityEngine;
using System;
using System.Text;
using System.Collections;
using System.Diagnostics;

namespace DorveRo.LiteConfig {
    public class LiteConfigManager : Singleton<ILiteConfig, LiteConfigManager>, ILiteConfig {

        #region Write Downloaded Configuration
        const String FileName = "liteconfig";

        public int Version { get; private set; }
		#endregion

		#region Write and Read from key LiteConfig in PlayerPrefs
		public static string LocalConfigPath {
            get {
                return PlayerPrefs.GetString(LocalPathKey);
            }
            // A null or empty value deletes the key instead of storing it.
            set {
                if (string.IsNullOrEmpty(value)) {
                    PlayerPrefs.DeleteKey(LocalPathKey);
                } else {
                    PlayerPrefs.SetString(LocalPathKey, value);
                }
            }
        }

        public LiteConfigManager() { }

        public void LoadConfig<T>(String versionUrl, String configUrlTemplate, TimeSpan pollInterval, IDeserializer deserializer, Action<T> onConfigReady) {
            StartCoroutine(UpdateConfigLoop(versionUrl, configUrlTemplate, pollInterval, deserializer, onConfigReady));
        }

        IEnumerator UpdateConfigLoop<T>(String versionUrl, String configUrlTemplate, TimeSpan pollInterval, IDeserializer deserializer, Action<T> onConfigReady) {
            while (true) {
                yield return StartCoroutine(LoadVersion(versionUrl, configUrlTemplate, deserializer, onConfigReady));
                yield return new WaitForSeconds((float)pollInterval.TotalSeconds);
            }
        }

        IEnumerator LoadVersion<T>(String versionUrl, String configUrlTemplate, IDeserializer deserializer, Action<T> onConfigReady) {
            Trace.TraceInformation("Loading LiteConfig version from {0}", versionUrl);
            WWW www = new WWW(versionUrl);
            yield return www;
            if (www.error != null) {
                Trace.TraceError("Error downloading {0}: {1}", versionUrl, www.error);
                yield break;
            }

            int newVersion;
            if (!Int32.TryParse(www.text, out newVersion)) {
                Trace.TraceError("Error parsing version");
                yield break;
            }

            // Version starts at 0, so a fetched version of 0 is skipped just like an unchanged
            // one.
            if (newVersion == Version) {
                yield break;
            }

            // The template is filled with the version, so "cfg{0}.json" with version 7 gives
            // "cfg7.json". All versions share one cache file name, so a new version overwrites the
            // previous file.
            FileCache fileCache = new FileCache(newVersion, String.Format(configUrlTemplate, newVersion), FileName);
            // The callback is wrapped so that exceptions from the caller's code are logged there
            // and never reach the catch in LoadFile, which then handles only deserialization
            // failures.
            yield return StartCoroutine(LoadFile(fileCache, newVersion, deserializer, (T config) => OnConfigReady(config, onConfigReady), true));
        }

        void OnConfigReady<T>(T config, Action<T> onConfigReady) {
            try {
                onConfigReady(config);
            } catch (Exception e) {
                Trace.TraceError("Unhandled exception in the onConfigReady callback given to LiteConfig: {0}", e);
            }
        }

        IEnumerator LoadFile<T>(FileCache fileCache, int newVersion, IDeserializer deserializer, Action<T> onConfigReady, bool retry) {
            yield return StartCoroutine(fileCache.ReadThrough());
            if (fileCache.Data == null) {
                yield break;
            }
            try {
                T config = deserializer.Deserialize<T>(fileCache.Data);
                onConfigReady(config);
            } catch (Exception e) {
                Trace.TraceError("Error parsing config: {0}", e);
                // Clearing the saved version makes the retry's ReadThrough download a fresh copy
                // instead of rereading the same bad file. The retry runs only once because it
                // passes retry as false, and it is not awaited.
                ClearVersion();
                if (retry) {
                    StartCoroutine(LoadFile(fileCache, newVersion, deserializer, onConfigReady, false));
                }
                yield break;
            }

            Version = newVersion;
            Trace.TraceInformation("LOADED CONFIG VERSION " + Version);
        }

        public static void ClearVersion() {
            FileCache.ClearVersion(FileName);
		}
		const String LocalPathKey = "LITECONFIG_LOCAL_PATH";


		#endregion
	}
}
