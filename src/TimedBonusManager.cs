using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DorveRo.MyVegas.Mobile.Network.Models;
using DorveRo.Network;
using DorveRo.Network.Models;
using DorveRo.Ads;
using DorveRo.Analytics;

/// <summary>
/// Deadlines are stored in UTC. Remaining time is computed as deadline - UtcNow - serverTimeDelta,
/// so all countdowns follow the server clock, not the device clock.
/// </summary>
public class TimedBonusManager : Manager
{
	#region member variables

	protected const int ERROR_DIALOG_SECS = 5;

	public enum BuffTypes
	{
		DoubleXP = 0
	}
	
	protected static TimedBonusManager instance;
	
	/// <summary>
	/// Server clock minus device clock. Example: server 12:00:10 and device 12:00:00 gives +10 s,
	/// so every countdown comes out 10 s shorter.
	/// </summary>
	protected TimeSpan serverTimeDelta;	

	//Daily bonus
	protected DateTime nextDaily;

	//Daily Bonus Chest
	protected DateTime nextDailyBonusChest;
	
	//Hourly Bonus
	protected DateTime nextHourly;

    //Hourly Bonus Wheel
    protected DateTime nextHourlyBonusWheel;

	//Video AD Bonus
	protected DateTime nextVideoAd;

	//Availability Bools
	protected bool dailyAvailable = false;
	protected bool dailyBonusChestAvailable = false;
	protected bool hourlyAvailable = false;
	protected bool hourlyBonusWheelAvailable = false;
	protected bool _videoAdAvailable = false;

	//Special Bonus
	protected bool timedBonusActive = false;

    //Buffs
    protected DateTime DoubleXPBuff;             //The date the DoubleXP Buff expires.

    //Buff Status
    protected bool DoubleXPActive = false;       //Whether the DoubleXP Buff has expired.
	

	//The HUD items
	protected HUDItem hourlyBonus;
	protected HUDItem videoAdButton;

	//Global callout variable for the state of the daily bonus
	public DailyBonus dailyBonusState;
	//Global callout variable for the state of the daily bonus chest
	public IDailyBonusChest dailyBonusChestState;
	
	private bool serverTimeIsSet = false;

	#endregion
	
	#region member functions

	/// <summary>
	/// Gets the instance.
	/// </summary>
	/// <returns></returns>
	public static TimedBonusManager GetInstance() 
	{
		return GetInstance<TimedBonusManager> (ref instance);
	
	}

	// <summary>
	// Call to initialize all necessary bonus variables.
	// </summary>
	protected void Awake ()
	{
		// Recovery flags start false; login sets them through the SetUnclaimed methods.
		hasUnclaimedDailyBonusResult = false;
		hasUnclaimedDailyBonusChestResult = false;
		hasUnclaimedHourlyBonusWheelResult = false;

		EventManager.AccountAuthenticated += OnSuccess;
	} //Awake

	// <summary>
	// Start this instance.
	// </summary>
	private void Start ()
	{
		// Video ad polling starts at Start, but daily and hourly polling only starts from
		// OnSuccess, so those flags stay unchanged until then.
		StartCoroutine(UpdateVideoAdBonus ());
	}
	
	/// <summary>
	/// Raises the success event (the account authenticated).  Starts looping functions that update all the timed bonuses
	/// </summary>
	protected void OnSuccess ()
	{
		StartCoroutine (UpdateDailyBonus ());
		StartCoroutine (UpdateHourlyBonus ());


	}
	
