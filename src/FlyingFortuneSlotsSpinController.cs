/*
 * Drives spins for the Flying Fortune slot. A press in SpinButtonPressed starts the reels.
 * SendSpinReelsRequest asks the server for a result and hands the reply to HandleSpinResult, which
 * logs win analytics, waits out the minimum spin time, stops the reels, runs end-of-spin steps and
 * then DisplaySpinResults. DisplaySpinResults unlocks the UI, plays bonus-trigger and payline-win
 * animations, and stores a wrap-up action that starts bonus choreography and the next auto spin.
 * The wrap-up runs once, either after the payline cycle or straight away from SkipCoreography.
 */
using UnityEngine;
using System.Collections;
using DorveRo.Analytics;
using System.Collections.Generic;
using DorveRo.MyVegas.Mobile.Network.Models.Games.SlotsModels;
using DorveRo.MyVegas.Mobile.Network.Models.Games.Slots.Components.InstantFreeSpinsModel;

public class FlyingFortuneSlotsSpinController : SlotsSpinController
{
	/// <summary>
	/// Holds the pending wrap-up. It is cleared after it is invoked, so the normal path and a skip
	/// cannot both run it.
	/// </summary>
	private System.Action SkipCoreographyWrapUp;

	public override void Enter()
	{
		StartCoroutine (coEnter());
	}

	protected override void SendSpinReelsRequest(long wagerPerLine)
	{
		// The failure callback is empty, so a failed request starts no result handling from this
		// controller.
		DotNetMobileServer.GetInstance().Slots_Spin(SubView.GameName(), wagerPerLine, SubView.NUMBER_OF_PAYLINES, delegate(SpinResult spinResult) 
		{
			this.SubView.mostRecentResult = spinResult;
			// The explicit cast throws if the stored state has another type; the null check only
			// covers a missing state.
			State slotsState = (State)GameManager.GetInstance().GetMetaData().GetState("SlotsState");

			if (slotsState != null) 
			{
				slotsState.ApplySpinResult(spinResult);
			}

			StartCoroutine(HandleSpinResult(spinResult));
		}, delegate
		{
		}, SubView.GameID);
		
	}

	private IEnumerator coEnter()
	{
		MIN_SPIN_TIME = 0f;
		// A count of 0 or more unlocks the view and resets the button. Only a count above 0
		// restarts auto spins, and every other case enables the button.
		if (static_RESUME_AUTOSPIN_COUNT >= 0)
		{
			EventManager.OnUnlockView();
			EventManager.OnShowMetaMeters();
			popsicle.Unlock();
			spinButton.SetTypeText(string.Empty);
			spinButton.SetSpinText("SPIN");
			spinButton.SetAmount(SubView.GetSpinCost());
			spinButton.spinText.transform.localPosition = new Vector3(-8f, 20f, -2f);
		}
		spinButton.SetButtonEnabled(false);
		yield return new WaitForSeconds(1f);

		// The five reels start their intros 0.1 s apart. With the 1 s and 0.5 s waits, the button
		// appears about 2 s after Enter.
		for (int reelIndex = 0; reelIndex < 5; reelIndex++)
		{
			StartCoroutine(slotReels[reelIndex].IntroAnimation ());
			yield return new WaitForSeconds (0.1f);
		}
		yield return new WaitForSeconds (0.5f);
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
	}

	protected override IEnumerator SpinHelper()
	{
		// resultIndex advances before the payline cycle is stopped and the reels spin.
		resultIndex++;

		yield return StartCoroutine (SubView.KillPaylineCycle ());
		// spin the reels
		foreach (SlotReel sr in slotReels) 
		{
			sr.Spin();
		}
		(SubView as FlyingFortuneSlotsSubView).copyPasteReel.Spin ();
	}

	public override IEnumerator StopSpin(int[][] reelsBySymbolIndex, ISpinResult spinResult)
	{
		// The subview sets the stop positions, then this waits until every reel has finished.
		yield return StartCoroutine (SubView.StopSpin (reelsBySymbolIndex, spinResult));

		// wait for all the reels to stop spinning
		yield return StartCoroutine (WaitForReelSpinCompletion ());
	}

