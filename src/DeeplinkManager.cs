using UnityEngine;
#if UNITY_EDITOR
using UnityEditor;
#endif
using System;
using System.Collections;
using System.Diagnostics;
using System.Collections.Generic;
using Facebook.Unity;
using DorveRo.NativeBridge;
using TRTrace = System.Diagnostics.Trace;

/// <summary>
/// Deep link manager
/// </summary>
public class DeeplinkManager : Manager
{
	private static DeeplinkManager instance;
	private enum Deeplink_Typ
	{
		NONE = 0,
		COUPON
	}

	// constant values for routing deeplink to its destination
	public const string COUPON_PATH_KEY = "/coupon/";

	// deeplink data
	private string deeplinkCoupon = string.Empty;

	private Deeplink_Typ deeplinkType = Deeplink_Typ.NONE;

	// indicates if the user already left the app
	[SerializeField]
	private bool bReactivated = false;
	// indicates if the app was paused
	private bool bPaused = false;
	// indicates if the FB callback has already been set
	private bool bFBCallbackAssigned = false;

	[SerializeField]
	private string TEST_DEEPLINK = string.Empty;

	/// <summary>
	/// Gets the instance of DeeplinkManager, if it does not exist then a new GameObject is created.
	/// </summary>
	public static DeeplinkManager GetInstance() {
		return GetInstance<DeeplinkManager>(ref instance);
	}

	// Override for initialization
	override protected void Initialize()
	{
		TRTrace.TraceWarning("DeeplinkManager Initialize");
		PSLog.LogWarning("DeeplinkManager Initialize", true, false);

		// check deeplink path
		StartCoroutine(CheckDeepLinkPath());

		// Pass on application to and from background
		NativeBridgeManager.appBecameActiveEvent += delegate ()
		{
			PSLog.LogWarning("Deeplink App Resume", true, false);
			OnApplicationPause(false);
			StartCoroutine(CheckDeepLinkPath());
		};
		NativeBridgeManager.appResignActiveEvent += delegate ()
		{
			PSLog.LogWarning("Deeplink App Resign", true, false);
			OnApplicationPause(true);
		};
	}

	/// <summary>
	/// Process the application's pause status.
	/// </summary>
	private void OnApplicationPause(bool pauseStatus)
	{
		PSLog.LogWarning("App Pause Status: " + pauseStatus, true, false);

		if (bPaused && !pauseStatus)
		{
			// set if the user left the app
			bReactivated = true;

			// unity workaround to call the OnFBDeeplink method only once
			if (!bFBCallbackAssigned)
			{
				bFBCallbackAssigned = true;
				FB.GetAppLink(OnFBDeeplink);
			}
		}

		bPaused = pauseStatus;
	}


	/// <summary>
	/// Checks the dynamic link path, it is being run as a coroutine.
	/// </summary>
	private IEnumerator CheckDeepLinkPath()
	{
		string dpath = NativeBridgeManager.DeeplinkPath();
		TRTrace.TraceWarning("CheckDeepLinkPath: " + dpath);
		PSLog.LogWarning("CheckDeepLinkPath: " + dpath, true, false);

		if (!string.IsNullOrEmpty(dpath))
		{
			HandleDeeplinkCoupon(dpath);
		}

		yield return null;
	}


	/// <summary>
	/// Determines whether this instance has deeplink content.
	/// </summary>
	public bool HasDeeplinkContent()
	{
		return deeplinkType != Deeplink_Typ.NONE;
	}