	// <summary>
	// Updates the daily bonus.
	// </summary>
	protected IEnumerator UpdateDailyBonus ()
	{
		while (true) 
		{
			// Each poll loop has one pattern. When the deadline passes, it raises the availability
			// flag, waits in 1 s steps until a claim clears it, then pauses 10 s before checking
			// again. Otherwise it sleeps until the deadline, at least 1 s, so a tiny positive
			// value does not spin.
			float timeToDaily = SecondsToDailyBonus();
			
			if (timeToDaily < 0)
			{
                dailyAvailable = true;
				// A fresh daily bonus replaces any earlier unclaimed result, so no recovery dialog
				// is shown for it.
				hasUnclaimedDailyBonusResult = false;
				
				// Wait for bonus to have been cleaimed
				while (dailyAvailable)
					yield return new WaitForSeconds (1);
				
				yield return new WaitForSeconds (10);
			}
			else 
			{
				yield return new WaitForSeconds(Mathf.Max (timeToDaily, 1));
			}
			
		}

	} //UpdateDailyBonus
	
	// <summary>
	// Updates the daily bonus chest.
	// </summary>
	protected IEnumerator UpdateDailyBonusChest ()
	{
		
		while (true) 
		{
			float timeToDaily = SecondsToDailyBonusChest();
			
			if (timeToDaily < 0)
			{
				dailyBonusChestAvailable = true;
				hasUnclaimedDailyBonusChestResult = false;
				
				// Wait for bonus to have been cleaimed
				while (dailyBonusChestAvailable)
					yield return new WaitForSeconds (1);
				
				yield return new WaitForSeconds (10);
			}
			else 
			{
				yield return new WaitForSeconds(Mathf.Max (timeToDaily, 1));
			}
			
		}

	} //UpdateDailyBonusChest
	
	// <summary>
	// Updates the video AD bonus.
	// </summary>
	protected IEnumerator UpdateVideoAdBonus ()
	{
		
		while (true) 
		{
			float timeToVideoAd = SecondsToVideoAdBonus ();
			
			if (timeToVideoAd < 0)
			{
				// Availability is held on the ad manager, not in this class, so the loop waits on
				// that flag being cleared.
				UniversalAdManager adManager = DorveRo.Ads.Singleton<UniversalAdManager>.Instance;
				adManager.VideoAdAvailable = true;
				
				// Wait for bonus to have been cleaimed
				while (adManager.VideoAdAvailable)
					yield return new WaitForSeconds (1);
				
				yield return new WaitForSeconds (10);
				
			}
			else 
			{
				yield return new WaitForSeconds(Mathf.Max(timeToVideoAd, 1));
			}
		}
		
	} //UpdateVideoAdBonus

	/// <summary>
	/// Updates the hourly bonus
	/// </summary>
	/// <returns>IEnumerator</returns>
	protected IEnumerator UpdateHourlyBonus ()
	{
		
		while (true) 
		{
			float timeToHourly = SecondsToHourlyBonus();
			
			if (timeToHourly < 0)
			{
                hourlyAvailable = true;
				// Wait for bonus to have been cleaimed
				while (hourlyAvailable)
					yield return new WaitForSeconds (1);
				
				yield return new WaitForSeconds (10);
			}
			else 
			{
				yield return new WaitForSeconds(Mathf.Max (timeToHourly, 1));
			}
			
		}
		
	} //UpdateHourlyBonus

	/// <summary>
	/// Set from login. It makes TryShowDaily run the recovery flow when the timer has not yet
	/// expired.
	/// </summary>
	public bool hasUnclaimedDailyBonusResult { get; protected set; }
	public bool hasUnclaimedDailyBonusChestResult { get; protected set; }
	public bool hasUnclaimedHourlyBonusWheelResult { get; protected set; }

