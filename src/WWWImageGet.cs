using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Fetches images off the network. On success the callback gets the finished connection and a
/// new texture, which it fills with connection.LoadImageIntoTexture. Finished connections are
/// kept by URL, so a later request for the same image is answered without a new download; the
/// ones asked for as view dependent are dropped by ClearViewDependentImages when their view goes.
/// </summary>
public class WWWImageGet : Manager
{
	public delegate void ImageDataCallback(WWW connection, string imageUrl, Texture2D texture);
	public delegate void ImageDataErrorCallback(string imageUrl, string error);

	private static WWWImageGet instance;

	private readonly Dictionary<string, WWW> cachedImages = new Dictionary<string, WWW>();
	private readonly List<string> viewDependentUrls = new List<string>();
	private readonly List<Coroutine> viewDependentRequests = new List<Coroutine>();

	public static WWWImageGet GetInstance()
	{
		return GetInstance<WWWImageGet>(ref instance);
	}

	/// <summary>
	/// Starts fetching imageUrl. When imagePlane is given and has been destroyed by the time the
	/// image arrives, no callback is made. checkBundleCache false always downloads anew.
	/// </summary>
	public static void GetDataForImageURL(string imageUrl, GameObject imagePlane, ImageDataCallback onSuccess, ImageDataErrorCallback onError,
	                                      bool viewDependent = false, bool checkBundleCache = true)
	{
		WWWImageGet getter = GetInstance();
		Coroutine request = getter.StartCoroutine(getter.GetImage(imageUrl, imagePlane, onSuccess, onError, viewDependent, checkBundleCache));
		if (viewDependent)
		{
			getter.viewDependentRequests.Add(request);
		}
	}

	/// <summary>
	/// Stops the view dependent requests still running and forgets the images they fetched.
	/// </summary>
	public static void ClearViewDependentImages()
	{
		if (instance == null)
		{
			return;
		}

		foreach (Coroutine request in instance.viewDependentRequests)
		{
			if (request != null)
			{
				instance.StopCoroutine(request);
			}
		}
		instance.viewDependentRequests.Clear();

		foreach (string url in instance.viewDependentUrls)
		{
			WWW connection;
			if (instance.cachedImages.TryGetValue(url, out connection))
			{
				instance.cachedImages.Remove(url);
				connection.Dispose();
			}
		}
		instance.viewDependentUrls.Clear();
	}

	private IEnumerator GetImage(string imageUrl, GameObject imagePlane, ImageDataCallback onSuccess, ImageDataErrorCallback onError,
	                             bool viewDependent, bool checkBundleCache)
	{
		bool hasPlane = !ReferenceEquals(imagePlane, null);

		WWW connection;
		if (!checkBundleCache || !cachedImages.TryGetValue(imageUrl, out connection))
		{
			connection = new WWW(imageUrl);
			yield return connection;

			if (!string.IsNullOrEmpty(connection.error))
			{
				if (onError != null && !(hasPlane && imagePlane == null))
				{
					onError(imageUrl, connection.error);
				}
				connection.Dispose();
				yield break;
			}

			WWW oldConnection;
			if (cachedImages.TryGetValue(imageUrl, out oldConnection) && oldConnection != connection)
			{
				oldConnection.Dispose();
			}
			cachedImages[imageUrl] = connection;
		}

		if (viewDependent && !viewDependentUrls.Contains(imageUrl))
		{
			viewDependentUrls.Add(imageUrl);
		}

		if (onSuccess != null && !(hasPlane && imagePlane == null))
		{
			onSuccess(connection, imageUrl, new Texture2D(2, 2, TextureFormat.ARGB32, false));
		}
	}
}
