using System.Collections.Generic;
using System;
using UnityEngine;
using DorveRo.Network;
using DorveRo.Helpshift;
using DorveRo.NativeBridge;
using DorveRo.Analytics;
using DorveRo.Segmentation;
using DorveRo.LiteConfig;
using DorveRo.Social;

public class NotificationManager : Manager{

  const string STORED_LOCAL_NOTIFS     = "STORED_LOCAL_NOTIFS";

  const string NOTIF_MSG_INACTIVITY_KEY  = "inactivity";
  const string NOTIF_MSG_HOURLY_BONUS_KEY = "hourly_bonus";
  const string NOTIF_MSG_DAILY_BONUS_KEY  = "daily_wheel_bonus";

  const int SECS_PER_MIN  = 60;
  const int MINS_PER_DAY  = 1440;

  int      SECS_PER_DAY = 86400;

	public List<int> IdleDays;

	public bool ShouldForceNotification;
	private bool bHasRemoteNotification;
	private Action<string> NotifyTokenReady;
	private bool bTokenReady;
	private bool bServerReady;

	public static bool isAnyExist;

  [SerializeField]
  protected static NotificationManager instance = null;
  public static NotificationManager GetInstance() {
    return GetInstance(ref instance);
  }

  Dictionary<string, object> activeNotificationLookup = new Dictionary<string, object>();

  string mReceivedPushMessage = string.Empty;

  bool bPaused; //Flag to set if app is paused
  private bool appReactivated;

  #region Initialization


  #region ManagerImplementation

  protected override void Initialize() {
    LoadStoredLocalNotifications();

    if (ConfigManager.Config.OTHERLEVELS_ENABLED)
      RegisterForNotifications(SetupPushNotifOtherLevels);

    CheckAppOpenedViaLocalNotification(appReactivated);
  }

  #endregion

  public void Awake() {
    NativeBridgeManager.appResignActiveEvent += OnAppWillResignActive;
    NativeBridgeManager.appBecameActiveEvent += OnAppDidBecomeActive;
    DorveRo.Social.Singleton<IFacebookManager, FacebookManager>.Instance.OnLogin += OnFacebookUserOnOff;
    DorveRo.Social.Singleton<IFacebookManager, FacebookManager>.Instance.OnLogout += OnFacebookUserOnOff;

	IdleDays = new List<int>();

    NativeBridgeManager.ClearBadgeCount();
  }

  private void Start() {
    GCMReceiver._onMessage += OnRemoteMessage;
	}

    public void Init()
    {
		bServerReady = true;
        OnAppDidBecomeActive();
        bHasRemoteNotification = CheckRemoteNotification();
    }
    #endregion

    #region Update

    private void Update() {
    if (!ConfigManager.Config.OTHERLEVELS_ENABLED && !ConfigManager.Config.HELPSHIFT_ENABLED)
      return;

    if (!DorveRo.Helpshift.Singleton<IHelpshift, HelpshiftManager>.Instance.IsHelpshiftSDKInitialized())
      return;

		if (!bServerReady)
			return;

		if (!bTokenReady && NotifyTokenReady != null) {
      string token = PlayerPrefs.GetString("OL_AndroidToken");

      if (!string.IsNullOrEmpty(token)) {
        if (NotifyTokenReady != null) {
          NotifyTokenReady(token);
        }
        bTokenReady = true;
      }
    }
  }


  private void SetupPushNotifOtherLevels(string devtoken) {
    var trackingID = PlayerProgressManager.GetInstance().GetAccountSupportCode();

		PSLog.Log(this, "REMOTE_NOTIF_ENABLE (OtherLevels Push enabled), devtoken = " + devtoken);

    OtherLevelsSDK.RegisterDevice(devtoken);
    PSLog.Log(this, "OtherLevelsSDK registered device( " + trackingID + " )");

    OtherLevelsSDK.SetTrackingID(trackingID);
    OtherLevelsSDK.RegisterEvent("Startup", "Startup");
    PSLog.Log(this, "OtherLevelsSDK finished Init");
  }

  #endregion

  #region Local Notification

  void LoadStoredLocalNotifications() {
    var storedNotificationsString = PlayerPrefs.GetString(STORED_LOCAL_NOTIFS, null);

    if (storedNotificationsString != null) {
      try {
        activeNotificationLookup = JSONWrapper.Deserialize(storedNotificationsString, JSONWrapper.JSONLibrary.MiniJSON) as Dictionary<string, object>;
      } catch (Exception) {
      }
    }
  }

