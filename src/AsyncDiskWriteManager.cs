/*
 * Writes serialized objects to PlayerPrefs one at a time: a coroutine waits a frame, turns the
 * data into MiniJSON text, then stores and saves it.
 */
using UnityEngine;
using System.Collections;

public class AsyncDiskWriteManager : Manager
{
	static AsyncDiskWriteManager instance;
	bool writeInProgress = false;

	public static AsyncDiskWriteManager GetInstance()
	{
		return Manager.GetInstance<AsyncDiskWriteManager>(ref instance);
	}

	IEnumerator StoreStringToDiskCoroutine(string key, object data)
	{
		writeInProgress = true;
		yield return null;
		StoreString(key, DorveRo.Network.JSONWrapper.Serialize(data, DorveRo.Network.JSONWrapper.JSONLibrary.MiniJSON));
		writeInProgress = false;

		yield return null;
	}

	public bool StoreStringToDiskAsync(string key, object data)
	{
		// While a write is pending the request is dropped and false is returned; nothing is
		// queued.
		if(writeInProgress == false)
		{
			StartCoroutine(StoreStringToDiskCoroutine(key, data));
			return true;
		}

		return false;
	}

	public void StoreString(string key, string data)
	{
		try{
			PlayerPrefs.SetString(key, data);
			PlayerPrefs.Save();
		}
		catch(PlayerPrefsException ex)
		{
			// Storage failures are logged here and not rethrown to the caller.
			PSLog.LogError(this, "THE 1MB ALOTTED STORAGE SPACE HAS BEEN EXCEEDED: " + ex, true);
		}
	}
}