	public override IEnumerator SpinResultHelper(ISpinResult spinResult)
	{
		yield return StartCoroutine (SubView.StartPaylineCycle (spinResult));
	}

	protected override IEnumerator DisplaySpinResults(ISpinResult spinResult)
	{
		// While a blocking bonus is in progress, the button, popsicle and view all stay locked.
		if (!SubView.SpinCompleteHandler.blockingBonusInProgress)
		{
			spinButton.SetButtonEnabled(true);
			if(!IsAutoSpinMode())
			{
				popsicle.Unlock();
			}
			
			if (!SubView.SpinCompleteHandler.willEnterBonusGame)
			{
				EventManager.OnUnlockView();
			}
			
			// A zero payout loops idle messages only outside auto spin; any win shows the
			// formatted amount.
			if (spinResult.TotalPayout == 0L)
			{
				if (!IsAutoSpinMode())
				{
					SubView.LoopIdleMessages();
				}
			}
			else
			{
				popsicle.SetMessage("Win: " + Util.formatNumber(spinResult.TotalPayout));
			}
		}

		SetSpinning (false);

		// This is deferred so that bonus choreography and the next auto spin start only after wins
		// are shown, or at once on a skip.
		SkipCoreographyWrapUp = () =>
		{
			StartCoroutine (BonusChoreography (spinResult));

			// Auto spin continues here only if no bonus game is about to be entered; otherwise the
			// bonus flow takes over.
			if (IsAutoSpinMode() && !SubView.SpinCompleteHandler.willEnterBonusGame)
			{
				(SubView as FlyingFortuneSlotsSubView).DisableSkip();
				
				AutoSpin();
				spinButton.spinText.transform.localPosition = new Vector3(-8f, 20f, -2f);
			}
		};
			
		yield return StartCoroutine ((SubView as FlyingFortuneSlotsSubView).ShowBonusTriggeredAnims (spinResult));

		// Auto spin ends when an exit was requested or the count has run out, unless this result
		// triggered the bonus.
		if (willExitAutoSpinMode || remainingAutoSpinCount <= 0) 
		{
			if (!(SubView as FlyingFortuneSlotsSubView).isBonusTriggered (spinResult)) 
			{
				EndAutoSpins ();
			}
		}

		EventManager.OnWagerComplete();

		if (spinResult.TotalPayout > 0L)
		{
			// Skipping is offered only for winning spins during auto spin.
			if (IsAutoSpinMode())
			{
				(SubView as FlyingFortuneSlotsSubView).EnableSkip();
			}

			SubView.CalculateOffset(spinResult);
			var lotusView = SubView as FlyingFortuneSlotsSubView;
			yield return lotusView.coroutainer.StartCoroutine (lotusView.ShowAllPaylineWin (spinResult));
		}

		SlotsEventManager.OnSpinComplete(false);

		yield return StartCoroutine(SpinResultHelper(spinResult));
		WrapUpSkipChoreography();		
	}
	
