/*
 * Drives this game's base-game spin cycle on top of the inherited spin controller. A press either
 * stops autospin or starts the reels. CoStartSpinReels then closes any doors opened on the last
 * spin, logs analytics for manual spins and sends the spin request with the current wager per
 * line. When results arrive, DisplaySpinResults runs bonus handling, opens door symbols, shows
 * payline wins, and then either hands off to the bonus game or continues autospin. The animators
 * list is the state shared between opening doors after one spin and closing them before the next.
 */
using System.Collections;
using System.Collections.Generic;
using DorveRo.Analytics;
using DorveRo.MyVegas.Mobile.Network.Controllers.Games.Garvetra;
using DorveRo.MyVegas.Mobile.Network.Models.Games.Garvetra.MayanChiefSlotsModels;
using DorveRo.MyVegas.Mobile.Network.Models.Games.Slots.Components.InstantFreeSpinsModel;
using UnityEngine;
using Object = System.Object;

public class MayanChiefSlotsSpinController : ChinaMysterySlotsSpinController
{
    #region Variables

    /// <summary>
    /// Holds the door Animators started in OpenSymbolDoors, and is created when the first door with
    /// an Animator is found. CoStartSpinReels plays each one back to "Closed" and empties the list,
    /// so it holds only doors opened since the last spin.
    /// </summary>
    private List<Animator> animators;

    /// <summary>
    /// Counts the open door symbols found by the latest OpenSymbolDoors pass; it is reset to 0 at
    /// the start of each pass.
    /// </summary>
    protected int DoorCount;

    #endregion

    /// <summary>
    /// Polls once per frame until no reel reports isSpinning, then restores the button text that
    /// SpinButtonPressed set to "STOP".
    /// </summary>
    protected override IEnumerator WaitForReelSpinCompletion()
    {
        var allReelsStopped = false;
        while (!allReelsStopped)
        {
            // Yielding before the first check means at least one frame always passes, even if
            // every reel has already stopped.
            yield return null;
            allReelsStopped = true;
            for (var i = 0; i < slotReels.Length; i++)
            {
                var sr = slotReels[i];
                if (sr.isSpinning)
                {
                    allReelsStopped = false;
                }
            }
        }

        SubView.spinButton.SetSpinText("SPIN");
    }

    /// <summary>
    /// Scans visible symbols for active "DOOR" objects, starts their open animation and plays door
    /// sounds. The bonus sounds play only when a door's symbol is "RELIEF" and either a bonus is
    /// being entered or the view is retriggering, so those flags must be set before this runs.
    /// </summary>
    public IEnumerator OpenSymbolDoors()
    {
        DoorCount = 0;
        var soundEffect = false;
        var bonusSoundEffect = false;
        foreach (SlotReel reel in slotReels)
        {
            foreach (GameObject symbol in reel.getVisibleSymbols())
            {
                // A yPosition of -1 excludes the symbol from the scan.
                if (symbol.GetComponent<MayanChiefSlotSymbolController>().yPosition != -1)
                {
                    var door =
                        symbol.GetComponent<MayanChiefSlotSymbolController>().GetActiveSymbol().transform.gameObject;
                    if (door != null && door.activeInHierarchy && door.name == "DOOR")
                    {
                        DoorCount++;
                        soundEffect = true;
                        if (animators == null)
                        {
                            animators = new List<Animator>();
                        }

                        // A door without an Animator still counts and still triggers the sound,
                        // but is not tracked for closing.
                        if (door.GetComponent<Animator>())
                        {
                            animators.Add(door.GetComponent<Animator>());
                            door.GetComponent<Animator>().Play("Animation");
                        }

                        if (door.GetComponent<MayanChiefSlotSymbolController>().GetActiveSymbol().name.Equals("RELIEF"))
                        {
                            if (SubView.SpinCompleteHandler.willEnterBonusGame ||
                                ((MayanChiefSlotsSubView) SubView).Retriggering)
                            {
                                bonusSoundEffect = true;
                            }
                        }
                    }
                }
            }
        }

        // Timing by case: no door means no wait. A plain door waits 0.35 s, plays the door sound,
        // then waits 2 s (2.35 s in total). The bonus case plays the shake, door and start sounds
        // with waits of 0.35, 0.2 and 2 s (2.55 s in total).
        if (soundEffect)
        {
            if (bonusSoundEffect)
            {
                SoundManager.GetInstance().PlaySoundEffect(ConfigManager.Config.GetBundleForGame("MayanChief"),
                    SoundList.mayanchief_shake);
                yield return new WaitForSeconds(0.35f);

                SoundManager.GetInstance().PlaySoundEffect(ConfigManager.Config.GetBundleForGame("MayanChief"),
                    SoundList.mayanchief_Door);
                yield return new WaitForSeconds(0.2f);
                SoundManager.GetInstance().PlaySoundEffect(ConfigManager.Config.GetBundleForGame("MayanChief"),
                    SoundList.mayanchief_FG_Start3);
                yield return new WaitForSeconds(2f);
            }
            else
            {
                yield return new WaitForSeconds(0.35f);
                SoundManager.GetInstance().PlaySoundEffect(ConfigManager.Config.GetBundleForGame("MayanChief"),
                    SoundList.mayanchief_Door);

                yield return new WaitForSeconds(2f);
            }
        }
    }

