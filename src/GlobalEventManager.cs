using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Runs global popups one at a time from a priority queue, holding them while suppression is on.
/// </summary>
public class GlobalEventManager : Manager
{
	protected static GlobalEventManager instance;

	protected bool supressPopUp = false;
	protected bool globalEventActive = false;
	protected PriorityQueue<System.Action> supressQueue = new PriorityQueue<System.Action>();

	public const int GLOBAL_PRIORITY_LOWEST = 0;
	public const int GLOBAL_PRIORITY_QUEST_COMPLETION_DIALOG = 500;
	public const int GLOBAL_PRIORITY_CHALLENGE_COMPLETE_SEQUENCE = 600;

	/// <summary>
	/// This priority should be reserved for global events that should not overlap with gameplay dialogs
	/// (such as quest completes, limited time events, daily events, etc...)
	/// </summary>
	public const int GLOBAL_PRIORITY_STRIP_INTRODUCTION = 700;

	/// <summary>
	/// This is for dialogs that pertain to the gameplay and shouldn't be interrupted
	/// (such as strip completes, bands completes, bonus dialogs, etc...)
	/// </summary>
	public const int GLOBAL_PRIORITY_GAMEPLAY_DIALOG = 800;

	public const int GLOBAL_PRIORITY_LADY_LUCK_DIALOG = 900;

	public const int GLOBAL_PRIORITY_SHOW_LEVEL_UP_DIALOG = 9999;
	/// <summary>
	/// Highest priority constant, above the level-up dialog.
	/// </summary>
	public const int GLOBAL_PRIORITY_WAIT = 10000;

	public new static GlobalEventManager GetInstance()
	{
		return GetInstance(ref instance);
	}

	/// <summary>
	/// Set all dependencies here.
	/// </summary>
	protected virtual void Awake()
	{
		EventManager.SuppressPopup += SupressPopUp;
		EventManager.LevelUpStart += ShowLevelUpDialog;

		// keep connection going for a full game session
		NetworkEventHandler.GetInstance().gameObject.transform.parent = this.transform;
	}

	protected virtual void HandleLevelUnlocksOnDismiss(int level)
	{
	}

	protected void SupressPopUp(bool shouldSuppress)
	{
		supressPopUp = shouldSuppress;
		CheckSupressQueue();
	}

	/// <summary>
	/// Finishes only once the queue is empty and no dialog is visible, checking every 0.05 seconds;
	/// it always waits at least one interval.
	/// </summary>
	protected System.Collections.IEnumerator coWaitForQueueToEmptyAndFinish()
	{
		do
		{
			yield return new WaitForSeconds(0.05f);
		}
		while (SupressedEventsPending() || DialogManager.GetInstance().IsDialogVisible());
	}

	protected System.Collections.IEnumerator coDelayEvent(float time)
	{
		yield return new WaitForSeconds(time);

		// Resumes the queue after the pause.
		CheckSupressQueue();
	}

	public bool PopUpEventsSupressed()
	{
		return supressPopUp;
	}

	public bool SupressedEventsPending()
	{
		return supressQueue.Count > 0;
	}

	/// <summary>
	/// Runs at most one queued callback per call. Each callback is responsible for calling this
	/// again when it finishes, or the queue stops. When suppressed, nothing happens; when empty, a
	/// drained event fires.
	/// </summary>
	public void CheckSupressQueue()
	{
		if (!supressPopUp)
		{
			if (supressQueue.Count > 0)
			{
				var callback = supressQueue.Dequeue();
				callback();
			}
			else
			{
				EventManager.OnSuppressionQueueDrained();
			}
		}
	}

	/// <summary>
	/// Adds the delay to queue.  This will allow the queue to stop processing for the desired amount of time (in seconds)
	/// before specified callback method is invoked.  This can provide a short pause between global events 
	/// </summary>
	/// <param name="delayLength">Delay length.</param>
	/// <param name="priority">Priority that the delay should be enqueued.</param>
	public void AddDelayToQueue(float delayLength, int priority)
	{
		// A queued pause: when dequeued it waits delayLength seconds, then resumes the queue.
		System.Action del = delegate ()
		{
			StartCoroutine(coDelayEvent(delayLength));
		};

		AddToSuppresionQueue(del, priority);
	}