  void RefreshStoredLocalNotifications() {
    var notificationsString = JSONWrapper.Serialize(activeNotificationLookup, JSONWrapper.JSONLibrary.MiniJSON);

    PlayerPrefs.SetString(STORED_LOCAL_NOTIFS, notificationsString);
  }

  void OnAppWillResignActive() {
    foreach (int i in IdleDays)
    {
		int timespan = SECS_PER_DAY * i;
		ScheduleLocalNotification(NOTIF_MSG_INACTIVITY_KEY + i.ToString(), Language.Get("NOTIF_INACTIVITY_TITLE"), Language.Get("NOTIF_INACTIVITY_MESSAGE" + i.ToString()), timespan);
    }

    if (TimedBonusManager.GetInstance().SecondsToHourlyBonus() > 0)
      ScheduleLocalNotification(NOTIF_MSG_HOURLY_BONUS_KEY, Language.Get("NOTIF_HOURLY_BONUS_TITLE"), Language.Get("NOTIF_HOURLY_BONUS_MESSAGE"), (int)TimedBonusManager.GetInstance().SecondsToHourlyBonus());

    if (TimedBonusManager.GetInstance().SecondsToDailyBonus() > 0)
      ScheduleLocalNotification(NOTIF_MSG_DAILY_BONUS_KEY, Language.Get("NOTIF_DAILY_BONUS_TITLE"), Language.Get("NOTIF_DAILY_BONUS_MESSAGE"), (int)TimedBonusManager.GetInstance().SecondsToDailyBonus());
  }

  void OnAppDidBecomeActive() {
    //cancel all existing local notifications in dictionary
    foreach (KeyValuePair<string, object> notifPair in activeNotificationLookup) {
      CancelNotificationWithIdentifier(notifPair.Key, false);
    }

    //reset stored notifications
    activeNotificationLookup = new Dictionary<string, object>();

    LocalNotifications.CancelAllNotifications();
  }

  #endregion

  #region Remote Notification
  void OnRemoteMessagesReceived() {
		bHasRemoteNotification = true;

		if (ViewManager.GetInstance().GetTopViewName() == "Home") {
			PSLog.Log("NOTIFICATIONMANAGER: Remote Message being handled by HomeView");

			HandleRemoteNotification();
		} else if (!ViewManager.GetInstance().GetViewController().isTransitioning && appReactivated) {
			EventManager.OnTransitionToHome();
			appReactivated = false;
		}
  }
	public void OnRemoteMessage(string message)
	{
		PSLog.Log("NOTIFICATIONMANAGER: received android remote message: " + message);

		mReceivedPushMessage = message.ToUpper();
		OnRemoteMessagesReceived();
	}
	#endregion
	#region Android Handling
	void OnApplicationPause(bool pauseStatus) {
		//Check to see if the app has resumed from the background.
		//If so call the appropriate actions (Opened via local and other levels).
		if (bPaused && !pauseStatus) {
			appReactivated = true;
			CheckAppOpenedViaLocalNotification(appReactivated);
		}
		bPaused = pauseStatus;
	}
	#endregion

  #region Class PSLog.Helpers

  private void OnFacebookUserOnOff() {
    if (bTokenReady) {
      bTokenReady = !bTokenReady;
    }
  }

