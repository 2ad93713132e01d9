/*
 * Downloads config files listed in a CDN manifest and keeps them so callers can read their
 * contents. LoadAsset queues a fileLoadInfo, and StartDownload waits for
 * UpdateAssetManifestFromCdn to supply the manifest, then builds the URL and runs a WWW request. A
 * finished entry moves from loadQueue to loadedFiles on success and is dropped on failure.
 * getLoadedAsset waits until the asset leaves the queue, then returns its content as the requested
 * type.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

// Remote Load Manager handles Assets that live on a remote server/CDN.  This not only includes external assets
// but assets that is packaged/cached on the clientside as well (Asset Bundles and Configs).
public class RemoteLoadManager : Manager
{
	public const string ASSET_ROOT_URL_KEY = "rootUrl";

	public const string ASSET_ROUTE_KEY = "route";
	public const string ASSET_FILE_KEY = "file";
	public const string ASSET_CRC_KEY = "crc";
	
	
	public enum eLoadStage {
		eLoading = 0,
		eFailure = 1,
		eSuccess = 2,
	}
	
	private string rootUrl = null;
	
	/// <summary>
	/// Tracks one request from queueing through download; downloader holds the finished WWW whose
	/// content is read later.
	/// </summary>
	public class fileLoadInfo
	{
		public fileLoadInfo(string assetId, string assetExt)
		{
			this.assetId = assetId;
			this.assetExt = assetExt;
		}
		
		public string assetId;
		public string assetExt;
		public string assetName;
		public string assetPath;
		public string assetUrl;
		public uint currentCrc;
		public eLoadStage stage = eLoadStage.eLoading;
		public int retryAttempts = 0;
		public WWW downloader = null;
		public string errorString = string.Empty;
	}
	
	protected AssetManifest manifestFile = null;
	protected bool initilized = false;
	
	/// <summary>
	/// An asset id sits in loadQueue while it downloads and in loadedFiles only after a successful
	/// download.
	/// </summary>
	protected List<fileLoadInfo> loadQueue = new List<fileLoadInfo>();
	protected List<fileLoadInfo> loadedFiles = new List<fileLoadInfo>();
	
	public static RemoteLoadManager instance = null;
	
	public static RemoteLoadManager GetInstance()
	{
		return GetInstance<RemoteLoadManager>(ref instance);
	}
	
	public void initilize()
	{
		initilized = true;
	}
	
	/// <summary>
	/// Assigning the manifest releases every StartDownload coroutine that is polling for it.
	/// </summary>
	public void UpdateAssetManifestFromCdn(string rootUrl, AssetManifest manifestFromCdn)
	{
		if (!initilized) {
			initilize();
		}
		this.rootUrl = rootUrl;
		this.manifestFile = manifestFromCdn;
	}
	
	public void LoadAsset(string assetLocation, string assetExt)
	{
		StartCoroutine(coLoadAsset(assetLocation, assetExt));
	}
	
	// Load a remote asset
	protected IEnumerator coLoadAsset(string assetLocation, string assetExt)
	{
		// With Unity caching disabled, the request is dropped and nothing is queued.
		if (Caching.enabled == true)
		{
			bool foundAssetInLoadList = false;
			
			foreach(fileLoadInfo i in loadQueue)
			{
				if(i.assetId == assetLocation)
				{
					foundAssetInLoadList = true;
				}
			}
			
			// A repeat request for an id that is still downloading is ignored. A request for an id
			// already loaded discards the old entry and downloads it again.
			if(!foundAssetInLoadList)
			{
				int loadedIndex = -1;
				
				for(int i = 0; i < loadedFiles.Count; ++i)
				{
					if(loadedFiles[i].assetId == assetLocation) loadedIndex = i;
				}
				
				if(loadedIndex != -1)
				{
					loadedFiles.RemoveAt(loadedIndex);
				}
				
				fileLoadInfo info = new fileLoadInfo(assetLocation, assetExt);
				
				loadQueue.Add(info);
				
				// add the asset to the queue - thread safe
				yield return StartCoroutine(StartDownload(info));   
			}
		}
		
		yield return null;
	}
	
	// send www request to server - this is started from the queue in a thread safe way
	protected IEnumerator StartDownload(fileLoadInfo info)
	{
		// wait for the manifest to be initilized
		while (manifestFile == null)
		{
			yield return 0;
		}
		
		// Only Configs are consulted. An id missing there, or an entry with a null Route or File,
		// leaves assetUrl null and takes the failure branch.
		if (manifestFile.Configs.ContainsKey(info.assetId))
		{
			var asset = manifestFile.Configs[info.assetId];
			info.assetPath = asset.Route;
			info.assetName = asset.File;
			
			if(info.assetPath != null && info.assetName != null)
			{
				// The parts are joined with no separator, so rootUrl and Route must carry their
				// own slashes, e.g. "root/" + "cfg/" + "a.json".
				info.assetUrl = rootUrl + info.assetPath + info.assetName;
			}
		}
		if(info.assetUrl != null)
		{
			info.downloader = new WWW(info.assetUrl);
			info.downloader.threadPriority = ThreadPriority.Low;
		}
		else
		{
			// This path marks the entry failed and removes it from loadQueue, so waiters get null.
			info.stage = eLoadStage.eFailure;
			loadQueue.Remove(info);
			PSLog.LogError ("Could not load file: "+info.assetId, true, false);
			yield break;
		}
		
		// Yielding the WWW suspends this coroutine until the download finishes.
		if(info.downloader.error == null) yield return info.downloader;
		
		if(info.downloader == null || !string.IsNullOrEmpty(info.downloader.error))
		{
			info.stage = eLoadStage.eFailure;
			loadQueue.Remove(info);
			info.errorString = info.downloader.error;
		}
		else
		{
			info.stage = eLoadStage.eSuccess;
			loadQueue.Remove(info);
			loadedFiles.Add(info);
		}
		
		yield return null;
	}
	
	public Coroutine<T> getLoadedAsset<T>(string AssetName) where T : class
	{
		return this.StartCoroutine<T>(coGetLoadedAsset<T>(AssetName));
	}
	
	public IEnumerator coGetLoadedAsset<T>(string AssetName) where T : class
	{
		int instanceCtr = 0;
		T Asset = null;
		
		++instanceCtr;
		
		// sit on the asset until it leaves the load queue
		
		while (isFileInLoadQueue(AssetName))
		{
			yield return null;
		}
		
		// Null when the id was never requested or its download failed; the coroutine then yields
		// null.
		fileLoadInfo info = getLoadedAsset(AssetName);
		
		if(info != null)
		{
			while(info.stage != eLoadStage.eSuccess) yield return null;
		}
		
		if(info != null)
		{
			// T selects the WWW accessor that supplies the content; any type other than string,
			// Texture2D, AudioClip or byte[] gives null.
			if( typeof(T) == typeof(string))
				Asset = info.downloader.text as T;
			else if( typeof(T) == typeof(Texture2D))
				Asset = info.downloader.texture as T;
			else if( typeof(T) == typeof(AudioClip))
				Asset = info.downloader.audioClip as T;
			else if( typeof(T) == typeof(byte[]))
				Asset = info.downloader.bytes as T;
		}

		yield return Asset;
	}
	
	public bool isFileInLoadQueue(string AssetName)
	{
		foreach(fileLoadInfo f1 in loadQueue)
		{
			if(f1.assetId == AssetName)
			{
				return true;
			}
		}
		return false;
	}
	
	/// <summary>
	/// Linear search that returns the first entry with that id. loadedFiles holds at most one entry
	/// per id, because coLoadAsset removes the older one before reloading.
	/// </summary>
	public fileLoadInfo getLoadedAsset(string assetId)
	{
		foreach(fileLoadInfo f1 in loadedFiles)
		{
			if(f1.assetId == assetId)
			{
				return f1;
			}
		}
		return null;
	}
}
