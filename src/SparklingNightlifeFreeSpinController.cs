/*
 * Runs a chain of free spins and its counter on the spin button. SendFreeSpinRequest sends a
 * request, decrements the remaining count and spins the reels. The server's result goes through
 * HandleFreeSpinResult, HandleSpinResult, StopSpin and DisplaySpinResults, and then either sends
 * the next request or runs EndFreeSpins once the count is spent. Retriggers come through
 * HandleBonusResult, which records the award and calls BeginFreeSpins: that either enters
 * free-spin mode or counts the extra spins up on the button. These coroutines share
 * remainingFreeSpinCount, freeSpinsGiven, requiredFreeSpinWager and the freespinMode flag, and
 * IsAutoSpinMode always returns false here.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DorveRo.MyVegas.Mobile.Network.Models.Games.SlotsModels;

public class SparklingNightlifeFreeSpinController : MonoBehaviour, ISpinController
{

	protected int NUMBER_OF_PAYLINES = 30;
	protected const float MIN_SPIN_TIME = 1.0f;
	protected const float MIN_FREESPIN_TIME = 0.5f;
	protected const float MIN_AUTOSPIN_TIME = 0.5f;
	protected const float PAYLINE_CYCLE_DISPLAY_TIME = 1.0f;
	protected const float PAYLINE_SHOW_ALL_DISPLAY_TIME = 1.0f;
	protected const float PAYLINE_FREESPIN_SHOW_ALL_DISPLAY_TIME = 0.5f;
	protected const float MPF_SCALE_INTERVAL = 4.5f;
	protected const float SUBVIEW_HUD_ITEM_DELAY_INTERVAL = 2.0f;

	protected const float REEL_SPACING = 328f;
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

	protected SparklingNightlifeSlotSubView SubView;
	protected Popsicle popsicle;
	protected SpinButton spinButton;
	protected SlotReel[] slotReels;
	protected float spinStartTime;
	protected bool isSpinning;

	/// <summary>
	/// Set by Initialize when the saved slot state still holds unplayed free spins.
	/// </summary>
	protected bool recoveringFreeSpinMode;
	protected bool freespinMode;
	protected bool willEnterBonusGame;

	/// <summary>
	/// Spins still to request. It is decremented as soon as a request is sent, so during a spin it
	/// counts the spins after the current one.
	/// </summary>
	protected int remainingFreeSpinCount;
	/// <summary>
	/// Target count after a retrigger, set by HandleBonusResult. SkipCoreography uses it to jump
	/// past the roll-up animation, and SendFreeSpinRequest resets it to 0.
	/// </summary>
	protected int updatedRemainingFreeSpins;
	protected int remainingAutoSpinCount;

	/// <summary>
	/// Wager and award list sent with every free-spin request. freeSpinsGiven gains one entry per
	/// trigger and is replaced with an empty list in EndFreeSpins.
	/// </summary>
	protected long requiredFreeSpinWager;
	protected long freeSpinWinTotal;
	protected List<int> freeSpinsGiven = new List<int> ();

	protected Material paylineMaterial;
	protected int resultIndex;
	/// <summary>
	/// Set by the SuppressionQueueDrained event and polled by DrainSuppressionQueueHelper.
	/// </summary>
	protected bool suppressionQueueDrained;
	protected int wrongGameSpinCounter;

	/// <summary>
	/// Kept so SkipCoreography can stop the count-up animation that BeginFreeSpins started.
	/// </summary>
	private IEnumerator RollUpSpinsIE;

	protected float reelSpacing = REEL_SPACING;
	protected float reelsXOffset = REELS_X_OFFSET;
	protected float reelsYOffset = REELS_Y_OFFSET;

	protected static int static_RESUME_AUTOSPIN_COUNT = 0;

	public float VariableReelStopTime { get; set; }

	public int freeSpinSymbolsAccumulated { get; private set; }

	#region ISpinController implementation

	/// <summary>
	/// Waits one frame, switches the reels to the free-spin strips, then after one second resumes
	/// through RestartFreeSpins with the current remaining count.
	/// </summary>
	public System.Collections.IEnumerator PlayOpeningAnimation ()
	{
		yield return null;
		SubView.AssignReelStrips(ReelStripType.FREESPIN_REELS);
		StartCoroutine(WaitBeforeRestartingFreeSpins());
	}

	/// <summary>
	/// Restores a session only when the first FreeSpinState entry still has spins left. Otherwise
	/// the counters, wager and award list keep their defaults.
	/// </summary>
	public virtual void Initialize (SlotsSubView subview, DorveRo.MyVegas.Mobile.Network.Models.Games.SlotsModels.State slotsState)
	{
		this.SubView = (SparklingNightlifeSlotSubView)subview;

		EventManager.SuppressionQueueDrained += OnSuppressionQueueDrained;

		if ( slotsState.FreeSpinState != null && slotsState.FreeSpinState.Length > 0 && slotsState.FreeSpinState[0].NumRemainingFreeSpins > 0 )
		{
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

	public virtual void Activate ()
	{
		slotReels = SubView.SlotReels;
		popsicle = SubView.GetPopsicle();
		spinButton = SubView.spinButton;
	}

	public virtual IEnumerator SpinResultHelper (ISpinResult spinResult)
	{
		yield return StartCoroutine(SubView.StartPaylineCycle(spinResult));
	}

	/// <summary>
	/// The start time recorded here is what HandleSpinResult measures MIN_SPIN_TIME against before
	/// it stops the reels.
	/// </summary>
	public void SetSpinning (bool spinEnabled)
	{
		isSpinning = spinEnabled;
		if (spinEnabled)
		{
			spinStartTime = Time.time;
		}
	}

	public bool IsSpinning ()
	{
		return isSpinning;
	}

	public void SetNormalSpinButton ()
	{
		SubView.spinButton.SetTypeText(string.Empty);
		SubView.spinButton.SetSpinText("SPIN");
		SubView.spinButton.SetAmount(SubView.GetSpinCost());
	}

	public void SpinButtonPressed()
	{
	}

	/// <summary>
	/// Here it only refreshes the FREE SPINS label with the current remaining count.
	/// </summary>
	public void DisableSpinButton()
	{
		UpdateRemainingFreeSpins(remainingFreeSpinCount);
	}

	/// <summary>
	/// StopAllCoroutines also ends any result handling running on this controller, so the chain of
	/// spins must be restarted at the end of this method.
	/// </summary>
	public virtual IEnumerator SkipCoreography ()
	{
		StopAllCoroutines();

		yield return null;  // Let kills process before restarting coroutine

		// Is this a retrigger
		if (SubView.Retriggering)
		{
			// On a retrigger the count-up is cut short and the counter jumps straight to the
			// target. For example, with 3 left and 10 awarded, the button shows 13 at once.
			if (RollUpSpinsIE!=null) StopCoroutine(RollUpSpinsIE);

			remainingFreeSpinCount = updatedRemainingFreeSpins;
			UpdateRemainingFreeSpins(remainingFreeSpinCount);

			if (remainingFreeSpinCount > 20)
				SubView.ToggleBalanceButton(true);
		}

		// Takes the place of the continuation in HandleFreeSpinResult that the StopAllCoroutines
		// above ended.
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
	/// Locks the view and holds popups for the length of the spin. DrainSuppressionQueue releases
	/// the popups later, in HandleSpinResult.
	/// </summary>
	public void Spin ()
	{
		SetSpinning(true);
		SubView.OnSpinStart();
		EventManager.OnLockView(true);
		EventManager.OnSuppressPopup(true);
		SlotsEventManager.OnSpinStart();
		EventManager.OnWagerStart();
		SubView.StopLoopingMessages();

		popsicle.SetMessage(this.GetFreeSpinMessage());

		// Ends any coroutine still running from the previous spin so that only one SpinHelper
		// drives the reels.
		StopAllCoroutines();
		StartCoroutine(SpinHelper());
		EffectsManager.GetInstance<SlotsEffectsManager>().ClearAllEffects();
	}

	private IEnumerator SpinHelper()
	{
		resultIndex++;

		// The previous win's payline cycle is fully stopped before any reel starts.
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
	/// Starts from whether suppressed events are pending, then lifts the suppression and polls each
	/// frame until the drained event fires. If nothing is pending, it ends at once.
	/// </summary>
	protected IEnumerator DrainSuppressionQueueHelper ()
	{
		suppressionQueueDrained = !GlobalEventManager.GetInstance().SupressedEventsPending();
		EventManager.OnSuppressPopup(false);

		while (!suppressionQueueDrained)
		{
			yield return null;
		}
	}

	public IEnumerator StopSpin (int[][] reelsBySymbolIndex, ISpinResult spinResult)
	{
		// Sets the reel stop timing used for free spins before the sub view stops the reels.
		VariableReelStopTime = 0.3f;

		yield return StartCoroutine(SubView.StopSpin(reelsBySymbolIndex, spinResult));
		yield return StartCoroutine(WaitForReelSpinCompletion());
	}

	/// <summary>
	/// Checks only after yielding a frame. It finishes on the first frame in which no reel reports
	/// isSpinning; with no reels it ends after one frame.
	/// </summary>
	private IEnumerator WaitForReelSpinCompletion ()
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

	public bool IsFreeSpinMode ()
	{
		return freespinMode;
	}

	public void SetFreeSpinMode (bool isFreeSpinMode)
	{
		freespinMode = isFreeSpinMode;
	}

	private IEnumerator WaitBeforeRestartingFreeSpins ()
	{
		yield return new WaitForSeconds(1f);
		RestartFreeSpins();
	}

    /// <summary>
    /// Steps run in this order: skip is disabled, the retrigger flag and target are cleared, then
    /// the request is sent. If the sub view asks to go to the balance, the bonus game is played
    /// instead and no spin is used.
    /// </summary>
    public void SendFreeSpinRequest()
    {
		SubView.DisableSkip();

		SubView.Retriggering = false;
		updatedRemainingFreeSpins = 0;

        if (SubView.GoToTheBalance)
        {
            SubView.GoToTheBalance = false;
            SubView.PlayBonusGame(null);
            return;
        }

		if (IsFreeSpinMode()) 
		{
			StartCoroutine(updateTextBeforeFreeSpin());
		}

        // The request carries the count before the decrement below. For example, with 5 left the
        // request is sent with 5 and the button then shows 4.
        DotNetMobileServer.GetInstance().Slots_FreeSpin(SubView.GameName(),
			requiredFreeSpinWager,
			remainingFreeSpinCount,
			freeSpinsGiven.ToArray(),
			(spinResult) =>
            {
                // Applies the result to the stored slot state, then hands it to
                // HandleFreeSpinResult, which continues the chain.
                TriggerCommonDtoEvents.TriggerAllEvents(spinResult.Common);
				SubView.mostRecentResult = spinResult;

                DorveRo.MyVegas.Mobile.Network.Models.Games.SlotsModels.State slotsState =
					(DorveRo.MyVegas.Mobile.Network.Models.Games.SlotsModels.State)SubView.metaData.GetState("SlotsState");

                if (slotsState != null)
                {
                    slotsState.ApplySpinResult(spinResult);
                }

                StartCoroutine(HandleFreeSpinResult(spinResult));
            },
			() =>
			{
				// Failure callback
			}, 
			SubView.GameID);
		remainingFreeSpinCount--;
		UpdateRemainingFreeSpins(remainingFreeSpinCount);
		// The balance button stays shown only while 20 or more spins remain after the decrement.
		// SkipCoreography and BeginFreeSpins show it again when the count is above 20.
		if (remainingFreeSpinCount < 20)
		{
			SubView.ToggleBalanceButton(false);
		}

		Spin();

		// Free Spin event message
		DorveRo.Analytics.Singleton<DorveRo.Analytics.UniversalAnalyticsManager>.Instance.
		LogEventWithParameters(ConfigManager.GetAnalytics<SlotsAnalyticsConfig>().GetSlotsTrackingEvent(TrackingSlots.Slots_FreeSpin), new Dictionary<string, string>()  
							{ 
		{ "st2", SubView.GameID }, // game id
		{ "v", "0" } 
									},
		null);
    }

	/// <summary>
	/// Its ClearAllEffects call runs as soon as the coroutine starts. The 2.2 second wait holds up
	/// nothing else, because the caller does not wait for it.
	/// </summary>
	private IEnumerator updateTextBeforeFreeSpin() 
	{
		EffectsManager.GetInstance<SlotsEffectsManager>().ClearAllEffects();

		yield return new WaitForSeconds(2.2f);
	}

	/// <summary>
	/// Has two paths. Outside free-spin mode it enters the mode, sets the count and sends the first
	/// request after one second. Inside the mode it is a retrigger and only animates the count up.
	/// </summary>
	public IEnumerator BeginFreeSpins (int freespins)
	{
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


			// While free spins run, presses on the spin button carry the skip message.
			// EndFreeSpins sets it back to SpinButtonPressed.
			spinButton.messageName = "SkipButtonPressed";
			remainingFreeSpinCount = freespins;

			spinButton.SetButtonEnabledWithColor(false, SpinButtonBase.COLOR_FREESPIN);

			UpdateRemainingFreeSpins(freespins);

			SetFreeSpinMode(true);
		

			popsicle.gameObject.SetActive(true);
            EffectsManager.GetInstance<SlotsEffectsManager>().ClearAllEffects();

			EffectsManager.GetInstance<SlotsEffectsManager>().TriggerFreeSpinEffects(spinButton.gameObject, SubView.GameID, true);
			yield return new WaitForSeconds(1);

			// With an award of zero, free spins end without any request being sent.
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
			// Kept in a field so that SkipCoreography can stop this animation.
			RollUpSpinsIE = RollUpSpinsRemaining(freespins);
			yield return StartCoroutine(RollUpSpinsIE);

			if (remainingFreeSpinCount > 20)
			{
				SubView.ToggleBalanceButton(true);
			}
		}
		yield return null;
	}

	private void RestartFreeSpins()
	{
		SubView.spinButton.SetColor(SpinButtonBase.COLOR_FREESPIN);
		StartCoroutine(BeginFreeSpins(remainingFreeSpinCount));
	}

	/// <summary>
	/// Reverses what BeginFreeSpins set up: the button message, effects, sub view flags, sidebars
	/// and progressive container. It clears freeSpinWinTotal and the award list, leaves free-spin
	/// mode, then exits the current spin-complete state.
	/// </summary>
	public IEnumerator EndFreeSpins ()
	{
		MetaControllers.GetInstance().ProgressiveController.showProgressiveContainer();
		// hide yellow stuff
		spinButton.messageName = "SpinButtonPressed";
		SubView.DisableSkip();
		SubView.ClearPayLines();
		EffectsManager.GetInstance<SlotsEffectsManager>().ClearAllEffects();
		SubView.freeSpinBGCreated = false;
		SubView.wasInFreeSpinMode = true;
		SubView.freeSpinsCount = 0;

		GameManager.GetInstance().GetMetaData().GetState("SlotsState");

		// kill all particles
		yield return new WaitForSeconds(.2f);
		EffectsManager.GetInstance<SlotsEffectsManager>().FreeSpinEffectsCtrller.ClearEffects();
		EffectsManager.GetInstance<SlotsEffectsManager>().ClearAllEffects();

		popsicle.gameObject.SetActive(true);

        SetFreeSpinMode(false);

		EffectsManager.GetInstance<SlotsEffectsManager>().WinCelebrationEffectsCtrller.ClearEffects();

		freeSpinWinTotal = 0;
		SubView.StopLoopingMessages();

		yield return null;
		SubView.LoopIdleMessages();

        freeSpinsGiven = new List<int> ();

		SubView.ToggleBalanceButton(false);
        
		SubView.ToggleFreeSpins(false);
		SubView.metaSideBarController.ShowSideBar<MetaHUDItem>(true);
		SubView.sidebarController.ShowSideBarItem(true, "LoyaltyAccumulator");
		SubView.SpinCompleteHandler.ExitCurrentState();
	}

	/// <summary>
	/// Lays out the FREE SPINS label. When the count is 0 or less, the label reads LAST FREE SPIN,
	/// because the count was already decremented for the spin in flight.
	/// </summary>
	protected void UpdateRemainingFreeSpins (int remaining)
	{
		spinButton.SetTypeText("FREE");
		spinButton.SetSpinText("SPINS");
		spinButton.SetAmount(remaining);

		spinButton.spinText.transform.localPosition = new Vector3(-8f, 20, -2f);
		spinButton.typeText.transform.localPosition = new Vector3(-8f, 86, -2f);

		if (remaining <= 0)
		{
			spinButton.SetTypeText("LAST\nFREE");
			spinButton.SetSpinText("SPIN");

			spinButton.typeText.transform.localPosition = new Vector3(-8f, 16, -2f);
			spinButton.spinText.transform.localPosition = new Vector3(-8f, -60, -2f);
		}
	}

	/// <summary>
	/// Adds the award to the real count at once, so an interrupted animation still leaves the right
	/// total. Only the displayed number is interpolated over 0.12 seconds per spin.
	/// </summary>
	private IEnumerator RollUpSpinsRemaining(int freespins) 
	{
		float timeElapsed = 0;
		float duration = 0.12f * freespins;
		int startingSpins = remainingFreeSpinCount;
		int spins = startingSpins;
		remainingFreeSpinCount += freespins;

		int prevSpins = spins;
		while (timeElapsed < duration) 
		{
			// The float is truncated to int, and a sound plays on each change. For example, 4 left
			// plus 10 gives 1.2 seconds of counting from 4 up to 13, and the final update shows
			// 14.
			spins = (int)Mathf.Lerp(startingSpins, remainingFreeSpinCount, timeElapsed/duration);
			if (spins != prevSpins) 
			{
				prevSpins = spins;
				SoundManager.GetInstance().PlaySoundEffect("main", SoundList.garvetra_FreeGameCountUp, 0.25f);
			}
			UpdateRemainingFreeSpins(spins);
			timeElapsed += Time.deltaTime;
			yield return null;
		}
		SoundManager.GetInstance().PlaySoundEffect("main", SoundList.garvetra_FreeGameCountUp, 0.25f);
		UpdateRemainingFreeSpins(remainingFreeSpinCount);
	}

	public virtual string GetFreeSpinPayoutValue ()
	{
		return string.Empty;
	}

	public virtual string GetFreeSpinMessage ()
	{
		return "FREE SPIN Bonus";
	}

	/// <summary>
	/// Logs paying spins as either a progressive or a free-spin reel win. It then sets the
	/// blocking-bonus flag that controls skipping, and keeps the reels turning until MIN_SPIN_TIME
	/// has passed since SetSpinning(true).
	/// </summary>
	public IEnumerator HandleSpinResult (ISpinResult spinResult)
	{
		if (spinResult.TotalPayout > 0)
		{
			// PayTable Payout Event Message
			if (MetaControllers.GetInstance().ProgressiveController.progressiveIsQualified())
			{
				DorveRo.Analytics.Singleton<DorveRo.Analytics.UniversalAnalyticsManager>.Instance.
				LogEventWithParameters( ConfigManager.GetAnalytics<SlotsAnalyticsConfig>().GetSlotsTrackingEvent(TrackingSlots.Slots_ReelWinProgressive), new Dictionary<string, string>()  
									{ 
				{ "st2", SubView.GameID }, 
				{ "v", spinResult.TotalPayout.ToString() }
											},
				null);
			}
			else
			{
				DorveRo.Analytics.Singleton<DorveRo.Analytics.UniversalAnalyticsManager>.Instance.
				LogEventWithParameters(ConfigManager.GetAnalytics<SlotsAnalyticsConfig>().GetSlotsTrackingEvent(TrackingSlots.Slots_ReelWin), new Dictionary<string, string>()  
									{ 
				{ "st2", SubView.GameID }, 
				{ "st3", "Free Spin" }, 
				{ "v", spinResult.TotalPayout.ToString() }
											},
				null);
			}
		}

		// check for blocking events to disable skip during freespins
		SubView.SpinCompleteHandler.blockingBonusInProgress = SubView.CheckBlockingBonusEvents(spinResult.BonusComponents);

		while (Time.time - spinStartTime < MIN_SPIN_TIME)
		{
			yield return null;
		}
		yield return StartCoroutine(StopSpin(spinResult.ReelsBySymbolIndex, spinResult));
		SubView.OnSpinComplete();

		// Released popups are shown before results are displayed, and the display waits for them.
		yield return DrainSuppressionQueue();

		yield return StartCoroutine(DisplaySpinResults(spinResult));
	}

	/// <summary>
	/// Once the spin is fully handled, it either requests the next spin or ends the mode. After the
	/// last spin, EndFreeSpins runs alongside, and four seconds later the paylines of the final
	/// result cycle again.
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
			yield return new WaitForSeconds(4f);
			StartCoroutine(SpinResultHelper(spinResult));
		}
	}

	/// <summary>
	/// The button and the win message are updated only when no blocking bonus is in progress.
	/// </summary>
	protected virtual IEnumerator DisplaySpinResults (ISpinResult spinResult)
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

		yield return StartCoroutine(SubView.SpinCompleteHandler.HandleBonusEvents(spinResult));

		if (spinResult.TotalPayout > 0)
		{
			SubView.EnableSkip();
			if(IsFreeSpinMode())
			{
				// Payouts add to freeSpinWinTotal only while free-spin mode is on.
				freeSpinWinTotal += spinResult.TotalPayout;
			}

			SubView.CalculateOffset(spinResult);
            SparklingNightlifeSlotSubView chinaView = (SparklingNightlifeSlotSubView)SubView;
            yield return chinaView.coroutainer.StartCoroutine(chinaView.ShowAllPaylineWin(spinResult));
		}
		yield return StartCoroutine(SpinResultHelper(spinResult));
		SlotsEventManager.OnSpinComplete(true);
	}

	/// <summary>
	/// Handles each triggered instant-free-spins component in turn. It records the award and the
	/// wager, and sets the skip target. For example, 2 left plus 8 awarded gives a target of 10.
	/// </summary>
	public virtual IEnumerator HandleBonusResult (ISpinResult spinResult)
	{
		yield return null;

		foreach (ISlotsModelComponent ibc in spinResult.BonusComponents)
		{
			if (ibc is DorveRo.MyVegas.Mobile.Network.Models.Games.Slots.Components.InstantFreeSpinsModel.InstantFreeSpinsSpinResult && ((SlotsBonusComponent)ibc).HasTriggered())
			{
				DorveRo.MyVegas.Mobile.Network.Models.Games.Slots.Components.InstantFreeSpinsModel.InstantFreeSpinsSpinResult fsComponent =
					(DorveRo.MyVegas.Mobile.Network.Models.Games.Slots.Components.InstantFreeSpinsModel.InstantFreeSpinsSpinResult)ibc;

				yield return new WaitForSeconds(0.6f);

				freeSpinsGiven.Add(fsComponent.FreeSpinsTriggerInstant.NumFreeSpins);
                requiredFreeSpinWager = fsComponent.FreeSpinsTriggerInstant.RequiredWager;
                updatedRemainingFreeSpins = remainingFreeSpinCount + fsComponent.FreeSpinsTriggerInstant.NumFreeSpins;

				yield return SubView.ShowRoundel();
				// Skip is enabled here so a press during the roundel, the symbol cycle or the
				// plaque can use the target count through SkipCoreography.
				SubView.EnableSkip();

				yield return StartCoroutine(SubView.CycleBonusSymbols(spinResult));

				yield return SubView.coroutainer.StartCoroutine(SubView.ShowFSPlaque(fsComponent.FreeSpinsTriggerInstant.NumFreeSpins));
				yield return StartCoroutine(BeginFreeSpins(fsComponent.FreeSpinsTriggerInstant.NumFreeSpins));
			}
		}
	}

	public void Enter ()
	{
	}

	/// <summary>
	/// Restores the label positions that UpdateRemainingFreeSpins moves and switches the reels back
	/// to the MPF strips.
	/// </summary>
	public void Exit ()
	{
		spinButton.spinText.transform.localPosition = new Vector3(-8f, 20, -2f);
		spinButton.typeText.transform.localPosition = new Vector3(-8f, 86, -2f);
		SubView.AssignReelStrips(ReelStripType.MPF_REELS);
	}
	#endregion
	#region IAutospinnable implementation

	public bool TryStartAutoSpin (int autospins)
	{
		return false;
	}
	public bool IsAutoSpinMode ()
	{
		return false;
	}
	public void StopAutoSpin (bool preserve = false)
	{
	}
	/// <summary>
	/// Autospin never runs in this controller. Restarting it only reports a completed spin.
	/// </summary>
	public void RestartAutoSpins ()
	{
		SlotsEventManager.OnSpinComplete(true);
	}
	public void EndAutoSpins ()
	{
	}
	public bool WillExitAutoSpinMode()
	{
		return false;
	}

	public void OnViewWillDisappear ()
	{
	}

	#endregion
}