  void CheckAppOpenedViaLocalNotification(bool appReactivated) {
    int notificationIdentifier = -1;

#if UNITY_ANDROID && !UNITY_EDITOR


    try{
      AndroidJavaClass player = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
      AndroidJavaObject obj = player.GetStatic<AndroidJavaObject>("currentActivity");
      AndroidJavaObject intent = obj.Call<AndroidJavaObject>("getIntent");
      AndroidJavaObject extras = intent.Call<AndroidJavaObject>("getExtras");

      if (extras.Call<bool>("containsKey", ConfigManager.Config.BUNDLE_ID + ".NOTIFID")) {
        notificationIdentifier = extras.Call<int>("getInt", ConfigManager.Config.BUNDLE_ID + ".NOTIFID");

        //Remove the arg to avoid multiple analytics tagging
        intent.Call("removeExtra", ConfigManager.Config.BUNDLE_ID + ".NOTIFID");
      }
    }catch{
    }
#endif

    if (notificationIdentifier != -1) {
      //Get the Notification subtype by Id
      string notification_subtype = "hourly";

	  //Code for checking activation type (reactivation or original open)
	  //The bool gets set in OnApplicationPause 
	  //We do this to make sure we encompass all possible ways the user gets to the application from the local push
	  string activationType;
	  if (appReactivated)
	  {
		activationType = "reactivate";
	  }
	  else
	  {
		activationType = "open";
	  }

      var storedNotificationsString = PlayerPrefs.GetString(STORED_LOCAL_NOTIFS, null);
      if (storedNotificationsString != null) {
        try {
          var notificationLookup = JSONWrapper.Deserialize(storedNotificationsString, JSONWrapper.JSONLibrary.MiniJSON) as Dictionary<string, object>;

          foreach (var notifKeyValue in notificationLookup) {
            if (notificationIdentifier == Convert.ToInt32(notifKeyValue.Value.ToString())) {
              notification_subtype = GetLocalNotificationSubtype(notifKeyValue.Key); //example return value: hourly
              break;
            }
          }
        } catch (Exception) {
        }
      }

      TagAppOpenedViaLocalNotificationEvent(notification_subtype, activationType);
    }
  }

  string GetLocalNotificationSubtype(string localNotifMsgKey) {
    if (localNotifMsgKey.Contains(NOTIF_MSG_HOURLY_BONUS_KEY)) {
      return "hourly";
    } else if (localNotifMsgKey.Contains(NOTIF_MSG_DAILY_BONUS_KEY)) {
      return "daily";
    } else if (localNotifMsgKey.Contains(NOTIF_MSG_INACTIVITY_KEY)) {
      return NOTIF_MSG_INACTIVITY_KEY;
    }
    //below is not possible unless there is an unknown msg key.
    PSLog.Log(this, "This localNotifMsgKey: [" + localNotifMsgKey + "] shouldn't exist. (Should be: hourly_bonus/daily_wheel_bonus/inactivity)");
    return localNotifMsgKey;
  }


  void TagAppOpenedViaLocalNotificationEvent(string notificationSubtype, string activationType) {
    //new Google Analytics Tagging
    DorveRo.Analytics.Singleton<UniversalAnalyticsManager>.Instance.LogEventWithParameters(
      ConfigManager.Analytics.GetCommonTrackingEvent(TrackingCommon.Notification_AppOpened),
      new Dictionary<string, string> { { "st1", "Notification" }, { "st2", "local-"+notificationSubtype.ToLower() }, { "st3", activationType.ToLower() }, { "n", "click" } },
      null
    );

    if (SlotsConfig.LEANPLUM_ENABLED) {
      DorveRo.Segmentation.Singleton<LeanplumManager>.Instance.Track(LeanplumEventId.Notification_AppOpened, 
        new Dictionary<string, object> {
        { "notificationType", "local" },
        { "notificationSubtype", notificationSubtype },
        { "activationType", activationType }
      });
    }
  }

	#endregion
	#region Register for notifications
	// Pass in callback to fetch token
	public void RegisterForNotifications(Action<string> callback) {

		NotifyTokenReady += callback;
        OtherLevelsSDK.SetupNotificationColor(ConfigManager.Config.ANDROID_NOTIF_ICON_BACKGROUND_COLOR);
        GCMReceiver._onRegistered += callback;
    }
  #endregion

  #region Schedule Local Notifications
  public void ScheduleLocalNotification(string msgKey, string title, string message, int secondsIntoFuture) {
		if (Application.platform != RuntimePlatform.Android && Application.platform != RuntimePlatform.IPhonePlayer) {
			PSLog.LogWarning(this, "Notifications can only be used on device.");
			return;
		}

		// Ensure that any scheduled notifications using that key are unscheduled first.
		CancelNotificationWithIdentifier(msgKey);

        #if UNITY_ANDROID && !UNITY_EDITOR
		LocalNotifications.SendNotification(
			message.GetHashCode(),
			secondsIntoFuture,
			title,
			message,
				new Color32(196, 20, 36, 0xff),
			true,
			true,
			true,
			string.Empty,
			LocalNotifications.NotificationExecuteMode.Inexact
      );
        activeNotificationLookup [msgKey] = message.GetHashCode ();
        RefreshStoredLocalNotifications ();
        #endif
  }

