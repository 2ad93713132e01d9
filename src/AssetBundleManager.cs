/*
 * Resolves bundle names against a JSON asset manifest, gets Unity AssetBundles into the disk cache
 * or into memory, and hands assets to callbacks from coroutines, reading bundles of type resource
 * from Resources instead. Public static calls lowercase names and go through
 * StartBundleDownloadIfRequired or LoadBundleIfRequired, which build an AssetBundleLoadInfo from
 * the manifest and either enqueue it or start DownloadBundle at once. The queue runs one download
 * at a time, and each finished queued download dequeues itself and starts the next. Bundles
 * requested for loading end up in loadedBundles as AssetBundleRef entries, while download-only
 * bundles are unloaded right after download so only the cached copy stays. Asset loads count
 * themselves in loadingCount so that unload requests made meanwhile are deferred until the count
 * returns to zero.
 */
using UnityEngine;
using DorveRo.Network;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;

/// <summary>
/// Names stored in loadedBundles, downloadingBundles, queuedBundles and failedBundles are lowercase
/// because the paths that add to them receive lowercased names; methods that look names up exactly,
/// such as UnloadBundle and SetBundleRefPersistence, need lowercase input to match.
/// </summary>
public class AssetBundleManager : Manager
{
	/// <summary>
	/// Callback shapes for asset requests; the list form gets one entry per path whose load reached
	/// the callback, so it can be shorter than the list of requested paths.
	/// </summary>
	public delegate void AssetListLoadedCallback<T>(List<T> list);
	public delegate void AssetLoadedCallback<T> (T obj);

	/// <summary>
	/// One download or load request built by GetAssetBundleLoadInfo; loadAfterDownload decides
	/// whether DownloadBundle keeps the bundle in memory, and bypassLoadQueue starts the download
	/// at once instead of waiting for its turn in bundleLoadQueue.
	/// </summary>
	private class AssetBundleLoadInfo
	{
		public string bundleName;
		public string bundleUrl;
		public Hash128 bundleHash;
		public bool loadAfterDownload;
		public bool persistent;
		public bool bypassLoadQueue;
		/// <summary>
		/// Set by DownloadBundle while the request is in flight and cleared after disposal;
		/// GetBundleDownloadProgress reads its progress and error, and reports 0 while it is still
		/// null.
		/// </summary>
		public WWW downloader;

		public AssetBundleLoadInfo(string bundleName, string bundleUrl, Hash128 bundleHash, bool loadAfterDownload, bool persistent, bool bypassLoadQueue = false)
		{
			this.bundleName = bundleName;
			this.bundleUrl = bundleUrl;
			this.bundleHash = bundleHash;

			this.loadAfterDownload = loadAfterDownload;
			this.persistent = persistent;
			this.bypassLoadQueue = bypassLoadQueue;
		}
	}

	/// <summary>
	/// An in-memory bundle held in loadedBundles. loadingCount counts asset loads running in
	/// GetAssetFromBundleHelper, and shouldUnload marks an unload requested while that count was
	/// above zero; the last load to finish then calls UnloadBundle.
	/// </summary>
	private class AssetBundleRef
	{
		public string url;
		public Hash128 hash;
		public AssetBundle assetBundle;
		/// <summary>
		/// UnloadUnusedBundles skips persistent refs unless told to unload persistent bundles too;
		/// later load requests overwrite this flag with their own persistent argument.
		/// </summary>
		public bool persistent;
		public bool shouldUnload;
		public uint loadingCount;

		public AssetBundleRef(string url, Hash128 hash, AssetBundle assetBundle, bool persistent)
		{
			this.url = url;
			this.hash = hash;
			this.assetBundle = assetBundle;
			this.persistent = persistent;
		}
	}

	// Cache queued bundles to prevent downloading too many at once.
	private Queue<AssetBundleLoadInfo> bundleLoadQueue;
	// Whether or not a bundle is currently in the load queue.
	private bool queuedBundleLoadInProgress;
	// Cached decompressed AssetBundle's
	private Dictionary<string, AssetBundleRef> loadedBundles;
	// Bundles that are currently being downloaded. (Key is bundleName. Value is the bundle load info holding the downloader)
	private Dictionary<string, AssetBundleLoadInfo> downloadingBundles;
	// Bundles that have been queued to be downloaded or are currently being downloaded.
	private List<string> queuedBundles;
	// Bundles whose last load attempt failed.
	private List<string> failedBundles;
	// Parsed manifest info (local or downloaded).
	private Dictionary<string, object> manifest;

	public string manifestHash { get; private set; }
	public string manifestDate { get; private set; }

	private static AssetBundleManager instance;
	private static string BUNDLES_BASE_PATH = "Bundles";
	private static string MANIFEST_FILENAME_ROOT = "AssetManifest";
	private static string PLATFORM_TYPE = "Android";
	/// <summary>
	/// Evaluates to Bundles/AssetManifest-Android, which Initialize passes to Resources.Load.
	/// </summary>
	private static string CLIENT_MANIFEST_PATH = BUNDLES_BASE_PATH + "/" + MANIFEST_FILENAME_ROOT + "-" + PLATFORM_TYPE;
	// PlayerPrefs
	private static string PLAYER_PREFS_FAILED_BUNDLE_LOADS = "FailedBundleLoads";

	//---------------------------------------------------------------------//
	// Manifest key constants.
	//---------------------------------------------------------------------//
	public const string MANIFEST_META_KEY = "meta";
	/// <summary>
	/// Top-level manifest key whose value maps each bundle name to a dictionary holding the bundle
	/// keys below.
	/// </summary>
	public const string MANIFEST_BUNDLES_KEY = "bundles";
	public const string MANIFEST_CONFIGS_KEY = "configs";
	//---------------------------------------------------------------------//
	// Bundle key constants.
	//---------------------------------------------------------------------//
	public const string BUNDLE_TYPE_KEY = "type";
	/// <summary>
	/// An entry needs rootUrl, route and file to be downloadable; GetAssetBundleLoadInfo joins them
	/// in that order and lowercases the result, so A/ plus b/ plus C.bundle becomes a/b/c.bundle.
	/// </summary>
	public const string BUNDLE_ROOT_URL_KEY = "rootUrl";
	public const string BUNDLE_ROUTE_KEY = "route";
	public const string BUNDLE_FILE_KEY = "file";
	/// <summary>
	/// Parsed with Hash128.Parse and passed to the cache as the bundle version, so a changed value
	/// makes the cache fetch the bundle again.
	/// </summary>
	public const string BUNDLE_CRC_KEY = "crc";
	public const string BUNDLE_FOLDER_CRC_KEY = "folderCrc";
	public const string BUNDLE_FILES_KEY = "files";
	/// <summary>
	/// Values of an entry's type field: resource bundles are read through Resources, included
	/// bundles from the application's own files via GetBaseFilePath, and other types from rootUrl.
	/// </summary>
	public const string BUNDLE_TYPE_SYSTEM = "system";
	public const string BUNDLE_TYPE_RESOURCE = "resource";
	public const string BUNDLE_TYPE_INCLUDED = "included";
	public const string BUNDLE_TYPE_EXPORTED = "exported";
	public const string BUNDLE_TYPE_EXCLUDED = "excluded";

	/// <summary>
	/// Seconds of real time, measured through TimeManager.GetInstance().RealTime, that a wait may
	/// last before it reports failure.
	/// </summary>
	private const float DEFAULT_BUNDLE_LOAD_TIMEOUT = 60.0f;

	public static AssetBundleManager GetInstance()
	{
		return Manager.GetInstance<AssetBundleManager>(ref instance);
	}

	/// <summary>
	/// Collections must exist before any other member runs; if the local manifest cannot be read
	/// the method returns early, manifest stays null, and GetAssetBundleLoadInfo later logs that as
	/// an error.
	/// </summary>
	protected override void Initialize()
	{
		bundleLoadQueue = new Queue<AssetBundleLoadInfo>();
		loadedBundles = new Dictionary<string, AssetBundleRef>();
		downloadingBundles = new Dictionary<string, AssetBundleLoadInfo>();
		queuedBundles = new List<string>();
		failedBundles = new List<string>();

		//---------------------------------------------------------------------//
		// Load persistent storage of failed bundle loads from PlayerPrefs.
		//---------------------------------------------------------------------//
		string failedBundlesJson = PlayerPrefs.GetString(PLAYER_PREFS_FAILED_BUNDLE_LOADS);
		// DownloadBundle stores failures in PlayerPrefs as a JSON array of bundle names, so
		// bundles that failed in an earlier session count as failed until a new download attempt
		// removes them.
		if(!string.IsNullOrEmpty(failedBundlesJson))
		{
			List<object> failedBundleList = (List<object>)JSONWrapper.Deserialize(failedBundlesJson, JSONWrapper.JSONLibrary.MiniJSON);
			foreach(string failedBundleName in failedBundleList)
			{
				PSLog.LogWarning(this, "Adding previously failed bundle[" + failedBundleName + "] from PlayerPrefs to failedBundles");
				failedBundles.Add(failedBundleName);
			}
		}

		//---------------------------------------------------------------------//
		// Load and parse local asset manifest.
		//---------------------------------------------------------------------//
		TextAsset assetManifest = Resources.Load(CLIENT_MANIFEST_PATH) as TextAsset;
		if(assetManifest == null)
		{
			PSLog.LogError(this, "Unable to read bundle manifest[" + CLIENT_MANIFEST_PATH + "]!");
			return;
		}
		// The result must be a dictionary with a bundles key, because later lookups index
		// manifest[bundles] directly.
		manifest = JSONWrapper.Deserialize(assetManifest.ToString(), JSONWrapper.JSONLibrary.MiniJSON) as Dictionary<string, object>;
		if(manifest == null)
		{
			PSLog.LogError(this, "Unable to parse bundle manifest!");
		}
		// An empty hash keeps WaitForBundleInternal waiting until UpdateAssetManifestFromCdn
		// stores a non-empty one.
		manifestHash = string.Empty;
		manifestDate = string.Empty;
	}

