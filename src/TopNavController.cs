/*
 * Controls the top navigation bar as a single instance that slides between a hidden and a visible
 * local position, refreshes its meters and routes back navigation. Back presses come from the
 * on-screen button or, through Update, from Escape (Android and macOS editor) or F11 (Windows
 * editor). The hardware key is offered to alerts, then dialogs, then the current subview, before
 * falling back to BackButtonTransition, which logs analytics and returns to the previous view.
 * Callers can install a single override handler that TryActivateBackButtonOverride invokes with
 * stored data. Show cancels a pending hide, and LockView and UnlockView events disable and enable
 * the back button.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

#pragma warning disable 618		// some functions are deprecated

public class TopNavController : MonoBehaviour
{
	/// <summary>
	/// Base duration of the show and hide slides, passed through MasterAnimationTuner before each
	/// tween.
	/// </summary>
	public const float POSITION_INTERVAL = 0.25f;
	[SerializeField]
	private ScalingSpriteButton backButton;
	[SerializeField]
	private LoyaltyMeter loyaltyMeter;
	[SerializeField]
	private ChipMeter chipMeter;
	[SerializeField]
	TokenMeter tokenMeter;
	[SerializeField]
	private XPMeter xpMeter;
	[SerializeField]
	private SinglePurchaseMeter firstPayerMeter;
	[SerializeField]
	private DoubleXPMeter doubleXPMeter;
	[SerializeField]
	private DoubleMLMMeter doubleMLMMeter;
	/// <summary>
	/// Set in Awake: y 300 places the bar above its visible y of 24, and both positions keep z at
	/// -200.
	/// </summary>
	private Vector3 hidingPosition;
	private Vector3 visiblePosition;
	private Coroutine hideCoroutine;
	private GoTween hideTween;
	public Action<object> BackButtonOverrideDelegate;
	object backButtonOverrideEventData;

	/// <summary>
	/// Holds at most one handler, because SetBackButtonOverride clears it before adding.
	/// </summary>
	event Action<object> backButtonOverrideEvent;

	public bool shown
	{
		get;
		private set;
	}

	private static TopNavController _instance;
	
	/// <summary>
	/// Unlike the meters' getters, this returns null rather than throwing when no instance exists,
	/// but the setter still throws on a second assignment.
	/// </summary>
	public static TopNavController instance
	{
		get
		{
			if (_instance == null)
			{
				return null;
			}
			return _instance;
		}
		set
		{
			if (_instance != null)
			{
				throw new Exception("There can only be one instance of TopNavController");
			}
			_instance = value;
		}
	}
	
	public void Awake()
	{
		instance = this;
		hidingPosition = new Vector3(0, 300, -200);
		visiblePosition = new Vector3(0, 24, -200);
	}
	
	public void Start()
	{
		backButton.ButtonPressedEvent += BackButtonTransition;
		EventManager.LockView += OnLockView;
		EventManager.UnlockView += OnUnlockView;
	}

	/// <summary>
	/// Returns true only when the key was released this frame, no view transition is running, and
	/// something consumed the press; a press during a transition is dropped.
	/// </summary>
	private bool ProcessAndroidBackButton(KeyCode keyCode)
	{
		if (Input.GetKeyUp(keyCode))
		{
			if (ViewManager.GetInstance().GetViewController().isTransitioning)
			{
				return false;
			}
			// Short-circuit order: alerts first, then dialogs, and this controller's own handler
			// only if neither consumed the press.
			if (AlertManager.GetInstance().OnAndroidBackButtonPressed() || DialogManager.GetInstance().OnAndroidBackButtonPressed() || OnAndroidBackButtonPressed())
			{
				return true;
			}
		}
		return false;
	}

	private IEnumerator coShowDialogWithDelay(string bundlename, string prefabPath, float delay, Action<Dialog> loadedCallback = null)
	{
		yield return new WaitForSeconds(delay);
		DialogManager.GetInstance().ShowDialogInAssetBundle(bundlename, prefabPath, d => 
		{ 
			if (loadedCallback != null)
				loadedCallback(d); 
		}, DialogManager.DialogTagEnum.None,
		null, false);
	}

	public void Update()
	{
		switch (Application.platform)
		{
		case RuntimePlatform.OSXEditor:
		case RuntimePlatform.Android:
			if (ProcessAndroidBackButton(KeyCode.Escape))
				return;
			break;
		case RuntimePlatform.WindowsEditor:
			if (ProcessAndroidBackButton(KeyCode.F11))
				return;
			break;
		}
	}

	public void SetBackButtonOverride(Action<object> backButtonDelegate, object callbackData = null, string buttonText = "")
	{
		// Nulling first makes += leave exactly the new delegate, so an earlier override is
		// replaced rather than chained.
		backButtonOverrideEvent = null;
		backButtonOverrideEvent += backButtonDelegate;
		backButtonOverrideEventData = callbackData;
		// Null or empty text keeps the current label; CancelBackButtonOverride restores the
		// localized Back label.
		if (!String.IsNullOrEmpty(buttonText))
		{
			backButton.SetButtonText(buttonText);
		}
	}

	public void CancelBackButtonOverride()
	{
		backButton.SetButtonText(Language.Get("MAIN_VIEW_BACK_BUTTON_BACK_LABEL"));
		backButtonOverrideEvent = null;
		backButtonOverrideEventData = null;
	}
	
	/// <summary>
	/// Returns false when no override is installed, meaning nothing ran.
	/// </summary>
	public bool TryActivateBackButtonOverride()
	{
		if (backButtonOverrideEvent != null)
		{
			backButtonOverrideEvent(backButtonOverrideEventData);
			return true;
		}
		return false;
	}

	public void BackButtonTransition(BaseButton button)
	{

		{
			// Logs the back-button navigation event tagged with the top view's name before the
			// transition changes that view.
			var universalAnalyticsManager = DorveRo.Analytics.Singleton<DorveRo.Analytics.UniversalAnalyticsManager>.Instance;       
			var customTrackingEvent = ConfigManager.Analytics.GetCommonTrackingEvent(DorveRo.Analytics.TrackingCommon.Navigation_BackButton);  
			var parametersExtendedData = new Dictionary<string, string>();
			parametersExtendedData.Add("st2", ViewManager.GetInstance().GetTopViewName());        
			universalAnalyticsManager.LogEventWithParameters(customTrackingEvent, parametersExtendedData); 
		}

		// The Leanplum event is tracked only when SlotsConfig enables it.
		if (SlotsConfig.LEANPLUM_ENABLED)
		{
			var leanplumManager = DorveRo.Segmentation.Singleton<DorveRo.Segmentation.LeanplumManager>.Instance;
			var leanplumEventId = DorveRo.Segmentation.LeanplumEventId.Navigation_BackButton;
			var parametersInline = new Dictionary<string, object>();
			parametersInline.Add ("view", ViewManager.GetInstance ().GetTopViewName ());
			leanplumManager.Track (leanplumEventId, parametersInline);
		}

		// Listeners hear of the press before TransitionToPrevious runs.
		EventManager.OnTopNavBackButtonPressed();
		ViewManager.GetInstance().GetViewController().TransitionToPrevious();
	}

	public bool OnAndroidBackButtonPressed()
	{	
		// If the subview does not consume the key, the bar runs its own back transition when the
		// button accepts input and reports false; true means the subview handled it.
		if (!ViewManager.GetInstance().GetViewController().GetSubview().OnAndroidBackButtonPressed()) {
			if (backButton.IsAcceptingInput)
				BackButtonTransition(backButton);
			
			//	Because this might become a button in future
			//	this method is more general to retain that option
			return false;
		} else {
			//	The case that you want to capture and process below:
			//	Don't pass it up to OS with return true
			return true;
		}
	}

	/// <summary>
	/// Refreshes every meter's display, then re-anchors the back button.
	/// </summary>
	public void UpdateTopNav()
	{
		chipMeter.OnUpdateChipDisplay();
		loyaltyMeter.UpdateLoyaltyDisplay();
		xpMeter.OnUpdateXPDisplay();
		tokenMeter.OnUpdateTokenDisplay ();
		firstPayerMeter.OnUpdateDisplay();
		doubleXPMeter.OnUpdateDisplay();
		doubleMLMMeter.OnUpdateDisplay();
		SetComponentPositions();
	}

	public void Show()
	{
		// Cancelling a running hide stops its completion from deactivating the bar after it has
		// been shown again.
		if (hideCoroutine != null) { StopCoroutine(hideCoroutine); hideCoroutine = null; }
		if (hideTween != null) { hideTween.destroy(); hideTween = null; }
		shown = true;
		// Starting from the hidden position each time makes the spring slide always come in from
		// above.
		transform.localPosition = hidingPosition;
		gameObject.SetActive(true);
		SetComponentPositions();
		transform.localPositionTo(ConfigManager.Config.MasterAnimationTuner(POSITION_INTERVAL), visiblePosition).easeType = GoEaseType.SpringEaseOut;
	}

	public void Hide(Action callback = null)
	{
		if(gameObject.activeSelf) {
			// If the object is already inactive, no coroutine starts and the callback is never
			// called.
			hideCoroutine = StartCoroutine(coHide(callback));
		}
	}

	protected virtual IEnumerator coHide(Action callback = null)
	{
		// play the hide animation
		GoTween t = transform.localPositionTo(ConfigManager.Config.MasterAnimationTuner(POSITION_INTERVAL), hidingPosition);
		// Stored so Show can destroy the tween mid-slide.
		hideTween = t;
		t.easeType = GoEaseType.BackEaseIn;
        yield return StartCoroutine(t.waitForCompletion());

		// Deactivation and shown = false wait until the tween completes, and the callback runs
		// last.
		gameObject.SetActive(false);
		shown = false;
		if(callback != null) {
			callback();
		}
	}
	
	public void ResetMeters()
	{
		xpMeter.ResetMeter();
		chipMeter.ResetMeter();
		loyaltyMeter.ResetMeter();
		tokenMeter.ResetMeter ();
	}
	
	public void DetachParent()
	{
		// Deactivates only when shown, then always unparents.
		if (shown)
		{
			gameObject.SetActive(false);
		}
		transform.SetParent(null);
	}
	
	public void AttachParent(Transform parent, Vector3 offset)
	{
		transform.SetParent(parent);
		transform.localPosition = offset;
	}
	
	public void ShowBackbutton()
	{
		backButton.gameObject.SetActive (true);
	}
	
	public void HideBackbutton()
	{
		backButton.gameObject.SetActive (false);
	}
	
	public void SetComponentPositions()
	{
		Vector2 scale = CameraUtils.GetScaledResolution();
        var backButtonOffset = -20f;
		if(backButton != null)
		{
            // The x position is the bar's x minus half the scaled width, plus the sprite width,
            // minus 20, with y and z unchanged; e.g. bar x 0, width 1024 and sprite 60 give 0 -
            // 512 + 60 - 20 = -472.
            backButton.transform.parent.position = new Vector3(backButtonOffset + transform.position.x - scale.x / 2 + backButton.buttonSprite.GetBounds().size.x, backButton.transform.parent.transform.position.y, backButton.transform.parent.transform.position.z);
        }


	}

	/// <summary>
	/// Unlock Events
	/// </summary>
	protected void OnUnlockView()
	{
		if(backButton != null)
		{
			backButton.SetButtonEnabled(true);
		}

	}
	
	/// <summary>
	/// Lock Events
	/// </summary>
	protected void OnLockView(bool shouldLockBackButton)
	{

		// The back button is disabled whatever value shouldLockBackButton carries.
		if(backButton != null)
		{
			backButton.SetButtonEnabled(false);
		}


	}
}
