/*
 * Drives the paid-spin flow: the intro sequence on entry, the spin request, stopping the reels,
 * and the long post-spin sequence of button, message, bonus and payline display. The bonus work is
 * kept in SkipCoreographyWrapUp while results are shown, so it runs at most once, either at the
 * end of DisplaySpinResults or when SkipCoreography cuts the sequence short. SpinButtonPressed
 * both starts a spin and stops spinning reels by hand.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DorveRo.MyVegas.Mobile.Network.Models.Games.SlotsModels;
using DorveRo.MyVegas.Mobile.Network.Models.Games.Slots.Components.InstantFreeSpinsModel;
using DorveRo.Analytics;

public class MagnifyingMagicSlotsSpinController : SlotsSpinController
{
	/// <summary>
	/// Holds the pending bonus choreography for the latest result; it is cleared after running, so
	/// a skip and a normal finish cannot both run it.
	/// </summary>
	Action SkipCoreographyWrapUp;
	/// <summary>
	/// Increased by one on each spin until it reaches 12, after which it stays at 12.
	/// </summary>
	int tmpSymbolCount = 0;

	public override void Enter()
	{
		StartCoroutine(coEnter());
	}

	protected override void SendSpinReelsRequest(long wagerPerLine)
	{
		// On success, the result is stored on the sub view, applied to the cached SlotsState when
		// one exists, and then handled; the failure delegate does nothing.
		DotNetMobileServer.GetInstance().Slots_Spin(SubView.GameName(), wagerPerLine, SubView.NUMBER_OF_PAYLINES, delegate(SpinResult spinResult)
			{
				SubView.mostRecentResult = spinResult;
				State state = (State)GameManager.GetInstance().GetMetaData().GetState("SlotsState");
				if (state != null)
				{
					state.ApplySpinResult(spinResult);
				}
				StartCoroutine(HandleSpinResult(spinResult));
			},
			delegate
			{
			}, SubView.GameID);
	}

	IEnumerator coEnter()
	{
		MIN_SPIN_TIME = 0;

		// A resume count of zero or more unlocks the view and sets the button to a plain SPIN
		// showing the spin cost; a negative count skips this setup.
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

		// The button stays disabled through the one-second wait and the intro of the five reels,
		// which start 0.1 s apart.
		spinButton.SetButtonEnabled(false);
		yield return new WaitForSeconds(1);

		int reelIndex = 0;
		while (reelIndex < 5)
		{
			StartCoroutine(slotReels[reelIndex].IntroAnimation(0));
			yield return new WaitForSeconds(0.1f);
			++reelIndex;
		}

		yield return new WaitForSeconds(0.5f);

		spinButton.GetComponent<HUDItem>().Show();

		// Only a positive count resumes auto spins; otherwise the button is enabled for manual
		// play.
		if (static_RESUME_AUTOSPIN_COUNT > 0)
		{
			RestartAutoSpins();
			yield return new WaitForSeconds(1f);
		}
		else
		{
			spinButton.SetButtonEnabled(true);
		}

		MIN_SPIN_TIME = 0;
	}

	protected override IEnumerator SpinHelper()
	{
		++resultIndex;

		yield return StartCoroutine(SubView.KillPaylineCycle());

		foreach (SlotReel sr in slotReels)
		{
			sr.Spin();
		}

		if (tmpSymbolCount < 12)
		{
			tmpSymbolCount++;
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
		// While a blocking bonus is in progress, the button, the popsicle and the view all stay
		// locked.
		if (!SubView.SpinCompleteHandler.blockingBonusInProgress)
		{
			spinButton.SetButtonEnabled(true);
			if (!IsAutoSpinMode())
				popsicle.Unlock();

			if (spinResult.TotalPayout == 0)
			{
				if (!IsAutoSpinMode())
					SubView.LoopIdleMessages();
			}
			else
			{
				popsicle.SetMessage("Win: " + Util.formatNumber(spinResult.TotalPayout));
			}

			if (!SubView.SpinCompleteHandler.willEnterBonusGame)
				EventManager.OnUnlockView();
		}


		SetSpinning(false);

		// This is deferred until the results are shown or skipped. In auto-spin mode with no
		// pending bonus game, it also disables skipping and starts the next auto spin.
		SkipCoreographyWrapUp = delegate
		{ 
			StartCoroutine(BonusChoreography(spinResult));

			if (IsAutoSpinMode() && !SubView.SpinCompleteHandler.willEnterBonusGame)
			{
				((MagnifyingMagicSlotSubView)SubView).DisableSkip();
				AutoSpin();
				spinButton.spinText.transform.localPosition = new Vector3(-8, 20, -2);
			}
		};

		yield return StartCoroutine(((MagnifyingMagicSlotSubView)SubView).ShowBonusTriggeredAnims(spinResult));

	    // Auto spins end when an exit is requested or the count runs out, unless this result
	    // triggered a bonus.
	    if (willExitAutoSpinMode || remainingAutoSpinCount <= 0)
		{
			if (!((MagnifyingMagicSlotSubView)SubView).isBonusTriggered(spinResult))
				EndAutoSpins();
	    }

		EventManager.OnWagerComplete();

		// Skipping is enabled only for winning auto spins, while all the winning lines are being
		// shown.
		if (spinResult.TotalPayout > 0)
		{

			if (IsAutoSpinMode())
			{
				((MagnifyingMagicSlotSubView)SubView).EnableSkip();
			}

	        SubView.CalculateOffset(spinResult);

	        MagnifyingMagicSlotSubView lotusView = (MagnifyingMagicSlotSubView)SubView;

	        yield return lotusView.coroutainer.StartCoroutine(lotusView.ShowAllPaylineWin(spinResult));
		}

		SlotsEventManager.OnSpinComplete(false);
		yield return StartCoroutine(SpinResultHelper(spinResult));

	    // Runs the stored bonus choreography unless a skip has already run it.
	    WrapUpSkipChoreography();
	}

	public override IEnumerator SkipCoreography()
	{
		// Stopping all coroutines aborts DisplaySpinResults part-way through, so the deferred
		// wrap-up has to be invoked here instead.
		StopAllCoroutines();

		WrapUpSkipChoreography();

		// During free spins the button is reset to show the remaining auto-spin count, and auto
		// spinning resumes after half a second; otherwise the button is disabled.
		if (SubView.SpinCompleteHandler.CurrentSpinState == SpinCompleteHandler.SpinState.FREESPIN)
		{
			spinButton.SetTypeText("AUTO");
			spinButton.SetSpinText("SPIN");
			spinButton.SetAmount(remainingAutoSpinCount);
			spinButton.spinText.transform.localPosition = new Vector3(-8, 20, -2);

			yield return new WaitForSeconds(0.5f);

			if (IsAutoSpinMode())
				AutoSpin();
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
		if (SkipCoreographyWrapUp != null)
		{
			SkipCoreographyWrapUp();
			SkipCoreographyWrapUp = null;
		}
	}

	public override void SpinButtonPressed()
	{
		// The defaults give a 1 s minimum spin and a 0.3 s reel stop. A manual stop during a
		// non-auto spin sets both to zero and logs a stop-spin analytics event carrying the game
		// id.
		VariableMinSpinTime = 1f;
		VariableReelStopTime = 0.3f;
		StopReels = false;

		if (isSpinning && !autoSpinMode) // Stopping the reels manually
		{
			VariableMinSpinTime = 0f;
			VariableReelStopTime = 0f;
			SubView.spinButton.SetButtonEnabled(false);
			StopReels = true;

			UniversalAnalyticsManager uam = Singleton<UniversalAnalyticsManager>.Instance;
			SlotsTrackingEvent ste = ConfigManager.GetAnalytics<SlotsAnalyticsConfig>().GetSlotsTrackingEvent(TrackingSlots.Slots_StopSpin);

			Dictionary<string,string> dic = new Dictionary<string, string >();
			dic.Add("st2", SubView.GameID);

			uam.LogEventWithParameters(ste, dic);
		}
		
		// A press during auto mode cancels the auto spins instead of starting a new spin.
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