    // <summary>
    // Called when a user presses the button on the main scene or pressing the ready for
    // daily bonus scene.  
    // <summary>
    // <returns>Indicates whether or not the user is able to see the daily bonus</returns>
    public virtual bool TryShowDaily (Action serverfailureAction = null)
	{
        //If the timer is off, then do not allow the user to play.
		if (CanShowDaily ()) 
		{
            //Move onto the next daily bonus.
            SetDailyBonus (DateTime.Now.AddDays(1));
            DorveRo.Analytics.Singleton<UniversalAnalyticsManager>.Instance.LogEvent( ConfigManager.Analytics.GetCommonTrackingEvent(TrackingCommon.DailyBonus_Loading));

			// Start time for the load latency. The success event reports it in milliseconds: 0.25
			// s gives "250".
			float dailyLoadStartTime = Time.realtimeSinceStartup;

            DotNetMobileServer.GetInstance().DailyBonus_Spin (
				(DailyBonus obj) =>
				{
					TriggerCommonDtoEvents.TriggerAllEvents(obj.Common);

					//Set the callout.
	                dailyBonusState = obj;
	                
	                //Transition to the view.
	                ViewManager.GetInstance().GetViewController().TransitionToDailyBonus();

					DorveRo.Analytics.Singleton<UniversalAnalyticsManager>.Instance.LogEventWithParameters( ConfigManager.Analytics.GetCommonTrackingEvent(TrackingCommon.DailyBonus_Loaded), new Dictionary<string, string>()
			   		{
						{"v", ((int)((Time.realtimeSinceStartup - dailyLoadStartTime) * 1000)).ToString()},
			   		}, null);
	            },
				() =>
				{
					PSLog.Log("DBWFail: device dateTime: " + DateTime.UtcNow, true);
					PSLog.Log("nextDailyTime: " + nextDaily, true);
					PSLog.Log("serverTimeDelta: " + serverTimeDelta + DateTime.UtcNow, true);


					PSLog.LogWarning(DorveRo.Analytics.Singleton<UniversalAnalyticsManager>.Instance, "DBWFail: device dateTime: " + DateTime.UtcNow +", nextDailyTime: " + nextDaily + ", serverTimeDelta: " + serverTimeDelta);

					if (serverfailureAction != null)
					{
						serverfailureAction();
					}
				});
				
			// Cleared when the spin is requested, before any server reply arrives.
			hasUnclaimedDailyBonusResult = false;
			
			return true;
		}
		else if (hasUnclaimedDailyBonusResult) 
		{
			// Timer not yet expired but an unclaimed result exists: the player is offered that
			// result instead, and the method still returns false.
			HandleRecoveryForDailyBonus();
		}
		
		return false;
	} //TryShowDaily

	public virtual void HandleRecoveryForDailyBonus()
	{
        // Cleared first so the recovery dialog is shown only once per flag.
        hasUnclaimedDailyBonusResult = false;

        DialogManager.GetInstance().DismissAllDialogs();
		
		DialogManager.GetInstance().ShowDialogInAssetBundle ("main", "prefabs/Dialogs/GenericError", (Dialog d) => {
			
			d.SetTitle (false, Language.Get ("DIALOG_DAILY_BONUS_RECOVERY_TITLE").ToUpper());
			d.SetMessage (false, Language.Get ("DIALOG_DAILY_BONUS_RECOVERY_TEXT"), null);
			
			d.SetOkCallback ((Dialog obj) => {
                DotNetMobileServer.GetInstance().DailyBonus_Claim(
					(Common common) => 
					{
                        TriggerCommonDtoEvents.TriggerAllEvents(common);
                        PSLog.LogWarning("Daily Bonus recovery claimed.");
					});
			});
			
			//Create a dialog timer
			SimpleTimer timer = null;
			// After ERROR_DIALOG_SECS (5 s) the dialog confirms itself through OnOk, so the claim
			// is sent even if the player never taps. The timer destroys itself before firing so it
			// cannot fire twice.
			timer = SimpleTimer.CreateSimpleTimer("DailyBonusRecoveryDialogTimer", new TimeSpan(0, 0, ERROR_DIALOG_SECS), () => {
				
				if (timer) 
				{
					timer.Destroy();
					timer = null;
				}
				
				//Call the close function.  If this is controlled by a bug this way, the dialog will close.
				d.OnOk();
			}, 1);
			timer.StartTimer();
			
		}, DialogManager.DialogTagEnum.None);
	} //HandleRecoveryForDailyBonus
	
