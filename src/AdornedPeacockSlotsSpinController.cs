using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using DorveRo.Analytics;
using DorveRo.MyVegas.Mobile.Network.Models.Games.Slots.Components;
using DorveRo.MyVegas.Mobile.Network.Models.Games.SlotsModels;
using SlotsModels = DorveRo.MyVegas.Mobile.Network.Models.Games.SlotsModels;

/// <summary>
/// Base-game controller for the peacock slot. It handles manual stops, auto spins and spin
/// analytics.
/// </summary>
public class AdornedPeacockSlotsSpinController : ChinaMysterySlotsSpinController {

    protected override IEnumerator WaitForReelSpinCompletion() {

        bool allReelsStopped = false;

        while (!allReelsStopped) {
            yield return null;

            allReelsStopped = true;
            for (int i = 0; i < slotReels.Length; i++) {
                SlotReel sr = slotReels[i];
                if (sr.isSpinning) {  allReelsStopped = false;  }
            }
        }

        // The button shows "STOP" during a spin, from SpinButtonPressed, and goes back to "SPIN"
        // only after every reel has stopped.
        SubView.spinButton.SetSpinText("SPIN");
    }

    protected override IEnumerator DisplaySpinResults(ISpinResult spinResult) {
        if (!SubView.SpinCompleteHandler.blockingBonusInProgress) {
            if (!IsAutoSpinMode()) {
                popsicle.Unlock();
            }
            if (!SubView.SpinCompleteHandler.willEnterBonusGame) {
                EventManager.OnUnlockView();
            }
            if (spinResult.TotalPayout == 0) {
                // If not in Auto-Spin mode, loop the idle messages.
                if (!IsAutoSpinMode()) {
                    SubView.LoopIdleMessages();                    
                }
            } else {
                // shows win instead of spin stuff
                popsicle.SetMessage("Win: " + Util.formatNumber(spinResult.TotalPayout));
            }
        }

        SetSpinning(false);

        // In the case of bonus games (such as MysteryFreeSpins) kicking off on spin completion:
        // wait for the slotspincomplohandler to queue all the events it is going to handle
        // BUT DONT HANDLE THEM YET
        yield return StartCoroutine(SubView.SpinCompleteHandler.HandleBonusEvents(spinResult));

        // While a blocking bonus is pending, the button stays disabled so the bonus can take over.
        if (!SubView.SpinCompleteHandler.blockingBonusInProgress) {
            spinButton.SetButtonEnabled(true);
        }
        // if there is not a bonus event that will start up when the spin completes
        if (!SubView.SpinCompleteHandler.willEnterBonusGame) {

            // if we have waited until the end to stop auto spins
            if (willExitAutoSpinMode || remainingAutoSpinCount <= 0) {
                CMEndAutoSpins();

                // disable the skip so we cannot retrigger autospins
                (SubView as AdornedPeacockSlotSubView).DisableSkip();
            }
        }

        EventManager.OnWagerComplete();

        // Display spin results
        if (spinResult.TotalPayout > 0) {


            // While in autospin, keep the skip enabled so we can hit autospins more than once
            if (IsAutoSpinMode() || SubView.SpinCompleteHandler.willEnterBonusGame) {
                (SubView as AdornedPeacockSlotSubView).EnableSkip();
            }

            SubView.CalculateOffset(spinResult);

            AdornedPeacockSlotSubView chinaView = SubView as AdornedPeacockSlotSubView;

            // Show all winning spins before allowing the game to proceed
            yield return chinaView.coroutainer.StartCoroutine(chinaView.ShowAllPaylineWin(spinResult));
        }

        // Handle spin return to Area
        if (SubView.CurrentSpinController is SlotsSpinController) {

            if (IsAutoSpinMode()) {
                if (willExitAutoSpinMode || remainingAutoSpinCount <= 0) {
                    CMEndAutoSpins();

                    // disable the skip so we cannot retrigger autospins
                    (SubView as AdornedPeacockSlotSubView).DisableSkip();
                }
            }

            // Base spin normal handline.  Duplicated from 'SpinCompleteHandler/MysteryReelsSpinCompleteHandler'.
            SlotsEventManager.OnSpinComplete(false);
            yield return StartCoroutine(SpinResultHelper(spinResult));

            // The second-screen bonus starts only after the payline cycle has run.
            if (SubView.SpinCompleteHandler.willEnterBonusGame) {
                (SubView.SpinCompleteHandler as AdornedPeacockSpinCompleteHandler).TransitionToSecondScreenBonusGame();
            }


            // we only want to start a new spin if autospin is enabled
            // also dont start another spin if something changed since auto spin was started
            if (IsAutoSpinMode() && !SubView.SpinCompleteHandler.willEnterBonusGame) {
                (SubView as AdornedPeacockSlotSubView).DisableSkip();
                AutoSpin();
                spinButton.spinText.transform.localPosition = new Vector3(-8f, 20f, -2f);
            }
        }
    }