	/// <summary>
	/// Returns a coroutine that finishes once the supression queue is drained (aka GlobalEventManager has no higher priority events to handle)
	/// </summary>
	/// <returns>The for queue to empty.</returns>
	public Coroutine WaitForQueueToEmpty()
	{
		return StartCoroutine(coWaitForQueueToEmptyAndFinish());
	}

	public void ClearSupressQueue()
	{
		supressQueue.Clear();
	}

	public void DequePriority(int priority)
	{
		supressQueue.DequeueWithPriority(priority);
	}

	public void AddToSuppresionQueue(System.Action onReady, int priority)
	{
		supressQueue.Enqueue(onReady, priority);
	}


	protected void LogLevelUpEvent(int newLevel, decimal chipAmount, decimal loyaltyAmount, decimal tokenAmount)
	{
		DorveRo.Analytics.Singleton<DorveRo.Analytics.UniversalAnalyticsManager>.Instance.LogEventWithParameters(
			ConfigManager.Analytics.GetCommonTrackingEvent(DorveRo.Analytics.TrackingCommon.LevelUp_View), 
			new Dictionary<string, string>{{"st2", newLevel.ToString()}}, null);
		
		// Previous level is assumed to be newLevel minus one.
		var previousLevel = newLevel - 1;
		DorveRo.Analytics.Singleton<DorveRo.Analytics.UniversalAnalyticsManager>.Instance.LogEventWithParameters(
			ConfigManager.Analytics.GetCommonTrackingEvent(DorveRo.Analytics.TrackingCommon.LevelUp_View), 
			new Dictionary<string, string>{{"v", previousLevel.ToString()}}, null);
		DorveRo.Analytics.Singleton<DorveRo.Analytics.UniversalAnalyticsManager>.Instance.LogEventWithParameters(
			ConfigManager.Analytics.GetCommonTrackingEvent(DorveRo.Analytics.TrackingCommon.LevelUp_AwardChips), 
			new Dictionary<string, string>{{"v", ((int)chipAmount).ToString()}}, null);
		DorveRo.Analytics.Singleton<DorveRo.Analytics.UniversalAnalyticsManager>.Instance.LogEventWithParameters(
			ConfigManager.Analytics.GetCommonTrackingEvent(DorveRo.Analytics.TrackingCommon.LevelUp_AwardLP), 
			new Dictionary<string, string>{{"v", loyaltyAmount.ToString()}}, null);
		DorveRo.Analytics.Singleton<DorveRo.Analytics.UniversalAnalyticsManager>.Instance.LogEventWithParameters(
			ConfigManager.Analytics.GetCommonTrackingEvent(DorveRo.Analytics.TrackingCommon.LevelUp_AwardTokens), 
			new Dictionary<string, string>{{"v", ((int)tokenAmount).ToString()}}, null);
		
		if (SlotsConfig.LEANPLUM_ENABLED)
		{
			DorveRo.Segmentation.Singleton<DorveRo.Segmentation.LeanplumManager>.Instance.Track(
				DorveRo.Segmentation.LeanplumEventId.LevelUp_Milestone,
				new Dictionary<string, object>{
					{"level", newLevel},
					{"chips", (int)chipAmount},
					{"lp", (int)loyaltyAmount},
					{"tokens", (int)tokenAmount}
				});
		}
	}

