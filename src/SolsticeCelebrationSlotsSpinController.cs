/*
 * Drives the base-game spin cycle for this slot. SpinButtonPressed either stops autospins or
 * starts the reels, and SendSpinReelsRequest sends the wager; the reply is applied to the shared
 * slots state before HandleSpinResult runs. HandleSpinResult waits out the minimum spin time and
 * stops the reels. It then runs DisplaySpinResults for ordinary payline wins, followed by
 * DisplaySparkleSpinResult for the sparkle stage and bonus hand-off. The SkipCoreographyWrapUp
 * delegate is shared between these stages: each display stage stores a follow-up action, and
 * WrapUpSkipChoreography runs it once and clears it, whether the stage finishes normally or
 * SkipCoreography cuts it short.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DorveRo.Analytics;
using DorveRo.MyVegas.Mobile.Network.Models.Games.Garvetra.SolsticeCelebrationSlotsModels;
using DorveRo.MyVegas.Mobile.Network.Models.Games.SlotsModels;
using UnityEngine;
using SpinResult = DorveRo.MyVegas.Mobile.Network.Models.Games.Garvetra.SolsticeCelebrationSlotsModels.SpinResult;

//This class defines the game's main flow, implementing methods within the abstract class SpinController

public class SolsticeCelebrationSlotsSpinController : SlotsSpinController
{
	/// <summary>
	/// Follow-up action stored by DisplaySpinResults and DisplaySparkleSpinResult.
	/// WrapUpSkipChoreography consumes it, so it runs at most once per stage even when both a skip
	/// and normal completion reach it.
	/// </summary>
	System.Action SkipCoreographyWrapUp;

	public override void Enter()
	{
		// Enter returns at once; the intro sequence runs as a coroutine.
		StartCoroutine( coEnter() );
	}

	public override void Spin()
	{
		SetSpinning( true );

		foreach( SlotReel reel in slotReels )
		{
			// Turns off the highlight effect left on each reel's full-reel symbol by the previous
			// result before the new spin starts.
			Transform trans = reel.transform.Find("FullReelSymbol(Clone)/SymbolHighlightEffectCM");
			trans.gameObject.SetActive(false);
		}

		SubView.OnSpinStart();
		// Locks the view and suppresses popups for the spin. The display stages later unlock the
		// view only when no bonus game is about to be entered.
		EventManager.OnLockView( true );
		EventManager.OnSuppressPopup( true );
		SlotsEventManager.OnSpinStart();
		EventManager.OnWagerStart();
		SubView.StopLoopingMessages();

		popsicle.SetMessage( "Good Luck..." );

		// In autospin the popsicle is not reset, so its state carries across consecutive automatic
		// spins.
		if ( !IsAutoSpinMode() )
		{
			popsicle.Reset();
		}

		// SpinHelper increments resultIndex, waits for the payline cycle to be killed, then spins
		// every reel; Spin itself does not wait for it.
		StartCoroutine( SpinHelper() );

		EffectsManager.GetInstance<SlotsEffectsManager>().ClearAllEffects();

		MetaControllers.GetInstance().ProgressiveController.setSpinStarted();
	}

	protected override void SendSpinReelsRequest(long wagerPerLine)
	{
		// Sends the game name, the wager per line and the sub view's payline count; the success
		// callback runs later, when the reply arrives.
		DotNetMobileServer.GetInstance().Slots_Spin(
			SubView.GameName(),
			wagerPerLine,
			SubView.NUMBER_OF_PAYLINES,
			(spinResult) =>
			{
				SubView.mostRecentResult = spinResult;

				// Applies the result to the "SlotsState" entry in the metadata, when one exists,
				// before HandleSpinResult starts the result choreography.
				DorveRo.MyVegas.Mobile.Network.Models.Games.SlotsModels.State state = (DorveRo.MyVegas.Mobile.Network.Models.Games.SlotsModels.State)GameManager.GetInstance().GetMetaData().GetState("SlotsState");
				if(state != null)
				{
					state.ApplySpinResult(spinResult);
				}

				StartCoroutine( HandleSpinResult( spinResult ) );
			},
			()=>{
			},
			SubView.GameID
		);
	}

	/// <summary>
	/// Intro timing: a 1 second initial wait, five reel drop-ins started 0.1 seconds apart, and a
	/// 0.5 second pause keep the button disabled for about 2 seconds. Only the first five entries
	/// of slotReels are animated.
	/// </summary>
	IEnumerator coEnter()
	{
		MIN_SPIN_TIME = 0.0f;

		//if not resuming with a negative autospin count, reset the view
		if ( SlotsSpinController.static_RESUME_AUTOSPIN_COUNT >= 0 )
		{
			// Any non-negative resume count (0 for a fresh entry, positive for resumed autospins)
			// resets the view and button; only a negative count keeps the previous view state.
			EventManager.OnUnlockView();
			EventManager.OnShowMetaMeters();

			popsicle.Unlock();
			spinButton.SetTypeText( string.Empty );
			spinButton.SetSpinText( "SPIN" );
			spinButton.SetAmount( SubView.GetSpinCost() );
			spinButton.spinText.transform.localPosition = new Vector3( -8, 20, -2 );
			spinButton.typeText.transform.localPosition = new Vector3( -8, 86, -2 );
		}

		//disable button initially while the reels drop in
		spinButton.SetButtonEnabled( false );

		//wait a second before dropping in reels
		yield return new WaitForSeconds( 1.0f );

		//staggered reel-drop-in
		for ( int reelIndex = 0; reelIndex < 5; ++reelIndex )
		{
			// Each reel's intro runs as its own coroutine; the 0.1 second wait only staggers their
			// starts and does not wait for each reel to finish.
			StartCoroutine( slotReels[reelIndex].IntroAnimation( 0.0f ) );
			yield return new WaitForSeconds( 0.1f );
		}

		//wait a little bit before enabling the button
		yield return new WaitForSeconds( 0.5f );

		spinButton.GetComponent<HUDItem>().Show();

		//if resuming autospins, restart them
		if ( static_RESUME_AUTOSPIN_COUNT > 0 )
		{
			// A positive resume count restarts autospins and leaves the button disabled here; a
			// zero or negative count enables it for manual play.
			RestartAutoSpins();
			yield return new WaitForSeconds( 1f );
		}
		else
		{
			spinButton.SetButtonEnabled( true );
		}

		MIN_SPIN_TIME = 0.0f;
	}

	// fires off the start of the reel spinning
	protected override IEnumerator SpinHelper()
	{
		resultIndex++;

		// The old payline cycle is killed before any reel moves, so the previous result's payline
		// effects are gone when the new spin starts.
		yield return StartCoroutine(SubView.KillPaylineCycle());

		foreach( var sr in slotReels )
		{
			sr.Spin();
		}
	}

	public override IEnumerator StopSpin( int[][] reelsBySymbolIndex, ISpinResult spinResult )
	{
		// The sub view stops the reels on the given symbol indices first; the method then waits
		// until every reel has finished spinning.
		yield return StartCoroutine( SubView.StopSpin( reelsBySymbolIndex, spinResult ) );

		yield return StartCoroutine( WaitForReelSpinCompletion() );
	}

	public override IEnumerator SpinResultHelper( ISpinResult spinResult )
	{
		// start the payline cycle
		yield return StartCoroutine( SubView.StartPaylineCycle( spinResult ) );
	}

	//Used for skipping the spin choreography

	public override IEnumerator SkipCoreography()
	{
		// Runs any pending follow-up stored by a display stage before the free-spin check below.
		WrapUpSkipChoreography();

		// The button is turned into the autospin counter, and the next autospin is fired after 0.5
		// seconds, only when the handler is in the free spin state.
		if( ((SpinCompleteHandler)SubView.SpinCompleteHandler).CurrentSpinState == SpinCompleteHandler.SpinState.FREESPIN )
		{
			spinButton.SetTypeText( "AUTO" );
			spinButton.SetSpinText( "SPIN" );
			spinButton.SetAmount( remainingAutoSpinCount );
			spinButton.spinText.transform.localPosition = new Vector3( -8, 20, -2 );

			//wait a small amount before auto spinning
			yield return new WaitForSeconds( 0.5f );

			if ( IsAutoSpinMode() )
			{
				AutoSpin();
			}
		}

		yield return null;
	}

	IEnumerator BonusChoreography(ISpinResult spinResult)
	{
		yield return StartCoroutine( SubView.SpinCompleteHandler.HandleBonusEvents( spinResult ) );

		yield return StartCoroutine(SubView.CurrentSpinController.HandleBonusResult(spinResult));
	}

	void WrapUpSkipChoreography()
	{
		// The null check makes this a no-op when no stage has stored an action. Clearing the
		// action after invoking it keeps it from running twice.
		if(SkipCoreographyWrapUp != null)
		{
			SkipCoreographyWrapUp();
			SkipCoreographyWrapUp = null;
		}
	}

	//Called when the spin button is pressed

	public override void SpinButtonPressed()
	{
		// Default timings for a normal press: a minimum spin time of 1 second and a reel stop time
		// of 0.3 seconds.
		VariableMinSpinTime = 1.0f;
		VariableReelStopTime = 0.3f;
		StopReels = false;

		// A press while the reels spin in manual mode is a stop request. Both timings drop to
		// zero, so the minimum-time wait in HandleSpinResult ends at once, and the stop is logged
		// with the game ID.
		if ( isSpinning && !autoSpinMode )
		{
			VariableMinSpinTime = 0.0f;
			VariableReelStopTime = 0.0f;

			// disable button to prevent repeated clicks from reducing the time
			// required to stop the reels
			SubView.spinButton.SetButtonEnabled( false );

			StopReels = true;

			UniversalAnalyticsManager.Instance.LogEventWithParameters(
				ConfigManager.GetAnalytics<SlotsAnalyticsConfig>().GetSlotsTrackingEvent(TrackingSlots.Slots_StopSpin),
				new Dictionary<string, string>{
					{ "st2", SubView.GameID }
				}
			);
		}

		// In autospin, a press stops autospinning instead of starting a spin, unless autospin is
		// already set to end. Otherwise the button shows STOP and the reels start.
		if( IsAutoSpinMode() && !willExitAutoSpinMode )
		{
			StopAutoSpin();
		}
		else
		{
			SubView.spinButton.SetSpinText( "STOP" );
			StartSpinReels();

			// play sfx on button press
			SlotsEventManager.OnSpinButtonPressed();
		}

		// Records the current spin cost as the last wager on every press, stop presses included.
		GameManager.GetInstance().SetLastWageredAmount( SubView.GetSpinCost() );
	}

	public override IEnumerator HandleSpinResult( ISpinResult spinResult )
	{
		// Meta events from the common part of the result fire before any waiting; the remaining
		// common events fire later, after the adventure results.
		TriggerCommonDtoEvents.TriggerMetaEvents(spinResult.Common);

		// A paying spin is logged once: as a progressive win when the progressive qualifies,
		// otherwise as a regular reel win, with the total payout as the value.
		if( spinResult.TotalPayout > 0 )
		{
			if(MetaControllers.GetInstance().ProgressiveController.progressiveIsQualified()){
				UniversalAnalyticsManager.Instance.LogEventWithParameters(
					ConfigManager.GetAnalytics<SlotsAnalyticsConfig>().GetSlotsTrackingEvent(TrackingSlots.Slots_ReelWinProgressive),
					new Dictionary<string, string>{
						{ "st2", SubView.GameID },
							{ "v", spinResult.TotalPayout.ToString() }
					}
				);
			}else{
				UniversalAnalyticsManager.Instance.LogEventWithParameters(
					ConfigManager.GetAnalytics<SlotsAnalyticsConfig>().GetSlotsTrackingEvent(TrackingSlots.Slots_ReelWin),
					new Dictionary<string, string>{
						{ "st2", SubView.GameID },
						{ "st3", "Regular" },
							{ "v", spinResult.TotalPayout.ToString() }
					}
				);
			}
		}

		// DisplaySparkleSpinResult later reads this flag to decide whether to re-enable the button
		// and unlock the view.
		SubView.SpinCompleteHandler.blockingBonusInProgress = SubView.CheckBlockingBonusEvents( spinResult.BonusComponents );

		SubView.SubSymbolAllocator.SpinResultsReceived();
		
		// wait for minimum spin time to elapse (if it hasn't already), ensures min spin delay
		while ((Time.time - spinStartTime) < VariableMinSpinTime)
		{
			// Example: with a minimum time of 1.0 and a reply 0.4 seconds after spinStartTime,
			// this loop yields for about 0.6 seconds more. After a stop press the minimum is 0 and
			// the loop exits at once.
			yield return null;
		}

		yield return StartCoroutine(SlotsMetaControllers.GetInstance().AdventureController.HandleGameResults());

		TriggerCommonDtoEvents.TriggerEvents(spinResult.Common);

		EventManager.OnUpdateVipDisplay();

		// After the reels stop, the order is: the sub view's spin-complete step, the suppression
		// queue drain, meta end-of-spin features, the payline results, then the sparkle stage.
		yield return StartCoroutine( StopSpin( spinResult.ReelsBySymbolIndex, spinResult ) );

		SubView.OnSpinComplete();

		yield return DrainSuppressionQueue();

		yield return StartCoroutine( MetaFeatureEndOfSpin() );

		yield return StartCoroutine( DisplaySpinResults( spinResult ) );

		yield return StartCoroutine( DisplaySparkleSpinResult( spinResult ) );
	}

	protected override IEnumerator DisplaySpinResults(ISpinResult spinResult)
	{
		// The sparkle branch is taken when the first sparkle transform remap is non-null. An empty
		// collection makes FirstOrDefault return null, so that case falls through to the
		// payline-only branch.
		if( ((SpinResult)spinResult).PossibleSparkleTransformSymbolRemaps.FirstOrDefault() != null )
		{
			spinButton.SetButtonEnabled( true );

			if ( !IsAutoSpinMode() )
			{
				popsicle.Unlock();
			}
			if( !SubView.SpinCompleteHandler.willEnterBonusGame )
			{
				EventManager.OnUnlockView();
			}
			SubView.EnableSkip();
			// The button becomes a fast-forward control because the sparkle stage still has to
			// play.
			spinButton.messageName = "FastForward";
			if( spinResult.PLW.Any() ) //indicate pending payline payout
			{
				long normalPaylines = 0;
				// Only the middle entry of each group of three in PLW is summed. For example, {a,
				// 50, b, c, 20, d} shows "Win: 70".
				for (int i = 0; i < spinResult.PLW.Length; i += 3)
				{
					normalPaylines += spinResult.PLW[i + 1];
				}
				popsicle.SetMessage( "Win: " + Util.formatNumber( normalPaylines ) );
			}
		}
		else if( spinResult.PLW.Any() ) //if there's no sparkles, but we DO have paylines
		{
			if ( !IsAutoSpinMode() )
			{
				popsicle.Unlock();
			}
			SubView.EnableSkip();
			// Fast-forward stays on if any remap entry exists or autospin is running. Otherwise
			// the button returns to a normal spin button and the view unlocks right away.
			if( ((SpinResult)spinResult).PossibleSparkleTransformSymbolRemaps.Any() || IsAutoSpinMode() )
			{
				spinButton.messageName = "FastForward";
			}
			else
			{
				SubView.SetNormalSpinButton();
				popsicle.Unlock();
				EventManager.OnUnlockView();
				spinButton.messageName = "SpinButtonPressed";
			}
			long normalPaylines = 0;
			for (int i = 0; i < spinResult.PLW.Length; i += 3)
			{
				normalPaylines += spinResult.PLW[i + 1];
			}
			popsicle.SetMessage( "Win: " + Util.formatNumber( normalPaylines ) );
		}

		SetSpinning( false );

		// This stage's wrap-up only resets the spin text position, and only in autospin when no
		// bonus game is pending. It runs at the end of this method or from SkipCoreography,
		// whichever comes first.
		SkipCoreographyWrapUp = () => {
			if ( IsAutoSpinMode() && !SubView.SpinCompleteHandler.willEnterBonusGame)
			{
				spinButton.spinText.transform.localPosition = new Vector3( -8, 20, -2 );
			}
		};

		EventManager.OnWagerComplete();

		SlotsEventManager.OnSpinComplete( false );

		// Counts array entries, three per winning line, so the value is only used as a nonzero
		// test.
		int paylineCount = spinResult.PLW.Count(); // does NOT include scatter!
		if( paylineCount > 0 )
		{
			SubView.CalculateOffset(spinResult);

			SolsticeCelebrationSlotSubView view = SubView as SolsticeCelebrationSlotSubView;
			// Flags the sub view that sparkle remaps exist before it shows all payline wins.
			if(((SpinResult)spinResult).PossibleSparkleTransformSymbolRemaps.Any())
			{
				view.SparkleHappened = true;
			}
			// Runs on the view's own coroutine host rather than on this controller.
			yield return view.coroutainer.StartCoroutine(view.ShowAllPaylineWin(spinResult));
		}
		
		// start payline cycle
		yield return StartCoroutine( SpinResultHelper( spinResult ) );

		// wait for all of the reels to stop (if they have not already)
		yield return WaitForReelSpinCompletion();

		// Runs the stored follow-up unless a skip already consumed it.
		WrapUpSkipChoreography();
	}

	protected virtual IEnumerator DisplaySparkleSpinResult(ISpinResult spinResult)
	{
		// clear skip flag
		SubView.Skip = false;

		if ( !IsAutoSpinMode() )
		{
			// In manual play the button stays disabled while the sparkle animation plays.
			spinButton.SetButtonEnabled( false );
		}
		spinButton.messageName = "SpinButtonPressed";

		yield return StartCoroutine(((SolsticeCelebrationSlotSubView)SubView).SparkleAnimation(spinResult));

		// While a blocking bonus is in progress, the button, popsicle and view are left locked.
		if( !SubView.SpinCompleteHandler.blockingBonusInProgress)
		{
			spinButton.SetButtonEnabled( true );
			if ( !IsAutoSpinMode() )
			{
				popsicle.Unlock();
			}

			// With no sparkle payline wins and no scatter wins, manual play returns to the first
			// generic looping message and resumes idle looping.
			if ( !((SpinResult)spinResult).SparklePLW.Any()
				&& !((SpinResult)spinResult).PossibleScatterPayWin.Any() )
			{
				//nothing was won during the sparkle, so return to the idle messages
				if ( !IsAutoSpinMode() )
				{
					SubView.StopLoopingMessages();
					popsicle.SetMessage( SubView.GenericLoopingMessages[0] );
					SubView.LoopIdleMessages();
				}
			}
			else
			{
				// The displayed win is the total payout plus the middle entry of each group of
				// three in SparklePLW. For example, a total of 100 with {x, 40, y} shows "Win:
				// 140".
				long[] SPLWs = ((SpinResult)spinResult).SparklePLW;
				long normalPaylines = spinResult.TotalPayout;
				for (int i = 0; i < SPLWs.Length; i += 3)
				{
					normalPaylines += SPLWs[i + 1];
				}
				popsicle.SetMessage( "Win: " + Util.formatNumber( normalPaylines ) );
			}

			if( !SubView.SpinCompleteHandler.willEnterBonusGame)
			{
				EventManager.OnUnlockView();
			}
		}

		SetSpinning( false );

		// Replaces the wrap-up set in DisplaySpinResults. It starts the bonus choreography and, in
		// autospin with no bonus game pending, disables skip and fires the next autospin.
		SkipCoreographyWrapUp = () => 
		{
			StartCoroutine( BonusChoreography(spinResult) );

			//this code is for being able to complete a bonus via autospins
			if ( IsAutoSpinMode() && !SubView.SpinCompleteHandler.willEnterBonusGame)
			{
				((SolsticeCelebrationSlotSubView)SubView).DisableSkip();
				AutoSpin();
				spinButton.spinText.transform.localPosition = new Vector3( -8, 20, -2 );
			}
		};
	
		yield return StartCoroutine(((SolsticeCelebrationSlotSubView)SubView).ShowBonusTriggeredAnims( spinResult ));

		// Autospin ends when it is set to exit or the remaining count reaches zero, but not when
		// this result triggered a bonus.
		if( willExitAutoSpinMode || remainingAutoSpinCount <= 0 )
		{
			//only end the autospins when no bonus was triggered
			if( !((SolsticeCelebrationSlotSubView)SubView).isBonusTriggered(spinResult) )
			{
				EndAutoSpins();
			}
		}

		EventManager.OnWagerComplete();

		// Counts SparklePLW entries, three per line. Together with the scatter check, this decides
		// whether the sparkle win display runs.
		int paylineCount = ((SpinResult)spinResult).SparklePLW.Count(); // does NOT include scatter!
		if( paylineCount > 0 
		   || ((SpinResult)spinResult).PossibleScatterPayWin.Any())
		{
			if ( IsAutoSpinMode() )
			{
				((SolsticeCelebrationSlotSubView)SubView).EnableSkip();
			}
			SubView.CalculateOffset(spinResult);
			SolsticeCelebrationSlotSubView SolsticeView = SubView as SolsticeCelebrationSlotSubView;
			yield return SolsticeView.coroutainer.StartCoroutine(SolsticeView.ShowAllSparklePaylineWin(spinResult as SpinResult));
		}

		//start sparkle payline fxs
		yield return StartCoroutine(((SolsticeCelebrationSlotSubView)SubView).StartSparklePaylineCycle(spinResult));
		
		// Final wrap-up for this stage; it is a no-op if SkipCoreography already ran it.
		WrapUpSkipChoreography();
	}
}
