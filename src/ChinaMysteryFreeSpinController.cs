/*
 * Runs the free-spin bonus round as an ISpinController. It counts down a batch of spins, requests
 * each one from the server, spins the reels until every reel reports stopped, shows wins and bonus
 * events, and ends the round when no spins remain. A round loops through SendFreeSpinRequest, the
 * server callback, HandleFreeSpinResult, HandleSpinResult and DisplaySpinResults, then back to
 * SendFreeSpinRequest or on to EndFreeSpins. HandleBonusResult adds retriggered spins through
 * BeginFreeSpins. Initialize sets SubView and Activate caches the reels, popsicle and button that
 * later steps use, so both must run before any spin.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DorveRo.Analytics;
using DorveRo.MyVegas.Mobile.Network.Models.Games.SlotsModels;
using DorveRo.MyVegas.Mobile.Network.Models.Games.Slots.Components.InstantFreeSpinsModel;

public class ChinaMysteryFreeSpinController : MonoBehaviour, ISpinController 
{
	/// <summary>
	/// HandleSpinResult keeps the reels spinning at least this long, counted from spinStartTime,
	/// before it stops them.
	/// </summary>
	protected const float MIN_SPIN_TIME = 1.0f;
	protected const float MIN_FREESPIN_TIME = 0.5f;
	protected const float MIN_AUTOSPIN_TIME = 0.5f;
	protected const float PAYLINE_CYCLE_DISPLAY_TIME = 1f;
	protected const float PAYLINE_SHOW_ALL_DISPLAY_TIME = 1f;
	protected const float PAYLINE_FREESPIN_SHOW_ALL_DISPLAY_TIME = .5f;
	protected const float MPF_SCALE_INTERVAL = 4.5f;
	protected const float SUBVIEW_HUD_ITEM_DELAY_INTERVAL = 2f;
	protected const float REEL_SPACING = 328f;
	protected const float REELS_X_OFFSET = -657f;
	protected const float REELS_Y_OFFSET = 626f;
	protected const string PAYLINE_KEY = "payline";
	protected const string REEL_INDICIES_KEY = "reelIndicies";
	protected const string WIN_AMOUNT_KEY = "winAmount";
	protected const float SPIN_BUTTON_HIDING_X = 160;
	protected const float SPIN_BUTTON_HIDING_Y = -150f;
	protected const float SPIN_BUTTON_HIDING_Z = -150f;
	protected const float SPIN_BUTTON_VISIBLE_X = -138;
	protected const float SPIN_BUTTON_VISIBLE_Y = 85f;
	protected const float SPIN_BUTTON_VISIBLE_Z = -150f;
	protected const int WRONG_GAME_SPIN_THRESHOLD = 5;
	protected ChinaMysterySlotsSubView SubView;
	protected Popsicle popsicle;
	protected SpinButton spinButton;
	protected SlotReel[] slotReels;
	/// <summary>
	/// Kept so SkipCoreography can stop a running count-up animation.
	/// </summary>
	private IEnumerator RollUpSpinsIE;
	protected float spinStartTime;
	protected bool isSpinning;
	protected bool recoveringFreeSpinMode;
	protected bool freespinMode;
	protected bool willEnterBonusGame;
	/// <summary>
	/// Spins not yet requested. SendFreeSpinRequest lowers it as soon as a request is sent, so it
	/// is 0 while the last spin plays.
	/// </summary>
	protected int remainingFreeSpinCount;
	/// <summary>
	/// Target count after a retrigger, set in HandleBonusResult. SkipCoreography jumps straight to
	/// it, and each request resets it to 0.
	/// </summary>
	protected int updatedRemainingFreeSpins;
	protected int remainingAutoSpinCount;
	protected long requiredFreeSpinWager;
	/// <summary>
	/// Sum of payouts won in free-spin mode. It starts from recovered state and is reset in
	/// EndFreeSpins.
	/// </summary>
	protected long freeSpinWinTotal;
	protected Material paylineMaterial;
	protected int resultIndex;
	protected bool suppressionQueueDrained;
	protected int NUMBER_OF_PAYLINES = 30;
	/// <summary>
	/// Size of each batch awarded this round. The whole list is sent as an array with every
	/// free-spin request.
	/// </summary>
	protected List<int> freeSpinsGiven = new List<int>();
	protected float reelSpacing = REEL_SPACING;
	protected float reelsXOffset = REELS_X_OFFSET;
	protected float reelsYOffset = REELS_Y_OFFSET;
	protected int wrongGameSpinCounter = 0;
	/// <summary>
	/// Static, so one value is shared by every instance of this class.
	/// </summary>
	protected static int static_RESUME_AUTOSPIN_COUNT = 0;

	public float VariableReelStopTime { get; set; }
	public int freeSpinSymbolsAccumulated { get; private set; }

	/// <summary>
	/// Waits one frame and switches the reels to the free-spin strips. After a further 1 s it
	/// restarts the round through BeginFreeSpins, using the current remainingFreeSpinCount.
	/// </summary>
	public IEnumerator PlayOpeningAnimation()
	{
		yield return null;
		SubView.AssignReelStrips(ReelStripType.FREESPIN_REELS);
		StartCoroutine(WaitBeforeRestartingFreeSpins());		
	}

	/// <summary>
	/// The cast throws InvalidCastException for any other subview type. Recovery happens only when
	/// the first FreeSpinState entry still has spins left; for example, 7 remaining restores the
	/// count, wager, awarded batches and running win total.
	/// </summary>
	public virtual void Initialize(SlotsSubView subview, State slotsState)
	{
		SubView = (ChinaMysterySlotsSubView)subview;
		// The handler sets suppressionQueueDrained, which DrainSuppressionQueueHelper polls each
		// frame.
		EventManager.SuppressionQueueDrained += OnSuppressionQueueDrained;

		if (slotsState.FreeSpinState != null && slotsState.FreeSpinState.Length > 0 && slotsState.FreeSpinState[0].NumRemainingFreeSpins > 0)
		{//recover free spins
			remainingFreeSpinCount = slotsState.FreeSpinState[0].NumRemainingFreeSpins;
			requiredFreeSpinWager = slotsState.FreeSpinState[0].RequiredWager;
			freeSpinsGiven.AddRange(slotsState.FreeSpinState[0].OriginalTotalFreeSpins);
			freeSpinWinTotal = slotsState.FreeSpinState[0].AmountWonInBatchSoFar;
			recoveringFreeSpinMode = true;
		}
	}

	protected void OnSuppressionQueueDrained()
	{
		suppressionQueueDrained = true;
	}

	public virtual void Activate()
	{
		slotReels = SubView.SlotReels;
		popsicle = SubView.GetPopsicle();
		spinButton = SubView.spinButton;
	}
		
	public virtual IEnumerator SpinResultHelper(ISpinResult spinResult)
	{
		yield return StartCoroutine(SubView.StartPaylineCycle(spinResult));
	}
		
	/// <summary>
	/// The start time is recorded only when spinning is enabled, so the minimum spin time is
	/// measured from the latest Spin call.
	/// </summary>
	public void SetSpinning(bool spinEnabled)
	{
		isSpinning = spinEnabled;
		if (spinEnabled)
		{
			spinStartTime = Time.time;
		}
	}
		
	public bool IsSpinning()
	{
		return isSpinning;
	}
		
	/// <summary>
	/// Restores the paid-spin labels and shows the current spin cost in place of the free-spin
	/// count.
	/// </summary>
	public void SetNormalSpinButton()
	{
		SubView.spinButton.SetTypeText(string.Empty);
		SubView.spinButton.SetSpinText("SPIN");
		SubView.spinButton.SetAmount(SubView.GetSpinCost());		
	}
		
	public void SpinButtonPressed()
	{
	}
		
	/// <summary>
	/// Only redraws the button's free-spin labels from remainingFreeSpinCount.
	/// </summary>
	public void DisableSpinButton()
	{
		UpdateRemainingFreeSpins(remainingFreeSpinCount);
	}

	public virtual IEnumerator SkipCoreography()
	{
		// Stops every coroutine on this component, including result handling, before moving the
		// round on by hand.
		StopAllCoroutines();
		yield return null;

		if (SubView.Retriggering)
		{
			if(RollUpSpinsIE != null)
			{
				StopCoroutine(RollUpSpinsIE);
			}

			// Example: with 5 spins left and a retrigger of 10, updatedRemainingFreeSpins is 15.
			// Skipping shows 15 even if the count-up had only reached 9.
			remainingFreeSpinCount = updatedRemainingFreeSpins;
			UpdateRemainingFreeSpins(remainingFreeSpinCount);
	
			// SendFreeSpinRequest hides the balance button below 20. At exactly 20, neither branch
			// changes it.
			if (remainingFreeSpinCount > 20)
			{
				SubView.ToggleBalanceButton(true);
			}
		}

		if ( remainingFreeSpinCount > 0 )
		{
			SendFreeSpinRequest();
		}
		else
		{
			StartCoroutine(EndFreeSpins());
		}
	}

	/// <summary>
	/// Locks the view and suppresses popups for the whole spin. DrainSuppressionQueueHelper lifts
	/// the popup suppression after the reels stop.
	/// </summary>
	public void Spin()
	{
		SetSpinning(true);
		SubView.OnSpinStart();
		EventManager.OnLockView(true);
		EventManager.OnSuppressPopup(true);
		SlotsEventManager.OnSpinStart();
		EventManager.OnWagerStart();
		SubView.StopLoopingMessages();
		popsicle.SetMessage(GetFreeSpinMessage());

		// Clears earlier coroutines on this component so a previous payline cycle or result flow
		// does not run alongside the new spin.
		StopAllCoroutines();
		StartCoroutine(SpinHelper());
			
		EffectsManager.GetInstance<SlotsEffectsManager>().ClearAllEffects();
	}
		
	/// <summary>
	/// Waits for the payline cycle to be killed before the reels start, then starts each reel.
	/// </summary>
	private IEnumerator SpinHelper()
	{
		resultIndex++;

		yield return StartCoroutine(SubView.KillPaylineCycle());

		foreach (SlotReel sr in slotReels)
		{
			sr.Spin();
		}
	}

	protected Coroutine DrainSuppressionQueue()
	{
		return StartCoroutine(DrainSuppressionQueueHelper());
	}

	/// <summary>
	/// Lets suppressed popups through and waits until the queue reports drained.
	/// </summary>
	protected IEnumerator DrainSuppressionQueueHelper()
	{
		// Set from the pending check first, so an empty queue ends the wait at once instead of
		// waiting for an event that may not come.
		suppressionQueueDrained = !GlobalEventManager.GetInstance().SupressedEventsPending();
		EventManager.OnSuppressPopup(false);
		while (!suppressionQueueDrained)
		{
			yield return null;
		}		
	}

	public IEnumerator StopSpin(int[][] reelsBySymbolIndex, ISpinResult spinResult)
	{
		VariableReelStopTime = .3f;
		yield return StartCoroutine(SubView.StopSpin(reelsBySymbolIndex, spinResult));
		yield return StartCoroutine(WaitForReelSpinCompletion());
	}

	/// <summary>
	/// Polls once per frame and finishes on the first frame where no reel has isSpinning set. It
	/// always waits at least one frame, even with no reels.
	/// </summary>
	private IEnumerator WaitForReelSpinCompletion()
	{
		bool allReelsStopped = false;
		while (!allReelsStopped)
		{
			yield return null;
			allReelsStopped = true;

			int index = 0;
			while (index < slotReels.Length)
			{
				SlotReel sr = slotReels[index];

				if (sr.isSpinning)
				{
					allReelsStopped = false;
				}

				index++;
			}
		}
	}
	public bool IsFreeSpinMode()
	{
		return freespinMode;
	}

	public void SetFreeSpinMode(bool isFreeSpinMode)
	{
		freespinMode = isFreeSpinMode;
	}

	private IEnumerator WaitBeforeRestartingFreeSpins()
	{
		yield return new WaitForSeconds(1.0f);
		RestartFreeSpins();
	}

	/// <summary>
	/// If GoToTheBalance is set, the flag is consumed and the bonus game starts instead of a spin,
	/// with the count unchanged. Otherwise the request is sent, the count drops, and the reels
	/// start spinning while the server answers. The callback applies the result and runs
	/// HandleFreeSpinResult.
	/// </summary>
	public void SendFreeSpinRequest()
	{

		SubView.DisableSkip();
		SubView.Retriggering = false;
		updatedRemainingFreeSpins = 0;

		if(SubView.GoToTheBalance)
		{
			SubView.GoToTheBalance = false;
			SubView.PlayBonusGame(null);
			return;
		}
				
		if ( IsFreeSpinMode() )
		{
			StartCoroutine(updateTextBeforeFreeSpin());
		}

		// The request carries the count before the decrement below. For example, with 3 left the
		// server gets 3 and the button then shows 2.
		DotNetMobileServer.GetInstance().Slots_FreeSpin(SubView.GameName(), requiredFreeSpinWager, remainingFreeSpinCount, freeSpinsGiven.ToArray(), delegate (ISpinResult spinResult)
		{
			TriggerCommonDtoEvents.TriggerAllEvents(spinResult.Common);
			
			SubView.mostRecentResult = spinResult;

			State slotsState = (State)SubView.metaData.GetState("SlotsState");
			// The result is applied to the saved slots state only when that state exists.
			if (slotsState != null)
			{
				slotsState.ApplySpinResult(spinResult);
			}

			StartCoroutine(HandleFreeSpinResult(spinResult));
		},
		delegate()
		{
			//failure
		},
		SubView.GameID);
						
		remainingFreeSpinCount--;

		UpdateRemainingFreeSpins(remainingFreeSpinCount);

		// Below 20 remaining the balance button is hidden; SkipCoreography and BeginFreeSpins show
		// it again above 20.
		if (remainingFreeSpinCount < 20)
		{
			SubView.ToggleBalanceButton(false);
		}

		Spin();

		{//Analytics
			UniversalAnalyticsManager analytics = UniversalAnalyticsManager.Instance;
			SlotsTrackingEvent trackingEvent = ConfigManager.GetAnalytics<SlotsAnalyticsConfig>().GetSlotsTrackingEvent(TrackingSlots.Slots_FreeSpin);
			Dictionary<string, string> customEventParameters = new Dictionary<string, string>();
			customEventParameters.Add("st2", SubView.GameID);
			// The free-spin analytics event always reports a value of "0".
			customEventParameters.Add("v", "0");
			analytics.LogEventWithParameters(trackingEvent, customEventParameters);
		}
	}

	private IEnumerator updateTextBeforeFreeSpin ()
	{
		EffectsManager.GetInstance<SlotsEffectsManager>().ClearAllEffects();
		yield return new WaitForSeconds((2200f / 1000));
	}

	/// <summary>
	/// Has two paths. On first entry it stops auto spin and locks the view. It sets the count to
	/// freespins rather than adding to it, turns on free-spin mode, then waits 1 s before the first
	/// request. If already in free-spin mode, this is a retrigger: it counts the display up by
	/// freespins instead.
	/// </summary>
	public IEnumerator BeginFreeSpins(int freespins)
	{
		MetaControllers.GetInstance().ProgressiveController.hideProgressiveContainer();

		SubView.ClearPayLines();

		EffectsManager.GetInstance<SlotsEffectsManager>().ClearAllEffects();
		SubView.metaSideBarController.ShowSideBar<MetaHUDItem>(false);
		SubView.sidebarController.ShowSideBarItem(false, "LoyaltyAccumulator");

		if ( !IsFreeSpinMode() )
		{
			if ( IsAutoSpinMode() )
			{
				StopAutoSpin(true);
			}

			EventManager.OnLockView(true);
			EventManager.OnHideMetaMeters();
			// While the round lasts, button presses go to the skip handler. EndFreeSpins sets this
			// back to "SpinButtonPressed".
			spinButton.messageName = "SkipButtonPressed";
			remainingFreeSpinCount = freespins;
			spinButton.SetButtonEnabledWithColor(false, SpinButtonBase.COLOR_FREESPIN);			
			UpdateRemainingFreeSpins(freespins);
			SetFreeSpinMode(true);
			popsicle.gameObject.SetActive(true);

			EffectsManager.GetInstance<SlotsEffectsManager>().ClearAllEffects();
			EffectsManager.GetInstance<SlotsEffectsManager>().TriggerFreeSpinEffects(spinButton.gameObject, SubView.GameID, true);
			yield return new WaitForSeconds(1f);
			// A batch of 0 ends the round at once instead of sending a request.
			if ( remainingFreeSpinCount > 0 )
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
			// Stored before starting so SkipCoreography can stop this particular animation.
			RollUpSpinsIE = RollUpSpinsRemaining(freespins);
			yield return StartCoroutine(RollUpSpinsIE);

			if ( remainingFreeSpinCount > 20 )
			{
			SubView.ToggleBalanceButton(true);
			}
		}

		yield return null;
	}

	private void RestartFreeSpins()
	{
		SubView.spinButton.SetColor(SpinButton.COLOR_FREESPIN);
		StartCoroutine(BeginFreeSpins(remainingFreeSpinCount));
	}

	/// <summary>
	/// Undoes the free-spin setup. It restores the progressive display, button routing and
	/// sidebars, resets the subview's free-spin flags, zeroes the win total and empties
	/// freeSpinsGiven so the next round starts with no batches. Finally it tells the spin-complete
	/// handler to leave its current state.
	/// </summary>
	public IEnumerator EndFreeSpins()
	{
		MetaControllers.GetInstance().ProgressiveController.showProgressiveContainer();

		spinButton.messageName = "SpinButtonPressed";
		SubView.DisableSkip();
		SubView.ClearPayLines();
		EffectsManager.GetInstance<SlotsEffectsManager>().ClearAllEffects();

		SubView.freeSpinBGCreated = false;
		SubView.wasInFreeSpinMode = true;
		SubView.freeSpinsCount = 0;

		IGameModelsMetaData metaData = GameManager.GetInstance().GetMetaData();
		metaData.GetState("SlotsState");

		yield return new WaitForSeconds(.2f);
		
		EffectsManager.GetInstance<SlotsEffectsManager>().ClearAllEffects();

		popsicle.gameObject.SetActive(true);
		// Leaving free-spin mode here means a later BeginFreeSpins takes the first-entry path
		// again.
		SetFreeSpinMode(false);

		EffectsManager.GetInstance<SlotsEffectsManager>().WinCelebrationEffectsCtrller.ClearEffects();

		freeSpinWinTotal = 0;
		SubView.StopLoopingMessages();

		yield return null;
			
		SubView.LoopIdleMessages();			
		freeSpinsGiven = new List<int>(); //Resetting Given Free Spins
		SubView.ToggleBalanceButton(false);
		SubView.ToggleFreeSpins(false);
		SubView.metaSideBarController.ShowSideBar<MetaHUDItem>(true);
		SubView.sidebarController.ShowSideBarItem(true, "LoyaltyAccumulator");
		SubView.SpinCompleteHandler.ExitCurrentState();
	}

	/// <summary>
	/// Shows "FREE SPINS" with the count. At 0 or below it shows "LAST FREE SPIN" with moved
	/// labels. Because the count drops before the spin plays, the last spin is the one sent with 1
	/// remaining.
	/// </summary>
	protected void UpdateRemainingFreeSpins(int remaining)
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
	/// Adds the batch to remainingFreeSpinCount at once, then animates the shown value upward over
	/// 0.12 s per spin. The count-up sound plays whenever the shown integer changes.
	/// </summary>
	private IEnumerator RollUpSpinsRemaining(int freespins)
	{
		float timeElapsed = 0f;
		// Example: 5 left plus 10 awarded gives 1.2 s; halfway through, at 0.6 s, Lerp gives 10. A
		// batch of 0 gives zero duration, which skips the loop.
		float duration = 0.12f * freespins;
		int startingSpins = remainingFreeSpinCount;
		int spins = startingSpins;
		// Updated before the animation, so code that reads the count while the animation runs
		// already sees the final total.
		remainingFreeSpinCount += freespins;
		int prevSpins = spins;

		while(timeElapsed < duration)
		{
			spins = (int)Mathf.Lerp(startingSpins, remainingFreeSpinCount, timeElapsed/duration);
			if(spins != prevSpins)
			{
				prevSpins = spins;
				SoundManager.GetInstance().PlaySoundEffect("chinamystery", SoundList.chinamystery_FreeGameCountUp, 0.25f, 0.0f, false, true);
			}
			UpdateRemainingFreeSpins(spins);
			timeElapsed += Time.deltaTime;
			yield return null;
		}
		// The loop ends with the fraction below 1, so the exact final value is drawn here.
		SoundManager.GetInstance().PlaySoundEffect("chinamystery", SoundList.chinamystery_FreeGameCountUp, 0.25f, 0.0f, false, true);
		UpdateRemainingFreeSpins(remainingFreeSpinCount);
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
	/// Logs win analytics, using a different event when the progressive is qualified. It records
	/// whether a blocking bonus is pending, enforces the minimum spin time, stops the reels, drains
	/// the popup queue, then displays results.
	/// </summary>
	public IEnumerator HandleSpinResult(ISpinResult spinResult)
	{
		if ( spinResult.TotalPayout > 0 )
		{
			if(MetaControllers.GetInstance().ProgressiveController.progressiveIsQualified())
			{
				UniversalAnalyticsManager analytics = UniversalAnalyticsManager.Instance;

				SlotsTrackingEvent trackingEvent = ConfigManager.GetAnalytics<SlotsAnalyticsConfig>().GetSlotsTrackingEvent(TrackingSlots.Slots_ReelWinProgressive);

				Dictionary<string, string> customEventParameters = new Dictionary<string, string>();
				customEventParameters.Add("st2", SubView.GameID);
				customEventParameters.Add("v", spinResult.TotalPayout.ToString());
				analytics.LogEventWithParameters(trackingEvent, customEventParameters);
			}else{
				UniversalAnalyticsManager analytics = UniversalAnalyticsManager.Instance;

				SlotsTrackingEvent trackingEvent = ConfigManager.GetAnalytics<SlotsAnalyticsConfig>().GetSlotsTrackingEvent(TrackingSlots.Slots_ReelWin);

				Dictionary<string, string> customEventParameters = new Dictionary<string, string>();
				customEventParameters.Add("st2", SubView.GameID);
				customEventParameters.Add("st3", "Free Spin");
				customEventParameters.Add("v", spinResult.TotalPayout.ToString());
				analytics.LogEventWithParameters(trackingEvent, customEventParameters);
			}
		}
			
		SubView.SpinCompleteHandler.blockingBonusInProgress = SubView.CheckBlockingBonusEvents(spinResult.BonusComponents);
		// Example: if the result arrives 0.4 s after Spin, this loop waits about 0.6 s more.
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
	/// After the full result flow, either requests the next spin or ends the round. On the last
	/// spin, EndFreeSpins runs alongside a 4 s wait, after which the final result's payline cycle
	/// restarts.
	/// </summary>
	public virtual IEnumerator HandleFreeSpinResult(ISpinResult spinResult)
	{	
		yield return StartCoroutine(HandleSpinResult(spinResult));

		if ( remainingFreeSpinCount > 0 )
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
	/// Without a blocking bonus, re-enables the button and shows the win or idle messages. It then
	/// runs bonus events. For a payout it enables skip, adds the payout to the free-spin total and
	/// shows all paylines, and in every case it then starts the payline cycle and fires spin
	/// complete.
	/// </summary>
	protected virtual IEnumerator DisplaySpinResults(ISpinResult spinResult)
	{
		if ( !SubView.SpinCompleteHandler.blockingBonusInProgress )
		{
			spinButton.SetButtonEnabled(true);

			if (spinResult.TotalPayout == 0)
			{
				// IsAutoSpinMode always returns false here, so idle messages loop only outside
				// free-spin mode.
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
		yield return StartCoroutine(SubView.SpinCompleteHandler.HandleBonusEvents(spinResult));

		if (spinResult.TotalPayout > 0)
		{
			SubView.EnableSkip();

			if (IsFreeSpinMode())
			{
				freeSpinWinTotal += spinResult.TotalPayout;
			}

			SubView.CalculateOffset(spinResult);

			ChinaMysterySlotsSubView chinaView = SubView as ChinaMysterySlotsSubView;
			// Started through the subview's coroutainer, so the coroutine is owned by that object
			// and not by this component.
			yield return chinaView.coroutainer.StartCoroutine(chinaView.ShowAllPaylineWin(spinResult));
		}
		
		yield return StartCoroutine(SpinResultHelper(spinResult));

		SlotsEventManager.OnSpinComplete(true);

	}

	/// <summary>
	/// Handles each triggered instant free-spin component in turn. It records the batch and its
	/// wager, sets the skip target, plays the symbol cycle and plaque, then adds the spins through
	/// BeginFreeSpins. Example: 4 left with 8 awarded sets updatedRemainingFreeSpins to 12.
	/// </summary>
	public virtual IEnumerator HandleBonusResult(ISpinResult spinResult)
	{
		yield return null;

		foreach(ISlotsModelComponent component in spinResult.BonusComponents)
		{
			if(component is InstantFreeSpinsSpinResult && ((SlotsBonusComponent)component).HasTriggered())
			{
				InstantFreeSpinsSpinResult fsComponent = (InstantFreeSpinsSpinResult)component;

				yield return new WaitForSeconds(.6f);

				freeSpinsGiven.Add(fsComponent.FreeSpinsTriggerInstant.NumFreeSpins);
				requiredFreeSpinWager = fsComponent.FreeSpinsTriggerInstant.RequiredWager;
				updatedRemainingFreeSpins = remainingFreeSpinCount + fsComponent.FreeSpinsTriggerInstant.NumFreeSpins;

				SubView.EnableSkip();
				yield return StartCoroutine(SubView.CycleBonusSymbols(spinResult));

				yield return SubView.coroutainer.StartCoroutine(SubView.ShowFSPlaque(fsComponent.FreeSpinsTriggerInstant.NumFreeSpins));
				yield return StartCoroutine(BeginFreeSpins(fsComponent.FreeSpinsTriggerInstant.NumFreeSpins));
			}
		}
	}
	#region Regular Spin functions
	public void Enter()
	{
	}

	/// <summary>
	/// Puts back the label positions that UpdateRemainingFreeSpins may have moved, and switches the
	/// reels to the MPF strips.
	/// </summary>
	public void Exit()
	{
		spinButton.spinText.transform.localPosition = new Vector3(-8f, 20f, -2f);
		spinButton.typeText.transform.localPosition = new Vector3(-8f, 86f, -2f);
		SubView.AssignReelStrips(ReelStripType.MPF_REELS);
	}

	#endregion
	#region AutoSpin functions

	/// <summary>
	/// Auto spin is never available in this controller: this returns false, IsAutoSpinMode is
	/// always false and the stop and end methods do nothing.
	/// </summary>
	public bool TryStartAutoSpin(int autospins)
	{
		return false;
	}

	public bool IsAutoSpinMode()
	{
		return false;
	}

	public void StopAutoSpin(bool preserve = false) { }

	/// <summary>
	/// Only fires the spin-complete event.
	/// </summary>
	public void RestartAutoSpins()
	{
		SlotsEventManager.OnSpinComplete(true);
	}

	public void EndAutoSpins() { }
	public bool WillExitAutoSpinMode()
	{
		return false;
	}
	public void OnViewWillDisappear() { }

	#endregion
}