  public void CancelNotificationWithIdentifier(string notifIdentifier, bool remove = true) {
	try
	{
		if (activeNotificationLookup.ContainsKey(notifIdentifier))
		{
		  #if UNITY_ANDROID && !UNITY_EDITOR
				int hashID = activeNotificationLookup[notifIdentifier].AsInt();

				LocalNotifications.CancelNotification(hashID);

			#endif

			if (remove) {
			  activeNotificationLookup.Remove(notifIdentifier);
			}
		}
	}
	catch(Exception e){
	  PSLog.Log(this, "Error cancelling local notification. " + e);
	}
   }
  #endregion

	public new void InitWithConfig(GarvetraDataModel dataModel)
	{
		 if (dataModel == null) {
		   PSLog.LogWarning(this, "Promo config was not parsed from the bundle");
		   return;
		 }

		IEnumerable<LocalNotificationModel> notifications = dataModel.LocalNotifications();

		foreach (LocalNotificationModel n in notifications) {
			if (n.Type.Equals(NOTIF_MSG_INACTIVITY_KEY, StringComparison.OrdinalIgnoreCase)) {
				IEnumerable<int> days = n.Days();

				foreach (int day in days) {
					IdleDays.Add(day);
				}
				break;
			}
		}
	}

	#region Remote Notifications
	public bool HasRemoteNotification()
	{
		return bHasRemoteNotification;
	}

	public bool CheckRemoteNotification()
	{

		#if UNITY_ANDROID && !UNITY_EDITOR

			return !string.IsNullOrEmpty(mReceivedPushMessage);
		#else
		return false;
		#endif
	}

	public void ClearRemoteNotifications()
	{
		bHasRemoteNotification = false;
		mReceivedPushMessage = string.Empty;
	}

	public void ProcessNotif(string notif, NotifType notifType) {
    UnityEngine.Debug.Log("Remote push notification for coupon received with message: msg = " + notif);
    //parse promo code and handle it (redeem, pop-up)
    if (string.IsNullOrEmpty(notif)) {
      PSLog.LogWarning(this, "push msg data is bad, skip it.");
      return;
    }
    try {
      if (notifType == NotifType.PROMO_NOTIF) {
        var parsedJson = JSONWrapper.Deserialize(notif, JSONWrapper.JSONLibrary.MiniJSON) as Dictionary<string, object>;

        var couponCode = parsedJson["COUPON"] as string;
        CouponManager.GetInstance().RedeempCoupon(
          couponCode,
          null,
          CouponManager.CouponSourceTyp.Notification
        );
        if (SlotsConfig.LEANPLUM_ENABLED) {
          DorveRo.Segmentation.Singleton<LeanplumManager>.Instance.Track(LeanplumEventId.Notification_CouponRedeemed,
            new Dictionary<string, object> {
              { "notificationType", "remote" },
              { "couponCode", couponCode }
            });
        }
      } else if (notifType == NotifType.HELPSHIFT_NOTIF) {
        DorveRo.Helpshift.Singleton<IHelpshift, HelpshiftManager>.Instance.HandleRemoteNotification(notif);
      }
    } catch (Exception e) {
	  UnityEngine.Debug.LogError(e.ToString());
      ClearRemoteNotifications();
    }
  }

  public void HandleRemoteNotification(Action callback = null) {
    TagAppOpenedViaRemoteNotificationEvent((appReactivated) ? "reactivate" : "open");
    ProcessNotif(mReceivedPushMessage, NotifType.PROMO_NOTIF);
    ClearRemoteNotifications();
    if (callback != null) {
      callback();
    }
  }

  void TagAppOpenedViaRemoteNotificationEvent(string activationType) {
    //new Google Analytics Tagging
    DorveRo.Analytics.Singleton<UniversalAnalyticsManager>.Instance.LogEventWithParameters(
      ConfigManager.Analytics.GetCommonTrackingEvent(TrackingCommon.Notification_AppOpened),
      new Dictionary<string, string> { { "st1", "Notification" }, { "st2", "remote" }, { "st3", activationType.ToLower() }, { "n", "click" } },
      null
    );

    if (SlotsConfig.LEANPLUM_ENABLED) {
      DorveRo.Segmentation.Singleton<LeanplumManager>.Instance.Track(LeanplumEventId.Notification_AppOpened,
        new Dictionary<string, object> {
          { "notificationType", "remote" },
          { "activationType", activationType }
        });
    }
  }
  #endregion

  #region Enums
  public enum NotifType {
    PROMO_NOTIF,
    HELPSHIFT_NOTIF,
    UNKNOWN_NOTIF
  }
  #endregion
}
