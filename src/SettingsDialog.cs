/*
 * Drives the settings dialog: sound and music toggles, a help button, a purchase-recovery button,
 * a read-only build and account info text, and a Facebook login toggle with a profile picture.
 * Awake finds each control by scene path, wires its event, fills the info text and rearranges rows
 * for the platform. Start plays the open sound, sets the toggles from the current sound, music and
 * login state, subscribes to the Facebook manager's login, cancel and logout events, and logs the
 * view. Sound and music toggles act at once through the sound manager. The Facebook toggle only
 * starts a request, and the Facebook handlers update the button and picture when the manager
 * reports the outcome. OnDestroy removes the Facebook subscriptions under the same platform test
 * that added them.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using DorveRo.LiteConfig;
using DorveRo.Analytics;
using DorveRo.Network;
using DorveRo.Segmentation;
using DorveRo.Social;
using DorveRo.NativeBridge;
using DorveRo.MyVegas.Mobile.Meta.Social.Controllers;

/// <summary>
/// Description: The settings dialog of the game which handles toggling of music and sound effects
/// </summary>
public class SettingsDialog : Dialog 
{			
	// Settings button
	#region private buttons
	ScalingButton revocerPurchasesButton;
	
	ScalingToggleButton soundToggleButton;
	ScalingToggleButton musicToggleButton;
	ScalingToggleButton vibrateToggleButton;
	/// <summary>
	/// Stays null on Android, Windows and WebGL, or when the component is missing; every use checks
	/// for null.
	/// </summary>
	ScalingToggleButton facebookToggleButton;

	/// <summary>
	/// Assigned only in the same branch as facebookToggleButton, so it is null on the same
	/// platforms.
	/// </summary>
	ProfilePicController profilePic;
	#endregion

	ScalingButton helpButton;

	public int crashProp{ get { return this.crashProp; } }

	#region implemented abstract members of Dialog
	protected override void Awake()
	{
		base.Awake();
		
		GameObject toggleButton;
		
		// GameObject.Find searches the whole scene by path and finds only active objects, so a
		// missing or inactive row leaves its field null and unwired.
		toggleButton = GameObject.Find("Body/Groups/Music/ToggleButton");
		if (toggleButton != null)
		{
			musicToggleButton = toggleButton.GetComponent<ScalingToggleButton>();
			musicToggleButton.ButtonToggledEvent += OnMusicButtonToggled;
		}
		
		toggleButton = GameObject.Find("Body/Groups/Sound/ToggleButton");
		if (toggleButton != null)
		{
			soundToggleButton = toggleButton.GetComponent<ScalingToggleButton>();
			soundToggleButton.ButtonToggledEvent += OnSoundButtonToggled;
		}
		
		toggleButton = GameObject.Find("Body/Groups/Help/Button");
		if (toggleButton != null)
		{
			helpButton = toggleButton.GetComponent<ScalingButton>();
			helpButton.ButtonPressedEvent += OnHelpButtonPressed;
		}		

		toggleButton = GameObject.Find("Body/Groups/Recover/Button");
		if (toggleButton != null)
		{
			revocerPurchasesButton = toggleButton.GetComponent<ScalingButton>();
			revocerPurchasesButton.ButtonPressedEvent += OnRecoverButtonPressed;
		}		
		
		GameObject infoTextObj = GameObject.Find("Body/Groups/Info/infoText");
		if (infoTextObj != null)
		{
			string appVersion = NativeBridgeManager.AppVersion();
			int buildNumber = NativeBridgeManager.AppBuildNumber();
			string env = ConfigManager.Network.GetEnvironment();
			// Example: version 2.1 with build 45 in production gives "Client Version 2.1.45".
			// Outside production, the economy version in parentheses and the environment name in
			// brackets follow it. Lines for the data version, support code and content key come
			// after.
			string innerHtml = "Client Version " 
				+ appVersion 
				+ "." + buildNumber
				+ ((ConfigManager.Network.IsProd()) ? string.Empty : " (" + PlayerProgressManagerBase.GetInstance().GetEconomyVersion() + ")") 
				+ ((ConfigManager.Network.IsProd()) ? string.Empty : " [" + env + "]")
				+ "\nData Version: " + DorveRo.LiteConfig.Singleton<ILiteConfig, LiteConfigManager>.Instance.Version
				+ "\nSupport Code : " + PlayerProgressManagerBase.GetInstance().GetAccountSupportCode();
			
			string assetBundleHash = string.Empty;
			// The content key prefers the asset bundle manifest hash, then the first 13 characters
			// of the manifest date, then a fixed label.
			if(!string.IsNullOrEmpty(AssetBundleManager.GetInstance().manifestHash))
			{
				assetBundleHash = AssetBundleManager.GetInstance().manifestHash;
			}
			else if(!string.IsNullOrEmpty(AssetBundleManager.GetInstance().manifestDate))
			{
				assetBundleHash = AssetBundleManager.GetInstance().manifestDate.Substring(0,13);// YYYY-MM-DDTHH
			}
			else
			{
				assetBundleHash = "GoodShow";
			}
			innerHtml += "\nContent Key : " + assetBundleHash;
			
			tk2dTextMeshUtils.SetText(infoTextObj.GetComponent<tk2dTextMesh>(), innerHtml);
		}
		
		// On Android the Facebook row is hidden and the Help, Info, Music, Sound and Recover rows
		// each shift by -50 in x and +50 in y. IsFacebookEnabled is still true there, so Start
		// subscribes to the Facebook events, whose handlers skip the null button and picture.
		if(AuthenticationUtils.ClientPlatform == PlatformType.Android) //hide facebook button on android platform.
		{
			GameObject facebookToggleGameObj = GameObject.Find("Body/Groups/Facebook");
			facebookToggleGameObj.SetActive(false);
			
			List<GameObject> gameObjects = new List<GameObject>();
			
			gameObjects.Add(GameObject.Find("Body/Groups/Help"));
			gameObjects.Add(GameObject.Find("Body/Groups/Info"));
			gameObjects.Add(GameObject.Find("Body/Groups/Music"));
			gameObjects.Add(GameObject.Find("Body/Groups/Sound"));
			gameObjects.Add(GameObject.Find("Body/Groups/Recover"));

			foreach(GameObject gameObject in gameObjects)
			{
				gameObject.transform.localPosition += new Vector3(-50, 50);//shift the position to fit
			}							
		}
		else if (IsFacebookEnabled)
		{
			GameObject facebookToggleGameObj = GameObject.Find("Body/Groups/Facebook/ToggleButton");
			if (facebookToggleGameObj != null)
			{
				facebookToggleButton = facebookToggleGameObj.GetComponent<ScalingToggleButton>();
				if (facebookToggleButton == null)
				{
					PSLog.LogError("Couldn't retrieve scaling toggle button component, check that facebookToggleButton has it!");
				}
				else
				{
					facebookToggleButton.ButtonToggledEvent += OnFacebookButtonToggled;
				}
			}
			
			GameObject profilePicObj = GameObject.Find("Body/Groups/Facebook/ProfilePicture");
			if(profilePicObj != null)
			{
				profilePic = profilePicObj.GetComponent<ProfilePicController>();
				if(profilePic == null)
				{
					PSLog.LogError("Couldn't find profile pic controller. Check that component is not missing!");
				}
			}
		}
		else 
		{
			//Hide the facebook slot and move the entries up to fill it
			GameObject fbToggleButtonGameObj = GameObject.Find("Body/Groups/Facebook");
			if (fbToggleButtonGameObj != null)
				fbToggleButtonGameObj.SetActive(false);
				
			// Only Music, Sound and Help move up by 100; Info and Recover keep their positions.
			GameObject vibrateGameObj = GameObject.Find("Body/Groups/Music");
			if (vibrateGameObj != null)
				vibrateGameObj.transform.localPosition = new Vector3(vibrateGameObj.transform.localPosition.x,vibrateGameObj.transform.localPosition.y + 100f,vibrateGameObj.transform.localPosition.z);
			GameObject vibrateGameObj_ = GameObject.Find("Body/Groups/Sound");
			if (vibrateGameObj_ != null)
				vibrateGameObj_.transform.localPosition = new Vector3(vibrateGameObj_.transform.localPosition.x,vibrateGameObj_.transform.localPosition.y + 100f,vibrateGameObj_.transform.localPosition.z);
			GameObject helpGameObj = GameObject.Find("Body/Groups/Help");
			if (helpGameObj != null)
				helpGameObj.transform.localPosition = new Vector3(helpGameObj.transform.localPosition.x,helpGameObj.transform.localPosition.y + 100f,helpGameObj.transform.localPosition.z);
		}
	}
	
	// Use this for initialization
	protected override void Start()
	{
		SoundManager.GetInstance().PlaySoundEffect("main", SoundList.SFX_settings_message_window_open, 0.5f, 0.0f, false, true);
		base.Start();
		// Runs after Awake has wired the controls, so the toggles found there show the current
		// sound, music and login state when the dialog opens.
		SetupInitialButtonStates();

		if (IsFacebookEnabled)
		{
			DorveRo.Social.Singleton<IFacebookManager, FacebookManager>.Instance.OnLogin += OnFacebookGameServerLogin;
			DorveRo.Social.Singleton<IFacebookManager, FacebookManager>.Instance.OnLoginCancelled += OnLoginCancelled;
			DorveRo.Social.Singleton<IFacebookManager, FacebookManager>.Instance.OnLogout += OnFacebookGameServerLogout;
		}
		
		DorveRo.Analytics.Singleton<UniversalAnalyticsManager>.Instance.LogEvent(ConfigManager.Analytics.GetCommonTrackingEvent(TrackingCommon.Settings_View));

		if (SlotsConfig.LEANPLUM_ENABLED)
		{
			var eventId = LeanplumEventId.Settings_View;
			DorveRo.Segmentation.Singleton<LeanplumManager>.Instance.Track(eventId);
		}
		
		// The recover button is enabled only while the IAP manager holds at least one recovered
		// purchase; a null list counts as none.
		if (UniversalIAPManager.GetInstance().outstandingRecoveredPurchases != null && UniversalIAPManager.GetInstance().outstandingRecoveredPurchases.Count > 0)
		{
			revocerPurchasesButton.SetButtonEnabled(true);
		}
		else
		{
			revocerPurchasesButton.SetButtonEnabled(false);
		}
	}

	/// <summary>
	/// Depends only on the runtime platform, so it gives the same answer in Start and OnDestroy,
	/// and the Facebook subscriptions are removed exactly as they were added.
	/// </summary>
	bool IsFacebookEnabled
	{
		get
		{ 
			return (Application.platform != RuntimePlatform.WindowsPlayer) && !(Application.platform == RuntimePlatform.WebGLPlayer); 
		}
	}

	protected override void OnDestroy()
	{
		if (IsFacebookEnabled)
		{
			DorveRo.Social.Singleton<IFacebookManager, FacebookManager>.Instance.OnLogin -= OnFacebookGameServerLogin;
			DorveRo.Social.Singleton<IFacebookManager, FacebookManager>.Instance.OnLoginCancelled -= OnLoginCancelled;
			DorveRo.Social.Singleton<IFacebookManager, FacebookManager>.Instance.OnLogout -= OnFacebookGameServerLogout;
		}

		base.OnDestroy();
	}

	#endregion
	
	/// <summary>
	/// The Facebook toggle is set active and shows Login when the user is logged out. When the user
	/// is logged in, the toggle is inactive, shows Logout, and the profile picture is shown.
	/// </summary>
	protected virtual void SetupInitialButtonStates()
	{
		if (soundToggleButton != null)
		{
			bool isSoundEnabled = SoundManager.GetInstance().IsSoundEnabled();
			soundToggleButton.SetButtonActive(isSoundEnabled, false);
			soundToggleButton.SetButtonText(((isSoundEnabled) ? "On" : "Off"));
		}
		
		if (musicToggleButton != null)
		{
			bool isMusicEnabled = SoundManager.GetInstance().IsMusicEnabled();
			musicToggleButton.SetButtonActive(isMusicEnabled, false);
			musicToggleButton.SetButtonText(((isMusicEnabled) ? "On" : "Off"));
		}
		
		if (facebookToggleButton != null)
		{
			bool isLoggedIn = DorveRo.Social.Singleton<IFacebookManager, FacebookManager>.Instance.IsLoggedIn;

			facebookToggleButton.SetButtonActive(!isLoggedIn, false);
			facebookToggleButton.SetButtonText(isLoggedIn ? "Logout" : "Login");
			
			if (profilePic != null)
			{
				profilePic.gameObject.SetActive(isLoggedIn);
				if(isLoggedIn)
				{
					// With no current user yet, the picture falls back to the default image but
					// still shows the player's level.
					if (DorveRo.Social.Singleton<IFacebookManager, FacebookManager>.Instance.CurrentUser != null)
					{
						profilePic.SetPlayerFacebookInfo(DorveRo.Social.Singleton<IFacebookManager, FacebookManager>.Instance.CurrentUser, PlayerProgressManagerBase.GetInstance().currentLevel);
					}
					else
					{
						profilePic.PlayerLevel = PlayerProgressManagerBase.GetInstance().currentLevel;
						profilePic.ShowDefaultUserImage();
					}
				}
			}
		}
	}

	/// <summary>
	/// Restores the logged-out look and re-enables the button that OnFacebookButtonToggled disabled
	/// while the request was pending.
	/// </summary>
	protected void OnLoginCancelled() {
		if (facebookToggleButton != null) {
			facebookToggleButton.SetButtonActive(true, false);
			facebookToggleButton.SetButtonText("Login");
			facebookToggleButton.SetButtonEnabled(true);
		}
		if (profilePic != null) {
			profilePic.gameObject.SetActive(false);
		}
	}
	
	/// <summary>
	/// Sets the logged-in look: an inactive toggle showing Logout, re-enabled, with the profile
	/// picture shown.
	/// </summary>
	protected void OnFacebookGameServerLogin()
	{
		if (facebookToggleButton != null)
		{
			facebookToggleButton.SetButtonActive(false, false);
			facebookToggleButton.SetButtonEnabled(true);
			facebookToggleButton.SetButtonText("Logout");
		}
		if (profilePic != null)
		{
			profilePic.gameObject.SetActive(true);
			// The first login's user info is still being fetched: the default image, as SetupInitialButtonStates shows.
			if (DorveRo.Social.Singleton<IFacebookManager, FacebookManager>.Instance.CurrentUser != null)
			{
				profilePic.SetPlayerFacebookInfo(DorveRo.Social.Singleton<IFacebookManager, FacebookManager>.Instance.CurrentUser, PlayerProgressManagerBase.GetInstance().currentLevel);
			}
			else
			{
				profilePic.PlayerLevel = PlayerProgressManagerBase.GetInstance().currentLevel;
				profilePic.ShowDefaultUserImage();
			}
		}
	}
	
	/// <summary>
	/// Sets the logged-out look and hides the profile picture; the button is re-enabled here too.
	/// </summary>
	protected void OnFacebookGameServerLogout()
	{
		if (facebookToggleButton != null)
		{
			facebookToggleButton.SetButtonActive(true, false);
			facebookToggleButton.SetButtonEnabled(true);
			facebookToggleButton.SetButtonText("Login");
		}
		if (profilePic != null)
		{
			profilePic.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// ToggleSound changes the sound setting. The label and the analytics value (On or Off under
	/// key st3) are both read from the button's own active state.
	/// </summary>
	protected void OnSoundButtonToggled(ScalingToggleButton button)
	{
		SoundManager.GetInstance().ToggleSound();
		SoundManager.GetInstance().PlaySoundEffect("main", SoundList.SFX_settings_button_toggle, 0.5f, 0.0f, false, true);

		button.SetButtonText((button.IsButtonActive ? "On" : "Off"));

		DorveRo.Analytics.Singleton<UniversalAnalyticsManager>.Instance.LogEventWithParameters(
		    ConfigManager.Analytics.GetCommonTrackingEvent(TrackingCommon.Settings_Sound), 
			                     new Dictionary<string, string> {{"st3", button.IsButtonActive ? "On" : "Off"}}
		);
	}
	
	/// <summary>
	/// Mirrors OnSoundButtonToggled for music, logging the Settings_Music event with the same On or
	/// Off value.
	/// </summary>
	protected void OnMusicButtonToggled(ScalingToggleButton button)
	{
		SoundManager.GetInstance().ToggleMusic();
		SoundManager.GetInstance().PlaySoundEffect("main", SoundList.SFX_settings_button_toggle, 0.5f, 0.0f, false, true);
		button.SetButtonText((button.IsButtonActive ? "On" : "Off"));

		DorveRo.Analytics.Singleton<UniversalAnalyticsManager>.Instance.LogEventWithParameters(
		    ConfigManager.Analytics.GetCommonTrackingEvent(TrackingCommon.Settings_Music), 
		                     new Dictionary<string, string> {{"st3", button.IsButtonActive ? "On" : "Off"}}
		);
	}
	
	protected void OnVibrationButtonToggled(ScalingToggleButton button)
	{
		VibrationManager.GetInstance().ToggleVibration();
		SoundManager.GetInstance().PlaySoundEffect("main", SoundList.SFX_settings_button_toggle, 0.5f, 0.0f, false, true);
		button.SetButtonText((button.IsButtonActive ? "On" : "Off"));
	}
	
	/// <summary>
	/// Disables the button until the login, logout or cancel handler re-enables it. The connect
	/// source is recorded as Settings with an empty location. Logout is called when the button
	/// reports active, Login otherwise.
	/// </summary>
	protected void OnFacebookButtonToggled(ScalingToggleButton button)
	{
		SoundManager.GetInstance().PlaySoundEffect("main", SoundList.SFX_settings_button_toggle, 0.5f, 0.0f, false, true);
		
		button.SetButtonEnabled(false);
		
		DorveRo.Social.Singleton<IFacebookManager, FacebookManager>.Instance.LastFacebookConnectSource = "Settings";
		DorveRo.Social.Singleton<IFacebookManager, FacebookManager>.Instance.LastFacebookConnectLocation = string.Empty;

		if (button.IsButtonActive)
		{
			DorveRo.Social.Singleton<IFacebookManager, FacebookManager>.Instance.Logout();
		}
		else
		{
			DorveRo.Social.Singleton<IFacebookManager, FacebookManager>.Instance.Login();
		}
	}
	
	/// <summary>
	/// Opens the help dialog prefab from the main asset bundle with no dialog tag.
	/// </summary>
	protected void OnHelpButtonPressed(BaseButton button)
	{
		SoundManager.GetInstance().PlaySoundEffect("main", SoundList.SFX_settings_button_toggle, 0.5f, 0.0f, false, true);
		DialogManager.GetInstance().ShowDialogInAssetBundle
		(
		    "main",
			"prefabs/Dialogs/HelpDialog",
			null,
			DialogManager.DialogTagEnum.None
		);
	}

	/// <summary>
	/// Delegates to the IAP manager, the same manager whose recovered purchases Start checked to
	/// decide whether this button is enabled.
	/// </summary>
	protected void OnRecoverButtonPressed(BaseButton button)
	{
		UniversalIAPManager.GetInstance().ShowPendingPurchaseDialog();
	}
}
