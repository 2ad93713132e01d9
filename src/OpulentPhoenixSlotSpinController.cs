/*
 * Drives the base game's spin cycle for this slot. SpinButtonPressed either starts the reels or
 * hurries or stops them. SendSpinReelsRequest sends the spin, and its reply updates the shared
 * slot state and starts HandleSpinResult, which logs analytics, awaits the phoenix activation,
 * waits out the minimum spin time, stops the reels and ends in DisplaySpinResults.
 * DisplaySpinResults stores a wrap-up step in SkipCoreographyWrapUp that starts bonus choreography
 * and continues autospin; that step runs once, either at the end of the display or when
 * SkipCoreography cuts the display short.
 */
using UnityEngine;
using System.Collections;

public class OpulentPhoenixSlotSpinController : SlotsSpinController
{
    /// <summary>
    /// Pending end-of-spin step, set in DisplaySpinResults and cleared after its single run by
    /// WrapUpSkipChoreography, so bonus handling and the next autospin start at most once per spin.
    /// </summary>
    System.Action SkipCoreographyWrapUp;

    public override void Enter ()
    {
        // The intro runs as a coroutine, so Enter returns at once.
        StartCoroutine(coEnter());
    }

    protected override void SendSpinReelsRequest(long wagerPerLine)
    {
        DotNetMobileServer.GetInstance().Slots_Spin
        (
            SubView.GameName(),
            wagerPerLine,
            SubView.NUMBER_OF_PAYLINES,
            (DorveRo.MyVegas.Mobile.Network.Models.Games.SlotsModels.SpinResult spinResult) =>
            {
                // The result is stored and applied to the shared state before handling starts, so
                // the state reflects this spin while the reels are still stopping.
                SubView.mostRecentResult = spinResult;
                // A missing state name yields null, and so does a state of another type after the
                // cast, so ApplySpinResult is skipped in those cases instead of throwing.
                var state = GameManager.GetInstance().GetMetaData().GetState("SlotsState") as DorveRo.MyVegas.Mobile.Network.Models.Games.SlotsModels.State;

                if (state != null)
                {
                    state.ApplySpinResult(spinResult);
                }


                StartCoroutine(HandleSpinResult(spinResult));
            },
            () =>
            {
            },
            SubView.GameID
        );
    
    }

    IEnumerator coEnter ()
    {
        MIN_SPIN_TIME = 0.0f;

        // The button's text and cost are set up only when the resume count is zero or more.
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

        // The button stays disabled through the intro: 1s, then five reels started 0.1s apart,
        // then 0.5s, about 2s in total before it is shown.
        spinButton.SetButtonEnabled(false);
        yield return new WaitForSeconds(1.0f);

        var reelIndex = 0;

        // Five reels are hard-coded, so slotReels needs at least five entries.
        while (reelIndex < 5)
        {
            StartCoroutine(slotReels[reelIndex].IntroAnimation());
            yield return new WaitForSeconds(0.1f);
            reelIndex++;
        }

        yield return new WaitForSeconds(0.5f);
        spinButton.GetComponent<HUDItem>().Show();

        // When autospins are being resumed, the button is not re-enabled here.
        if (static_RESUME_AUTOSPIN_COUNT > 0)
        {
            RestartAutoSpins();
            yield return new WaitForSeconds(1f);
        }
        else
        {
            spinButton.SetButtonEnabled(true);
        }

        MIN_SPIN_TIME = 0.0f;
    }

    protected override IEnumerator SpinHelper()
    {
        resultIndex++;

        // The old payline cycle is stopped before any reel starts moving.
        yield return StartCoroutine(SubView.KillPaylineCycle());

        foreach(SlotReel sr in slotReels)
        {
            sr.Spin();
        }
    }

    public override IEnumerator StopSpin(int[][] reelsBySymbolIndex, ISpinResult spinResult)
    {
        yield return StartCoroutine(SubView.StopSpin(reelsBySymbolIndex, spinResult));
        // Waiting for every reel to finish means the steps after StopSpin in HandleSpinResult run
        // only once the reels are at rest.
        yield return StartCoroutine(WaitForReelSpinCompletion());
    }

    public override IEnumerator SpinResultHelper(ISpinResult spinResult)
    {
        //Start Paylines Cycle
        yield return StartCoroutine(SubView.StartPaylineCycle(spinResult));
    }