	/// <summary>
	/// Stores the CDN hash and date, adds or overwrites one local manifest entry per CDN bundle,
	/// then raises the manifest-updated event.
	/// </summary>
	public void UpdateAssetManifestFromCdn(string rootUrl, AssetManifest manifestFromCdn)
	{
		PSLog.Log(this, "CDN Manifest: rootURL[" + rootUrl + "]");
		if(string.IsNullOrEmpty(manifestFromCdn.Meta._Hash))
		{
			Trace.TraceWarning("MANIFEST HASH IS MISSING! ASSETS WILL NOT BE LOADED FROM REMOTE!");
		}
		// The hash is stored even when empty, and single-bundle waits then keep waiting.
		manifestHash = manifestFromCdn.Meta._Hash;
		manifestDate = manifestFromCdn.Meta._Date;

		//---------------------------------------------------------------------//
		// Merge remote manifest data into main local manifest.
		//---------------------------------------------------------------------//
        var bundleManifest = manifest[MANIFEST_BUNDLES_KEY] as Dictionary<string, object>;
		foreach(KeyValuePair<string, AssetManifest.Bundle> bundle in manifestFromCdn.Bundles)
		{
			AssetManifest.Bundle bundleValue = bundle.Value;
			// The new entry replaces the whole local entry, so any files list the local manifest
			// had for that bundle is dropped and IsAssetInBundle then accepts any path for it.
			Dictionary<string, object> newBundle = new Dictionary<string, object>();
			newBundle.Add(BUNDLE_ROOT_URL_KEY, rootUrl);
			newBundle.Add(BUNDLE_TYPE_KEY, bundleValue.Type);
			newBundle.Add(BUNDLE_ROUTE_KEY, bundleValue.Route);
			newBundle.Add(BUNDLE_FILE_KEY, bundleValue.File);
			newBundle.Add(BUNDLE_CRC_KEY, bundleValue.Crc);
            if(!bundleManifest.ContainsKey(bundle.Key))
            {
                bundleManifest.Add(bundle.Key, newBundle);
            }
            else
            {
                bundleManifest[bundle.Key] = newBundle;
            }
		}

		EventManager.OnAssetManifestUpdated();
	}

	/// <summary>
	/// Compares assetPath case-insensitively against each entry of the bundle's files list. When
	/// the manifest gives no files list for the bundle, or has no entry for it, the answer is true
	/// and the load goes ahead.
	/// </summary>
	public bool IsAssetInBundle(string bundleName, string assetPath)
	{
		bool isFound = false;
		List<object> files = GetFilesInBundle(bundleName);
		if(files != null)
		{
			foreach(object file in files)
			{
				if(string.Compare(file.ToString(), assetPath, true) == 0)
				{
					isFound = true;
					break;
				}
			}
		}
		else
		{
			isFound = true;
		}
		return isFound;
	}

	/// <summary>
	/// Scans every manifest entry comparing names without regard to case and stops at the first
	/// match; a name with no entry yields false.
	/// </summary>
	private bool IsBundleOfType(string bundleName, string bundleType)
	{
		bool isTypeMatch = false;
		Dictionary<string, object> bundleManifest = manifest[MANIFEST_BUNDLES_KEY] as Dictionary<string, object>;
		if(bundleManifest == null)
		{
			PSLog.LogError(this, "Unable to find 'bundles' tag in manifest!");
		}
		else
		{
            var bundleManifestStringLower = bundleName.ToLower();
			foreach(KeyValuePair<string, object> bundleEntry in bundleManifest)
			{
				if(string.Compare(bundleManifestStringLower, bundleEntry.Key.ToLower(), true) == 0)
				{
					Dictionary<string, object> bundleInfo = bundleEntry.Value as Dictionary<string, object>;
					// A missing type key throws from the indexer; a type value that is not a
					// string becomes null and does not match.
					isTypeMatch = string.Compare(bundleInfo[BUNDLE_TYPE_KEY] as string, bundleType, true) == 0;
					break;
				}
			}
		}
		return isTypeMatch;
	}

	private bool IsResourceBundleInternal(string bundleName)
	{
		return IsBundleOfType(bundleName, BUNDLE_TYPE_RESOURCE);
	}

	private bool IsIncludedBundle(string bundleName)
	{
		return IsBundleOfType(bundleName, BUNDLE_TYPE_INCLUDED);
	}

	/// <summary>
	/// Builds a new load request from the first manifest entry whose key matches bundleName
	/// ignoring case; logs and returns null when the manifest or entry is missing or the entry
	/// lacks a required key.
	/// </summary>
	private AssetBundleLoadInfo GetAssetBundleLoadInfo(string bundleName, bool loadAfterDownload = false, bool persistent = false, bool bypassLoadQueue = false)
	{
		if(manifest == null)
		{
			PSLog.LogError("Asset bundle manifest is null, something went really wrong!");
			return null;
		}
		Dictionary<string, object> bundleManifest = manifest[MANIFEST_BUNDLES_KEY] as Dictionary<string, object>;
		if(bundleManifest == null)
		{
			PSLog.LogError(this, "Unable to find 'bundles' tag in manifest!");
		}
		else
		{
			// Always true here, so the condition below requires the crc key and the fallback
			// inside Hash128.Parse is not reached.
			bool requireFolderCRC = true;
			foreach(KeyValuePair<string, object> bundleEntry in bundleManifest)
			{
				if(string.Compare(bundleName, bundleEntry.Key, true) == 0)
				{
					Dictionary<string, object> bundleInfo = bundleEntry.Value as Dictionary<string, object>;
					if(bundleInfo == null)
					{
						PSLog.LogWarning("Unable to find a bundle object associated with the key: " + bundleName);
						break;
					}
					else if(bundleInfo.ContainsKey(BUNDLE_ROOT_URL_KEY) && bundleInfo.ContainsKey(BUNDLE_ROUTE_KEY) && bundleInfo.ContainsKey(BUNDLE_FILE_KEY) &&
					   (bundleInfo.ContainsKey(BUNDLE_CRC_KEY) || !requireFolderCRC))
					{
						// With rootUrl A/, route b/ and file C.bundle the URL is a/b/c.bundle;
						// DownloadBundle later adds the GetBaseFilePath prefix for included
						// bundles.
						return new AssetBundleLoadInfo(
							bundleName,
							((bundleInfo[BUNDLE_ROOT_URL_KEY] as string) + (bundleInfo[BUNDLE_ROUTE_KEY] as string) + (bundleInfo[BUNDLE_FILE_KEY] as string)).ToLower(),
							Hash128.Parse(bundleInfo.ContainsKey(BUNDLE_CRC_KEY) ? bundleInfo[BUNDLE_CRC_KEY] as string : "0"),
							loadAfterDownload,
							persistent,
							bypassLoadQueue
						   );
					}
					else
					{
						PSLog.Log("Bundle name: [" + bundleName + "] is missing a key. " + System.Environment.NewLine
							+ "  BUNDLE_ROOT_URL_KEY: " + bundleInfo.ContainsKey(BUNDLE_ROOT_URL_KEY) + System.Environment.NewLine
							+ "  BUNDLE_ROUTE_KEY: " + bundleInfo.ContainsKey(BUNDLE_ROUTE_KEY) + System.Environment.NewLine
							+ "  BUNDLE_FILE_KEY: " + bundleInfo.ContainsKey(BUNDLE_FILE_KEY) + System.Environment.NewLine
							+ "  BUNDLE_CRC_KEY: " + bundleInfo.ContainsKey(BUNDLE_CRC_KEY)
							);
						return null;
					}
				}
			}
		}
		PSLog.LogError(this, "Unable to find AssetBundle load info for bundleName[" + bundleName + "]");
		return null;
	}

	/// <summary>
	/// The queue head stays in bundleLoadQueue while its download runs, so this also reports a
	/// queued bundle that is currently downloading.
	/// </summary>
	private bool IsBundleInLoadQueue(string bundleName)
	{
		foreach(AssetBundleLoadInfo bundle in bundleLoadQueue)
		{
			if(string.Compare(bundleName, bundle.bundleName, true) == 0)
			{
				return true;
			}
		}
		return false;
	}

	private Coroutine WaitForBundleCoroutine(string bundleName, bool loadAfterDownload, bool persistent, bool bypassLoadQueue, System.Action<int> progressCallback, System.Action<bool> loadedCallback, float timeout = DEFAULT_BUNDLE_LOAD_TIMEOUT)
	{
		return StartCoroutine(WaitForBundleInternal(bundleName, loadAfterDownload, persistent, bypassLoadQueue, progressCallback, loadedCallback, timeout));
	}

