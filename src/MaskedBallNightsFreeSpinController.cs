/*
 * Runs the free-spin round of a slot game as a chain of coroutines behind ISpinController.
 * BeginFreeSpins enters free-spin mode and calls SendFreeSpinRequest, which sends the server
 * request, decrements the counter and starts the reels; the server callback runs
 * HandleFreeSpinResult, which stops the reels, shows the result and then either requests the next
 * spin or calls EndFreeSpins. A retrigger found in the bonus components adds spins through
 * HandleBonusResult and BeginFreeSpins, which counts the button up while already in free-spin
 * mode. remainingFreeSpinCount, freeSpinsGiven and requiredFreeSpinWager are shared by every
 * request, and SkipCoreographyWrapUp lets a skip cancel coroutines yet still run the bonus
 * handling. Initialize must run before Activate, because Activate reads from SubView.
 */
using System;
using System.Linq;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DorveRo.MyVegas.Mobile.Network.Models.Games.Slots;
using DorveRo.Analytics;
using DorveRo.MyVegas.Mobile.Network.Models.Games.SlotsModels;
using DorveRo.MyVegas.Mobile.Network.Models.Games.Slots.Components.InstantFreeSpinsModel;

public class MaskedBallNightsFreeSpinController : MonoBehaviour, ISpinController
{
	/// <summary>
	/// HandleSpinResult keeps the reels spinning for at least this many seconds, measured from
	/// spinStartTime.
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
	
	protected const float SPIN_BUTTON_HIDING_X = 160;
	protected const float SPIN_BUTTON_HIDING_Y = -150;
	protected const float SPIN_BUTTON_HIDING_Z = -150;
	protected const float SPIN_BUTTON_VISIBLE_X = -138;
	protected const float SPIN_BUTTON_VISIBLE_Y = 85;
	protected const float SPIN_BUTTON_VISIBLE_Z = -150;

	protected const int WRONG_GAME_SPIN_THRESHOLD = 5;

	#region Variables	
	protected int NUMBER_OF_PAYLINES = 30;

	protected static int static_RESUME_AUTOSPIN_COUNT = 0;

	protected MaskedBallNightsSlotsSubView SubView;
	protected Popsicle popsicle;
	protected SpinButton spinButton;

	protected SlotReel[] slotReels;

	protected float spinStartTime;

	protected bool isSpinning;
	/// <summary>
	/// Set only when Initialize restores an unfinished round from saved state.
	/// </summary>
	protected bool recoveringFreeSpinMode;
	protected bool freespinMode;
	protected bool willEnterBonusGame;

	/// <summary>
	/// Sizes of the free-spin batches awarded so far. The list is seeded from saved state and
	/// extended by each retrigger in HandleBonusResult. It is sent as an array with every free-spin
	/// request and replaced by an empty list in EndFreeSpins.
	/// </summary>
	protected List<int> freeSpinsGiven = new List<int>();
	/// <summary>
	/// Decremented in SendFreeSpinRequest right after the request goes out. While a spin resolves,
	/// the count therefore already excludes that spin, and a value of 0 in HandleFreeSpinResult
	/// means the round is over.
	/// </summary>
	protected int remainingFreeSpinCount;
	/// <summary>
	/// Target count after a retrigger, computed in HandleBonusResult and zeroed by every
	/// SendFreeSpinRequest. SkipCoreography jumps the counter to this value when the count-up
	/// animation is cut short.
	/// </summary>
	protected int updatedRemainingFreeSpins;
	protected int remainingAutoSpinCount;
	protected long requiredFreeSpinWager;
	/// <summary>
	/// Payout won in the current round. It is seeded from saved state, increased in
	/// DisplaySpinResults only while in free-spin mode, and reset to 0 in EndFreeSpins.
	/// </summary>
	protected long freeSpinWinTotal;

	protected Material paylineMaterial;

	public float VariableReelStopTime { get; set; }

	protected float reelSpacing = REEL_SPACING;
	protected float reelsXOffset = REELS_X_OFFSET;
	protected float reelsYOffset = REELS_Y_OFFSET;

	/// <summary>
	/// Incremented once per spin in SpinHelper.
	/// </summary>
	protected int resultIndex = 0;
	/// <summary>
	/// Set by the SuppressionQueueDrained event and polled by DrainSuppressionQueueHelper.
	/// </summary>
	protected bool suppressionQueueDrained = false;

	protected int wrongGameSpinCounter = 0;