	// <summary>
	// Call when the user presses the button on the main scene or the ready for daily bonus scene.
	// </summary>
	// <returns>Indicates whether or not the user is able to see the daily bonus.</returns>
	public virtual bool TryShowDailyBonusChest (Action serverfailureAction = null)
	{
        //If the timer is off, then do not allow the user to play.
		if (CanShowDailyBonusChest ()) 
		{
            //Move onto the next daily bonus.
			SetDailyBonusChest(DateTime.Now.AddDays(1));

			DorveRo.Analytics.Singleton<UniversalAnalyticsManager>.Instance.LogEvent( ConfigManager.Analytics.GetCommonTrackingEvent(TrackingCommon.DailyChestBonus_Loading));
			
			float dailyLoadStartTime = Time.realtimeSinceStartup;
			
            DotNetMobileServer.GetInstance().DailyBonusChest_Activate (
				(IDailyBonusChest obj) =>
				{
					//Set the callout.
					dailyBonusChestState = obj;
					
					//Transition to the view.
					ViewManager.GetInstance().GetViewController().TransitionToDailyBonusChest();
					
					DorveRo.Analytics.Singleton<UniversalAnalyticsManager>.Instance.LogEventWithParameters( ConfigManager.Analytics.GetCommonTrackingEvent(TrackingCommon.DailyChestBonus_Loaded), new Dictionary<string, string>()
					  {
						{"v", ((int)((Time.realtimeSinceStartup - dailyLoadStartTime) * 1000)).ToString()},
					  }, null);
				},
				() =>
				{
					PSLog.Log("DBWFail: device dateTime: " + DateTime.UtcNow, true);
					PSLog.Log("nextDailyBonusChestTime: " + nextDailyBonusChest, true);
					PSLog.Log("serverTimeDelta: " + serverTimeDelta + DateTime.UtcNow, true);
					
					
					PSLog.LogWarning(DorveRo.Analytics.Singleton<UniversalAnalyticsManager>.Instance, "DBWFail: device dateTime: " + DateTime.UtcNow +", nextDailyBonusChestTime: " + nextDailyBonusChest + ", serverTimeDelta: " + serverTimeDelta);

					if (serverfailureAction != null)
					{
						serverfailureAction();
					}
				});
			
			hasUnclaimedDailyBonusChestResult = false;
			return true;
		}
		else if (hasUnclaimedDailyBonusChestResult) 
		{
			HandleRecoveryForDailyBonusChest();
		}
		
		return false;
	} //TryShowDailyBonusChest	
	
	public virtual void HandleRecoveryForDailyBonusChest()
	{
        hasUnclaimedDailyBonusChestResult = false;
		
		DialogManager.GetInstance().DismissAllDialogs();
		
		DialogManager.GetInstance().ShowDialogInAssetBundle ("main", "prefabs/Dialogs/GenericError", (Dialog d) => {
			
			d.SetTitle (false, Language.Get ("DIALOG_DAILY_BONUS_RECOVERY_TITLE").ToUpper());
			d.SetMessage (false, Language.Get ("DIALOG_DAILY_BONUS_RECOVERY_TEXT"), null);
			
			d.SetOkCallback ((Dialog obj) => {
				DotNetMobileServer.GetInstance().DailyBonusChest_Claim(
					(Common common) => 
					{
						// Unlike the daily recovery path, this one does not trigger the Common
						// events.
						PSLog.LogWarning("Daily Bonus recovery claimed.");
					});
			});
			
			//Create a dialog timer
			SimpleTimer timer = null;
			timer = SimpleTimer.CreateSimpleTimer("DailyBonusRecoveryDialogTimer", new TimeSpan(0, 0, ERROR_DIALOG_SECS), () => {
				
				if (timer) 
				{
					timer.Destroy();
					timer = null;
				}
				
				//Call the close function.  If this is controlled by a bug this way, the dialog will close.
				d.OnOk();
			}, 1);
			timer.StartTimer();
			
		}, DialogManager.DialogTagEnum.None);
	} //HandleRecoveryForDailyBonusChest
	
