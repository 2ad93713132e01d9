/*
 * Runs the free-spin bonus round of a slot subview as a loop of server requests and result
 * displays. SendFreeSpinRequest lowers the spin count, starts the reels and asks the server for a
 * result, and its callback runs HandleFreeSpinResult. That handler waits out the minimum spin
 * time, stops the reels, releases held popups and shows wins and bonus events, then sends the next
 * request or calls EndFreeSpins. BeginFreeSpins either enters the mode or, on a retrigger, counts
 * the new award up on the spin button. SkipCoreography is a faster path through the same loop. The
 * count, the wager, the list of awards and the retrigger total are shared by all of these steps.
 */
using DorveRo.Analytics;
using DorveRo.MyVegas.Mobile.Network.Models.Games.SlotsModels;
using DorveRo.MyVegas.Mobile.Network.Models.Games.Slots.Components;
using DorveRo.MyVegas.Mobile.Network.Models.Games.Slots.Components.InstantFreeSpinsModel;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class WildAztecFreeSpinController : MonoBehaviour, ISpinController
{
    /// <summary>
    /// Seconds, measured from spinStartTime, that HandleSpinResult waits before it stops the reels,
    /// so a fast server reply still shows at least one second of spinning.
    /// </summary>
    protected const float MIN_SPIN_TIME = 1.0f;
    protected const float MIN_FREESPIN_TIME = .5f;
    protected const float MIN_AUTOSPIN_TIME = .5f;
    protected float reelSpacing = 328.0f;
    protected float reelsXOffset = -657f;
    protected float reelsYOffset = 626f;
    protected const float PAYLINE_CYCLE_DISPLAY_TIME = 1f;
    protected const float PAYLINE_SHOW_ALL_DISPLAY_TIME = 1f;
    protected const float PAYLINE_FREESPIN_SHOW_ALL_DISPLAY_TIME = .5f;
    protected const float MPF_SCALE_INTERVAL = 4.5f;
    protected const float SUBVIEW_HUD_ITEM_DELAY_INTERVAL = 2f;
    protected const float REEL_SPACING = 328f;
    protected const float REELS_X_OFFSET = -657f;
    protected const float REELS_Y_OFFSET = 626f;
    protected const string PAYLINE_KEY = "payline";
    protected const string REEL_INDICIES_KEY = "reelIndicies";
    protected const string WIN_AMOUNT_KEY = "winAmount";
    protected const float SPIN_BUTTON_HIDING_X = 160f;
    protected const float SPIN_BUTTON_HIDING_Y = -150f;
    protected const float SPIN_BUTTON_HIDING_Z = -150f;
    protected const float SPIN_BUTTON_VISIBLE_X = -138f;
    protected const float SPIN_BUTTON_VISIBLE_Y = 85f;
    protected const float SPIN_BUTTON_VISIBLE_Z = -150f;
    protected const int WRONG_GAME_SPIN_THRESHOLD = 5;
    
    protected WildAztecSlotsSubView SubView;
    protected Popsicle popsicle;
    protected SpinButton spinButton;
    /// <summary>
    /// Cached by Activate, which must run before Spin or WaitForReelSpinCompletion reads the array.
    /// </summary>
    protected SlotReel[] slotReels; 
    protected float spinStartTime;
    protected bool isSpinning;
    protected bool recoveringFreeSpinMode;
    protected bool freespinMode;
    protected bool willEnterBonusGame;
    /// <summary>
    /// Spins still to play after the current one: SendFreeSpinRequest lowers it just before each
    /// spin, so zero means the spin now running is the last.
    /// </summary>
    protected int remainingFreeSpinCount;
    /// <summary>
    /// Set by HandleBonusResult to the current count plus a new award, and reset to 0 by
    /// SendFreeSpinRequest, so SkipCoreography only copies a total found on the current spin.
    /// </summary>
    protected int updatedRemainingFreeSpins;
    protected int remainingAutoSpinCount;
    /// <summary>
    /// Sent with every free-spin request; it comes from the restored state or from the latest
    /// trigger.
    /// </summary>
    protected long requiredFreeSpinWager;
    /// <summary>
    /// Summed in DisplaySpinResults while free-spin mode is on, and zeroed in EndFreeSpins.
    /// </summary>
    protected long freeSpinWinTotal;
    protected Material paylineMaterial;
    protected int resultIndex;
    protected int NUMBER_OF_PAYLINES = 30;
    /// <summary>
    /// Award size of each trigger in the batch, sent as an array with every request and replaced
    /// with an empty list when the batch ends.
    /// </summary>
    protected List<int> freeSpinsGiven = new List<int>();
    protected bool suppressionQueueDrained;
    /// <summary>
    /// Kept so SkipCoreography can stop the count-up animation started by BeginFreeSpins.
    /// </summary>
    IEnumerator RollUpSpinsIE;
    /// <summary>
    /// One-shot action set by DisplaySpinResults; WrapUpSkipChoreography runs it and clears it, so
    /// a result's bonus choreography starts at most once, whether through a skip or through the
    /// normal display.
    /// </summary>
    System.Action SkipCoreographyWrapUp;
    Coroutine bonusChoreographyRoutine;
    protected int wrongGameSpinCounter;
    static protected int static_RESUME_AUTOSPIN_COUNT = 0;
    /// <summary>
    /// Keeps BeginFreeSpins from switching the free-spin music again on a retrigger; EndFreeSpins
    /// clears it.
    /// </summary>
    bool BGMusicOn = false;
    public virtual void Initialize(SlotsSubView subview, DorveRo.MyVegas.Mobile.Network.Models.Games.SlotsModels.State slotsState)
    {
        // The cast throws InvalidCastException if the subview is another kind.
        SubView = (WildAztecSlotsSubView)subview;
        EventManager.SuppressionQueueDrained += OnSuppressionQueueDrained;

        // Resumes a batch only from the first saved entry, and only if it still has spins; with 7
        // saved spins, the count becomes 7 and the saved award list and win total carry over.
        if (slotsState.FreeSpinState != null && slotsState.FreeSpinState.Length > 0 &&
            slotsState.FreeSpinState[0].NumRemainingFreeSpins > 0)
        {
            remainingFreeSpinCount = slotsState.FreeSpinState[0].NumRemainingFreeSpins;
            requiredFreeSpinWager = slotsState.FreeSpinState[0].RequiredWager;
            freeSpinsGiven.AddRange(slotsState.FreeSpinState[0].OriginalTotalFreeSpins);
            freeSpinWinTotal = slotsState.FreeSpinState[0].AmountWonInBatchSoFar;
            recoveringFreeSpinMode = true;
        }
    }

    void OnSuppressionQueueDrained()
    {
        suppressionQueueDrained = true;
    }

    public void Activate()
    {
        // Popsicle, spin button and reels are read by most other methods, so this must run before
        // any spin or free-spin call.
        slotReels = SubView.SlotReels;
        popsicle = SubView.GetPopsicle();
        spinButton = SubView.spinButton;
    }

    public virtual IEnumerator SpinResultHelper(ISpinResult spinResult)
    {
        yield return StartCoroutine(SubView.StartPaylineCycle(spinResult));
    }

    public void SetSpinning(bool spinEnabled)
    {
        isSpinning = spinEnabled;

        if (spinEnabled)
        {
            // HandleSpinResult measures MIN_SPIN_TIME from this time.
            spinStartTime = Time.time;
        }
    }

    public bool IsSpinning()
    {
        return isSpinning;
    }

    public void SetNormalSpinButton()
    {
        SubView.spinButton.SetTypeText(string.Empty);
        SubView.spinButton.SetSpinText("SPIN");
        SubView.spinButton.SetAmount(SubView.GetSpinCost());
    }

    public void SpinButtonPressed()
    {
    }

    public void DisableSpinButton()
    {
        // Redraws the free-spin label with the current count; it does not disable the button.
        UpdateRemainingFreeSpins(remainingFreeSpinCount);
    }
    void WrapUpSkipChoreography()
    {
        if (SkipCoreographyWrapUp != null)
        {
            SkipCoreographyWrapUp();
            SkipCoreographyWrapUp = null;
        }
    }
    public IEnumerator SkipCoreography()
    {


        // Ends every coroutine on this component, so the result display, payline cycle and
        // count-up in progress stop here.
        StopAllCoroutines();
        // Cleared so the check below only sees a routine started by the wrap-up.
        bonusChoreographyRoutine = null;
        // Runs the deferred bonus choreography that DisplaySpinResults stored, and waits for it, so
        // a retrigger from the skipped spin is applied before the count is checked.
        WrapUpSkipChoreography();
        yield return null;
        if (bonusChoreographyRoutine != null)
        {
            yield return bonusChoreographyRoutine;
        }
        if (SubView.Retriggering)
        {
            if (RollUpSpinsIE != null)
            {
                // Stops the count-up so it cannot redraw the label after the final count is set
                // below.
                StopCoroutine(RollUpSpinsIE);
            }
            // A retrigger spotted in HandleBonusResult leaves its new total in
            // updatedRemainingFreeSpins, so the final count is copied in here.
            remainingFreeSpinCount = updatedRemainingFreeSpins;

            UpdateRemainingFreeSpins(remainingFreeSpinCount);
        }
        // Goes on as HandleFreeSpinResult would: with spins left another request goes out, and at
        // 0 the batch ends.
        if (remainingFreeSpinCount > 0)
        {
            SendFreeSpinRequest();
        }
        else
        {
            StartCoroutine(EndFreeSpins());
        }
    }

    /// <summary>
    /// Runs the bonus events, then the active spin controller's HandleBonusResult, which can add
    /// spins through BeginFreeSpins.
    /// </summary>
    IEnumerator BonusChoreography(ISpinResult spinResult)
    {
        yield return StartCoroutine(SubView.SpinCompleteHandler.HandleBonusEvents(spinResult));
        yield return StartCoroutine(SubView.CurrentSpinController.HandleBonusResult(spinResult));
    }
    public void Spin()
    {
        SetSpinning(true);
        
        SubView.OnSpinStart();

        // Locks the view and holds popups; DrainSuppressionQueueHelper releases the popups after
        // the reels stop.
        EventManager.OnLockView(true);
        EventManager.OnSuppressPopup(true);
        SlotsEventManager.OnSpinStart();
        EventManager.OnWagerStart();

        SubView.StopLoopingMessages();
        popsicle.SetMessage(GetFreeSpinMessage());

        // Also ends the coroutine that called SendFreeSpinRequest, so code after that call in the
        // caller does not run.
        StopAllCoroutines();
        StartCoroutine(SpinHelper());
        EffectsManager.GetInstance<SlotsEffectsManager>().ClearAllEffects();
    }

    private IEnumerator SpinHelper()
    {
        // Counts spins for the life of the component.
        ++resultIndex;
        // The win payline cycle of the last result is stopped before the reels move.
        yield return StartCoroutine(SubView.KillPaylineCycle());

        foreach (SlotReel sr in slotReels)
        {
            sr.Spin();
        }
        SubView.copyPasteReel.Spin();
    }

    protected Coroutine DrainSuppressionQueue()
    {
        // Returned as a Coroutine so HandleSpinResult can yield on it.
        return StartCoroutine(DrainSuppressionQueueHelper());
    }

    protected IEnumerator DrainSuppressionQueueHelper()
    {
        // We don't HAVE to wait for the reels, we can just look at the queue right away.
        //  There's not a point where the frequency of events changes so drastically that it
        //  wouldn't be appropriate to look at the queue immediately.  Instead, look at the
        //  queue and wait a minimum of X seconds to display EncouragementEvents anyhow.
        suppressionQueueDrained = !GlobalEventManager.GetInstance().SupressedEventsPending();
        // Popups are released first, and the loop then waits until the SuppressionQueueDrained
        // event sets the flag; if nothing was pending, the loop ends at once.
        EventManager.OnSuppressPopup(false);

        while (!suppressionQueueDrained)
        {
            yield return null;
        }
    }

    public IEnumerator StopSpin(
        int[][] reelsBySymbolIndex,
        ISpinResult spinResult)
    {
        // Reel stop timing for this controller, set before the subview stops the reels.
        VariableReelStopTime = 0.3f;
        yield return StartCoroutine(SubView.StopSpin(reelsBySymbolIndex,spinResult));

        yield return StartCoroutine(WaitForReelSpinCompletion());

    }

    IEnumerator WaitForReelSpinCompletion()
    {
        // Yields before each check, so it waits at least one frame even when every reel has
        // already stopped.
        bool allReelsStopped = false;

        while (allReelsStopped == false)
        {
            yield return null;

            // Every reel is checked each frame, and the loop ends only on a frame where none
            // reports spinning.
            allReelsStopped = true;

            for (int i = 0; i < slotReels.Length; ++i)
            {
                SlotReel sr = slotReels[i];
                if (sr.isSpinning)
                {
                    allReelsStopped = false;
                }
            }
        }
    }

    public bool IsFreeSpinMode()
    {
        return freespinMode;
    }

    public void SetFreeSpinMode(bool isFreeSpinMode)
    {
        freespinMode = isFreeSpinMode;
    }

    IEnumerator WaitBeforeRestartingFreeSpins()
    {
        // One second pause after the reel strips are changed, before free spins restart.
        yield return new WaitForSeconds(1.0f);
        RestartFreeSpins();
    }

    public void SendFreeSpinRequest()
    {
        SoundManager.GetInstance().FadeMusic(0.45f, 1f);
        
        SubView.DisableSkip();
        // Clears the retrigger flags of the last spin so SkipCoreography does not copy a stale
        // total.
        SubView.Retriggering = false;
        updatedRemainingFreeSpins = 0;
        if (IsFreeSpinMode())
        {
            StartCoroutine(updateTextBeforeFreeSpin());
        }

        // The request carries the count before it is lowered: with 5 left, the server gets 5, the
        // label then shows 4, and HandleFreeSpinResult later sees 4 and sends again.
        DotNetMobileServer.GetInstance().Slots_FreeSpin
            (SubView.GameName(), requiredFreeSpinWager, remainingFreeSpinCount, freeSpinsGiven.ToArray(),
            (ISpinResult spinResult) =>
            {
                TriggerCommonDtoEvents.TriggerAllEvents(spinResult.Common);
                SubView.mostRecentResult = spinResult;
                // The cached slots state is updated only if the metadata holds one of that type.
                var slotsState = SubView.metaData.GetState("SlotsState") as DorveRo.MyVegas.Mobile.Network.Models.Games.SlotsModels.State;
                if (slotsState != null)
                {
                    slotsState.ApplySpinResult(spinResult);
                }
                StartCoroutine(HandleFreeSpinResult(spinResult));
            },
            () => {
            },
            SubView.GameID);
        --remainingFreeSpinCount;
        UpdateRemainingFreeSpins(remainingFreeSpinCount);
        Spin();

        UniversalAnalyticsManager.Instance.LogEventWithParameters(
            ConfigManager.GetAnalytics<SlotsAnalyticsConfig>().GetSlotsTrackingEvent(TrackingSlots.Slots_FreeSpin),
            new Dictionary<string, string> {
                {"st2", SubView.GameID},
                {"v", "0" }
            });
    }
    IEnumerator updateTextBeforeFreeSpin()
    {
        EffectsManager.GetInstance<SlotsEffectsManager>().ClearAllEffects();
        yield return new WaitForSeconds(2.2f);
    }    

    /// <summary>
    /// On first entry it sets the count, waits one second and sends the first request; if free-spin
    /// mode is already on, the award is added through the count-up instead.
    /// </summary>
    public IEnumerator BeginFreeSpins(int freespins)
    {
        SubView.ToggleFreeSpins(true);
        SubView.ClearPayLines();
        EffectsManager.GetInstance<SlotsEffectsManager>().ClearAllEffects();
		SubView.metaSideBarController.ShowSideBar<MetaHUDItem>(false);     		
        SubView.sidebarController.ShowSideBarItem(false, "LoyaltyAccumulator");

        if (!BGMusicOn)
        {
            SoundManager.GetInstance().SwitchMusic(ConfigManager.Config.GetBundleForGame("WildAztec"), SoundList.WildAztec_BgmFg, 0.45f, 0f, 0f, true);
            BGMusicOn = true;
        }
        if (!IsFreeSpinMode())
        {
            if (IsAutoSpinMode())
            {
                // IsAutoSpinMode always returns false, so this call does not run.
                StopAutoSpin(true);
            }
            EventManager.OnLockView(true);
            EventManager.OnHideMetaMeters();

            // Makes the spin button send the skip message while the batch runs; EndFreeSpins sets
            // it back.
            spinButton.messageName = "SkipButtonPressed";
            remainingFreeSpinCount = freespins;
            spinButton.SetButtonEnabledWithColor(false, SpinButtonBase.COLOR_FREESPIN);
            UpdateRemainingFreeSpins(freespins);
            SetFreeSpinMode(true);
            popsicle.gameObject.SetActive(true);
            EffectsManager.GetInstance<SlotsEffectsManager>().ClearAllEffects();
			EffectsManager.GetInstance<SlotsEffectsManager>().TriggerFreeSpinEffects(spinButton.gameObject, SubView.GameID, true);
            yield return new WaitForSeconds(1f);

            // An award of 0 ends the batch at once, with no request sent.
            if (remainingFreeSpinCount > 0)
            {
                SendFreeSpinRequest();
            }
            else
            {
                StartCoroutine(EndFreeSpins());
            }
        }
        else
        {
            // Kept in a field so SkipCoreography can stop it.
            RollUpSpinsIE = RollUpSpinsRemaining(freespins);
            yield return StartCoroutine(RollUpSpinsIE);
		}
		
		yield return null;
    }

    void RestartFreeSpins()
    {
        SubView.spinButton.SetColor(SpinButtonBase.COLOR_FREESPIN);
        // With free-spin mode off, as after Initialize restored a batch, the restored count is
        // used as the award for a fresh entry.
        StartCoroutine(BeginFreeSpins(remainingFreeSpinCount));
    }
    IEnumerator EndBGMusic()
    {
        // Fades over two seconds, waits the same time, then stops the music.
        SoundManager.GetInstance().FadeMusic(0f, 2f);
        yield return new WaitForSeconds(2f);
        SoundManager.GetInstance().StopMusic();
    }
    public IEnumerator EndFreeSpins()
    {
        // Restores the normal spin message on the button before the effects are cleared.
        spinButton.messageName = "SpinButtonPressed";
        SubView.DisableSkip();
		BGMusicOn = false;
        StartCoroutine(EndBGMusic());

        SubView.ClearPayLines();
        EffectsManager.GetInstance<SlotsEffectsManager>().ClearAllEffects();
		EffectsManager.GetInstance<SlotsEffectsManager>().TriggerFreeSpinEffects(spinButton.gameObject, SubView.GameName(), false);
        SubView.freeSpinBGCreated = false;
        SubView.wasInFreeSpinMode = true;    

        SubView.freeSpinsCount = 0;
        var slotsState = GameManager.GetInstance().GetMetaData().GetState("SlotsState") as DorveRo.MyVegas.Mobile.Network.Models.Games.SlotsModels.State;

        yield return new WaitForSeconds(0.2f);
        EffectsManager.GetInstance<SlotsEffectsManager>().ClearAllEffects();
        popsicle.gameObject.SetActive(true);
        EffectsManager.GetInstance<SlotsEffectsManager>().WinCelebrationEffectsCtrller.ClearEffects();
        
        freeSpinWinTotal = 0;
		
        SubView.StopLoopingMessages();
        // One frame passes between stopping the looping messages and starting the idle ones.
        yield return null;
        SubView.LoopIdleMessages();
        freeSpinsGiven = new List<int>();

        
		SubView.ToggleFreeSpins(false);
        
        // The payline cycle is ended before the spin-complete state is left and free-spin mode is
        // turned off.
        yield return StartCoroutine(SubView.KillPaylineCycle());
        SubView.SpinCompleteHandler.ExitCurrentState();

        SetFreeSpinMode(false);
        SubView.metaSideBarController.ShowSideBar<MetaHUDItem>(true);     
		
        SubView.sidebarController.ShowSideBarItem(true, "LoyaltyAccumulator");
    }

    /// <summary>
    /// Sets the button text and positions for a count; because the count is lowered before each
    /// spin, 0 means the current spin is the last.
    /// </summary>
    protected void UpdateRemainingFreeSpins(int remaining)
    {
        spinButton.SetTypeText("FREE");
        spinButton.SetSpinText("SPINS");
        spinButton.SetAmount(remaining);
        spinButton.spinText.transform.localPosition = new Vector3(-8, 20, -2);
        spinButton.typeText.transform.localPosition = new Vector3(-8, 86, -2);

        // Negative counts also get the last-spin layout, which moves both texts; Exit puts them
        // back.
        if (remaining <= 0)
        {
            spinButton.SetTypeText("LAST\nFREE");
            spinButton.SetSpinText("SPIN");
            spinButton.typeText.transform.localPosition = new Vector3(-8, 16, -2);
            spinButton.spinText.transform.localPosition = new Vector3(-8, -60, -2);
        }

    }

    IEnumerator RollUpSpinsRemaining(int freespins)
    {
        int spins = remainingFreeSpinCount;
        // The award is added at once so other steps see the new total while the label counts; with
        // 3 left and 10 awarded, the label steps 4 to 13, 0.13 seconds apart.
        remainingFreeSpinCount += freespins;
        while (spins < remainingFreeSpinCount)
        {
            ++spins;
            SoundManager.GetInstance().PlaySoundEffect("main", SoundList.garvetra_FreeGameCountUp, 0.13f);
            UpdateRemainingFreeSpins(spins);
            yield return new WaitForSeconds(0.13f);
        }

        // Redraws the final total after the loop, which also covers an award of 0.
        UpdateRemainingFreeSpins(remainingFreeSpinCount);
        yield return new WaitForSeconds(1.0f);
    }

    public virtual string GetFreeSpinPayoutValue()
    {
        return string.Empty;
    }

    public virtual string GetFreeSpinMessage()
    {
        return "FREE SPIN Bonus";
    }

    public IEnumerator HandleSpinResult(ISpinResult spinResult)
    {
        // Win analytics are logged only for a payout, as a progressive event if the progressive
        // qualifies and as a reel win otherwise.
        if (spinResult.TotalPayout > 0)
        {
            if (MetaControllers.GetInstance().ProgressiveController.progressiveIsQualified())
            {
                UniversalAnalyticsManager.Instance.LogEventWithParameters(
                ConfigManager.GetAnalytics<SlotsAnalyticsConfig>().GetSlotsTrackingEvent(TrackingSlots.Slots_ReelWinProgressive),
                new Dictionary<string, string> {
                    {"st2", SubView.GameID},
                    {"v", spinResult.TotalPayout.ToString() }
                });
            }
            else
            {
                UniversalAnalyticsManager.Instance.LogEventWithParameters(
                ConfigManager.GetAnalytics<SlotsAnalyticsConfig>().GetSlotsTrackingEvent(TrackingSlots.Slots_ReelWin),
                new Dictionary<string, string> {
                    {"st2", SubView.GameID},
                    {"st3", "Free Spin" },
                    {"v", spinResult.TotalPayout.ToString()}
                });
            }
        }

        // Set before the display so DisplaySpinResults knows whether to re-enable the button and
        // show the win message.
        SubView.SpinCompleteHandler.blockingBonusInProgress = SubView.CheckBlockingBonusEvents(spinResult.BonusComponents);

        //Spin for at least the minimum amount so that the reel spin looks nice.
        //  IMPORTANT NOTE: We're doesn't guarantee we'll spin for this amount of time!  The server
        //  can return before the reels come to a stop!
        while ((Time.time - spinStartTime) < MIN_SPIN_TIME)
        {
            yield return null;
        }

        // The copy-paste reels are resolved before the reels stop, and the suppression queue is
        // drained only once they have stopped.
        yield return StartCoroutine(SubView.CopyPasteReels(spinResult, true));
        yield return StartCoroutine(StopSpin(spinResult.ReelsBySymbolIndex, spinResult));

        SubView.OnSpinComplete();

        yield return DrainSuppressionQueue();

        yield return StartCoroutine(DisplaySpinResults(spinResult));
    }
    public virtual IEnumerator HandleFreeSpinResult(ISpinResult spinResult)
    {
        yield return StartCoroutine(HandleSpinResult(spinResult));
        // Drives the loop: another request while spins remain; otherwise EndFreeSpins starts, not
        // awaited, and the payline cycle of the last result replays four seconds later.
        if (remainingFreeSpinCount > 0)
        {
            SendFreeSpinRequest();
        }
        else
        {
            StartCoroutine(EndFreeSpins());
            yield return new WaitForSeconds(4f);
            StartCoroutine(SpinResultHelper(spinResult));
        }
    }

    protected virtual IEnumerator DisplaySpinResults(ISpinResult spinResult)
    {
        // While a blocking bonus runs, the button stays off and the message is left as it is.
        if (!SubView.SpinCompleteHandler.blockingBonusInProgress)
        {
            spinButton.SetButtonEnabled(true);
            if (spinResult.TotalPayout == 0)
            {
                if (!IsAutoSpinMode() && !IsFreeSpinMode())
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
        // Stored before the animations, so a skip pressed during them still runs this result's
        // bonus choreography; otherwise it runs after the wins.
        SkipCoreographyWrapUp = () =>
        {
            bonusChoreographyRoutine = StartCoroutine(BonusChoreography(spinResult));
        };

        yield return StartCoroutine(SubView.ShowBonusTriggeredAnims(spinResult));

        yield return StartCoroutine(SubView.SpinCompleteHandler.HandleBonusEvents(spinResult));

        if (spinResult.TotalPayout > 0)
        {            
            SoundManager.GetInstance().FadeMusic(0f,1f);
            SubView.EnableSkip();
            // Keep track of total win for free spins
            if (IsFreeSpinMode())
            {
                // Counts only free-spin wins; with 200 won so far and a 50 payout, the total
                // becomes 250.
                freeSpinWinTotal += spinResult.TotalPayout;
            }
            SubView.CalculateOffset(spinResult);
            // Runs on the subview's coroutine host, so this component's StopAllCoroutines ends
            // only the wait here, not the win display itself.
            yield return SubView.coroutainer.StartCoroutine(SubView.ShowAllPaylineWin(spinResult));
        }

        // Bonus choreography runs after the wins are shown, unless a skip has already run it.
        WrapUpSkipChoreography();
        
        yield return StartCoroutine(SpinResultHelper(spinResult));

        SlotsEventManager.OnSpinComplete(true);
    }

    public virtual IEnumerator HandleBonusResult(ISpinResult spinResult)
    {
        // Each triggered instant free-spin component is handled in turn; with 4 left and 8
        // awarded, the retrigger total is 12, and BeginFreeSpins then adds 8 to the count.
        foreach (ISlotsModelComponent component in spinResult.BonusComponents)
        {
            if (component is InstantFreeSpinsSpinResult &&
                ((SlotsBonusComponent)component).HasTriggered())
            {
                InstantFreeSpinsSpinResult fsComponent = (InstantFreeSpinsSpinResult)component;
                freeSpinsGiven.Add(fsComponent.FreeSpinsTriggerInstant.NumFreeSpins);
                requiredFreeSpinWager = fsComponent.FreeSpinsTriggerInstant.RequiredWager;
                updatedRemainingFreeSpins = remainingFreeSpinCount + fsComponent.FreeSpinsTriggerInstant.NumFreeSpins;

                yield return StartCoroutine(BeginFreeSpins(fsComponent.FreeSpinsTriggerInstant.NumFreeSpins));
            }
        }

        yield return null;
    }

    public void Enter()
    {
    }

    public void Exit()
    {
        // Undoes the last-spin text layout and restores the regular reel strips.
        spinButton.spinText.transform.localPosition = new Vector3(-8, 20, -2);
        spinButton.typeText.transform.localPosition = new Vector3(-8, 86, -2);
		SubView.AssignReelStrips(ReelStripType.MPF_REELS);
    }

    /// <summary>
    /// Set to 0.3 by StopSpin before every reel stop.
    /// </summary>
    public float VariableReelStopTime { get; set; }

    public int freeSpinSymbolsAccumulated
    {
        get;
        private set;
    }

    public IEnumerator PlayOpeningAnimation()
    {
        // Waits one frame, then switches to free-spin reel strips and starts the delayed restart,
        // which it does not wait for.
        yield return null;
        SubView.AssignReelStrips(ReelStripType.FREESPIN_REELS);
        StartCoroutine(WaitBeforeRestartingFreeSpins());
    }

    public bool TryStartAutoSpin(int autospins)
    {
        // Auto-spin is never started here, so IsAutoSpinMode also reports false and BeginFreeSpins
        // skips StopAutoSpin.
        return false;
    }

    public bool IsAutoSpinMode()
    {
        return false;
    }

    public void StopAutoSpin(bool preserve = false)
    {
    }

    public void RestartAutoSpins()
    {
        // Only signals that the spin is complete; no auto-spin state is restored.
        SlotsEventManager.OnSpinComplete(true);
    }

    public void EndAutoSpins()
    {
    }

    public bool WillExitAutoSpinMode()
    {
        return false;
    }

    public void OnViewWillDisappear()
    {
    }
}
