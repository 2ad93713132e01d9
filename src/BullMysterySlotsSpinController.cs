using System.Collections;
using UnityEngine;

/// <summary>
///   The spin controller helps manage the spin sequence, depending on the game state.
/// </summary>
/// <remarks>
///   For example, depending on the game state (what phase of the spin is current), the different views may
///   need to be hidden, shown, etc. That can all be managed here insteadof in the subview.
/// </remarks>
public class BullMysterySlotsSpinController : SlotsSpinController
{
	public override void Enter()
	{
		StartCoroutine(coEnter());
	}

	private IEnumerator coEnter()
	{
		// A resume count of zero or more means the view is re-entered from a bonus, so the HUD is
		// restored here; any positive count also restarts auto-spins further down.
		if (static_RESUME_AUTOSPIN_COUNT >= 0)
		{
			EventManager.OnUnlockView();
			EventManager.OnShowMetaMeters();		
			popsicle.Unlock();
            spinButton.SetTypeText(string.Empty);
            spinButton.SetSpinText("SPIN");
            spinButton.SetAmount(SubView.GetSpinCost());
            spinButton.spinText.transform.localPosition = new Vector3(-8, 20, -2);
		}
		// Input stays off until the intro animations finish, so a spin cannot start while reels
		// are still animating in.
		spinButton.SetButtonEnabled(false);
        yield return new WaitForSeconds(1.0f);
		// Five reels, each started 0.1 s apart for a staggered intro; this assumes slotReels holds
		// at least five entries.
		for (int i = 0; i < 5; i++)
		{
			StartCoroutine(slotReels[i].IntroAnimation(0f));
			yield return new WaitForSeconds(0.1f);
		}
		yield return new WaitForSeconds(0.5f);
        spinButton.GetComponent<HUDItem>().Show();
		// Only a positive count resumes auto-spins; zero re-enables the button for a manual spin
		// instead.
		if (static_RESUME_AUTOSPIN_COUNT > 0)
		{
			RestartAutoSpins();
			yield return new WaitForSeconds(1.0f);
		}
		else
		{
			spinButton.SetButtonEnabled(true);
		}
	}

	protected override IEnumerator SpinHelper()
	{
        // resultIndex is advanced before the reels spin so the coming result is matched to this
        // spin.
        resultIndex++;
		// The payline cycle of the last win must be stopped before the reels spin, or old win
		// lines keep showing over the new spin.
		yield return StartCoroutine(SubView.KillPaylineCycle());
		foreach (SlotReel sr in slotReels)
		{
			sr.Spin();
		}
    }

    public override IEnumerator StopSpin(int[][] reelsBySymbolIndex, ISpinResult spinResult)
    {
        // The subview places the result symbols first; the spin only counts as finished once every
        // reel has stopped.
        yield return StartCoroutine(SubView.StopSpin(reelsBySymbolIndex, spinResult));
        yield return StartCoroutine(WaitForReelSpinCompletion());
    }
	public override IEnumerator SpinResultHelper(ISpinResult spinResult)
	{
		yield return StartCoroutine(SubView.StartPaylineCycle(spinResult));
	}

	protected override IEnumerator DisplaySpinResults(ISpinResult spinResult)
	{
        // While a blocking bonus runs, the button, popsicle and view stay locked so the player
        // cannot spin during it.
        if (!(SubView.SpinCompleteHandler.blockingBonusInProgress))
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
            if (spinResult.TotalPayout == 0)     // This is a LOSING spin
            {
                // Pop up the Try Again message an the follow up idle lopps for slots messsages if not in auto spin
                if (!IsAutoSpinMode())
                {
                    SubView.LoopIdleMessages();
                }
            }
            else               // This is a WIN spin
            {
                popsicle.SetMessage("Win: " + Util.formatNumber(spinResult.TotalPayout));
            }
        }

        // Spinning is cleared before bonus events are handled, because those may change state or
        // start a free-spin controller.
        SetSpinning(false);
		yield return StartCoroutine(SubView.SpinCompleteHandler.HandleBonusEvents(spinResult));


