/*
 * Runs a batch of free spins on a slot sub-view. SendFreeSpinRequest sends the request with the
 * current remaining count, decrements the count and starts the reels. The server callback starts
 * HandleFreeSpinResult, which waits out the minimum spin time, stops the reels, drains suppressed
 * popups and shows the wins and bonus events. It then either requests the next spin or calls
 * EndFreeSpins. A batch begins from saved state (Initialize, then RestartFreeSpins) or from a
 * triggered instant free-spins component (HandleBonusResult), and Activate must run before any
 * spin because it caches the reels, popsicle and spin button.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DorveRo.Analytics;
using DorveRo.MyVegas.Mobile.Network.Models.Games.Slots;
using DorveRo.MyVegas.Mobile.Network.Models.Games.Slots.Components.InstantFreeSpinsModel;
using UnityEngine;
using DorveRo.MyVegas.Mobile.Network.Models.Games.SlotsModels;
using UnityEngine.Events;


public class FreeSpinController : MonoBehaviour, ISpinController
{
	/// <summary>
	/// HandleSpinResult keeps polling until this many seconds have passed since spinStartTime, so
	/// the reels spin for at least one second even when the server answers sooner.
	/// </summary>
	protected const float MIN_SPIN_TIME = 1f;
	protected const float MIN_FREESPIN_TIME = 0.5f;
	protected const float MIN_AUTOSPIN_TIME = 0.5f;
	protected const float PAYLINE_CYCLE_DISPLAY_TIME = 1f;
	protected const float PAYLINE_SHOW_ALL_DISPLAY_TIME = 1f;
	protected const float PAYLINE_FREESPIN_SHOW_ALL_DISPLAY_TIME = 0.5f;
	protected const float MPF_SCALE_INTERVAL = 4.5f;
	protected const float SUBVIEW_HUD_ITEM_DELAY_INTERVAL = 2f;
	protected const float REEL_SPACING = 330f;
	protected const float REELS_X_OFFSET = -657f;
	protected const float REELS_Y_OFFSET = 626f;
	protected const string PAYLINE_KEY = "payline";
	protected const string REEL_INDICIES_KEY = "reelIndicies";
	protected const string WIN_AMOUNT_KEY = "winAmount";
	protected const float SPIN_BUTTON_HIDING_X = 160f;
	protected const float SPIN_BUTTON_HIDING_Y = -150f;
	protected const float SPIN_BUTTON_HIDING_Z = -150f;
	protected const float SPIN_BUTTON_VISIBLE_X = -138f;
	protected const float SPIN_BUTTON_VISIBLE_Y = 85f;
	protected const float SPIN_BUTTON_VISIBLE_Z = -150f;
	protected const int WRONG_GAME_SPIN_THRESHOLD = 5;
	
	protected SlotsSubView SubView;
	protected Popsicle popsicle;
	protected SpinButton spinButton;
	protected SlotReel[] slotReels;
	protected int NUMBER_OF_PAYLINES = 30;
	/// <summary>
	/// Holds one entry per award in the current batch: the saved OriginalTotalFreeSpins plus each
	/// retrigger's NumFreeSpins. It is sent as an array with every request and replaced by an empty
	/// list in EndFreeSpins.
	/// </summary>
	protected List<int> freeSpinsGiven = new List<int>();
	//Added for Variable Freespins changes
	
	public float VariableReelStopTime {get; set;}
	
	/// <summary>
	/// Set from Time.time by SetSpinning(true); only HandleSpinResult reads it.
	/// </summary>
	protected float spinStartTime = 0f;
	protected bool isSpinning = false;
	
	protected bool recoveringFreeSpinMode = false;
	protected bool freespinMode = false;
	protected bool willEnterBonusGame = false;
	protected int remainingFreeSpinCount = 0;
	/// <summary>
	/// Target count after a retrigger. HandleBonusResult sets it before the roll-up,
	/// SkipCoreography applies it when the roll-up is cut short, and SendFreeSpinRequest clears it
	/// to 0.
	/// </summary>
	protected int updatedRemainingFreeSpins = 0;
	protected int remainingAutoSpinCount = 0;
	protected long requiredFreeSpinWager = 0L;
	protected long freeSpinWinTotal = 0L;
	
	protected Material paylineMaterial;
	
	protected int resultIndex;
	/// <summary>
	/// Set by the SuppressionQueueDrained event and polled each frame by
	/// DrainSuppressionQueueHelper.
	/// </summary>
	protected bool suppressionQueueDrained;
	protected int wrongGameSpinCounter;
	/// <summary>
	/// Keeps a handle to the running roll-up so SkipCoreography can stop that coroutine.
	/// </summary>
	private IEnumerator RollUpSpinsIE;
	/// <summary>
	/// One-shot callback armed by DisplaySpinResults. WrapUpSkipChoreography runs and clears it, so
	/// the bonus choreography starts at most once, whether the display finishes or is skipped.
	/// </summary>
	protected Action SkipCoreographyWrapUp;

	protected float reelSpacing = REEL_SPACING;
	protected float reelsXOffset = REELS_X_OFFSET;
	protected float reelsYOffset = REELS_Y_OFFSET;

	protected static int static_RESUME_AUTOSPIN_COUNT = 0;

	public int freeSpinSymbolsAccumulated { get; private set; }

	/// <summary>
	/// Waits one frame, swaps to the free-spin reel strips, then resumes the batch after one second
	/// through WaitBeforeRestartingFreeSpins.
	/// </summary>
	public virtual IEnumerator PlayOpeningAnimation()
	{
		yield return null;
		SubView.AssignReelStrips(ReelStripType.FREESPIN_REELS);
		StartCoroutine(WaitBeforeRestartingFreeSpins());
	}

	/// <summary>
	/// Restores a batch only when the first FreeSpinState entry has more than zero remaining spins;
	/// a null or empty array, or a count of 0, keeps the defaults. Example: NumRemainingFreeSpins 3
	/// sets remainingFreeSpinCount to 3 and flags recovery.
	/// </summary>
	public virtual void Initialize(SlotsSubView subview, State slotsState)
	{
		SubView = subview;
		EventManager.SuppressionQueueDrained += OnSuppressionQueueDrained;
		if (slotsState.FreeSpinState != null && slotsState.FreeSpinState.Length != 0 && slotsState.FreeSpinState[0].NumRemainingFreeSpins > 0)
		{
			remainingFreeSpinCount = slotsState.FreeSpinState[0].NumRemainingFreeSpins;
			requiredFreeSpinWager = slotsState.FreeSpinState[0].RequiredWager;
			freeSpinsGiven.AddRange(slotsState.FreeSpinState[0].OriginalTotalFreeSpins);
			freeSpinWinTotal = slotsState.FreeSpinState[0].AmountWonInBatchSoFar;
			recoveringFreeSpinMode = true;
		}
	}

	public virtual void OnSuppressionQueueDrained()
	{
		suppressionQueueDrained = true;
	}

	public virtual void Activate()
	{
		// Caches references that Spin, UpdateRemainingFreeSpins and the rest dereference directly,
		// so this must run before them.
		slotReels = SubView.SlotReels;
		popsicle = SubView.GetPopsicle();
		spinButton = SubView.spinButton;
	}

	public virtual IEnumerator SpinResultHelper(ISpinResult spinResult)
	{
		yield return StartCoroutine(SubView.StartPaylineCycle(spinResult));
	}

	public virtual void SetSpinning(bool spinEnabled)
	{
		isSpinning = spinEnabled;
		if (spinEnabled)
		{
			spinStartTime = Time.time;
		}
	}

	public virtual bool IsSpinning()
	{
		return isSpinning;
	}

	public virtual void SetNormalSpinButton()
	{
		SubView.spinButton.SetTypeText(string.Empty);
		SubView.spinButton.SetSpinText("SPIN");
		SubView.spinButton.SetAmount(SubView.GetSpinCost());
	}

	public virtual void SpinButtonPressed()
	{
	}

	/// <summary>
	/// Redraws the button with the current remaining count instead of changing its enabled state.
	/// </summary>
	public virtual void DisableSpinButton()
	{
		UpdateRemainingFreeSpins(remainingFreeSpinCount);
	}

	protected virtual void WrapUpSkipChoreography()
	{
		if (SkipCoreographyWrapUp != null)
		{
			SkipCoreographyWrapUp();
			SkipCoreographyWrapUp = null;
		}
	}

	/// <summary>
	/// Cancels every coroutine on this component, including result display and roll-up. It then
	/// starts any pending bonus choreography and waits a frame. During a retrigger it jumps
	/// straight to the final count: with 2 left and 5 awarded, the button shows 7 at once. Finally
	/// it continues the batch exactly as HandleFreeSpinResult would.
	/// </summary>
	public virtual IEnumerator SkipCoreography()
	{
		StopAllCoroutines();
		WrapUpSkipChoreography();
		yield return null;
		if (SubView.Retriggering)
		{
			if (RollUpSpinsIE != null)
			{
				StopCoroutine(RollUpSpinsIE);
			}
			remainingFreeSpinCount = updatedRemainingFreeSpins;
			UpdateRemainingFreeSpins(remainingFreeSpinCount);
		}
		if (remainingFreeSpinCount > 0)
		{
			SendFreeSpinRequest();
		}
		else
		{
			StartCoroutine(EndFreeSpins());
		}
	}

	protected virtual IEnumerator BonusChoreography(ISpinResult spinResult)
	{
		yield return StartCoroutine(SubView.SpinCompleteHandler.HandleBonusEvents(spinResult));
		yield return StartCoroutine(SubView.CurrentSpinController.HandleBonusResult(spinResult));
	}

	/// <summary>
	/// StopAllCoroutines clears anything still running on this component before SpinHelper starts.
	/// View locking and popup suppression stay in force until DrainSuppressionQueueHelper releases
	/// the popups.
	/// </summary>
	public virtual void Spin()
	{
		SetSpinning(true);
		SubView.OnSpinStart();
		EventManager.OnLockView(true);
		EventManager.OnSuppressPopup(true);
		SlotsEventManager.OnSpinStart();
		EventManager.OnWagerStart();
		SubView.StopLoopingMessages();
		popsicle.SetMessage(GetFreeSpinMessage());
		StopAllCoroutines();
		StartCoroutine(SpinHelper());
		EffectsManager.GetInstance<SlotsEffectsManager>().ClearAllEffects();
	}

	/// <summary>
	/// Counts the result, waits until the sub-view has killed its payline cycle, then starts every
	/// reel.
	/// </summary>
	protected virtual IEnumerator SpinHelper()
	{
		resultIndex++;
		yield return StartCoroutine(SubView.KillPaylineCycle());
		foreach (SlotReel reel in slotReels)
		{
			reel.Spin();
		}
	}

	protected virtual Coroutine DrainSuppressionQueue()
	{
		return StartCoroutine(DrainSuppressionQueueHelper());
	}

	/// <summary>
	/// If nothing is pending the loop never runs. Otherwise it releases popup suppression and waits
	/// for the drained event before the results are shown.
	/// </summary>
	protected virtual IEnumerator DrainSuppressionQueueHelper()
	{
		suppressionQueueDrained = !GlobalEventManager.GetInstance().SupressedEventsPending();
		EventManager.OnSuppressPopup(false);
		while (!suppressionQueueDrained)
		{
			yield return null;
		}
	}

	/// <summary>
	/// Sets VariableReelStopTime before the sub-view's stop sequence, then polls until the reels
	/// report they have stopped.
	/// </summary>
	public virtual IEnumerator StopSpin(int[][] reelsBySymbolIndex, ISpinResult spinResult)
	{
		VariableReelStopTime = 0.3f;
		yield return StartCoroutine(SubView.StopSpin(reelsBySymbolIndex, spinResult));
		yield return StartCoroutine(WaitForReelSpinCompletion());
	}

	/// <summary>
	/// Checks the reels after each yielded frame, so even with no reels it takes one frame.
	/// </summary>
	protected virtual IEnumerator WaitForReelSpinCompletion()
	{
		bool allReelsStopped = false;
		while (!allReelsStopped)
		{
			yield return null;
			allReelsStopped = true;
			foreach (SlotReel reel in slotReels)
			{
				if (reel.isSpinning)
				{
					allReelsStopped = false;
				}
			}
		}
	}

	public virtual bool IsFreeSpinMode()
	{
		return freespinMode;
	}

	public virtual void SetFreeSpinMode(bool isFreeSpinMode)
	{
		freespinMode = isFreeSpinMode;
	}

	protected virtual IEnumerator WaitBeforeRestartingFreeSpins()
	{
		yield return new WaitForSeconds(1f);
		RestartFreeSpins();
	}

	/// <summary>
	/// The request carries the count before the decrement. Example: with 3 left, the server gets 3
	/// and the button shows 2. Spin then starts the reels while the reply is awaited. The reply
	/// updates the saved SlotsState and starts HandleFreeSpinResult.
	/// </summary>
	public virtual void SendFreeSpinRequest()
	{
		SubView.DisableSkip();
		SubView.Retriggering = false;
		updatedRemainingFreeSpins = 0;
		if (IsFreeSpinMode())
		{
			// Started and not awaited, so its 2.2 s wait does not delay the request below.
			StartCoroutine(updateTextBeforeFreeSpin());
		}
		DotNetMobileServer.GetInstance().Slots_FreeSpin(SubView.GameName(), requiredFreeSpinWager, remainingFreeSpinCount, freeSpinsGiven.ToArray(),
			(ISpinResult spinResult) =>
			{
				TriggerCommonDtoEvents.TriggerAllEvents(spinResult.Common);
				SubView.mostRecentResult = spinResult;
				State slotsState = (State)SubView.metaData.GetState("SlotsState");
				if (slotsState != null)
				{
					slotsState.ApplySpinResult(spinResult);
				}
				StartCoroutine(HandleFreeSpinResult(spinResult));
			},
			() => { },
			SubView.GameID);
		UpdateRemainingFreeSpins(--remainingFreeSpinCount);
		Spin();
		DorveRo.Analytics.UniversalAnalyticsManager analytics = DorveRo.Analytics.Singleton<DorveRo.Analytics.UniversalAnalyticsManager>.Instance;
		SlotsTrackingEvent trackingEvent = ConfigManager.GetAnalytics<SlotsAnalyticsConfig>().GetSlotsTrackingEvent(TrackingSlots.Slots_FreeSpin);
		Dictionary<string, string> parameters = new Dictionary<string, string>();
		parameters.Add("st2", SubView.GameID);
		parameters.Add("v", "0");
		analytics.LogEventWithParameters(trackingEvent, parameters, null);
	}

	protected virtual IEnumerator updateTextBeforeFreeSpin()
	{
		EffectsManager.GetInstance<SlotsEffectsManager>().ClearAllEffects();
		yield return new WaitForSeconds(2.2f);
	}

	/// <summary>
	/// Outside free-spin mode it sets up the mode and sends the first request, or ends at once when
	/// freespins is 0. Inside the mode it treats the call as a retrigger and rolls the count up.
	/// </summary>
	public virtual IEnumerator BeginFreeSpins(int freespins)
	{
		SubView.ToggleFreeSpins(true);
		SubView.ClearPayLines();
		EffectsManager.GetInstance<SlotsEffectsManager>().ClearAllEffects();
		SubView.metaSideBarController.ShowSideBar<MetaHUDItem>(false);
		SubView.sidebarController.ShowSideBarItem(false, "LoyaltyAccumulator");
		if (!IsFreeSpinMode())
		{
			if (IsAutoSpinMode())
			{
				StopAutoSpin(true);
			}
			EventManager.OnLockView(true);
			EventManager.OnHideMetaMeters();
			// Swapped for the whole batch; EndFreeSpins sets it back to "SpinButtonPressed".
			spinButton.messageName = "SkipButtonPressed";
			remainingFreeSpinCount = freespins;
			spinButton.SetButtonEnabledWithColor(false, SpinButtonBase.COLOR_FREESPIN);
			UpdateRemainingFreeSpins(freespins);
			SetFreeSpinMode(true);
			popsicle.gameObject.SetActive(true);
			EffectsManager.GetInstance<SlotsEffectsManager>().ClearAllEffects();
			if (remainingFreeSpinCount > 0)
			{
				SendFreeSpinRequest();
			}
			else
			{
				StartCoroutine(EndFreeSpins());
			}
		}
		else
		{
			RollUpSpinsIE = RollUpSpinsRemaining(freespins);
			yield return StartCoroutine(RollUpSpinsIE);
		}
		yield return null;
	}

	/// <summary>
	/// After a restore freespinMode is still false, so BeginFreeSpins takes its setup branch with
	/// the saved count.
	/// </summary>
	public virtual void RestartFreeSpins()
	{
		SubView.spinButton.SetColor(SpinButtonBase.COLOR_FREESPIN);
		StartCoroutine(BeginFreeSpins(remainingFreeSpinCount));
	}

	/// <summary>
	/// SetFreeSpinMode(false) is the last step, so IsFreeSpinMode stays true while the teardown
	/// coroutines run.
	/// </summary>
	public virtual IEnumerator EndFreeSpins()
	{
		spinButton.messageName = "SpinButtonPressed";
		SubView.DisableSkip();
		SubView.ClearPayLines();
		EffectsManager.GetInstance<SlotsEffectsManager>().ClearAllEffects();
		EffectsManager.GetInstance<SlotsEffectsManager>().TriggerFreeSpinEffects(spinButton.gameObject, SubView.GameName(), false);
		SubView.freeSpinBGCreated = false;
		SubView.wasInFreeSpinMode = true;
		SubView.freeSpinsCount = 0;
		GameManager.GetInstance().GetMetaData().GetState("SlotsState");
		yield return new WaitForSeconds(0.2f);
		EffectsManager.GetInstance<SlotsEffectsManager>().ClearAllEffects();
		popsicle.gameObject.SetActive(true);
		EffectsManager.GetInstance<SlotsEffectsManager>().WinCelebrationEffectsCtrller.ClearEffects();
		freeSpinWinTotal = 0L;
		SubView.StopLoopingMessages();
		yield return null;
		SubView.LoopIdleMessages();
		freeSpinsGiven = new List<int>();
		SubView.ToggleFreeSpins(false);
		yield return StartCoroutine(SubView.KillPaylineCycle());
		SubView.SpinCompleteHandler.ExitCurrentState();
		SubView.metaSideBarController.ShowSideBar<MetaHUDItem>(true);
		SubView.sidebarController.ShowSideBarItem(true, "LoyaltyAccumulator");
		SetFreeSpinMode(false);
	}

	/// <summary>
	/// Draws the normal "FREE SPINS" layout, then switches to the "LAST FREE SPIN" layout at 0 or
	/// below. Example: with 1 left, SendFreeSpinRequest decrements to 0, so the last layout shows
	/// while that final spin runs.
	/// </summary>
	protected virtual void UpdateRemainingFreeSpins(int remaining)
	{
		spinButton.SetTypeText("FREE");
		spinButton.SetSpinText("SPINS");
		spinButton.SetAmount(remaining);
		spinButton.spinText.transform.localPosition = new Vector3(-8f, 20f, -2f);
		spinButton.typeText.transform.localPosition = new Vector3(-8f, 86f, -2f);
		if (remaining <= 0)
		{
			spinButton.SetTypeText("LAST\nFREE");
			spinButton.SetSpinText("SPIN");
			spinButton.typeText.transform.localPosition = new Vector3(-8f, 16f, -2f);
			spinButton.spinText.transform.localPosition = new Vector3(-8f, -60f, -2f);
		}
	}

	/// <summary>
	/// Example: 2 remaining and 5 awarded counts the button from 3 up to 7, one step every 0.13 s
	/// (five steps), then holds for one second. If freespins is 0 the loop never runs.
	/// </summary>
	public virtual IEnumerator RollUpSpinsRemaining(int freespins)
	{
		int spins = remainingFreeSpinCount;
		remainingFreeSpinCount += freespins;
		while (spins < remainingFreeSpinCount)
		{
			spins++;
			SoundManager.GetInstance().PlaySoundEffect("main", SoundList.garvetra_FreeGameCountUp, 0.13f, 0f, false, true, null, null);
			UpdateRemainingFreeSpins(spins);
			yield return new WaitForSeconds(0.13f);
		}
		UpdateRemainingFreeSpins(remainingFreeSpinCount);
		yield return new WaitForSeconds(1f);
	}

	public virtual string GetFreeSpinPayoutValue()
	{
		return string.Empty;
	}

	public virtual string GetFreeSpinMessage()
	{
		return "FREE SPIN Bonus";
	}

	/// <summary>
	/// Logs analytics only for a payout above 0, using the progressive event when the player
	/// qualifies and the reel-win event otherwise. It then records whether a blocking bonus is in
	/// progress, keeps the reels spinning until MIN_SPIN_TIME has passed, stops them, drains popups
	/// and displays the results.
	/// </summary>
	public virtual IEnumerator HandleSpinResult(ISpinResult spinResult)
	{
		if (spinResult.TotalPayout > 0L)
		{
			DorveRo.Analytics.UniversalAnalyticsManager analytics = DorveRo.Analytics.Singleton<DorveRo.Analytics.UniversalAnalyticsManager>.Instance;
			Dictionary<string, string> parameters = new Dictionary<string, string>();
			if (MetaControllers.GetInstance().ProgressiveController.progressiveIsQualified())
			{
				SlotsTrackingEvent trackingEvent = ConfigManager.GetAnalytics<SlotsAnalyticsConfig>().GetSlotsTrackingEvent(TrackingSlots.Slots_ReelWinProgressive);
				parameters.Add("st2", SubView.GameID);
				parameters.Add("v", spinResult.TotalPayout.ToString());
				analytics.LogEventWithParameters(trackingEvent, parameters, null);
			}
			else
			{
				SlotsTrackingEvent trackingEvent = ConfigManager.GetAnalytics<SlotsAnalyticsConfig>().GetSlotsTrackingEvent(TrackingSlots.Slots_ReelWin);
				parameters.Add("st2", SubView.GameID);
				parameters.Add("st3", "Free Spin");
				parameters.Add("v", spinResult.TotalPayout.ToString());
				analytics.LogEventWithParameters(trackingEvent, parameters, null);
			}
		}
		SubView.SpinCompleteHandler.blockingBonusInProgress = SubView.CheckBlockingBonusEvents(spinResult.BonusComponents);
		while (Time.time - spinStartTime < MIN_SPIN_TIME)
		{
			yield return null;
		}
		yield return StartCoroutine(StopSpin(spinResult.ReelsBySymbolIndex, spinResult));
		SubView.OnSpinComplete();
		yield return DrainSuppressionQueue();
		yield return StartCoroutine(DisplaySpinResults(spinResult));
	}

	/// <summary>
	/// The count is checked only after the display finishes. On the last spin EndFreeSpins runs
	/// alongside, and since it kills the payline cycle, the final result's cycle is started again
	/// four seconds later.
	/// </summary>
	public virtual IEnumerator HandleFreeSpinResult(ISpinResult spinResult)
	{
		yield return StartCoroutine(HandleSpinResult(spinResult));
		if (remainingFreeSpinCount > 0)
		{
			SendFreeSpinRequest();
		}
		else
		{
			StartCoroutine(EndFreeSpins());
			yield return new WaitForSeconds(4f);
			StartCoroutine(SpinResultHelper(spinResult));
		}
	}

	/// <summary>
	/// The button and messages are updated only when no blocking bonus is running. A payout is
	/// added to freeSpinWinTotal only in free-spin mode. The armed wrap-up runs the bonus
	/// choreography after the payline win, just before the payline cycle and the spin-complete
	/// event.
	/// </summary>
	protected virtual IEnumerator DisplaySpinResults(ISpinResult spinResult)
	{
		if (!SubView.SpinCompleteHandler.blockingBonusInProgress)
		{
			spinButton.SetButtonEnabled(true);
			if (spinResult.TotalPayout == 0L)
			{
				if (!IsAutoSpinMode() && !IsFreeSpinMode())
				{
					SubView.LoopIdleMessages();
				}
			}
			else
			{
				popsicle.SetMessage("Win: " + Util.formatNumber(spinResult.TotalPayout));
			}
		}
		SetSpinning(false);
		SkipCoreographyWrapUp = () =>
		{
			StartCoroutine(BonusChoreography(spinResult));
		};
		yield return StartCoroutine(SubView.ShowBonusTriggeredAnims(spinResult));
		yield return StartCoroutine(SubView.SpinCompleteHandler.HandleBonusEvents(spinResult));
		if (spinResult.TotalPayout > 0L)
		{
			SubView.EnableSkip();
			if (IsFreeSpinMode())
			{
				freeSpinWinTotal += spinResult.TotalPayout;
			}
			SubView.CalculateOffset(spinResult);
			yield return SubView.coroutainer.StartCoroutine(SubView.ShowAllPaylineWin(spinResult));
		}
		WrapUpSkipChoreography();
		yield return StartCoroutine(SpinResultHelper(spinResult));
		SlotsEventManager.OnSpinComplete(true);
	}

	/// <summary>
	/// Each triggered instant free-spins component records its award and wager and sets the target
	/// count before calling BeginFreeSpins. Example: 2 remaining plus 5 awarded gives
	/// updatedRemainingFreeSpins 7, and freeSpinsGiven gains 5.
	/// </summary>
	public virtual IEnumerator HandleBonusResult(ISpinResult spinResult)
	{
		foreach (ISlotsModelComponent component in spinResult.BonusComponents)
		{
			InstantFreeSpinsSpinResult fsComponent = component as InstantFreeSpinsSpinResult;
			if (fsComponent != null && ((SlotsBonusComponent)component).HasTriggered())
			{
				freeSpinsGiven.Add(fsComponent.FreeSpinsTriggerInstant.NumFreeSpins);
				requiredFreeSpinWager = fsComponent.FreeSpinsTriggerInstant.RequiredWager;
				updatedRemainingFreeSpins = remainingFreeSpinCount + fsComponent.FreeSpinsTriggerInstant.NumFreeSpins;
				yield return StartCoroutine(BeginFreeSpins(fsComponent.FreeSpinsTriggerInstant.NumFreeSpins));
			}
		}
		yield return null;
	}

	public void Enter()
	{
	}

	/// <summary>
	/// Restores the default text positions that UpdateRemainingFreeSpins may have moved, and
	/// switches back to the MPF reel strips.
	/// </summary>
	public virtual void Exit()
	{
		spinButton.spinText.transform.localPosition = new Vector3(-8f, 20f, -2f);
		spinButton.typeText.transform.localPosition = new Vector3(-8f, 86f, -2f);
		SubView.AssignReelStrips(ReelStripType.MPF_REELS);
	}

	/// <summary>
	/// Auto-spin is inert here: these members return false or do nothing, so the StopAutoSpin
	/// branch in BeginFreeSpins is never taken.
	/// </summary>
	public bool TryStartAutoSpin(int autospins)
	{
		return false;
	}

	public bool IsAutoSpinMode()
	{
		return false;
	}

	public void StopAutoSpin(bool preserve = false)
	{
	}

	/// <summary>
	/// Only fires the spin-complete event.
	/// </summary>
	public void RestartAutoSpins()
	{
		SlotsEventManager.OnSpinComplete(true);
	}

	public void EndAutoSpins()
	{
	}

	public bool WillExitAutoSpinMode()
	{
		return false;
	}

	public void OnViewWillDisappear()
	{
	}
}