    /// <summary>
    /// Runs once a spin's result has arrived, and the order matters. Bonus events are handled
    /// first, so willEnterBonusGame is known before the doors open. Autospin ending and skip state
    /// come next, then payline wins. Only after that does control pass to the bonus game or to the
    /// next autospin.
    /// </summary>
    protected override IEnumerator DisplaySpinResults(ISpinResult spinResult)
    {
        // While a blocking bonus is in progress, the popsicle, the view and the win message are
        // left untouched.
        if (!SubView.SpinCompleteHandler.blockingBonusInProgress)
        {
            if (!IsAutoSpinMode())
            {
                popsicle.Unlock();
            }

            if (!SubView.SpinCompleteHandler.willEnterBonusGame)
            {
                EventManager.OnUnlockView();
            }

            // A zero payout shows idle messages, and only in manual play; any positive payout is
            // shown as "Win: " followed by the formatted amount.
            if (spinResult.TotalPayout == 0)
            {
                if (!IsAutoSpinMode())
                {
                    SubView.LoopIdleMessages();
                }
            }
            else
                popsicle.SetMessage("Win: " + Util.formatNumber(spinResult.TotalPayout));
        }

        yield return StartCoroutine(SubView.SpinCompleteHandler.HandleBonusEvents(spinResult));
        // When a bonus is being entered, HandleBonusEvents has already opened the doors, so they
        // are not opened a second time here.
        if (!SubView.SpinCompleteHandler.willEnterBonusGame)
        {
            yield return StartCoroutine(OpenSymbolDoors());
        }
        if (!SubView.SpinCompleteHandler.blockingBonusInProgress)
        {
            spinButton.SetButtonEnabled(true);
        }

        SetSpinning(false);
        // Ends autospin when an exit is pending or the remaining count is 0 or less, but not while
        // a bonus is about to start.
        if (!SubView.SpinCompleteHandler.willEnterBonusGame)
        {
            if (willExitAutoSpinMode || remainingAutoSpinCount <= 0)
            {
                CMEndAutoSpins();
                (SubView as MayanChiefSlotsSubView).DisableSkip();
            }
        }

        EventManager.OnWagerComplete();

        // Skip is enabled for the win display only in autospin or before a bonus. The offset is
        // computed before ShowAllPaylineWin runs.
        if (spinResult.TotalPayout > 0)
        {
            if (IsAutoSpinMode() || SubView.SpinCompleteHandler.willEnterBonusGame)
            {
                (SubView as MayanChiefSlotsSubView).EnableSkip();
            }

            SubView.CalculateOffset(spinResult);

            MayanChiefSlotsSubView chinaView = SubView as MayanChiefSlotsSubView;
            // The display runs on the view's coroutainer rather than on this controller, and this
            // coroutine waits for it to finish.
            yield return chinaView.coroutainer.StartCoroutine(chinaView.ShowAllPaylineWin(spinResult));
          
        }

        // The remaining steps run only while the view's current controller is a
        // SlotsSpinController.
        if (SubView.CurrentSpinController is SlotsSpinController)
        {
            if (IsAutoSpinMode())
            {
                // A second end check, now after the win display; it applies only in autospin mode.
                if (willExitAutoSpinMode || remainingAutoSpinCount <= 0)
                {
                    CMEndAutoSpins();
                    (SubView as MayanChiefSlotsSubView).DisableSkip();
                }
            }

            SlotsEventManager.OnSpinComplete(false);
            yield return StartCoroutine(SpinResultHelper(spinResult));

            // Hands the component stored by HandleBonusEvents to the view, after SpinResultHelper
            // has finished.
            if (SubView.SpinCompleteHandler.willEnterBonusGame)
            {
                (SubView.SpinCompleteHandler as MayanChiefSpinCompleteHandler).TransitionToSecondScreenBonusGame();
            }

            // Starts the next autospin only when no bonus is pending, then resets the spin text
            // position.
            if (IsAutoSpinMode() &&
                !SubView.SpinCompleteHandler.willEnterBonusGame)
            {
                (SubView as MayanChiefSlotsSubView).DisableSkip();
                AutoSpin();

                spinButton.spinText.transform.localPosition = new Vector3(-8, 20, -2);
            }
        }
    }