	/// <summary>
	/// With the dialog suppressed, rewards are applied and level-up end fires after 0.5 seconds
	/// without using the queue. Otherwise the dialog is queued and the queue resumes after it is
	/// dismissed.
	/// </summary>
	protected virtual void ShowLevelUpDialog(int newLevel, decimal chipAmount, decimal loyaltyAmount, decimal tokenAmount)
	{
		bool supressDialog = false;
		// Level unlocks are handled immediately only on this suppressed path.
		supressDialog = SupressDialogForLevel(newLevel, chipAmount);
		if (supressDialog)
		{
			LogLevelUpEvent(newLevel, chipAmount, loyaltyAmount, tokenAmount);

			EventManager.OnVIPIconEffectForLevelUp(newLevel);

			if (chipAmount > 0)
			{
				EventManager.OnClaimChips(ChipMeter.instance.AddClaim((int)chipAmount));
			}
			EventManager.OnUpdateLoyaltyDisplay();
			StartCoroutine(coSimulateLevelUpEnd());

			HandleLevelUnlocksOnDismiss(newLevel);
		}
		else
		{
			System.Action continueCallback = delegate ()
			{
				// Subscribed on dismiss so level-up end fires after the reward doober finishes;
				// LevelUpDooberEnded unsubscribes itself.
				EventManager.DooberFlyComplete += LevelUpDooberEnded;
				CheckSupressQueue();
			};


			// Build a callback to get into the priority queue
			System.Action onDialogReady = delegate ()
			{
				DialogManager.GetInstance().ShowDialogInAssetBundle("main",
					"prefabs/Dialogs/LevelUpDialog",
					delegate (Dialog levelupDialog)
					{
						(levelupDialog as LevelUpDialog).SetLevel(newLevel);
						(levelupDialog as LevelUpDialog).SetChipAwardAmountText((int)chipAmount);
						(levelupDialog as LevelUpDialog).SetLoyaltyAwardAmountText((int)loyaltyAmount);
						(levelupDialog as LevelUpDialog).SetTokenAwardAmountText((int)tokenAmount);
						(levelupDialog as LevelUpDialog).SetDismissedCallback(continueCallback);
						LogLevelUpEvent(newLevel, chipAmount, loyaltyAmount, tokenAmount);
					},
					DialogManager.DialogTagEnum.None, null, false);
			};

			// When other events are pending, the queue is assumed to already be running and will
			// reach this entry by priority; otherwise it is started here.
			if (SupressedEventsPending())
			{
				AddToSuppresionQueue(onDialogReady, GLOBAL_PRIORITY_SHOW_LEVEL_UP_DIALOG);
			}
			else
			{
				AddToSuppresionQueue(onDialogReady, GLOBAL_PRIORITY_SHOW_LEVEL_UP_DIALOG);
				CheckSupressQueue();
			}
		}
	}

	/// <summary>
	/// Suppressed when the pref exists and is 0, or when the level appears in the server config
	/// list; the config list can suppress even when the pref is on.
	/// </summary>
	protected virtual bool SupressDialogForLevel(int newLevel, decimal chipAmount)
	{
		// Temporary solution for now. Disable display on level ups if this value is different to turn off the dialog
		bool supressDialog = false;
		if (PlayerPrefs.HasKey("PlayerPrefs_LevelUpDialogOn"))
		{
			int levelupDialogOn = PlayerPrefs.GetInt("PlayerPrefs_LevelUpDialogOn");
			if (System.Convert.ToBoolean(levelupDialogOn))
			{
				supressDialog = false;
			}
			else
			{
				supressDialog = true;
			}
		}
		else
		{
			supressDialog = false;
		}

		// Also check if the dialog should be suppressed via server config flag!
		foreach (int levelNumber in ConfigManager.Config.SUPPRESS_DIALOG_FOR_LEVELS)
		{
			if (levelNumber == newLevel)
			{
				supressDialog = true;
			}
		}
		return supressDialog;
	}

	protected System.Collections.IEnumerator coSimulateLevelUpEnd()
	{
		yield return new WaitForSeconds(0.5f);
		EventManager.OnLevelUpEnd();
	}

	protected virtual void LevelUpDooberEnded()
	{
		EventManager.DooberFlyComplete -= LevelUpDooberEnded;

		EventManager.OnLevelUpEnd();
	}
}