	/// <summary>
	/// Drives one bundle to the cached state, or to the loaded state when loadAfterDownload is set,
	/// and reports the outcome once through loadedCallback. Phase one starts the download or load
	/// and waits while the name sits in queuedBundles, which DownloadBundle clears when it begins;
	/// phase two polls each frame until success, a recorded failure, a negative progress or the
	/// timeout.
	/// </summary>
	private IEnumerator WaitForBundleInternal(string bundleName, bool loadAfterDownload, bool persistent, bool bypassLoadQueue, System.Action<int> progressCallback, System.Action<bool> loadedCallback, float timeout = DEFAULT_BUNDLE_LOAD_TIMEOUT)
	{
		//---------------------------------------------------------------------//
		// Make sure the manifest has been downloaded from the CDN before attempting any download.
		//---------------------------------------------------------------------//
		while(string.IsNullOrEmpty(manifestHash))
		{
			yield return null;
		}

		//broke this out so that it can be called anywhere in the code without adding to the queue if not needed
		float startTime = TimeManager.GetInstance().RealTime;
		// startTime is taken after the manifest wait, so time spent waiting for the CDN manifest
		// does not count toward the timeout.
		if(!IsBundleDownloading(bundleName)) {
			if(!IsBundleCached(bundleName)) {
				StartBundleDownloadIfRequired(bundleName, loadAfterDownload, persistent, bypassLoadQueue);
			} else {
				// A cached bundle only needs loading; LoadBundleIfRequired queues a request with
				// loadAfterDownload set, or only refreshes persistence if the bundle is already in
				// memory.
				LoadBundleIfRequired(bundleName, persistent, bypassLoadQueue);
			}

			while(queuedBundles.Contains(bundleName) && TimeManager.GetInstance().RealTime - startTime < timeout)
			{
				// WaitForSeconds runs on scaled time and would not resume while timeScale is zero,
				// so a paused game waits frame by frame instead.
				if(Time.timeScale > 0.0f)
				{
					yield return new WaitForSeconds(0.05f);
				}
				else
				{
					yield return new WaitForEndOfFrame();
				}
			}
		}

		int progress = 0;
		int lastProgress = -1;

		bool bundleExists = DoesBundleExist(bundleName);
		bool bundleLoadFail = DidBundleLoadFail(bundleName);
		bool isBundleLoaded = IsBundleLoaded(bundleName);
		bool isBundleCached = IsBundleCached(bundleName);
		float elapsedTime = TimeManager.GetInstance().RealTime - startTime;
		bool isTimedOut = elapsedTime > timeout;

		// With loadAfterDownload true the loop ends when IsBundleLoaded turns true; with it false,
		// when IsBundleCached does. A progress of -1, which GetBundleDownloadProgress returns
		// after recording a download error, also ends it.
		while(bundleExists && !bundleLoadFail && (!(loadAfterDownload ? isBundleLoaded : isBundleCached) && progress >= 0) && !isTimedOut)
		{
			yield return null;
			progress = GetBundleDownloadProgress(bundleName);
			// progressCallback gets the value on each frame where it is non-negative, in the range
			// 0 to 100.
			if(progress >= 0 && progress != lastProgress)
			{
				if(progressCallback != null)
				{
                    progressCallback(progress);
				}
			}
			bundleLoadFail = DidBundleLoadFail(bundleName);
			isBundleLoaded = IsBundleLoaded(bundleName);
			isBundleCached = IsBundleCached(bundleName);
			// A download-only request may have cached the bundle without loading it.
			if(loadAfterDownload && isBundleCached && !isBundleLoaded)
			{
				LoadBundleIfRequired(bundleName, persistent, bypassLoadQueue);
			}
			elapsedTime = TimeManager.GetInstance().RealTime - startTime;
			isTimedOut = elapsedTime > timeout;
		}

		// Only logs; the callback below receives the same condition as one boolean.
		if(!bundleExists || bundleLoadFail || !(loadAfterDownload ? isBundleLoaded : isBundleCached) || isTimedOut)
		{
			PSLog.Log(string.Format(
				"WaitForBundleInternal: Bundle load attempt encountered an error: bundleName[{0}] doesBundleExist[{1}] didBundleLoadFail[{2}] loadAfterDownload[{3}] isBundleLoaded[{4}] isBundleCached[{5}] timeout[{6}] elapsedTime[{7}]",
				bundleName, bundleExists, bundleLoadFail, loadAfterDownload, isBundleLoaded, isBundleCached, timeout, elapsedTime
			));
		}

		if(loadedCallback != null)
		{
			// True only if the bundle exists in the manifest, has no recorded failure, reached the
			// requested state and stayed within timeout; 61 elapsed seconds against the default 60
			// gives false even if the bundle has just finished.
			loadedCallback(bundleExists && !bundleLoadFail && (loadAfterDownload ? isBundleLoaded : isBundleCached) && !isTimedOut);
		}
	}

	private Coroutine WaitForBundlesCoroutine(List<string> bundleNames, bool loadAfterDownload, bool persistent, bool bypassLoadQueue, System.Action<int> progressCallback, System.Action<bool> loadedCallback, float timeout = DEFAULT_BUNDLE_LOAD_TIMEOUT)
	{
		return StartCoroutine(WaitForBundlesInternal(bundleNames, loadAfterDownload, persistent, bypassLoadQueue, progressCallback, loadedCallback, timeout));
	}

	/// <summary>
	/// Multi-bundle wait: after one frame it starts downloads or loads for the whole list, then
	/// polls until every bundle reaches the requested state, any bundle fails, progress turns
	/// negative or the timeout passes. Progress is averaged only over bundles that were not cached
	/// when the wait began.
	/// </summary>
	private IEnumerator WaitForBundlesInternal(List<string> bundleNames, bool loadAfterDownload, bool persistent, bool bypassLoadQueue, System.Action<int> progressCallback, System.Action<bool> loadedCallback, float timeout = DEFAULT_BUNDLE_LOAD_TIMEOUT) {
		//broke this out so that it can be called anywhere in the code without adding to the queue if not needed
		yield return null;
		if(!AreBundlesCached(bundleNames)) {
			StartBundleDownloadsIfRequired(bundleNames, loadAfterDownload, persistent, bypassLoadQueue);
			if(loadAfterDownload) {
				// Load requests follow the download requests; for a name already downloading,
				// LoadBundleIfRequired adds nothing.
				LoadBundlesIfRequired(bundleNames, persistent, bypassLoadQueue);
			}
		} else {
			LoadBundlesIfRequired(bundleNames, persistent, bypassLoadQueue);
		}

		int progress = 0;
		int lastProgress = -1;
		float startTime = TimeManager.GetInstance().RealTime;
		// Captured once before the loop, so bundles already cached at the start are left out of
		// the progress average.
		List<string> uncachedBundles = new List<string>();
		foreach(string bundle in bundleNames)
		{
			if(!IsBundleCached(bundle))
			{
				uncachedBundles.Add(bundle);
			}
		}
		while(DoBundlesExist(bundleNames) && !DidBundleLoadsFail(bundleNames) &&
			(!(loadAfterDownload ? AreBundlesLoaded(bundleNames) : AreBundlesCached(bundleNames)) && progress >= 0) &&
			TimeManager.GetInstance().RealTime - startTime < timeout)
		{
			yield return null;
			progress = GetBundleDownloadsProgress(uncachedBundles);
			if(progress >= 0 && progress != lastProgress)
			{
				if(progressCallback != null)
				{
					progressCallback(progress);
				}
			}
		}

		// The loaded callback is skipped when its target is an IDestroyable that reports itself
		// destroyed, so no result reaches a destroyed object.
		bool shouldCallLoadedCallback = loadedCallback != null && !(loadedCallback.Target is IDestroyable && ((IDestroyable) loadedCallback.Target).IsDestroyed());
		if (shouldCallLoadedCallback)
		{
			loadedCallback(DoBundlesExist(bundleNames) && !DidBundleLoadsFail(bundleNames) && (loadAfterDownload ? AreBundlesLoaded(bundleNames) : AreBundlesCached(bundleNames)) && TimeManager.GetInstance().RealTime - startTime < timeout);
		}
	}

	private Coroutine GetAssetsFromBundleCoroutine<T>(string bundleName, List<string> assetLocations, AssetListLoadedCallback<T> callback, bool forceBundleLoad = false, bool persistent = false, bool bypassLoadQueue = false, bool logMissingAssetError = true) where T : UnityEngine.Object
	{
		return StartCoroutine(GetInstance().GetAssetsInList<T>(bundleName, assetLocations, callback, forceBundleLoad, persistent, bypassLoadQueue, logMissingAssetError));
	}

	/// <summary>
	/// Loads the paths one after another through GetAssetFromBundleHelper and calls back once with
	/// what arrived, in request order. Failed paths from an asset bundle are left out because the
	/// helper does not call back on those failures, while a resource bundle path that fails to load
	/// adds null.
	/// </summary>
	private IEnumerator GetAssetsInList<T>(string bundleName, List<string> assetLocations, AssetListLoadedCallback<T> callback, bool forceBundleLoad, bool persistent = false, bool bypassLoadQueue = false, bool logMissingAssetError = true) where T : UnityEngine.Object
	{
		List<T> loadedAssets = new List<T>();
		foreach(string assetPath in assetLocations)
		{
			yield return StartCoroutine(GetAssetFromBundleHelper<T>(bundleName, assetPath, delegate(T obj)
				{
					loadedAssets.Add(obj);
				}, forceBundleLoad, persistent, bypassLoadQueue, logMissingAssetError
			));
		}
		if (callback != null)
		{
			callback(loadedAssets);
		}
	}

