/*
 * Turns a ScalingButton press into a Facebook login. Start points the button's message at
 * LoginToFacebookPressed on this object. That method stores the source, logs an analytics event,
 * starts the login and then runs the optional callback.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using DorveRo.Social;
using DorveRo.Analytics;

public class FacebookLoginButton : MonoBehaviour {

	private Action buttonCallback = null;

	// Use this for initialization
	void Start () 
	{
		ScalingButton fb_button = GetComponent<ScalingButton> ();
		fb_button.messageName = "LoginToFacebookPressed";
		fb_button.targetObject = this.gameObject;

	}

	public void LoginToFacebookPressed(string source = null)
	{
		// A null or empty source keeps the LastFacebookConnectSource stored earlier, and that
		// older value is what the analytics event sends.
		if(source != null && source != string.Empty)
		{
			FacebookManager.Instance.LastFacebookConnectSource = source;
		}

		UniversalAnalyticsManager.Instance.LogEventWithParameters(ConfigManager.Analytics.GetCommonTrackingEvent(TrackingCommon.Facebook_LoginClick), new Dictionary<string, string>{{"st2", FacebookManager.Instance.LastFacebookConnectSource}});

		FacebookManager.Instance.Login ();
		if(this.buttonCallback != null)
		{
			this.buttonCallback();
		}
	}

	public void SetButtonCallback(Action callback)
	{
		this.buttonCallback = callback;
	}

}