	public bool CheckIfBuffActive(BuffTypes buff)
	{
        switch (buff)
        {
            //Double XP Bonus
            case BuffTypes.DoubleXP:
                // Setting the flag to true first is required: SecondsUntilBuffExpires returns 0
                // while the flag is false, so the buff could never show as active again.
                DoubleXPActive = true;
				DoubleXPActive = SecondsUntilBuffExpires(buff) > 0;
                return DoubleXPActive;
            default:
                return false;
        }
	}

    public float SecondsUntilBuffExpires(BuffTypes buff)
    {
        switch (buff)
        {
            //Double XP Bonus
            case BuffTypes.DoubleXP:
                if (DoubleXPActive)
                {
                    // Negative once the expiry has passed; callers treat only values above 0 as
                    // active.
                    return (float)(DoubleXPBuff - DateTime.UtcNow - serverTimeDelta).TotalSeconds;
                }
                break;
            default:
                break;
        }

        return 0;
    }

    public TimeSpan TimeSpanUntilBuffExpires(BuffTypes buff)
    {
        switch (buff)
        {
            //Double XP Bonus
            case BuffTypes.DoubleXP:
                if (DoubleXPActive)
                {
                    return DoubleXPBuff - DateTime.UtcNow - serverTimeDelta;
                }
                break;
            default:
                break;
        }

        return new TimeSpan (0);
    }
	
	/// <summary>
	/// Returns the number of seconds to daily bonus.
	/// </summary>
	/// <returns>The number of seconds to daily bonus.</returns>
	public virtual float SecondsToDailyBonus ()
	{
        return (float)(nextDaily - DateTime.UtcNow - serverTimeDelta).TotalSeconds;
	} //SecondsToDailyBonus

    /// <summary>
    /// Returns the TimeSpan to the daily bonus.
    /// </summary>
    /// <returns>The TimeSpan to daily bonus.</returns>
    public virtual TimeSpan TimeSpanToDailyBonus ()
	{
        // Same value as SecondsToDailyBonus, but as a TimeSpan for countdown display.
        return (nextDaily - DateTime.UtcNow).Subtract(serverTimeDelta);
	} //TimeSpanToDailyBonus
	
	/// <summary>
	/// Returns the number of seconds to daily bonus chest.
	/// </summary>
	/// <returns>The number of seconds to daily bonus chest.</returns>
	public float SecondsToDailyBonusChest()
	{
		return (float)(nextDailyBonusChest - DateTime.UtcNow - serverTimeDelta).TotalSeconds;
	} //SecondsToDailyBonusChest
	
	/// <summary>
	/// Returns the TimeSpan to the daily bonus chest.
	/// </summary>
	/// <returns>The TimeSpan to daily bonus chest.</returns>
	public TimeSpan TimeSpanToDailyBonusChest()
	{
		return (nextDailyBonusChest - DateTime.UtcNow).Subtract(serverTimeDelta);
	} //TimeSpanToDailyBonusChest
	
	/// <summary>
	/// Returns the number of seconds to hourly bonus.
	/// </summary>
	/// <returns>The number of seconds to hourly bonus.</returns>
	public virtual float SecondsToHourlyBonus ()
	{
        return (float)(nextHourly - DateTime.UtcNow - serverTimeDelta).TotalSeconds;
	} //SecondsToHourlyBonus

    public virtual float SecondsToHourlyBonusWheel()
    {
        return (float)(nextHourlyBonusWheel - DateTime.UtcNow - serverTimeDelta).TotalSeconds;
    }
	
	/// <summary>
	/// Returns the number of seconds until the player should be given a video ad bonus.
	/// </summary>
	/// <returns>Number of seconds until the player should be given a video ad bonus.</returns>
	public float SecondsToVideoAdBonus()
	{
		return (float)(nextVideoAd - DateTime.UtcNow - serverTimeDelta).TotalSeconds;
	} //SecondsToVideoAdBonus
	
	/// <summary>
	/// Sets the server time.
	/// </summary>
	/// <param name="serverTime">Server time.</param>
	public void SetServerTime(DateTime serverTime)
	{
        // Stores the offset and not the absolute time, so GetServerTime keeps advancing with the
        // device clock. Both sides are UTC, so the device time zone does not matter.
        this.serverTimeDelta = serverTime.ToUniversalTime() - DateTime.UtcNow;
        this.serverTimeIsSet = true;
	} //SetServerTime
	
