/*
 * Drives a slot game's free-spin round, from entry through each server-driven spin to the payout
 * display and exit. BeginFreeSpins either enters the round, or rolls the counter up when free
 * spins are won again mid-round. Each SendFreeSpinRequest spends one spin, asks the server for a
 * result and spins the reels; the server callback runs HandleFreeSpinResult. That stops the reels,
 * shows normal and sparkle wins and bonus events, then sends the next request or calls
 * EndFreeSpins. Counters, the skip wrap-up delegate and the roll-up routine are shared fields, so
 * skipping and retriggering go through the same state.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using DorveRo.MyVegas.Mobile.Network.Models.Games.SlotsModels;
using DorveRo.MyVegas.Mobile.Network.Models.Games.Garvetra;
using DorveRo.Analytics;
using RichesWithDaikokuSlotsModels = DorveRo.MyVegas.Mobile.Network.Models.Games.Garvetra.RichesWithDaikokuSlotsModels;

public class RichesWithDaikokuFreeSpinController : MonoBehaviour, ISpinController
{
	protected const float MIN_SPIN_TIME = 1.0f;
	protected const float MIN_FREESPIN_TIME = 0.5f;
	protected const float MIN_AUTOSPIN_TIME = 0.5f;

	protected const float PAYLINE_CYCLE_DISPLAY_TIME = 1.0f;
	protected const float PAYLINE_SHOW_ALL_DISPLAY_TIME = 1.0f;
	protected const float PAYLINE_FREESPIN_SHOW_ALL_DISPLAY_TIME = 0.5f;

	protected const float MPF_SCALE_INTERVAL = 4.5f;
	protected const float SUBVIEW_HUD_ITEM_DELAY_INTERVAL = 2.0f;

	protected const float REEL_SPACING = 330.0f;
	protected const float REELS_X_OFFSET = -657.0f;
	protected const float REELS_Y_OFFSET = 626.0f;
	
	protected float reelSpacing = REEL_SPACING;
	protected float reelsXOffset = REELS_X_OFFSET;
	protected float reelsYOffset = REELS_Y_OFFSET;

	protected RichesWithDaikokuSlotSubView SubView;
	protected Popsicle popsicle;
	protected SpinButton spinButton;

	protected int NUMBER_OF_PAYLINES = 30; 

	protected SlotReel[] slotReels;
	protected float spinStartTime;
	protected bool isSpinning;

	/// <summary>
	/// Set only when Initialize restores an unfinished round from saved state.
	/// </summary>
	protected bool recoveringFreeSpinMode;
	protected bool freespinMode;
	protected bool willEnterBonusGame;
	protected int remainingFreeSpinCount;
	/// <summary>
	/// Spin total after a retrigger, set in HandleBonusResult. SkipCoreography copies it into
	/// remainingFreeSpinCount, and SendFreeSpinRequest resets it to 0.
	/// </summary>
	protected int updatedRemainingFreeSpins;
	protected int remainingAutoSpinCount;
	/// <summary>
	/// Wager sent with every free-spin request; it comes from saved state or from the latest
	/// trigger.
	/// </summary>
	protected long requiredFreeSpinWager;
	/// <summary>
	/// Running payout for the current round; EndFreeSpins resets it to 0.
	/// </summary>
	protected long freeSpinWinTotal;
	
	public float VariableReelStopTime { get; set; }
	
	/// <summary>
	/// Free-spin awards in this round, one entry per trigger, sent with each request. EndFreeSpins
	/// replaces it with an empty list.
	/// </summary>
	protected List<int> freeSpinsGiven = new List<int>();
	
	protected Material paylineMaterial;
	
	protected int resultIndex;
	
	/// <summary>
	/// Set by OnSuppressionQueueDrained; DrainSuppressionQueueHelper polls it each frame.
	/// </summary>
	protected bool suppressionQueueDrained = false;
	
	protected int wrongGameSpinCounter = 0;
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
	
	/// <summary>
	/// Built in DisplaySparkleSpinResult to start BonusChoreography. WrapUpSkipChoreography runs it
	/// at most once and clears it, so either a skip or the normal end of the result display starts
	/// the choreography.
	/// </summary>
	private System.Action SkipCoreographyWrapUp;
	/// <summary>
	/// The coroutine that delegate started; SkipCoreography waits on it.
	/// </summary>
	private Coroutine bonusChoreographyRoutine;
	/// <summary>
	/// Guards BeginFreeSpins so a retrigger does not start the background loop a second time;
	/// EndFreeSpins clears it.
	/// </summary>
	private bool BGMusicOn;
	
	public RichesWithDaikokuFreeSpinController()
	{

	}

	public int freeSpinSymbolsAccumulated
	{
		get;
		private set;
	}
	
	protected static int static_RESUME_AUTOSPIN_COUNT = 0;
	/// <summary>
	/// The counter roll-up started on a retrigger, kept so SkipCoreography can stop it.
	/// </summary>
	private IEnumerator RollUpSpinsIE;

	/// <summary>
	/// Waits a frame, switches the reels to free-spin strips, then restarts the round after
	/// MIN_SPIN_TIME, using the remaining count restored by Initialize.
	/// </summary>
	public IEnumerator PlayOpeningAnimation()
	{
		yield return null;
		SubView.AssignReelStrips(ReelStripType.FREESPIN_REELS);
		StartCoroutine(WaitBeforeRestartingFreeSpins()); // Enable this to start freespins again after close / re-open
	}

	/// <summary>
	/// The subview must be the game's own subview type, or the cast throws. Round state is restored
	/// only from the first FreeSpinState entry, and only when it still has spins left.
	/// </summary>
	public virtual void Initialize(SlotsSubView subview, DorveRo.MyVegas.Mobile.Network.Models.Games.SlotsModels.State slotsState)
	{
		SubView = ((RichesWithDaikokuSlotSubView)subview);
		// Subscribed here because DrainSuppressionQueueHelper relies on this event to leave its
		// wait loop.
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
	/// Caches reels, message display and spin button from the subview. Later methods use these
	/// fields without null checks, so this must run before any spin.
	/// </summary>
	public void Activate()
	{
		slotReels = SubView.SlotReels;
		popsicle = SubView.GetPopsicle();
		spinButton = SubView.spinButton;
	}
	
	public virtual IEnumerator SpinResultHelper(ISpinResult spinResult)
	{
		//[EVENT][DORVERO][78 : SPIN_RESULT_CYCLE_PAYLINES] Cycle paylines
		yield return StartCoroutine(SubView.StartPaylineCycle(spinResult));
	}
	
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
		SubView.spinButton.SetTypeText( string.Empty );
		SubView.spinButton.SetSpinText( "SPIN" );
		SubView.spinButton.SetAmount( SubView.GetSpinCost() );
	}
	
	public void SpinButtonPressed()
	{
	}

	/// <summary>
	/// Only redraws the remaining-spin count on the button; it does not change whether the button
	/// is enabled.
	/// </summary>
	public void DisableSpinButton()
	{
		UpdateRemainingFreeSpins(remainingFreeSpinCount);
	}

	private void WrapUpSkipChoreography()
	{
		if (SkipCoreographyWrapUp != null)
		{
			SkipCoreographyWrapUp();
			SkipCoreographyWrapUp = null;
		}
	}

	/// <summary>
	/// Stops every coroutine this component started, then runs the pending wrap-up, which may start
	/// BonusChoreography again under a new handle. The frame yield lets it begin before it is
	/// awaited. The round then continues from the count, which is corrected first when the skip hit
	/// a retrigger.
	/// </summary>
	public IEnumerator SkipCoreography()
	{
		StopAllCoroutines();
		bonusChoreographyRoutine = null;
		WrapUpSkipChoreography();
		yield return null;
		if(bonusChoreographyRoutine != null)
		{
			yield return bonusChoreographyRoutine;
		}
		//if retriggering stop the roll up
		if(SubView.Retriggering)
		{
			if(RollUpSpinsIE != null)
			{
				StopCoroutine(RollUpSpinsIE);
			}

			// The wrap-up waited for above has run the roll-up; the count is set to the total computed
			// in HandleBonusResult; SendFreeSpinRequest resets updatedRemainingFreeSpins to 0, so
			// this only holds between a retrigger and the next request.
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
	/// Runs bonus events, then the active spin controller's HandleBonusResult, in that order; a
	/// retrigger updates counters inside the second step.
	/// </summary>
	private IEnumerator BonusChoreography(ISpinResult spinResult)
	{
		yield return StartCoroutine(SubView.SpinCompleteHandler.HandleBonusEvents(spinResult));
		yield return StartCoroutine(SubView.CurrentSpinController.HandleBonusResult(spinResult));
	}
	
	/// <summary>
	/// Each reel must have a child at this exact path, or Find returns null and the loop throws.
	/// The view lock and popup suppression set here are lifted later: DrainSuppressionQueueHelper
	/// re-enables popups after the reels stop.
	/// </summary>
	public void Spin()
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
		
		SubView.StopLoopingMessages();
		popsicle.SetMessage( GetFreeSpinMessage() );

		// Stops every coroutine on this component, including any result display still running, and
		// the coroutine that called this method when it was called from one.
		StopAllCoroutines();
		StartCoroutine(SpinHelper());
		EffectsManager.GetInstance<SlotsEffectsManager>().ClearAllEffects();
	}

	/// <summary>
	/// The payline cycle is fully killed before any reel starts, so old win highlights do not show
	/// on spinning reels.
	/// </summary>
	private IEnumerator SpinHelper()
	{
		resultIndex++;
		
		//[EVENT][DORVERO][80 : SPIN_BUTTON_CONTROLLER_SPINRESULT_ANIMATOR_KILLPAYLINECYCLE_2] killing payline cycle perhaps plays symbol animations
		yield return StartCoroutine(SubView.KillPaylineCycle());
		
		foreach(SlotReel sr in slotReels)
		{
			sr.Spin();
		}
	}
	
	protected Coroutine DrainSuppressionQueue()
	{
		return StartCoroutine(DrainSuppressionQueueHelper());
	}
	
	/// <summary>
	/// If nothing is pending, the flag starts true and the loop exits at once. Otherwise it waits
	/// frame by frame until the drained event sets the flag.
	/// </summary>
	protected IEnumerator DrainSuppressionQueueHelper()
	{
		suppressionQueueDrained = !GlobalEventManager.GetInstance().SupressedEventsPending();
		EventManager.OnSuppressPopup(false);
		while(!suppressionQueueDrained)
		{
			yield return null;
		}
	}
	
	/// <summary>
	/// Sets the reel stop timing, lets the subview stop the reels on the server's symbols, then
	/// polls until every reel reports it has stopped.
	/// </summary>
	public IEnumerator StopSpin(int[][] reelsBySymbolIndex, ISpinResult spinResult)
	{
		VariableReelStopTime = .30f;
		
		//[EVENT][DORVERO][92 : SPIN_BUTTON_CONTROLLER_SUBVIEW_STOPSPIN_30] 
		yield return StartCoroutine(SubView.StopSpin(reelsBySymbolIndex, spinResult));
		
		yield return StartCoroutine(WaitForReelSpinCompletion());
	}
	
	/// <summary>
	/// Yields before each check, so it always takes at least one frame. A single reel still
	/// spinning keeps it waiting for another frame.
	/// </summary>
	private IEnumerator WaitForReelSpinCompletion()
	{
		bool allReelsStopped = false;
		while(!allReelsStopped)
		{
			yield return null;
			allReelsStopped = true;
			for(int i=0; i<slotReels.Length; i++)
			{
				SlotReel sr = slotReels[i];
				if(sr.isSpinning)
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

	public void SetFreeSpinMode( bool isFreeSpinMode )
	{
		freespinMode = isFreeSpinMode;
	}
	
	private IEnumerator WaitBeforeRestartingFreeSpins()
	{
		yield return new WaitForSeconds(MIN_SPIN_TIME);
		RestartFreeSpins();
	}
	
	/// <summary>
	/// Resets retrigger state, then makes the server request. The count is decremented and the
	/// reels spin right after the request is issued, without waiting for the callback. The callback
	/// applies the result to the stored slots state when one exists, then starts
	/// HandleFreeSpinResult.
	/// </summary>
	public void SendFreeSpinRequest()
	{
		StartCoroutine(SoundManager.GetInstance().FadeSoundEffect(SoundList.Daikoku_BgmFg, 0.5f, 1f));
		SubView.DisableSkip();
		SubView.Retriggering = false;
		updatedRemainingFreeSpins = 0;//reset
		if(IsFreeSpinMode())
		{
			StartCoroutine( updateTextBeforeFreeSpin() );
		}
		
		//[EVENT][DORVERO][3 : FREE_SPIN_SPIN_INIT] 
		DotNetMobileServer.GetInstance().Slots_FreeSpin(SubView.GameName(), requiredFreeSpinWager, remainingFreeSpinCount, freeSpinsGiven.ToArray(), delegate(ISpinResult spinResult){
			TriggerCommonDtoEvents.TriggerAllEvents(spinResult.Common);
			
			SubView.mostRecentResult = spinResult;
			
			DorveRo.MyVegas.Mobile.Network.Models.Games.SlotsModels.State spinState = (DorveRo.MyVegas.Mobile.Network.Models.Games.SlotsModels.State)SubView.metaData.GetState("SlotsState");
			if(spinState != null)
			{
				spinState.ApplySpinResult(spinResult);
			}
			StartCoroutine( HandleFreeSpinResult(spinResult));	
		}, delegate() {}, SubView.GameID);
		// The button shows the spins left after this one. With 1 left the count becomes 0 and
		// UpdateRemainingFreeSpins switches to the last-spin layout.
		remainingFreeSpinCount--;
		UpdateRemainingFreeSpins(remainingFreeSpinCount);
		Spin();
		
		SlotsTrackingEvent freeSpinEvent = ConfigManager.GetAnalytics<SlotsAnalyticsConfig>().GetSlotsTrackingEvent(TrackingSlots.Slots_FreeSpin);
		Dictionary<string, string> fsParameters = new Dictionary<string, string>();
		fsParameters.Add("st2", SubView.GameID);
		fsParameters.Add("v", "0");
		UniversalAnalyticsManager.Instance.LogEventWithParameters( freeSpinEvent, fsParameters );
	}

	private IEnumerator updateTextBeforeFreeSpin()
	{
		EffectsManager.GetInstance<SlotsEffectsManager>().ClearAllEffects();
		yield return new WaitForSeconds(2.2f);
	}
	
	/// <summary>
	/// When not yet in free-spin mode it locks the view, sets the count and sends the first
	/// request; with zero spins it ends the round at once. When already in the round this is a
	/// retrigger: the award is added through the animated roll-up, and the caller waits for it to
	/// finish.
	/// </summary>
	public IEnumerator BeginFreeSpins(int freespins)
	{
		SubView.ToggleFreeSpins(true);
		SubView.ClearPayLines();
		EffectsManager.GetInstance<SlotsEffectsManager>().ClearAllEffects();
		SubView.metaSideBarController.ShowSideBar<MetaHUDItem>(false);
		SubView.sidebarController.ShowSideBarItem(false, "LoyaltyAccumulator");

		if(!BGMusicOn)
		{
			SoundManager.GetInstance().PlaySoundEffect(ConfigManager.Config.GetBundleForGame("RichesWithDaikoku"), SoundList.Daikoku_BgmFg, 0.5f, 0f, true, true, null);
			BGMusicOn = true;
		}

		if(!IsFreeSpinMode())
		{
			// IsAutoSpinMode always returns false in this controller, so this branch never runs
			// here.
			if(IsAutoSpinMode())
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

	private void RestartFreeSpins()
	{
		SubView.spinButton.SetColor( SpinButtonBase.COLOR_FREESPIN );
		StartCoroutine(BeginFreeSpins(remainingFreeSpinCount));
	}
	
	/// <summary>
	/// Fades the round's background loop to silence over two seconds before stopping it. It then
	/// resets the round's counters and flags, returns the idle message loop, leaves the
	/// spin-complete state, and shows the side bars hidden by BeginFreeSpins.
	/// </summary>
	public IEnumerator EndFreeSpins()
	{
		spinButton.messageName = "SpinButtonPressed";
		SubView.DisableSkip();
		BGMusicOn = false;
		yield return StartCoroutine(SoundManager.GetInstance().FadeSoundEffect(SoundList.Daikoku_BgmFg, 0f, 2f));
		SoundManager.GetInstance().StopSoundEffect(SoundList.Daikoku_BgmFg);
		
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
		
		//[EVENT][DORVERO][93 : KILL_PAYLINE_CYCLE_PERHAPS_PLAYS_SYMBOL_ANIMATIONS_2]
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
	/// Sets the normal "FREE / SPINS" layout first, then replaces it at zero or below with the
	/// last-spin wording and different text positions.
	/// </summary>
	protected void UpdateRemainingFreeSpins(int remaining)
	{
		spinButton.SetTypeText( "FREE" );
		spinButton.SetSpinText( "SPINS" );
		spinButton.SetAmount(remaining);
		spinButton.spinText.transform.localPosition = new Vector3(-8f, 20f, -2f);
		spinButton.typeText.transform.localPosition = new Vector3(-8f, 86f, -2f);
		if (remaining <= 0)
		{
			Debug.Log("SDLKFJSLKDFJ");
			spinButton.SetTypeText("LAST\nFREE");
			spinButton.SetSpinText("SPIN");
			spinButton.typeText.transform.localPosition = new Vector3(-8f, 16f, -2f);
			spinButton.spinText.transform.localPosition = new Vector3(-8f, -60f, -2f);
		}
	}

	/// <summary>
	/// Adds the award to the count, then shows it rising one step at a time. Example: 3 remaining
	/// and 5 awarded shows 4, 5, 6, 7, 8 at 0.13 seconds each, then holds the final value for one
	/// second.
	/// </summary>
	private IEnumerator RollUpSpinsRemaining(int freespins) {		
		
		var spins = remainingFreeSpinCount;
		remainingFreeSpinCount += freespins;
		while(spins < remainingFreeSpinCount) {
			spins ++;
			SoundManager.GetInstance().PlaySoundEffect("main", SoundList.garvetra_FreeGameCountUp, 0.13f, 0f, false, true, null);
			UpdateRemainingFreeSpins( spins );
			yield return new WaitForSeconds(0.13f);
		}
		
		//[EVENT][DORVERO][9 : COIN_MONEY_BAG_ROLLUP_COMPLETE] 
		UpdateRemainingFreeSpins( remainingFreeSpinCount );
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
	/// Logs a win event for any positive payout, choosing the event by progressive qualification.
	/// The reels keep spinning until at least MIN_SPIN_TIME has passed since SetSpinning(true);
	/// they are then stopped and popups released. Normal results are shown before sparkle results.
	/// </summary>
	public IEnumerator HandleSpinResult(ISpinResult spinResult)
	{
		if(spinResult.TotalPayout > 0)
		{
			if(MetaControllers.GetInstance().ProgressiveController.progressiveIsQualified())
			{
				SlotsTrackingEvent slotsGameProgressiveWin = ConfigManager.GetAnalytics<SlotsAnalyticsConfig>().GetSlotsTrackingEvent(TrackingSlots.Slots_ReelWinProgressive);
				Dictionary<string, string> progressiveWinParameters = new Dictionary<string, string>();
				progressiveWinParameters.Add("st2", SubView.GameID);
				progressiveWinParameters.Add("v", spinResult.TotalPayout.ToString());
				UniversalAnalyticsManager.Instance.LogEventWithParameters( slotsGameProgressiveWin, progressiveWinParameters );
			}
			else
			{
				SlotsTrackingEvent slotsGameCoinReelWin = ConfigManager.GetAnalytics<SlotsAnalyticsConfig>().GetSlotsTrackingEvent(TrackingSlots.Slots_ReelWin);
				Dictionary<string, string> reelWinParameters = new Dictionary<string, string>();
				reelWinParameters.Add("st2", SubView.GameID);
				reelWinParameters.Add("st3", "Free Spin");
				reelWinParameters.Add("v", spinResult.TotalPayout.ToString());
				UniversalAnalyticsManager.Instance.LogEventWithParameters( slotsGameCoinReelWin, reelWinParameters );
			}
		}
		
		// Set before the display steps so DisplaySparkleSpinResult can tell whether a blocking
		// bonus will follow.
		SubView.SpinCompleteHandler.blockingBonusInProgress = SubView.CheckBlockingBonusEvents(spinResult.BonusComponents);
		
		while( Time.time - spinStartTime < MIN_SPIN_TIME)
		{
			yield return null;
		}
		yield return StartCoroutine(StopSpin(spinResult.ReelsBySymbolIndex, spinResult));
		
		//[EVENT][DORVERO][15 : REEL_ANIMATOR_HANDLESPINRESULT_REEL_WIN_ASSIGNED] reels stop
		SubView.OnSpinComplete();
		
		yield return DrainSuppressionQueue();	
		
		//[EVENT][DORVERO][17 : SPIN_COMPLETE]
		yield return StartCoroutine(DisplaySpinResults(spinResult));

		yield return StartCoroutine(DisplaySparkleSpinResult(spinResult));
	}
	
	/// <summary>
	/// Each result either sends the next request, which continues the loop, or ends the round.
	/// After the end it waits four seconds and then starts the payline cycle for the last result.
	/// </summary>
	public virtual IEnumerator HandleFreeSpinResult(ISpinResult spinResult)
	{
		//[EVENT][DORVERO][5 : FREESPIN_PLAYMANAGER_FREESPIN_SERVER_MANAGER_GET_RESULT] 
		yield return StartCoroutine(HandleSpinResult(spinResult));		
		if (remainingFreeSpinCount > 0)
		{		
			//[EVENT][DORVERO][4 : FREESPIN_SERVER_MANAGER_FREESPIN_COUNTER] server manager decrements free spin counter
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
	/// The result must be this game's SpinResult type, or the cast throws. PLW is read in groups of
	/// three and only the middle value of each group is summed. Example: {x, 500, y, z, 250, w}
	/// gives 750. With sparkle remaps pending, the button is not re-enabled here. Sparkle wins take
	/// the first payline display branch, before plain payline wins.
	/// </summary>
	protected virtual IEnumerator DisplaySpinResults(ISpinResult spinResult)
	{
		RichesWithDaikokuSlotsModels.SpinResult daikokuSpinResult = (RichesWithDaikokuSlotsModels.SpinResult)spinResult;
		if (!daikokuSpinResult.PossibleSparkleTransformSymbolRemaps.Any())
		{
			
			spinButton.SetButtonEnabled(true);
			SubView.EnableSkip();
			spinButton.messageName = "FastForward";
			if(!spinResult.PLW.Any())
			{
				if( !IsAutoSpinMode() && !IsFreeSpinMode() )
				{
					SubView.LoopIdleMessages();
				}
			}
			else
			{
				SubView.EnableSkip();
				long normalPaylines = 0;
				for( int i = 0; i < spinResult.PLW.Length ; i = i + 3 )
				{
					normalPaylines += spinResult.PLW[i+1];
				}
				
				popsicle.SetMessage( "Win: " + Util.formatNumber(normalPaylines) );
			}
		}
        else if (spinResult.PLW.Any())
        {
			SubView.EnableSkip();
			spinButton.messageName = "FastForward";
			long normalPaylines = 0;
			for( int i = 0; i < spinResult.PLW.Length ; i = i + 3 )
			{
				normalPaylines += spinResult.PLW[i+1];
			}
			popsicle.SetMessage( "Win: " + Util.formatNumber(spinResult.TotalPayout) );
		}
		SetSpinning(false);
		if(daikokuSpinResult.SparklePLW.Count() > 0)
		{
			if(IsFreeSpinMode())
			{
				// TotalPayout is added once here, in whichever branch shows the wins; sparkle
				// amounts are added later in DisplaySparkleSpinResult.
				freeSpinWinTotal += spinResult.TotalPayout;
			}
			RichesWithDaikokuSlotSubView view = SubView;
			if(daikokuSpinResult.PossibleSparkleTransformSymbolRemaps.Any())
			{
				// Sparkle remaps are recorded on the subview before its payline display runs.
				view.SparkleHappened = true;
			}

			StartCoroutine(SoundManager.GetInstance().FadeSoundEffect(SoundList.Daikoku_BgmFg, 0f, 1f));
			yield return view.coroutainer.StartCoroutine(view.ShowAllPaylineWin(spinResult));
		}
		else if (spinResult.PLW.Any())
		{
			StartCoroutine(SoundManager.GetInstance().FadeSoundEffect(SoundList.Daikoku_BgmFg, 0f, 1f));
			if(IsFreeSpinMode())
			{
				freeSpinWinTotal += spinResult.TotalPayout;
			}
			SubView.CalculateOffset(spinResult);
			RichesWithDaikokuSlotSubView view = SubView;

			yield return view.coroutainer.StartCoroutine(view.ShowAllPaylineWin(spinResult));
			
		}
		yield return StartCoroutine(SpinResultHelper(spinResult));
		
		SlotsEventManager.OnSpinComplete(true);			
	}

	// Show free spin results of payline wins
	protected virtual IEnumerator DisplaySparkleSpinResult(ISpinResult spinResult)
	{
		RichesWithDaikokuSlotsModels.SpinResult daikokuSpinResult = (RichesWithDaikokuSlotsModels.SpinResult)spinResult;

		//Don't Allow skipping until Sparkle Results finish.
		SubView.Skip = false;

		spinButton.SetButtonEnabledWithColor(false, SpinButtonBase.COLOR_INACTIVE);
		spinButton.messageName = "SkipButtonPressed";

		SlotsEventManager.OnSpinComplete(true);
		
		yield return StartCoroutine(SubView.SparkleAnimation(spinResult));

        if (!SubView.SpinCompleteHandler.blockingBonusInProgress)
        {
            spinButton.SetButtonEnabledWithColor(false, SpinButtonBase.COLOR_INACTIVE);
            if (!daikokuSpinResult.SparklePLW.Any())
            {
                if (!IsAutoSpinMode() && !IsFreeSpinMode())
                {
                    SubView.LoopIdleMessages();
                }
            }
			else 
			{
				long[] SPLWs = daikokuSpinResult.SparklePLW;
				long normalPaylines = spinResult.TotalPayout;
				for (int i = 0; i < SPLWs.Length; i = i + 3)
				{
					normalPaylines += SPLWs[i + 1];
					freeSpinWinTotal += SPLWs[i + 1];
				}
				popsicle.SetMessage( "Win: " + Util.formatNumber(normalPaylines) );
			}
		}

		SetSpinning(false);

		// Saved before the bonus animations start, so a skip during them can still run the bonus
		// choreography through SkipCoreography.
		SkipCoreographyWrapUp = delegate ()
		{
			bonusChoreographyRoutine = StartCoroutine(BonusChoreography(spinResult));
		};

		yield return StartCoroutine(SubView.ShowBonusTriggeredAnims(spinResult));
		yield return StartCoroutine(SubView.SpinCompleteHandler.HandleBonusEvents(spinResult));

		// Skip is re-enabled only for the sparkle or scatter win display.
		if ((daikokuSpinResult.SparklePLW.Count() > 0) || daikokuSpinResult.PossibleScatterPayWin.Any())
		{
			//As this allows the player to Skip during showing all paylines.
			SubView.EnableSkip();
			SubView.CalculateOffset(spinResult);
			RichesWithDaikokuSlotSubView lotusView = SubView;
			yield return lotusView.coroutainer.StartCoroutine(lotusView.ShowAllSparklePaylineWin(daikokuSpinResult));
		}
		
		// On the normal path this starts BonusChoreography here; a skip that already ran the
		// delegate leaves nothing to run.
		WrapUpSkipChoreography();
		
        yield return StartCoroutine(SubView.StartSparklePaylineCycle(spinResult));
		
        SlotsEventManager.OnSpinComplete(true);
    }	

	//[EVENT][DORVERO][25 : MAIN_GAME_CONTROLLER_HANDLEBONUSRESULT]
	public virtual IEnumerator HandleBonusResult(ISpinResult spinResult)
	{
		foreach(ISlotsModelComponent component in spinResult.BonusComponents)
		{
			if(component is DorveRo.MyVegas.Mobile.Network.Models.Games.Slots.Components.InstantFreeSpinsModel.InstantFreeSpinsSpinResult && ((SlotsBonusComponent)component).HasTriggered())
			{
				DorveRo.MyVegas.Mobile.Network.Models.Games.Slots.Components.InstantFreeSpinsModel.InstantFreeSpinsSpinResult fsComponent = ((DorveRo.MyVegas.Mobile.Network.Models.Games.Slots.Components.InstantFreeSpinsModel.InstantFreeSpinsSpinResult)component);
				freeSpinsGiven.Add(fsComponent.FreeSpinsTriggerInstant.NumFreeSpins);
				requiredFreeSpinWager = fsComponent.FreeSpinsTriggerInstant.RequiredWager;
				updatedRemainingFreeSpins = remainingFreeSpinCount + fsComponent.FreeSpinsTriggerInstant.NumFreeSpins;
				
				yield return StartCoroutine(BeginFreeSpins(fsComponent.FreeSpinsTriggerInstant.NumFreeSpins));
			}
		}
		yield return null;
	}
	
	//ISpinController
	public void Enter()
	{
		
	}
	
	public void Exit()
	{
		//set reels back to mpf so base game doesn't get that nonsense
		SubView.AssignReelStrips(ReelStripType.MPF_REELS);
	}
	
	public bool TryStartAutoSpin(int autospins)
	{ 
		return false; //no autospin during freespins
	}
	
	public bool IsAutoSpinMode()
	{
		return false;
	}
	
	public void StopAutoSpin(bool preserve = false)
	{
	}
	
	/// <summary>
	/// Only raises spin complete; this controller never enters autospin.
	/// </summary>
	public void RestartAutoSpins()
	{
		SlotsEventManager.OnSpinComplete(true);
	}
	
	public void EndAutoSpins()
	{
	}
	
	/// <summary>
	/// Always false, matching IsAutoSpinMode.
	/// </summary>
	public bool WillExitAutoSpinMode()
	{
		return false;
	}
	
	public void OnViewWillDisappear()
	{
	}
}