    /// <summary>
    /// A normal press sets reel timing to a 1 s minimum spin and a 0.3 s stop delay. A press during
    /// a manual spin shortens these to 0.5 s and 0 s, disables the button, sets StopReels and logs
    /// a stop event.
    /// </summary>
    public override void SpinButtonPressed()
    {
        VariableMinSpinTime = 1f;
        VariableReelStopTime = 0.3f;
        StopReels = false;
        if (isSpinning && !autoSpinMode)
        {
            VariableMinSpinTime = 0.5f;
            VariableReelStopTime = 0f;
            SubView.spinButton.SetButtonEnabled(false);
            StopReels = true;

            Singleton<UniversalAnalyticsManager>.Instance.LogEventWithParameters(
                ConfigManager.GetAnalytics<SlotsAnalyticsConfig>().GetSlotsTrackingEvent(TrackingSlots.Slots_StopSpin),
                new Dictionary<string, string>() {{"st2", SubView.GameID}}, null);
        }

        // During active autospin, a press only stops autospin. Otherwise the label becomes "STOP"
        // and the reels start.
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

        // Runs on every press, including one that stops autospin, and records the current spin
        // cost.
        GameManager.GetInstance().SetLastWageredAmount(SubView.GetSpinCost());
    }

    /// <summary>
    /// Starts the spin once the subview is clear and IsReadyToSpin holds. Without enough chips it
    /// ends autospin and unlocks the view, the popsicle and the button instead.
    /// </summary>
    protected override IEnumerator CoStartSpinReels()
    {
        yield return StartCoroutine(WaitForSubviewToClearStartSpin());
        if (IsReadyToSpin())
        {
            // Read before the chip check and before the popsicle is locked, then passed to
            // SendSpinReelsRequest.
            var wagerPerLine = SubView.GetPopsicle().GetWagerPerLine();
            if (SubView.HasChipsToSpin())
            {
                // Returns doors opened on the previous spin to "Closed" and clears the list.
                if (animators != null && animators.Count > 0)
                {
                    foreach (Animator animator in animators)
                    {
                        animator.Play("Closed");
                    }

                    animators.Clear();
                }

                // Manual spins only: plays the spin effect and logs one analytics event carrying
                // the game id (st2) and spin cost (v). Which event is logged depends on whether
                // the progressive is qualified.
                if (!IsAutoSpinMode())
                {
                    Dictionary<string, string> eventDictionary;
                    EffectsManager.GetInstance<SlotsEffectsManager>().PlayEffectWhenSpin(SubView.spinButton.gameObject);
                    if (MetaControllers.GetInstance().ProgressiveController
                        .progressiveIsQualified())
                    {
                        eventDictionary = new Dictionary<string, string>();
                        eventDictionary.Add("st2",
                            SubView.GameID);
                        eventDictionary.Add("v", SubView.GetSpinCost().ToString());

                        Singleton<UniversalAnalyticsManager>.Instance.LogEventWithParameters(ConfigManager.GetAnalytics<SlotsAnalyticsConfig>().GetSlotsTrackingEvent(TrackingSlots.Slots_SpinManualProgreessive), eventDictionary, null);
                    }
                    else
                    {
                        eventDictionary = new Dictionary<string, string>();
                        eventDictionary.Add("st2",
                            SubView.GameID);
                        eventDictionary.Add("v",
                            SubView.GetSpinCost().ToString());

                        Singleton<UniversalAnalyticsManager>.Instance.LogEventWithParameters(ConfigManager.GetAnalytics<SlotsAnalyticsConfig>().GetSlotsTrackingEvent(TrackingSlots.Slots_SpinManual), eventDictionary, null);
                    }
                }


                // The reels start and the popsicle locks before the request is sent.
                Spin();
                SubView.GetPopsicle().Lock();
                SendSpinReelsRequest(wagerPerLine);
            }
            else
            {
                EventManager.OnUnlockView();
                EndAutoSpins();
                SubView.GetPopsicle().Unlock();
                SubView.spinButton.SetButtonEnabled(true);
            }
        }
    }
}
