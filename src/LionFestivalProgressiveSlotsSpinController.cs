/*
 * Finishes normal paid spins for this game on top of the China Mystery controller. It shows the
 * result, handles bonus events, ends or continues auto-spin, and passes control to the free-spin
 * bonus when one was triggered.
 */
using System.Collections;
using UnityEngine;

public class LionFestivalProgressiveSlotsSpinController : ChinaMysterySlotsSpinController
{
	/// <summary>
	/// The willEnterBonusGame flag, set while bonus events are handled, decides several things. It
	/// keeps the view locked, allows skipping the win lines, starts the second-screen transition
	/// after the payline cycle, and stops auto-spin from continuing.
	/// </summary>
	protected override IEnumerator DisplaySpinResults(ISpinResult spinResult)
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
		if (!SubView.SpinCompleteHandler.willEnterBonusGame && (willExitAutoSpinMode || remainingAutoSpinCount <= 0))
		{
			EndAutoSpins();
			(SubView as LionFestivalProgressiveSlotsSubView).DisableSkip();
		}
		EventManager.OnWagerComplete();
		if (spinResult.TotalPayout > 0)
		{
			if (IsAutoSpinMode() || SubView.SpinCompleteHandler.willEnterBonusGame)
			{
				(SubView as LionFestivalProgressiveSlotsSubView).EnableSkip();
			}
			SubView.CalculateOffset(spinResult);
			LionFestivalProgressiveSlotsSubView subView = SubView as LionFestivalProgressiveSlotsSubView;
			yield return subView.coroutainer.StartCoroutine(subView.ShowAllPaylineWin(spinResult));
		}
		// Stops here unless the subview's current controller is a SlotsSpinController, so no
		// spin-complete event or next auto-spin fires.
		if (!(SubView.CurrentSpinController is SlotsSpinController))
		{
			yield break;
		}
		if (IsAutoSpinMode() && (willExitAutoSpinMode || remainingAutoSpinCount <= 0))
		{
			EndAutoSpins();
			(SubView as LionFestivalProgressiveSlotsSubView).DisableSkip();
		}
		SlotsEventManager.OnSpinComplete(isFreeSpin: false);
		yield return StartCoroutine(SpinResultHelper(spinResult));
		if (SubView.SpinCompleteHandler.willEnterBonusGame)
		{
			(SubView.SpinCompleteHandler as LionFestivalProgressiveSpinCompleteHandler).TransitionToSecondScreenBonusGame();
		}
		if (IsAutoSpinMode() && !SubView.SpinCompleteHandler.willEnterBonusGame)
		{
			(SubView as LionFestivalProgressiveSlotsSubView).DisableSkip();
			AutoSpin();
			spinButton.spinText.transform.localPosition = new Vector3(-8f, 20f, -2f);
		}
	}

	/// <summary>
	/// Unlike the free-spin version, this leaves VariableReelStopTime as it is.
	/// </summary>
	public override IEnumerator StopSpin(int[][] reelsBySymbolIndex, ISpinResult spinResult)
	{
		yield return StartCoroutine(SubView.StopSpin(reelsBySymbolIndex, spinResult));
		yield return StartCoroutine(WaitForReelSpinCompletion());
	}
}