	/// <summary>
	/// StartCoroutine runs the iterator up to its first yield before returning, so an exception
	/// thrown in that first stretch surfaces here, is reported as an asset bundle error and is
	/// rethrown.
	/// </summary>
	private Coroutine GetAssetFromBundleCoroutine<T>(string bundleName, string assetPath, AssetLoadedCallback<T> callback, bool forceBundleLoad = false, bool persistent = false, bool bypassLoadQueue = false, bool logMissingAssetError = true) where T : UnityEngine.Object
	{
		try
		{
			return StartCoroutine(GetInstance().GetAssetFromBundleHelper<T>(bundleName, assetPath, callback, forceBundleLoad, persistent, bypassLoadQueue, logMissingAssetError));
		}
		catch (System.Exception e)
		{
			EventManager.OnAssetBundleError(bundleName, assetPath, "Unable to load asset: bundle[" + bundleName + "] path[" + assetPath + "]: " + e);
			throw;
		}
	}

	/// <summary>
	/// Resource bundles go through Resources; any other bundle must be in memory, loaded here first
	/// when forceBundleLoad is set, must list the path if the manifest has a files list, and must
	/// contain the asset before an async load runs under loadingCount. Apart from the resource
	/// path, the callback only receives a loaded asset; each failure raises an asset bundle error
	/// and ends the coroutine without calling it.
	/// </summary>
	private IEnumerator GetAssetFromBundleHelper<T>(string bundleName, string assetPath, AssetLoadedCallback<T> callback, bool forceBundleLoad = false, bool persistent = false, bool bypassLoadQueue = false, bool logMissingAssetError = true) where T : UnityEngine.Object
	{
		// Built before lowercasing, so the Resources path keeps the caller's case: bundle Main
		// with path ui/icon gives Bundles/Main/ui/icon, while the in-bundle path below uses main.
		string resourcesAssetBasePath = "Bundles/" + bundleName + "/";
		bundleName = bundleName.ToLower();
		// For T Texture2D and path ui/icon this gives ui/icon.png; a type with no mapped extension
		// adds nothing, so the path must already carry one.
		string assetPathExt = assetPath + GetFileExtention(typeof(T));
		if(IsResourceBundle(bundleName))
		{
			T returnAsset = LoadAssetFromResource<T>(bundleName, assetPath, assetPathExt, resourcesAssetBasePath);
			yield return null;
			processCallback(callback, returnAsset);
			yield break;
		}

		// The in-bundle name continues the example as Assets/Bundles/main/ui/icon.png.
		assetPathExt = "Assets/Bundles/" + bundleName + "/" + assetPathExt;
		AssetBundleManager abm = GetInstance();
		// Used only in error messages; any bundle that is not included is labelled exported.
		string bundleType = IsIncludedBundle(bundleName) ? BUNDLE_TYPE_INCLUDED : BUNDLE_TYPE_EXPORTED;
		// Verify that the bundle is loaded. Only a pre-loaded bundle has all of its assets in memory.
		bool bundleLoaded = IsBundleLoadedInternal(bundleName);
		if(forceBundleLoad)
		{
			if(!bundleLoaded)
			{
				// Loads with loadAfterDownload true and the default timeout; the callback sets
				// bundleLoaded before this coroutine resumes past the yield.
				yield return WaitForBundleCoroutine(bundleName, true, persistent, bypassLoadQueue, null, delegate(bool success)
					{
						bundleLoaded = success;
						//log the failed call
						if (!bundleLoaded)
						{
							EventManager.OnAssetBundleError(bundleName, assetPathExt, "Unable to load bundle["+ bundleName + "] to get asset at path["+assetPathExt+"]");
						}
					}, DEFAULT_BUNDLE_LOAD_TIMEOUT
				);
			}
			else
			{
				// The request's persistent flag replaces the stored one, which can also turn a
				// persistent bundle non-persistent.
				AssetBundleRef assetRef = abm.loadedBundles[bundleName];
				assetRef.persistent = persistent;
			}
		}
		// Without forceBundleLoad, a bundle that is not in memory is an error rather than a reason
		// to load it.
		if(!bundleLoaded)
		{
			EventManager.OnAssetBundleError(bundleName, assetPathExt, "Attempt to load asset prior to bundle being loaded: bundle[" + bundleName + "] bundleType[" + bundleType + "] path[" + assetPathExt + "]");
			yield break;
		}
		// If the asset is not in the manifest, then don't try to load it.
		if(!abm.IsAssetInBundle(bundleName, assetPathExt))
		{
			EventManager.OnAssetBundleError(bundleName, assetPathExt, "Manifest did not contain entry for asset: bundle[" + bundleName + "] bundleType[" + bundleType + "] path[" + assetPathExt + "]");
			yield break;
		}
		// For a non-resource bundle, bundleLoaded being true came from finding this lowercase key
		// in loadedBundles.
		AssetBundleRef abRef = abm.loadedBundles[bundleName];
		AssetBundle ab = abRef.assetBundle;
		if(ab == null)
		{
			EventManager.OnAssetBundleError(bundleName, assetPathExt, "Invalid cached bundle: bundle[" + bundleName + "] bundleType[" + bundleType + "]");
			yield break;
		}
		//---------------------------------------------------------------------//
		// If the asset does not exist, then don't look for it.
		// if searching for an MP3 asset, it may be an AIF file instead
		//---------------------------------------------------------------------//
		bool bundleExists = ( ab.Contains(assetPathExt) ) || ( typeof(T) == typeof(AudioClip) && ab.Contains(assetPathExt = assetPathExt.Replace(".mp3", ".aif")));
		// For AudioClip the fallback rewrites assetPathExt to the .aif name, so the message and
		// the load below use the rewritten path: sounds/hit.mp3 becomes sounds/hit.aif.
		if(!bundleExists)
		{
			if(logMissingAssetError)
			{
				EventManager.OnAssetBundleError(bundleName, assetPathExt, "Bundle does not contain asset: bundle[" + bundleName + "] bundleType[" + bundleType + "] path[" + assetPathExt + "]");
			}
			yield break;
		}
		// Counted before the async load so that an unload requested while it runs is deferred;
		// each exit after this point decrements the count exactly once.
		abRef.loadingCount++;
		//---------------------------------------------------------------------//
		// Start loading asset in bundle.
		//---------------------------------------------------------------------//
		AssetBundleRequest abRequest = null;
        try
        {
            abRequest = ab.LoadAssetAsync(assetPathExt, typeof(T));
        }
        catch (System.Exception e)
        {
            EventManager.OnAssetBundleError(bundleName, assetPathExt, "Failure in assetBundle LoadAsync: bundle[" + bundleName + "] path[" + assetPath + "]: " + e);
            abRef.loadingCount--;
            yield break;
        }
		yield return abRequest;
		T asset = abRequest.asset as T;
		if(abRequest == null || asset == null)
		{
			EventManager.OnAssetBundleError(bundleName, assetPathExt, "Unable to load asset: bundle[" + bundleName + "] bundleType[" + bundleType + "] path[" + assetPathExt + "]: " + (abRequest == null ? "abRequest was null" : abRequest.asset == null ? "abRequest.asset was null" : string.Empty));
		}
		else
		{
			// The callback runs one frame after the asset finished loading.
			yield return null;
			processCallback(callback, asset);
		}
		abRef.loadingCount--;

		// Completes a deferred unload: UnloadBundle now sees loadingCount at zero and releases the
		// bundle.
		if(abRef.shouldUnload && abRef.loadingCount == 0)
		{
			UnloadBundle(bundleName);
		}
	}

	/// <summary>
	/// Delivers an asset unless the callback targets an IDestroyable that reports itself destroyed.
	/// A null Target, as with a static method, is only logged and the callback still runs;
	/// exceptions from the callback are caught and logged, so the caller's steps after it, such as
	/// the loadingCount decrement, still happen.
	/// </summary>
	private void processCallback<T>(AssetLoadedCallback<T> callback, T returnAsset) where T : UnityEngine.Object
	{
		if(callback == null)
		{
			return;
		}
		if(callback.Target == null)
		{
			PSLog.LogError("Asset being returned [" + returnAsset + "] Callback.Target is null");
		}
		if(callback.Target is IDestroyable && ((IDestroyable) callback.Target).IsDestroyed())
		{
			PSLog.LogError("Asset being returned [" + returnAsset + "] Callback.Target.IsDestoryed() is true");
			return;
		}
		try
		{
			bool shouldCallLoadedCallback = callback != null && !(callback.Target is IDestroyable && ((IDestroyable) callback.Target).IsDestroyed());
			if(shouldCallLoadedCallback)
			{
				callback(returnAsset);
			}
		}
		catch (System.Exception e)
		{
			PSLog.LogError("Attempt to call callback in AssetBundleManager Helper Func has resulted in Exception: " + e.Message + e.StackTrace);
		}
	}

