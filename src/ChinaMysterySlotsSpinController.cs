/*
 * Adapts the base slots spin controller to this game. It sends paid spin requests, shows wins
 * through the game's subview, ends auto-spin runs, and starts the second-screen bonus transition
 * when the spin-complete handler reports a bonus game next. The request callback applies the
 * result to the saved state and starts HandleSpinResult. DisplaySpinResults then continues auto
 * spin, ends it through CMEndAutoSpins, or begins the bonus transition. Enter restores the spin
 * button after a timed delay, or resumes auto spins when the shared resume count is above zero.
 */
using System.Collections;
using UnityEngine;
using DorveRo.MyVegas.Mobile.Network.Models.Games.SlotsModels;

public class ChinaMysterySlotsSpinController : SlotsSpinController 
{
	public override void Enter()
	{
		StartCoroutine(coEnter());
	}

	/// <summary>
	/// Sends the per-line wager with the subview's payline count. The callback stores the result,
	/// applies it to SlotsState when that state exists, and starts HandleSpinResult.
	/// </summary>
	protected override void SendSpinReelsRequest(long wagerPerLine)
	{
		DotNetMobileServer.GetInstance().Slots_Spin(SubView.GameName(), wagerPerLine, SubView.NUMBER_OF_PAYLINES, delegate (DorveRo.MyVegas.Mobile.Network.Models.Games.SlotsModels.SpinResult spinResult)
		{
			SubView.mostRecentResult = (SpinResult)spinResult;

			IGameModelsMetaData metaData = GameManager.GetInstance().GetMetaData();
			State slotsState = (State)metaData.GetState("SlotsState");
			if (slotsState != null)
			{
				slotsState.ApplySpinResult(spinResult);
			}

			StartCoroutine(HandleSpinResult(spinResult));
		},
		delegate ()
		{
			//failure
		},
		SubView.GameID);
	}

	/// <summary>
	/// A resume count of 0 or more resets the view and the button to paid-spin labels. The button
	/// stays disabled for 1.0 + 5 × 0.1 + 0.5 = 2.0 s, then it is shown and either auto spins
	/// resume or the button is enabled.
	/// </summary>
	private IEnumerator coEnter()
	{
		if(static_RESUME_AUTOSPIN_COUNT >= 0)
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

		yield return new WaitForSeconds(1.0f);
		// Adds 0.5 s of delay in five 0.1 s steps.
		for (int reelIndex = 0; reelIndex < 5; reelIndex++)
		{
			yield return new WaitForSeconds(.1f);
		}

		{//State Restore logic
			yield return new WaitForSeconds(.5f);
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

	public override IEnumerator StopSpin(int[][] reelsBySymbolIndex, ISpinResult spinResult)
	{
		yield return StartCoroutine(SubView.StopSpin(reelsBySymbolIndex, spinResult));
		yield return StartCoroutine(WaitForReelSpinCompletion());
	}

	public override IEnumerator SpinResultHelper(ISpinResult spinResult)
	{
		yield return StartCoroutine(SubView.StartPaylineCycle(spinResult));
	}

	/// <summary>
	/// Unlocks the popsicle and view only when auto spin is off and no bonus game follows. Auto
	/// spin is ended before and after the win display when it is finishing or out of spins, and the
	/// next auto spin starts only after the payline cycle.
	/// </summary>
	protected override IEnumerator DisplaySpinResults(ISpinResult spinResult)
	{
		if ( !SubView.SpinCompleteHandler.blockingBonusInProgress )
		{
			spinButton.SetButtonEnabled(true);

			if (!IsAutoSpinMode())
			{
				popsicle.Unlock();
			}

			if(!SubView.SpinCompleteHandler.willEnterBonusGame)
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

		if ( !SubView.SpinCompleteHandler.willEnterBonusGame )
		{
			// Ends auto spin when it was asked to stop or has no spins left.
			if (willExitAutoSpinMode || remainingAutoSpinCount <= 0)
			{
				CMEndAutoSpins();
				(SubView as ChinaMysterySlotsSubView).DisableSkip();
			}
		}

		EventManager.OnWagerComplete();

		if (spinResult.TotalPayout > 0)
		{
			if (IsAutoSpinMode() || SubView.SpinCompleteHandler.willEnterBonusGame)
			{
				(SubView as ChinaMysterySlotsSubView).EnableSkip();
			}
			
			SubView.CalculateOffset(spinResult);

			ChinaMysterySlotsSubView chinaView = SubView as ChinaMysterySlotsSubView;
			yield return chinaView.coroutainer.StartCoroutine(chinaView.ShowAllPaylineWin(spinResult));
		}

		// Skipped when the subview's current controller is not a SlotsSpinController, such as the
		// free-spin controller, which implements ISpinController directly.
		if (SubView.CurrentSpinController is SlotsSpinController)
		{
			if (IsAutoSpinMode())
			{
				if (willExitAutoSpinMode || remainingAutoSpinCount <= 0)
				{
					CMEndAutoSpins();
					(SubView as ChinaMysterySlotsSubView).DisableSkip();
				}
			}

			SlotsEventManager.OnSpinComplete(false);
			
			yield return StartCoroutine(SpinResultHelper(spinResult));

			// The bonus transition starts only after the payline cycle above has finished.
			if(SubView.SpinCompleteHandler.willEnterBonusGame)
			{
				(SubView.SpinCompleteHandler as ChinaMysterySpinCompleteHandler).TransitionToSecondScreenBonusGame();
			}

			if (IsAutoSpinMode() && !SubView.SpinCompleteHandler.willEnterBonusGame)
			{
				(SubView as ChinaMysterySlotsSubView).DisableSkip();
				AutoSpin();
				spinButton.spinText.transform.localPosition = new Vector3(-8f, 20f, -2f);
			}
		}
	}

	/// <summary>
	/// Stops this component's coroutines, waits a frame and shows the remaining auto-spin count.
	/// After 0.5 s it continues auto spin if active. When a bonus game is next, it only disables
	/// the button.
	/// </summary>
	public override IEnumerator SkipCoreography()
	{
		StopAllCoroutines();

		yield return null;
			
		if (!SubView.SpinCompleteHandler.willEnterBonusGame)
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
	}

	#region AutoSpin functions
	/// <summary>
	/// The view, popsicle and button are released only when no bonus game is next and no
	/// progressive was won on this spin, so those flows keep the view locked. The auto-spin state
	/// is always cleared.
	/// </summary>
	public void CMEndAutoSpins()
	{
		if(!SubView.SpinCompleteHandler.willEnterBonusGame && !SlotsMetaControllers.GetInstance().SlotsProgressiveController.progressiveWonOnSpin())
		{
			EventManager.OnUnlockView();
			popsicle.Unlock();
			spinButton.SetButtonEnabled(true);
			SetNormalSpinButton();
		}

		popsicle.StopAutospin();
		remainingAutoSpinCount = 0;
		willExitAutoSpinMode = false;
		SetAutoSpinMode(false);
	}
	#endregion
}
