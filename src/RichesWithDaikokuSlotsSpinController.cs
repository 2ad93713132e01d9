/*
 * Runs a base-game spin from button press to displayed result. SendSpinReelsRequest gets the
 * result from the server, applies it to the stored SlotsState and starts HandleSpinResult. That
 * coroutine waits out the minimum spin time and stops the reels. It then shows regular wins
 * through DisplaySpinResults, and sparkle wins and bonus triggers through
 * DisplaySparkleSpinResult. Each display step leaves a follow-up in SkipCoreographyWrapUp, which
 * runs once, either when the step ends or when the player skips.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using DorveRo.Analytics;
using DorveRo.MyVegas.Mobile.Network.Models.Games.SlotsModels;
using DorveRo.MyVegas.Mobile.Network.Models.Games.Garvetra.RichesWithDaikokuSlotsModels;
using DorveRo.MyVegas.Mobile.Network.Models.Games.Slots.Components.InstantFreeSpinsModel;
using DaikokuSpinResult = DorveRo.MyVegas.Mobile.Network.Models.Games.Garvetra.RichesWithDaikokuSlotsModels.SpinResult;

public class RichesWithDaikokuSlotsSpinController : SlotsSpinController
{

	/// <summary>
	/// Holds at most one pending follow-up. WrapUpSkipChoreography runs it and then nulls it, so
	/// whichever comes first, a skip or the natural end of a display step, runs it and the other
	/// finds nothing.
	/// </summary>
	private System.Action SkipCoreographyWrapUp;
	
	public override void Enter()
    {
        StartCoroutine(coEnter());
    }
    
    // Spin was pressed on a reel
    public override void Spin()
	{
		SetSpinning(true);
		
		foreach (SlotReel sr in slotReels)
		{
			// Turns off the full-reel highlight that the five-of-a-kind celebration can leave on.
			// Every reel needs this child path, because Find returns null and .gameObject would
			// then throw.
			sr.transform.Find("FullReelSymbol(Clone)/SymbolHighlightEffectCM").gameObject.SetActive(false);
		}
		
		SubView.OnSpinStart();
		EventManager.OnLockView(true);
		EventManager.OnSuppressPopup(true);
		SlotsEventManager.OnSpinStart();
		EventManager.OnWagerStart();
		SubView.StopLoopingMessages();
		popsicle.SetMessage("Good Luck...");

		//
		// Clear the message to reset it for incoming wins
		//
		if (!IsAutoSpinMode()) {
			popsicle.Reset();
		}

		// The reels start only after SpinHelper has stopped the payline cycle, which can take
		// later frames. The effect clear and progressive call below can therefore run before the
		// reels move.
		StartCoroutine(SpinHelper());
		
		EffectsManager.GetInstance<SlotsEffectsManager>().ClearAllEffects();
		
		MetaControllers.GetInstance().ProgressiveController.setSpinStarted();
	}
	
	protected override void SendSpinReelsRequest(long wagerPerLine)
    {
		// On success the result is kept on the subview and applied to the metadata's SlotsState
		// when that entry exists with that type, then played out. The failure callback does
		// nothing.
		DotNetMobileServer.GetInstance().Slots_Spin(
			SubView.GameName(),
			wagerPerLine,
			SubView.NUMBER_OF_PAYLINES,
			(spinResult) => {
				SubView.mostRecentResult = spinResult;
				DorveRo.MyVegas.Mobile.Network.Models.Games.SlotsModels.State state = GameManager.GetInstance().GetMetaData().GetState("SlotsState") as DorveRo.MyVegas.Mobile.Network.Models.Games.SlotsModels.State;
				if (state != null) {
					state.ApplySpinResult(spinResult);
				}
				StartCoroutine(HandleSpinResult(spinResult));
			},
			() => {  },
			SubView.GameID
		);
    }
    
    IEnumerator coEnter()
    {
    	MIN_SPIN_TIME = 0f;
	    
		// A resume count of zero or more unlocks the view and resets the spin button. Only a count
		// above zero restarts auto spins instead of enabling the button.
		if (static_RESUME_AUTOSPIN_COUNT >= 0) {
			EventManager.OnUnlockView();
			EventManager.OnShowMetaMeters();
			popsicle.Unlock();
			spinButton.SetTypeText(string.Empty);
			spinButton.SetSpinText("SPIN");
			spinButton.SetAmount(SubView.GetSpinCost());
			
			// update the text positions for fully centered buttons
			spinButton.spinText.transform.localPosition = new Vector3(-8, 20, -2);
			spinButton.typeText.transform.localPosition = new Vector3(-8, 86, -2);
		}
		
		spinButton.SetButtonEnabled(false);

		// After this second, the five intro animations start 0.1 s apart and the button appears
		// 0.5 s later, about two seconds in all. slotReels must hold at least five reels.
		yield return new WaitForSeconds(1f);
		
		for (int i = 0; i < 5; i++)
		{
			StartCoroutine(slotReels[i].IntroAnimation());
			
			yield return new WaitForSeconds(0.1f);
		}

		yield return new WaitForSeconds(0.5f);

		spinButton.GetComponent<HUDItem>().Show();

		if (static_RESUME_AUTOSPIN_COUNT > 0) {
			RestartAutoSpins();
			yield return new WaitForSeconds(1f);
		}
		else {
			// Enable the spinning logic
			spinButton.SetButtonEnabled(true);
		}
		
		MIN_SPIN_TIME = 0f;
    }
    
    protected override IEnumerator SpinHelper()
	{
		resultIndex++;
		
		yield return StartCoroutine(SubView.KillPaylineCycle());

		foreach (SlotReel sr in slotReels) {
			sr.Spin();
		}
	}

	
	public override IEnumerator StopSpin(int[][] reelsBySymbolIndex, ISpinResult spinResult)
	{
		// The subview lands the reels on the given symbols first, then this waits until every reel
		// has finished spinning.
		yield return StartCoroutine(SubView.StopSpin(reelsBySymbolIndex, spinResult));
		
		// Wait for the reels to stop
		yield return StartCoroutine(WaitForReelSpinCompletion());
	}

	public override IEnumerator SpinResultHelper(ISpinResult spinResult)
	{
		yield return StartCoroutine(SubView.StartPaylineCycle(spinResult));
	}

	public override IEnumerator SkipCoreography()
	{
		// The pending follow-up runs first. In the free-spin state the button then shows AUTO with
		// the remaining auto-spin count, and after 0.5 s auto spinning continues if it is still
		// on.
		WrapUpSkipChoreography();
		// If in freespins we need to reset the spinbutton here
		if(SubView.SpinCompleteHandler.CurrentSpinState == SpinCompleteHandler.SpinState.FREESPIN) {
			spinButton.SetTypeText("AUTO");
			spinButton.SetSpinText("SPIN");
			spinButton.SetAmount(remainingAutoSpinCount);
			
			// update the text positions for fully centered buttons
			spinButton.spinText.transform.localPosition = new Vector3(-8, 20, -2);
			yield return new WaitForSeconds (0.5f);
			if(IsAutoSpinMode()){
				AutoSpin();
			}
		}
		yield return null;
	}
	
	IEnumerator BonusChoreography(ISpinResult spinResult)
	{
		// CurrentSpinController is read after HandleBonusEvents ends. If that step switched
		// controllers, as RichesWithDaikokuSpinCompleteHandler does on a free-spin trigger, the
		// new controller handles the bonus result.
		yield return StartCoroutine(SubView.SpinCompleteHandler.HandleBonusEvents(spinResult));
		
		yield return StartCoroutine(SubView.CurrentSpinController.HandleBonusResult(spinResult));
	}
	
	void WrapUpSkipChoreography() {
		if (SkipCoreographyWrapUp != null) {
			SkipCoreographyWrapUp();
			SkipCoreographyWrapUp = null;
		}
	}

	public override void SpinButtonPressed()
	{
		// The defaults give a 1 s minimum spin and a 0.3 s reel stop. A press while spinning
		// outside auto-spin mode is a stop request, so both drop to zero and the button is
		// disabled.
		VariableMinSpinTime = 1f;
		VariableReelStopTime = 0.3f;

		StopReels = false;
		
		//
		// First check if there's already a game currently going. If
		// so, pressing the spin button would perform a STOP on the reels.
		//
		if (isSpinning && !autoSpinMode) {
			VariableMinSpinTime = 0f;
			VariableReelStopTime = 0f;
			SubView.spinButton.SetButtonEnabled(false);
			StopReels = true;
			UniversalAnalyticsManager.Instance.LogEventWithParameters(
				ConfigManager.GetAnalytics<SlotsAnalyticsConfig>().GetSlotsTrackingEvent(TrackingSlots.Slots_StopSpin),
				new Dictionary<string, string>{
					{ "st2", SubView.GameID }
				},
				null
			);
		}
		
		// In auto-spin mode, unless it is already being left, the press ends auto spinning instead
		// of starting the reels.
		if( IsAutoSpinMode() && !willExitAutoSpinMode) {
			StopAutoSpin(false);
		}
		else {
			SubView.spinButton.SetSpinText("STOP");
			StartSpinReels();
			
			SlotsEventManager.OnSpinButtonPressed();
		}

		// last wagered
		GameManager.GetInstance().SetLastWageredAmount(SubView.GetSpinCost());
	}

	public override IEnumerator HandleSpinResult(ISpinResult spinResult)
	{
		TriggerCommonDtoEvents.TriggerMetaEvents(spinResult.Common);

		if (spinResult.TotalPayout > 0)
		{
			if (MetaControllers.GetInstance().ProgressiveController.progressiveIsQualified()){
				UniversalAnalyticsManager.Instance.LogEventWithParameters(
					ConfigManager.GetAnalytics<SlotsAnalyticsConfig>().GetSlotsTrackingEvent(TrackingSlots.Slots_ReelWinProgressive),
					new Dictionary<string, string>{
						{ "st2", SubView.GameID },
						{ "v", spinResult.TotalPayout.ToString() }
					},
					null
				);
			}
			else{
				UniversalAnalyticsManager.Instance.LogEventWithParameters(
					ConfigManager.GetAnalytics<SlotsAnalyticsConfig>().GetSlotsTrackingEvent(TrackingSlots.Slots_ReelWin),
					new Dictionary<string, string>{
						{ "st2", SubView.GameID },
						{ "st3", "Regular" },
						{ "v", spinResult.TotalPayout.ToString() }
					},
					null
				);	
			}
		}

		// This flag is set before the reels stop so that DisplaySparkleSpinResult can keep the
		// button disabled while a blocking bonus is pending.
		SubView.SpinCompleteHandler.blockingBonusInProgress = SubView.CheckBlockingBonusEvents(spinResult.BonusComponents);
		
		SubView.SubSymbolAllocator.SpinResultsReceived();
			
		// Waits frame by frame until the minimum spin time has passed since spinStartTime. With 1
		// s and a result at 0.4 s it waits about 0.6 s more; after a stop press the limit is 0 and
		// it passes at once.
		while (Time.time - spinStartTime < VariableMinSpinTime)
			yield return null;
		
		// Make sure Adventure is aware of any results before we stop the reels
		yield return StartCoroutine(SlotsMetaControllers.GetInstance().AdventureController.HandleGameResults());

		TriggerCommonDtoEvents.TriggerEvents(spinResult.Common);
		EventManager.OnUpdateVipDisplay();

		yield return StartCoroutine(StopSpin(spinResult.ReelsBySymbolIndex, spinResult));
		SubView.OnSpinComplete();
		yield return DrainSuppressionQueue();
		yield return StartCoroutine(MetaFeatureEndOfSpin());
		yield return StartCoroutine(DisplaySpinResults(spinResult));
		yield return StartCoroutine(DisplaySparkleSpinResult(spinResult));
	}

	protected override IEnumerator DisplaySpinResults(ISpinResult spinResult)
	{
		// The cast assumes the server returned this game's result type; any other type throws
		// InvalidCastException.
		DaikokuSpinResult daikokuResult = (DaikokuSpinResult)spinResult;
		
		// this line unlocks the spin button after the spin is done
		
		if (daikokuResult.PossibleSparkleTransformSymbolRemaps.FirstOrDefault() != null){
			spinButton.SetButtonEnabled(true);
			SubView.EnableSkip();
			spinButton.messageName = "FastForward";
			if(!IsAutoSpinMode())
				popsicle.Unlock();
			if (spinResult.PLW.Any ())
			{
				long normalPaylines = 0L;
				// PLW is read as flat triples, and the middle value of each is summed. {a, 150, b,
				// c, 50, d} shows a formatted win of 200. Its length must be a multiple of three.
				for (int i = 0; i < spinResult.PLW.Length; i += 3)
				{
					normalPaylines += spinResult.PLW[i + 1];
				}
				popsicle.SetMessage("Win: " + Util.formatNumber(normalPaylines));
			}
			if(!SubView.SpinCompleteHandler.willEnterBonusGame)
				EventManager.OnUnlockView();
		}
		else if (spinResult.PLW.Any ())
		{	
			if(!IsAutoSpinMode())
				popsicle.Unlock();
			
			SubView.EnableSkip();
			
			if (daikokuResult.PossibleSparkleTransformSymbolRemaps.Any() || IsAutoSpinMode())
				spinButton.messageName = "FastForward";
			else
			{				
				
				SubView.SetNormalSpinButton();
				
				popsicle.Unlock();

				EventManager.OnUnlockView();
				
				spinButton.messageName = "SpinButtonPressed";
			}

				
			long normalPaylines = 0L;
			for (int i = 0; i < spinResult.PLW.Length; i += 3)
			{
				normalPaylines += spinResult.PLW[i + 1];
			}
			popsicle.SetMessage("Win: " + Util.formatNumber(normalPaylines));
		}

		SetSpinning(false);
		
		// This follow-up only recentres the spin text for auto spins that do not lead into the
		// bonus. It runs at the end of this method, or earlier on a skip, before
		// DisplaySparkleSpinResult sets its own.
		SkipCoreographyWrapUp = () => {
			if (IsAutoSpinMode() && !SubView.SpinCompleteHandler.willEnterBonusGame) {
				spinButton.spinText.transform.localPosition = new Vector3(-8, 20, -2);
				
			}
		};

		EventManager.OnWagerComplete ();
		
		if (spinResult.PLW.Count() > 0)
		{
			SubView.CalculateOffset(spinResult);
			
			RichesWithDaikokuSlotSubView view = SubView as RichesWithDaikokuSlotSubView;
			// SparkleHappened is set before ShowAllPaylineWin starts, which runs on the view's
			// coroutainer and not on this controller.
			if (daikokuResult.PossibleSparkleTransformSymbolRemaps.Any())
				view.SparkleHappened = true;
			
			yield return view.coroutainer.StartCoroutine(view.ShowAllPaylineWin(spinResult));
		}
		
		yield return StartCoroutine(SpinResultHelper(spinResult));

		// Wait for reel spin to complete
		yield return WaitForReelSpinCompletion();
		WrapUpSkipChoreography();
	}
	
	protected virtual IEnumerator DisplaySparkleSpinResult(ISpinResult spinResult)
	{
		DaikokuSpinResult daikokuResult = (DaikokuSpinResult)spinResult;
		
		SubView.Skip = false;

		//
		// Disable the spin button until the result has been processed fully
		//
		if(!IsAutoSpinMode())
			spinButton.SetButtonEnabled(false);
		
		spinButton.messageName = "SpinButtonPressed";
		
		yield return StartCoroutine(((RichesWithDaikokuSlotSubView) SubView).SparkleAnimation(spinResult));
		
		// While a blocking bonus is pending, the button stays disabled and the view locked.
		// Otherwise the popsicle shows idle text when there is no sparkle or scatter win. If there
		// is one, it shows TotalPayout plus each SparklePLW triple's middle value: 200 with {x,
		// 80, y} gives 280.
		if(!SubView.SpinCompleteHandler.blockingBonusInProgress)
		{	
			spinButton.SetButtonEnabled(true);
			
			if(!IsAutoSpinMode())
				popsicle.Unlock();
			
			if(!daikokuResult.SparklePLW.Any() && !daikokuResult.PossibleScatterPayWin.Any()){
				if(!IsAutoSpinMode()){
					SubView.StopLoopingMessages();
					popsicle.SetMessage(SubView.GenericLoopingMessages[0]);
					SubView.LoopIdleMessages();
				}
				
			}
			else
			{
				long[] SPLWs = daikokuResult.SparklePLW;
				long normalPaylines = spinResult.TotalPayout;
				for (int i = 0; i < SPLWs.Length; i += 3)
				{
					normalPaylines += SPLWs[i + 1];
				}
				popsicle.SetMessage("Win: " + Util.formatNumber(normalPaylines));
			}
			
			if(!SubView.SpinCompleteHandler.willEnterBonusGame)
				EventManager.OnUnlockView();
		}
		SetSpinning(false);
		
		// Bonus events are processed only when this follow-up runs, at the end of this method or
		// on a skip. In auto-spin mode without a bonus it also starts the next auto spin.
		SkipCoreographyWrapUp = () => {
			StartCoroutine(BonusChoreography(spinResult));
			if (IsAutoSpinMode() && !SubView.SpinCompleteHandler.willEnterBonusGame) {
				(SubView as RichesWithDaikokuSlotSubView).DisableSkip();
				AutoSpin();
				spinButton.spinText.transform.localPosition = new Vector3(-8, 20, -2);
			}
		};

		yield return StartCoroutine((SubView as RichesWithDaikokuSlotSubView).ShowBonusTriggeredAnims(spinResult));
		
		// CHECK IF THIS wasn't the last spin result in the block that need to trigger the bonus
		if(willExitAutoSpinMode || remainingAutoSpinCount <= 0)
			
		{
			
			if(!(SubView as RichesWithDaikokuSlotSubView).isBonusTriggered(spinResult))
			{
				EndAutoSpins();
			}
		}
		
		EventManager.OnWagerComplete ();

		SlotsEventManager.OnSpinComplete(false);
		
		if (daikokuResult.SparklePLW.Count () > 0 || daikokuResult.PossibleScatterPayWin.Any())
		{
			if(IsAutoSpinMode()){
				(SubView as RichesWithDaikokuSlotSubView).EnableSkip();
			}
			SubView.CalculateOffset(spinResult);
			RichesWithDaikokuSlotSubView SolsticeView = SubView as RichesWithDaikokuSlotSubView;
			yield return SolsticeView.coroutainer.StartCoroutine(SolsticeView.ShowAllSparklePaylineWin(spinResult as DaikokuSpinResult));
			
			
		}
		yield return StartCoroutine(((RichesWithDaikokuSlotSubView) SubView).StartSparklePaylineCycle(spinResult));
				
		WrapUpSkipChoreography();
	}
}