    // New Spin - 
    public override void SpinButtonPressed() {

        VariableMinSpinTime = 1.0f;
        VariableReelStopTime = 0.3f;
        // Each press resets the stop timing; the block below shortens it only when it stops a
        // manual spin.
        StopReels = false;

        // set the variable speed for the reels stopping faster if we were skipping
        if (isSpinning && !autoSpinMode) {
            VariableMinSpinTime = 0.5f;
            VariableReelStopTime = 0.0f;

            SubView.spinButton.SetButtonEnabled(false);
            StopReels = true;

            // Xor Name: tracked - ttc time - SM - Manual spin - stop
            UniversalAnalyticsManager.Instance.LogEventWithParameters(
                ConfigManager.GetAnalytics<SlotsAnalyticsConfig>().GetSlotsTrackingEvent(TrackingSlots.Slots_StopSpin),
                new Dictionary<string, string>() { { "st2", SubView.GameID } },
                null
            );

        }

        // stop auto-spin and make sure it doesnt autospin again after stopping
        if (IsAutoSpinMode() && !willExitAutoSpinMode) {
            // Pressing during autospin only ends autospin; it does not start a new spin.
            StopAutoSpin();
        } else {
            SubView.spinButton.SetSpinText("STOP");
            StartSpinReels();

            SlotsEventManager.OnSpinButtonPressed();
        }
        // Recorded on every press, including stop and autospin-cancel presses.
        GameManager.GetInstance().SetLastWageredAmount(SubView.GetSpinCost());
    }

    // StartSpinReels
    protected override IEnumerator CoStartSpinReels() {
        // Waits for the subview to finish clearing the previous spin before readiness is checked.
        yield return StartCoroutine(WaitForSubviewToClearStartSpin());

        if (IsReadyToSpin()) {
            // Read before Spin and Lock so the request sends the wager that was set when the press
            // happened.
            long wagerPerLine = SubView.GetPopsicle().GetWagerPerLine();

            // If we have chips, or are in the middle of an autospin.
            if (SubView.HasChipsToSpin(false)) {
                // Play sound effects for a manual spin.
                if (!IsAutoSpinMode()) {
                    EffectsManager.GetInstance<SlotsEffectsManager>().PlayEffectWhenSpin(SubView.spinButton.gameObject);

                    // Xor Name: tracked - ttc time - SM - Manual spin - start spin
                    if (MetaControllers.GetInstance().ProgressiveController.progressiveIsQualified()) {
                        UniversalAnalyticsManager.Instance.LogEventWithParameters(
                            ConfigManager.GetAnalytics<SlotsAnalyticsConfig>().GetSlotsTrackingEvent(TrackingSlots.Slots_SpinManualProgreessive),
                            new Dictionary<string, string>() { { "st2", SubView.GameID }, { "v", SubView.GetSpinCost().ToString() } },
                            null
                        );
                    } else {
                        UniversalAnalyticsManager.Instance.LogEventWithParameters(
                            ConfigManager.GetAnalytics<SlotsAnalyticsConfig>().GetSlotsTrackingEvent(TrackingSlots.Slots_SpinManual),
                            new Dictionary<string, string>() { { "st2", SubView.GameID }, { "v", SubView.GetSpinCost().ToString() } },
                            null
                        );
                    }

                }

                // Start spinning!
                Spin();

                // Lock Popsicle Menu.
                SubView.GetPopsicle().Lock();

                // Send Spin Request
                SendSpinReelsRequest(wagerPerLine);
            } else {
                // Not enough chips: the view is unlocked, autospin ends and the button is enabled
                // again, so the player is never left locked out.
                EventManager.OnUnlockView();

                EndAutoSpins();

                SubView.GetPopsicle().Unlock();
                SubView.spinButton.SetButtonEnabled(true);
            }
        }
    }
}
