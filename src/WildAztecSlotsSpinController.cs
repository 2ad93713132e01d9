using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using DorveRo.Analytics;
using DorveRo.MyVegas.Mobile.Network.Models.Games.SlotsModels;

/// <summary>
/// Base-game spin controller: drives the intro, spin requests, reel stops, win display and the skip
/// path, and hands off to the free-spin controller through the spin complete handler.
/// </summary>
public class WildAztecSlotsSpinController : SlotsSpinController 
{
	/// <summary>
	/// Pending wrap-up for the current result. It is run at most once, by the skip path or at the
	/// end of DisplaySpinResults, and then cleared.
	/// </summary>
	private Action SkipCoreographyWrapUp;
	
	public override void Enter()
	{
		StartCoroutine(coEnter());
	}
	
	protected override void SendSpinReelsRequest(long wagerPerLine)
	{
		// The result callback stores the result and applies it to the shared slots state before
		// any animation, so later reads of the state see the new spin.
		DotNetMobileServer.GetInstance().Slots_Spin(SubView.GameName(), wagerPerLine, SubView.NUMBER_OF_PAYLINES,
			(SpinResult result) =>
			{
				SubView.mostRecentResult = result;
				
				var slotsState = (DorveRo.MyVegas.Mobile.Network.Models.Games.SlotsModels.State)GameManager.GetInstance().GetMetaData().GetState("SlotsState");
				if (slotsState != null)
				{
					slotsState.ApplySpinResult(result);
				}
				
				StartCoroutine(HandleSpinResult(result));
			}, 
			() =>
			{
				return;
			},
			SubView.GameID);
	}
	
	private IEnumerator coEnter()
	{
		// Zero during the intro. It is reset again at the end so a resumed autospin does not wait
		// on a leftover minimum.
		MIN_SPIN_TIME = 0;
		// set up the controller
		if(SlotsSpinController.static_RESUME_AUTOSPIN_COUNT >=0) {
			EventManager.OnUnlockView();
			EventManager.OnShowMetaMeters();
			popsicle.Unlock();
			spinButton.SetTypeText(string.Empty);
			spinButton.SetSpinText("SPIN");
			spinButton.SetAmount(SubView.GetSpinCost());
			spinButton.spinText.transform.localPosition= new Vector3(-8,20,-2);
		} 
			
		// Kept disabled until the reels have animated in, so a spin cannot start during the intro.
		spinButton.SetButtonEnabled(false);
		
		yield return new WaitForSeconds(1.0f);
		
		// Animate in the reels
		int reelIndex = 0;
		// Reels animate in 0.1 s apart. With five reels that is about 0.4 s of stagger, plus the
		// waits of 1.0 s before and 0.5 s after.
		while(reelIndex < 5)
		{
			StartCoroutine(slotReels[reelIndex].IntroAnimation(0f));
			yield return new WaitForSeconds(0.1f);
			++reelIndex;
		}

		yield return new WaitForSeconds(0.5f);
		
		// Show the spin button
		spinButton.GetComponent<HUDItem>().Show();
		
		// If autospins were resumed do not enable the spin button
		if(SlotsSpinController.static_RESUME_AUTOSPIN_COUNT > 0)
		{
			RestartAutoSpins();
			yield return new WaitForSeconds(1.0f);
		}
		else
		{
			spinButton.SetButtonEnabled(true);
		}
		MIN_SPIN_TIME = 0;
	}
	
	protected override IEnumerator SpinHelper()
	{
		// Bumped before anything else so code comparing result indices can tell this spin from the
		// previous one.
		resultIndex++;

		// The payline cycle of the previous result must be stopped before the reels move, or old
		// lines would draw over spinning symbols.
		yield return StartCoroutine(SubView.KillPaylineCycle());

		foreach (SlotReel sr in slotReels)
			sr.Spin();

		(SubView as WildAztecSlotsSubView).copyPasteReel.Spin();
	}

	public override IEnumerator StopSpin(int[][] reelsBySymbolIndex, ISpinResult spinResult)
	{
		// stop the reels
		yield return StartCoroutine(SubView.StopSpin(reelsBySymbolIndex, spinResult));

		// wait for all reels to stop
		yield return StartCoroutine(WaitForReelSpinCompletion());
	}
	