	/// <summary>
	/// Resources.Load takes paths without extension, so any extension on assetPath is stripped
	/// first: ui/icon.png under Bundles/Main/ becomes Bundles/Main/ui/icon. A failed load is logged
	/// and null is returned, which the caller passes on.
	/// </summary>
	private T LoadAssetFromResource<T>(string assetName, string assetPath, string assetPathExt, string resourcesAssetBasePath) where T : UnityEngine.Object
	{
		T asset = null;
		string assetPathExtension = System.IO.Path.GetExtension(assetPath);
		if(!string.IsNullOrEmpty(assetPathExtension))
		{
			assetPath = assetPath.Substring(0, assetPath.Length - assetPathExtension.Length);
		}
		asset = Resources.Load(resourcesAssetBasePath + assetPath, typeof(T)) as T;
		if(asset == null)
		{
			PSLog.LogError("Unable to load asset: bundle[" + assetName + "] bundleType[resource] path[" + resourcesAssetBasePath + assetPath + "]");
		}
		return asset;
	}

	/// <summary>
	/// Resource bundles always count as cached. Other bundles count only when no download is queued
	/// or running, no failure is recorded, and the cache holds the URL at the manifest hash, so a
	/// bundle reads as not cached while its download is pending.
	/// </summary>
	private bool IsBundleCachedInternal(string bundleName)
	{
		bool isBundleCached = false;
		bundleName = bundleName.ToLower();
		if(IsResourceBundleInternal(bundleName))
		{
			isBundleCached = true;
		}
		else
		{
			AssetBundleLoadInfo bundleLoadInfo = GetAssetBundleLoadInfo(bundleName);
			if(bundleLoadInfo != null)
			{
				Hash128 assetHash = bundleLoadInfo.bundleHash;
				isBundleCached = !IsBundleDownloading(bundleName) && !DidBundleLoadFail(bundleName) && Caching.IsVersionCached(bundleLoadInfo.bundleUrl, assetHash);
			}
		}
		return isBundleCached;
	}

	/// <summary>
	/// Non-resource bundles count as loaded once DownloadBundle has stored a ref under the
	/// lowercase name; a ref flagged for deferred unload still counts.
	/// </summary>
	private bool IsBundleLoadedInternal(string bundleName)
	{
		if(string.IsNullOrEmpty(bundleName))
		{
			PSLog.LogError(this, "Bundle name was null or empty while checking for IsBundleLoadedInternal");
			return false;
		}
		bundleName = bundleName.ToLower();
		// Resource bundles are loaded in to memory immediately.
		if(IsResourceBundleInternal(bundleName))
		{
			return true;
		}
		AssetBundleRef assetBundle;
		return this.loadedBundles.TryGetValue(bundleName, out assetBundle);
	}

	/// <summary>
	/// Looks the name up exactly as given, so it must be lowercase to match; names not in memory
	/// are ignored.
	/// </summary>
	public void SetBundleRefPersistence(string bundleName, bool isPersistent)
	{
		AssetBundleRef bundleRef = null;
		if(string.IsNullOrEmpty(bundleName))
		{
			PSLog.LogError("Can't retrieve bundle with empty or missing name");
			return;
		}
		this.loadedBundles.TryGetValue(bundleName, out bundleRef);
		if(bundleRef != null)
		{
			bundleRef.persistent = isPersistent;
		}
	}

	/// <summary>
	/// A non-resource bundle exists when GetAssetBundleLoadInfo can build a request for it and the
	/// manifest also holds the key exactly as given.
	/// </summary>
	private bool BundleExists(string bundleName)
	{
		if(IsResourceBundleInternal(bundleName))
		{
			return true;
		}
		AssetBundleLoadInfo bundleInfo = GetAssetBundleLoadInfo(bundleName);
		if(bundleInfo == null)
		{
			return false;
		}
		Dictionary<string, object> bundleManifest = manifest[MANIFEST_BUNDLES_KEY] as Dictionary<string, object>;
		return bundleManifest.ContainsKey(bundleName);
	}

	/// <summary>
	/// Registers a request: it cancels a pending unload of a bundle already present, then, only if
	/// the requested state is not reached yet, records the name in queuedBundles and either starts
	/// DownloadBundle directly or enqueues the request behind the running queued download.
	/// </summary>
	private void AddBundleToLoadQueue(AssetBundleLoadInfo abli)
	{
		if(abli != null)
		{
			// A bundle flagged shouldUnload while assets were loading is kept by clearing the
			// flag, so the last finishing load does not unload it.
			if(IsBundleCached(abli.bundleName) || IsBundleLoadedInternal(abli.bundleName))
			{
				AssetBundleRef abr;
				if(loadedBundles.TryGetValue(abli.bundleName, out abr))
				{
					if(abr == null)
					{
						PSLog.LogError("Found bundle with name: " + abli.bundleName + " that contains a null AssetBundleRef");
					}
					else if(abr.shouldUnload)
					{
						abr.shouldUnload = false;
					}
				}
			}

			// A download-only request for a cached bundle, or a load request for a loaded one,
			// adds nothing; a load request for a cached but unloaded bundle still goes through
			// DownloadBundle, which then reads it from the cache.
			if((!abli.loadAfterDownload && ! IsBundleCached(abli.bundleName)) || (abli.loadAfterDownload && !IsBundleLoadedInternal(abli.bundleName)))
			{
				queuedBundles.Add(abli.bundleName);
				// Bypassing requests run beside the queue and never touch
				// queuedBundleLoadInProgress; downloadingBundles.Add throws ArgumentException if
				// the name is already present.
				if(abli.bypassLoadQueue)
				{
					//---------------------------------------------------------------------//
					// Track bundles that are begin downloaded.
					//---------------------------------------------------------------------//
					this.downloadingBundles.Add(abli.bundleName, abli);
					StartCoroutine(DownloadBundle(abli));
				}
				else
				{
					this.bundleLoadQueue.Enqueue(abli);
					CheckBundleLoadQueue();
				}
			}
		}
		else
		{
			PSLog.LogWarning("Couldn't add bundle to load queue, AssetBundleInfo object was null!");
		}
	}

	/// <summary>
	/// Starts the head of bundleLoadQueue when no queued download runs. Heads that need nothing,
	/// being null, already cached for a download-only request or already loaded for a load request,
	/// are dequeued and the next head is checked recursively. The started head stays queued until
	/// DownloadBundle dequeues it, which keeps queued downloads to one at a time.
	/// </summary>
	private void CheckBundleLoadQueue()
	{
		if(!this.queuedBundleLoadInProgress && this.bundleLoadQueue.Count > 0)
		{
			AssetBundleLoadInfo abli = this.bundleLoadQueue.Peek();
			if(abli == null)
			{
				this.bundleLoadQueue.Dequeue();
				return;
			}
			if(!abli.loadAfterDownload && IsBundleCached(abli.bundleName))
			{
				PSLog.Log(this, "Bundle[" + abli.bundleName + "] url[" + abli.bundleUrl + "] is already downloaded");
				this.bundleLoadQueue.Dequeue();
				CheckBundleLoadQueue();
			}
			else if(abli.loadAfterDownload && IsBundleLoadedInternal(abli.bundleName))
			{
				PSLog.Log(this, "Bundle["+abli.bundleName+"] url["+abli.bundleUrl+"] is already loaded");
				this.bundleLoadQueue.Dequeue();
				CheckBundleLoadQueue();
			}
			// Check if the bundle is already being downloaded.
			else if(!this.queuedBundleLoadInProgress && !IsBundleLoadedInternal(abli.bundleName))
			{
				this.queuedBundleLoadInProgress = true;
				
				//---------------------------------------------------------------------//
				// Track bundles that are begin downloaded.
				//---------------------------------------------------------------------//
				this.downloadingBundles.Add(abli.bundleName, abli);
				StartCoroutine(DownloadBundle(abli));
			}
		}
	}