	/// <summary>
	/// Returns the current server time if it has been set, otherwise returns DateTime.MinValue.
	/// </summary>
	/// <returns>The server time.</returns>
	public DateTime GetServerTime()
	{
		if (!(this.serverTimeIsSet))
		{
			// MinValue marks "not yet known". Callers must check for it before doing date
			// arithmetic.
			return DateTime.MinValue;
		}
			
		return DateTime.UtcNow + serverTimeDelta;
	} //GetServerTime

    /// <summary>
    /// Sets the time when the buff will expire. All times will be set to the new buff time given
    /// </summary>
    /// <param name="buff">Buff.</param>
    /// <param name="date">Date.</param>
    public void SetBuffTime(BuffTypes buff, string date)
    {       
        DateTime newDate = new DateTime();
        // Unparseable strings are ignored, and the previous buff expiry stays in place.
        if(DateTime.TryParse(date, out newDate))
        {
            newDate = newDate.ToUniversalTime();
            SetBuffTime(buff, newDate);
        }
    }

    public void SetBuffTime(BuffTypes buff, DateTime newBuffTime)
    {
        switch (buff)
        {
            //Double XP Bonus
            case BuffTypes.DoubleXP:
                DoubleXPBuff = newBuffTime;
                // Same true-then-recompute step as CheckIfBuffActive; without it an expired flag
                // would block the new time.
                DoubleXPActive = true;
                DoubleXPActive = SecondsUntilBuffExpires(buff) > 0;
                break;
            default:
                break;
        }
    }
	
	/// <summary>
	/// Sets the hourly bonus.
	/// </summary>
	/// <param name="newHourlyTargetTime">New hourly bonus.</param>
	public void SetHourlyBonus(DateTime newHourlyTargetTime)
	{
        this.nextHourly = newHourlyTargetTime.ToUniversalTime();
        // The cast truncates toward zero, so a remaining time of 0.9 s gives 0 and counts as
        // available.
        int secondsUntilHourly = (int)this.SecondsToHourlyBonus();

        this.hourlyAvailable = (secondsUntilHourly <= 0);
	} //SetHourlyBonus

    public void SetHourlyBonusWheel(DateTime newHourlyTargetTime)
    {
        this.nextHourlyBonusWheel = newHourlyTargetTime.ToUniversalTime();
        int secondsUntilHourly = (int)this.SecondsToHourlyBonusWheel();

        this.hourlyBonusWheelAvailable = (secondsUntilHourly <= 0);
    }

	public virtual void SetUnclaimedHourlyBonusWheel(bool unclaimed)
	{
		hasUnclaimedHourlyBonusWheelResult = unclaimed;
	}
	
	/// <summary>
	/// Sets when the player is to receive their next video ad bonus.
	/// </summary>
	/// <param name="newVideoAdTargetTime">New time player is to receive their next video ad bonus.</param>
	public void SetVideoAdBonus(DateTime newVideoAdTargetTime)
	{
		this.nextVideoAd = newVideoAdTargetTime.ToUniversalTime();
		int secondsUntilVideoAd = (int)this.SecondsToVideoAdBonus();
		
		PSLog.Log(string.Format("Next video AD collection will be in {0} seconds.", secondsUntilVideoAd));
		
		// Availability is pushed to the ad manager straight away, and the polling loop waits on
		// that same flag.
		DorveRo.Ads.Singleton<UniversalAdManager>.Instance.VideoAdAvailable = (secondsUntilVideoAd <= 0);
	} //SetVideoAdBonus
	
	/// <summary>
	/// Sets the daily bonus.
	/// </summary>
	/// <param name="newDailyTargetTime">New daily bonus.</param>
	public virtual void SetDailyBonus(DateTime newDailyTargetTime)
	{
        this.nextDaily = newDailyTargetTime.ToUniversalTime();
	} //SetDailyBonus
	