	public override IEnumerator SpinResultHelper(ISpinResult spinResult)
	{
		yield return StartCoroutine(SubView.StartPaylineCycle(spinResult));
	}
	
	protected override IEnumerator DisplaySpinResults(ISpinResult spinResult)
	{
		// While a blocking bonus is in progress the button, popsicle and view stay locked. The
		// bonus path unlocks them.
		if (!SubView.SpinCompleteHandler.blockingBonusInProgress)
		{
			// in basegame states going on to enable the buttons
			spinButton.SetButtonEnabled(true);
			if(!IsAutoSpinMode())
			{
				popsicle.Unlock();
			}

			if(!SubView.SpinCompleteHandler.willEnterBonusGame)
			{
				EventManager.OnUnlockView();
			}

			if (spinResult.TotalPayout == 0)
			{
				if(!IsAutoSpinMode())
				{
					SubView.LoopIdleMessages();
				}
			}
			else
			{
				popsicle.SetMessage("Win: "+Util.formatNumber(spinResult.TotalPayout));
			}
		}

		// Cleared before the bonus choreography, so a press during the choreography skips it
		// instead of stopping reels.
		SetSpinning(false);
		
		//Let's set the action to be taken if they skip the choreography
		SkipCoreographyWrapUp = () => 
		{
			// Bonus events run only here, so they happen exactly once, either when skipped or
			// after the full choreography.
			StartCoroutine(BonusChoreography(spinResult));
			if(IsAutoSpinMode() && !SubView.SpinCompleteHandler.willEnterBonusGame)
			{
				(SubView as WildAztecSlotsSubView).DisableSkip();
				AutoSpin();
				spinButton.spinText.transform.localPosition = new Vector3(-8,20,-2);
			}
		};
		
		//base choreography
		yield return StartCoroutine((SubView as WildAztecSlotsSubView).ShowBonusTriggeredAnims(spinResult));
		
		// Autospins end only when no bonus was triggered. A triggered bonus keeps the autospin
		// flow alive into free spins.
		if(willExitAutoSpinMode || remainingAutoSpinCount <=0)
		{
			//if the user is not about to enter bonus end autospins
			if(!(SubView as WildAztecSlotsSubView).isBonusTriggered(spinResult))
			{
				EndAutoSpins();
			}
		}
		
		EventManager.OnWagerComplete();
		
		if (spinResult.TotalPayout > 0)
		{
			if(IsAutoSpinMode())
			{
				(SubView as WildAztecSlotsSubView).EnableSkip();
			}
			SubView.CalculateOffset(spinResult);
			WildAztecSlotsSubView lotusView = SubView as WildAztecSlotsSubView; 
			yield return lotusView.coroutainer.StartCoroutine(lotusView.ShowAllPaylineWin(spinResult));
		}

		SlotsEventManager.OnSpinComplete(false);
		
		// The payline cycle keeps running while the wrap-up below starts the bonus events.
		yield return StartCoroutine(SpinResultHelper(spinResult));
		
		//finally wrap up anything in the skip choreography that the main choreography missed
		WrapUpSkipChoreography();
	}
	
	public override IEnumerator SkipCoreography()
	{
		//kill any current choreography
		StopAllCoroutines();
		
		// Must run before the state check. It may start the bonus and switch the handler into
		// FREESPIN.
		WrapUpSkipChoreography();
		
		//If we're going into or already in a bonus go straight there
		if(SubView.SpinCompleteHandler.CurrentSpinState == SpinCompleteHandler.SpinState.FREESPIN) 
		{
			spinButton.SetTypeText("AUTO");
			spinButton.SetSpinText("SPIN");
			spinButton.SetAmount(remainingAutoSpinCount);
			spinButton.spinText.transform.localPosition = new Vector3(-8,20,-2);
			yield return new WaitForSeconds(0.5f);
			if(IsAutoSpinMode())
			{
				AutoSpin();
			}
		}
		else
		{
			spinButton.SetButtonEnabled(false);
		}

		yield return null;
	}
	
	private IEnumerator BonusChoreography(ISpinResult spinResult)
	{
		yield return StartCoroutine(SubView.SpinCompleteHandler.HandleBonusEvents(spinResult));
		yield return StartCoroutine(SubView.CurrentSpinController.HandleBonusResult(spinResult));
	}
	
