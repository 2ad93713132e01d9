/*
 * Runs the Dragon Phoenix spin cycle on top of SlotsSpinController. A button press sets reel
 * timings and starts or stops spins. The server callback in SendSpinReelsRequest stores the
 * result, applies it to the registered slot state and starts HandleSpinResult, which waits out the
 * minimum spin time, stops the reels and passes to DisplaySpinResults. That method arms
 * SkipCoreographyWrapUp, a one-shot action that starts bonus choreography and resumes auto spin.
 * The action runs when the result display finishes or when SkipCoreography is called, whichever
 * comes first.
 */
using UnityEngine;
using DorveRo.MyVegas.Mobile.Network.Models.Games.SlotsModels;
using DragonPhoenixSlotsModels = DorveRo.MyVegas.Mobile.Network.Models.Games.Garvetra.DragonPhoenixSlotsModels;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class DragonPhoenixSlotsSpinController : SlotsSpinController
{
	/// <summary>
	/// DisplaySpinResults sets this, and WrapUpSkipChoreography clears it after its single run, so
	/// bonus handling and the next auto spin start at most once per result.
	/// </summary>
	System.Action SkipCoreographyWrapUp;
	public override void Enter()
	{
		StartCoroutine(coEnter());
	}

	protected override void SendSpinReelsRequest(long wagerPerLine)
	{
		// The arguments are game name, wager per line and payline count. The empty second callback
		// means a failed request does nothing here.
		DotNetMobileServer.GetInstance().Slots_Spin(SubView.GameName(), wagerPerLine, SubView.NUMBER_OF_PAYLINES, spinResult =>
		{
			SubView.mostRecentResult = spinResult;

			// This is null when the metadata has no "SlotsState" entry; the result is then kept
			// only on the subview.
			DorveRo.MyVegas.Mobile.Network.Models.Games.SlotsModels.State slotsState = (DorveRo.MyVegas.Mobile.Network.Models.Games.SlotsModels.State)GameManager.GetInstance().GetMetaData().GetState("SlotsState");
			if(slotsState != null)
			{
				slotsState.ApplySpinResult(spinResult);
			}
			StartCoroutine(HandleSpinResult(spinResult));
		},
		                                          () =>
		                                          {
		},
		                                          SubView.GameID
		                                                               );
	}
	
	IEnumerator coEnter()
	{
		MIN_SPIN_TIME = 0f;
		// A resume count of zero or more restores the HUD, but only a positive count restarts auto
		// spins below.
		if(static_RESUME_AUTOSPIN_COUNT >= 0)
		{
			EventManager.OnUnlockView();
			EventManager.OnShowMetaMeters();
			popsicle.Unlock();
			
			spinButton.SetTypeText(string.Empty);
			spinButton.SetSpinText("SPIN");
			spinButton.SetAmount(SubView.GetSpinCost());
			
			spinButton.spinText.transform.localPosition = new Vector3(-8f, 20f, -2);
		}
		spinButton.SetButtonEnabled(false);
		yield return new WaitForSeconds(1.0f);
		// Five reels are assumed. Each intro starts 0.1 s after the one before, so the button
		// shows about 2 s after entry (1 + 5 × 0.1 + 0.5).
		for(int reelIndex = 0; reelIndex < 5; reelIndex++)
		{
			StartCoroutine(slotReels[reelIndex].IntroAnimation(0f));
			yield return new WaitForSeconds(0.1f);
		}
		yield return new WaitForSeconds(0.5f);
		spinButton.GetComponent<HUDItem>().Show();
		
		if (static_RESUME_AUTOSPIN_COUNT > 0)
		{
			RestartAutoSpins();
			yield return new WaitForSeconds(1f);
		}
		else
		{
			spinButton.SetButtonEnabled(true);
		}
		
		MIN_SPIN_TIME = 0f;
		yield break;
	}
	protected override IEnumerator SpinHelper()
	{
		// Advances the result counter before the payline cycle is killed and the reels spin.
		resultIndex += 1;

		yield return StartCoroutine(SubView.KillPaylineCycle());
		SubView.celebrationsPlaying = false;
		(SubView as DragonPhoenixSlotSubView).ToggleFreeSpins(false);
		foreach (SlotReel sr in slotReels)
		{
			sr.Spin();
		}

	}


	public override IEnumerator StopSpin(int[][] reelsBySymbolIndex, ISpinResult spinResult)
	{
		yield return StartCoroutine(SubView.StopSpin(reelsBySymbolIndex, spinResult));
		yield return StartCoroutine(WaitForReelSpinCompletion());
	}


	public override IEnumerator SpinResultHelper(ISpinResult spinResult)
	{
		yield return StartCoroutine(SubView.StartPaylineCycle(spinResult));
	}

	protected override IEnumerator DisplaySpinResults(ISpinResult spinResult)
	{

		// While a blocking bonus runs, the button and the view stay locked.
		if(!SubView.SpinCompleteHandler.blockingBonusInProgress)
			{
				spinButton.SetButtonEnabled(true);
				if(!IsAutoSpinMode())
				{
					popsicle.Unlock();
				}
				if(!SubView.SpinCompleteHandler.willEnterBonusGame)
				{
					EventManager.OnUnlockView();
				}
				
				if(spinResult.TotalPayout == 0)
				{
					if(!IsAutoSpinMode())
					{
						SubView.LoopIdleMessages();
					}
				}
				else
				{
					popsicle.SetMessage("Win: " + Util.formatNumber(spinResult.TotalPayout));
				}
			}

		// Requires a Dragon Phoenix spin result. If the result has reel spin events, the spin
		// button acts as fast-forward.
		if((spinResult as DragonPhoenixSlotsModels.SpinResult).ReelSpinEvents.FirstOrDefault() != null)
		{
			SubView.EnableSkip();
			spinButton.messageName = "FastForward";
		}
		SetSpinning(false);
		SkipCoreographyWrapUp = () =>
		{
			StartCoroutine(BonusChoreography(spinResult));

			if (IsAutoSpinMode() && !SubView.SpinCompleteHandler.willEnterBonusGame)
			{
				(SubView as DragonPhoenixSlotSubView).DisableSkip();
				AutoSpin();
				spinButton.spinText.transform.localPosition = new Vector3(-8f, 20f, -2);
			}
		};

		yield return StartCoroutine((SubView as DragonPhoenixSlotSubView).ShowBonusTriggeredAnims(spinResult));
		// Auto spin ends when leaving auto mode or when out of spins, except when this result
		// triggered a bonus.
		if(willExitAutoSpinMode || remainingAutoSpinCount <= 0)
		{
			if(!(SubView as DragonPhoenixSlotSubView).isBonusTriggered(spinResult))
			{
				EndAutoSpins();
			}
		}
		if(spinResult.TotalPayout > 0)
		{
			// Winning auto spins become skippable here unless reel spin events already enabled
			// skip.
			if(IsAutoSpinMode() && (spinResult as DragonPhoenixSlotsModels.SpinResult).ReelSpinEvents.FirstOrDefault() == null)
			{
				(SubView as DragonPhoenixSlotSubView).EnableSkip();
			}

			SubView.CalculateOffset(spinResult);
		}

		SlotsEventManager.OnSpinComplete(false);

		yield return StartCoroutine((this.SubView as DragonPhoenixSlotSubView).DragonPhoenixSpinResultHelper(spinResult));
		// Runs the armed wrap-up unless SkipCoreography already ran it.
		WrapUpSkipChoreography();
	}

	public override IEnumerator SkipCoreography()
	{
        // Skipping runs the pending wrap-up first, so bonus handling still starts.
        WrapUpSkipChoreography();

        // In free spins the button shows the remaining auto count, and after 0.5 s auto spin
        // continues. Otherwise the button is disabled.
        if (SubView.SpinCompleteHandler.CurrentSpinState == SpinCompleteHandler.SpinState.FREESPIN)
		{

			// display the autospin count if we are starting autospins 
			spinButton.SetTypeText("AUTO");
			spinButton.SetSpinText("SPIN");
			spinButton.SetAmount(remainingAutoSpinCount);
			spinButton.spinText.transform.localPosition = new Vector3(-8f, 20f, -2);

			yield return new WaitForSeconds(0.5f);
			if (IsAutoSpinMode())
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

	IEnumerator BonusChoreography(ISpinResult spinResult)
	{
		yield return StartCoroutine(SubView.SpinCompleteHandler.HandleBonusEvents(spinResult));
		yield return StartCoroutine(SubView.CurrentSpinController.HandleBonusResult(spinResult));
	}

	void WrapUpSkipChoreography()
	{
		if(SkipCoreographyWrapUp != null)
		{
			SkipCoreographyWrapUp();
			SkipCoreographyWrapUp = null;
		}
	}

	public override void SpinButtonPressed()
	{
		// A normal press uses a 1 s minimum spin and 0.3 s between reel stops.
		VariableMinSpinTime = 1f;
		VariableReelStopTime = 0.3f;
		StopReels = false;
		(SubView as DragonPhoenixSlotSubView).StopCyclingBonusSymbols();

		// Pressing while spinning outside auto mode is a quick stop: 0.5 s minimum, no reel stop
		// delay, the button disabled and a stop-spin event tracked.
		if(isSpinning && !autoSpinMode)
		{
			VariableMinSpinTime = 0.5f;
			VariableReelStopTime = 0f;
			SubView.spinButton.SetButtonEnabled(false);
			StopReels = true;
			SlotsTrackingEvent targetEvent = ConfigManager.GetAnalytics<SlotsAnalyticsConfig>().GetSlotsTrackingEvent(TrackingSlots.Slots_StopSpin);
			Dictionary<string, string> parameters = new Dictionary<string, string>()
			{
				{"st2", SubView.GameID},
			};
			DorveRo.Analytics.UniversalAnalyticsManager.Instance.LogEventWithParameters(targetEvent, parameters);  
		}

		// In auto mode, a press stops auto spin instead of starting a spin.
		if (IsAutoSpinMode() && !willExitAutoSpinMode)
		{
			StopAutoSpin(false);
		}
		else
		{
			SubView.spinButton.SetSpinText("STOP");
			StartSpinReels();
			SlotsEventManager.OnSpinButtonPressed();
		}

		// Recorded on every press, stop presses included.
		GameManager.GetInstance().SetLastWageredAmount(SubView.GetSpinCost());
	}
	#region SpinLogic
	public override IEnumerator HandleSpinResult(ISpinResult spinResult)
	{
		TriggerCommonDtoEvents.TriggerMetaEvents(spinResult.Common);
		// A win is tracked as progressive when the progressive is qualified, and otherwise as a
		// regular reel win, with the payout as the value.
		if(spinResult.TotalPayout > 0)
		{
			if (MetaControllers.GetInstance().ProgressiveController.progressiveIsQualified())
			{
				SlotsTrackingEvent targetEvent = ConfigManager.GetAnalytics<SlotsAnalyticsConfig>().GetSlotsTrackingEvent(TrackingSlots.Slots_ReelWinProgressive);
				Dictionary<string, string> parameters = new Dictionary<string, string>()
				{
					{"st2", SubView.GameID},
					{"v", spinResult.TotalPayout.ToString()},
				};
				DorveRo.Analytics.UniversalAnalyticsManager.Instance.LogEventWithParameters(targetEvent, parameters);
			}
			else
			{
				SlotsTrackingEvent targetEvent = ConfigManager.GetAnalytics<SlotsAnalyticsConfig>().GetSlotsTrackingEvent(TrackingSlots.Slots_ReelWin);
				Dictionary<string, string> parameters = new Dictionary<string, string>()
				{
					{"st2", SubView.GameID},
					{"st3", "Regular"},
					{"v", spinResult.TotalPayout.ToString()},
				};
				DorveRo.Analytics.UniversalAnalyticsManager.Instance.LogEventWithParameters(targetEvent, parameters);
			}	
		}
		

		//if these events exist, we'll wait to transition to this state to allow the player to see the
		//"FREE SPIN" things before transition the bonus state again.
		SubView.SpinCompleteHandler.blockingBonusInProgress = SubView.CheckBlockingBonusEvents(spinResult.BonusComponents);
		
		SubView.SubSymbolAllocator.SpinResultsReceived();
		
		// Example: with a 1 s minimum and the result arriving 0.4 s after spinStartTime, this
		// waits about 0.6 s more. A quick stop lowers the minimum to 0.5 s.
		while (Time.time - spinStartTime < VariableMinSpinTime)
		{
			yield return null;
		}
		
		yield return StartCoroutine(SlotsMetaControllers.GetInstance().AdventureController.HandleGameResults());
		
		TriggerCommonDtoEvents.TriggerEvents(spinResult.Common);
		
		// Update VIP Display
		EventManager.OnUpdateVipDisplay();

		// Reels stop only after meta events and adventure results are handled. Display follows
		// spin completion, the suppression queue and the end-of-spin meta features.
		yield return StartCoroutine(StopSpin(spinResult.ReelsBySymbolIndex, spinResult));
		// wait for all reels to stop spinning 
		
		// spin completed
		SubView.OnSpinComplete();

		yield return DrainSuppressionQueue();

		yield return StartCoroutine(MetaFeatureEndOfSpin());

		yield return StartCoroutine(DisplaySpinResults(spinResult));
	}
	#endregion
}