	/// <summary>
	/// Fetches one bundle through the Unity cache and settles its bookkeeping: the request ends
	/// with the bundle in loadedBundles, only in the cache, or in failedBundles, then frees its
	/// downloader, leaves downloadingBundles and, for queued requests, dequeues itself and starts
	/// the next one.
	/// </summary>
	private IEnumerator DownloadBundle(AssetBundleLoadInfo abli)
	{
		yield return null;
		if(Caching.enabled)
		{
			while(!Caching.ready)
			{
				PSLog.Log(this, "Waiting until cache is ready.");
				yield return null;
			}

			// Included bundles are shipped with the application, so they are read from local storage.
			if(IsIncludedBundle(abli.bundleName))
			{
				abli.bundleUrl = GetBaseFilePath() + abli.bundleUrl;
			}

			// Clearing the failure first lets IsBundleCached and the wait loops treat this as a
			// fresh attempt.
			if(failedBundles.Contains(abli.bundleName))
			{
				PSLog.LogWarning(this, "Removing previously failed bundle[" + abli.bundleName + "] from failedBundles for new load attempt");
				failedBundles.Remove(abli.bundleName);
			}
			// Removing the name here ends phase one of WaitForBundleInternal, which waits while
			// the name is queued.
			if(queuedBundles.Contains(abli.bundleName))
			{
				queuedBundles.Remove(abli.bundleName);
			}

			// Reads from the cache when this URL is cached at this hash, otherwise downloads and
			// caches it under that version.
			abli.downloader = WWW.LoadFromCacheOrDownload(abli.bundleUrl, abli.bundleHash);
			// Set the download thread CPU priority to low, to keep game responsive.
			abli.downloader.threadPriority = ThreadPriority.Low;
			// An immediate error skips the yield and falls into the failure branch below.
			if(abli.downloader.error == null)
			{
				yield return abli.downloader;
			}
			// A null assetBundle counts as a failure even when no error text is set.
			if(abli.downloader == null || abli.downloader.assetBundle == null || !string.IsNullOrEmpty(abli.downloader.error))
			{
				PSLog.LogError(this, "Error loading bundle name[" + abli.bundleName + "] url[" + abli.bundleUrl + "]: " + (abli.downloader == null ? "WWW downloader failed: " : abli.downloader.assetBundle == null ? " WWW.assetbBundle was returned null: " : string.Empty) + (string.IsNullOrEmpty(abli.downloader.error) ? "No error provided" : abli.downloader.error));
				if(!failedBundles.Contains(abli.bundleName))
				{
					PSLog.LogWarning(this, "Adding failed bundle[" + abli.bundleName + "] to failedBundles");
					failedBundles.Add(abli.bundleName);
				}
			}
			else if(abli.loadAfterDownload)
			{
				// An existing ref is kept, so a bundle name stays mapped to the first ref stored
				// for it.
				if(!IsBundleLoadedInternal(abli.bundleName))
				{
					AssetBundleRef abRef = new AssetBundleRef(abli.bundleUrl, abli.bundleHash, abli.downloader.assetBundle, abli.persistent);
					this.loadedBundles.Add(abli.bundleName, abRef);
				}
			}
			else
			{
				PSLog.Log(this, "Completed caching bundle name[" + abli.bundleName + "] url[" + abli.bundleUrl + "]");
				if(abli.downloader != null && abli.downloader.assetBundle != null)
				{
					// Free the memory from the AssetBundle object as we simply want to cache.
					abli.downloader.assetBundle.Unload(true);
				}
			}
			// The failure list is saved after every attempt, successful or not, so the next
			// session's Initialize reads the current set.
			PlayerPrefs.SetString(PLAYER_PREFS_FAILED_BUNDLE_LOADS, JSONWrapper.Serialize(this.failedBundles, JSONWrapper.JSONLibrary.MiniJSON));
			PlayerPrefs.Save();
			abli.downloader.Dispose();
			abli.downloader = null;
			// Remove from downloading bundles.
			this.downloadingBundles.Remove(abli.bundleName);

			// Wait for the end of the frame to let bundle load coroutine have a chance to react to our update.
			yield return null;

			// Only queued requests dequeue; the head of bundleLoadQueue is this request because
			// CheckBundleLoadQueue starts only the head and leaves it there.
			if(!abli.bypassLoadQueue)
			{
				// Dequeue now that the current item is done processing.
				this.bundleLoadQueue.Dequeue();
				this.queuedBundleLoadInProgress = false;
			}
			// Also runs after bypassing downloads, so a queue whose head was waiting starts as
			// soon as the running queued download has finished.
			CheckBundleLoadQueue();
		}
		else
		{
			// With caching disabled nothing is downloaded: the request only leaves
			// downloadingBundles, the queue flag is released, and no failure is recorded.
			this.downloadingBundles.Remove(abli.bundleName);
			if(!abli.bypassLoadQueue)
			{
				this.queuedBundleLoadInProgress = false;
			}
			PSLog.LogError(this, "Caching is disabled on this device! AssetBundles will not properly function!");
		}
	}

	/// <summary>
	/// Prefix for included bundles shipped with the application: dataPath/Raw/ on iOS, the
	/// package's assets folder through a jar:file URL on Android, dataPath/Data/StreamingAssets/ on
	/// macOS players, and dataPath/StreamingAssets/ elsewhere.
	/// </summary>
	private static string GetBaseFilePath()
	{
		if(Application.platform == RuntimePlatform.IPhonePlayer)
		{
			return "file://" + Application.dataPath + "/Raw/";
		}
		else if(Application.platform == RuntimePlatform.Android)
		{
			return "jar:file://" + Application.dataPath + "!/assets/";
		}
		else if(Application.platform == RuntimePlatform.OSXPlayer){
			return "file://" + Application.dataPath + "/Data/StreamingAssets/";
		}
		else
		{
			return "file://" + Application.dataPath + "/StreamingAssets/";
		}
	}

	/// <summary>
	/// Maps an asset type to the extension used in asset paths; types not listed give an empty
	/// string. GameObject is tested by a separate if, but none of the later tests match GameObject,
	/// so it keeps .prefab, and any ScriptableObject subclass gets .asset.
	/// </summary>
	private static string GetFileExtention(System.Type t)
	{
		string fileExt = string.Empty;
		if(t == typeof(GameObject))
		{
			fileExt = ".prefab";
		}
		if(t == typeof(Texture2D))
		{
			fileExt = ".png";
		}
		else if(t == typeof(AudioClip))
		{
			fileExt = ".mp3";
		}
		else if(t == typeof(Material))
		{
			fileExt = ".mat";
		}
		else if(t == typeof(Shader))
		{
			fileExt = ".shader";
		}
		else if(t == typeof(AnimationClip))
		{
			fileExt = ".anim";
		}
		else if(typeof(ScriptableObject).IsAssignableFrom(t))
		{
			fileExt = ".asset";
		}
		return fileExt;
	}

	/// <summary>
	/// Caching.expirationDelay is in seconds: 60*60*24*30 is 2,592,000 seconds, or 30 days that a
	/// cached bundle may go unused before the cache may drop it.
	/// </summary>
	public static void InitilizeCache()
	{
		Caching.expirationDelay = 60 * 60 * 24 * 30;
	}

	/// <summary>
	/// Bundles with asset loads in flight are only flagged by UnloadAllBundles and are still loaded
	/// when CleanCache runs.
	/// </summary>
	public static void DeleteAllCachedBundles()
	{
		PSLog.Log("Deleting all cached bundles");

		// Make sure the bundles are unloaded prior to cleaning the cache
		UnloadAllBundles();

		Caching.CleanCache();
		EventManager.OnAssetBundleCacheClean();
	}

	/// <summary>
	/// Acts only on bundles that currently count as cached; the loaded copy is unloaded first,
	/// which is deferred while asset loads are running.
	/// </summary>
	public static void DeleteCachedBundle(string bundleName)
	{
		if(IsBundleCached(bundleName))
		{
			PSLog.Log("Deleting cached bundle[" + bundleName + "]");
			if(IsBundleLoaded(bundleName))
			{
				UnloadBundle(bundleName);
			}

			AssetBundleLoadInfo abli = GetInstance().GetAssetBundleLoadInfo(bundleName);
			if(abli != null)
			{
				WWW.LoadFromCacheOrDownload(abli.bundleUrl, 1);
			}
		}
	}

	/// <summary>
	/// Unloads every loaded bundle not named in requiredBundles, comparing names ignoring case and
	/// skipping persistent ones unless unloadPersistentBundles is set. With main, ui and fx loaded
	/// and required [UI], main and fx go. Removal happens after the loop because changing a
	/// Dictionary while enumerating it throws InvalidOperationException.
	/// </summary>
	public static void UnloadUnusedBundles(List<string> requiredBundles, bool unloadPersistentBundles = false)
	{
		AssetBundleManager abm = GetInstance();
		List<string> boundsToRemove = new List<string>();
		foreach(KeyValuePair<string, AssetBundleRef> bundle in abm.loadedBundles)
		{
			AssetBundleRef assetBundle = bundle.Value;
			if(!unloadPersistentBundles && assetBundle.persistent)
			{
				continue;
			}
			// Keys are stored lowercase, so the lowercased key also indexes loadedBundles in the
			// removal loop.
			string bundleKey = bundle.Key.ToLower();
			bool shouldUnload = true;
			foreach(string requiredBundle in requiredBundles)
			{
				if(bundleKey == requiredBundle.ToLower())
				{
					shouldUnload = false;
					break;
				}
			}
			if(shouldUnload)
			{
				// Bundles with loads running keep this flag and are released by
				// GetAssetFromBundleHelper when their last load finishes.
				assetBundle.shouldUnload = true;
				if(assetBundle.loadingCount == 0)
				{
					boundsToRemove.Add(bundleKey);
				}
			}
		}
		foreach(string boundsToRemoveKey in boundsToRemove)
		{
			abm.loadedBundles[boundsToRemoveKey].assetBundle.Unload(true);
			abm.loadedBundles.Remove(boundsToRemoveKey);
		}
	}

	/// <summary>
	/// Unloads and removes every loaded bundle with no asset loads running, persistent ones
	/// included; an exception from one unload is logged and the loop goes on, and that bundle is
	/// still removed because it was listed before Unload ran.
	/// </summary>
	public static void UnloadAllBundles()
	{
		AssetBundleManager abm = GetInstance();
		List<string> bundlesToUnload = new List<string>();
		foreach(KeyValuePair<string, AssetBundleRef> assetBundleEntry in abm.loadedBundles)
		{
			try
			{
				PSLog.Log("Unloading bundle: name[" + assetBundleEntry.Key + "] url[" + assetBundleEntry.Value.url + "] from cache", true);
				
				// Bundles with assets still loading are only flagged, and get unloaded once their loads complete.
				if(assetBundleEntry.Value.loadingCount > 0)
				{
					assetBundleEntry.Value.shouldUnload = true;
				}
				else
				{
					bundlesToUnload.Add(assetBundleEntry.Key);
					assetBundleEntry.Value.assetBundle.Unload(true);
				}
			}
			catch(System.Exception e)
			{
				PSLog.LogError("Error unloading bundle[" + assetBundleEntry.Value.url + "] from cache:" + e);
			}
		}
		// NOTE: We don't want to remove while iterating over it, so we remove all after the fact.
		foreach(string key in bundlesToUnload)
		{
			abm.loadedBundles.Remove(key);
		}
	}