	private void WrapUpSkipChoreography()
	{
		if(SkipCoreographyWrapUp != null)
		{
			SkipCoreographyWrapUp();
			SkipCoreographyWrapUp = null;
		}
	}

	public override void SpinButtonPressed()
	{
		// Default timings for a full spin. The branch below zeroes them when a spin in progress is
		// stopped early.
		VariableMinSpinTime = 1f;
		VariableReelStopTime = .3f;
		StopReels = false;
		
		//set the flag to not perform a full stop.
		if(isSpinning && !autoSpinMode)
		{
			VariableMinSpinTime = 0;
			VariableReelStopTime = 0;
			SubView.spinButton.SetButtonEnabled(false);
			StopReels = true;
			Singleton<UniversalAnalyticsManager>.Instance.LogEventWithParameters(
				ConfigManager.GetAnalytics<SlotsAnalyticsConfig>().GetSlotsTrackingEvent(TrackingSlots.Slots_StopSpin),  
				new Dictionary<string, string> { { "st2", SubView.GameID } },
				null
				);
		}
		
		// In autospin a press only stops autospinning. No new spin starts.
		if(IsAutoSpinMode() && !willExitAutoSpinMode)
		{
			StopAutoSpin(false);
		} else
		{		
			SubView.spinButton.SetSpinText("STOP");
			StartSpinReels();		
			SlotsEventManager.OnSpinButtonPressed();
		}
		// Recorded on every press, including presses that only stop autospin.
		GameManager.GetInstance().SetLastWageredAmount(SubView.GetSpinCost());
	}

	public override IEnumerator HandleSpinResult(ISpinResult spinResult)
	{
		TriggerCommonDtoEvents.TriggerMetaEvents(spinResult.Common);

		if (spinResult.TotalPayout > 0)
		{
			if (MetaControllers.GetInstance().ProgressiveController.progressiveIsQualified())
			{
				Singleton<UniversalAnalyticsManager>.Instance.LogEventWithParameters(
					ConfigManager.GetAnalytics<SlotsAnalyticsConfig>().GetSlotsTrackingEvent(TrackingSlots.Slots_ReelWinProgressive),  
					new Dictionary<string, string> { { "st2", SubView.GameID }, { "v", spinResult.TotalPayout.ToString() } },
					null
				);
			}
			else
			{
				Singleton<UniversalAnalyticsManager>.Instance.LogEventWithParameters(
					ConfigManager.GetAnalytics<SlotsAnalyticsConfig>().GetSlotsTrackingEvent(TrackingSlots.Slots_ReelWin),  
					new Dictionary<string, string> { { "st2", SubView.GameID }, { "st3", "Regular" }, { "v", spinResult.TotalPayout.ToString() } },
					null
				);
			}
		}
		
		// Decorate the spin results with additional information if needed
		SubView.SpinCompleteHandler.blockingBonusInProgress = SubView.CheckBlockingBonusEvents(spinResult.BonusComponents);

		// Lock the reel symbols in place.
		SubView.SubSymbolAllocator.SpinResultsReceived();
		
		// Wait until minimum spin time has passed
		while ((Time.time - spinStartTime) < VariableMinSpinTime)
		{
			yield return null;
		}

		// Reel copying runs before the reels stop, so the stop shows the copied symbols.
		yield return StartCoroutine((SubView as WildAztecSlotsSubView).CopyPasteReels(spinResult, false));
		
		//handles the adventure board
		yield return StartCoroutine(SlotsMetaControllers.GetInstance().AdventureController.HandleGameResults());
		
		// Trigger events independent of animations before we start spinning
		TriggerCommonDtoEvents.TriggerEvents(spinResult.Common);
		//update our vip display
		EventManager.OnUpdateVipDisplay();
		
		// Stop the reels one by one
		yield return StartCoroutine(StopSpin(spinResult.ReelsBySymbolIndex, spinResult));
		
		// Allow the subview to perform spin_complete animations
		SubView.OnSpinComplete();

		// Allow any delayed suppression events to complete
		yield return DrainSuppressionQueue();

		// Allow bonus controllers to update their states
		yield return StartCoroutine(MetaFeatureEndOfSpin());
		
		// Display the results wins
		yield return StartCoroutine(DisplaySpinResults(spinResult));
	}
}
