/*
 * Runs the slide-out main menu. Awake finds the menu's child buttons by path, stacks them
 * downwards at fixed steps, wires their press handlers and adds up how far the panel must move to
 * show them. OnPopMenu toggles between the open and closed states, and OnOpen and OnClose tween
 * the panel to that offset or back to zero, logging analytics on open. Each frame, Update greys
 * the daily bonus button and drives the alert badge from the timed bonus and Facebook state. Lock
 * and Unlock are hooked to the global view lock events and grey the grip and the Facebook buttons.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DorveRo.Analytics;
using DorveRo.Segmentation;
using DorveRo.Social;
using DorveRo.MyVegas.Mobile.Meta.Events;

public class MainMenu : PopSlideItem
{
	/// <summary>
	/// Created under the daily bonus button in Awake and written by UpdateWheelTooltip; it stays
	/// null when that button is absent.
	/// </summary>
	protected	Tooltip	tooltip;
	Vector3			visibleOffset = new Vector3(154f, 133f, -300f);		// Magic numbers are close to the specd values.
	Vector3			closedOffset = Vector3.zero;
	Vector3			openOffset = Vector3.zero;							// Offset when popped open to hide unused items.

	Vector3			BUTTON_START_OFFSET = new Vector3(0f, -232f, 0f);	// Negative because we build the offset upwards.
	Vector3			BUTTON_OFFSET = new Vector3(0f, -188f, 0f);			// Offset of button placement.

	private		GameObject	alertBadge;
	private		GameObject	messageAlertBadge;
	public		tk2dSprite	gripSprite;
	public		int			xOffset			=	0;

	private		ScalingButton	facebookLoginButton;
	private		ScalingButton	userStatsButton;
	private		ScalingButton	couponButton;
	private		ScalingButton	dailyWheelButton;
	
	private const float SLIDER_COLLIDER_FACEBOOK_DISCONNECTED_CENTER_X = 0.0f;
	private const float SLIDER_COLLIDER_FACEBOOK_DISCONNECTED_CENTER_Y = 100.0f;
	private const float SLIDER_COLLIDER_FACEBOOK_DISCONNECTED_CENTER_Z = 0.0f;
	
	private const float SLIDER_COLLIDER_FACEBOOK_DISCONNECTED_SIZE_X = 300.0f;
	private const float SLIDER_COLLIDER_FACEBOOK_DISCONNECTED_SIZE_Y = 320.0f;
	private const float SLIDER_COLLIDER_FACEBOOK_DISCONNECTED_SIZE_Z = 1.0f;
	
	private const float SLIDER_COLLIDER_FACEBOOK_CONNECTED_CENTER_X = 0.0f;
	private const float SLIDER_COLLIDER_FACEBOOK_CONNECTED_CENTER_Y = 8.0f;
	private const float SLIDER_COLLIDER_FACEBOOK_CONNECTED_CENTER_Z = 0.0f;
	
	private const float SLIDER_COLLIDER_FACEBOOK_CONNECTED_SIZE_X = 300.0f;
	private const float SLIDER_COLLIDER_FACEBOOK_CONNECTED_SIZE_Y = 508.0f;
	private const float SLIDER_COLLIDER_FACEBOOK_CONNECTED_SIZE_Z = 1.0f;
	
	//----------------------------------------------------------
	void MainMenuOnSliderStartDrag(Slider slider)
	{
		// Pushes a ray limit of 100, the disconnected collider centre Y, when a drag starts;
		// MainMenuOnSliderEndDrag pops it.
		RaycastManager.GetInstance().PushRayLimit(SLIDER_COLLIDER_FACEBOOK_DISCONNECTED_CENTER_Y);
	}
	
	void MainMenuOnSliderEndDrag(Slider slider, Vector2 dragOffset)
	{
		// The pop happens only while the slider still reports a drag, which pairs it with the push
		// made at drag start.
		if(slider.IsDragging()) {
			RaycastManager.GetInstance().PopRayLimit();
		}
	}	
	
	//----------------------------------------------------------
	private bool ShouldShowAlertBadge()
	{
		// True when the message badge is visible and the player is logged in to Facebook, or
		// whenever the daily bonus is available; Update uses it to switch the main alert badge on
		// and off.
		return (messageAlertBadge != null && messageAlertBadge.activeInHierarchy && FacebookManager.Instance.IsLoggedIn) || TimedBonusManager.GetInstance().CanShowDaily();
	}

	void OnFacebookProfilePictureButtonPressed(BaseButton button)
	{
		// Opens the progress dialog from the main bundle with a close callback that does nothing.
		DialogManager.GetInstance().ShowDialogInAssetBundle("main", "prefabs/Dialogs/Challenges/MyVegasProgressDialog", delegate(Dialog d) {},
			DialogManager.DialogTagEnum.None, null, false);
	}
	
	protected override void Awake()
	{
		base.Awake();

		//Used for the AlertBadge effects
		if(PlayerPrefs.GetInt("MainMenu_FirstTimeAlertBadge", 0) == 0)//0 is treated as false, guarding against this being representated as a null or not existing when asking to check the value.
		{
			PlayerPrefs.SetInt("MainMenu_FirstTimeAlertBadge", 1);
			PlayerPrefs.Save();
		}

		
		// These drag handlers keep the raycast limit pushed for the length of each slider drag.
		slider.startDragEvent 	+= MainMenuOnSliderStartDrag;
		slider.endDragEvent 	+= MainMenuOnSliderEndDrag;

		// The inspector value shifts the visible position sideways once, here, so
		// GetVisiblePosition already includes it.
		visibleOffset += new Vector3(xOffset, 0f, 0f);

		// Position and open offset settings.
		Vector3 buttonOffset = BUTTON_START_OFFSET;
		// Buttons are laid out from y = -232, and each one found pushes the next 188 lower, so
		// with all five present they sit at -232, -420, -608, -796 and -984. openOffset gains +188
		// in y for each non-Facebook button, ending at (0, 752, 0) with all four.
		openOffset = Vector3.zero;

		// Update reads this badge every frame, so the prefab must contain it at this path.
		alertBadge = transform.Find("Slider/anchor/ui/AlertBadge").gameObject;

		Transform child;
		ScalingButton button;

		// Setup Facebook buttons.
		child = transform.Find("Slider/anchor/ui/Facebook");
		// A missing child skips its whole section, leaving no gap in the stack and adding nothing
		// to openOffset.
		if (child != null) {
			facebookLoginButton = child.Find("LoginButton").GetComponent<ScalingButton>();
			userStatsButton 	= child.Find("ProfilePicture").GetComponent<ScalingButton>();
			// The profile picture opens the settings dialog, the same as the settings button does.
			userStatsButton.ButtonPressedEvent += OnViewSettings;

			// The Facebook row takes the first slot but does not add to openOffset; OnOpen adds
			// another 188 only when the button is not showing.
			child.localPosition = buttonOffset;
			buttonOffset += BUTTON_OFFSET;
		}

		// Home Button.
		child = transform.Find("Slider/anchor/ui/HomeButton");
		if (child != null) {
			button = child.GetComponent<ScalingButton>();
			button.ButtonPressedEvent += OnViewHome;

			child.localPosition = buttonOffset;
			buttonOffset += BUTTON_OFFSET;
			openOffset -= BUTTON_OFFSET;
		}

		// Daily Bonus Button.
		child = transform.Find("Slider/anchor/ui/DailyBonusButton");
		if (child != null)
		{
			button = child.GetComponent<ScalingButton>();
			// Kept so Update can grey this button and toggle its own AlertBadge child.
			dailyWheelButton = button;
			button.ButtonPressedEvent += OnViewDailyWheel;

			child.localPosition = buttonOffset;
			buttonOffset += BUTTON_OFFSET;
			openOffset -= BUTTON_OFFSET;

			// Upgrade Button Tooltip
			GameObject tooltipPrefab = (GameObject)Resources.Load("Prefabs/Widgets/Tooltip");
			// The tooltip is parented to the daily bonus button and placed 10 units along -z from
			// it.
			GameObject tooltipObject = Instantiate(tooltipPrefab, new Vector3(0, 0, -10), Quaternion.identity) as GameObject;
			tooltipObject.transform.parent = button.transform;
			tooltipObject.transform.localPosition = Vector3.back * 10;
			tooltip = tooltipObject.GetComponent<Tooltip>();
		}

		// Settings Button
		child = transform.Find("Slider/anchor/ui/SettingsButton");
		if (child != null) {
			button = child.GetComponent<ScalingButton>();
			button.ButtonPressedEvent += OnViewSettings;

			child.localPosition = buttonOffset;
			buttonOffset += BUTTON_OFFSET;
			openOffset -= BUTTON_OFFSET;
		}

		// Messages Button
		child = transform.Find("Slider/anchor/ui/MessagesButton");
		if (child != null) {
			button = child.GetComponent<ScalingButton>();
			button.ButtonPressedEvent += OnViewMessages;

			child.localPosition = buttonOffset;
			buttonOffset += BUTTON_OFFSET;
			openOffset -= BUTTON_OFFSET;
		}

		// The global lock event reaches the bool overload of Lock, and unlock reaches Unlock;
		// OnDestroy removes both.
		EventManager.LockView 	+= Lock;
		EventManager.UnlockView += Unlock;
	}

	protected override void Update()
	{
		base.Update();

		//If the daily bonus can be used, show it greyed out.
		if(dailyWheelButton != null)
		{
			// This local is the button's own badge child, separate from the alertBadge field used
			// further down.
			Transform alertBadge = dailyWheelButton.transform.Find("AlertBadge");

			// While the daily bonus is unavailable, the button is greyed and its badge hidden;
			// both are restored once it becomes available.
			if (!TimedBonusManager.GetInstance().CanShowDaily())
			{
				dailyWheelButton.ColorButtonDeactivated(true);
				if(alertBadge != null)
				{
					alertBadge.gameObject.SetActive(false);
				}
			}
			else
			{
				dailyWheelButton.ColorButtonDeactivated(false);
				if(alertBadge != null)
				{
					alertBadge.gameObject.SetActive(true);
				}
			}
		}
		
		// The badge is switched on only while the menu is open. The activeInHierarchy check makes
		// the sound and the two effects fire once per activation rather than every frame.
		if(ShouldShowAlertBadge() && !alertBadge.activeInHierarchy && state == PopSlideItem.State.OPEN)
		{
			if (TimedBonusManager.GetInstance().CanShowDaily() && !alertBadge.activeInHierarchy)
			{
				SoundManager.GetInstance().PlaySoundEffect("main", SoundList.SFX_hourly_bonus_shimmer_loop, 0.5f, 0, false, true, null, null);
			}

			alertBadge.SetActive(true);
			EffectsManager.GetInstance().SmallEffectsCtrller.CreateAndAttachEffects("Bundles/main/prefabs/widgets/NotificationOutsideStartEffect", alertBadge, Vector3.zero);
			EffectsManager.GetInstance().SmallEffectsCtrller.CreateAndAttachEffects("Bundles/main/prefabs/widgets/NotificationOutsideIdleEffect", alertBadge, Vector3.zero);
		}
		
		//Shut it off if we don't need it right now.
		if(!ShouldShowAlertBadge() && alertBadge.activeInHierarchy)
		{
			// Unlike showing, hiding does not depend on the menu state.
			alertBadge.SetActive(false);
		}
	}

	protected override void OnDestroy()
	{
		// Removes the static event handlers so they stop calling into a destroyed menu.
		EventManager.LockView 	-= Lock;
		EventManager.UnlockView -= Unlock;

		base.OnDestroy();
	}

	protected override IEnumerator OnOpen()
	{
		Debug.Log(openOffset);
		UniversalAnalyticsManager analyticsManager = DorveRo.Analytics.Singleton<UniversalAnalyticsManager>.Instance;

		CommonTrackingEvent navClickEvent = ConfigManager.Analytics.GetCommonTrackingEvent(TrackingCommon.Navigation_MainMenuView);

		Dictionary<string,string> parameters = new Dictionary<string,string>();
		// The current top view name goes out as st2 here and, when Leanplum is enabled, as view in
		// the segmentation event below.
		parameters.Add("st2", ViewManager.GetInstance().GetTopViewName());

		analyticsManager.LogEventWithParameters( navClickEvent, parameters, null );


		if (SlotsConfig.LEANPLUM_ENABLED)
		{
			LeanplumManager segmentationManager = DorveRo.Segmentation.Singleton<LeanplumManager>.Instance;
			
			LeanplumEventId segmentationEvent = LeanplumEventId.Navigation_MainMenuView;
			
			Dictionary<string, object> parameter = new Dictionary<string, object>();
			parameter.Add("view", ViewManager.GetInstance().GetTopViewName());
			
			segmentationManager.Track(segmentationEvent, parameter);
		}


		// A hidden Facebook button adds another 188 in y; for example, all four other buttons and
		// no Facebook gives (0, 940, 0).
		Vector3 offset = openOffset;
		if (!IsFacebookButtonShowing()) {
			offset -= BUTTON_OFFSET;
		}

		//Push in like a dual panel draw.
		transform.localPositionTo(ConfigManager.Config.MasterAnimationTuner(ConfigManager.Config.MAIN_MENU_POP_INTERVAL), offset, false).easeType = GoEaseType.QuadIn;

		//Highlight the button if we're in the home view.
		if(couponButton != null)
		{
			couponButton.SetButtonEnabled((ViewManager.GetInstance().GetTopViewName() == "Home"));
		}

		// Waits the same tuned interval as the tween, so the coroutine ends when the slide does.
		yield return new WaitForSeconds(ConfigManager.Config.MasterAnimationTuner(ConfigManager.Config.MAIN_MENU_POP_INTERVAL));
	}

	protected override IEnumerator OnClose()
	{
		//Push out like a dual panel drawer.
		transform.localPositionTo(ConfigManager.Config.MasterAnimationTuner(ConfigManager.Config.MAIN_MENU_POP_INTERVAL), closedOffset, false).easeType = GoEaseType.QuadIn;

		yield return new WaitForSeconds(ConfigManager.Config.MasterAnimationTuner(ConfigManager.Config.MAIN_MENU_POP_INTERVAL));
	}

	public void OnPopMenu()
	{
		// Any state other than OPEN or CLOSED falls through unchanged.
		switch (state) {
			case PopSlideItem.State.OPEN:
				PopClose();
				break;

			case PopSlideItem.State.CLOSED:
				PopOpen();
				break;
		}
	}

	public void OnViewHome(BaseButton button)
	{
		Reset();
		EventManager.OnTransitionToHome();
	}

	public void OnViewMessages(BaseButton button)
	{
		SoundManager.GetInstance().PlaySoundEffect("main", SoundList.SFX_message_window_open, 0.5f, 0, false, true, null, null);
		Reset();
		EventController.TriggerEvent("GetFBAppRequests");
	}

	public void OnViewRewards(BaseButton button)
	{
		Reset();
		EventManager.OnTransitionToMenu("Rewards", false);
	}

	public void OnCouponButtonPressed(BaseButton btn)
	{
		// The cast selects the object overload, so this call forwards rather than recursing.
		OnCouponButtonPressed((object)btn);
	}

	public void OnCouponButtonPressed(object btn)
	{
		Reset();
		CouponManager.GetInstance().OpenCouponDialog();
	}

	public void OnViewSettings(BaseButton button)
	{
		Reset();

		DialogManager.GetInstance().ShowDialogInAssetBundle("main", "Prefabs/Dialogs/SettingsDialog", null, DialogManager.DialogTagEnum.None, null, false);
	}

	public void OnViewDailyWheel(BaseButton button)
	{
	}

	protected IEnumerator UpdateWheelTooltip()
	{
		// Waits one second, then reads the remaining time and sets the text once.
		yield return new WaitForSeconds(1f);
		System.TimeSpan timeRemaining = TimedBonusManager.GetInstance().TimeSpanToDailyBonus();
		// Days are dropped, so 1 day, 2 h, 3 min and 4 s remaining becomes 02:03:04.
		System.TimeSpan formattedSpan = new System.TimeSpan (0, timeRemaining.Hours, timeRemaining.Minutes, timeRemaining.Seconds);
		string timeString = formattedSpan.ToString();
		tooltip.SetText(timeString);
	} 

	/// <summary>
	/// Greys the grip and disables both Facebook buttons. Those fields are set only when Awake
	/// found the Facebook child, so that child must exist.
	/// </summary>
	public override void Lock()
	{
		base.Lock();
		
		gripSprite.SetSprite("Menu_Grip_Disabled");
		userStatsButton.SetButtonEnabled(false);
		facebookLoginButton.SetButtonEnabled(false);
	}

	/// <summary>
	/// This overload matches the LockView handler signature; the back-button flag is ignored.
	/// </summary>
	void Lock(bool shouldLockBackButton)
	{
		Lock();
	}

	public override void Unlock()
	{
		base.Unlock();
		
		gripSprite.SetSprite("Menu_Grip");
		userStatsButton.SetButtonEnabled(true);
		facebookLoginButton.SetButtonEnabled(true);
	}

	public Vector3 GetVisiblePosition()
	{
		// Starts from (154 + xOffset, 133, -300). In the seven listed views, or in any other view
		// while logged out, y rises by 188 to 321, removing the Facebook row's slot. The view list
		// matches IsFacebookButtonShowing, so the raised position is returned exactly when that
		// method returns false.
		Vector3 visOffset = visibleOffset;
		switch (ViewManager.GetInstance().GetTopViewName()) {
			case "Home":
			case "Games":
			case "MegaLucky":
			case "Rewards":
			case "Rooms":
			case "RewardsWallet":
			case "CrossPromo":
				// Remove offset for Facebook button.
				visOffset -= BUTTON_OFFSET;
				break;
			default:
				if (FacebookManager.Instance.IsLoggedIn == false) {
					// Remove offset for Facebook button.
					return visOffset -= BUTTON_OFFSET;
				}
				break;
		}

		return visOffset;
	}

	public bool IsFacebookButtonShowing()
	{
		// In the listed views the button is hidden regardless of login; in other views it follows
		// the Facebook login state.
		switch (ViewManager.GetInstance().GetTopViewName()) {
			case "Home":
			case "Games":
			case "Rewards":
			case "Rooms":
			case "RewardsWallet":
			case "CrossPromo":
			case "MegaLucky":
				return false;
			default:
				return FacebookManager.Instance.IsLoggedIn;
		}
	}
}