	/// <summary>
	/// Method checking the view controller hierarchy and requesting a transition to home screen if it is needed.
	/// </summary>
	private void OnDeeplink()
	{
		PSLog.LogWarning("OnDeeplink, current view: " + ViewManager.GetInstance().GetTopViewName(), true, false);

		// deeplink type was reset
		if (deeplinkType == Deeplink_Typ.NONE)
		{
			return;
		}

		// user is already home
		if (ViewManager.GetInstance().GetTopViewName() == "Home")
		{
			HandleDeeplinkContent();
		}
		else
		{
			// as DeeplinkManager can play an animation while the view controller is already transitioning, we need to check this state and request a transition once this is done.
			if (!ViewManager.GetInstance().GetViewController().isTransitioning)
			{
				// register for view transition
				EventManager.SubViewLoaded += OnSubViewLoaded;

				// request a transition to home
				if (bReactivated)
				{
					ViewManager.GetInstance().GetViewController().TransitionToHome();
				}
			}
		}

		// reset statuses
		bReactivated = false;
	}

	/// <summary>
	/// Method handling the view transition, this method is called whenever a view is loaded.
	/// </summary>
	private void OnSubViewLoaded(SubViewController subView)
	{
		switch (subView.GetSubviewName())
		{
			case "Home":
			{
				// perform required action
				EventManager.SubViewLoaded -= OnSubViewLoaded;
				HandleDeeplinkContent();
				break;
			}
		}
	}

	/// <summary>
	/// Handles the deeplink content according to its type.
	/// </summary>
	public void HandleDeeplinkContent()
	{
		PSLog.LogWarning("HandleDeeplinkContent", true, false);

		switch (deeplinkType)
		{
            case Deeplink_Typ.COUPON:
                {
                    CouponManager.GetInstance().RedeempCoupon(deeplinkCoupon, null, CouponManager.CouponSourceTyp.EmailLink);
                    Reset();
                    break;
                }
		}
	}

	/// <summary>
	/// Callback method for Facebook deeplink. The method is called whenever the Facebook SDK is initialized.
	/// </summary>
	protected void OnFBDeeplink(IAppLinkResult response)
	{
		PSLog.LogWarning("Url: " + response.Url + " , TargetUrl: " + response.TargetUrl + " , Ref: " + response.Ref + " , RawResult: " + response.RawResult, true, false);
		PSLog.LogWarning("bReactivated: " + bReactivated, true, false);

		// skip Facebook coupon handling if the app was not reactivated
		if (!bReactivated)
		{
			return;
		}

		// try to handle deeplink as coupon
		HandleDeeplinkCoupon(response.Url);
	}

	/// <summary>
	/// Handles the deeplink coupon.
	/// </summary>
	public void HandleDeeplinkCoupon(string url)
	{
		if (url != null && url != string.Empty)
		{
			PSLog.LogWarning("HandleDeeplinkCoupon: " + url + "stored coupon: " + deeplinkCoupon, true, false);

			// extract url key
			string coupon = ExtractDeeplinkValue(url, COUPON_PATH_KEY);
			PSLog.LogWarning("extracted deeplinkCoupon: " + coupon, true, false);

			// check coupon extraction and the recent processed coupon
			if (coupon != deeplinkCoupon && coupon != string.Empty)
			{
				// store the coupon
				deeplinkCoupon = coupon;

				// go ahead with storing coupon
				deeplinkType = Deeplink_Typ.COUPON;
				OnDeeplink();
			}
		}
	}

	/// <summary>
	/// Extracts the deeplink value from the url given the specified path key.
	/// </summary>
	public static string ExtractDeeplinkValue(string url, string key)
	{
		string ret = string.Empty;

		if (url != null && url != string.Empty)
		{
			// extract key
			int keyIndex = url.IndexOf(key);

			// process a valid key
			if (keyIndex >= 0)
			{
				// get substring right after the key
				ret = url.Substring(keyIndex + key.Length);

				// cut off any query string, fragment or further path
				int endIndex = ret.IndexOfAny(new char[] { '?', '#', '/' });
				if (endIndex >= 0)
				{
					ret = ret.Substring(0, endIndex);
				}
			}
		}

		return ret;
	}

	/// <summary>
	/// Reset this instance.
	/// </summary>
	private void Reset()
	{
		deeplinkType = Deeplink_Typ.NONE;
	}
}