	public int freeSpinSymbolsAccumulated { get; private set; }

	/// <summary>
	/// Kept so that SkipCoreography can stop a running count-up.
	/// </summary>
	private IEnumerator RollUpSpinsIE;

	#endregion

	#region ISpinController implementation

	/// <summary>
	/// Waits one frame and swaps in the free-spin reel strips. After one more second it restarts
	/// the round with the current remainingFreeSpinCount.
	/// </summary>
	public IEnumerator PlayOpeningAnimation()
	{
		yield return null;
		SubView.AssignReelStrips(ReelStripType.FREESPIN_REELS);
		StartCoroutine(WaitBeforeRestartingFreeSpins());
	}
	
	/// <summary>
	/// The cast throws if the subview is not the MaskedBallNights subview. Saved state is restored
	/// only from the first FreeSpinState entry, and only when that entry still has spins left.
	/// Otherwise the counters keep their defaults.
	/// </summary>
	public virtual void Initialize(SlotsSubView subview, DorveRo.MyVegas.Mobile.Network.Models.Games.SlotsModels.State slotsState)
	{
		SubView = (MaskedBallNightsSlotsSubView) subview;

		EventManager.SuppressionQueueDrained += OnSuppressionQueueDrained;

		if(slotsState.FreeSpinState != null && slotsState.FreeSpinState.Length > 0 && slotsState.FreeSpinState[0].NumRemainingFreeSpins > 0)
		{
			remainingFreeSpinCount = slotsState.FreeSpinState[0].NumRemainingFreeSpins;
			requiredFreeSpinWager = slotsState.FreeSpinState[0].RequiredWager;
			freeSpinsGiven.AddRange(slotsState.FreeSpinState[0].OriginalTotalFreeSpins);
			freeSpinWinTotal = slotsState.FreeSpinState[0].AmountWonInBatchSoFar;
			recoveringFreeSpinMode = true;
		}
	}

	private void OnSuppressionQueueDrained()
	{
		suppressionQueueDrained = true;
	}
	
	/// <summary>
	/// Caches the reels, popsicle and spin button from SubView, so SubView must already be set by
	/// Initialize.
	/// </summary>
	public void Activate()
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
	/// The start time recorded here is the reference for the minimum spin time in HandleSpinResult.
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
	/// The button is not disabled here. It is redrawn with the remaining free-spin count.
	/// </summary>
	public void DisableSpinButton()
	{
		UpdateRemainingFreeSpins(remainingFreeSpinCount);
	}

	
	/// <summary>
	/// Armed by DisplaySpinResults with a delegate that starts BonusChoreography.
	/// WrapUpSkipChoreography runs it at most once, either at the normal end of the display or from
	/// a skip.
	/// </summary>
	Action SkipCoreographyWrapUp;
	Coroutine bonusChoreographyRoutine;
	
	void WrapUpSkipChoreography()
	{
		if (SkipCoreographyWrapUp != null)
		{
			SkipCoreographyWrapUp();
			SkipCoreographyWrapUp = null;
		}
	}

