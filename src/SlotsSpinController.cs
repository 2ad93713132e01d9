/*
 * Runs the base-game spin cycle for one slot machine view. A spin request goes from
 * SpinButtonPressed or AutoSpin through CoStartSpinReels, which checks readiness and chips. Spin
 * then starts the reel animation, and SendSpinReelsRequest asks the server for a result. The
 * result callback starts HandleSpinResult, which waits out a minimum spin time, stops the reels
 * one by one, drains suppressed popups, runs meta features and hands off to DisplaySpinResults.
 * That method unlocks the UI, shows paylines and bonus events and, in autospin mode, starts the
 * next spin. Initialize must run before Activate, which caches the reels, popsicle and spin button
 * that most later methods use.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DorveRo.Analytics;
using DorveRo.Segmentation;

public class SlotsSpinController : MonoBehaviour, ISpinController
{
    /// <summary>
    /// This is the delay between starting each reel's stop in StopSpin. It is 0.3 seconds normally
    /// and 0 when the player presses the button during a manual spin.
    /// </summary>
    public float VariableReelStopTime { get; set; }
    protected SlotsSubView SubView;
    protected const float MIN_FREESPIN_TIME = 0.5f;
    protected const float MIN_AUTOSPIN_TIME = 0.5f;
    protected const float PAYLINE_CYCLE_DISPLAY_TIME = 1.0f; // The amount of time we should spend displaying each payline cycle
    protected const float PAYLINE_SHOW_ALL_DISPLAY_TIME = 1.0f; // The amount of time we should spend displaying all paylines
    protected const float PAYLINE_FREESPIN_SHOW_ALL_DISPLAY_TIME = 0.5f; // The amount of time we should spend displaying all paylines in the bonus game for small wins
    protected const float MPF_SCALE_INTERVAL = 4.5f;
    protected const float SUBVIEW_HUD_ITEM_DELAY_INTERVAL = 2.0f;
    protected const float REEL_SPACING = 328f;
    protected const float REELS_X_OFFSET = -657f;
    protected const float REELS_Y_OFFSET = 626f;
    protected const string PAYLINE_KEY = "payline";
    protected const string REEL_INDICIES_KEY = "reelIndicies";
    protected const string WIN_AMOUNT_KEY = "winAmount";

    protected float MIN_SPIN_TIME = 1.0f;
    protected int NUMBER_OF_PAYLINES = 30;

    protected Popsicle popsicle;
    protected SpinButton spinButton;
    protected SlotReel[] slotReels;
    /// <summary>
    /// Set by SetSpinning(true); HandleSpinResult measures the minimum spin time from it.
    /// </summary>
    protected float spinStartTime;
    protected bool isSpinning;
    /// <summary>
    /// Set by StopAutoSpin and cleared by EndAutoSpins. While it is set, the current autospin
    /// finishes and DisplaySpinResults then ends autospin mode.
    /// </summary>
    protected bool willExitAutoSpinMode;
    protected bool autoSpinMode;
    protected int remainingAutoSpinCount;
    /// <summary>
    /// Static, so a count saved by StopAutoSpin(true) outlives this instance. A nonzero value makes
    /// PlayOpeningAnimation and Enter resume autospins.
    /// </summary>
    protected static int static_RESUME_AUTOSPIN_COUNT = 0;
    /// <summary>
    /// This is the minimum number of seconds from spin start before the reels may stop. It is 1
    /// normally and 0.5 after a manual stop press, and HandleSpinResult rereads it every frame.
    /// </summary>
    protected float VariableMinSpinTime = 1.0f;

    protected bool StopReels;

    //properties for paylines
    protected float reelSpacing = REEL_SPACING;
    protected float reelsXOffset = REELS_X_OFFSET;
    protected float reelsYOffset = REELS_Y_OFFSET;

    protected const float SPIN_BUTTON_HIDING_X = 160;
    protected const float SPIN_BUTTON_HIDING_Y = -150;
    protected const float SPIN_BUTTON_HIDING_Z = -150;

    protected const float SPIN_BUTTON_VISIBLE_X = -138;
    protected const float SPIN_BUTTON_VISIBLE_Y = 85;
    protected const float SPIN_BUTTON_VISIBLE_Z = -150;

    protected const float STRIP_BUTTON_HIDING_X = 300;
    protected const float STRIP_BUTTON_HIDING_Y = 355;
    protected const float STRIP_BUTTON_HIDING_Z = -150;

    protected const float STRIP_BUTTON_VISIBLE_X = -20;
    protected const float STRIP_BUTTON_VISIBLE_Y = 355;
    protected const float STRIP_BUTTON_VISIBLE_Z = -150;

    protected const int WRONG_GAME_SPIN_THRESHOLD = 5;
    protected Material paylineMaterial;

    //keep track of result for the latest spin
    protected int resultIndex = 0;
    /// <summary>
    /// Set true by the event handler that Initialize subscribes, and polled by
    /// DrainSuppressionQueueHelper.
    /// </summary>
    protected bool suppressionQueueDrained = false;

    protected int wrongGameSpinCounter = 0;

    public virtual IEnumerator PlayOpeningAnimation()
    {
        SubView.AssignReelStrips(ReelStripType.MPF_REELS);

        yield return null;

        // A saved autospin count resumes after a one-second delay; otherwise the view and popsicle
        // are unlocked for manual play.
        if (static_RESUME_AUTOSPIN_COUNT > 0)
        {
            StartCoroutine(WaitBeforeRestartingAutoSpins());
        }
        else
        {
            EventManager.OnUnlockView();
            SubView.GetPopsicle().Unlock();
        }
    }

    public virtual void Initialize(SlotsSubView subview, DorveRo.MyVegas.Mobile.Network.Models.Games.SlotsModels.State slotsState)
    {
        this.SubView = subview;

        SetAutoSpinMode(false);

        // This subscription is what lets DrainSuppressionQueueHelper's wait loop end.
        EventManager.SuppressionQueueDrained += OnSuppressionQueueDrained;
    }

    private void OnSuppressionQueueDrained()
    {
        suppressionQueueDrained = true;
    }

    /// <summary>
    /// Spin, AutoSpin, StopAutoSpin and EndAutoSpins use these cached fields, so this must run
    /// before any spin.
    /// </summary>
    public virtual void Activate()
    {
        slotReels = SubView.SlotReels;
        popsicle = SubView.GetPopsicle();
        spinButton = this.SubView.spinButton;
    }

    /// <summary>
    /// Public so that overrides of SpinResultHelper can still run the base behaviour. The payline
    /// cycle is skipped when a bonus game is about to start.
    /// </summary>
    public IEnumerator Base_SlotsSpinController_SpinResultHelper(ISpinResult spinResult)
    {
        if (!SubView.SpinCompleteHandler.willEnterBonusGame)
        {
            yield return StartCoroutine(SubView.StartPaylineCycle(spinResult));
        }
    }

    public virtual IEnumerator SpinResultHelper(ISpinResult spinResult)
    {
        yield return StartCoroutine(Base_SlotsSpinController_SpinResultHelper(spinResult));
    }

    public void SetSpinning(bool spinEnabled)
    {
        isSpinning = spinEnabled;
        if (spinEnabled)
        {
            spinStartTime = Time.time;
        }
    }

    public bool IsSpinning()
    {
        return isSpinning;
    }

    /// <summary>
    /// A blocking bonus or a pending bonus game keeps this false even after SetSpinning(false).
    /// </summary>
    public bool IsReadyToSpin()
    {
        return !IsSpinning()
            && !SubView.SpinCompleteHandler.willEnterBonusGame
            && !SubView.SpinCompleteHandler.blockingBonusInProgress;
    }

    public void SetNormalSpinButton()
    {
        SubView.spinButton.SetTypeText(string.Empty);
        SubView.spinButton.SetSpinText("SPIN");
        SubView.spinButton.SetAmount(SubView.GetSpinCost());
    }

    public virtual void SpinButtonPressed()
    {
        VariableMinSpinTime = 1f;
        VariableReelStopTime = 0.3f;

        StopReels = false;
        // A press during a manual spin becomes a stop request. The shortened times take effect on
        // the spin already in flight, because HandleSpinResult and StopSpin read these fields
        // while they run.
        if (isSpinning && !autoSpinMode)
        {
            VariableMinSpinTime = 0.5f;
            VariableReelStopTime = 0f;
            SubView.spinButton.SetButtonEnabled(false);
            StopReels = true;
            SlotsTrackingEvent trackingEvent = ConfigManager.GetAnalytics<SlotsAnalyticsConfig>().GetSlotsTrackingEvent(TrackingSlots.Slots_StopSpin);
            Dictionary<string, string> p = new Dictionary<string, string>();
            p.Add("st2", SubView.GameID);
            UniversalAnalyticsManager.Instance.LogEventWithParameters(trackingEvent, p);
        }

        // After a stop press this branch still calls StartSpinReels. CoStartSpinReels then finds
        // isSpinning true and does nothing, so no second spin starts.
        if (this.IsAutoSpinMode() && !willExitAutoSpinMode)
        {
            StopAutoSpin();
        }
        else
        {
            SubView.spinButton.SetSpinText("STOP");
            StartSpinReels();
            SlotsEventManager.OnSpinButtonPressed();
        }

        // Runs on every press, including stop presses.
        GameManager.GetInstance().SetLastWageredAmount(SubView.GetSpinCost());
    }

    protected void StartSpinReels()
    {
        StartCoroutine(CoStartSpinReels());
    }

    /// <summary>
    /// Override hook for subclasses; the base version only waits one frame.
    /// </summary>
    protected virtual IEnumerator WaitForSubviewToClearStartSpin()
    {
        yield return null;
    }

    protected virtual IEnumerator CoStartSpinReels()
    {
        yield return StartCoroutine(WaitForSubviewToClearStartSpin());

        if (IsReadyToSpin())
        {
            // The wager per line is read before Spin and Lock run.
            long wagerPerLine = SubView.GetPopsicle().GetWagerPerLine();
            if (SubView.HasChipsToSpin(false))
            {
                // Only the first spin of the session sets this flag. When the config flag is on,
                // that spin is also reported with game ID and spin cost.
                if (!PlayerProgressManager.GetInstance().firstSessionSpin)
                {
                    PlayerProgressManager.GetInstance().firstSessionSpin = true;
                    if (SlotsConfig.LEANPLUM_ENABLED)
                        LeanplumManager.Instance.Track(LeanplumEventId.Game_FirstSessionSpin,
                            new Dictionary<string, object>() {{"game", SubView.GameID},
                            {"chips", SubView.GetSpinCost()}});
                }

                // Manual spins are logged here; autospins are logged in AutoSpin.
                if (!IsAutoSpinMode())
                {
                    EffectsManager.GetInstance<SlotsEffectsManager>().PlayEffectWhenSpin(SubView.spinButton.gameObject);
                    if (MetaControllers.GetInstance().ProgressiveController.progressiveIsQualified())
                    {
                        SlotsTrackingEvent trackingEvent = ConfigManager.GetAnalytics<SlotsAnalyticsConfig>().GetSlotsTrackingEvent(TrackingSlots.Slots_SpinManualProgreessive);
                        Dictionary<string, string> p = new Dictionary<string, string>();
                        p.Add("st2", SubView.GameID);
                        p.Add("v", SubView.GetSpinCost().ToString());
                        UniversalAnalyticsManager.Instance.LogEventWithParameters(trackingEvent, p);
                    }
                    else
                    {
                        SlotsTrackingEvent trackingEvent = ConfigManager.GetAnalytics<SlotsAnalyticsConfig>().GetSlotsTrackingEvent(TrackingSlots.Slots_SpinManual);
                        Dictionary<string, string> p = new Dictionary<string, string>();
                        p.Add("st2", SubView.GameID);
                        p.Add("v", SubView.GetSpinCost().ToString());
                        UniversalAnalyticsManager.Instance.LogEventWithParameters(trackingEvent, p);
                    }
                }

                // Local reel motion starts before the server request, so the reels are already
                // moving while the result is pending.
                Spin();
                SubView.GetPopsicle().Lock();
                SendSpinReelsRequest(wagerPerLine);

            }
            else
            {
                // Without enough chips, any autospin run ends and the button and popsicle are
                // re-enabled.
                EventManager.OnUnlockView();
                this.EndAutoSpins();
                SubView.GetPopsicle().Unlock();
                SubView.spinButton.SetButtonEnabled(true);
            }
        }
    }

    protected virtual void SendSpinReelsRequest(long wagerPerLine)
    {
        DotNetMobileServer.GetInstance().Slots_Spin(
            SubView.GameName(), wagerPerLine, SubView.NUMBER_OF_PAYLINES,
            (spinResult) =>
            {
                // The result is stored and applied to the cached slots state before
                // HandleSpinResult starts.
                SubView.mostRecentResult = spinResult;

                DorveRo.MyVegas.Mobile.Network.Models.Games.SlotsModels.State state =
                    (DorveRo.MyVegas.Mobile.Network.Models.Games.SlotsModels.State)SubView.metaData.GetState("SlotsState");

                if (state != null)
                {
                    state.ApplySpinResult(spinResult);
                }

                //give execution back to Unity so client state is updated before network call
                StartCoroutine(HandleSpinResult(spinResult));
            },
            () =>
            {
            },
            SubView.GameID);
    }

    public virtual void Spin()
    {
        SetSpinning(true);
        SubView.OnSpinStart();

        EventManager.OnLockView(true);
        EventManager.OnSuppressPopup(true);
        SlotsEventManager.OnSpinStart();
        EventManager.OnWagerStart();

        SubView.StopLoopingMessages();
        popsicle.SetMessage("Good Luck...");

        if (!IsAutoSpinMode())
        {
            // Only manual spins reset the popsicle; autospins keep its state between spins.
            popsicle.Reset();
        }

        // SpinHelper runs as a separate coroutine, so Spin returns at once and the effects are
        // cleared in the same frame.
        StartCoroutine(SpinHelper());
        EffectsManager.GetInstance<SlotsEffectsManager>().ClearAllEffects();
        MetaControllers.GetInstance().ProgressiveController.setSpinStarted();
    }

    protected virtual IEnumerator SpinHelper()
    {
        // Counts spins: each call to SpinHelper adds one.
        resultIndex++;

        //Stop any paylines
        yield return StartCoroutine(SubView.KillPaylineCycle());

        //Wait a little before starting reels (to prevent rapid-fire spins)
        float dtime = Time.deltaTime;
        float elapsedTime = 0.0f;
        // With a frame time of 0.04 seconds, the elapsed time is 0.28 after 7 frames and 0.32
        // after 8, so the reels start on the 8th frame.
        while (elapsedTime <= 0.3f)
        {
            yield return null;
            dtime = Time.deltaTime;
            elapsedTime += dtime;
        }

        //Spin reels
        foreach (SlotReel sr in slotReels)
        {
            sr.Spin();
        }
    }

    /// <summary>
    /// Returns the Coroutine so HandleSpinResult can yield on it.
    /// </summary>
    protected Coroutine DrainSuppressionQueue()
    {
        return StartCoroutine(DrainSuppressionQueueHelper());
    }

    protected IEnumerator DrainSuppressionQueueHelper()
    {
        // The flag is set before suppression is lifted. If the drained event fires during
        // OnSuppressPopup(false), the handler sets the flag true and the loop is skipped.
        suppressionQueueDrained = !GlobalEventManager.GetInstance().SupressedEventsPending();
        EventManager.OnSuppressPopup(false);
        while (suppressionQueueDrained == false)
        {
            yield return null;
        }
    }

    /// <summary>
    /// Reels stop in array order, each taking its own column of symbol indices, so
    /// reelsBySymbolIndex needs at least slotReels.Length entries. With 5 reels at 0.3 seconds, the
    /// last stop begins at 1.2 seconds and polling starts at 1.5 seconds.
    /// </summary>
    public virtual IEnumerator StopSpin(int[][] reelsBySymbolIndex, ISpinResult spinResult)
    {
        for (int reelIndex = 0; reelIndex < slotReels.Length; reelIndex++)
        {
            SlotReel sr = slotReels[reelIndex];
            StartCoroutine(sr.StopSpin(reelsBySymbolIndex[reelIndex], SubView.OnSpinStopped));
            SubView.SendStopAlert(reelIndex, reelsBySymbolIndex);

            yield return new WaitForSeconds(VariableReelStopTime);
        }
        yield return StartCoroutine(WaitForReelSpinCompletion());
    }

    protected virtual IEnumerator WaitForReelSpinCompletion()
    {
        bool allReelsStopped = false;
        while (allReelsStopped == false)
        {
            // Yields first, so every reel gets at least one frame to update its isSpinning flag
            // before the check.
            yield return null;

            allReelsStopped = true;
            for (int i = 0; i < slotReels.Length; i++)
            {
                SlotReel sr = slotReels[i];
                if (sr.isSpinning)
                {
                    allReelsStopped = false;
                    break;
                }
            }
        }

        SubView.spinButton.SetSpinText("SPIN");
    }

    public bool IsFreeSpinMode()
    {
        // Always false for this class, and the method is not virtual.
        return false;
    }

    public virtual void SetFreeSpinMode(bool isFreeSpinMode)
    {

    }

    public bool IsAutoSpinMode()
    {
        return autoSpinMode;
    }

    public bool WillExitAutoSpinMode()
    {
        return willExitAutoSpinMode;
    }

    protected void SetAutoSpinMode(bool isAutoSpinMode)
    {
        // Every autospin mode change goes through here, which keeps the screen sleep setting and
        // the listeners in step.
        autoSpinMode = isAutoSpinMode;
        // turn off / on screen sleeping while autospins are going
        ViewManager.GetInstance().SetScreenSleepMode(isAutoSpinMode);
        SlotsEventManager.OnAutoSpinSet(isAutoSpinMode);
    }

    protected IEnumerator WaitBeforeRestartingAutoSpins()
    {
        yield return new WaitForSeconds(1.0f);
        this.RestartAutoSpins();
    }

    public bool TryStartAutoSpin(int autospins)
    {
        // When the chip check fails, nothing starts and nothing is logged, but the method still
        // returns true.
        if (SubView.HasChipsToSpin(true))
        {
            BeginAutoSpins(autospins);
            SlotsTrackingEvent trackingEvent = ConfigManager.GetAnalytics<SlotsAnalyticsConfig>().GetSlotsTrackingEvent(TrackingSlots.Slots_SpinAutoSelect);
            Dictionary<string, string> p = new Dictionary<string, string>();
            p.Add("st2", SubView.GameID);
            p.Add("st3", "auto" + autospins.ToString());
            p.Add("v", SubView.GetSpinCost().ToString());
            UniversalAnalyticsManager.Instance.LogEventWithParameters(trackingEvent, p);
        }
        return true;
    }

    protected virtual void BeginAutoSpins(int autospins)
    {
        // On entry the view is locked and the first AutoSpin runs. A count of 0 ends the mode at
        // once.
        if (!IsAutoSpinMode())
        {
            EventManager.OnLockView(true);
            remainingAutoSpinCount = autospins;
            spinButton.SetButtonEnabledWithColor(true, SpinButtonBase.COLOR_NORMAL);
            UpdateRemainingAutoSpins(autospins);
            SetAutoSpinMode(true);
            EffectsManager.GetInstance<SlotsEffectsManager>().ClearAllEffects();
            if (remainingAutoSpinCount > 0)
            {
                AutoSpin();
            }
            else
            {
                EndAutoSpins();
            }
        }
        else if (autospins > remainingAutoSpinCount)
        {
            remainingAutoSpinCount = autospins;
        }
    }

    public void AutoSpin()
    {
        VariableMinSpinTime = 1f;
        VariableReelStopTime = 0.3f;

        StopReels = false;
        // Does nothing while a spin is in progress. For example, BeginAutoSpins(3) shows 2, 1 and
        // 0 on successive spins. After the third spin, DisplaySpinResults sees 0 and calls
        // EndAutoSpins, so exactly three spins run.
        if (!this.isSpinning)
        {
            remainingAutoSpinCount = Mathf.Max(0, (remainingAutoSpinCount - 1));
            UpdateRemainingAutoSpins(remainingAutoSpinCount);
            this.StartSpinReels();

            if (!willExitAutoSpinMode)
            {
                // The button pulses only while the run is not being stopped.
                this.StartCoroutine(SubView.PulseSpinButton());
            }
            spinButton.glowActive = false;

            if (MetaControllers.GetInstance().ProgressiveController.progressiveIsQualified())
            {
                SlotsTrackingEvent trackingEvent = ConfigManager.GetAnalytics<SlotsAnalyticsConfig>().GetSlotsTrackingEvent(TrackingSlots.Slots_SpinAutoProgressive);
                Dictionary<string, string> p = new Dictionary<string, string>();
                p.Add("st2", SubView.GameID);
                p.Add("v", SubView.GetSpinCost().ToString());
                UniversalAnalyticsManager.Instance.LogEventWithParameters(trackingEvent, p);
            }
            else
            {
                SlotsTrackingEvent trackingEvent = ConfigManager.GetAnalytics<SlotsAnalyticsConfig>().GetSlotsTrackingEvent(TrackingSlots.Slots_SpinAuto);
                Dictionary<string, string> p = new Dictionary<string, string>();
                p.Add("st2", SubView.GameID);
                p.Add("v", SubView.GetSpinCost().ToString());
                UniversalAnalyticsManager.Instance.LogEventWithParameters(trackingEvent, p);
            }
        }
    }

    public void RestartAutoSpins()
    {
        spinButton.SetColor(SpinButtonBase.COLOR_NORMAL);
        popsicle.ResumeAutoSpins();
        // The static count is cleared, so a saved run resumes only once. BeginAutoSpins uses the
        // count only if autospin mode is currently off.
        remainingAutoSpinCount = static_RESUME_AUTOSPIN_COUNT;
        static_RESUME_AUTOSPIN_COUNT = 0;
        BeginAutoSpins(remainingAutoSpinCount);
    }

    // Ends the current sequence of auto spins.
    // Does not get rid of any saved autospins.
    public void EndAutoSpins()
    {
        // When a bonus game is pending or a progressive was won, the view, popsicle and button
        // stay locked. The mode and count are reset in either case.
        if (!SubView.SpinCompleteHandler.willEnterBonusGame && !SlotsMetaControllers.GetInstance().SlotsProgressiveController.progressiveWonOnSpin())
        {
            EventManager.OnUnlockView();
            popsicle.Unlock();
            spinButton.SetButtonEnabled(true);
            this.SetNormalSpinButton();
        }
        popsicle.StopAutospin(false);
        remainingAutoSpinCount = 0;
        willExitAutoSpinMode = false;
        this.SetAutoSpinMode(false);
    }

    public virtual void StopAutoSpin(bool preserve = false)
    {
        if (preserve)
        {
            // The count must be saved before it is zeroed on the next line. The current spin still
            // finishes, and willExitAutoSpinMode makes DisplaySpinResults call EndAutoSpins.
            static_RESUME_AUTOSPIN_COUNT = remainingAutoSpinCount;
        }
        remainingAutoSpinCount = 0;
        willExitAutoSpinMode = true;
        popsicle.StopAutospin(preserve);
        if (isSpinning)
        {
            // During a spin the button stays disabled until DisplaySpinResults re-enables it.
            spinButton.SetButtonEnabled(false);
        }
        SetNormalSpinButton();
    }

    void UpdateRemainingAutoSpins(int remaining)
    {

        string autoText = "AUTO";
        string spinText = "SPIN";

        spinButton.SetTypeText(autoText);
        spinButton.SetSpinText(spinText);
        spinButton.spinText.transform.localPosition = new Vector3(-8, 20, -2);
        spinButton.typeText.transform.localPosition = new Vector3(-8, 86, -2);
        // The amount slot shows the remaining autospins instead of the spin cost.
        spinButton.SetAmount(remaining);
    }

    public virtual IEnumerator HandleSpinResult(ISpinResult spinResult)
    {
        TriggerCommonDtoEvents.TriggerMetaEvents(spinResult.Common);

        if (spinResult.TotalPayout > 0)
        {
            if (MetaControllers.GetInstance().ProgressiveController.progressiveIsQualified())
            {
                SlotsTrackingEvent trackingEvent = ConfigManager.GetAnalytics<SlotsAnalyticsConfig>().GetSlotsTrackingEvent(TrackingSlots.Slots_ReelWinProgressive);
                Dictionary<string, string> p = new Dictionary<string, string>();
                p.Add("st2", SubView.GameID);
                p.Add("v", spinResult.TotalPayout.ToString());
                UniversalAnalyticsManager.Instance.LogEventWithParameters(trackingEvent, p);
            }
            else
            {
                SlotsTrackingEvent trackingEvent = ConfigManager.GetAnalytics<SlotsAnalyticsConfig>().GetSlotsTrackingEvent(TrackingSlots.Slots_ReelWin);
                Dictionary<string, string> p = new Dictionary<string, string>();
                p.Add("st2", SubView.GameID);
                p.Add("st3", "Regular");
                p.Add("v", spinResult.TotalPayout.ToString());
                UniversalAnalyticsManager.Instance.LogEventWithParameters(trackingEvent, p);
            }
        }

        // This is set before the reels stop. Because IsReadyToSpin reads it, no new spin can start
        // while a blocking bonus is flagged.
        SubView.SpinCompleteHandler.blockingBonusInProgress = SubView.CheckBlockingBonusEvents(spinResult.BonusComponents);

        SubView.SubSymbolAllocator.SpinResultsReceived();

        //Wait until the minimum spin time has passed
        while (Time.time - spinStartTime < VariableMinSpinTime)
        {
            // Suppose the spin starts at 10.0 and the result arrives at 10.4. With the minimum of
            // 1.0 the loop waits until 11.0. After a stop press the minimum is 0.5, so it waits
            // only until 10.5.
            yield return null;
        }

        yield return StartCoroutine(SlotsMetaControllers.GetInstance().AdventureController.HandleGameResults());
        TriggerCommonDtoEvents.TriggerEvents(spinResult.Common);
        EventManager.OnUpdateVipDisplay();
        yield return StartCoroutine(StopSpin(spinResult.ReelsBySymbolIndex, spinResult));
        SubView.OnSpinComplete();

        // Suppressed popups are released and this waits until they have drained, before meta
        // features and result display run.
        yield return DrainSuppressionQueue();
        yield return StartCoroutine(MetaFeatureEndOfSpin());
        yield return StartCoroutine(DisplaySpinResults(spinResult));
    }

    //Metafeature handling that has to occur AFTER stop spin but before coreography and display
    protected IEnumerator MetaFeatureEndOfSpin()
    {
        yield return SlotsMetaControllers.GetInstance().BingoCtrl.StartReelControllerEndOfSpin(this);
        if (SlotsMetaControllers.GetInstance().AdventureController.AdventureAccumulator != null
            && SlotsMetaControllers.GetInstance().AdventureController.IsInViableBet)
        {
            yield return StartCoroutine(SlotsMetaControllers.GetInstance().AdventureController.AdventureAccumulator.IterateThroughAccumulatedProgress());
        }
        SlotsMetaControllers.GetInstance().SlotsProgressiveController.processSpinEnd();
        // A progressive win stops autospin without saving the remaining count.
        if (SlotsMetaControllers.GetInstance().SlotsProgressiveController.progressiveWonOnSpin())
        {
            StopAutoSpin();
        }
    }

    protected IEnumerator Base_SlotsSpinController_DisplaySpinResults(ISpinResult spinResult)
    {
        // A blocking bonus skips the unlock block, so the button and popsicle remain locked after
        // this spin.
        if (!SubView.SpinCompleteHandler.blockingBonusInProgress)
        {
            if (MetaControllers.GetInstance().ProgressiveController.progressiveWonOnSpin())
            {
                // A progressive win only shows a message and leaves the button and popsicle
                // locked.
                if (spinResult.TotalPayout == 0)
                {
                    SubView.LoopIdleMessages();
                }
                else
                {
                    popsicle.SetMessage("Win: " + Util.formatNumber(spinResult.TotalPayout));
                }
            }
            else
            {
                spinButton.SetButtonEnabled(true);
                popsicle.Unlock();

                if (spinResult.TotalPayout == 0)
                {
                    // Idle messages loop only after a manual spin with no win, so an autospin run
                    // is not interrupted by them.
                    if (!IsAutoSpinMode())
                    {
                        SubView.LoopIdleMessages();
                    }
                }
                else
                {
                    popsicle.SetMessage("Win: " + Util.formatNumber(spinResult.TotalPayout));
                }
                if (!SubView.SpinCompleteHandler.willEnterBonusGame)
                {
                    EventManager.OnUnlockView();
                }
            }
        }

        // Cleared on every path. From here IsReadyToSpin can become true, once no bonus flags are
        // set.
        SetSpinning(false);

        if (spinResult.TotalPayout > 0)
        {
            SubView.CalculateOffset(spinResult);
            yield return StartCoroutine(SubView.ShowAllPaylineWin(spinResult));
        }

        yield return StartCoroutine(SubView.SpinCompleteHandler.HandleBonusEvents(spinResult));

        // Subclasses also match this check. If the current controller is something else, the
        // completion events and the next autospin are skipped.
        if (SubView.CurrentSpinController is SlotsSpinController)
        {
            if (IsAutoSpinMode())
            {
                // A stop request or a count of 0 ends the run here, so the AutoSpin call below is
                // skipped.
                if (willExitAutoSpinMode || remainingAutoSpinCount <= 0)
                {
                    EndAutoSpins();
                }
            }
            SlotsEventManager.OnSpinComplete(false);
            EventManager.OnWagerComplete();
            yield return StartCoroutine(SpinResultHelper(spinResult));

            if (IsAutoSpinMode())
            {
                // This runs only after SpinResultHelper completes, so the next autospin waits for
                // the payline cycle to finish.
                AutoSpin();
            }
        }
    }

    protected virtual IEnumerator DisplaySpinResults(ISpinResult spinResult)
    {
        yield return StartCoroutine(Base_SlotsSpinController_DisplaySpinResults(spinResult));
    }

    public virtual IEnumerator HandleBonusResult(ISpinResult spinResult)
    {
        yield return null;
    }

    // The base game has no win choreography of its own to cut short; games that play one override this.
    public virtual IEnumerator SkipCoreography()
    {
        yield return null;
    }

    public virtual void Enter()
    {
        // A saved autospin count is resumed; otherwise the button is reset to its normal enabled
        // spin state.
        if (static_RESUME_AUTOSPIN_COUNT > 0)
        {
            RestartAutoSpins();
        }
        else
        {
            EventManager.OnUnlockView();
            SubView.spinButton.SetButtonEnabled(true);
            SubView.GetPopsicle().Unlock();
            SubView.spinButton.SetTypeText(string.Empty);
            SubView.spinButton.SetSpinText("SPIN");
            SubView.spinButton.SetAmount(SubView.GetSpinCost());
        }
    }

    public virtual void Exit()
    {
        if (IsAutoSpinMode())
        {
            // StopAutoSpin(true) must come first, because it saves the remaining count before
            // EndAutoSpins clears the mode.
            StopAutoSpin(true);
            EndAutoSpins();
        }
    }

    public void SendFreeSpinRequest()
    {
        //No server request happens when slots base game spins.
    }

    public IEnumerator BeginFreeSpins(int freespins)
    {
        yield return null;
    }

    public IEnumerator EndFreeSpins()
    {
        //No server request happens when slots base game spins.
        yield return null;
    }

    public virtual void DisableSpinButton()
    {

    }

    public void OnViewWillDisappear()
    {
    }
}
