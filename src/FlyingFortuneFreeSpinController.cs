/*
 * Runs the free-spin bonus of a slot subview as a self-repeating coroutine chain. Each free spin
 * sends a server request, lowers the remaining count shown on the spin button and starts the reels
 * at once. The server callback applies the result to the saved slots state and runs
 * HandleFreeSpinResult, which stops the reels, waits out suppressed popups and shows wins and
 * bonus events. It then requests the next spin or ends the mode. Retriggers come back through
 * HandleBonusResult into BeginFreeSpins, which rolls the counter up. Initialize and then Activate
 * must run before any spin, because the spin code uses the references Activate caches.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DorveRo.MyVegas.Mobile.Network.Models.Games.Slots;
using DorveRo.MyVegas.Mobile.Network.Models.Games.Slots.Components.InstantFreeSpinsModel;
using DorveRo.MyVegas.Mobile.Network.Models.Games.SlotsModels;
using DorveRo.Analytics;

public class FlyingFortuneFreeSpinController : MonoBehaviour, ISpinController
{
    protected static int static_RESUME_AUTOSPIN_COUNT = 0;

    #region constants

	/// <summary>
	/// HandleSpinResult keeps the reels spinning at least this long after spinStartTime, even when
	/// the server answers sooner.
	/// </summary>
	protected const float MIN_SPIN_TIME = 1.0f;
	protected const float MIN_FREESPIN_TIME = .5f;
	protected const float MIN_AUTOSPIN_TIME = .5f;
	protected const float PAYLINE_CYCLE_DISPLAY_TIME = 1.0f;
	protected const float PAYLINE_SHOW_ALL_DISPLAY_TIME = 1f;
	protected const float PAYLINE_FREESPIN_SHOW_ALL_DISPLAY_TIME = .5f;
	protected const float MPF_SCALE_INTERVAL = 4.5f;
	protected const float SUBVIEW_HUD_ITEM_DELAY_INTERVAL = 2f;

	protected const float REEL_SPACING = 328.0f;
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

	protected int NUMBER_OF_PAYLINES = 30;
	protected const int WRONG_GAME_SPIN_THRESHOLD = 5;
	#endregion

	#region fields

	/// <summary>
	/// Award sizes, one per trigger, sent with every free-spin request. They are restored in
	/// Initialize, appended on each retrigger and replaced by an empty list in EndFreeSpins.
	/// </summary>
	protected List<int> freeSpinsGiven = new List<int> ();
	protected FlyingFortuneSlotsSubView SubView;
	protected Popsicle popsicle;
	protected SpinButton spinButton;
	protected float reelSpacing = REEL_SPACING;										// Spacing between each reel
	protected float reelsXOffset = REELS_X_OFFSET;									// X OFFSET for reels
	protected float reelsYOffset = REELS_Y_OFFSET;									// Y OFFSET for reels
	protected SlotReel[] slotReels;

	/*****************
	 * Flags
	 * ***************/
	protected float spinStartTime;
	protected bool isSpinning;
	protected bool recoveringFreeSpinMode;
	protected bool freespinMode;
	protected bool willEnterBonusGame;
	
	/// <summary>
	/// Lowered when a request is sent, not when its result arrives, so zero means the spin in
	/// flight is the last one.
	/// </summary>
	protected int remainingFreeSpinCount;
	/// <summary>
	/// Total after a retrigger, worked out in HandleBonusResult but applied to
	/// remainingFreeSpinCount only by SkipCoreography. It is cleared to zero on every request.
	/// </summary>
	protected int updatedRemainingFreeSpins;
	protected int remainingAutoSpinCount;
	
	/// <summary>
	/// Wager sent with each free-spin request, taken from the restored state or from the latest
	/// retrigger.
	/// </summary>
	protected long requiredFreeSpinWager;
	/// <summary>
	/// Running sum of payouts while free-spin mode is on; EndFreeSpins resets it to zero.
	/// </summary>
	protected long freeSpinWinTotal;
	
	protected Material paylineMaterial;
	protected int resultIndex;
	/// <summary>
	/// Set true by the EventManager drain event and polled by DrainSuppressionQueueHelper.
	/// </summary>
	protected bool suppressionQueueDrained  = false;

	protected int wrongGameSpinCounter;

	/// <summary>
	/// Keeps BeginFreeSpins from starting the free-spin music loop a second time when it is
	/// re-entered on a retrigger. EndFreeSpins clears it.
	/// </summary>
	private bool BGMusicOn;

	public float VariableReelStopTime { get; set; }
	public int freeSpinSymbolsAccumulated { get; private set; }

	#endregion   
    
    /// <summary>
    /// Waits one frame and switches to the free-spin reel strips. After a further second,
    /// RestartFreeSpins calls BeginFreeSpins with the current remaining count.
    /// </summary>
    public IEnumerator PlayOpeningAnimation()
    {
		yield return null;
        SubView.AssignReelStrips(ReelStripType.FREESPIN_REELS);
		StartCoroutine(WaitBeforeRestartingFreeSpins());
    }

    /// <summary>
    /// Subscribes to the suppression-drain event. It restores an in-progress batch from the first
    /// FreeSpinState entry, but only when that entry still has spins left; otherwise the counters
    /// keep their defaults.
    /// </summary>
    public virtual void Initialize(SlotsSubView subview, State slotsState)
    {
		// This is required for freespin
        SubView = (FlyingFortuneSlotsSubView)subview;
		EventManager.SuppressionQueueDrained += OnSuppressionQueueDrained;
		if (slotsState.FreeSpinState != null && slotsState.FreeSpinState.Length > 0 && slotsState.FreeSpinState[0].NumRemainingFreeSpins > 0)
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
    /// Caches the reels, popsicle and spin button used by every spin and label method, so it must
    /// run before any of them.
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
	/// Records the start time only when spinning begins; the MIN_SPIN_TIME wait measures from it.
	/// </summary>
	public void SetSpinning(bool spinEnabled)
	{
		isSpinning = spinEnabled;
		if (spinEnabled)
			spinStartTime = Time.time;
	}
    
    public bool IsSpinning()
	{
		return isSpinning;
	}

	/// <summary>
	/// Puts the button back to its base-game label showing the spin cost.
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
	/// Only refreshes the free-spin label with the current count.
	/// </summary>
	public void DisableSpinButton()
	{
		UpdateRemainingFreeSpins(remainingFreeSpinCount);
	}

	  
	/// <summary>
	/// One-shot callback stored by DisplaySpinResults that starts BonusChoreography. Whichever
	/// comes first runs it: the normal flow at the end of the win display, or a skip. It is nulled
	/// after running, so the choreography starts at most once per result.
	/// </summary>
	private Action SkipCoreographyWrapUp;
	private Coroutine bonusChoreographyRoutine;
	private void WrapUpSkipChoreography()
	{
		if (SkipCoreographyWrapUp != null)
		{
			SkipCoreographyWrapUp();
			SkipCoreographyWrapUp = null;
		}
	}

	/// <summary>
	/// StopAllCoroutines ends the result display running on this behaviour, but not coroutines
	/// started on SubView.coroutainer. bonusChoreographyRoutine is nulled before the wrap-up runs,
	/// so a non-null value after the frame means the wrap-up has just started it, and the skip then
	/// waits for it.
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
		
		if (SubView.Retriggering)
		{
			// Stops the count-up so it cannot overwrite the label after the final count is set
			// below.
			if (RollUpSpinsIE != null)
			{
				StopCoroutine(RollUpSpinsIE);
			}
			// The wrap-up waited for above has run the retrigger's count-up; the count is set to
			// the total that HandleBonusResult worked out, such as 3 left plus 5 won giving 8.
			remainingFreeSpinCount = updatedRemainingFreeSpins;
            UpdateRemainingFreeSpins(remainingFreeSpinCount);
		}

		// Continues the chain the way HandleFreeSpinResult does, but without its four-second delay
		// and payline replay.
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
    /// Replays the bonus events, then passes the result to the subview's current spin controller
    /// for HandleBonusResult.
    /// </summary>
    private IEnumerator BonusChoreography(ISpinResult spinResult){
        yield return StartCoroutine(SubView.SpinCompleteHandler.HandleBonusEvents(spinResult));
        yield return StartCoroutine(SubView.CurrentSpinController.HandleBonusResult(spinResult));
    }

	
	/// <summary>
	/// Locks the view and suppresses popups for the spin; DrainSuppressionQueueHelper releases
	/// popups once the reels stop. StopAllCoroutines cancels any display or payline work left from
	/// the previous result before SpinHelper starts.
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

		StopAllCoroutines();
		StartCoroutine(SpinHelper());

		EffectsManager.GetInstance<SlotsEffectsManager>().ClearAllEffects();
	}

	/// <summary>
	/// Waits until the payline cycle is killed before spinning each reel, plus the subview's
	/// copyPasteReel.
	/// </summary>
	private IEnumerator SpinHelper()
	{
		resultIndex++;
		yield return StartCoroutine(SubView.KillPaylineCycle());
		foreach (SlotReel sr in slotReels)
		{
			sr.Spin();
		}

		SubView.copyPasteReel.Spin();
	}

	/// <summary>
	/// Returns the Coroutine so callers can yield on it.
	/// </summary>
	protected Coroutine DrainSuppressionQueue()
	{
		return StartCoroutine(DrainSuppressionQueueHelper());
	}

	protected IEnumerator DrainSuppressionQueueHelper()
	{
		// if there are no events to drain, pretend we already did
		// so we don't have to wait 10 seconds
		suppressionQueueDrained = !GlobalEventManager.GetInstance().SupressedEventsPending();

		EventManager.OnSuppressPopup(false);
		// If events were pending, this waits until EventManager raises SuppressionQueueDrained;
		// the loop itself has no timeout.
		while (!suppressionQueueDrained)
		{
			yield return null;
		}
	}

	/// <summary>
	/// Sets a 0.3-second stop time, lets the subview stop the reels on the given symbols, then
	/// polls until every reel reports stopped.
	/// </summary>
	public IEnumerator StopSpin(int[][] reelsBySymbolIndex, ISpinResult spinResult)
	{
		VariableReelStopTime = .3f;
		yield return StartCoroutine(SubView.StopSpin(reelsBySymbolIndex, spinResult));
		yield return StartCoroutine(WaitForReelSpinCompletion());
	}

	private IEnumerator WaitForReelSpinCompletion()
	{
		// This function will wait until all reels have stopped
		bool allReelsStopped = false;

		// Yields before the first check so the reels get a frame to react. Only slotReels are
		// checked, and an empty array finishes after one frame.
		while (!allReelsStopped)
		{
			yield return null;
			allReelsStopped = true;
			for (int i = 0; i < slotReels.Length; i++)
			{
				SlotReel sr = slotReels[i];
				if (sr.isSpinning)
					allReelsStopped = false;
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

	private IEnumerator WaitBeforeRestartingFreeSpins(){
		yield return new WaitForSeconds(1f);
		RestartFreeSpins();
	}
	
	/// <summary>
	/// The request carries the count from before this spin is taken off: with 5 remaining the
	/// server receives 5 and the button then shows 4. The reels start right away without waiting
	/// for the response, and HandleFreeSpinResult later enforces the minimum spin time. Clearing
	/// Retriggering and updatedRemainingFreeSpins means a skip applies only retrigger totals from
	/// this spin's result.
	/// </summary>
	public void SendFreeSpinRequest()
	{
		// Brings the free-spin music back toward 0.5, undoing the fade to 0 that
		// DisplaySpinResults applies on a win.
		SubView.coroutainer.StartCoroutine(SoundManager.GetInstance().FadeSoundEffect(SoundList.WildAztec_BgmFg, 0.5f, 1f));
		SubView.DisableSkip();

		SubView.Retriggering = false;
		updatedRemainingFreeSpins = 0;

		if(IsFreeSpinMode())
		{
			StartCoroutine(updateTextBeforeFreeSpin());
		}

		// On success, the result is applied to the "SlotsState" meta state when that state exists,
		// and handling then runs as a coroutine on this behaviour.
		DotNetMobileServer.GetInstance().Slots_FreeSpin(SubView.GameName(), requiredFreeSpinWager, remainingFreeSpinCount, freeSpinsGiven.ToArray(),
			(spinResult) => { 
				TriggerCommonDtoEvents.TriggerAllEvents(spinResult.Common);
				SubView.mostRecentResult = spinResult;

				State slotsState = (State)SubView.metaData.GetState("SlotsState");

			    if (slotsState != null)
			    {
				    slotsState.ApplySpinResult(spinResult);
			    }
				StartCoroutine(HandleFreeSpinResult(spinResult));
			},
			() => { 
			}, 
			SubView.GameID 
		);

		remainingFreeSpinCount = --remainingFreeSpinCount;
		UpdateRemainingFreeSpins(remainingFreeSpinCount);

		Spin();

		var universalAnalytics = DorveRo.Analytics.Singleton<DorveRo.Analytics.UniversalAnalyticsManager>.Instance;
		universalAnalytics.LogEventWithParameters(ConfigManager.GetAnalytics<SlotsAnalyticsConfig>().GetSlotsTrackingEvent(TrackingSlots.Slots_FreeSpin),
			new Dictionary<string, string>
			{
				{"st2", SubView.GameID},
				{"v", "0"},
			}, null);
	}

	private IEnumerator updateTextBeforeFreeSpin(){
		EffectsManager.GetInstance<SlotsEffectsManager>().ClearAllEffects();
		yield return new WaitForSeconds(2.2f);
	}
	
	/// <summary>
	/// Has two paths. On the first entry, when the mode flag is off, it sets up free-spin mode and
	/// sends the first request after one second. When already in free-spin mode, it is a retrigger
	/// and only rolls the count up.
	/// </summary>
	public IEnumerator BeginFreeSpins(int freespins)
	{
		SubView.ToggleFreeSpins(true);
		SubView.ClearPayLines();
		EffectsManager.GetInstance<SlotsEffectsManager>().ClearAllEffects();

		SubView.metaSideBarController.ShowSideBar<MetaHUDItem>(false);
		SubView.sidebarController.ShowSideBarItem(false, "LoyaltyAccumulator");

		if(!BGMusicOn){
			SoundManager.GetInstance().PlaySoundEffect(ConfigManager.Config.GetBundleForGame("WildAztec"),SoundList.WildAztec_BgmFg,0.5f,0f,true,true,null,null);
			BGMusicOn = true;
		}
		
		if(!IsFreeSpinMode())
		{
			if (IsAutoSpinMode())
			{
				StopAutoSpin(true);
			}
			EventManager.OnLockView(true);
			
			EventManager.OnHideMetaMeters();

			// While free spins run, the button sends the skip message; EndFreeSpins restores
			// "SpinButtonPressed".
			spinButton.messageName = "SkipButtonPressed";
			
			remainingFreeSpinCount = freespins;
			
			spinButton.SetButtonEnabledWithColor(false, SpinButtonBase.COLOR_FREESPIN);
			
			UpdateRemainingFreeSpins(freespins);
			
			SetFreeSpinMode(true);
			
			popsicle.gameObject.SetActive(true);
				
			EffectsManager.GetInstance<SlotsEffectsManager>().ClearAllEffects();
			
			EffectsManager.GetInstance<SlotsEffectsManager>().TriggerFreeSpinEffects(spinButton.gameObject, SubView.GameID, true);
			
			yield return new WaitForSeconds(1f);
			// This block of code is to skip the first free spin if this function is called to transition from base game
			// when starting free spins. 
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
			// Kept in a field so SkipCoreography can stop the count-up partway.
			RollUpSpinsIE = RollUpSpinsRemaining(freespins);
			yield return StartCoroutine(RollUpSpinsIE); 
		}

		yield return null;
	}

	/// <summary>
	/// The mode flag is off when this runs, so BeginFreeSpins takes its first-entry path using the
	/// restored or awarded count.
	/// </summary>
	private void RestartFreeSpins(){
		SubView.spinButton.SetColor(SpinButtonBase.COLOR_FREESPIN);
		StartCoroutine(BeginFreeSpins(remainingFreeSpinCount));
	}
	
	/// <summary>
	/// Fades the music to 0 over two seconds, then stops it.
	/// </summary>
	private IEnumerator EndBGMusic(){
		yield return StartCoroutine(SoundManager.GetInstance().FadeSoundEffect(SoundList.WildAztec_BgmFg, 0.0f, 2f));
		SoundManager.GetInstance().StopSoundEffect(SoundList.WildAztec_BgmFg);
	}
	
	/// <summary>
	/// Restores the button message, stops the music and clears effects, paylines and subview
	/// free-spin flags. The mode flag is cleared last, so IsFreeSpinMode stays true until the
	/// payline kill and the short waits have finished.
	/// </summary>
	public IEnumerator EndFreeSpins()
	{
		spinButton.messageName = "SpinButtonPressed";
		SubView.DisableSkip();
		BGMusicOn = false;
		StartCoroutine(EndBGMusic());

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
		
		freeSpinWinTotal = 0;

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
	/// Resets both text positions on every call, so a retrigger after the last-spin layout returns
	/// to the normal layout. Any count of zero or less shows "LAST FREE SPIN", since zero means the
	/// spin now running is the last.
	/// </summary>
	protected void UpdateRemainingFreeSpins(int remaining)
	{
		spinButton.SetTypeText("FREE");
		spinButton.SetSpinText("SPINS");
		spinButton.SetAmount(remaining);
		spinButton.spinText.transform.localPosition = new Vector3(-8f, 20, -2f);
		spinButton.typeText.transform.localPosition  = new Vector3(-8f, 86, -2f);
		if (remaining <= 0)
		{
			spinButton.SetTypeText("LAST\nFREE");
			spinButton.SetSpinText("SPIN");
			
			spinButton.typeText.transform.localPosition = new Vector3(-8f, 16, -2f);
			spinButton.spinText.transform.localPosition = new Vector3(-8f, -60, -2f);
		}
	}
	
	private IEnumerator RollUpSpinsIE;
	/// <summary>
	/// Adds the award to the count at once, so later code sees the full total, then animates the
	/// label one step every 0.13 seconds with a sound. For example, 2 plus 4 shows 3, 4, 5 and 6
	/// over about half a second, then holds for one second. An award of zero or less skips the
	/// loop.
	/// </summary>
	private IEnumerator RollUpSpinsRemaining(int freespins)
	{
		int spins = remainingFreeSpinCount;
		remainingFreeSpinCount += freespins;
		while(spins < remainingFreeSpinCount)
		{
			spins++;
			SoundManager.GetInstance().PlaySoundEffect("main",SoundList.garvetra_FreeGameCountUp,0.13f, 0f, false, true,null,null);
			UpdateRemainingFreeSpins(spins);
			yield return new WaitForSeconds(0.13f);
		}
		
		UpdateRemainingFreeSpins(remainingFreeSpinCount);
		yield return new WaitForSeconds(1f);
		yield break;
	}
	
	public virtual string GetFreeSpinPayoutValue()
	{
		return string.Empty;
	}
	
	/// <summary>
	/// Text put on the popsicle at the start of every free spin.
	/// </summary>
	public virtual string GetFreeSpinMessage()
	{
		return "FREE SPIN Bonus";
	}
	
	// secondary coroutine to deal with receiving and handling SpinResult
	public IEnumerator HandleSpinResult(ISpinResult spinResult)  
	{
		// Wins are logged only when the payout is above zero, as a progressive win when the
		// progressive controller reports qualification and otherwise as a free-spin reel win.
		if (spinResult.TotalPayout > 0)
		{
			if(MetaControllers.GetInstance().ProgressiveController.progressiveIsQualified())
			{
				var universalAnalytics = DorveRo.Analytics.Singleton<DorveRo.Analytics.UniversalAnalyticsManager>.Instance;
				universalAnalytics.LogEventWithParameters(ConfigManager.GetAnalytics<SlotsAnalyticsConfig>().GetSlotsTrackingEvent(TrackingSlots.Slots_ReelWinProgressive),
					new Dictionary<string, string>
					{
						{"st2", SubView.GameID},
						{"v", spinResult.TotalPayout.ToString()},
					}, null);
			}
			else
			{
				var universalAnalytics = DorveRo.Analytics.Singleton<DorveRo.Analytics.UniversalAnalyticsManager>.Instance;
				universalAnalytics.LogEventWithParameters(ConfigManager.GetAnalytics<SlotsAnalyticsConfig>().GetSlotsTrackingEvent(TrackingSlots.Slots_ReelWin),
					new Dictionary<string, string>
					{
						{"st2", SubView.GameID},
						{"st3", "Free Spin"},
						{"v", spinResult.TotalPayout.ToString()},
					}, null);
			}
		}

		// Worked out before the reels stop. DisplaySpinResults reads it to hold back enabling the
		// button and showing the win message.
		SubView.SpinCompleteHandler.blockingBonusInProgress = SubView.CheckBlockingBonusEvents(spinResult.BonusComponents);
		
		// For example, a result arriving 0.4 seconds after the spin started waits another 0.6
		// seconds here.
		while (Time.time - spinStartTime < MIN_SPIN_TIME)
		{
			yield return null;
		}
		yield return StartCoroutine(StopSpin(spinResult.ReelsBySymbolIndex, spinResult));
		
		SubView.OnSpinComplete();

		// wait till suppressed popups have cleared
		yield return DrainSuppressionQueue();

		yield return StartCoroutine(DisplaySpinResults(spinResult));
	}
	
	/// <summary>
	/// The count checked here was already lowered when this spin was requested. On the final spin,
	/// free spins end, and after four seconds the last result's payline cycle is replayed.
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
	/// Between storing the skip callback and running it, bonus animations and events play. On a win
	/// this also fades the music, enables skip and adds the payout to freeSpinWinTotal in free-spin
	/// mode. The all-paylines display runs on SubView.coroutainer, so a skip's StopAllCoroutines
	/// does not cancel it.
	/// </summary>
	protected virtual IEnumerator DisplaySpinResults(ISpinResult spinResult)
	{
		if (!SubView.SpinCompleteHandler.blockingBonusInProgress)
		{
			spinButton.SetButtonEnabled(true);
				   
			if (spinResult.TotalPayout == 0)
            {
				if (!IsAutoSpinMode() && !IsFreeSpinMode())
					SubView.LoopIdleMessages();
            }
            else
            {
				popsicle.SetMessage("Total Win: " + Util.formatNumber(spinResult.TotalPayout));
            }
		}
		// Marked not spinning before the bonus animations, which can take a while.
		SetSpinning(false);

		SkipCoreographyWrapUp = () => bonusChoreographyRoutine = StartCoroutine(BonusChoreography(spinResult));

		yield return StartCoroutine(SubView.ShowBonusTriggeredAnims(spinResult));
		yield return StartCoroutine(SubView.SpinCompleteHandler.HandleBonusEvents(spinResult));

		if (spinResult.TotalPayout > 0)
        {

			StartCoroutine(SoundManager.GetInstance().FadeSoundEffect(SoundList.WildAztec_BgmFg, 0.0f, 1f));
			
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
	/// Handles each triggered instant free-spins component: it records the award, takes its wager
	/// and stores the expected total for a skip, for example 0 left plus 10 won giving 10.
	/// BeginFreeSpins, in free-spin mode, adds to remainingFreeSpinCount, so a second trigger in
	/// the same result stacks on the first.
	/// </summary>
	public virtual IEnumerator HandleBonusResult (ISpinResult spinResult) 
	{
		foreach (ISlotsModelComponent component in spinResult.BonusComponents)
		{
			if (component is InstantFreeSpinsSpinResult)
			{
				InstantFreeSpinsSpinResult instantFreeSpinsTrigger = (InstantFreeSpinsSpinResult)component;
				if (instantFreeSpinsTrigger.HasTriggered())
				{
					freeSpinsGiven.Add(instantFreeSpinsTrigger.FreeSpinsTriggerInstant.NumFreeSpins);
					requiredFreeSpinWager = instantFreeSpinsTrigger.FreeSpinsTriggerInstant.RequiredWager;
					updatedRemainingFreeSpins = remainingFreeSpinCount + instantFreeSpinsTrigger.FreeSpinsTriggerInstant.NumFreeSpins;
					yield return StartCoroutine(BeginFreeSpins(instantFreeSpinsTrigger.FreeSpinsTriggerInstant.NumFreeSpins));
				}
			}
		}

		yield return null;
	}

	public void Enter()
	{
	}

	/// <summary>
	/// Restores the button's normal text layout and switches back to the MPF_REELS strips.
	/// </summary>
	public void Exit()
	{
		spinButton.spinText.transform.localPosition = new Vector3(-8f, 20, -2f);
		spinButton.typeText.transform.localPosition = new Vector3(-8f, 86, -2f);
		SubView.AssignReelStrips(ReelStripType.MPF_REELS);
	}

	/// <summary>
	/// Auto-spin is not supported here: it never starts, and IsAutoSpinMode is always false.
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
    /// Only raises the spin-complete event.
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
