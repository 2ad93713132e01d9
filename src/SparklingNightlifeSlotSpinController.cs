/*
 * Drives paid spins in the base game: each server result goes to HandleSpinResult, and this
 * controller then decides whether autospin continues, stops or hands over to a bonus game. Enter
 * resets the spin button, waits two seconds with the button disabled, and then either resumes
 * autospins or enables the button. DisplaySpinResults sets the order of events after a result:
 * unlock the view, handle bonus events, show the win, run the payline cycle, move to a bonus or
 * spin again.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DorveRo.MyVegas.Mobile.Network.Models.Games.SlotsModels;

public class SparklingNightlifeSlotSpinController : SlotsSpinController
{
	public override void Enter ()
	{
		StartCoroutine(coEnter());
	}

	/// <summary>
	/// Sends the wager per line with the sub view's payline count. On success it stores the result,
	/// applies it to the slot state held in the game's metadata, then starts HandleSpinResult.
	/// </summary>
	protected override void SendSpinReelsRequest (long wagerPerLine)
	{
        DotNetMobileServer.GetInstance().Slots_Spin(SubView.GameName(), 
		                                            wagerPerLine,
		                                            SubView.NUMBER_OF_PAYLINES,
		                                            (spinResult) =>
            {
				SubView.mostRecentResult = spinResult;

                DorveRo.MyVegas.Mobile.Network.Models.Games.SlotsModels.State slotsState =
					(DorveRo.MyVegas.Mobile.Network.Models.Games.SlotsModels.State)GameManager.GetInstance().GetMetaData()
						.GetState("SlotsState");

                if (slotsState != null)
                {
                    slotsState.ApplySpinResult(spinResult);
                }

                StartCoroutine(HandleSpinResult(spinResult));
            },
			() =>
			{
				// Failure callback
			}, 
			SubView.GameID);
    }

	/// <summary>
	/// A resume count of zero or more restores the normal SPIN button and unlocks the view. The
	/// reel loop only adds five 0.1 second waits, so the button appears two seconds after entry.
	/// </summary>
	private IEnumerator coEnter()
	{
		if (SlotsSpinController.static_RESUME_AUTOSPIN_COUNT >= 0)
		{
			EventManager.OnUnlockView();
			EventManager.OnShowMetaMeters();

			popsicle.Unlock();
			spinButton.SetTypeText(string.Empty);
			spinButton.SetSpinText("SPIN");
			spinButton.SetAmount(SubView.GetSpinCost());
			spinButton.spinText.transform.localPosition = new Vector3(-8f, 20, -2f);
		}

		spinButton.SetButtonEnabled(false);
		yield return new WaitForSeconds(1f);

		for (int reelIndex = 0; reelIndex < 5; ++reelIndex)
		{
			yield return new WaitForSeconds(0.1f);
		}

		yield return new WaitForSeconds(0.5f);

		spinButton.GetComponent<HUDItem>().Show();

		// A positive resume count restarts autospins and leaves the button disabled; otherwise the
		// player can spin.
		if (SlotsSpinController.static_RESUME_AUTOSPIN_COUNT > 0)
		{
			RestartAutoSpins();
			yield return new WaitForSeconds(1f);
		}
		else
		{
			spinButton.SetButtonEnabled(true);
		}
	}

	protected override IEnumerator SpinHelper()
	{
		resultIndex++;
		yield return StartCoroutine(SubView.KillPaylineCycle());

		foreach (SlotReel sr in slotReels)
		{
			sr.Spin();
		}
		
	}

	public override IEnumerator StopSpin (int[][] reelsBySymbolIndex, ISpinResult spinResult)
	{
		yield return StartCoroutine(SubView.StopSpin(reelsBySymbolIndex, spinResult));
		yield return StartCoroutine(WaitForReelSpinCompletion());
	}

	public override IEnumerator SpinResultHelper (ISpinResult spinResult)
	{
		yield return StartCoroutine(SubView.StartPaylineCycle(spinResult));
	}

	/// <summary>
	/// The view stays locked if a bonus game will follow. Autospin ends when it has been flagged to
	/// exit or has no spins left, checked before the win display and again after it.
	/// </summary>
	protected override IEnumerator DisplaySpinResults (ISpinResult spinResult)
	{
		if (!SubView.SpinCompleteHandler.blockingBonusInProgress)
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

		yield return StartCoroutine(SubView.SpinCompleteHandler.HandleBonusEvents(spinResult));

		if (!SubView.SpinCompleteHandler.willEnterBonusGame)
		{
			if (willExitAutoSpinMode || remainingAutoSpinCount <= 0)
			{
				CMEndAutoSpins();
				((SparklingNightlifeSlotSubView)SubView).DisableSkip();
			}
		}

		EventManager.OnWagerComplete();

		if (spinResult.TotalPayout > 0)
		{
			if (IsAutoSpinMode() || SubView.SpinCompleteHandler.willEnterBonusGame)
			{
				((SparklingNightlifeSlotSubView)SubView).EnableSkip();
			}

			SubView.CalculateOffset(spinResult);
            SparklingNightlifeSlotSubView chinaView = (SparklingNightlifeSlotSubView)SubView;
            yield return chinaView.coroutainer.StartCoroutine(chinaView.ShowAllPaylineWin(spinResult));
		}

		// The steps that continue play run only while a SlotsSpinController is still the sub
		// view's current controller. They are skipped when another controller, such as one for
		// free spins, has taken over.
		if (SubView.CurrentSpinController is SlotsSpinController)
		{
			if (IsAutoSpinMode())
			{
				if (willExitAutoSpinMode || remainingAutoSpinCount <= 0)
				{
					CMEndAutoSpins();
					((SparklingNightlifeSlotSubView)SubView).DisableSkip();
				}
			}
			SlotsEventManager.OnSpinComplete(false);

			yield return StartCoroutine(SpinResultHelper(spinResult));

			// The move to the second-screen bonus game waits until the payline cycle above has
			// finished.
			if (SubView.SpinCompleteHandler.willEnterBonusGame)
			{
				((SparklingNightlifeSpinCompleteHandler)SubView.SpinCompleteHandler).TransitionToSecondScreenBonusGame();
			}

			if (IsAutoSpinMode() && !SubView.SpinCompleteHandler.willEnterBonusGame)
			{
				((SparklingNightlifeSlotSubView)SubView).DisableSkip();
				AutoSpin();
				spinButton.spinText.transform.localPosition = new Vector3(-8f, 20, -2f);
			}
		}			
	}

	/// <summary>
	/// After stopping this controller's coroutines, it restores the AUTO SPIN label with the
	/// remaining count and resumes autospin after half a second. If a bonus game is pending, it
	/// disables the button instead.
	/// </summary>
	public override IEnumerator SkipCoreography ()
	{
		StopAllCoroutines();

		yield return null;  // Let kills process before restarting coroutine

		if (!SubView.SpinCompleteHandler.willEnterBonusGame)
		{
			spinButton.SetTypeText("AUTO");
			spinButton.SetSpinText("SPIN");
			spinButton.SetAmount(remainingAutoSpinCount);

			spinButton.spinText.transform.localPosition = new Vector3(-8f, 20, -2f);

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
	}

	/// <summary>
	/// Unlocks the view and resets the button only when no bonus game is pending and no progressive
	/// was won on this spin. The autospin count, the exit flag and the autospin mode are always
	/// cleared.
	/// </summary>
	public void CMEndAutoSpins()
	{
		if (!SubView.SpinCompleteHandler.willEnterBonusGame && !SlotsMetaControllers.GetInstance().SlotsProgressiveController.progressiveWonOnSpin())
		{
			EventManager.OnUnlockView();

			popsicle.Unlock();
			spinButton.SetButtonEnabled(true);
			SetNormalSpinButton();
		}
		popsicle.StopAutospin(false);

		remainingAutoSpinCount = 0;
		willExitAutoSpinMode = false;
		SetAutoSpinMode(false);
	}
}