	public override IEnumerator SkipCoreography()
	{
		// Every coroutine on this component stops, including DisplaySpinResults, so the wrap-up is
		// invoked here instead. It runs after the stop, so the bonus choreography it starts
		// survives.
		StopAllCoroutines();
		WrapUpSkipChoreography();

		// In free spins, the button shows AUTO with the remaining count, and auto spin resumes
		// after 0.5 s; in any other state the button is disabled.
		if (SubView.SpinCompleteHandler.CurrentSpinState == SpinCompleteHandler.SpinState.FREESPIN)
		{
			spinButton.SetTypeText("AUTO");
			spinButton.SetSpinText("SPIN");
			spinButton.SetAmount(remainingAutoSpinCount);
			spinButton.spinText.transform.localPosition = new Vector3(-8f, 20f, -2f);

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

	private IEnumerator BonusChoreography(ISpinResult spinResult)
	{
		yield return StartCoroutine(SubView.SpinCompleteHandler.HandleBonusEvents(spinResult));	
		yield return StartCoroutine(SubView.CurrentSpinController.HandleBonusResult(spinResult));
	}

	private void WrapUpSkipChoreography()
	{
		if (SkipCoreographyWrapUp != null)
		{
			SkipCoreographyWrapUp.Invoke();
			SkipCoreographyWrapUp = null;
		}
	}

	public override void SpinButtonPressed()
	{
		// A normal spin waits at least 1 s with 0.3 s reel stops. A press during a manual spin
		// sets both to 0 and flags StopReels, so the reels stop immediately, and it logs the stop
		// event.
		VariableMinSpinTime = 1f;
		VariableReelStopTime = 0.3f;
		StopReels = false;

		if (isSpinning && !autoSpinMode)
		{
			VariableMinSpinTime = 0f;
			VariableReelStopTime = 0f;
			SubView.spinButton.SetButtonEnabled(false);
			StopReels = true;

			UniversalAnalyticsManager.Instance.LogEventWithParameters((DorveRo.Analytics.ITrackingEvent)ConfigManager.GetAnalytics<SlotsAnalyticsConfig>().GetSlotsTrackingEvent(TrackingSlots.Slots_StopSpin), new Dictionary<string, string>
			{	
				{
					"st2", 
					SubView.GameID
				}
			});
		}

		// During auto spin, a press stops auto spin instead of starting a spin.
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
		// The last wagered amount is recorded on every press, including stop presses.
		GameManager.GetInstance().SetLastWageredAmount(SubView.GetSpinCost());
	}

	public override IEnumerator HandleSpinResult(ISpinResult spinResult)
	{
		TriggerCommonDtoEvents.TriggerMetaEvents(spinResult.Common);

		// A win is logged as a progressive reel win when the progressive is qualified, otherwise
		// as a regular one, with the payout under "v".
		if (spinResult.TotalPayout > 0L)
		{
			// Handle ReelWin analytics event

			if (MetaControllers.GetInstance().ProgressiveController.progressiveIsQualified())
			{
				UniversalAnalyticsManager.Instance.LogEventWithParameters((DorveRo.Analytics.ITrackingEvent)ConfigManager.GetAnalytics<SlotsAnalyticsConfig>().GetSlotsTrackingEvent(TrackingSlots.Slots_ReelWinProgressive), new Dictionary<string, string>
					{
						{
							"st2",
							SubView.GameID
						},
						{
							"v",
							spinResult.TotalPayout.ToString()
						}
					});
			}
			else
			{
				UniversalAnalyticsManager.Instance.LogEventWithParameters((DorveRo.Analytics.ITrackingEvent)ConfigManager.GetAnalytics<SlotsAnalyticsConfig>().GetSlotsTrackingEvent(TrackingSlots.Slots_ReelWin), new Dictionary<string, string>
					{
						{
							"st2",
							SubView.GameID
						},
						{
							"st3",
							"Regular"
						},
						{
							"v",
							spinResult.TotalPayout.ToString()
						}
					});
			}
		}

		// This is set here so that DisplaySpinResults can read it later.
		SubView.SpinCompleteHandler.blockingBonusInProgress = SubView.CheckBlockingBonusEvents(spinResult.BonusComponents);

		SubView.SubSymbolAllocator.SpinResultsReceived ();

		// Waits frame by frame. For example, a spin started at 10.0 s with a 1 s minimum proceeds
		// at 11.0 s, and after a stop press the minimum is 0, so there is no wait.
		while (Time.time - spinStartTime < VariableMinSpinTime)
		{
			yield return null;
		}

		yield return StartCoroutine(SlotsMetaControllers.GetInstance().AdventureController.HandleGameResults());

		// Meta events fire early, before the wait; the remaining common events fire only after the
		// adventure results are handled.
		TriggerCommonDtoEvents.TriggerEvents(spinResult.Common);

		EventManager.OnUpdateVipDisplay();

		yield return StartCoroutine (StopSpin (spinResult.ReelsBySymbolIndex, spinResult));
		// Do these after the spin is complete
		SubView.OnSpinComplete ();

		yield return DrainSuppressionQueue();
		
		yield return StartCoroutine(MetaFeatureEndOfSpin());

		yield return StartCoroutine(DisplaySpinResults(spinResult));
	}
}
