/*
 * Runs the free-spin bonus round of a slot game, one server round trip per spin, until the awarded
 * spins run out. SendFreeSpinRequest sends the current count, wager and award list, starts the
 * reels, and its server callback starts HandleFreeSpinResult. That stops the reels, releases held
 * popups, shows payline wins and then sparkle wins, and either requests the next spin or calls
 * EndFreeSpins. Retriggers come back through HandleBonusResult into BeginFreeSpins, which counts
 * the award up on the button instead of starting a new run. Initialize must run before Activate,
 * and Activate before any spin, because the reel, popsicle and button fields are filled there.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;


using DorveRo.ZalvaRia.Mobile.Network.Models.Games.Garvetra.RichesDaikokuProgressiveSlotsModels;
using DorveRo.MyVegas.Mobile.Network.Models.Games.SlotsModels;
using DorveRo.Analytics;
using RichesDaikokuProgressiveSpinResult = DorveRo.ZalvaRia.Mobile.Network.Models.Games.Garvetra.RichesDaikokuProgressiveSlotsModels.SpinResult;

public class RichesDaikokuProgressiveFreeSpinController : MonoBehaviour, ISpinController
{
	protected RichesDaikokuProgressiveSlotSubView SubView;
	protected Popsicle popsicle;
	protected SpinButton spinButton;
	protected SlotReel[] slotReels;

	/// <summary>
	/// Set by SetSpinning(true); HandleSpinResult waits until MIN_SPIN_TIME has passed since this
	/// moment, so the reels spin for at least one second even when the server answers quickly.
	/// </summary>
	protected float spinStartTime;
	protected bool isSpinning = false;
	protected bool recoveringFreeSpinMode = false;

	protected bool freespinMode;
	protected bool willEnterBonusGame;
	/// <summary>
	/// Decremented just after each request is sent, so it counts the spins still to come after the
	/// one in flight.
	/// </summary>
	protected int remainingFreeSpinCount;
	/// <summary>
	/// Target count after a retrigger, as set in HandleBonusResult; SkipCoreography jumps straight
	/// to it when the count-up is cut short, and each new request resets it to 0.
	/// </summary>
	protected int updatedRemainingFreeSpins;

	protected int remainingAutoSpinCount;

	protected long requiredFreeSpinWager;
	protected long freeSpinWinTotal;
	protected const float MIN_SPIN_TIME = 1f;
	protected const float MIN_FREESPIN_TIME = 0.5f;
	protected const float MIN_AUTOSPIN_TIME = 0.5f;

	protected Material paylineMaterial;
	protected const float PAYLINE_CYCLE_DISPLAY_TIME = 1f;

	protected const float PAYLINE_SHOW_ALL_DISPLAY_TIME = 1f;

	protected const float PAYLINE_FREESPIN_SHOW_ALL_DISPLAY_TIME = .5f;

	protected const float MPF_SCALE_INTERVAL          = 4.5f;

	protected const float SUBVIEW_HUD_ITEM_DELAY_INTERVAL = 2f;

	/// <summary>
	/// Flipped to true by the EventManager.SuppressionQueueDrained event and polled by
	/// DrainSuppressionQueueHelper.
	/// </summary>
	protected bool  suppressionQueueDrained   = false;
	protected int   wrongGameSpinCounter      = 0;
	protected const int WRONG_GAME_SPIN_THRESHOLD = 5;

	protected int resultIndex                 = 0;

	protected const float REEL_SPACING = 330;
	protected const float REELS_X_OFFSET = -657;
	protected const float REELS_Y_OFFSET = 626;
	protected float reelSpacing = REEL_SPACING;
	protected float reelsXOffset = REELS_X_OFFSET;
	protected float reelsYOffset = REELS_Y_OFFSET;

	protected const string PAYLINE_KEY            = "payline";
	protected const string REEL_INDICIES_KEY      = "reelIndicies";
	protected const string WIN_AMOUNT_KEY         = "winAmount";

	protected int NUMBER_OF_PAYLINES              = 30;
	/// <summary>
	/// Size of each award in the current run: restored from saved state, appended on every
	/// retrigger, sent as an array with each request and replaced with an empty list in
	/// EndFreeSpins.
	/// </summary>
	protected List<int> freeSpinsGiven            = new List<int>();

	protected static int static_RESUME_AUTOSPIN_COUNT = 0;

	public float VariableReelStopTime { get; set; }

	public int freeSpinSymbolsAccumulated { get; private set; }

	protected const float SPIN_BUTTON_HIDING_X      = 160 ;
	protected const float SPIN_BUTTON_HIDING_Y      = -150;
	protected const float SPIN_BUTTON_HIDING_Z      = -150;

	protected const float SPIN_BUTTON_VISIBLE_X = -138;
	protected const float SPIN_BUTTON_VISIBLE_Y = 85;
	protected const float SPIN_BUTTON_VISIBLE_Z = -150;

	/// <summary>
	/// Kept so SkipCoreography can stop the count-up started by BeginFreeSpins.
	/// </summary>
	IEnumerator RollUpSpinsIE;

	/// <summary>
	/// One-shot action armed in DisplaySparkleSpinResult; it starts BonusChoreography for the
	/// current result, either at the normal point in the sequence or early when the player skips.
	/// </summary>
	System.Action skipCoreographyWrapUp;
	Coroutine bonusChoreographyRoutine;

	bool bgMusicAlreadyOn;

	/// <summary>
	/// Waits one frame, switches the reels to the free-spin strips, then resumes the run after a
	/// delay.
	/// </summary>
	public IEnumerator PlayOpeningAnimation()
	{
		yield return null;

		SubView.AssignReelStrips(ReelStripType.FREESPIN_REELS);

		StartCoroutine(WaitBeforeRestartingFreeSpins());
	}

	/// <summary>
	/// The cast throws if the subview is another type. Only the first FreeSpinState entry is read,
	/// and only when it still has spins left, so a finished run is not restored.
	/// </summary>
	public virtual void Initialize(SlotsSubView subview, DorveRo.MyVegas.Mobile.Network.Models.Games.SlotsModels.State slotsState)
	{
		SubView = (RichesDaikokuProgressiveSlotSubView)subview;

		// Each call adds one more handler to the event.
		EventManager.SuppressionQueueDrained += OnSuppressionQueueDrained;

		if(slotsState.FreeSpinState != null && slotsState.FreeSpinState.Length > 0
		   && slotsState.FreeSpinState[0].NumRemainingFreeSpins > 0)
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
	/// Caches the subview's reels, popsicle and spin button; everything that spins or draws reads
	/// these fields.
	/// </summary>
	public void Activate()
	{
		slotReels   = SubView.SlotReels;
		popsicle    = SubView.GetPopsicle();
		spinButton  = SubView.spinButton;
	}
	
	public virtual IEnumerator SpinResultHelper (ISpinResult spinResult)
	{	
		yield return StartCoroutine (SubView.StartPaylineCycle (spinResult));
	}

	public void SetSpinning(bool spinEnabled)
	{
		isSpinning = spinEnabled;
		if (spinEnabled) {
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

	public void SpinButtonPressed ()
	{
	}
	
	public void DisableSpinButton ()
	{
		// Repaints the button with the current free-spin count rather than turning it off.
		UpdateRemainingFreeSpins (remainingFreeSpinCount);
	}

	/// <summary>
	/// Clearing the action after running it means the bonus choreography starts at most once per
	/// result, whichever path reaches it first.
	/// </summary>
	void WrapUpSkipChoreography()
	{
		if(skipCoreographyWrapUp != null)
		{
			skipCoreographyWrapUp();
			skipCoreographyWrapUp = null;
		}
	}

	/// <summary>
	/// Skipping halts every coroutine this component started, including the result handling that
	/// would have continued the round, so this method continues it itself. The field is cleared
	/// before the wrap-up so that only a choreography started by the wrap-up is awaited. After a
	/// retrigger the count jumps to its final value, and then the next spin is requested or the
	/// round ends.
	/// </summary>
	public IEnumerator SkipCoreography()
	{
		//interrupt the coroutine started in DisplaySpinResults
		StopAllCoroutines();
		bonusChoreographyRoutine = null;

		WrapUpSkipChoreography();

		yield return null;
		if(bonusChoreographyRoutine != null)
		{
			yield return bonusChoreographyRoutine;
		}
		
		if(SubView.Retriggering)
		{
			if(RollUpSpinsIE != null)
			{
				StopCoroutine(RollUpSpinsIE);
			}
			remainingFreeSpinCount = updatedRemainingFreeSpins;
			UpdateRemainingFreeSpins(remainingFreeSpinCount);
		}
		
		if(remainingFreeSpinCount > 0)
		{
			SendFreeSpinRequest();
		}
		else
		{
			StartCoroutine(EndFreeSpins());
		}
	}

	/// <summary>
	/// The current spin controller's HandleBonusResult is what turns a triggered instant free-spin
	/// award into more spins.
	/// </summary>
	private IEnumerator BonusChoreography(ISpinResult spinResult)
	{
		yield return StartCoroutine(SubView.SpinCompleteHandler.HandleBonusEvents(spinResult));
		yield return StartCoroutine(SubView.CurrentSpinController.HandleBonusResult(spinResult));
	}

	/// <summary>
	/// Find looks for a fixed child path under each reel and throws if that child is missing.
	/// Popups stay held from here until DrainSuppressionQueueHelper releases them after the reels
	/// stop.
	/// </summary>
	public void Spin ()
	{
		SetSpinning(true);

		foreach(SlotReel reel in slotReels)
		{
			reel.transform.Find("FullReelSymbol(Clone)/SymbolHighlightEffectCM").gameObject.SetActive(false);
		}

		SubView.OnSpinStart();
		EventManager.OnLockView(true);
		EventManager.OnSuppressPopup(true);
		SlotsEventManager.OnSpinStart();
		EventManager.OnWagerStart();
		
		SubView.StopLoopingMessages ();
		popsicle.SetMessage (GetFreeSpinMessage ());
		// Stops leftover display coroutines from the previous spin before the new spin's helper
		// starts.
		StopAllCoroutines();
		StartCoroutine(SpinHelper ());

		EffectsManager.GetInstance<SlotsEffectsManager>().ClearAllEffects();
	}

	private IEnumerator SpinHelper ()
	{
		resultIndex++;
		// The old payline cycle must be fully killed before the reels move, or its lines would
		// draw over spinning symbols.
		yield return StartCoroutine(SubView.KillPaylineCycle());
	
		foreach(var sr in slotReels ){
			sr.Spin();
		}
	}
	
	protected Coroutine DrainSuppressionQueue()
	{
		return StartCoroutine(DrainSuppressionQueueHelper());
	}

	/// <summary>
	/// The pending check comes before popups are released, so a drain event raised during the
	/// release can still set the flag to true afterwards. If nothing is pending, the loop never
	/// runs.
	/// </summary>
	protected IEnumerator DrainSuppressionQueueHelper()
	{
		suppressionQueueDrained = (GlobalEventManager.GetInstance().SupressedEventsPending() == false);
		EventManager.OnSuppressPopup(false);

		while(suppressionQueueDrained == false)
		{
			yield return null;
		}
	}

	public IEnumerator StopSpin (int[][] reelsBySymbolIndex, ISpinResult spinResult)
	{
		// Stop timing for the reels, set before the subview starts stopping them.
		VariableReelStopTime          = 0.3f;
		yield return StartCoroutine(SubView.StopSpin(reelsBySymbolIndex, spinResult));
		yield return StartCoroutine(WaitForReelSpinCompletion());
	}

	private IEnumerator WaitForReelSpinCompletion()
	{
		//eat cycles until all reels have stopped spinning
		bool allReelsStopped = false;
		// Checks at least one frame later, even if every reel has already stopped.
		while(allReelsStopped == false) 
		{
			yield return null; //wait for the next frame
			
			allReelsStopped = true;
			for (int i = 0; i < slotReels.Length; i++) {
				SlotReel sr = slotReels[i];
				if (sr.isSpinning) {
					allReelsStopped = false;
				}
			}
		}
	}
	
	public bool IsFreeSpinMode ()
	{
		return freespinMode;
	}

	public void SetFreeSpinMode(bool isFreeSpinMode)
	{
		freespinMode = isFreeSpinMode;
	}

	IEnumerator WaitBeforeRestartingFreeSpins()
	{
		// 0.5 × 2, a one-second pause.
		yield return new WaitForSeconds(MIN_FREESPIN_TIME * 2);
		
		RestartFreeSpins();
	}

	/// <summary>
	/// The request carries the count before it is decremented. With 10 left it sends 10, then the
	/// button shows 9 while the reels spin. The error callback does nothing.
	/// </summary>
	public void SendFreeSpinRequest()
	{    
		StartCoroutine(SoundManager.GetInstance().FadeSoundEffect(SoundList.Daikoku_BgmFg, 0.5f, 1f));
		SubView.DisableSkip();

		// Cleared so a skip during this spin cannot reuse the target count from an earlier
		// retrigger.
		SubView.Retriggering = false;

		updatedRemainingFreeSpins = 0;
		
		if(IsFreeSpinMode())
		{
			StartCoroutine(updateTextBeforeFreeSpin());

		}
		
		DotNetMobileServer.GetInstance().Slots_FreeSpin( SubView.GameName(),
		                                                 requiredFreeSpinWager, 
		                                                 remainingFreeSpinCount,
		                                                 freeSpinsGiven.ToArray(),
		                                                 (spinResult)=>{
			TriggerCommonDtoEvents.TriggerAllEvents(spinResult.Common);

			// The result is written into the stored SlotsState before it is displayed.
			SubView.mostRecentResult = spinResult;
			//update the state with the most recent spin result
			var state = (SubView.metaData.GetState("SlotsState") as DorveRo.MyVegas.Mobile.Network.Models.Games.SlotsModels.State);
			if(state != null)
			{
				state.ApplySpinResult(spinResult);
			}

			StartCoroutine (HandleFreeSpinResult (spinResult));

			
		}, () => {}, SubView.GameID);

		// With 1 left, the request sends 1 and the count drops to 0, so the button shows the
		// last-spin text.
		remainingFreeSpinCount --;
		UpdateRemainingFreeSpins(remainingFreeSpinCount);

		Spin();

		DorveRo.Analytics.Singleton<DorveRo.Analytics.UniversalAnalyticsManager>.Instance.LogEventWithParameters(ConfigManager.GetAnalytics<SlotsAnalyticsConfig>().GetSlotsTrackingEvent(TrackingSlots.Slots_FreeSpin),
		                                                                                         new Dictionary<string, string>() { { "st2", SubView.GameID }, { "v", "0" } });
	}

	IEnumerator updateTextBeforeFreeSpin()
	{
		EffectsManager.GetInstance<SlotsEffectsManager>().ClearAllEffects();
		yield return new WaitForSeconds(2.2f);
	}
	
	/// <summary>
	/// When the round is not yet active, this sets the count, enters free-spin mode and sends the
	/// first request, or ends at once if the count is zero. When the round is already active, a
	/// retrigger only counts the new spins up. The music flag makes the loop start once per run;
	/// EndFreeSpins resets it.
	/// </summary>
	public IEnumerator BeginFreeSpins(int freespins)
	{
		SubView.ToggleFreeSpins(true);
		SubView.ClearPayLines ();

		MetaControllers.GetInstance().ProgressiveController.hideProgressiveContainer();

		EffectsManager.GetInstance<SlotsEffectsManager>().ClearAllEffects();

		SubView.metaSideBarController.ShowSideBar<MetaHUDItem>(false);	
		SubView.sidebarController.ShowSideBarItem(false, "LoyaltyAccumulator");
		if(!bgMusicAlreadyOn)
		{
			SoundManager.GetInstance().PlaySoundEffect(ConfigManager.Config.GetBundleForGame("RichesDaikokuProgressive"),
			                                           SoundList.Daikoku_BgmFg, 0.5f, 0f, true);
			bgMusicAlreadyOn = true;
		}
			if (!IsFreeSpinMode()) {
			if (IsAutoSpinMode())
			{
				StopAutoSpin(true);
			}

			EventManager.OnLockView(true);
			EventManager.OnHideMetaMeters();
			spinButton.messageName = "SkipButtonPressed";
			remainingFreeSpinCount = freespins;
			spinButton.SetButtonEnabledWithColor(false, SpinButtonBase.COLOR_FREESPIN);
				UpdateRemainingFreeSpins(freespins);

			SetFreeSpinMode(true);
			popsicle.gameObject.SetActive(true);
			EffectsManager.GetInstance<SlotsEffectsManager>().ClearAllEffects();
			
			if(remainingFreeSpinCount > 0)
			{
				SendFreeSpinRequest();
			}
			else
			{
				StartCoroutine(EndFreeSpins());
			}
		} else 
		{
				// Stored in a field so a skip can stop it partway through.
				RollUpSpinsIE = RollUpSpinsRemaining(freespins);
			yield return StartCoroutine(RollUpSpinsIE);
		}
		yield return null;
	}
  
	void RestartFreeSpins()
	{
		SubView.spinButton.SetColor(SpinButtonBase.COLOR_FREESPIN);
		// Passes the restored count into the normal entry path.
		StartCoroutine(BeginFreeSpins(remainingFreeSpinCount));
	}
    
	/// <summary>
	/// Fades the music for two seconds before stopping it, resets the run totals and subview flags,
	/// kills the payline cycle before leaving the handler state and free-spin mode, and shows the
	/// sidebar again last.
	/// </summary>
	public IEnumerator EndFreeSpins()
	{
		MetaControllers.GetInstance().ProgressiveController.showProgressiveContainer();

		spinButton.messageName = "SpinButtonPressed";
		SubView.DisableSkip();
		bgMusicAlreadyOn = false;
		yield return StartCoroutine(SoundManager.GetInstance().FadeSoundEffect(SoundList.Daikoku_BgmFg,0f,2f));
		SoundManager.GetInstance().StopSoundEffect(SoundList.Daikoku_BgmFg);

		SubView.ClearPayLines();

		EffectsManager.GetInstance<SlotsEffectsManager>().ClearAllEffects();

		EffectsManager.GetInstance<SlotsEffectsManager>().TriggerFreeSpinEffects(spinButton.gameObject,SubView.GameName(), false);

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
		SetFreeSpinMode(false);
		SubView.metaSideBarController.ShowSideBar<MetaHUDItem>(true);	
		SubView.sidebarController.ShowSideBarItem(true, "LoyaltyAccumulator");
	}
	/// <summary>
	/// Shows "FREE SPINS n". At zero or below it switches to "LAST FREE SPIN" with the texts moved.
	/// Because the count drops before each spin, zero means the spin now running is the last one.
	/// </summary>
	protected void UpdateRemainingFreeSpins(int remaining)
	{
		spinButton.SetTypeText("FREE");
		spinButton.SetSpinText("SPINS");
		spinButton.SetAmount(remaining);
		spinButton.spinText.transform.localPosition = new Vector3(-8f, 20f, -2f);
		spinButton.typeText.transform.localPosition = new Vector3(-8f, 86f, -2f);
		
		if(remaining <= 0)
		{
			UnityEngine.Debug.Log("SDLKFJSLKDFJ");
			spinButton.SetTypeText("LAST\nFREE");
			spinButton.SetSpinText("SPIN");	
			
			spinButton.typeText.transform.localPosition = new Vector3(-8f, 16f, -2f);
			spinButton.spinText.transform.localPosition = new Vector3(-8f, -60f, -2f);
		}
	}

	/// <summary>
	/// The award is added to the real count up front, so it is already correct if the count-up is
	/// stopped. For example, with 3 left and an award of 5 the count becomes 8 and the button shows
	/// 4 to 8, one step every 0.13 s, then pauses one second.
	/// </summary>
	private IEnumerator RollUpSpinsRemaining(int freespins)
	{
		int spins = remainingFreeSpinCount;
		remainingFreeSpinCount += freespins;
		
		while(spins < remainingFreeSpinCount)
		{
			spins++;
			SoundManager.GetInstance().PlaySoundEffect("main", SoundList.garvetra_FreeGameCountUp, 0.13f,0f, false, true);
			UpdateRemainingFreeSpins(spins);

			yield return new WaitForSeconds(0.13f);
		}	
		
		UpdateRemainingFreeSpins(remainingFreeSpinCount);
		
		yield return new WaitForSeconds(1.0f);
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
	/// The win event logged depends on whether the progressive is qualified. The blocking-bonus
	/// flag is recorded first because DisplaySparkleSpinResult reads it later.
	/// </summary>
	public IEnumerator HandleSpinResult(ISpinResult spinResult)
	{

		if(spinResult.TotalPayout > 0)
		{
			if(MetaControllers.GetInstance().ProgressiveController.progressiveIsQualified())
			{
				DorveRo.Analytics.Singleton<DorveRo.Analytics.UniversalAnalyticsManager>.Instance.LogEventWithParameters(ConfigManager.GetAnalytics<SlotsAnalyticsConfig>().GetSlotsTrackingEvent(TrackingSlots.Slots_ReelWinProgressive),
				                                                                                         new Dictionary<string, string>() { { "st2", SubView.GameID }, { "v", spinResult.TotalPayout.ToString() } });
			}
			else
			{
				DorveRo.Analytics.Singleton<DorveRo.Analytics.UniversalAnalyticsManager>.Instance.LogEventWithParameters(ConfigManager.GetAnalytics<SlotsAnalyticsConfig>().GetSlotsTrackingEvent(TrackingSlots.Slots_ReelWin),
				                                                                                         new Dictionary<string, string>() { { "st2", SubView.GameID }, { "st3", "Free Spin" }, { "v", spinResult.TotalPayout.ToString() } });
			}
		}

		SubView.SpinCompleteHandler.blockingBonusInProgress = SubView.CheckBlockingBonusEvents(spinResult.BonusComponents);
		
		while(Time.time - spinStartTime < MIN_SPIN_TIME)
		{
			yield return null;
		}

		yield return StartCoroutine(StopSpin(spinResult.ReelsBySymbolIndex, spinResult));
		
		SubView.OnSpinComplete();
		// Held popups are released only after the reels have stopped and before any win is shown.
		yield return DrainSuppressionQueue();
		
		yield return StartCoroutine(DisplaySpinResults(spinResult));

		yield return StartCoroutine(DisplaySparkleSpinResult(spinResult));
	}

	/// <summary>
	/// On the last spin, EndFreeSpins runs alongside a 4 s wait, and then the final result's
	/// payline cycle is started again.
	/// </summary>
	public virtual IEnumerator HandleFreeSpinResult (ISpinResult spinResult)
	{
		yield return StartCoroutine(HandleSpinResult(spinResult));

		if(remainingFreeSpinCount > 0)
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
	/// PLW is read in groups of three with the amount in the middle slot. For example {a, 50, b, c,
	/// 20, d} gives 70. Without sparkle remaps, the message shows that sum; with them, it shows
	/// TotalPayout and only when PLW has entries.
	/// </summary>
	protected virtual IEnumerator DisplaySpinResults(ISpinResult spinResult)
	{
		if(((RichesDaikokuProgressiveSpinResult)spinResult).PossibleSparkleTransformSymbolRemaps.Any() == false)
		{
			spinButton.SetButtonEnabled(true);
			SubView.EnableSkip();
			spinButton.messageName = "FastForward";
			
			if (spinResult.PLW.Any() == false)
			{
				if(IsAutoSpinMode()==false && IsFreeSpinMode()==false)
					SubView.LoopIdleMessages();
			}
			else
			{
				SubView.EnableSkip();
				long normalPaylines = 0;
				for(var i=0; i<spinResult.PLW.Length; i+=3)
				{
					normalPaylines += spinResult.PLW[i+1];
				}
				popsicle.SetMessage("Win: " + Util.formatNumber(normalPaylines));
			}
		}
		else
		{
			if(spinResult.PLW.Any())
			{
				SubView.EnableSkip();
				spinButton.messageName = "FastForward";
				
				long normalPaylines = 0;
				for(var i=0; i<spinResult.PLW.Length; i+=3)
				{
					normalPaylines += spinResult.PLW[i+1];
				}
				popsicle.SetMessage("Win: " + Util.formatNumber(spinResult.TotalPayout));
			}
		}


		
		SetSpinning(false);


		// Sparkle lines take priority over plain lines. In either case TotalPayout is added to the
		// run total only while in free-spin mode.
		if(((RichesDaikokuProgressiveSpinResult)spinResult).SparklePLW.Count() > 0)
		{
			if(IsFreeSpinMode())
			{
				freeSpinWinTotal += spinResult.TotalPayout;
			}
			
			RichesDaikokuProgressiveSlotSubView view = SubView;
			
			if(((RichesDaikokuProgressiveSpinResult)spinResult).PossibleSparkleTransformSymbolRemaps.Any())
			{
				view.SparkleHappened = true;
			}
			StartCoroutine(SoundManager.GetInstance().FadeSoundEffect(SoundList.Daikoku_BgmFg,0f,1f));

			// Started on the subview's coroutainer, so this component's StopAllCoroutines does not
			// stop the payline display.
			yield return view.coroutainer.StartCoroutine(view.ShowAllPaylineWin(spinResult));
		}
		else if(spinResult.PLW.Any())
		{
			StartCoroutine(SoundManager.GetInstance().FadeSoundEffect(SoundList.Daikoku_BgmFg,0f,1f));
		
			if(IsFreeSpinMode())
			{
				freeSpinWinTotal += spinResult.TotalPayout;
			}

			SubView.CalculateOffset(spinResult);
			RichesDaikokuProgressiveSlotSubView RichesDaikokuProgressiveView = SubView;
			yield return RichesDaikokuProgressiveView.coroutainer.StartCoroutine(RichesDaikokuProgressiveView.ShowAllPaylineWin(spinResult));
		}

		yield return StartCoroutine(SpinResultHelper(spinResult));
		SlotsEventManager.OnSpinComplete(true);
	}

	/// <summary>
	/// The button stays off while the sparkle animation plays. With no blocking bonus, the message
	/// adds each sparkle amount to TotalPayout and also to the run total. For example, a payout of
	/// 100 with sparkle amounts 30 and 20 shows "Win: 150" and adds 50.
	/// </summary>
	protected virtual IEnumerator DisplaySparkleSpinResult (ISpinResult spinResult)
	{
		SubView.Skip = false;
		spinButton.SetButtonEnabledWithColor(false, SpinButtonBase.COLOR_INACTIVE);
		spinButton.messageName = "SkipButtonPressed";
		SlotsEventManager.OnSpinComplete(true);

		yield return StartCoroutine(SubView.SparkleAnimation(spinResult));
		


		if(SubView.SpinCompleteHandler.blockingBonusInProgress == false)
		{
			spinButton.SetButtonEnabledWithColor(false, SpinButtonBase.COLOR_INACTIVE);
			
			if (((RichesDaikokuProgressiveSpinResult)spinResult).SparklePLW.Any() == false)
			{
				if(IsAutoSpinMode()==false && IsFreeSpinMode()==false)
				SubView.LoopIdleMessages();
			}
			else
			{
				long[] SPLWs = ((RichesDaikokuProgressiveSpinResult)spinResult).SparklePLW;
				long normalPaylines = spinResult.TotalPayout;

				for(var i=0; i<SPLWs.Length; i+=3)
				{
					normalPaylines += SPLWs[i+1];
					freeSpinWinTotal += SPLWs[i+1];
				}
				popsicle.SetMessage("Win: " + Util.formatNumber(normalPaylines));
			}
		}


		
		SetSpinning(false);


		// Captures this result so that either the wrap-up below or a skip starts its bonus
		// choreography.
		skipCoreographyWrapUp = () => {
			bonusChoreographyRoutine = StartCoroutine(BonusChoreography(spinResult));	
		};

		yield return StartCoroutine(SubView.ShowBonusTriggeredAnims(spinResult));
		yield return StartCoroutine(SubView.SpinCompleteHandler.HandleBonusEvents(spinResult));

		if(((RichesDaikokuProgressiveSpinResult)spinResult).SparklePLW.Count() > 0 || ((RichesDaikokuProgressiveSpinResult)spinResult).PossibleScatterPayWin.Any())
		{
			SubView.EnableSkip();
			SubView.CalculateOffset(spinResult);
			RichesDaikokuProgressiveSlotSubView lotusView = SubView;
			yield return lotusView.coroutainer.StartCoroutine(lotusView.ShowAllSparklePaylineWin(spinResult as RichesDaikokuProgressiveSpinResult));
		}
		

		// On the normal path the choreography starts here, without being awaited.
		WrapUpSkipChoreography();

		yield return StartCoroutine(SubView.StartSparklePaylineCycle(spinResult));
		SlotsEventManager.OnSpinComplete(true);

	}

	/// <summary>
	/// Each triggered instant free-spin award is recorded, its wager replaces the current one and
	/// the target count is set. For example, 4 left plus an award of 5 gives 9. BeginFreeSpins then
	/// counts up to it.
	/// </summary>
	public virtual IEnumerator HandleBonusResult (ISpinResult spinResult)
	{
		foreach (ISlotsModelComponent component in spinResult.BonusComponents)
		{
			if (component is DorveRo.MyVegas.Mobile.Network.Models.Games.Slots.Components.InstantFreeSpinsModel.InstantFreeSpinsSpinResult && ((SlotsBonusComponent)component).HasTriggered())
			{
				DorveRo.MyVegas.Mobile.Network.Models.Games.Slots.Components.InstantFreeSpinsModel.InstantFreeSpinsSpinResult fsComponent = (DorveRo.MyVegas.Mobile.Network.Models.Games.Slots.Components.InstantFreeSpinsModel.InstantFreeSpinsSpinResult)component;
				freeSpinsGiven.Add(fsComponent.FreeSpinsTriggerInstant.NumFreeSpins);
				requiredFreeSpinWager = fsComponent.FreeSpinsTriggerInstant.RequiredWager;

				updatedRemainingFreeSpins = remainingFreeSpinCount + fsComponent.FreeSpinsTriggerInstant.NumFreeSpins;
				yield return StartCoroutine(BeginFreeSpins(fsComponent.FreeSpinsTriggerInstant.NumFreeSpins));
			}
		}

		yield return null;
	}
  
	public void Enter ()
	{
	}
	
	public void Exit ()
	{
		// Puts back the MPF reel strips when this controller is left.
		SubView.AssignReelStrips(ReelStripType.MPF_REELS);
	}
	
	public bool TryStartAutoSpin (int autospins)
	{	
		// Auto-spin is not supported in this mode, so IsAutoSpinMode reports false and the
		// auto-spin checks in this class never pass.
		return false;
	}

	public bool IsAutoSpinMode()
	{
		return false;
	}
	
	public void StopAutoSpin (bool preserve = false)
	{
	}
	
	public void RestartAutoSpins ()
	{
		// Only raises spin-complete.
		SlotsEventManager.OnSpinComplete(true);
	}
	
	public void EndAutoSpins ()
	{
	}
	
	public bool WillExitAutoSpinMode ()
	{
		return false;
	}
	
	public void OnViewWillDisappear ()
	{
	}
}
