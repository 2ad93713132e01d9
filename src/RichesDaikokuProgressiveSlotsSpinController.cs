/*
 * Runs one spin of this slot game from the button press to the shown results. SpinButtonPressed
 * either stops autospin or starts the reels. Spin clears highlights, locks the UI and spins the
 * reels, and SendSpinReelsRequest posts the spin; its reply is stored, applied to the slot state
 * and passed to HandleSpinResult. HandleSpinResult logs analytics, waits out the minimum spin time
 * and stops the reels, then runs two display phases in turn: regular payline wins, then sparkle
 * and scatter wins. Each phase leaves a closure in SkipCoreographyWrapUp, which runs once, either
 * at the end of that phase or earlier when the player skips.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DorveRo.MyVegas.Mobile.Network;
using DorveRo.ZalvaRia.Mobile.Network.Models.Games.Garvetra.RichesDaikokuProgressiveSlotsModels;
using State = DorveRo.MyVegas.Mobile.Network.Models.Games.SlotsModels.State;
using SlotsSpinResult = DorveRo.MyVegas.Mobile.Network.Models.Games.SlotsModels.SpinResult;
using UnityEngine;
using DorveRo.ZalvaRia.Mobile.Network.Models.Games.Garvetra.RichesDaikokuProgressiveSlotsModels;

/// <summary>
/// The slots controller. Handles stopping reels, start spin button, io to the server, etc.
/// </summary>
public class RichesDaikokuProgressiveSlotsSpinController : SlotsSpinController
{
    /// <summary>
    /// Pending end-of-phase action. WrapUpSkipChoreography runs it once and sets it to null, so if
    /// a skip already ran it, the call at the end of the phase finds nothing to do.
    /// </summary>
    private Action SkipCoreographyWrapUp;
    
    #region Overridden Methods

    /// <summary>
    /// Returns at once; the intro sequence runs in coEnter over several frames.
    /// </summary>
    public override void Enter()
    {
        // call coroutine
        StartCoroutine(coEnter());
    }

    public override void Spin()
    {
        SetSpinning(true);
        foreach (SlotReel sr in slotReels)
        {
            // Switches off the full-reel highlight that a five-of-a-kind celebration may have left
            // on. Find's result is used without a check, so every reel is expected to have this
            // child path.
            sr.transform.Find("FullReelSymbol(Clone)/SymbolHighlightEffectCM").gameObject.SetActive(false);
        }

        SubView.OnSpinStart();
        EventManager.OnLockView(true);
        EventManager.OnSuppressPopup(true);
        SlotsEventManager.OnSpinStart();
        EventManager.OnWagerStart();
        SubView.StopLoopingMessages();
        
        popsicle.SetMessage("Good Luck...");
        if (!IsAutoSpinMode())
        {
            popsicle.Reset();
        }

        // Not awaited: effects are cleared and the progressive start is flagged before SpinHelper
        // has finished stopping the payline cycle and spinning the reels.
        StartCoroutine(SpinHelper());

        EffectsManager.GetInstance<SlotsEffectsManager>().ClearAllEffects();
        MetaControllers.GetInstance().ProgressiveController.setSpinStarted();
    }

    protected override void SendSpinReelsRequest(long wagerPerLine)
    {
        // The failure callback is empty. On success the result is stored on the subview and
        // applied to the "SlotsState" state before HandleSpinResult starts. A missing state comes
        // back as null and is skipped, but a state of another type makes the direct cast throw.
        DotNetMobileServer.GetInstance().Slots_Spin(SubView.GameName(), wagerPerLine, SubView.NUMBER_OF_PAYLINES,
           (SlotsSpinResult spinResult) =>
            {
                SubView.mostRecentResult = spinResult;
                var meta = (State) GameManager.GetInstance().GetMetaData().GetState("SlotsState");
                if (meta != null) {
                    meta.ApplySpinResult(spinResult);
                }
                StartCoroutine(HandleSpinResult(spinResult));
            },

           () =>
            {
            },
            SubView.GameID);
    }

    private IEnumerator coEnter()
    {

        // MIN_SPIN_TIME is set to zero both before and after the intro.
        MIN_SPIN_TIME = 0f;

        // Any resume count of zero or more restores the spin button's HUD text and position; a
        // negative count leaves them unchanged.
        if( SlotsSpinController.static_RESUME_AUTOSPIN_COUNT >= 0 )
        {
            EventManager.OnUnlockView();
            EventManager.OnShowMetaMeters();
            popsicle.Unlock();

            spinButton.SetTypeText(string.Empty);
            spinButton.SetSpinText("SPIN");
            spinButton.SetAmount(SubView.GetSpinCost());
            spinButton.spinText.transform.localPosition = new Vector3(-8f, 20f, -2f);
            spinButton.typeText.transform.localPosition = new Vector3(-8f, 86f, -2f);
        }

        // The button stays disabled for the whole intro, whatever the resume count.
        spinButton.SetButtonEnabled(false);

        yield return new WaitForSeconds(1f);

        // Ramp spin reel intro animations
        for( int reelIndex = 0; reelIndex < 5; ++reelIndex )
        {
            StartCoroutine(slotReels[reelIndex].IntroAnimation(0f));
            yield return new WaitForSeconds(0.1f);
        }

        yield return new WaitForSeconds(0.5f);
        spinButton.GetComponent<HUDItem>().Show();

        // Only a positive count resumes autospins; with zero, the button is simply enabled.
        if( SlotsSpinController.static_RESUME_AUTOSPIN_COUNT > 0 )
        {
            RestartAutoSpins();
            yield return new WaitForSeconds(1f);
        }
        else
            spinButton.SetButtonEnabled(true);

        MIN_SPIN_TIME = 0f;
    }

    protected override IEnumerator SpinHelper()
    {
        // resultIndex is advanced before waiting for the payline cycle to be stopped and the reels
        // to spin.
        resultIndex++;
        yield return StartCoroutine(SubView.KillPaylineCycle());

        foreach (SlotReel sr in slotReels)
        {
            sr.Spin();
        }
    }

    public override IEnumerator StopSpin( int[][] reelsBySymbolIndex, ISpinResult spinResult )
    {
        // The subview lands the symbols first, then this waits until every reel has settled.
        yield return StartCoroutine(SubView.StopSpin(reelsBySymbolIndex, spinResult));
        yield return StartCoroutine(WaitForReelSpinCompletion());
    }

    public override IEnumerator SpinResultHelper( ISpinResult spinResult )
    {
        yield return StartCoroutine(SubView.StartPaylineCycle(spinResult));
    }

    #endregion

    /// <summary>
    /// This path is accessed when the player skips the coreography
    /// </summary>
    /// <returns> return null, we can yield a routine in future. </returns>
    public override IEnumerator SkipCoreography()
    {
        // Any pending wrap-up runs first. During free spins the button is relabelled as AUTO with
        // the remaining count, and after 0.5 seconds autospin resumes if it is still active.
        WrapUpSkipChoreography();

        if( SubView.SpinCompleteHandler.CurrentSpinState == SpinCompleteHandler.SpinState.FREESPIN )
        {
            spinButton.SetTypeText("AUTO");
            spinButton.SetSpinText("SPIN");
            spinButton.SetAmount(remainingAutoSpinCount);
            spinButton.spinText.transform.localPosition = new Vector3(-8f, 20f, -2f);
            yield return new WaitForSeconds(0.5f);
            if( IsAutoSpinMode() )
                AutoSpin();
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
        if( SkipCoreographyWrapUp != null )
        {
            SkipCoreographyWrapUp();
            SkipCoreographyWrapUp = null;
        }
    }

    /// <summary>
    /// spin button was pressed during a spin
    /// </summary>
    public override void SpinButtonPressed()
    {
        // The defaults are a 1-second minimum spin and 0.3 seconds per reel stop. A manual press
        // while reels spin outside autospin sets both to zero, disables the button, sets StopReels
        // and logs a stop-spin event.
        VariableMinSpinTime = 1f;
        VariableReelStopTime = 0.3f;

        // Early Spin Stop
        StopReels = false;
        if( isSpinning && !autoSpinMode )
        {
            VariableMinSpinTime = 0f;
            VariableReelStopTime = 0f;
            SubView.spinButton.SetButtonEnabled(false);
            StopReels = true;

            DorveRo.Analytics.UniversalAnalyticsManager.Instance.LogEventWithParameters(ConfigManager.GetAnalytics<SlotsAnalyticsConfig>().GetSlotsTrackingEvent(TrackingSlots.Slots_StopSpin), new Dictionary<string, string>() { { "st2", SubView.GameID } }, null);
        }

        // During autospin with no exit pending, the press only stops autospin. Every other press,
        // including the early-stop case above, sets STOP and calls StartSpinReels.
        if( IsAutoSpinMode() && !willExitAutoSpinMode )
        {
            StopAutoSpin(false);
        }
        else
        {
            SubView.spinButton.SetSpinText("STOP");
            StartSpinReels();
            SlotsEventManager.OnSpinButtonPressed();
        }

        // The last wagered amount is recorded on every press.
        GameManager.GetInstance().SetLastWageredAmount(SubView.GetSpinCost());
    }

    /// <summary>
    /// Handles the spin result endpoint, but does not execute display of results.
    /// </summary>
    /// <param name="spinResult">ISpinResult object</param>
    /// <returns>Spin result coroutine</returns>
    public override IEnumerator HandleSpinResult( ISpinResult spinResult )
    {
        // Meta events are fired before the win analytics. A win logs a progressive reel-win event
        // when the progressive is qualified, and a regular reel-win event otherwise.
        TriggerCommonDtoEvents.TriggerMetaEvents(spinResult.Common);

        // Trigger regular paylines win SK2 Analytics Event
        if (spinResult.TotalPayout > 0)
        {
            if( MetaControllers.GetInstance().ProgressiveController.progressiveIsQualified() )
            {
                DorveRo.Analytics.UniversalAnalyticsManager.Instance.LogEventWithParameters(ConfigManager.GetAnalytics<SlotsAnalyticsConfig>().GetSlotsTrackingEvent(TrackingSlots.Slots_ReelWinProgressive), new Dictionary<string, string>() { { "st2", SubView.GameID }, { "v",spinResult.TotalPayout.ToString() } }, null);
            }
            else
            {
                DorveRo.Analytics.UniversalAnalyticsManager.Instance.LogEventWithParameters(ConfigManager.GetAnalytics<SlotsAnalyticsConfig>().GetSlotsTrackingEvent(TrackingSlots.Slots_ReelWin), new Dictionary<string, string>() { { "st2", SubView.GameID },{ "st3","Regular" }, { "v",spinResult.TotalPayout.ToString() } }, null);
            }
        }

        // Set before the reels stop; DisplaySparkleSpinResult later reads it to keep the button
        // and view locked while a blocking bonus is in progress.
        SubView.SpinCompleteHandler.blockingBonusInProgress = SubView.CheckBlockingBonusEvents(spinResult.BonusComponents);
        SubView.SubSymbolAllocator.SpinResultsReceived();

        // Polls each frame. For example, with spinStartTime 10.0 and a 1-second minimum, it yields
        // until Time.time reaches 11.0; an early stop sets the minimum to 0, so there is no wait.
        while (Time.time - spinStartTime < VariableMinSpinTime)
        {
            yield return null;
        }

        yield return StartCoroutine(SlotsMetaControllers.GetInstance().AdventureController.HandleGameResults());
        TriggerCommonDtoEvents.TriggerEvents(spinResult.Common);
        EventManager.OnUpdateVipDisplay();

        // The reels are stopped only after the adventure results and common events have been
        // handled.
        yield return StartCoroutine(StopSpin(spinResult.ReelsBySymbolIndex, spinResult));
        SubView.OnSpinComplete();
        yield return DrainSuppressionQueue();

        yield return StartCoroutine(MetaFeatureEndOfSpin());

        // Display phase of spin
        yield return StartCoroutine(DisplaySpinResults(spinResult));
        yield return StartCoroutine(DisplaySparkleSpinResult(spinResult));
    }

    protected override IEnumerator DisplaySpinResults(ISpinResult spinResult)
    {
        // check to see if there is sparkle to proc, if not proceed as normal.
        if (((SpinResult)spinResult).PossibleSparkleTransformSymbolRemaps.FirstOrDefault() != null)
        {
            spinButton.SetButtonEnabled(true); // Should be no manual symbol interactions during sparkle.
            SubView.EnableSkip();

            spinButton.messageName = "FastForward";
            if (!IsAutoSpinMode())
            {
                 popsicle.Unlock();
            }

            // limit ui getting set back to unlocked if entering a bonus
            if( !SubView.SpinCompleteHandler.willEnterBonusGame)
            {
                EventManager.OnUnlockView();
            }

            //Check if there are any wins
            if(spinResult.PLW.Any())
            {
                    // Sums every third value, starting at index 1. For example, PLW {3, 500, 2, 7,
                    // 200, 1} gives 700.
                    long normalPaylines = 0;

                    for (int i = 0; i < spinResult.PLW.Length; i += 3)
                    {
                        normalPaylines += spinResult.PLW[i + 1];
                    }
                    popsicle.SetMessage("Win: " + Util.formatNumber(normalPaylines));
            }
        }

        else if (spinResult.PLW.Any())
        {
            if (!IsAutoSpinMode())
            {
                popsicle.Unlock();
            }
            
            SubView.EnableSkip();
            // This branch is reached only when the remap list is empty or its first entry is null,
            // so Any() is true here only in the null-first case.
            if (((SpinResult)spinResult).PossibleSparkleTransformSymbolRemaps.Any() || IsAutoSpinMode())
            {
                spinButton.messageName = "FastForward";
            }
            else
            {
                SubView.SetNormalSpinButton();
                popsicle.Unlock();
                EventManager.OnUnlockView();
                spinButton.messageName = "SpinButtonPressed";
            }

            long normalPaylines = 0;

            // calculates total payout for regular (non sparkle) paylines wins
            for (int i = 0; i < spinResult.PLW.Length; i += 3)
            {
                normalPaylines += spinResult.PLW[i + 1];
            }
            
            popsicle.SetMessage("Win: " + Util.formatNumber(normalPaylines));
        }

        // Spinning is cleared before the wrap-up closure is set.
        SetSpinning(false);
        

        // This action is now fired in WrapUpSkipChoreography.
        SkipCoreographyWrapUp = () =>
        {
            if (IsAutoSpinMode() && !SubView.SpinCompleteHandler.willEnterBonusGame)
            {

                spinButton.spinText.transform.localPosition = new Vector3(-8f, 20f, -2f);
            }
        };

        // Fire a MyVegas event to say there is a wager on this service
        EventManager.OnWagerComplete();
        SlotsEventManager.OnSpinComplete(false);

        // We have a pay line on the initial spin result - yay!
        if (spinResult.PLW.Count() > 0)
        {
            // Offsets are calculated only when there are wins. The win display runs on the view's
            // own coroutine host and is awaited here.
            SubView.CalculateOffset(spinResult);

            RichesDaikokuProgressiveSlotSubView view = SubView as RichesDaikokuProgressiveSlotSubView;
            if(((SpinResult)spinResult).PossibleSparkleTransformSymbolRemaps.Any())
            {
            view.SparkleHappened = true;
            }
            yield return view.coroutainer.StartCoroutine(view.ShowAllPaylineWin(spinResult));
        }

        // Starts the payline cycle, then waits for the reels before wrapping up.
        yield return StartCoroutine(SpinResultHelper(spinResult));

        yield return WaitForReelSpinCompletion();

        // This does the rest of the HandleBonusResult that previously happened on a regular spin.
        WrapUpSkipChoreography();
    }

    protected virtual IEnumerator DisplaySparkleSpinResult(ISpinResult spinResult)
    {
        // Skip is reset and, outside autospin, the button stays disabled while the sparkle
        // animation is awaited.
        SubView.Skip = false;
        if (!IsAutoSpinMode())
        {
            spinButton.SetButtonEnabled(false); // Should be no manual symbol interactions during sparkle.
        }
        spinButton.messageName = "SpinButtonPressed";
        yield return StartCoroutine(((RichesDaikokuProgressiveSlotSubView)SubView).SparkleAnimation(spinResult));

        // While a blocking bonus is in progress, the button, the popsicle and the view all stay
        // locked.
        if (!SubView.SpinCompleteHandler.blockingBonusInProgress)
        {
            spinButton.SetButtonEnabled(true);
            if (!IsAutoSpinMode())
            {
                popsicle.Unlock();
            }
            
            // When there are no sparkle or scatter wins, the message returns to the idle loop
            // outside autospin. Otherwise it shows TotalPayout plus every third SparklePLW value
            // from index 1; for example, 700 with {4, 300, 1} gives 1000.
            if(!((SpinResult)spinResult).SparklePLW.Any() && !((SpinResult)spinResult).PossibleScatterPayWin.Any() )
            {
                // Reset popsicle message back to regular when no wins are displayed
                if( !IsAutoSpinMode())
                {
                    SubView.StopLoopingMessages();
                    popsicle.SetMessage(SubView.GenericLoopingMessages[0]);
                    SubView.LoopIdleMessages();
                }
            }
            else
            {
                long[] SPLWs = ((SpinResult)spinResult).SparklePLW;
                long normalPaylines = spinResult.TotalPayout;

                // calculates total payout for regular (non sparkle) paylines wins
                for (int i = 0; i < SPLWs.Length; i += 3)
                {
                    normalPaylines += SPLWs[i + 1];
                }
                
                popsicle.SetMessage("Win: " + Util.formatNumber(normalPaylines));   
            }
            if ( !SubView.SpinCompleteHandler.willEnterBonusGame)
            {
                EventManager.OnUnlockView();
            }
        }

        SetSpinning(false);

        // This action now fires in WrapUpSkipChoreography.
        SkipCoreographyWrapUp = () =>
        {
            StartCoroutine(BonusChoreography(spinResult));

            if (IsAutoSpinMode() && !SubView.SpinCompleteHandler.willEnterBonusGame)
            {
                (SubView as RichesDaikokuProgressiveSlotSubView).DisableSkip();
                AutoSpin();
                spinButton.spinText.transform.localPosition = new Vector3(-8f, 20f, -2f);
            }
        };

        // The bonus-trigger animations finish before autospin is checked for ending.
        yield return StartCoroutine((SubView as RichesDaikokuProgressiveSlotSubView).ShowBonusTriggeredAnims(spinResult));

            // Autospins end when an exit is pending or none remain, unless this result triggered a
            // bonus.
            if ( willExitAutoSpinMode || remainingAutoSpinCount <= 0 )
            {
                if (!(SubView as RichesDaikokuProgressiveSlotSubView).isBonusTriggered(spinResult))
                {
                    EndAutoSpins();
                }
            }

        // Fire a MyVegas event to say there is a wager on this service
        EventManager.OnWagerComplete();

        // We have a sparkle pay line - yay!
        if (((SpinResult)spinResult).SparklePLW.Count() > 0 || ((SpinResult)spinResult).PossibleScatterPayWin.Any())
        {
            // Skip is enabled here only in autospin, so sparkle wins can be skipped there.
            if (IsAutoSpinMode())
            {
                (SubView as RichesDaikokuProgressiveSlotSubView).EnableSkip();
            }
            // If there are any wins to show then lets calculate the offest.
            // No need to calculate for 0 wins
            SubView.CalculateOffset(spinResult);

            RichesDaikokuProgressiveSlotSubView SolsticeView = SubView as RichesDaikokuProgressiveSlotSubView;

            yield return SolsticeView.coroutainer.StartCoroutine(SolsticeView.ShowAllSparklePaylineWin(spinResult as SpinResult));
        }

        // After the sparkle cycle starts, the wrap-up below runs the bonus choreography if a skip
        // has not already run it.
        yield return StartCoroutine((SubView as RichesDaikokuProgressiveSlotSubView).StartSparklePaylineCycle(spinResult));

        // This does the rest of the HandleBonusResult that previously happened on a regular spin.
        WrapUpSkipChoreography();
    }
}