	/// <summary>
	/// The lookup is exact, so the name must be lowercase. With no asset loads running the bundle
	/// and its loaded assets are released at once; otherwise only shouldUnload is set and
	/// GetAssetFromBundleHelper calls back here when the count reaches zero, unless
	/// AddBundleToLoadQueue clears the flag first.
	/// </summary>
	public static void UnloadBundle(string bundleName)
	{
		AssetBundleManager abm = GetInstance();
		if(abm.loadedBundles.ContainsKey(bundleName))
		{
			AssetBundleRef abr = abm.loadedBundles[bundleName];
			abr.shouldUnload = true;

			// If there are no dependencies, unload now, otherwise unload after load completion.
			if(abr.loadingCount == 0)
			{
				abr.assetBundle.Unload(true);
				abr.assetBundle = null;
				abm.loadedBundles.Remove(bundleName);
				abr.shouldUnload = false;
			}
			// Don't need to check if it exists because the above does that anyway
			PSLog.Log("Unloading bundle: name[" + bundleName + "] from cache", true);
		}
	}

	/// <summary>
	/// Returns the last segment between slashes: ui/icons/star.png gives star.png, and a path
	/// ending in a slash gives an empty string. Split returns at least one element for a non-null
	/// string, so the null return is not reached for such input.
	/// </summary>
	public string GetAssetName(string assetPath)
	{
		string[] assetPathSegments = assetPath.Split(new char[]{ '/'});
		if(assetPathSegments.Length > 0)
		{
			//---------------------------------------------------------------------//
			// Get the last element of the path, which is the asset's name.
			//---------------------------------------------------------------------//
			return assetPathSegments[assetPathSegments.Length - 1];
		}
		return null;
	}

	public static bool IsResourceBundle(string bundleName)
	{
		return GetInstance().IsResourceBundleInternal(bundleName);
	}

	public static bool IsBundleCached(string bundleName)
	{
		if(string.IsNullOrEmpty(bundleName))
		{
			PSLog.LogError("Bundle name was null or empty!");
			return false;
		}
		bundleName = bundleName.ToLower();
		return GetInstance().IsBundleCachedInternal(bundleName);
	}

	/// <summary>
	/// A null or empty list counts as all cached.
	/// </summary>
	public static bool AreBundlesCached(List<string> bundleNames)
	{
		if (bundleNames != null)
		{
			foreach(string bundleName in bundleNames)
			{
				if(!IsBundleCached(bundleName))
				{
					return false;
				}
			}
		}
		return true;
	}

	public static bool IsBundleLoaded(string bundleName)
	{
		bundleName = bundleName.ToLower();
		return GetInstance().IsBundleLoadedInternal(bundleName);
	}

	/// <summary>
	/// An empty list counts as all loaded; the same holds for DoBundlesExist below.
	/// </summary>
	public static bool AreBundlesLoaded(List<string> bundleNames)
	{
		foreach(string bundleName in bundleNames)
		{
			if(!IsBundleLoaded(bundleName)) {
				return false;
			}
		}
		return true;
	}

	public static bool DoesBundleExist(string bundleName)
	{
		bundleName = bundleName.ToLower();
		return GetInstance().BundleExists(bundleName);
	}