	/// <summary>
	/// Stops every coroutine on this component, including the result display in progress, then runs
	/// the armed wrap-up so that bonus events and retrigger handling still happen. The routine is
	/// cleared before the wrap-up, so the check after the one-frame yield only waits on a
	/// choreography the wrap-up itself started. Afterwards the loop resumes: another request if
	/// spins remain, otherwise the round ends.
	/// </summary>
	public IEnumerator SkipCoreography()
	{
		StopAllCoroutines();
		bonusChoreographyRoutine = null;
		
		WrapUpSkipChoreography();
		
		yield return null;
		if (bonusChoreographyRoutine != null)
		{
			yield return bonusChoreographyRoutine;
		}
		
		// SendFreeSpinRequest clears Retriggering, so a true value here comes from the spin just
		// shown.
		if (SubView.Retriggering)
		{
			if (RollUpSpinsIE != null)
			{
				StopCoroutine(RollUpSpinsIE);
			}

			// The wrap-up waited for above has run the retrigger's count-up. The target total was
			// stored in updatedRemainingFreeSpins when the retrigger was handled, so the counter and
			// button are set to it.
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
	
	/// <summary>
	/// The second step calls the subview's current spin controller. When that is this object,
	/// HandleBonusResult adds any retriggered spins.
	/// </summary>
	IEnumerator BonusChoreography(ISpinResult spinResult)
	{
		yield return StartCoroutine(SubView.SpinCompleteHandler.HandleBonusEvents (spinResult));
		yield return StartCoroutine(SubView.CurrentSpinController.HandleBonusResult(spinResult));
	}

	/// <summary>
	/// StopAllCoroutines cancels whatever coroutine is still running on this controller, including
	/// the one that called this method, before the new SpinHelper starts. Effects are cleared after
	/// that coroutine is started.
	/// </summary>
	public void Spin()
	{
		SetSpinning(true);
		SubView.OnSpinStart();
		
		EventManager.OnLockView(true);
		EventManager.OnSuppressPopup(true);
		SlotsEventManager.OnSpinStart();
		EventManager.OnWagerStart ();
		
		SubView.StopLoopingMessages ();
		popsicle.SetMessage(GetFreeSpinMessage());
		
		StopAllCoroutines();
		
		StartCoroutine(SpinHelper ());
		
		EffectsManager.GetInstance<SlotsEffectsManager>().ClearAllEffects();
	}
	
	/// <summary>
	/// Waits for KillPaylineCycle to finish before each reel is told to spin.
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
	/// The flag is first set from whether suppressed events are pending. With nothing pending, the
	/// loop exits at once instead of waiting for the drained event. Popups are unsuppressed before
	/// the wait.
	/// </summary>
	protected IEnumerator DrainSuppressionQueueHelper()
	{
		suppressionQueueDrained = !GlobalEventManager.GetInstance().SupressedEventsPending();
		
		EventManager.OnSuppressPopup(false);

		while (!suppressionQueueDrained)
		{
			yield return null;
		}
	}

	/// <summary>
	/// Sets a fixed reel stop time of 0.3, lets the subview stop the reels on the result symbols,
	/// then polls until every reel has actually stopped.
	/// </summary>
	public IEnumerator StopSpin(int[][] reelsBySymbolIndex, ISpinResult spinResult)
	{
		VariableReelStopTime = 0.3f;
		yield return StartCoroutine(SubView.StopSpin(reelsBySymbolIndex, spinResult));
		
		yield return StartCoroutine(WaitForReelSpinCompletion());
	}
	
	/// <summary>
	/// Yields before each check, so it always takes at least one frame. The loop ends on the first
	/// frame where no reel reports isSpinning, and an empty reel array ends it after one frame.
	/// </summary>
	private IEnumerator WaitForReelSpinCompletion()
	{
		bool allReelsStopped = false;
		while (!allReelsStopped)
		{
			yield return null;
			
			allReelsStopped = true;
			
			for (int i = 0; i < slotReels.Length; ++i)
			{
				SlotReel sr = slotReels[i];
				
				if (sr.isSpinning)
				{
					allReelsStopped = false;
				}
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
	/// The request carries the count before it is decremented. For example, with 3 spins left the
	/// server gets 3 and the button then shows 2. The reels start immediately, while the result
	/// arrives later through the callback. That callback fires the common events, stores the
	/// result, applies it to SlotsState when present and starts HandleFreeSpinResult. The failure
	/// callback does nothing.
	/// </summary>
	public void SendFreeSpinRequest()
	{
		SubView.DisableSkip();
		
		SubView.Retriggering = false;
		updatedRemainingFreeSpins = 0;
		
		if (IsFreeSpinMode())
		{
			StartCoroutine(updateTextBeforeFreeSpin());
		}
		
		DotNetMobileServer.GetInstance().Slots_FreeSpin(SubView.GameName(), requiredFreeSpinWager, remainingFreeSpinCount, freeSpinsGiven.ToArray(), delegate(ISpinResult spinResult)
		{
			TriggerCommonDtoEvents.TriggerAllEvents(spinResult.Common);

			SubView.mostRecentResult = spinResult;
			DorveRo.MyVegas.Mobile.Network.Models.Games.SlotsModels.State slotsState = (DorveRo.MyVegas.Mobile.Network.Models.Games.SlotsModels.State) SubView.metaData.GetState("SlotsState");
			if (slotsState != null) 				slotsState.ApplySpinResult (spinResult);
			
			StartCoroutine(HandleFreeSpinResult(spinResult));
		}, delegate()
		{

		}, SubView.GameID);
		
		remainingFreeSpinCount--;
		UpdateRemainingFreeSpins(remainingFreeSpinCount);
		Spin();
		
		UniversalAnalyticsManager.Instance.LogEventWithParameters
		(
			ConfigManager.GetAnalytics<SlotsAnalyticsConfig>().GetSlotsTrackingEvent(TrackingSlots.Slots_FreeSpin),
			new Dictionary<string, string>
			{
				{"st2", SubView.GameID},
				{"v", "0"}
			}
		);
	}

	private IEnumerator updateTextBeforeFreeSpin()
	{
		EffectsManager.GetInstance<SlotsEffectsManager>().ClearAllEffects();
		yield return new WaitForSeconds(2.2f);
	}
	
	/// <summary>
	/// Entry path (not yet in free-spin mode): locks the view, points the button at
	/// SkipButtonPressed, sets the counter and sends the first request, or ends at once when given
	/// 0 spins. Retrigger path (already in free-spin mode): animates the counter up by the awarded
	/// spins. Both paths hide the progressive container and sidebar items first.
	/// </summary>
	public IEnumerator BeginFreeSpins(int freespins)
	{
		SubView.ToggleFreeSpins(true);
		
		MetaControllers.GetInstance().ProgressiveController.hideProgressiveContainer();
		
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
			
			spinButton.messageName ="SkipButtonPressed";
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
	/// Re-enters the round with the restored remainingFreeSpinCount after the opening animation.
	/// </summary>
	private void RestartFreeSpins()
	{
		SubView.spinButton.SetColor(SpinButtonBase.COLOR_FREESPIN);
		StartCoroutine(BeginFreeSpins(remainingFreeSpinCount));
	}
	
	/// <summary>
	/// Undoes BeginFreeSpins: restores the progressive container, the button message and the
	/// sidebars, and resets the win total, the batch list and the subview's free-spin flags.
	/// Free-spin mode is left only after the payline cycle is killed and the completion handler has
	/// exited its state.
	/// </summary>
	public IEnumerator EndFreeSpins()
	{
		MetaControllers.GetInstance().ProgressiveController.showProgressiveContainer();
		
		spinButton.messageName ="SpinButtonPressed";
		
		SubView.DisableSkip();
		SubView.ClearPayLines();
		EffectsManager.GetInstance<SlotsEffectsManager>().ClearAllEffects();
		EffectsManager.GetInstance<SlotsEffectsManager>().TriggerFreeSpinEffects(spinButton.gameObject, SubView.GameName(), false);
		SubView.freeSpinBGCreated = false;
		SubView.wasInFreeSpinMode = true;
		SubView.freeSpinsCount = 0;
		
		GameManager.GetInstance().GetMetaData().GetState ("SlotsState");
		
		yield return new WaitForSeconds(0.2f);
		EffectsManager.GetInstance<SlotsEffectsManager>().ClearAllEffects();
		
		popsicle.gameObject.SetActive(true);
		
		EffectsManager.GetInstance<SlotsEffectsManager>().WinCelebrationEffectsCtrller.ClearEffects();
		
		freeSpinWinTotal = 0;
		
		SubView.StopLoopingMessages();
		
		yield return null;
		
		SubView.LoopIdleMessages();
		
		freeSpinsGiven = new List<int>();
		
		SubView.ToggleFreeSpins(false);
		yield return StartCoroutine(SubView.KillPaylineCycle());
		
		SubView.SpinCompleteHandler.ExitCurrentState();
		
		SetFreeSpinMode(false);
		
		SubView.metaSideBarController.ShowSideBar<MetaHUDItem>(true);
		SubView.sidebarController.ShowSideBarItem(true, "LoyaltyAccumulator");
	}
	

	/// <summary>
	/// Two button layouts. At 0 or below it shows "LAST FREE SPIN" with the texts moved. For
	/// example, a request sent with 1 spin left decrements the count to 0, so the button reads LAST
	/// FREE SPIN while the final spin plays.
	/// </summary>
	protected void UpdateRemainingFreeSpins(int remaining)
	{
		spinButton.SetTypeText("FREE");
		spinButton.SetSpinText("SPINS");
		spinButton.SetAmount(remaining);

		spinButton.spinText.transform.localPosition = new Vector3(-8, 20, -2);
		spinButton.typeText.transform.localPosition = new Vector3(-8, 86, -2);

		if (remaining <= 0)
		{
			spinButton.SetTypeText("LAST\nFREE");
			spinButton.SetSpinText("SPIN");
			
			spinButton.typeText.transform.localPosition = new Vector3(-8, 16, -2);
			spinButton.spinText.transform.localPosition = new Vector3(-8, -60, -2);
		}
	}
	
	/// <summary>
	/// The counter is raised up front and only the display counts up, one step every 0.13 s. For
	/// example, 4 left plus 3 awarded stores 7 at once, shows 5, 6 and 7, then plays the sound and
	/// shows 7 again before a one-second hold. Stopping it early leaves the counter correct but the
	/// button behind.
	/// </summary>
	private IEnumerator RollUpSpinsRemaining(int freespins)
	{
		int spins = remainingFreeSpinCount;
		remainingFreeSpinCount += freespins;
		
		while (spins < remainingFreeSpinCount)
		{
			spins++;
			
			SoundManager.GetInstance().PlaySoundEffect("main", SoundList.garvetra_FreeGameCountUp, 0.25f);
			UpdateRemainingFreeSpins(spins);
			
			yield return new WaitForSeconds(0.13f);
		}
		
		SoundManager.GetInstance().PlaySoundEffect("main", SoundList.garvetra_FreeGameCountUp, 0.25f);
		UpdateRemainingFreeSpins(remainingFreeSpinCount);
		
		yield return new WaitForSeconds(1.0f);
	}
	
	public virtual string GetFreeSpinPayoutValue()
	{
		return string.Empty;
	}
	
	/// <summary>
	/// Shown on the popsicle at the start of every spin in Spin.
	/// </summary>
	public virtual string GetFreeSpinMessage()
	{
		return "FREE SPIN Bonus";
	}

	#region HandleSpinResult
	
	/// <summary>
	/// The analytics event depends on whether the progressive is qualified. blockingBonusInProgress
	/// is set before the waits so that DisplaySpinResults can read it. The order is: minimum spin
	/// time, reel stop, subview completion, popup drain, result display.
	/// </summary>
	public IEnumerator HandleSpinResult(ISpinResult spinResult)
	{
		if (spinResult.TotalPayout > 0)
		{
			if (MetaControllers.GetInstance().ProgressiveController.progressiveIsQualified())
			{
				UniversalAnalyticsManager.Instance.LogEventWithParameters
				(
					ConfigManager.GetAnalytics<SlotsAnalyticsConfig>().GetSlotsTrackingEvent(TrackingSlots.Slots_ReelWinProgressive),
					new Dictionary<string, string>
					{
						{"st2", SubView.GameID},
						{"v", spinResult.TotalPayout.ToString()}
					}
				);

			}
			else
			{
				UniversalAnalyticsManager.Instance.LogEventWithParameters
				(
					ConfigManager.GetAnalytics<SlotsAnalyticsConfig>().GetSlotsTrackingEvent(TrackingSlots.Slots_ReelWin),
					new Dictionary<string, string>
					{
						{"st2", SubView.GameID},
						{"st3", "Free Spin"},
						{"v", spinResult.TotalPayout.ToString()}
					}
				);
			}
		}
		
		SubView.SpinCompleteHandler.blockingBonusInProgress = SubView.CheckBlockingBonusEvents(spinResult.BonusComponents);

		while (Time.time - spinStartTime < MIN_SPIN_TIME)
		{
			yield return null;
		}

		yield return StartCoroutine (StopSpin (spinResult.ReelsBySymbolIndex, spinResult));

		SubView.OnSpinComplete();

		yield return DrainSuppressionQueue();

		yield return StartCoroutine(DisplaySpinResults(spinResult));
	}

	/// <summary>
	/// After the last spin, EndFreeSpins is started without waiting for it. Four seconds later the
	/// payline cycle of the final result is replayed.
	/// </summary>
	public virtual IEnumerator HandleFreeSpinResult (ISpinResult spinResult)
	{
		yield return StartCoroutine(HandleSpinResult(spinResult));
		if (remainingFreeSpinCount > 0)
		{
			SendFreeSpinRequest();
		}
		else
		{
			StartCoroutine(EndFreeSpins());
			yield return new WaitForSeconds(4.0f);
			StartCoroutine(SpinResultHelper(spinResult));
		}
	}
	
	/// <summary>
	/// When no blocking bonus is pending, it re-enables the button and shows either the win or the
	/// idle messages. Idle messages need neither auto-spin nor free-spin mode, and auto-spin is
	/// always off here. The wrap-up is armed before the celebration, so a skip during it still runs
	/// the bonus handling.
	/// </summary>
	protected virtual IEnumerator DisplaySpinResults(ISpinResult spinResult)
	{
		if (!SubView.SpinCompleteHandler.blockingBonusInProgress)
		{
			spinButton.SetButtonEnabled(true);
			
			if (spinResult.TotalPayout == 0)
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
		
		SkipCoreographyWrapUp = delegate
		{
			bonusChoreographyRoutine = StartCoroutine(BonusChoreography(spinResult));
		};
		
		yield return StartCoroutine(BonusSymbolsCelebration(spinResult));
		yield return StartCoroutine(SubView.SpinCompleteHandler.HandleBonusEvents (spinResult));

		if (spinResult.TotalPayout > 0)
		{
			SubView.EnableSkip();

			if (IsFreeSpinMode())
			{
				freeSpinWinTotal += spinResult.TotalPayout;
			}

			SubView.CalculateOffset(spinResult);

			MaskedBallNightsSlotsSubView SpellBoundView = SubView;

			// Runs on SubView.coroutainer rather than on this component.
			yield return SpellBoundView.coroutainer.StartCoroutine(SpellBoundView.ShowAllPaylineWin(spinResult));
		}

		WrapUpSkipChoreography();

		yield return StartCoroutine(SpinResultHelper(spinResult));

		SlotsEventManager.OnSpinComplete(true);
	}
	
	/// <summary>
	/// For each triggered instant-free-spins component, it records the batch, takes its wager and
	/// computes the target count. For example, 4 left plus 5 awarded gives
	/// updatedRemainingFreeSpins 9. BeginFreeSpins then adds the batch to the counter.
	/// </summary>
	public virtual IEnumerator HandleBonusResult(ISpinResult spinResult)
	{
		foreach (ISlotsModelComponent component in spinResult.BonusComponents)
		{
			if (component is InstantFreeSpinsSpinResult && ((SlotsBonusComponent)component).HasTriggered())
			{
				InstantFreeSpinsSpinResult fsComponent = (InstantFreeSpinsSpinResult) component;
				freeSpinsGiven.Add(fsComponent.FreeSpinsTriggerInstant.NumFreeSpins);
				requiredFreeSpinWager = fsComponent.FreeSpinsTriggerInstant.RequiredWager;

				updatedRemainingFreeSpins = remainingFreeSpinCount + fsComponent.FreeSpinsTriggerInstant.NumFreeSpins;
				
				yield return StartCoroutine(BeginFreeSpins(fsComponent.FreeSpinsTriggerInstant.NumFreeSpins));
			}
		}
		
		yield return null;
	}
	
	/// <summary>
	/// For each triggered instant-free-spins component: a 0.6 s pause, the bonus-symbol cycle, the
	/// free-spin plaque with the awarded count, then the skip is enabled.
	/// </summary>
	private IEnumerator BonusSymbolsCelebration(ISpinResult spinResult)
	{
		yield return null;

		foreach(ISlotsModelComponent component in spinResult.BonusComponents)
		{
			if(component is InstantFreeSpinsSpinResult && ((SlotsBonusComponent)component).HasTriggered())
			{
				var mbnview = SubView;

				var fsComponent = (InstantFreeSpinsSpinResult) component;

				yield return new WaitForSeconds(.6f);

				yield return StartCoroutine(mbnview.CycleBonusSymbols(spinResult));

				yield return mbnview.coroutainer.StartCoroutine(mbnview.ShowFSPlaque(fsComponent.FreeSpinsTriggerInstant.NumFreeSpins));
				
				mbnview.EnableSkip();

				BeginFreeSpins(fsComponent.FreeSpinsTriggerInstant.NumFreeSpins);
			}
		}
	}
	#endregion

	#endregion
	#region Empty Methods

	public void Enter()
	{

	}

	/// <summary>
	/// Restores the normal button text layout and switches back to the MPF reel strips, undoing
	/// PlayOpeningAnimation.
	/// </summary>
	public void Exit()
	{
		spinButton.spinText.transform.localPosition = new Vector3(-8, 20, -2);
		spinButton.typeText.transform.localPosition = new Vector3(-8, 86, -2);

		SubView.AssignReelStrips(ReelStripType.MPF_REELS);
	}

	public bool TryStartAutoSpin(int autospins)
	{
		return false;
	}
	
	/// <summary>
	/// Auto-spin is always off for this controller, so the auto-spin branches elsewhere never run.
	/// </summary>
	public bool IsAutoSpinMode()
	{
		return  false;
	}
	
	public void StopAutoSpin(bool preserve = false)
	{

	}
	
	/// <summary>
	/// Only reports the spin as complete.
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

	#endregion
}
