/*
 * Runs the result sequence for a normal spin. It waits for the reels to stop, plays the
 * symbol-transform reveal, the bonus-trigger animations and an optional big-win voice line, then
 * re-enables the UI, decides whether auto-spin ends, and shows payline wins. The bonus handling
 * and the next auto spin are held in SkipCoreographyWrapUp. That action runs once, either at the
 * end of DisplaySpinResults or when SkipCoreography cuts the sequence short.
 * WrapUpSkipChoreography clears the field after running it.
 */
using DorveRo.MyVegas.Mobile.Network.Controllers.Games.Garvetra;
using DorveRo.MyVegas.Mobile.Network.Models.Games.Garvetra.RioDreamsSlotsModels;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class RioDreamsSlotsSpinController : SlotsSpinController
{
	private List<Animator> animators;

	/// <summary>
	/// Set near the start of DisplaySpinResults and cleared once it has run, so a skip and a normal
	/// finish cannot both run the bonus step for the same spin.
	/// </summary>
	private System.Action SkipCoreographyWrapUp;

	protected override IEnumerator WaitForReelSpinCompletion()
	{
		bool allReelsStopped = false;
		while (!allReelsStopped)
		{
			// The yield comes before the check, so at least one frame always passes, and the loop
			// then polls once per frame until no reel reports spinning.
			yield return null;
			allReelsStopped = true;
			for (int i = 0; i < slotReels.Length; i++)
			{
				SlotReel sr = slotReels[i];
				if (sr.isSpinning)
				{
					allReelsStopped = false;
				}
			}
		}
		SubView.spinButton.SetSpinText("SPIN");
	}

	public override IEnumerator StopSpin(int[][] reelsBySymbolIndex, ISpinResult spinResult)
	{
		yield return StartCoroutine(SubView.StopSpin(reelsBySymbolIndex, spinResult));
		yield return StartCoroutine(WaitForReelSpinCompletion());
	}

	protected override IEnumerator DisplaySpinResults(ISpinResult spinResult)
	{
		if (((SpinResult)spinResult).TransformSymbolIndexRemaps.Count() > 0)
		{
			SoundManager.GetInstance().PlaySoundEffect(ConfigManager.Config.GetBundleForGame("RioDreams"), SoundList.Rio_Reveal, 1f, 0f, false, true);
			List<List<MayanChiefSlotSymbolController>> reOrderList = new List<List<MayanChiefSlotSymbolController>>();
			// Collects, reel by reel, the visible symbols whose index matches the transform
			// target. These are then sorted by ascending yPosition so that numbering within each
			// reel follows position.
			for (int col = 0; col < slotReels.Count(); col++)
			{
				reOrderList.Add(new List<MayanChiefSlotSymbolController>());
				foreach (GameObject symbol in slotReels[col].getVisibleSymbols())
				{
					if (symbol.GetComponent<MayanChiefSlotSymbolController>().currentSymbolIndex == ((SpinResult)spinResult).TransformSymbolTargetIndex)
					{
						reOrderList[col].Add(symbol.GetComponent<MayanChiefSlotSymbolController>());
					}
				}
			}
			foreach (List<MayanChiefSlotSymbolController> reel in reOrderList)
			{
				reel.Sort((MayanChiefSlotSymbolController s1, MayanChiefSlotSymbolController s2) => s1.yPosition.CompareTo(s2.yPosition));
			}
			for (int col = 0; col < reOrderList.Count; col++)
			{
				int WildCount = 0;
				for (int sym = 0; sym < reOrderList[col].Count; sym++)
				{
					((RioDreamsSlotsSubView)SubView).ChangeDoors(reOrderList[col][sym], 23 + WildCount);
					WildCount++;
				}
			}
			yield return new WaitForSeconds(2f);
		}
		// This runs later, after the reveal. It starts the bonus handling and, in auto-spin with
		// no bonus pending, disables skip and starts the next spin.
		SkipCoreographyWrapUp = delegate
		{
			StartCoroutine(BonusChoreography(spinResult));
			if (IsAutoSpinMode() && !SubView.SpinCompleteHandler.willEnterBonusGame)
			{
				((RioDreamsSlotsSubView)SubView).DisableSkip();
				AutoSpin();
				spinButton.spinText.transform.localPosition = new Vector3(-8f, 20f, -2f);
			}
		};
		yield return StartCoroutine(((RioDreamsSlotsSubView)SubView).ShowBonusTriggeredAnims(spinResult));
		// The voice line plays only when a transform happened and the payout is more than 12 times
		// the spin cost. For example, with a cost of 300 the payout must exceed 3600.
		if (((SpinResult)spinResult).TransformSymbolIndexRemaps.Count() > 0 && spinResult.TotalPayout > SubView.GetSpinCost() * 12)
		{
			yield return new WaitForSeconds(0.5f);
			SoundManager.GetInstance().PlaySoundEffect(ConfigManager.Config.GetBundleForGame("RioDreams"), SoundList.Rio_VO, 1f, 0f, false, true);
			yield return new WaitForSeconds(2f);
		}
		// While a blocking bonus is running, the button, the message bar and the view stay locked.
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
		SetSpinning(false);
		if (willExitAutoSpinMode || remainingAutoSpinCount <= 0)
		{
			// Auto-spin ends only when this spin did not trigger a bonus, so a bonus started from
			// auto-spin keeps the mode running.
			if (!((RioDreamsSlotsSubView)SubView).isBonusTriggered(spinResult))
			{
				EndAutoSpins();
			}
		}
		EventManager.OnWagerComplete();
		if (spinResult.TotalPayout > 0)
		{
			if (IsAutoSpinMode())
			{
				((RioDreamsSlotsSubView)SubView).EnableSkip();
			}
			SubView.CalculateOffset(spinResult);
			RioDreamsSlotsSubView subview = SubView as RioDreamsSlotsSubView;
			yield return subview.coroutainer.StartCoroutine(subview.ShowAllPaylineWin(spinResult));
		}
		SlotsEventManager.OnSpinComplete(false);
		yield return StartCoroutine(SpinResultHelper(spinResult));
		WrapUpSkipChoreography();
	}

	public override IEnumerator SkipCoreography()
	{
		// StopAllCoroutines halts DisplaySpinResults partway through, so the pending wrap-up has
		// to be run here instead.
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
	/// Bonus events run first and may swap CurrentSpinController to the free-spin controller. The
	/// bonus result is then handled by whichever controller is current at that point.
	/// </summary>
	private IEnumerator BonusChoreography(ISpinResult spinResult)
	{
		yield return StartCoroutine(SubView.SpinCompleteHandler.HandleBonusEvents(spinResult));
		yield return StartCoroutine(SubView.CurrentSpinController.HandleBonusResult(spinResult));
	}

	private void WrapUpSkipChoreography()
	{
		if (SkipCoreographyWrapUp != null)
		{
			SkipCoreographyWrapUp();
			SkipCoreographyWrapUp = null;
		}
	}
}