	/// <summary>
	/// Sets the hasUnclaimedDailyBonusResult.  Assigned on login when Daily Bonus Result dictionary exists the login response dictionary.
	/// </summary>
	/// <param name="unclaimed">If set to <c>true</c> unclaimed.</param>
	public virtual void SetUnclaimedDailyBonus(bool unclaimed)
	{
        hasUnclaimedDailyBonusResult = unclaimed;
	} //SetUnclaimedDailyBonus
	
	/// <summary>
	/// Sets the hasUnclaimedDailyBonusChestResult.  Assigned on login when Daily Bonus Chest dictionary exists the login response dictionary.
	/// </summary>
	/// <param name="unclaimed">If set to <c>true</c> unclaimed.</param>
	public virtual void SetUnclaimedDailyBonusChest(bool unclaimed)
	{
		hasUnclaimedDailyBonusChestResult = unclaimed;
	} //SetUnclaimedDailyBonusChest
	
	/// <summary>
	/// Sets the daily bonus chest.
	/// </summary>
	/// <param name="newDailyTargetTime">New daily bonus chest.</param>
	public virtual void SetDailyBonusChest(DateTime newDailyTargetTime)
	{
		this.nextDailyBonusChest = newDailyTargetTime.ToUniversalTime();
	} //SetDailyBonusChest
	
	/// <summary>
	/// Determines if another daily bonus can be shown.  Daily bonus timer off, and there is no send gift button visible.
	/// </summary>
	/// <returns><c>true</c>, if daily bonus can be shown, <c>false</c> otherwise.</returns>
	public virtual bool CanShowDaily()
	{       
		float secondsToDaily = SecondsToDailyBonus();
        // While a "SendGift" PlayerPrefs key exists, the daily bonus is blocked whatever the timer
        // says.
        return secondsToDaily <= 0 && !PlayerPrefs.HasKey("SendGift");
	} //CanShowDaily
	
	/// <summary>
	/// Determines if another daily bonus can be shown.  Daily bonus chest timer off, and there is no send gift button visible.
	/// </summary>
	/// <returns><c>true</c>, if daily bonus chest can be shown, <c>false</c> otherwise.</returns>
	public virtual bool CanShowDailyBonusChest()
	{
		float secondsToDaily = SecondsToDailyBonusChest();
        return secondsToDaily <= 0 && !PlayerPrefs.HasKey("SendGift");
	} //CanShowDailyBonusChest
	
	/// <summary>
	/// Determines whether the hourly bonus is ready.
	/// </summary>
	/// <returns><c>true</c> if it can show hourly; otherwise, <c>false</c>.</returns>
	public bool CanShowHourly()
	{
        return (SecondsToHourlyBonus() <= 0);
	} //CanShowHourly

    public bool CanShowHourlyBonusWheel()
    {
        return (SecondsToHourlyBonusWheel() <= 0);
    }

	/// <summary>
	/// Determines if the specified buff is active.
	/// </summary>
	/// <returns><c>true</c>, if active was ised, <c>false</c> otherwise.</returns>
	/// <param name="buff">Buff.</param>
	public bool IsBuffActive(BuffTypes buff)
	{
		return CheckIfBuffActive(buff);
	}

