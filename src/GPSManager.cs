using System;
using System.Collections;
using System.Collections.Generic;
using DorveRo.Analytics;
using UnityEngine;

/// <summary>
/// A really simple object which requests the device location and stores the latitude and longitude.
/// 
/// Handling of perms is left to the implementor using queued states for pulling location.
/// </summary>
public class GPSManager : Manager
{
	/// <summary>
	/// States the GPSSystem can be in, defined by sequential polling for location data.
	/// </summary>
	private enum GPSSystemState
	{
		Idle,
		Initializing,
		LocationResolved,
		Error
	}

	private static GPSManager instance;

	public new static GPSManager GetInstance()
	{
		return GetInstance(ref instance);
	}

	/// <summary>
	/// Valid coordinate ranges in degrees; positions outside them are not stored.
	/// </summary>
	private float LATITUDE_MIN = -90;
	private float LATITUDE_MAX = 90;
	private float LONGITUDE_MIN = -180;
	private float LONGITUDE_MAX = 180;

	/// <summary>
	/// Minimum meters of accuracy the GPS will use for determining update accuracy.
	/// </summary>
	private const float DESIRED_ACCURACY_IN_METERS = 500;

	/// <summary>
	/// Minimum change in distance between new GPS values required to update stored value.
	/// </summary>
	private const float MIN_MOVE_DELTA_FOR_UPDATE = 500;

	/// <summary>
	/// Maximum amount of time in seconds to wait while resolving GPS position. Timeout occurs at this length.
	/// </summary>
	private const int MAX_WAIT_TIME_FOR_GPS_RESOLVE = 5;

	/// <summary>
	/// Most recently resolved GPS location, stored if valid.
	/// </summary>
	private Vector2? location = null;

	/// <summary>
	/// Current state that the GPSSystem is in, used by EncounteredError to determine system state post-polling.
	/// </summary>
	private GPSSystemState state;

	void Start()
	{
		PSLog.Log("Supports GPS : [" + SystemInfo.supportsLocationService + "]");
	}

	/// <summary>
	/// Coroutine method of requesting GPS location via Unity API and polling the system
	/// for results within MAX_WAIT_TIME_FOR_GPS_RESOLVE.
	/// </summary>
	private IEnumerator PollGPSSystemForLocation(Action<Vector2?> callback = null)
	{
		state = GPSSystemState.Initializing;		

		// The prompt analytics event and the result event below are sent only while the
		// Location_Service_Set pref is unset or 0, and the flag is then set to 1.
		if (PlayerPrefs.GetInt("Location_Service_Set") == 0)
			Singleton<UniversalAnalyticsManager>.Instance.LogEvent(ConfigManager.Analytics.GetCommonTrackingEvent(TrackingCommon.Location_ServiceShown));

		PSLog.Log("Starting Location Service for determining rewards zone!");

		// Start the location service requesting high accuracy within 500 meters
		Input.location.Start(DESIRED_ACCURACY_IN_METERS, MIN_MOVE_DELTA_FOR_UPDATE);

		// Wait until service initializes
		int maxWait = MAX_WAIT_TIME_FOR_GPS_RESOLVE;
		// Polls once per second, so the wait is about MAX_WAIT_TIME_FOR_GPS_RESOLVE seconds at
		// most.
		while (Input.location.status == LocationServiceStatus.Initializing && maxWait > 0)
		{
			yield return new WaitForSeconds(1);
			maxWait--;
		}

		// Service didn't initialize in time
		if (maxWait < 1)
		{
			var message = "GPS was enabled but timed out resolving location in the " + MAX_WAIT_TIME_FOR_GPS_RESOLVE + " minutes.";
			PSLog.Log(message);
			state = GPSSystemState.Error;
		}

		// Records whether the service ended up running, once per device.
		if (PlayerPrefs.GetInt("Location_Service_Set") == 0)
		{
			bool locationRunning = (Input.location.status == LocationServiceStatus.Running);
			Singleton<UniversalAnalyticsManager>.Instance.LogEventWithParameters(ConfigManager.Analytics.GetCommonTrackingEvent(TrackingCommon.Location_ServiceAccept), 
				new Dictionary<string, string>{{"st2", locationRunning.ToString()}}, null);
			PlayerPrefs.SetInt("Location_Service_Set", 1);
		}

		// Log location and kill service to save battery
		RetrieveGPSData(callback);
		// Waits one frame after reading the data before stopping the service.
		yield return null;
		Input.location.Stop();
		PSLog.Log("Stopping Location Service for determining rewards zone!");
	}
	
	/// <summary>
	/// Retrieves the last captured GPS data determined by the Input.location API during polling
	/// </summary>
	private void RetrieveGPSData(Action<Vector2?> callback = null)
	{
		// The state is set only here or on timeout; a running service sets LocationResolved even
		// when the coordinates fail the range check.
		if (Input.location.status == LocationServiceStatus.Running)
		{
			var isLocationValid = StoreLocationIfValid(Input.location.lastData);
			state = GPSSystemState.LocationResolved;
			if (isLocationValid)
			{
				// Passes the stored location, which the validity check has just set.
				callback?.Invoke(location);
			}
			else
			{
				PSLog.Log("GPS location returned is invalid, using NULL for location.");
				callback?.Invoke(null);
			}
		}
		else
		{
			PSLog.Log("Unable to determine device location");
			state = GPSSystemState.Error;
			callback?.Invoke(null);
		}
	}

	/// <summary>
	/// Stores current latitude and longitude of GPS positional data if position falls within a valid range.
	/// </summary>
	private bool StoreLocationIfValid(LocationInfo locale)
	{
		PSLog.Log("Location: " + locale.latitude + " " + locale.longitude + " " + locale.altitude + " " +
		          locale.horizontalAccuracy + " " + locale.timestamp);

		if (locale.latitude >= LATITUDE_MIN && locale.latitude <= LATITUDE_MAX &&
		    locale.longitude >= LONGITUDE_MIN && locale.longitude <= LONGITUDE_MAX)
		{
			location = new Vector2(locale.latitude, locale.longitude);
			return true;
		}

		return false;
	}

	/// <summary>
	/// Returns true if the last polling of the GPSSystem returned in a state where we can't resolve position.
	/// </summary>
	public bool EncounteredError()
	{
		return state == GPSSystemState.Error;
	}

	/// <summary>
	/// Gets current location with a callback of the resolved location wrapped in nullable.
	/// </summary>
	public void GetCurrentLocation(Action<Vector2?> callback)
	{
		if (!SystemInfo.supportsLocationService)
		{
			PSLog.Log("System does not support GPS.");
			callback(null);
		}
		else
		{
			StartCoroutine(PollGPSSystemForLocation(callback));
		}
	}
}