        //Note for CM - use this pattern, to end autospin if there is a FS trigger, EndAutoSpins won't work.
        if (!SubView.SpinCompleteHandler.willEnterBonusGame)
        {
            // Ending auto spins only really needs to be checked in this one place.
            // FsEventManager.OnMoveToFreeSpins isn't the best place since we aren't really "moving" to free spins here.
            if (willExitAutoSpinMode || remainingAutoSpinCount <= 0)
            {
                // Auto-spins end here unless a bonus is about to start; the bonus flow takes over
                // otherwise.
                CMEndAutoSpins();
                (SubView as BullMysterySlotSubView).DisableSkip();	
            }
        }

        // Fired after the auto-spin check, so listeners see the final auto-spin state for this
        // wager.
        EventManager.OnWagerComplete();

		// Check if we need to end autospins before continuing with the incrementoffet coreographies/etc...
		if (spinResult.TotalPayout > 0)
		{
            // Skip is only offered when nobody is pressing the button, such as in auto-spin or
            // before a bonus.
            if (IsAutoSpinMode() || SubView.SpinCompleteHandler.willEnterBonusGame)
            {
                (SubView as BullMysterySlotSubView).EnableSkip();
            }

			// update runtime expected payout for cycle offset
			SubView.CalculateOffset(spinResult);

			// The cast assumes this controller only runs inside a BullMysterySlotSubView; any
			// other subview gives null and fails here.
			BullMysterySlotSubView chinaView = SubView as BullMysterySlotSubView;
            yield return chinaView.coroutainer.StartCoroutine(chinaView.ShowAllPaylineWin(spinResult));
		}

		// Skipped when a bonus handler has swapped in a controller that is not a slots spin
		// controller.
		if (SubView.CurrentSpinController is SlotsSpinController)
		{
			if (IsAutoSpinMode())
			{
				if (willExitAutoSpinMode || remainingAutoSpinCount <= 0)
				{
					CMEndAutoSpins();
                    (SubView as BullMysterySlotSubView).DisableSkip();	
				}
			}
            SlotsEventManager.OnSpinComplete(false);
			yield return StartCoroutine(SpinResultHelper(spinResult));

            // This method has to be here, I can't call this in the spin result handler,
            // it can't start asynchronous coroutines;
            if (SubView.SpinCompleteHandler.willEnterBonusGame)
            {
                (SubView.SpinCompleteHandler as BullMysterySpinCompleteHandler).TransitionToSecondScreenBonusGame();
            }

			// The next auto-spin is chained only when no bonus is starting; otherwise the bonus
			// screen would open under a spinning reel.
			if (IsAutoSpinMode() && !SubView.SpinCompleteHandler.willEnterBonusGame)
			{
                (SubView as BullMysterySlotSubView).DisableSkip();	
				AutoSpin();
			    spinButton.spinText.transform.localPosition = new Vector3(-8, 20, -2);
			}
		}
	}

	public override IEnumerator SkipCoreography()
	{
		// Stops every running coroutine on this controller, including DisplaySpinResults, so the
		// rest of it never runs.
		StopAllCoroutines();
		yield return null;
        // With a bonus pending, the button stays off so the bonus transition is not interrupted.
        if (!SubView.SpinCompleteHandler.willEnterBonusGame)
        {

            spinButton.SetTypeText("AUTO");
            spinButton.SetSpinText("SPIN");
            spinButton.SetAmount(remainingAutoSpinCount);
            spinButton.spinText.transform.localPosition = new Vector3(-8, 20, -2);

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

    public void CMEndAutoSpins()
    {
        // The view is not unlocked when a bonus or a progressive win follows, since those flows
        // still own the screen.
        if ( !SubView.SpinCompleteHandler.willEnterBonusGame && !SlotsMetaControllers.GetInstance().SlotsProgressiveController.progressiveWonOnSpin())
        {
            EventManager.OnUnlockView();
            popsicle.Unlock();
            spinButton.SetButtonEnabled(true);
            SetNormalSpinButton();
        }
        // The auto-spin counters are reset in every case, even when the UI stays locked.
        popsicle.StopAutospin(false);
        remainingAutoSpinCount = 0;
        willExitAutoSpinMode = false;
        SetAutoSpinMode(false);
    }

}
