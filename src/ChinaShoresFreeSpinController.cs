/*
 * Runs the China Shores free-spin session: it enters free-spin mode, asks the server for each free
 * spin, plays the result, and repeats until the count reaches zero. When the count runs out it
 * restores the normal spin button and hands control back through the spin-complete handler.
 * Control flows BeginFreeSpins → SendFreeSpinRequest → server callback → HandleFreeSpinResult →
 * HandleSpinResult → DisplaySpinResults, and HandleFreeSpinResult either sends the next request or
 * starts EndFreeSpins. A retrigger reaches HandleBonusResult, which calls BeginFreeSpins again
 * while already in free-spin mode, so the count is rolled up rather than reset. Activate must run
 * before any spin, and the session counters, wager and granted batches live in fields that all
 * these coroutines share.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Free spin controller handles the logic of spin buttons, spin results and free spin mode.
/// </summary>
public class ChinaShoresFreeSpinController : MonoBehaviour, ISpinController
{
    /// <summary>
    /// HandleSpinResult holds the reels until this many seconds have passed since spinStartTime, so
    /// a fast server reply still shows a full second of spinning.
    /// </summary>
    protected const float MIN_SPIN_TIME = 1.0f;
    protected const float MIN_FREESPIN_TIME = 0.5f;
    protected const float MIN_AUTOSPIN_TIME = 0.5f;

    protected const float PAYLINE_CYCLE_DISPLAY_TIME = 1.0f;
    protected const float PAYLINE_SHOW_ALL_DISPLAY_TIME = 1.0f;
    protected const float PAYLINE_FREESPIN_SHOW_ALL_DISPLAY_TIME = 0.5f;

    protected const float MPF_SCALE_INTERVAL = 4.5f;
    protected const float SUBVIEW_HUD_ITEM_DELAY_INTERVAL = 2.0f;
    protected const float REEL_SPACING = 328;
    protected const float REELS_X_OFFSET = -657;
    protected const float REELS_Y_OFFSET = 626;

    protected ChinaShoresSlotSubView SubView;

    protected Popsicle popsicle;

    protected SpinButton spinButton;

    protected SlotReel[] slotReels;
    protected float spinStartTime;
    protected bool isSpinning;

    /// <summary>
    /// Set only when Initialize finds a saved session that still has spins left.
    /// </summary>
    protected bool recoveringFreeSpinMode;
    protected bool freespinMode;
    protected bool willEnterBonusGame;

    /// <summary>
    /// Counts the spins still to request. SendFreeSpinRequest decrements it when a request is sent,
    /// and a retrigger roll-up adds to it.
    /// </summary>
    protected int remainingFreeSpinCount;
    /// <summary>
    /// Holds the count a retrigger will reach, so SkipCoreography can jump straight to it.
    /// SendFreeSpinRequest clears it to 0 on every request.
    /// </summary>
    protected int updatedRemainingFreeSpins;
    protected int remainingAutoSpinCount;

    /// <summary>
    /// Sent with every free-spin request; it comes from recovery data or from the latest trigger
    /// component.
    /// </summary>
    protected long requiredFreeSpinWager;
    /// <summary>
    /// Gains each free-spin payout in DisplaySpinResults and is reset to 0 in EndFreeSpins.
    /// </summary>
    protected long freeSpinWinTotal;

    protected Material paylineMaterial;
    protected int resultIndex = 0;

    /// <summary>
    /// Kept so SkipCoreography can stop a retrigger count roll-up that is still running.
    /// </summary>
    private IEnumerator RollUpSpinsIE;

    /// <summary>
    /// Set by the SuppressionQueueDrained event or by the pending-events check in
    /// DrainSuppressionQueueHelper; the helper's wait loop polls it.
    /// </summary>
    protected bool suppressionQueueDrained;

    protected const string PAYLINE_KEY = "payline";
    protected const string REEL_INDICIES_KEY = "reelIndicies";
    protected const string WIN_AMOUNT_KEY = "winAmount";

    protected const float SPIN_BUTTON_HIDING_X = 160.0f;
    protected const float SPIN_BUTTON_HIDING_Y = -150.0f;
    protected const float SPIN_BUTTON_HIDING_Z = -150.0f;

    protected const float SPIN_BUTTON_VISIBLE_X = -138.0f;
    protected const float SPIN_BUTTON_VISIBLE_Y = 85.0f;
    protected const float SPIN_BUTTON_VISIBLE_Z = -150.0f;

    protected int wrongGameSpinCounter = 0;
    protected int NUMBER_OF_PAYLINES = 30;
    protected const int WRONG_GAME_SPIN_THRESHOLD = 5;

    /// <summary>
    /// Holds one entry per trigger, the spin count it granted. The whole list goes to the server as
    /// an array on every free-spin request, and EndFreeSpins replaces it with an empty list.
    /// </summary>
    protected List<int> freeSpinsGiven = new List<int>();
    public float VariableReelStopTime { get; set; }

    protected float reelSpacing = REEL_SPACING;
    protected float reelsXOffset = REELS_X_OFFSET;
    protected float reelsYOffset = REELS_Y_OFFSET;

    protected static int static_RESUME_AUTOSPIN_COUNT = 0;

    public int freeSpinSymbolsAccumulated { get; private set; }
    /// <summary>
    /// Waits one frame and switches the reels to the free-spin strips. It then restarts the session
    /// after a one-second delay, using whatever remainingFreeSpinCount holds.
    /// </summary>
    public IEnumerator PlayOpeningAnimation()
    {
        yield return null;
        SubView.AssignReelStrips(ReelStripType.FREESPIN_REELS);
        StartCoroutine(WaitBeforeRestartingFreeSpins());
    }

    /// <summary>
    /// The explicit cast throws InvalidCastException if the subview is not a
    /// ChinaShoresSlotSubView. Recovery reads only the first FreeSpinState entry, and only when
    /// that entry still has spins left.
    /// </summary>
    public virtual void Initialize(SlotsSubView subview, DorveRo.MyVegas.Mobile.Network.Models.Games.SlotsModels.State slotsState)
    {
        SubView = (ChinaShoresSlotSubView)subview;
        EventManager.SuppressionQueueDrained += OnSuppressionQueueDrained;

        // initialize with recovery metadata if it exists
        if (slotsState.FreeSpinState != null
            && slotsState.FreeSpinState.Length > 0
            && slotsState.FreeSpinState[0].NumRemainingFreeSpins > 0)
        {
            remainingFreeSpinCount = slotsState.FreeSpinState[0].NumRemainingFreeSpins;
            requiredFreeSpinWager = slotsState.FreeSpinState[0].RequiredWager;
            freeSpinsGiven.AddRange(slotsState.FreeSpinState[0].OriginalTotalFreeSpins);
            freeSpinWinTotal = slotsState.FreeSpinState[0].AmountWonInBatchSoFar;
            recoveringFreeSpinMode = true;
        }

    }

    protected void OnSuppressionQueueDrained()
    {
        suppressionQueueDrained = true;
    }

    #region ISpinController Implementation

    /// <summary>
    /// Caches the reels, popsicle and spin button that Spin, BeginFreeSpins and
    /// UpdateRemainingFreeSpins dereference, so it must run before any of them.
    /// </summary>
    public virtual void Activate()
    {
        slotReels = SubView.SlotReels;
        popsicle = SubView.GetPopsicle();
        spinButton = SubView.spinButton;
    }

    public virtual IEnumerator SpinResultHelper(ISpinResult spinResult)
    {
        yield return StartCoroutine(SubView.StartPaylineCycle(spinResult));
    }

    /// <summary>
    /// The start time is recorded only when spinning is turned on, so MIN_SPIN_TIME is measured
    /// from the most recent spin start.
    /// </summary>
    public void SetSpinning(bool spinEnabled)
    {
        isSpinning = spinEnabled;
        if (spinEnabled) { spinStartTime = Time.time; }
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

    /// <summary>
    /// Rather than disabling anything, this redraws the button with the current free-spin count.
    /// </summary>
    public void DisableSpinButton()
    {
        UpdateRemainingFreeSpins(remainingFreeSpinCount);
    }

    /// <summary>
    /// StopAllCoroutines halts every coroutine on this component, including pending result handling
    /// and any count roll-up. Coroutines started on the subview's coroutainer keep running. On a
    /// retrigger the count jumps to its final value, and the session then continues or ends just as
    /// HandleFreeSpinResult would.
    /// </summary>
    public IEnumerator SkipCoreography()
    {
        StopAllCoroutines();
        yield return null;
        if (SubView.Retriggering)
        {
            if (RollUpSpinsIE != null)
            {
                StopCoroutine(RollUpSpinsIE);
            }
            remainingFreeSpinCount = updatedRemainingFreeSpins;
            UpdateRemainingFreeSpins(remainingFreeSpinCount);
            // The balance button shows above 20 spins and SendFreeSpinRequest hides it below 20,
            // so at exactly 20 its state does not change.
            if (remainingFreeSpinCount > 20)
            {
                SubView.ToggleBalanceButton(true);
            }
        }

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
    /// Locks the view and suppresses popups for the whole spin. Stopping this component's
    /// coroutines before SpinHelper cuts off any earlier display or payline work.
    /// </summary>
    public void Spin()
    {
        SetSpinning(true);
        SubView.OnSpinStart();

        EventManager.OnLockView(true);
        EventManager.OnSuppressPopup(true);

        SlotsEventManager.OnSpinStart();
        EventManager.OnWagerStart();

        SubView.StopLoopingMessages();
        popsicle.SetMessage(GetFreeSpinMessage());

        StopAllCoroutines();
        StartCoroutine(SpinHelper());

        EffectsManager.GetInstance<SlotsEffectsManager>().ClearAllEffects();

    }

    /// <summary>
    /// The payline cycle is killed before the reels move, so old win lines are gone when the new
    /// spin starts.
    /// </summary>
    private IEnumerator SpinHelper()
    {
        resultIndex++;
        yield return StartCoroutine(SubView.KillPaylineCycle());

        foreach (SlotReel sr in slotReels)
        {
            sr.Spin();
        }
    }

    protected Coroutine DrainSuppressionQueue()
    {
        return StartCoroutine(DrainSuppressionQueueHelper());
    }

    /// <summary>
    /// Popups are re-enabled first, and the coroutine then waits for the drained event. If nothing
    /// was pending, the flag starts true and the coroutine returns at once.
    /// </summary>
    protected IEnumerator DrainSuppressionQueueHelper()
    {
        suppressionQueueDrained = !GlobalEventManager.GetInstance().SupressedEventsPending();
        EventManager.OnSuppressPopup(false);

        while (!suppressionQueueDrained)
        {
            yield return null;
        }
    }

    /// <summary>
    /// The subview stops the reels on the result symbols, and the coroutine then polls until every
    /// reel reports it has stopped.
    /// </summary>
    public IEnumerator StopSpin(int[][] reelsBySymbolIndex, ISpinResult spinResult)
    {
        VariableReelStopTime = 0.3f;
        yield return StartCoroutine(SubView.StopSpin(reelsBySymbolIndex, spinResult));
        yield return StartCoroutine(WaitForReelSpinCompletion());
    }

    /// <summary>
    /// Yields before each check, so it always waits at least one frame. With an empty reel array it
    /// exits after that single frame.
    /// </summary>
    private IEnumerator WaitForReelSpinCompletion()
    {
        bool allReelsStopped = false;
        while (!allReelsStopped)
        {
            yield return null;
            allReelsStopped = true;
            for (int i = 0; i < this.slotReels.Length; i++)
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

    private IEnumerator WaitBeforeRestartingFreeSpins()
    {
        yield return new WaitForSeconds(1.0f);
        RestartFreeSpins();
    }
    /// <summary>
    /// Runs one free spin. The reels start spinning locally while the server request is in flight,
    /// and the success callback applies the result to the stored slots state before it plays the
    /// result.
    /// </summary>
    public void SendFreeSpinRequest()
    {
        SubView.DisableSkip();
        SubView.Retriggering = false;
        updatedRemainingFreeSpins = 0;

        // If the subview asked to go to the balance, the flag is consumed and the bonus game plays
        // in place of this spin.
        if (SubView.GoToTheBalance)
        {
            SubView.GoToTheBalance = false;
            SubView.PlayBonusGame(null);
            return;
        }

        if (IsFreeSpinMode())
        {
            StartCoroutine(updateTextBeforeFreeSpin());
        }

        // The request carries the count before this spin is subtracted. For example, with 10 spins
        // left the server receives 10 and the local count becomes 9.
        DotNetMobileServer.GetInstance().Slots_FreeSpin(SubView.GameName(), requiredFreeSpinWager, remainingFreeSpinCount, freeSpinsGiven.ToArray(), delegate (ISpinResult spinResult)
        {
            TriggerCommonDtoEvents.TriggerAllEvents(spinResult.Common);
            SubView.mostRecentResult = spinResult;
            DorveRo.MyVegas.Mobile.Network.Models.Games.SlotsModels.State state = SubView.metaData.GetState("SlotsState") as DorveRo.MyVegas.Mobile.Network.Models.Games.SlotsModels.State;
            if (state != null)
            {
                state.ApplySpinResult(spinResult);
            }

            StartCoroutine(HandleFreeSpinResult(spinResult));

        }, delegate ()
        {
        },
        SubView.GameID
        );

        remainingFreeSpinCount--;
        UpdateRemainingFreeSpins(remainingFreeSpinCount);

        // Hides the balance button once fewer than 20 spins remain, mirroring the over-20 checks
        // used on retrigger.
        if (remainingFreeSpinCount < 20)
        {
            SubView.ToggleBalanceButton(false);
        }

        Spin();

        DorveRo.Analytics.Singleton<DorveRo.Analytics.UniversalAnalyticsManager>.Instance.LogEventWithParameters(
                        ConfigManager.GetAnalytics<SlotsAnalyticsConfig>().GetSlotsTrackingEvent(TrackingSlots.Slots_FreeSpin),
                     new Dictionary<string, string>() {
                          { "st2", SubView.GameID },
                          { "v",
                            "0" }
                        },
                     null
                    );
    }

    /// <summary>
    /// Clears effects, then waits 2.2 seconds (the 2.0 HUD delay plus 0.2).
    /// </summary>
    private IEnumerator updateTextBeforeFreeSpin()
    {
        EffectsManager.GetInstance<SlotsEffectsManager>().ClearAllEffects();
        yield return new WaitForSeconds(SUBVIEW_HUD_ITEM_DELAY_INTERVAL + 0.2f);
    }

    /// <summary>
    /// Has two paths, chosen by whether free-spin mode is already set. On first entry it sets up
    /// the session and sends the first request after a one-second wait. On a retrigger it adds the
    /// new spins to the count through an animated roll-up.
    /// </summary>
    public IEnumerator BeginFreeSpins(int freespins)
    {
        SubView.ClearPayLines();

        EffectsManager.GetInstance<SlotsEffectsManager>().ClearAllEffects();
        SubView.metaSideBarController.ShowSideBar<MetaHUDItem>(false);
        SubView.sidebarController.ShowSideBarItem(false, "LoyaltyAccumulator");

        if (!IsFreeSpinMode())
        {
            // disable auto spin if already running
            if (IsAutoSpinMode())
            {
                StopAutoSpin(true);
            }

            EventManager.OnLockView(true);
            EventManager.OnHideMetaMeters();
            // Routes later button presses to the skip message for the rest of the session.
            // EndFreeSpins restores the normal message.
            spinButton.messageName = "SkipButtonPressed";
            remainingFreeSpinCount = freespins;
            spinButton.SetButtonEnabledWithColor(false, SpinButtonBase.COLOR_FREESPIN);
            UpdateRemainingFreeSpins(freespins);

            SetFreeSpinMode(true);
            popsicle.gameObject.SetActive(true);

            EffectsManager.GetInstance<SlotsEffectsManager>().ClearAllEffects();
            EffectsManager.GetInstance<SlotsEffectsManager>().TriggerFreeSpinEffects(spinButton.gameObject, SubView.GameID, true);

            yield return new WaitForSeconds(1); //  wait for free spin music change 

            // Ends the session at once if it was entered with zero spins.
            if (remainingFreeSpinCount > 0)
            {
                SendFreeSpinRequest();
            }
            else
            {
                // no free spins left, end the session
                StartCoroutine(EndFreeSpins());
            }
        }
        else // retriggered
        {
            // Stored before it starts so SkipCoreography can stop it mid-roll.
            RollUpSpinsIE = RollUpSpinsRemaining(freespins);
            yield return StartCoroutine(RollUpSpinsIE);
            if (remainingFreeSpinCount > 20)
            {
                SubView.ToggleBalanceButton(true);
            }
        }

        yield return null;
    }

    /// <summary>
    /// Goes through BeginFreeSpins with the current count. The first-entry setup runs only when
    /// free-spin mode is not yet set; otherwise the count is added as a retrigger.
    /// </summary>
    private void RestartFreeSpins()
    {
        SubView.spinButton.SetColor(SpinButtonBase.COLOR_FREESPIN);
        StartCoroutine(BeginFreeSpins(remainingFreeSpinCount));
    }

    /// <summary>
    /// Tears the session down. It clears paylines and effects, marks the subview as having left
    /// free spins, waits 0.2 seconds, and turns the free-spin effects off. It then resets mode, win
    /// total and granted batches and restores the sidebars. ExitCurrentState comes last because it
    /// calls this controller's Exit and makes the base-game controller current.
    /// </summary>
    public IEnumerator EndFreeSpins()
    {
        spinButton.messageName = "SpinButtonPressed";
        SubView.DisableSkip();
        SubView.ClearPayLines();
        EffectsManager.GetInstance<SlotsEffectsManager>().ClearAllEffects();

        // remove free spin HUD items
        SubView.freeSpinBGCreated = false;
        SubView.wasInFreeSpinMode = true;
        SubView.freeSpinsCount = 0;

        GameManager.GetInstance().GetMetaData().GetState("SlotsState");


        yield return new WaitForSeconds(0.2f);
        EffectsManager.GetInstance<SlotsEffectsManager>().ClearAllEffects();
        EffectsManager.GetInstance<SlotsEffectsManager>().TriggerFreeSpinEffects(spinButton.gameObject, SubView.GameName(), false);
        popsicle.gameObject.SetActive(true);
        SetFreeSpinMode(false);

        EffectsManager.GetInstance<SlotsEffectsManager>().WinCelebrationEffectsCtrller.ClearEffects();
        freeSpinWinTotal = 0;
        SubView.StopLoopingMessages();
        yield return null;
        SubView.LoopIdleMessages();
        freeSpinsGiven = new List<int>();


        SubView.ToggleBalanceButton(false);
        SubView.ToggleFreeSpins(false);
        SubView.metaSideBarController.ShowSideBar<MetaHUDItem>(true);
        SubView.sidebarController.ShowSideBarItem(true, "LoyaltyAccumulator");
        SubView.SpinCompleteHandler.ExitCurrentState();
    }
    /// <summary>
    /// Shows "FREE SPINS n". Because the count is decremented when a spin is requested, 0 means the
    /// spin now playing is the last. For example, with 1 left the request drops the count to 0 and
    /// the button reads "LAST FREE SPIN". The x position works out to -138 + 130 = -8.
    /// </summary>
    protected void UpdateRemainingFreeSpins(int remaining)
    {
        spinButton.SetTypeText("FREE");
        spinButton.SetSpinText("SPINS");
        spinButton.SetAmount(remaining);
        spinButton.spinText.transform.localPosition = new Vector3(SPIN_BUTTON_VISIBLE_X + 130, 20, -2);
        spinButton.typeText.transform.localPosition = new Vector3(SPIN_BUTTON_VISIBLE_X + 130, 70 + 16, -2);

        if (remaining <= 0)
        {
            spinButton.SetTypeText("LAST\nFREE");
            spinButton.SetSpinText("SPIN");
            spinButton.typeText.transform.localPosition = new Vector3(SPIN_BUTTON_VISIBLE_X + 130, 16, -2);
            spinButton.spinText.transform.localPosition = new Vector3(SPIN_BUTTON_VISIBLE_X + 130, -60, -2);
        }
    }

    /// <summary>
    /// Lasts 0.12 seconds per added spin and raises the count on the button step by step, with a
    /// sound on each whole-number change. For example, 5 remaining plus 10 added gives 1.2 seconds
    /// and a target of 15, and at 0.6 seconds the button shows (int)Lerp(5, 15, 0.5) = 10.
    /// </summary>
    private IEnumerator RollUpSpinsRemaining(int freespins)
    {
        float timeElapsed = 0;
        float duration = 0.12f * freespins;
        int startingSpins = remainingFreeSpinCount;
        int spins = startingSpins;

        // The field takes its full total before the animation starts, so stopping the roll-up
        // early still leaves the correct count.
        remainingFreeSpinCount += freespins;

        int prevSpins = spins;
        // With zero added spins the duration is 0, so the loop is skipped and only the final sound
        // and update run.
        while (timeElapsed < duration)
        {

            spins = (int)Mathf.Lerp(startingSpins, remainingFreeSpinCount, timeElapsed / duration);
            if (spins != prevSpins)
            {
                prevSpins = spins;

                // Play Freespin Increment Sound
                SoundManager.GetInstance().PlaySoundEffect("main",
                    SoundList.garvetra_FreeGameCountUp, 0.13f);
            }

            UpdateRemainingFreeSpins(spins);
            timeElapsed += Time.deltaTime;
            yield return null;
        }

        // Play Freespin Increment Sound
        SoundManager.GetInstance().PlaySoundEffect("main",
                SoundList.garvetra_FreeGameCountUp, 0.13f);

        UpdateRemainingFreeSpins(remainingFreeSpinCount);
    }

    public virtual string GetFreeSpinPayoutValue()
    {
        return string.Empty;
    }

    /// <summary>
    /// Placed on the popsicle at the start of each spin.
    /// </summary>
    public virtual string GetFreeSpinMessage()
    {
        return "FREE SPIN Bonus";
    }

    /// <summary>
    /// Logs win analytics (a progressive event when the player qualifies, otherwise a reel win) and
    /// records whether a blocking bonus is pending. It then waits out MIN_SPIN_TIME, stops the
    /// reels, drains suppressed events and displays the result. For example, a result that arrives
    /// 0.4 seconds after the spin started waits 0.6 seconds more.
    /// </summary>
    public IEnumerator HandleSpinResult(ISpinResult spinResult)
    {
        if (spinResult.TotalPayout > 0)
        {

            if (MetaControllers.GetInstance().ProgressiveController.progressiveIsQualified())
            {
                DorveRo.Analytics.Singleton<DorveRo.Analytics.UniversalAnalyticsManager>.Instance.LogEventWithParameters(
                            ConfigManager.GetAnalytics<SlotsAnalyticsConfig>().GetSlotsTrackingEvent(TrackingSlots.Slots_ReelWinProgressive),
                         new Dictionary<string, string>() {
                          { "st2", SubView.GameID },
                          { "v",
                            spinResult.TotalPayout.ToString() }
                            },
                         null
                        );
            }
            else
            {
                DorveRo.Analytics.Singleton<DorveRo.Analytics.UniversalAnalyticsManager>.Instance.LogEventWithParameters(
                            ConfigManager.GetAnalytics<SlotsAnalyticsConfig>().GetSlotsTrackingEvent(TrackingSlots.Slots_ReelWin),
                         new Dictionary<string, string>() {
                          { "st2", SubView.GameID },
                          { "st3",
                            "Free Spin" },
                          { "v",
                            spinResult.TotalPayout.ToString() }
                            },
                         null
                        );
            }
        }

        SubView.SpinCompleteHandler.blockingBonusInProgress = SubView.CheckBlockingBonusEvents(spinResult.BonusComponents);

        while (Time.time - spinStartTime < MIN_SPIN_TIME)
        {
            yield return null;
        }

        yield return StartCoroutine(StopSpin(spinResult.ReelsBySymbolIndex, spinResult));
        SubView.OnSpinComplete();

        yield return DrainSuppressionQueue();

        yield return StartCoroutine(DisplaySpinResults(spinResult));
    }

    public virtual IEnumerator HandleFreeSpinResult(ISpinResult spinResult)
    {
        yield return StartCoroutine(HandleSpinResult(spinResult));

        // Any retrigger inside the result display has already added its spins by this point,
        // because HandleBonusEvents waits on HandleBonusResult and the roll-up.
        if (remainingFreeSpinCount > 0)
        {
            SendFreeSpinRequest();
        }
        else
        {
            // After teardown starts, the payline cycle for the final result runs again after four
            // seconds.
            StartCoroutine(EndFreeSpins());
            yield return new WaitForSeconds(4);
            StartCoroutine(SpinResultHelper(spinResult));
        }
    }

    /// <summary>
    /// Unless a blocking bonus is pending, this re-enables the button and shows the win amount.
    /// Bonus events then run, and any win is added to the session total and drawn on the subview's
    /// coroutainer, where this component's StopAllCoroutines does not reach.
    /// </summary>
    protected virtual IEnumerator DisplaySpinResults(ISpinResult spinResult)
    {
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

        yield return StartCoroutine(SubView.SpinCompleteHandler.HandleBonusEvents(spinResult));

        if (spinResult.TotalPayout > 0)
        {
            SubView.EnableSkip();

            if (IsFreeSpinMode())
            {
                freeSpinWinTotal += spinResult.TotalPayout;
            }

            SubView.CalculateOffset(spinResult);
            ChinaShoresSlotSubView slsv = SubView;
            yield return slsv.coroutainer.StartCoroutine(slsv.ShowAllPaylineWin(spinResult));

        }

        yield return StartCoroutine(SpinResultHelper(spinResult));

        SlotsEventManager.OnSpinComplete(true);
    }

    /// <summary>
    /// Handles each triggered instant free-spins component in turn. For each it records the granted
    /// count and wager, sets the skip target, plays the trigger symbols and plaque, then adds the
    /// spins through BeginFreeSpins. For example, 4 remaining plus a retrigger of 10 sets
    /// updatedRemainingFreeSpins to 14.
    /// </summary>
    public virtual IEnumerator HandleBonusResult(ISpinResult spinResult)
    {

        yield return null;
        foreach (ISlotsModelComponent component in spinResult.BonusComponents)
        {
            if (component is DorveRo.MyVegas.Mobile.Network.Models.Games.Slots.Components.InstantFreeSpinsModel.InstantFreeSpinsSpinResult && ((SlotsBonusComponent)component).HasTriggered())
            {
                DorveRo.MyVegas.Mobile.Network.Models.Games.Slots.Components.InstantFreeSpinsModel.InstantFreeSpinsSpinResult fsComponent = component as DorveRo.MyVegas.Mobile.Network.Models.Games.Slots.Components.InstantFreeSpinsModel.InstantFreeSpinsSpinResult;
                yield return new WaitForSeconds(0.6f);
                freeSpinsGiven.Add(fsComponent.FreeSpinsTriggerInstant.NumFreeSpins);
                requiredFreeSpinWager = fsComponent.FreeSpinsTriggerInstant.RequiredWager;
                updatedRemainingFreeSpins = remainingFreeSpinCount + fsComponent.FreeSpinsTriggerInstant.NumFreeSpins;

                SubView.EnableSkip();
                yield return StartCoroutine(SubView.CycleBonusSymbols(spinResult));
                yield return SubView.coroutainer.StartCoroutine(SubView.ShowFSPlaque(fsComponent.FreeSpinsTriggerInstant.NumFreeSpins));
                
                yield return StartCoroutine(BeginFreeSpins(fsComponent.FreeSpinsTriggerInstant.NumFreeSpins));
            }
        }

        if (updatedRemainingFreeSpins > 20)
        {
            SubView.ToggleBalanceButton(true);
        }
    }


    public void Enter()
    {
    }

    /// <summary>
    /// Puts the button text back at the base-game positions, where y = 85 - 14 + 15 = 86, and swaps
    /// the reels from the free-spin strips back to the MPF strips.
    /// </summary>
    public void Exit()
    {
        // reset Spin Button Text
        spinButton.spinText.transform.localPosition = new Vector3(SPIN_BUTTON_VISIBLE_X + 130, 20, -2);
        spinButton.typeText.transform.localPosition = new Vector3(SPIN_BUTTON_VISIBLE_X + 130, SPIN_BUTTON_VISIBLE_Y - 14 + 15, -2);



        SubView.AssignReelStrips(ReelStripType.MPF_REELS);
    }

    /// <summary>
    /// These members report no autospin and take no action, so free spins advance only through the
    /// request chain.
    /// </summary>
    public bool TryStartAutoSpin(int autospins)
    {
        return false;
    }

    public bool IsAutoSpinMode()
    {
        return false;
    }

    public void StopAutoSpin(bool preserve = false)
    {

    }

    /// <summary>
    /// Only raises the spin-complete event.
    /// </summary>
    public void RestartAutoSpins()
    {
        // notify subview this spin is complete - this enables going to other games for example
        // context switch if some event requires it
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


    #endregion
}
