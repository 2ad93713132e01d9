/*
 * Runs the Lion Festival free-spin batch: each free spin is requested from the server, the reels
 * spin and stop, wins and bonus events are shown, and the remaining-spin counter is lowered until
 * the batch ends. SendFreeSpinRequest lowers the counter and calls Spin at once, and the server
 * callback later starts HandleFreeSpinResult. That runs HandleSpinResult and DisplaySpinResults,
 * then either sends the next request or starts EndFreeSpins. A retrigger arrives through
 * HandleBonusResult, which records the extra batch and rolls the counter up through
 * BeginFreeSpins. Initialize sets SubView, and Activate then caches the reels, popsicle and spin
 * button from it, so both must run before any spin.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DorveRo.MyVegas.Mobile.Network.Models.Games.SlotsModels;
using DorveRo.MyVegas.Mobile.Network.Models.Games.Slots.Components.InstantFreeSpinsModel;
using DorveRo.Analytics;

public class LionFestivalFreeSpinController : MonoBehaviour, ISpinController {
  protected const float MIN_SPIN_TIME = 1f;
  protected const float MIN_FREESPIN_TIME = 0.5f;
  protected const float MIN_AUTOSPIN_TIME = 0.5f;
  protected const float PAYLINE_CYCLE_DISPLAY_TIME = 1f;
  protected const float PAYLINE_SHOW_ALL_DISPLAY_TIME = 1f;
  protected const float PAYLINE_FREESPIN_SHOW_ALL_DISPLAY_TIME = 0.5f;
  protected const float MPF_SCALE_INTERVAL = 4.5f;
  protected const float SUBVIEW_HUD_ITEM_DELAY_INTERVAL = 2f;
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
  protected LionFestivalSlotsSubView SubView;
  protected Popsicle popsicle;
  protected SpinButton spinButton;
  protected SlotReel[] slotReels;
  protected float spinStartTime;
  protected bool isSpinning, recoveringFreeSpinMode, freespinMode, willEnterBonusGame;
  /// <summary>
  /// remainingFreeSpinCount is the count shown on the button; updatedRemainingFreeSpins holds the
  /// total after a retrigger, so SkipCoreography can jump straight to it.
  /// </summary>
  protected int remainingFreeSpinCount, updatedRemainingFreeSpins, remainingAutoSpinCount;
  protected long requiredFreeSpinWager, freeSpinWinTotal;

  protected Material paylineMaterial;
  protected int resultIndex;
  /// <summary>
  /// Set by OnSuppressionQueueDrained and polled each frame by DrainSuppressionQueueHelper.
  /// </summary>
  protected bool suppressionQueueDrained;
  protected int wrongGameSpinCounter;

  protected int NUMBER_OF_PAYLINES = 30;

	/// <summary>
	/// Sizes of every free-spin batch awarded so far, sent with each free-spin request; seeded on
	/// recovery and cleared in EndFreeSpins.
	/// </summary>
	protected List<int> freeSpinsGiven = new List<int>();

	protected float reelSpacing = REEL_SPACING;
	protected float reelsXOffset = REELS_X_OFFSET;
	protected float reelsYOffset = REELS_Y_OFFSET;

  protected static int static_RESUME_AUTOSPIN_COUNT = 0;
  public float VariableReelStopTime { get; set; }
  public int freeSpinSymbolsAccumulated { get; private set; }
  
  /// <summary>
  /// Kept so SkipCoreography can stop a running counter roll-up.
  /// </summary>
  private IEnumerator RollUpSpinsIE;

  /// <summary>
  /// Switches the reels to free-spin strips, then after a one-second wait restarts the batch with
  /// the current remaining count.
  /// </summary>
  public IEnumerator PlayOpeningAnimation() {
    SubView.AssignReelStrips(ReelStripType.FREESPIN_REELS);
    yield return StartCoroutine(WaitBeforeRestartingFreeSpins());
  }

  /// <summary>
  /// Recovers an interrupted batch from saved state: only the first FreeSpinState entry is read,
  /// and only when it still has spins left; otherwise every free-spin field keeps its default.
  /// </summary>
  public virtual void Initialize(SlotsSubView subview, State slotsState) {
    SubView = (LionFestivalSlotsSubView)subview;

    EventManager.SuppressionQueueDrained += OnSuppressionQueueDrained;
    if (slotsState.FreeSpinState != null &&
      slotsState.FreeSpinState.Length != 0 &&
      slotsState.FreeSpinState[0].NumRemainingFreeSpins > 0) {
      remainingFreeSpinCount = slotsState.FreeSpinState[0].NumRemainingFreeSpins;
      requiredFreeSpinWager = slotsState.FreeSpinState[0].RequiredWager;
      freeSpinsGiven.AddRange(slotsState.FreeSpinState[0].OriginalTotalFreeSpins);
      freeSpinWinTotal = slotsState.FreeSpinState[0].AmountWonInBatchSoFar;
      recoveringFreeSpinMode = true;
    }

  }

  protected void OnSuppressionQueueDrained() {
    suppressionQueueDrained = true;
  }

  public virtual void Activate() {
    slotReels = SubView.SlotReels;
    popsicle = SubView.GetPopsicle();
    spinButton = SubView.spinButton;
  }

  public virtual IEnumerator SpinResultHelper(ISpinResult spinResult) {
    yield return StartCoroutine(SubView.StartPaylineCycle(spinResult));
  }

  /// <summary>
  /// The start time recorded here is what HandleSpinResult measures MIN_SPIN_TIME against.
  /// </summary>
  public void SetSpinning(bool spinEnabled) {
    isSpinning = spinEnabled;
    if (spinEnabled)
      spinStartTime = Time.time;
  }

  public bool IsSpinning() {
    return isSpinning;
  }

  public void SetNormalSpinButton() {
    SubView.spinButton.SetTypeText("");
    SubView.spinButton.SetSpinText("SPIN");
    SubView.spinButton.SetAmount(SubView.GetSpinCost());
  }

  public void SpinButtonPressed() {
  }

  /// <summary>
  /// Does not disable anything; it only redraws the free-spin label with the current count.
  /// </summary>
  public void DisableSpinButton() {
    UpdateRemainingFreeSpins(remainingFreeSpinCount);
  }

  public IEnumerator SkipCoreography() {
    // Kill any running coroutines that could throw unexpected errors if they are overridden by following coroutines.
    StopAllCoroutines();

    // NOTE: Here we need to wait one frame to ensure that the current suppressed event
    // is handled first before starting free spins or else errors will occur.
    yield return null;

    // On a retrigger the roll-up is stopped and the final total is applied at once, since the
    // roll-up would otherwise keep writing intermediate counts to the button.
    if (SubView.Retriggering) {
      if (RollUpSpinsIE != null) {
        StopCoroutine(RollUpSpinsIE);
      }

      remainingFreeSpinCount = updatedRemainingFreeSpins;
      UpdateRemainingFreeSpins(remainingFreeSpinCount);

      // Revert the balance button disable
      if (remainingFreeSpinCount > 20) {
        SubView.ToggleBalanceButton(true);
      }
    }

    // Resumes the batch if spins remain, otherwise ends it.
    if (remainingFreeSpinCount > 0) {
      SendFreeSpinRequest();
    } else {
      StartCoroutine(EndFreeSpins());
    }
  }

	/// <summary>
	/// Order matters: spinning is flagged and the view and popups are locked before
	/// StopAllCoroutines clears any leftover result coroutines and the reels start.
	/// </summary>
	public void Spin() {
    SetSpinning(true);
    SubView.OnSpinStart();
		EventManager.OnLockView(true);
		EventManager.OnSuppressPopup(true);
		SlotsEventManager.OnSpinStart();
		EventManager.OnWagerStart();
    SubView.StopLoopingMessages();
    popsicle.SetMessage(GetFreeSpinMessage());

    // Kill other coroutines that may interfere with current ones
		StopAllCoroutines();
		StartCoroutine(SpinHelper());

		EffectsManager.GetInstance<SlotsEffectsManager>().ClearAllEffects();
  }
			
	/// <summary>
	/// Waits for the payline cycle to be torn down before the reels spin, so win lines are not
	/// drawn over spinning reels.
	/// </summary>
	private IEnumerator SpinHelper() {
		resultIndex++;
    yield return StartCoroutine(SubView.KillPaylineCycle());

		foreach (SlotReel sr in slotReels)
			sr.Spin();
	}

  /// <summary>
  /// Returns the Coroutine so callers can yield on it.
  /// </summary>
  protected Coroutine DrainSuppressionQueue() {
		return StartCoroutine(DrainSuppressionQueueHelper());
	}

	protected IEnumerator DrainSuppressionQueueHelper() {
    // Starts as drained when no suppressed events are pending, so the loop exits at once;
    // otherwise it waits for the SuppressionQueueDrained event to flip the flag.
    suppressionQueueDrained = !GlobalEventManager.GetInstance().SupressedEventsPending();

    // Cast to unlock suppression in queue for middle-animation bonuses
    EventManager.OnSuppressPopup(false);

    while (!suppressionQueueDrained) {
      yield return null;
    }
	}

	/// <summary>
	/// Sets a short reel stop time, lets the subview stop the reels on the given symbols, then
	/// waits until every reel reports it has stopped.
	/// </summary>
	public IEnumerator StopSpin(int[][] reelsBySymbolIndex, ISpinResult spinResult) {
    VariableReelStopTime = 0.3f;
		yield return StartCoroutine(SubView.StopSpin(reelsBySymbolIndex, spinResult));
    yield return StartCoroutine(WaitForReelSpinCompletion());
	}

  private IEnumerator WaitForReelSpinCompletion() {
    bool allReelsStopped = false;

    while (!allReelsStopped) {
      // Yields before checking, so at least one frame passes even if the reels have already
      // stopped.
      yield return null;

      allReelsStopped = true;
      foreach (SlotReel sr in slotReels) {
        if (sr.isSpinning) {
          allReelsStopped = false;
        }
      }
    }
  }

	public bool IsFreeSpinMode() {
		return freespinMode;
	}

	public void SetFreeSpinMode(bool isFreeSpinMode) {
		freespinMode = isFreeSpinMode;
	}

  private IEnumerator WaitBeforeRestartingFreeSpins() {
    // Delay the restart of free spins to give time for opening
    // bonus animation to complete
    yield return new WaitForSeconds(1f);

    RestartFreeSpins();
  }

	/// <summary>
	/// Clears retrigger state, then either hands off to the bonus game or sends the server request.
	/// The counter is lowered and the reels start without waiting for the response, and the result
	/// is handled in the callback.
	/// </summary>
	public void SendFreeSpinRequest() {
    SubView.DisableSkip();
    SubView.Retriggering = false;
		// Reset so a retrigger total from an earlier spin cannot be applied again by
		// SkipCoreography or HandleBonusResult.
		updatedRemainingFreeSpins = 0;

    // This branch returns before any request, so no free spin is used up.
    if (SubView.GoToTheBalance) {
      SubView.GoToTheBalance = false;
      SubView.PlayBonusGame(null);
      return;
    }

    if (IsFreeSpinMode()) {
      StartCoroutine(updateTextBeforeFreeSpin());
    }

		// The count is sent before it is lowered, together with every awarded batch size.
		DotNetMobileServer.GetInstance().Slots_FreeSpin(
      SubView.GameName(),
			requiredFreeSpinWager,
			remainingFreeSpinCount,
			freeSpinsGiven.ToArray(),
			(spinResult) => {
				TriggerCommonDtoEvents.TriggerAllEvents(spinResult.Common);
				SubView.mostRecentResult = spinResult;
				// Applies the result to the shared SlotsState so the stored batch progress follows
				// each spin.
				State state = (State)SubView.metaData.GetState("SlotsState");
				if (state != null)
					state.ApplySpinResult(spinResult);

          StartCoroutine(HandleFreeSpinResult(spinResult));
			},
      () => {

			},
      SubView.GameID
			);

    // Pre-decrement makes the label show the spins left after this one; reaching 0 switches it to
    // the LAST FREE SPIN layout.
    UpdateRemainingFreeSpins(--remainingFreeSpinCount);

    // With 21 remaining the balance button stays enabled; a request that leaves 20 changes
    // nothing, and one that leaves 19 disables it.
    if (remainingFreeSpinCount < 20) {
      SubView.ToggleBalanceButton(false);
    }

    Spin();

    UniversalAnalyticsManager.Instance.LogEventWithParameters(
      ConfigManager.GetAnalytics<SlotsAnalyticsConfig>().GetSlotsTrackingEvent(TrackingSlots.Slots_FreeSpin),
      new Dictionary<string, string> { { "st2", SubView.GameID },
                                       { "v", "0" } }, null);
	}

  /// <summary>
  /// Clears win effects ahead of the next free spin.
  /// </summary>
  private IEnumerator updateTextBeforeFreeSpin() {
    EffectsManager.GetInstance<SlotsEffectsManager>().ClearAllEffects();

    // This magic number is necessary to match the update of the MPF Logo with the spinButton
    // update *to the frame*. DO NOT CHANGE THIS.
    yield return new WaitForSeconds(2.2f);
  }

	/// <summary>
	/// Two paths: on first entry it stops auto-spin, turns the spin button into a skip button,
	/// stores the count, enters free-spin mode, plays the entry effects and, after one second,
	/// starts the first spin or ends the batch if the count is 0. When already in free-spin mode,
	/// which is a retrigger, it only rolls the counter up.
	/// </summary>
	public IEnumerator BeginFreeSpins(int freespins) {
    // NOTE: there are some very fine timing dependencies in this function. pay close attention when modifying it.
    MetaControllers.GetInstance().ProgressiveController.hideProgressiveContainer();
    SubView.ClearPayLines();
    EffectsManager.GetInstance<SlotsEffectsManager>().ClearAllEffects();
    SubView.metaSideBarController.ShowSideBar<MetaHUDItem>(false);
    SubView.sidebarController.ShowSideBarItem(false,"LoyaltyAccumulator");
		if (!IsFreeSpinMode()) {
			if (IsAutoSpinMode()) {
				StopAutoSpin(true);
			}
			EventManager.OnLockView(true);
			EventManager.OnHideMetaMeters();
			// The button now sends the skip message; EndFreeSpins restores the normal spin
			// message.
			spinButton.messageName = "SkipButtonPressed";

			remainingFreeSpinCount = freespins;
			spinButton.SetButtonEnabledWithColor(false, SpinButtonBase.COLOR_FREESPIN);
			UpdateRemainingFreeSpins(freespins);
			SetFreeSpinMode(true);
			popsicle.gameObject.SetActive(true);

			EffectsManager.GetInstance<SlotsEffectsManager>().ClearAllEffects();
			EffectsManager.GetInstance<SlotsEffectsManager>().TriggerFreeSpinEffects(spinButton.gameObject, SubView.GameID, true);

      yield return new WaitForSeconds(1f);

			if (remainingFreeSpinCount > 0)
				SendFreeSpinRequest();
			else
				StartCoroutine(EndFreeSpins());
		}
    else {
      // Stored so SkipCoreography can stop this roll-up part way through.
      RollUpSpinsIE = RollUpSpinsRemaining(freespins);
      yield return StartCoroutine(RollUpSpinsIE);

      // Revert the balance button disable
      if (remainingFreeSpinCount > 20) {
        SubView.ToggleBalanceButton(true);
      }
    }
    yield return null;
	}

	/// <summary>
	/// Which path BeginFreeSpins takes depends on the current free-spin mode flag.
	/// </summary>
	private void RestartFreeSpins() {
    SubView.spinButton.SetColor(SpinButtonBase.COLOR_FREESPIN);
    StartCoroutine(BeginFreeSpins(remainingFreeSpinCount));
	}

	/// <summary>
	/// Restores the spin button message, clears effects and subview free-spin flags, plays the exit
	/// effects, leaves free-spin mode, resets the win total and the awarded batches, and restores
	/// the sidebars. ExitCurrentState comes last, so all cleanup runs while this controller is
	/// still current before the handler switches to the base controller.
	/// </summary>
	public IEnumerator EndFreeSpins() {
    MetaControllers.GetInstance().ProgressiveController.showProgressiveContainer();
    spinButton.messageName = "SpinButtonPressed";
    SubView.DisableSkip();
    SubView.ClearPayLines();
    EffectsManager.GetInstance<SlotsEffectsManager>().ClearAllEffects();

    SubView.freeSpinBGCreated = false;
    SubView.wasInFreeSpinMode = true;
    SubView.freeSpinsCount = 0;

    GameManager.GetInstance().GetMetaData().GetState("SlotsState");
    yield return new WaitForSeconds(0.2f);

    EffectsManager.GetInstance<SlotsEffectsManager>().ClearAllEffects();
		EffectsManager.GetInstance<SlotsEffectsManager>().TriggerFreeSpinEffects(spinButton.gameObject, SubView.GameName(), false);
    popsicle.gameObject.SetActive(true);

		SetFreeSpinMode(false);
    EffectsManager.GetInstance<SlotsEffectsManager>().WinCelebrationEffectsCtrller.ClearEffects();
		freeSpinWinTotal = 0;

    SubView.StopLoopingMessages();

    yield return null;

    SubView.LoopIdleMessages();
    freeSpinsGiven = new List<int>();

    SubView.ToggleBalanceButton(false);
    SubView.ToggleFreeSpins(false);
    SubView.metaSideBarController.ShowSideBar<MetaHUDItem>(true);
    SubView.sidebarController.ShowSideBarItem(true,"LoyaltyAccumulator");
    SubView.SpinCompleteHandler.ExitCurrentState();
	}
	
	/// <summary>
	/// Always draws the FREE SPINS layout first; for 0 or fewer it replaces it with LAST FREE SPIN
	/// and moves both texts, positions that Exit later restores.
	/// </summary>
	protected void UpdateRemainingFreeSpins(int remaining) {
		spinButton.SetTypeText("FREE");
		spinButton.SetSpinText("SPINS");
		spinButton.SetAmount(remaining);
    spinButton.spinText.transform.localPosition = new Vector3(-8f, 20f, -2f);
    spinButton.typeText.transform.localPosition = new Vector3(-8f, 86f, -2f);

    if (remaining <= 0) {
			spinButton.SetTypeText("LAST\nFREE");
			spinButton.SetSpinText("SPIN");
      spinButton.typeText.transform.localPosition = new Vector3(-8f, 16f, -2f);
      spinButton.spinText.transform.localPosition = new Vector3(-8f, -60f, -2f);
    }
	}

  /// <summary>
  /// Adds the new spins to remainingFreeSpinCount at once, so the stored count is final even if the
  /// roll-up is stopped. The displayed value then counts up over 0.12 s per spin. Example: 5 left
  /// plus 10 gives 1.2 s; at 0.6 s Lerp gives 10, and truncation shows 5 to 14 during the loop,
  /// with 15 set after it. With 0 new spins the loop is skipped.
  /// </summary>
  private IEnumerator RollUpSpinsRemaining(int freespins) {
    float timeElapsed = 0;
    float duration = 0.12f * freespins;

    int startingSpins = remainingFreeSpinCount;
    int spins = startingSpins;
    remainingFreeSpinCount += freespins;
    int prevSpins = spins;

    while (timeElapsed < duration) {
      spins = (int)Mathf.Lerp(startingSpins, remainingFreeSpinCount, 
                              timeElapsed / duration);
      if (spins != prevSpins) {
        prevSpins = spins;
        SoundManager.GetInstance().PlaySoundEffect("main", SoundList.garvetra_FreeGameCountUp, 0.13f, 0);
       }
      UpdateRemainingFreeSpins(spins);
      timeElapsed += Time.deltaTime;
      yield return null;
    }

    SoundManager.GetInstance().PlaySoundEffect("main", SoundList.garvetra_FreeGameCountUp, 0.13f, 0);
    UpdateRemainingFreeSpins(remainingFreeSpinCount);
  }

  public virtual string GetFreeSpinPayoutValue() {
    return string.Empty;
  }

  public virtual string GetFreeSpinMessage() {
    return "FREE SPIN Bonus";
  }
	
	/// <summary>
	/// Logs the win, flags whether a blocking bonus is in play, waits out the minimum spin time,
	/// stops the reels, drains suppressed events, and then displays the results.
	/// </summary>
	public IEnumerator HandleSpinResult(ISpinResult spinResult) {
    if (spinResult.TotalPayout > 0) {
      if (MetaControllers.GetInstance().ProgressiveController.progressiveIsQualified()) {
        UniversalAnalyticsManager.Instance.LogEventWithParameters(ConfigManager.GetAnalytics<SlotsAnalyticsConfig>().GetSlotsTrackingEvent(TrackingSlots.Slots_ReelWinProgressive),
           new Dictionary<string, string> { { "st2", SubView.GameID }, { "v", spinResult.TotalPayout.ToString() } }, null);
      }
      else {
        UniversalAnalyticsManager.Instance.LogEventWithParameters(ConfigManager.GetAnalytics<SlotsAnalyticsConfig>().GetSlotsTrackingEvent(TrackingSlots.Slots_ReelWin),
          new Dictionary<string, string> { { "st2", SubView.GameID }, { "st3", "Free Spin" }, { "v", spinResult.TotalPayout.ToString() } }, null);
      }
    }
    SubView.SpinCompleteHandler.blockingBonusInProgress = SubView.CheckBlockingBonusEvents(spinResult.BonusComponents);

		// If the response arrives 0.4 s after the spin started, this waits about 0.6 s more.
		while (Time.time - spinStartTime < MIN_SPIN_TIME)
			yield return null;
		yield return StartCoroutine(StopSpin(spinResult.ReelsBySymbolIndex, spinResult));
    SubView.OnSpinComplete();
    yield return DrainSuppressionQueue();
    yield return StartCoroutine(DisplaySpinResults(spinResult));
	}

	/// <summary>
	/// Once the whole result has been shown, it sends the next spin or ends the batch. EndFreeSpins
	/// runs alongside, and the last result's paylines cycle again after four seconds.
	/// </summary>
	public virtual IEnumerator HandleFreeSpinResult(ISpinResult spinResult) {
    yield return StartCoroutine(HandleSpinResult(spinResult));

		if (remainingFreeSpinCount > 0)
			SendFreeSpinRequest();
		else {
      StartCoroutine(EndFreeSpins());
      yield return new WaitForSeconds(4f);
      StartCoroutine(SpinResultHelper(spinResult));
    }
	}

  /// <summary>
  /// The button is re-enabled only when no blocking bonus is in play. Bonus events run next, and a
  /// retrigger reaches HandleBonusResult through them. Then any payout is added to the batch total
  /// and every winning line is shown before the payline cycle and the completion signal.
  /// </summary>
  protected virtual IEnumerator DisplaySpinResults(ISpinResult spinResult) {
    if (!SubView.SpinCompleteHandler.blockingBonusInProgress) {
      spinButton.SetButtonEnabled(true);

      if (spinResult.TotalPayout == 0) {
        if (!IsAutoSpinMode() && !IsFreeSpinMode()) {
          SubView.LoopIdleMessages();
        }
      }
      else {
        popsicle.SetMessage("Win: "+Util.formatNumber(spinResult.TotalPayout));
      }
    }
    
    SetSpinning(false);

    yield return StartCoroutine(SubView.SpinCompleteHandler.HandleBonusEvents(spinResult));
    
    if (spinResult.TotalPayout > 0) {
      SubView.EnableSkip();
      if (IsFreeSpinMode()) {
        freeSpinWinTotal += spinResult.TotalPayout;
      }
      SubView.CalculateOffset(spinResult);
      LionFestivalSlotsSubView lionView = (LionFestivalSlotsSubView)SubView;
      // Runs on the subview's coroutainer, so StopAllCoroutines on this controller does not stop
      // the win display.
      yield return lionView.coroutainer.StartCoroutine(lionView.ShowAllPaylineWin(spinResult));
    }
    yield return StartCoroutine(SpinResultHelper(spinResult));
    SlotsEventManager.OnSpinComplete(true);
  }

  /// <summary>
  /// For each triggered instant free-spin component, it waits briefly, records the batch size and
  /// wager, and stores the new total. Example: 3 left plus 10 gives 13. It then plays the symbol
  /// cycle and plaque, and rolls the counter up through BeginFreeSpins.
  /// </summary>
  public virtual IEnumerator HandleBonusResult(ISpinResult spinResult) {
    yield return null;

    foreach (ISlotsModelComponent bonusComp in spinResult.BonusComponents) {
      if (bonusComp is InstantFreeSpinsSpinResult && ((SlotsBonusComponent)bonusComp).HasTriggered()) {
        InstantFreeSpinsSpinResult fsComponent = (InstantFreeSpinsSpinResult)bonusComp;
    
        // Waiting for a period of time before showing bonus animation to let
        // currently running win animation play for a bit
        yield return new WaitForSeconds(0.6f);

        freeSpinsGiven.Add(fsComponent.FreeSpinsTriggerInstant.NumFreeSpins);
        requiredFreeSpinWager = fsComponent.FreeSpinsTriggerInstant.RequiredWager;

        // If we are in free spin mode - This is a re-trigger and we need to update the label
        updatedRemainingFreeSpins = remainingFreeSpinCount + fsComponent.FreeSpinsTriggerInstant.NumFreeSpins;

        SubView.EnableSkip();
        yield return StartCoroutine(SubView.CycleBonusSymbols(spinResult));

        yield return SubView.coroutainer.StartCoroutine(SubView.ShowFSPlaque(fsComponent.FreeSpinsTriggerInstant.NumFreeSpins));

        yield return StartCoroutine(BeginFreeSpins(fsComponent.FreeSpinsTriggerInstant.NumFreeSpins));
      }
    }

    // Uses the retrigger total; SendFreeSpinRequest resets it to 0 after each spin, so this fires
    // only when a retrigger has been recorded.
    if (updatedRemainingFreeSpins > 20) {
      SubView.ToggleBalanceButton(true);
    }
  }

  public void Enter() {
  }

  /// <summary>
  /// Puts the spin button texts back to the normal layout in case LAST FREE SPIN moved them, and
  /// returns the reels to the base strips.
  /// </summary>
  public void Exit() {
    spinButton.spinText.transform.localPosition = new Vector3(-8f, 20f, -2f);
    spinButton.typeText.transform.localPosition = new Vector3(-8f, 86f, -2f);
    SubView.AssignReelStrips(ReelStripType.MPF_REELS);
  }

  // Nop - Here to satisfy the interface
  public bool TryStartAutoSpin(int autospins) { return false; }
  public bool IsAutoSpinMode() { return false; }
  public void StopAutoSpin(bool preserve = false) { }
  /// <summary>
  /// Still signals spin completion even though auto-spin is not used here.
  /// </summary>
  public void RestartAutoSpins() {
    SlotsEventManager.OnSpinComplete(true);
  }
  public void EndAutoSpins() { }
  public bool WillExitAutoSpinMode() { return false; }
  public void OnViewWillDisappear() { }
}