	public IEnumerator BuildTimedBonusHUDItems()
	{
		// Counts asset callbacks still pending. The coroutine waits until both have run before it
		// enables the timed-bonus HUD.
		int assetsInProgress = 0;
		
		if(hourlyBonus == null)
		{
			assetsInProgress++;
			
			AssetBundleManager.GetAssetFromBundle<GameObject>("main", "prefabs/widgets/HourlyBonus", (GameObject prefab) => {
				
				GameObject hudGameObject = ViewManager.GetInstance().GetViewController().GetSubview().InstantiateAndAnchorPrefab(prefab, NinePointAnchor.Location.LowerLeft, new Vector3(-200f, -200f, -100f));
				hourlyBonus = hudGameObject.AddComponent<HUDItem>();
				
				hourlyBonus.hidingPosition = new Vector3(-200f, -200f, -100f);
				hourlyBonus.showingPosition = new Vector3(-200f, -200f, -100f);
				hourlyBonus.visiblePosition = new Vector3(-200f, 44f, -100f);
				
				assetsInProgress--;
			});
		}

		if(videoAdButton == null)
		{
			assetsInProgress++;

			AssetBundleManager.GetAssetFromBundle<GameObject>("main", "prefabs/widgets/VideoAdBonusButton", (GameObject prefab) => {

				GameObject hudGameObject = ViewManager.GetInstance().GetViewController().GetSubview().InstantiateAndAnchorPrefab(prefab, NinePointAnchor.Location.LowerLeft, new Vector3(-200f, -200f, -100f));
				videoAdButton = hudGameObject.AddComponent<HUDItem>();

				videoAdButton.hidingPosition = new Vector3(-200f, -200f, -140f);
				videoAdButton.showingPosition = new Vector3(-200f, -200f, -140f);
				videoAdButton.visiblePosition = new Vector3(-200f, 0f, -140f);
				
				// Only the video ad button starts inactive; ToggleHourlyBonusVideoAd decides which
				// of the two is shown.
				hudGameObject.SetActive(false);

				assetsInProgress--;
			});
		}

		while(assetsInProgress > 0)
			yield return null;

		timedBonusActive = true;

		yield return StartCoroutine(ToggleHourlyBonusVideoAd());
	}

	public HUDItem GetHourlyBonus()
	{
		return hourlyBonus;
	}

	public IEnumerator ToggleHourlyBonusVideoAd()
	{
		// Does nothing while either item is mid-transition or the HUD is hidden, so overlapping
		// toggles cannot fight.
		if(hourlyBonus != null && videoAdButton != null && timedBonusActive && !hourlyBonus.IsTransitioning && !videoAdButton.IsTransitioning)
		{
			// Delay so GameController can run.
			yield return null;

			// The video ad button replaces the hourly bonus only while an ad can be shown and no
			// hourly bonus is waiting; an available hourly bonus always takes priority.
			if(DorveRo.Ads.Singleton<UniversalAdManager>.Instance.CanShowVideoAd () && !hourlyAvailable)
			{
				if (!videoAdButton.isShown())
				{

					videoAdButton.Show();
					hourlyBonus.Hide();
				}
			}
			else
			{
				videoAdButton.Hide();
				hourlyBonus.Show();
			}

			// Wait before ending so that callers chaining HUD animations get the cascade spacing.
			yield return new WaitForSeconds(ConfigManager.Config.MasterAnimationTuner(ConfigManager.Config.MAINVIEW_HUD_ITEMS_CASCADE_INTERVAL));
		}
	}

	public void HideTimedBonus()
	{
		if(hourlyBonus != null)
		{
			hourlyBonus.Hide();
		}

		if(videoAdButton != null)
		{
			videoAdButton.Hide();
		}

		// Clearing this turns later toggle calls into no-ops until BuildTimedBonusHUDItems runs
		// again.
		timedBonusActive = false;
	}

    public void DetachTimedBonusParent()
    {
        if(hourlyBonus != null)
        {
            hourlyBonus.transform.SetParent(null);
        }

        if(videoAdButton != null)
        {
            videoAdButton.transform.SetParent(null);
        }
    }

    public void AnchorBonus()
	{
		if(hourlyBonus != null)
		{
            ViewManager.GetInstance().GetViewController().GetSubview().AnchorPrefab(hourlyBonus.gameObject, NinePointAnchor.Location.LowerLeft, new Vector3(-200f, -200f, -100f));
		}

		if(videoAdButton != null)
		{
			ViewManager.GetInstance().GetViewController().GetSubview().AnchorPrefab(videoAdButton.gameObject, NinePointAnchor.Location.LowerLeft, new Vector3(-200f, -200f, -100f));
		}
	}
	
	#endregion
}