	public static bool DoBundlesExist(List<string> bundleNames)
	{
		foreach(string bundleName in bundleNames)
		{
			if(!DoesBundleExist(bundleName)) {
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// Failures come from DownloadBundle, from a progress read that saw a download error, or from
	/// PlayerPrefs at startup.
	/// </summary>
	public static bool DidBundleLoadFail(string bundleName)
	{
		bundleName = bundleName.ToLower();
		return AssetBundleManager.GetInstance().failedBundles.Contains(bundleName);
	}

	public static bool DidBundleLoadsFail(List<string> bundleNames)
	{
		foreach(string bundleName in bundleNames)
		{
			string bundleKey = bundleName.ToLower();
			if(AssetBundleManager.GetInstance().failedBundles.Contains(bundleKey)) {
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// True while the request is anywhere in bundleLoadQueue, including the head being downloaded,
	/// or tracked in downloadingBundles with non-negative progress. A tracked download with an
	/// error reads as not downloading, and checking it records the failure as a side effect of
	/// GetBundleDownloadProgress.
	/// </summary>
	public static bool IsBundleDownloading(string bundleName)
	{
		bundleName = bundleName.ToLower();
		AssetBundleManager abm = AssetBundleManager.GetInstance();
		return abm.IsBundleInLoadQueue(bundleName) ||
		(abm.downloadingBundles.ContainsKey(bundleName) && GetBundleDownloadProgress(bundleName) >= 0);
	}

	/// <summary>
	/// Applies the IsBundleDownloading test per name; true as soon as one name matches, false for
	/// an empty list.
	/// </summary>
	public static bool AreBundlesDownloading(List<string> bundleNames)
	{
		AssetBundleManager abm = AssetBundleManager.GetInstance();
		foreach(string bundleName in bundleNames)
		{
			string bundleNameLower = bundleName.ToLower();
			if(abm.IsBundleInLoadQueue(bundleNameLower) ||
				(abm.downloadingBundles.ContainsKey(bundleNameLower) && GetBundleDownloadProgress(bundleNameLower) >= 0))
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Percent from 0 to 100 for a tracked download, truncated, so a downloader progress of 0.456
	/// gives 45. A tracked request whose downloader is not yet created gives 0, a download error
	/// gives -1 and adds the name to failedBundles, and any untracked name, whether finished, never
	/// started or unknown, gives 100.
	/// </summary>
	public static int GetBundleDownloadProgress(string bundleName)
	{
		bundleName = bundleName.ToLower();
		AssetBundleManager abm = AssetBundleManager.GetInstance();
		if(abm.downloadingBundles.ContainsKey(bundleName))
		{
			AssetBundleLoadInfo abli = abm.downloadingBundles[bundleName];
			if(abli.downloader != null)
			{
				if(!string.IsNullOrEmpty(abli.downloader.error))
				{
					PSLog.LogError("Bundle[" + bundleName + "] had a download error: " + abli.downloader.error);
					if(!abm.failedBundles.Contains(abli.bundleName))
					{
						PSLog.LogWarning("Adding failed bundle[" + abli.bundleName + "] to failedBundles");
						abm.failedBundles.Add(abli.bundleName);
					}
					return -1;
				}
				return (int) (abli.downloader.progress * 100.0f);
			}
			return 0;
		}
		// If it's not in the downloads, then it must no longer be downloading, so it's done.
		return 100;
	}

	/// <summary>
	/// Average over the whole list: tracked downloads add their own percent, untracked cached
	/// bundles add 100 and all others 0, then the integer sum is divided by the count. One cached,
	/// one at 50 and one neither gives (100 + 50 + 0) / 3 = 50. A download error adds -1, and an
	/// empty list throws DivideByZeroException.
	/// </summary>
	public static int GetBundleDownloadsProgress(List<string> bundleNames)
	{
		int totalProgress = 0;
		AssetBundleManager abm = AssetBundleManager.GetInstance();
		
		List<string> remainingBundles = new List<string>();
		foreach(string bundleName in bundleNames)
		{
			if(abm.downloadingBundles.ContainsKey(bundleName.ToLower()))
			{
				remainingBundles.Add(bundleName);
			}
			else if(IsBundleCached(bundleName))
			{
				totalProgress += 100;
			}
		}
		foreach(string bundleName in remainingBundles)
		{
			totalProgress += GetBundleDownloadProgress(bundleName);
		}
		return totalProgress / bundleNames.Count;
	}

	/// <summary>
	/// Returns false only when the bundle is already cached, after copying persistent onto its
	/// loaded ref if it has one; otherwise returns true and queues a request only when none is
	/// queued or running. A null request from GetAssetBundleLoadInfo is logged and ignored by
	/// AddBundleToLoadQueue.
	/// </summary>
	public static bool StartBundleDownloadIfRequired(string bundleName, bool loadAfterDownload, bool persistent, bool bypassQueue)
	{
		bundleName = bundleName.ToLower();
		AssetBundleManager abm = AssetBundleManager.GetInstance();
		if(abm == null)
		{
			PSLog.LogError("AssetBundleManager instance is null. Something went wrong!");
			return false;
		}
		// Resource bundles count as cached but have no ref in loadedBundles, hence the resource
		// check before indexing.
		if(abm.IsBundleCachedInternal(bundleName))
		{
			// Already cached; only refresh the persistence of a loaded bundle.
			if(!abm.IsResourceBundleInternal(bundleName))
			{
				if (abm.IsBundleLoadedInternal(bundleName))
				{
					AssetBundleManager.AssetBundleRef bundleRef = abm.loadedBundles[bundleName];
					bundleRef.persistent = persistent;
				}
			}
			return false;
		}
		if(!IsBundleDownloading(bundleName))
		{
			abm.AddBundleToLoadQueue(abm.GetAssetBundleLoadInfo(bundleName, loadAfterDownload, persistent, bypassQueue));
		}
		return true;
	}

	public static bool StartBundleDownloadsIfRequired(List<string> bundleNames, bool loadAfterDownload, bool persistent, bool bypassQueue)
	{
		bool startedDownload = false;
		foreach(string name in bundleNames)
		{
			// |= evaluates every call, unlike ||, so each name gets its request.
			startedDownload |= StartBundleDownloadIfRequired(name.ToLower(), loadAfterDownload, persistent, bypassQueue);
		}
		return startedDownload;
	}

	/// <summary>
	/// Returns false only when the bundle is already in memory; returns true when it is
	/// downloading, has just been queued for loading, or is already in the queue.
	/// </summary>
	public static bool LoadBundleIfRequired(string bundleName, bool persistent, bool bypassQueue)
	{
		bundleName = bundleName.ToLower();
		AssetBundleManager abm = AssetBundleManager.GetInstance();
		if(abm == null)
		{
			PSLog.LogError("AssetBundleManager is null!!");
			return false;
		}
		// Start a load for that bundle if one is needed.
		if(!IsBundleDownloading(bundleName))
		{
			if(abm.IsBundleLoadedInternal(bundleName))
			{
				// Resource bundles report loaded without a ref, so only other bundles have their
				// persistence updated.
				if(!abm.IsResourceBundleInternal(bundleName))
				{
					AssetBundleManager.AssetBundleRef bundleRef = abm.loadedBundles[bundleName];
					bundleRef.persistent = persistent;
				}

				return false;
			}
			else if(!abm.IsBundleInLoadQueue(bundleName))
			{
				abm.AddBundleToLoadQueue(abm.GetAssetBundleLoadInfo(bundleName, true, persistent, bypassQueue));
			}
			return true;
		}
		return true;
	}

	public static bool LoadBundlesIfRequired(List<string> bundleNames, bool persistent, bool bypassQueue)
	{
		bool startedDownload = false;
		foreach(string name in bundleNames)
		{
			startedDownload |= LoadBundleIfRequired(name.ToLower(), persistent, bypassQueue);
		}
		return startedDownload;
	}

	/// <summary>
	/// loadAfterDownload defaults to true, so callers that only want the bundle in the cache must
	/// pass false.
	/// </summary>
	public static Coroutine WaitForBundle(string bundleName, System.Action<int> progressCallback, System.Action<bool> loadedCallback, bool loadAfterDownload = true, bool persistent = false, bool bypassLoadQueue = false, float timeout = DEFAULT_BUNDLE_LOAD_TIMEOUT)
	{
		bundleName = bundleName.ToLower();
		return GetInstance().WaitForBundleCoroutine(bundleName, loadAfterDownload, persistent, bypassLoadQueue, progressCallback, loadedCallback, timeout);
	}

	/// <summary>
	/// The list is passed as is; each check and request made from it lowercases names itself.
	/// </summary>
	public static Coroutine WaitForBundles(List<string> bundleNames, System.Action<int> progressCallback, System.Action<bool> loadedCallback, bool loadAfterDownload = true, bool persistent = false, bool bypassLoadQueue = false, float timeout = DEFAULT_BUNDLE_LOAD_TIMEOUT)
	{
		return GetInstance().WaitForBundlesCoroutine(bundleNames, loadAfterDownload, persistent, bypassLoadQueue, progressCallback, loadedCallback, timeout);
	}

	public static Coroutine GetAssetFromBundle<T>(string bundleName, string assetPath, AssetLoadedCallback<T> callback, bool forceBundleLoad = false, bool persistent = false, bool bypassLoadQueue = false, bool logMissingAssetError = true) where T : UnityEngine.Object
	{
		bundleName = bundleName.ToLower();
		return GetInstance().GetAssetFromBundleCoroutine<T>(bundleName, assetPath, callback, forceBundleLoad, persistent, bypassLoadQueue, logMissingAssetError);
	}

	/// <summary>
	/// Returns the Coroutine&lt;T&gt; from StartCoroutine&lt;T&gt;, driven by the callback-free
	/// GetAssetFromBundleHelper below.
	/// </summary>
	public static Coroutine<T> GetAssetFromBundle<T>(string bundleName, string assetPath, bool forceBundleLoad = false, bool persistent = false, bool bypassLoadQueue = false, bool logMissingAssetError = true) where T : UnityEngine.Object
	{
		return GetInstance().GetAssetFromBundleCoroutine<T>(bundleName, assetPath, forceBundleLoad, persistent, bypassLoadQueue, logMissingAssetError);
	}

	public Coroutine<T> GetAssetFromBundleCoroutine<T>(string bundleName, string assetPath, bool forceBundleLoad = false, bool persistent = false, bool bypassLoadQueue = false, bool logMissingAssetError = true) where T : UnityEngine.Object
	{
		return this.StartCoroutine<T>(GetAssetFromBundleHelper<T>(bundleName, assetPath, forceBundleLoad, persistent, bypassLoadQueue, logMissingAssetError));
	}

	/// <summary>
	/// Runs the callback form to completion and yields the captured asset as its final value, which
	/// stays null when the callback form delivered nothing.
	/// </summary>
	public IEnumerator GetAssetFromBundleHelper<T>(string bundleName, string assetPath, bool forceBundleLoad = false, bool persistent = false, bool bypassLoadQueue = false, bool logMissingAssetError = true) where T : UnityEngine.Object
	{
		bundleName = bundleName.ToLower();
		T asset = null;
		yield return StartCoroutine(GetAssetFromBundleHelper<T>(bundleName, assetPath, delegate(T ast)
			{
				asset = ast;
			}, forceBundleLoad, persistent, bypassLoadQueue, logMissingAssetError)
		);
		yield return asset;
	}

	/// <summary>
	/// Synchronous load for resource bundles: checks the manifest files list with the extension
	/// added, such as ui/icon.png for a Texture2D, then calls Resources.Load with assetPath as
	/// given, without the extension stripping LoadAssetFromResource does. Logs and returns null
	/// when the bundle is not a resource bundle, the manifest lacks the path, or nothing loads.
	/// </summary>
	public static T GetAssetFromResourceBundle<T>(string bundleName, string assetPath) where T : UnityEngine.Object
	{
		AssetBundleManager abm = GetInstance();
		T asset = null;
		string assetPathExt = assetPath + GetFileExtention(typeof(T));
		string resourcesAssetBasePath = "Bundles/" + bundleName + "/";
		bundleName = bundleName.ToLower();
		if(abm.IsResourceBundleInternal(bundleName))
		{
			if(abm.IsAssetInBundle(bundleName, assetPathExt))
			{
				// Don't use LoadAssetFromResource because we want to throw a top-level exception here.
				try
				{
					asset = Resources.Load(resourcesAssetBasePath + assetPath, typeof(T)) as T;
				}
				catch(System.Exception e)
				{
					throw e;
				}
				if(asset == null)
				{
					PSLog.LogError("Unable to load asset: bundle[" + bundleName + "] bundleType[resource] path[" + resourcesAssetBasePath + assetPath + "]");
				}
			}
			else
			{
				PSLog.LogError("Manifest did not contain entry for asset: bundle[" + bundleName + "] bundleType[resource] path[" + resourcesAssetBasePath + assetPath + "]");
			}
		}
		else
		{
			PSLog.LogError("Attempt to load asset as resource from non-resource bundle: bundle[" + bundleName + "] path[" + resourcesAssetBasePath + assetPath + "]");
		}
		return asset;
	}

	/// <summary>
	/// Uses the bundle named main.
	/// </summary>
	public static T GetAssetFromResourceBundle<T>(string assetPath) where T : UnityEngine.Object
	{
		return GetAssetFromResourceBundle<T>("main", assetPath);
	}

	/// <summary>
	/// Missing assets are always logged, since true is passed for logMissingAssetError.
	/// </summary>
	public static Coroutine GetAssetsFromBundle<T>(string bundleName, List<string> assetLocations, AssetListLoadedCallback<T> callback, bool forceBundleLoad = false, bool persistent = false, bool bypassLoadQueue = false) where T : UnityEngine.Object
	{
		bundleName = bundleName.ToLower();
		return GetInstance().GetAssetsFromBundleCoroutine(bundleName, assetLocations, callback, forceBundleLoad, persistent, bypassLoadQueue, true);
	}

	/// <summary>
	/// Returns the files list of the first entry matching bundleName ignoring case that has one, or
	/// null when no matching entry has a files key or the value is not a List&lt;object&gt;;
	/// IsAssetInBundle treats null as no restriction.
	/// </summary>
	public List<object> GetFilesInBundle(string bundleName)
	{ 
		Dictionary<string, object> bundleManifest = manifest[MANIFEST_BUNDLES_KEY] as Dictionary<string, object>;
		if(bundleManifest == null)
		{
			PSLog.LogError(this, "Unable to find 'bundles' tag in manifest!");
		}
		else
		{
			foreach(KeyValuePair<string, object> bundle in bundleManifest)
			{
				if(string.Compare(bundleName, bundle.Key, true) == 0)
				{
					Dictionary<string, object> bundleInfo = bundle.Value as Dictionary<string, object>;
					if(bundleInfo.ContainsKey(BUNDLE_FILES_KEY))
					{
						return bundleInfo[BUNDLE_FILES_KEY] as List<object>;
					}
				}
			}
		}
		return null;
	}
}
