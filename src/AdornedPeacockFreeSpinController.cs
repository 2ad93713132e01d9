/*
 * Runs a slot game's free-spin bonus rounds. It starts a round, asks the server for each free
 * spin, animates the reels and wins, adds spins won by retriggers, and tears the round down when
 * the count runs out. Control loops through SendFreeSpinRequest, whose server callback runs
 * HandleFreeSpinResult; that waits for the reels, shows the wins, and then calls
 * SendFreeSpinRequest again or calls EndFreeSpins. BeginFreeSpins either sets up a new round or,
 * when free-spin mode is already on, rolls up the extra spins passed in by HandleBonusResult. The
 * remaining count, retrigger target, wager and gifted-spin list are shared by these coroutines.
 * Initialize must run before Activate, and Activate before any spin, because later methods read
 * the subview, reels, popsicle and button they set.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DorveRo.Analytics;
using DorveRo.MyVegas.Mobile.Network.Models.Games.Slots.Components;
using DorveRo.MyVegas.Mobile.Network.Models.Games.SlotsModels;
using SlotsModels = DorveRo.MyVegas.Mobile.Network.Models.Games.SlotsModels;
using InstantFreeSpinsModel = DorveRo.MyVegas.Mobile.Network.Models.Games.Slots.Components.InstantFreeSpinsModel;

/// <summary>
/// Implements ISpinController for free spins only; the auto-spin members near the end return fixed
/// values or do nothing.
/// </summary>
public class AdornedPeacockFreeSpinController : MonoBehaviour, ISpinController {

    protected AdornedPeacockSlotSubView SubView;
    protected Popsicle popsicle;
    protected SpinButton spinButton;
    protected SlotReel[] slotReels;

    protected const float MIN_SPIN_TIME = 1.0f;
    protected const float MIN_FREESPIN_TIME = 0.5f;
    protected const float MIN_AUTOSPIN_TIME = 0.5f;
    protected int NUMBER_OF_PAYLINES = 30;
    protected float spinStartTime;
    protected bool isSpinning;
    protected const float PAYLINE_CYCLE_DISPLAY_TIME = 1.0f;
    protected const float PAYLINE_SHOW_ALL_DISPLAY_TIME = 1.0f;
    protected const float PAYLINE_FREESPIN_SHOW_ALL_DISPLAY_TIME = 0.5f;
    protected const float MPF_SCALE_INTERVAL = 4.5f;
    protected const float SUBVIEW_HUD_ITEM_DELAY_INTERVAL = 2.0f;

    /// <summary>
    /// Reel stop timing value; StopSpin resets it to 0.3 before each stop.
    /// </summary>
    public float VariableReelStopTime { get; set; }

    protected const float REEL_SPACING = 328f;
    protected const float REELS_X_OFFSET = -657f;
    protected const float REELS_Y_OFFSET = 626f;
    protected float reelSpacing = 328;
    protected float reelsXOffset = -657;
    protected float reelsYOffset = 626;
    protected const string PAYLINE_KEY = "payline";
    protected const string REEL_INDICIES_KEY = "reelIndicies";
    protected const string WIN_AMOUNT_KEY = "winAmount";

    protected bool recoveringFreeSpinMode;
    protected bool freespinMode;
    protected bool willEnterBonusGame;
    /// <summary>
    /// Spins left in the round. It is decremented as each request is sent, so it reads 0 during the
    /// last spin, not after it.
    /// </summary>
    protected int remainingFreeSpinCount;
    /// <summary>
    /// Count to show after a retrigger. HandleBonusResult sets it, SkipCoreography applies it when
    /// the roll-up is skipped, and SendFreeSpinRequest clears it to 0.
    /// </summary>
    protected int updatedRemainingFreeSpins;
    protected int remainingAutoSpinCount;
    /// <summary>
    /// Wager sent with each free-spin request; it comes from recovered state or from the latest
    /// trigger.
    /// </summary>
    protected long requiredFreeSpinWager;
    /// <summary>
    /// Running total of wins in this round. DisplaySpinResults adds to it and EndFreeSpins resets
    /// it to 0.
    /// </summary>
    protected long freeSpinWinTotal;
    /// <summary>
    /// Spin count of every trigger in the round, sent as an array with each request; EndFreeSpins
    /// replaces it with an empty list.
    /// </summary>
    protected List<int> freeSpinsGiven = new List<int>();
    protected Material paylineMaterial;
    protected const float SPIN_BUTTON_HIDING_X = 160.0f;
    protected const float SPIN_BUTTON_HIDING_Y = -150.0f;
    protected const float SPIN_BUTTON_HIDING_Z = -150.0f;
    protected const float SPIN_BUTTON_VISIBLE_X = -138.0f;
    protected const float SPIN_BUTTON_VISIBLE_Y = 85.0f;
    protected const float SPIN_BUTTON_VISIBLE_Z = -150.0f;
    protected int resultIndex;

    // suppression queue contingency
    protected bool suppressionQueueDrained;

    // Secondary sequence termination values/logic if control ownership
    // gets out of sync or player does not have an active instant spin
    protected int wrongGameSpinCounter;
    protected const int WRONG_GAME_SPIN_THRESHOLD = 5;

    private List<Animator> animators;
    /// <summary>
    /// Holds the roll-up coroutine so SkipCoreography can stop just that animation without touching
    /// anything else.
    /// </summary>
    private IEnumerator RollUpSpinsIE;

    protected static int static_RESUME_AUTOSPIN_COUNT = 0;

    public int freeSpinSymbolsAccumulated { get; private set; }

    /// <summary>
    /// Waits a frame, then starts a coroutine that waits a further second before RestartFreeSpins.
    /// The caller therefore resumes after one frame and does not wait out that second.
    /// </summary>
    public IEnumerator PlayOpeningAnimation() {
        yield return null;
        StartCoroutine(WaitBeforeRestartingFreeSpins());
    }

    /// <summary>
    /// Initialize this instance.
    /// </summary>
    /// <param name="subview">Subview.</param>
    virtual public void Initialize(SlotsSubView subview, SlotsModels.State slotsState) {
        // The cast throws if another subview type is passed, and the rest of the class relies on
        // this game's subview members.
        SubView = (AdornedPeacockSlotSubView)subview;

        // The handler only sets suppressionQueueDrained; DrainSuppressionQueueHelper polls that
        // flag each frame.
        EventManager.SuppressionQueueDrained += OnSuppressionQueueDrained;

        // Recovery needs a first entry with spins left. With a null or empty array, or zero
        // remaining, the controller starts with no pending round.
        if (slotsState.FreeSpinState != null && slotsState.FreeSpinState.Length > 0 && 
            slotsState.FreeSpinState[0].NumRemainingFreeSpins > 0) {
            remainingFreeSpinCount = slotsState.FreeSpinState[0].NumRemainingFreeSpins;
            requiredFreeSpinWager = slotsState.FreeSpinState[0].RequiredWager;

            //Add any free spin gifts that were set up on another client or on the server
            freeSpinsGiven.AddRange(slotsState.FreeSpinState[0].OriginalTotalFreeSpins);

            // only the wins for the current batch can be recovered
            freeSpinWinTotal = slotsState.FreeSpinState[0].AmountWonInBatchSoFar;

            // Marks that the counts above were restored from saved state rather than set by a new
            // trigger.
            recoveringFreeSpinMode = true;
        }
    }

    protected void OnSuppressionQueueDrained() {
        suppressionQueueDrained = true;
    }

    /// <summary>
    /// Activate this instance. Called when SpinController becomes the active controller. </summary>
    virtual public void Activate() {

        // These references are read here, not in Initialize; until Activate runs they stay null
        // and any spin path that uses them would fail.
        slotReels = SubView.SlotReels;
        popsicle = SubView.GetPopsicle();
        spinButton = SubView.spinButton;
    }

    // Helper routine containing the core sequence of actions that need to be run on every spin result.
    // Can be inherited and overwritten for game-specific subcontroller behavior.
    virtual public IEnumerator SpinResultHelper(ISpinResult spinResult) {
        // The base behaviour only runs the subview's payline cycle to completion; subclasses can
        // override it.
        yield return StartCoroutine(SubView.StartPaylineCycle(spinResult));
    }

    /// <summary>
    /// 
    /// Set Spin variable
    /// </summary>
    public void SetSpinning(bool spinEnabled) {
        // spinStartTime is stamped only when spinning starts, and HandleSpinResult measures
        // MIN_SPIN_TIME from it.
        isSpinning = spinEnabled;

        if (spinEnabled) {
            spinStartTime = Time.time;
        }
    }

    public bool IsSpinning() {
        return isSpinning;
    }

    public void SetNormalSpinButton() {
        SubView.spinButton.SetTypeText(string.Empty);
        SubView.spinButton.SetSpinText("SPIN");
        SubView.spinButton.SetAmount(SubView.GetSpinCost());
    }

    /// <summary>
    /// Handles the SpinButton pressed.
    /// </summary>
    public void SpinButtonPressed() {

    }

    public void DisableSpinButton() {
        // Only refreshes the free-spin label with the current count; it changes no enabled state.
        UpdateRemainingFreeSpins(remainingFreeSpinCount);
    }

    protected Coroutine DrainSuppressionQueue() {
        return StartCoroutine(DrainSuppressionQueueHelper());
    }

    protected IEnumerator DrainSuppressionQueueHelper() {
        // Seeding the flag from the pending check means an already empty queue ends the wait at
        // once. Lifting suppression then lets queued popups show, and the loop waits until
        // SuppressionQueueDrained fires.
        suppressionQueueDrained = !GlobalEventManager.GetInstance().SupressedEventsPending();
        EventManager.OnSuppressPopup(false);
        while (!suppressionQueueDrained) {
            yield return null;
        }
    }

    public IEnumerator SkipCoreography() {
        // Recheck for skip conditions
        StopAllCoroutines();
        yield return null;

        // During a retrigger the roll-up is cut short and the count jumps to the target. For
        // example, 4 left plus 10 granted shows 14 at once.
        if (SubView.Retriggering) {
            if (RollUpSpinsIE != null) {
                StopCoroutine(RollUpSpinsIE);
            }
            remainingFreeSpinCount = updatedRemainingFreeSpins;
            UpdateRemainingFreeSpins(remainingFreeSpinCount);
            // The balance button is shown above 20 remaining and hidden below 20 in
            // SendFreeSpinRequest; exactly 20 leaves it as it was.
            if (remainingFreeSpinCount > 20) {
                SubView.ToggleBalanceButton(true);
            }
        }
        
        // Start a new free spin
        if (remainingFreeSpinCount > 0) {
            SendFreeSpinRequest();
        } else {
            StartCoroutine(EndFreeSpins());
        }
    }

    public void Spin() {
        // Order matters: the start time is stamped first, then views are locked and popups
        // suppressed. They stay suppressed until DrainSuppressionQueue lifts them after the reels
        // stop.
        SetSpinning(true);

        SubView.OnSpinStart();

        EventManager.OnLockView(true);
        EventManager.OnSuppressPopup(true);
        SlotsEventManager.OnSpinStart();
        EventManager.OnWagerStart();

        // Stop winning spin messages
        SubView.StopLoopingMessages();

        popsicle.SetMessage(GetFreeSpinMessage());

        // Cancels every coroutine running on this component before the spin helper starts.
        StopAllCoroutines();
        StartCoroutine(SpinHelper());

        EffectsManager.GetInstance<SlotsEffectsManager>().ClearAllEffects();
    }

    IEnumerator SpinHelper() {
        // Counts the spins started by this controller.
        resultIndex++;

        // The reels start only after the subview finishes killing the current payline cycle.
        yield return StartCoroutine(SubView.KillPaylineCycle());

        // start the reels
        foreach (SlotReel sr in slotReels) {
            sr.Spin ();
        }
    }

    public IEnumerator StopSpin(int[][] reelsBySymbolIndex, ISpinResult spinResult) {
        VariableReelStopTime = 0.3f;

        yield return StartCoroutine(SubView.StopSpin(reelsBySymbolIndex, spinResult));

        // Wait for all reels to stop
        yield return StartCoroutine(WaitForReelSpinCompletion());
    }

    /// <summary>
    /// The check comes after each frame's yield, so this always waits at least one frame even when
    /// every reel has already stopped.
    /// </summary>
    IEnumerator WaitForReelSpinCompletion() {

        bool allReelsStopped = false;

        while (!allReelsStopped) {
            yield return null;

            allReelsStopped = true;
            for (int i = 0; i < slotReels.Length; i++) {
                SlotReel sr = slotReels[i];
                if (sr.isSpinning) {  allReelsStopped = false;  }
            }
        }
    }

    public bool IsFreeSpinMode() {
        return freespinMode;
    }

    public void SetFreeSpinMode(bool isFreeSpinMode) {
        freespinMode = isFreeSpinMode;
    }

    IEnumerator WaitBeforeRestartingFreeSpins() {
        yield return new WaitForSeconds(1.0f);
        RestartFreeSpins();
    }

    public void SendFreeSpinRequest() {
        // The retrigger flag and target are cleared before each spin, so a later skip only applies
        // a retrigger won on this spin.
        SubView.DisableSkip();
        SubView.Retriggering = false;
        updatedRemainingFreeSpins = 0;

        // When the balance flag is set, the bonus game starts instead of a spin, and the count,
        // request and analytics are all skipped.
        if (SubView.GoToTheBalance) {
            SubView.GoToTheBalance = false;
            SubView.PlayBonusGame(null);
            return;
        }

        if (IsFreeSpinMode()) {
            // The started coroutine only clears effects and waits 2.2 seconds; nothing here waits
            // for it.
            StartCoroutine(updateTextBeforeFreeSpin());
        }
        // The success callback runs when the server answers, while the count below is decremented
        // straight after the call, before any result arrives. The failure callback does nothing.
        DotNetMobileServer.GetInstance().Slots_FreeSpin(
            SubView.GameName(),
            requiredFreeSpinWager,
            remainingFreeSpinCount,
            freeSpinsGiven.ToArray(),
            (spinResult) => {
                TriggerCommonDtoEvents.TriggerAllEvents(spinResult.Common);
                SubView.mostRecentResult = spinResult;

                // save the mpf values to the slot state
                SlotsModels.State slotsState = (SlotsModels.State)SubView.metaData.GetState("SlotsState");
                // Applies the result to the stored slots state so the saved mpf values match the
                // latest spin.
                if (slotsState != null) {
                    slotsState.ApplySpinResult(spinResult);
                }
                
                StartCoroutine (HandleFreeSpinResult (spinResult));
            }, 
            () => {
                // fail
            },
            SubView.GameID
        );
        
        // Decrements once; the request carries the value from before. For example, a request sent
        // with 5 then shows 4, and one sent with 1 leaves 0, so the button reads LAST FREE SPIN.
        remainingFreeSpinCount = --remainingFreeSpinCount;
        UpdateRemainingFreeSpins(remainingFreeSpinCount);
        if (remainingFreeSpinCount < 20) {
            SubView.ToggleBalanceButton(false);
        }

        // Start spinning
        Spin();

        // Each free spin is logged with a value of 0.
        UniversalAnalyticsManager.Instance.LogEventWithParameters(
            ConfigManager.GetAnalytics<SlotsAnalyticsConfig>().GetSlotsTrackingEvent(TrackingSlots.Slots_FreeSpin),
            new Dictionary<string, string>() { { "st2", SubView.GameID }, { "v", "0" } },
            null
        );

    }

    private IEnumerator updateTextBeforeFreeSpin() {
        EffectsManager.GetInstance<SlotsEffectsManager>().ClearAllEffects();  
        yield return new WaitForSeconds(2.2f);
    }

    /// <summary>
    /// Has two paths. Outside free-spin mode it hides the side items, turns the button into a skip
    /// button, sets the count, waits one second, and sends the first request (or ends at once when
    /// the count is zero). Inside the mode it only rolls up the extra spins.
    /// </summary>
    public IEnumerator BeginFreeSpins(int freespins) {

        SubView.ClearPayLines();


        MetaControllers.GetInstance().ProgressiveController.hideProgressiveContainer();
        EffectsManager.GetInstance<SlotsEffectsManager>().ClearAllEffects();

        // hide the sidebar
        SubView.metaSideBarController.ShowSideBar<MetaHUDItem>(false);
        SubView.sidebarController.ShowSideBarItem(false, "LoyaltyAccumulator");

        // if we are not in free spins, set free spins up
        if (!IsFreeSpinMode()) {

            if (IsAutoSpinMode()) {
                StopAutoSpin(true);
            }

            EventManager.OnLockView(true);
            EventManager.OnHideMetaMeters();
            // The button now sends SkipButtonPressed; EndFreeSpins restores SpinButtonPressed.
            spinButton.messageName = "SkipButtonPressed";
            remainingFreeSpinCount = freespins;
            spinButton.SetButtonEnabledWithColor(false, SpinButtonBase.COLOR_FREESPIN);
            UpdateRemainingFreeSpins(freespins);
            SetFreeSpinMode(true);

            popsicle.gameObject.SetActive(true);

            EffectsManager.GetInstance<SlotsEffectsManager>().ClearAllEffects();
            
            EffectsManager.GetInstance<SlotsEffectsManager>().TriggerFreeSpinEffects(spinButton.gameObject, SubView.GameID, true);

            yield return new WaitForSeconds(1.0f);

            if (remainingFreeSpinCount > 0) {
                SendFreeSpinRequest();
                
            } else {
                StartCoroutine(EndFreeSpins());
            }
        } else {
            RollUpSpinsIE = RollUpSpinsRemaining(freespins);
            yield return StartCoroutine(RollUpSpinsIE);
            if (remainingFreeSpinCount >20)
            {
                SubView.ToggleBalanceButton(true);
            }
        }
        yield return null;
    }

    /// <summary>
    /// Used for resumed rounds. It passes the current count, so if free-spin mode is off,
    /// BeginFreeSpins sets the count to the value it already holds.
    /// </summary>
    void RestartFreeSpins() {
        SubView.spinButton.SetColor(SpinButtonBase.COLOR_FREESPIN);
        StartCoroutine(BeginFreeSpins(remainingFreeSpinCount));
    }

    /// <summary>
    /// Restores the normal HUD, button message and progressive display, resets the free-spin
    /// counters and the gift list, and then leaves the spin-complete handler's current state.
    /// </summary>
    public IEnumerator EndFreeSpins() {

        MetaControllers.GetInstance().ProgressiveController.showProgressiveContainer();

        spinButton.messageName = "SpinButtonPressed";

        SubView.DisableSkip();


        // clear the paylines
        SubView.ClearPayLines();

        EffectsManager.GetInstance<SlotsEffectsManager>().ClearAllEffects();
        
        EffectsManager.GetInstance<SlotsEffectsManager>().TriggerFreeSpinEffects(spinButton.gameObject, SubView.GameName(), false);


        // clear the BG prefab added to background now that we are leaving Free Spins
        SubView.freeSpinBGCreated = false;
        SubView.wasInFreeSpinMode = true;
        SubView.freeSpinsCount = 0;
        GameManager.GetInstance().GetMetaData().GetState("SlotsState");

        yield return new WaitForSeconds(0.2f);

        EffectsManager.GetInstance<SlotsEffectsManager>().ClearAllEffects();

        popsicle.gameObject.SetActive(true);


        SetFreeSpinMode(false);

        EffectsManager.GetInstance<SlotsEffectsManager>().WinCelebrationEffectsCtrller.ClearEffects();

        freeSpinWinTotal = 0;
        SubView.StopLoopingMessages();
        // One frame passes between stopping the looping messages and starting the idle ones.
        yield return null;
        SubView.LoopIdleMessages();
        freeSpinsGiven = new List<int>();

        // Turn on the non-free spin sidebar
        SubView.ToggleBalanceButton(false);
        SubView.ToggleFreeSpins(false);
        SubView.metaSideBarController.ShowSideBar<MetaHUDItem>(true);
        SubView.sidebarController.ShowSideBarItem(true, "LoyaltyAccumulator");

        SubView.SpinCompleteHandler.ExitCurrentState();
    }

    /// <summary>
    /// Uses two layouts. A positive count shows FREE/SPINS with the number; zero or below switches
    /// to LAST FREE/SPIN with the text moved down. Because the count reaches 0 as the last request
    /// is sent, this marks the final spin.
    /// </summary>
    protected void UpdateRemainingFreeSpins(int remaining) {
        spinButton.SetTypeText("FREE");
        spinButton.SetSpinText("SPINS");
        spinButton.SetAmount(remaining);
        spinButton.spinText.transform.localPosition = new Vector3(-8f, 20f, -2f);
        spinButton.typeText.transform.localPosition = new Vector3(-8f, 86f, -2f);
        if (remaining <= 0) {
            spinButton.SetTypeText("LAST\nFREE");
            spinButton.SetSpinText("SPIN");
            spinButton.typeText.transform.localPosition = new Vector3(-8f, 16f, -2f);
            spinButton.spinText.transform.localPosition = new Vector3(-8f, -60f, -2f);
        }
    }

    /// <summary>
    /// Lasts 0.12 s per added spin. With 3 left and 10 added, the count becomes 13 at once, and
    /// over 1.2 s the label climbs from 3 by truncated lerp, clicking on each change; the closing
    /// lines show 13. With 0 added the loop is skipped.
    /// </summary>
    IEnumerator RollUpSpinsRemaining(int freespins) {

        float timeElapsed = 0f;
        float duration = 0.12f * freespins;
        int startingSpins = remainingFreeSpinCount;
        int spins = startingSpins;

        // The count is raised before animating, so a skip or the next request already sees the
        // full total.
        remainingFreeSpinCount += freespins;
        int prevSpins = spins;
        while (timeElapsed < duration) {
            spins = (int)Mathf.Lerp(startingSpins, remainingFreeSpinCount, timeElapsed / duration);
            if (spins != prevSpins) {
                prevSpins = spins;
                SoundManager.GetInstance().PlaySoundEffect("main", SoundList.garvetra_FreeGameCountUp, 0.25f, 0, false, true);
            }
            UpdateRemainingFreeSpins(spins);

            timeElapsed += Time.deltaTime;
            yield return null;
        }

        SoundManager.GetInstance().PlaySoundEffect("main", SoundList.garvetra_FreeGameCountUp, 0.25f, 0, false, true);
        UpdateRemainingFreeSpins(remainingFreeSpinCount);
    }

    public virtual string GetFreeSpinPayoutValue() {
        return string.Empty;
    }

    public virtual string GetFreeSpinMessage() {
        return "FREE SPIN Bonus";
    }

    public IEnumerator HandleSpinResult(ISpinResult spinResult) {

        if (spinResult.TotalPayout > 0) {
            // Wins are logged under the progressive event when the progressive is qualified,
            // otherwise as a reel win tagged Free Spin.
            if (MetaControllers.GetInstance().ProgressiveController.progressiveIsQualified()) {
                UniversalAnalyticsManager.Instance.LogEventWithParameters(
                    ConfigManager.GetAnalytics<SlotsAnalyticsConfig>().GetSlotsTrackingEvent(TrackingSlots.Slots_ReelWinProgressive),
                    new Dictionary<string, string>() { { "st2", SubView.GameID }, { "v", spinResult.TotalPayout.ToString() } },
                    null
                );
            } else {
                UniversalAnalyticsManager.Instance.LogEventWithParameters(
                    ConfigManager.GetAnalytics<SlotsAnalyticsConfig>().GetSlotsTrackingEvent(TrackingSlots.Slots_ReelWin),
                    new Dictionary<string, string>() { { "st2", SubView.GameID }, { "st3", "Free Spin" }, { "v", spinResult.TotalPayout.ToString() } },
                    null
                );
            }
        }

        // if the result has a bonus that will start a bonus once the spin completes, take mark it for later
        SubView.SpinCompleteHandler.blockingBonusInProgress = SubView.CheckBlockingBonusEvents(spinResult.BonusComponents);

        // Holds the reels for at least MIN_SPIN_TIME (1 s) after the spin start, even when the
        // server answered sooner.
        while (Time.time - spinStartTime < MIN_SPIN_TIME) {
            yield return null;
        }

        yield return StartCoroutine(StopSpin(spinResult.ReelsBySymbolIndex, spinResult));

        SubView.OnSpinComplete();

        // Popups suppressed in Spin are released here and must drain before the wins are
        // displayed.
        yield return DrainSuppressionQueue();

		yield return StartCoroutine(DisplaySpinResults(spinResult));
    }

    public virtual IEnumerator HandleFreeSpinResult(ISpinResult spinResult) {
        // Handle the spin result from the free spin results
        yield return StartCoroutine(HandleSpinResult(spinResult));

        // A positive count chains straight into the next request. At zero, EndFreeSpins runs
        // alongside this coroutine, and after 4 seconds the payline cycle for the last result
        // starts again.
        if (remainingFreeSpinCount > 0) {
            SendFreeSpinRequest();
        } else {
            // kick off free spin cleanup stuff, then allow the current spin to proceed
            StartCoroutine(EndFreeSpins());
            yield return new WaitForSeconds(4.0f);
            StartCoroutine(SpinResultHelper(spinResult));
            
        }
        
    }

	protected virtual IEnumerator DisplaySpinResults(ISpinResult spinResult) {
        if (!SubView.SpinCompleteHandler.blockingBonusInProgress) {
            if (spinResult.TotalPayout == 0) {
                // If not in Auto-Spin or Free-Spin mode, loop the idle messages.
                if (!IsAutoSpinMode() && !IsFreeSpinMode()) {
                    SubView.LoopIdleMessages();
                }
            } else {
                // shows win instead of spin stuff
                popsicle.SetMessage("Win: " + Util.formatNumber(spinResult.TotalPayout));
            }
        }

        // Spinning is cleared before bonus events are queued, so the spin counts as finished even
        // while bonus handling is still waiting.
        SetSpinning(false);

        // In the case of bonus games (such as FreeSpins) kicking off on spin completion:
        // wait for the slotspincomplohandler to queue all the events it is going to handle
        // BUT DONT HANDLE THEM YET
        yield return StartCoroutine(SubView.SpinCompleteHandler.HandleBonusEvents(spinResult));

        if (spinResult.TotalPayout > 0) {
            SubView.EnableSkip();
            if (IsFreeSpinMode()) {
                // Only wins inside free-spin mode add to the round total.
                freeSpinWinTotal += spinResult.TotalPayout;
            }
            SubView.CalculateOffset(spinResult);

            // The as-cast returns the same object as SubView; the win display runs on the
            // subview's coroutainer, not on this component.
            AdornedPeacockSlotSubView subView = SubView as AdornedPeacockSlotSubView;
            // Show all winning spins before allowing the game to proceed
            yield return subView.coroutainer.StartCoroutine(subView.ShowAllPaylineWin(spinResult));
        }

        yield return StartCoroutine(SpinResultHelper(spinResult));

        SlotsEventManager.OnSpinComplete(true);
    }

    /// <summary>
    /// Waits a frame, then handles each triggered instant free-spin component in turn. For each one
    /// it records the count and wager, sets the retrigger target, shows the symbols and plaque, and
    /// passes the count to BeginFreeSpins.
    /// </summary>
    public virtual IEnumerator HandleBonusResult(ISpinResult spinResult) {
        yield return null;

        foreach (ISlotsModelComponent component in spinResult.BonusComponents) {
            if (component is InstantFreeSpinsModel.InstantFreeSpinsSpinResult && ((SlotsBonusComponent)component).HasTriggered()) {
                InstantFreeSpinsModel.InstantFreeSpinsSpinResult fsComponent = (InstantFreeSpinsModel.InstantFreeSpinsSpinResult)component;
                yield return new WaitForSeconds(0.6f);
                freeSpinsGiven.Add(fsComponent.FreeSpinsTriggerInstant.NumFreeSpins);
                requiredFreeSpinWager = fsComponent.FreeSpinsTriggerInstant.RequiredWager;
                // The target is computed before BeginFreeSpins adds the spins, so it equals the
                // value the roll-up ends on; for example, 4 left plus 10 gives 14.
                updatedRemainingFreeSpins = remainingFreeSpinCount + fsComponent.FreeSpinsTriggerInstant.NumFreeSpins;
                SubView.EnableSkip();
                yield return StartCoroutine(SubView.CycleBonusSymbols(spinResult));
                yield return SubView.coroutainer.StartCoroutine(SubView.ShowFSPlaque(fsComponent.FreeSpinsTriggerInstant.NumFreeSpins));

                yield return StartCoroutine(BeginFreeSpins(fsComponent.FreeSpinsTriggerInstant.NumFreeSpins));
            }
        }
    }

    public void Enter () {}
    /// <summary>
    /// Resets the button text to the normal layout and assigns the MPF reel strips when leaving
    /// this controller.
    /// </summary>
    public void Exit () {
        spinButton.spinText.transform.localPosition = new Vector3(-8f, 20f, -2f);
        spinButton.typeText.transform.localPosition = new Vector3(-8f, 86f, -2f);

        SubView.AssignReelStrips(ReelStripType.MPF_REELS);
    }
    /// <summary>
    /// Auto-spin is not supported here: these members return false or do nothing.
    /// </summary>
    public bool TryStartAutoSpin(int autospins) { return false; }
    public bool IsAutoSpinMode() { return false; }
    public void StopAutoSpin(bool preserve = false) { }
    /// <summary>
    /// Only reports that the spin is complete; no auto-spins are restarted.
    /// </summary>
    public void RestartAutoSpins() {
        SlotsEventManager.OnSpinComplete(true);
    }
    public void EndAutoSpins() { }
    public bool WillExitAutoSpinMode() { return false; }
    public void OnViewWillDisappear() { }
}
