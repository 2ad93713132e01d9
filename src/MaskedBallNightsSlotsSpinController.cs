/*
 * Runs the paid-spin loop for this game. A server response is stored on the subview and applied to
 * the shared slots state. The result display then unlocks the HUD, celebrates a free-spin trigger,
 * shows payline wins and starts the payline cycle. Bonus handling and the next autospin wait in a
 * wrap-up delegate. That delegate runs once, either when the display finishes or when
 * SkipCoreography cuts it short. Enter plays a staggered reel intro before spins are allowed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DorveRo.MyVegas.Mobile.Network.Models.Games.SlotsModels;
using DorveRo.MyVegas.Mobile.Network.Models.Games.Slots.Components.InstantFreeSpinsModel;
using DorveRo.Analytics;

//This class is used for the core loop spins (Basic spins)
public class MaskedBallNightsSlotsSpinController : SlotsSpinController
{
	/// <summary>
	/// Set in DisplaySpinResults, then run and cleared by WrapUpSkipChoreography. Clearing it means
	/// a later skip cannot start the bonus choreography twice.
	/// </summary>
	private System.Action SkipCoreographyWrapUp;

	protected override void SendSpinReelsRequest(long wagerPerLine)
	{
		DotNetMobileServer.GetInstance().Slots_Spin(SubView.GameName(), wagerPerLine, SubView.NUMBER_OF_PAYLINES, delegate(SpinResult spinResult)
		{
			SubView.mostRecentResult = spinResult;
			// If no state is stored, only the subview keeps the result. A stored object of another
			// type would make the cast throw.
			State state = (State)GameManager.GetInstance().GetMetaData().GetState("SlotsState");
			if (state != null)
			{
				state.ApplySpinResult(spinResult);
			}
			StartCoroutine(HandleSpinResult(spinResult));
		}, delegate
		{
		}, SubView.GameID);
	}

	public override void Enter()
	{
		StartCoroutine(coEnter());
	}

	private IEnumerator coEnter()
	{
		MIN_SPIN_TIME = 0f;
		// A count of zero or more resets the view, meters and button to a plain SPIN showing the
		// spin cost. A negative count skips this reset.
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
		// The button stays disabled through the intro so no spin starts mid-animation.
		spinButton.SetButtonEnabled(false);
		yield return new WaitForSeconds(1.0f);
		// Assumes at least five reels. The intro takes about 1 + 5 × 0.1 + 0.5 = 2 seconds before
		// the button is shown.
		for(int reelIndex = 0; reelIndex < 5; reelIndex++)
		{
			StartCoroutine(slotReels[reelIndex].IntroAnimation(0));
			yield return new WaitForSeconds(.1f);
		}
		
		yield return new WaitForSeconds(.5f);
		spinButton.GetComponent<HUDItem>().Show();
		// A positive count resumes autospins. Otherwise the player gets an enabled button.
		if(static_RESUME_AUTOSPIN_COUNT > 0)
		{
			RestartAutoSpins();
			yield return new WaitForSeconds(1f);
		}
		else
			spinButton.SetButtonEnabled(true);
		
		MIN_SPIN_TIME = 0f;
		yield break;
	}

	protected override IEnumerator SpinHelper()
	{
		resultIndex++;
	    // The old payline cycle is awaited and killed before the reels move, so old win lines are
	    // not drawn over spinning reels.
	    yield return StartCoroutine(SubView.KillPaylineCycle());
		foreach (SlotReel sr in slotReels)
		{
			sr.Spin();
		}
	}

	public override IEnumerator StopSpin(int[][] reelsBySymbolIndex, ISpinResult spinResult)
	{
		yield return StartCoroutine(SubView.StopSpin(reelsBySymbolIndex, spinResult));
		yield return StartCoroutine(WaitForReelSpinCompletion());
		
		yield break;
	}

	public override IEnumerator SpinResultHelper (ISpinResult spinResult)
	{
		yield return StartCoroutine(SubView.StartPaylineCycle(spinResult));
	}

	protected override IEnumerator DisplaySpinResults(ISpinResult spinResult)
	{
		// While a blocking bonus runs, the button and HUD stay locked, but SetSpinning(false)
		// still runs below.
		if(!SubView.SpinCompleteHandler.blockingBonusInProgress)
		{
			spinButton.SetButtonEnabled(true);
			if (!IsAutoSpinMode())
			{
				popsicle.Unlock();
			}
			if (!SubView.SpinCompleteHandler.willEnterBonusGame)
			{
				EventManager.OnUnlockView();
			}
			// A zero payout loops idle messages, but only outside autospin. Any win shows "Win: "
			// with the formatted amount.
			if (spinResult.TotalPayout == 0)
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
		SetSpinning(false);

		// This is set before the celebration, so a skip that interrupts it can still start bonus
		// choreography and, in autospin without a bonus entry, the next spin.
		SkipCoreographyWrapUp = delegate
		{
			StartCoroutine(BonusChoreography(spinResult));
			if (IsAutoSpinMode() && !SubView.SpinCompleteHandler.willEnterBonusGame)
            {
                (SubView as MaskedBallNightsSlotsSubView).DisableSkip();
                AutoSpin();
                spinButton.spinText.transform.localPosition = new Vector3(-8f, 20f, -2f);
			}
		};
		yield return StartCoroutine(BonusSymbolsCelebration(spinResult));

		if (willExitAutoSpinMode || remainingAutoSpinCount <= 0)
		{
			// Autospins end only when no bonus triggered on this result.
			if(! (SubView as MaskedBallNightsSlotsSubView).isBonusTriggered(spinResult))	//Disable autospin
				EndAutoSpins();
		}
        EventManager.OnWagerComplete();

        if (spinResult.TotalPayout > 0)
		{
			if (IsAutoSpinMode())
			{

                (SubView as MaskedBallNightsSlotsSubView).EnableSkip();
            }
			SubView.CalculateOffset(spinResult);

			MaskedBallNightsSlotsSubView lotusView = SubView as MaskedBallNightsSlotsSubView;
			// This runs on the subview's coroutainer, so StopAllCoroutines in SkipCoreography,
			// which stops only this component's coroutines, does not halt it.
			yield return lotusView.coroutainer.StartCoroutine(lotusView.ShowAllPaylineWin(spinResult));
			
	    }
		SlotsEventManager.OnSpinComplete(false);
		yield return StartCoroutine(SpinResultHelper(spinResult));
		// This runs after the payline cycle ends, unless a skip already ran and cleared the
		// delegate.
		WrapUpSkipChoreography();
	}
	
	
	/// <summary>
	/// Waits one frame. For each triggered free-spins component, it pauses 0.6 s, cycles the bonus
	/// symbols, shows the plaque with NumFreeSpins, enables skip and begins that many free spins.
	/// </summary>
	private IEnumerator BonusSymbolsCelebration(ISpinResult spinResult)
	{
		yield return null;
		MaskedBallNightsSlotsSubView mbnview = SubView as MaskedBallNightsSlotsSubView;
		foreach (ISlotsModelComponent component in spinResult.BonusComponents)
		{
			if (component is InstantFreeSpinsSpinResult)
			{
				if (((SlotsBonusComponent)component).HasTriggered())
				{
					InstantFreeSpinsSpinResult fsComponent = component as InstantFreeSpinsSpinResult;

					yield return new WaitForSeconds(0.6f);

					yield return StartCoroutine(mbnview.CycleBonusSymbols(spinResult));

					yield return mbnview.coroutainer.StartCoroutine(mbnview.ShowFSPlaque(fsComponent.FreeSpinsTriggerInstant.NumFreeSpins));

					mbnview.EnableSkip();
					
					BeginFreeSpins(fsComponent.FreeSpinsTriggerInstant.NumFreeSpins);
				}
			}
		}
	}
	public override IEnumerator SkipCoreography()
	{
		// Stops this component's display coroutines and runs any pending wrap-up at once. In the
		// FREESPIN state, the button shows AUTO with the remaining count, and autospin resumes
		// after 0.5 s. Otherwise the button is disabled.
		StopAllCoroutines();
		WrapUpSkipChoreography();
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

	/// <summary>
	/// Order matters. HandleBonusEvents may switch CurrentSpinController to the free-spin
	/// controller, and the second call then goes to that controller.
	/// </summary>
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

	/// <summary>
	/// The defaults are 1 s minimum spin and 0.3 s reel stop. A press during a manual spin zeroes
	/// both, disables the button, sets StopReels and logs a stop event keyed "st2" with the game
	/// ID.
	/// </summary>
	public override void SpinButtonPressed()
	{
		VariableMinSpinTime = 1f;
		VariableReelStopTime = 0.3f;
		StopReels = false;
		if (isSpinning && !autoSpinMode)
		{
			VariableMinSpinTime = 0f;
			VariableReelStopTime = 0f;
			SubView.spinButton.SetButtonEnabled(false);
			StopReels = true;
			UniversalAnalyticsManager.Instance.LogEventWithParameters(ConfigManager.GetAnalytics<SlotsAnalyticsConfig>().GetSlotsTrackingEvent(TrackingSlots.Slots_StopSpin), new Dictionary<string, string>
			{
				{
					"st2",
					SubView.GameID
				}
			}, null);
		}
		// During autospin not already exiting, the press only stops autospin. Any other press
		// labels the button STOP and starts the reels. Every press records the spin cost as the
		// last wager.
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
		GameManager.GetInstance().SetLastWageredAmount(SubView.GetSpinCost());
	}
}