    protected override IEnumerator DisplaySpinResults(ISpinResult spinResult)
    {
        // The UI is released only when no blocking bonus is running; the popsicle stays locked
        // during autospin, and the view stays locked while a bonus game is about to start.
        if (SubView.SpinCompleteHandler.blockingBonusInProgress == false)
        {
            spinButton.SetButtonEnabled(true);
            if (IsAutoSpinMode() == false)
            {
                popsicle.Unlock();
            }

            if (SubView.SpinCompleteHandler.willEnterBonusGame == false)
            {
                EventManager.OnUnlockView();
            }

            if (spinResult.TotalPayout == 0)
            {
				if( IsAutoSpinMode() == false )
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

        // Set before the bonus animations so that a skip during them still runs the bonus
        // choreography; the lambda captures this spin's result.
        SkipCoreographyWrapUp = () =>
        {
            StartCoroutine(BonusChoreography(spinResult));
            if (IsAutoSpinMode() && !SubView.SpinCompleteHandler.willEnterBonusGame) 
            {
                (SubView as OpulentPhoenixSlotSubView).DisableSkip();
                AutoSpin();
                spinButton.spinText.transform.localPosition = new Vector3(-8, 20, -2);
            }
        };

        yield return StartCoroutine((SubView as OpulentPhoenixSlotSubView).ShowBonusTriggeredAnims(spinResult));

        // Autospin ends when an exit was requested or no spins remain, unless this spin triggered
        // a bonus.
        if ((willExitAutoSpinMode || remainingAutoSpinCount <= 0) && !(SubView as OpulentPhoenixSlotSubView).isBonusTriggered(spinResult))
        {
            EndAutoSpins();
        }

        EventManager.OnWagerComplete();

        if (spinResult.TotalPayout > 0)
        {
            
            // Skip is offered only during autospin win display; the wrap-up step disables it
            // again.
            if (IsAutoSpinMode()) 
            {
                (SubView as OpulentPhoenixSlotSubView).EnableSkip();
            }

            SubView.CalculateOffset(spinResult);
            OpulentPhoenixSlotSubView lotusView = (SubView as OpulentPhoenixSlotSubView);
            yield return lotusView.coroutainer.StartCoroutine(lotusView.ShowAllPaylineWin(spinResult));
        }

        SlotsEventManager.OnSpinComplete(false);
        yield return StartCoroutine(SpinResultHelper(spinResult));

        // If SkipCoreography already ran the step, the field is null and nothing happens here.
        WrapUpSkipChoreography();
    }

    /// <summary>
    /// StopAllCoroutines halts the display and any other coroutine on this controller; the wrap-up
    /// then starts BonusChoreography afresh, after the stop, so it is not cancelled. In free spins
    /// the button shows AUTO with the remaining count and autospin continues after 0.5s; otherwise
    /// the button is disabled.
    /// </summary>
    public override IEnumerator SkipCoreography()
    {
        StopAllCoroutines();

        WrapUpSkipChoreography();

        if (SubView.SpinCompleteHandler.CurrentSpinState == SpinCompleteHandler.SpinState.FREESPIN)
        {
            spinButton.SetTypeText("AUTO");
            spinButton.SetSpinText("SPIN");
            spinButton.SetAmount(remainingAutoSpinCount);
            spinButton.spinText.transform.localPosition = new Vector3(-8, 20, -2);
            yield return new WaitForSeconds(.5f);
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
    /// Bonus events run first and can swap CurrentSpinController, so the result is then handled by
    /// whichever controller is current, such as the free-spin one.
    /// </summary>
    IEnumerator BonusChoreography (ISpinResult spinResult)
    {
        yield return StartCoroutine(SubView.SpinCompleteHandler.HandleBonusEvents(spinResult));
        yield return StartCoroutine(SubView.CurrentSpinController.HandleBonusResult(spinResult));
    }

    void WrapUpSkipChoreography ()
    {
        if (SkipCoreographyWrapUp != null)
        {
            SkipCoreographyWrapUp();
            SkipCoreographyWrapUp = null;
        }
    }

    /// <summary>
    /// Default timings are a 1s minimum spin and a 0.3s reel stop; a press during a manual spin
    /// sets both to zero, sets StopReels and logs a stop event. A press during autospin stops the
    /// autospin instead of starting a spin.
    /// </summary>
    public override void SpinButtonPressed()
    {
        VariableMinSpinTime = 1f;
        VariableReelStopTime = 0.3f;
        StopReels = false;
         
        if (isSpinning && !autoSpinMode)
        {
            VariableMinSpinTime = 0f;
            VariableReelStopTime = 0.0f;
            SubView.spinButton.SetButtonEnabled(false);
            StopReels = true;

            DorveRo.Analytics.Singleton<DorveRo.Analytics.UniversalAnalyticsManager>.Instance.LogEventWithParameters(
                ConfigManager.GetAnalytics<SlotsAnalyticsConfig>().GetSlotsTrackingEvent(TrackingSlots.Slots_StopSpin),
            new System.Collections.Generic.Dictionary<string, string>
            {
                {"st2", SubView.GameID}
            });
        }

        if (IsAutoSpinMode() && !willExitAutoSpinMode)
        {
            StopAutoSpin();
        }
        else 
        {
            SubView.spinButton.SetSpinText("STOP");
            StartSpinReels();
            SlotsEventManager.OnSpinButtonPressed();
        }

        // Recorded on every press, including stop presses.
        GameManager.GetInstance().SetLastWageredAmount(SubView.GetSpinCost());

    }

    public override IEnumerator HandleSpinResult(ISpinResult spinResult)
    {
        TriggerCommonDtoEvents.TriggerMetaEvents(spinResult.Common);

        if (spinResult.TotalPayout > 0)
        {
            if (MetaControllers.GetInstance().ProgressiveController.progressiveIsQualified())
            {
                DorveRo.Analytics.Singleton<DorveRo.Analytics.UniversalAnalyticsManager>.Instance.LogEventWithParameters(
                    ConfigManager.GetAnalytics<SlotsAnalyticsConfig>().GetSlotsTrackingEvent(TrackingSlots.Slots_ReelWinProgressive),
                new System.Collections.Generic.Dictionary<string, string>
                {
                    {"st2", SubView.GameID},
                    {"v", spinResult.TotalPayout.ToString() }
                });
            }
            else 
            {
                DorveRo.Analytics.Singleton<DorveRo.Analytics.UniversalAnalyticsManager>.Instance.LogEventWithParameters(
                    ConfigManager.GetAnalytics<SlotsAnalyticsConfig>().GetSlotsTrackingEvent(TrackingSlots.Slots_ReelWin),
                new System.Collections.Generic.Dictionary<string, string>
                {
                    {"st2", SubView.GameID},
                    { "st3", "Regular" },
                    {"v", spinResult.TotalPayout.ToString()}
                });
            }
        }

        // Set here because DisplaySpinResults reads it later to decide whether to release the UI.
        SubView.SpinCompleteHandler.blockingBonusInProgress = SubView.CheckBlockingBonusEvents(spinResult.BonusComponents);

        SubView.SubSymbolAllocator.SpinResultsReceived();

        (SubView as OpulentPhoenixSlotSubView).AssignTransformSymbolReplacement(spinResult);
        yield return (SubView as OpulentPhoenixSlotSubView).ActivatePhoenix(spinResult);

        // Time spent on the phoenix activation counts toward the minimum: with a spin started at
        // t=10, activation ending at 10.4 and a 1s minimum, the loop waits until 11; after a stop
        // press the minimum is 0 and there is no wait.
        while (Time.time - spinStartTime < VariableMinSpinTime)
        {
            yield return null;
        }

        yield return StartCoroutine(SlotsMetaControllers.GetInstance().AdventureController.HandleGameResults());

        TriggerCommonDtoEvents.TriggerEvents(spinResult.Common);

        EventManager.OnUpdateVipDisplay();

        // Reels stop only after the adventure results and the common events have been handled, and
        // the results are displayed last.
        yield return StartCoroutine(StopSpin(spinResult.ReelsBySymbolIndex, spinResult));

        SubView.OnSpinComplete();

        yield return DrainSuppressionQueue();

        yield return StartCoroutine(MetaFeatureEndOfSpin());

        yield return StartCoroutine(DisplaySpinResults(spinResult));
    }
}
