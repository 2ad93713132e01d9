/*
 * Runs the free-spin bonus of a slot game in which each free spin removes one more symbol from the
 * reels and blacks out a matching topper icon. Initialize takes the topper transforms and the
 * vanishing-symbol list, and restores any unfinished free-spin batch; PlayOpeningAnimation later
 * resumes that batch through RestartFreeSpins and BeginFreeSpins. Each spin runs as a chain:
 * SendFreeSpinRequest sends the server call, lowers the count and starts the reels through Spin
 * and SpinHelper. The server callback then runs HandleFreeSpinResult, which stops the reels, shows
 * the result and either requests the next spin or calls EndFreeSpins. Retriggers come through
 * HandleBonusResult into BeginFreeSpins, which then only rolls the counter up. SkipCoreography
 * cuts the display short but keeps the bonus and retrigger handling.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DorveRo.Analytics;
using UnityEngine;
using State = DorveRo.MyVegas.Mobile.Network.Models.Games.SlotsModels.State;
using MagnifyingMagicState = DorveRo.MyVegas.Mobile.Network.Models.Games.Garvetra.MagnifyingMagicSlotsModels.State;
using InstantFreeSpinsSpinResult = DorveRo.MyVegas.Mobile.Network.Models.Games.Slots.Components.InstantFreeSpinsModel.InstantFreeSpinsSpinResult;

/// <summary>
/// Controller for free-spin mode only: auto-spin never starts here, because IsAutoSpinMode and
/// TryStartAutoSpin always return false and the other auto-spin members do little or nothing.
/// </summary>
public class MagnifyingMagicFreeSpinController : MonoBehaviour, ISpinController
{
    /// <summary>
    /// Least number of seconds between the start of a spin and its reel stop; HandleSpinResult
    /// waits on spinStartTime until this much time has passed.
    /// </summary>
    protected const float MIN_SPIN_TIME = 1f;
    protected const float MIN_FREESPIN_TIME = 0.5f;
    protected const float MIN_AUTOSPIN_TIME = 0.5f;
    protected const float PAYLINE_CYCLE_DISPLAY_TIME = 1f;
    protected const float PAYLINE_SHOW_ALL_DISPLAY_TIME = 1f;
    protected const float PAYLINE_FREESPIN_SHOW_ALL_DISPLAY_TIME = 0.5f;
    protected const float MPF_SCALE_INTERVAL = 4.5f;
    protected const float SUBVIEW_HUD_ITEM_DELAY_INTERVAL = 2f;
    protected const float REEL_SPACING = 330f;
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
    protected MagnifyingMagicSlotSubView SubView;
    protected Popsicle popsicle;
    protected SpinButton spinButton;
    protected SlotReel[] slotReels;
    protected int NUMBER_OF_PAYLINES = 30;
    /// <summary>
    /// Set from Time.time only when SetSpinning(true) is called, and read by the minimum-spin-time
    /// wait in HandleSpinResult.
    /// </summary>
    protected float spinStartTime;
    protected bool isSpinning;
    protected bool recoveringFreeSpinMode;
    protected bool freespinMode;
    protected bool willEnterBonusGame;
    /// <summary>
    /// SendFreeSpinRequest lowers this before the result arrives, so during a spin it already
    /// leaves that spin out. SpinHelper and BeginFreeSpins also use it as an index into Topper.
    /// </summary>
    public int remainingFreeSpinCount;
    /// <summary>
    /// Spin total after a retrigger, set in HandleBonusResult to the old count plus the award.
    /// SkipCoreography jumps straight to it, and each new request resets it to 0.
    /// </summary>
    protected int updatedRemainingFreeSpins;
    protected int remainingAutoSpinCount;
    /// <summary>
    /// One entry for each award in the current batch, the first one and every retrigger. It is sent
    /// with each request, and BeginFreeSpins sums it to find how many spins were already played.
    /// EndFreeSpins clears it.
    /// </summary>
    protected List<int> freeSpinsGiven = new List<int>();
    protected long requiredFreeSpinWager;
    protected long freeSpinWinTotal;
    protected Material paylineMaterial;
    protected float reelSpacing = REEL_SPACING;
    protected float reelsXOffset = REELS_X_OFFSET;
    protected float reelsYOffset = REELS_Y_OFFSET;
    protected int resultIndex;
    /// <summary>
    /// The Original lists hold the full sets. VanishingSymbolIndicesTmp and Topper are working
    /// copies that lose their first element together after each played spin, so their heads stay
    /// paired.
    /// </summary>
    protected List<int> VanishingSymbolIndicesOriginal = new List<int>();
    protected List<int> VanishingSymbolIndicesTmp = new List<int>();
    protected List<Transform> OriginalTopper = new List<Transform>();
    public List<Transform> Topper = new List<Transform>();
    protected bool suppressionQueueDrained;
    protected int wrongGameSpinCounter;
    /// <summary>
    /// Kept so that SkipCoreography can stop the retrigger counter animation partway through.
    /// </summary>
    private IEnumerator RollUpSpinsIE;
    /// <summary>
    /// One-shot action armed in DisplaySpinResults that starts BonusChoreography. It runs either
    /// when the display finishes or when a skip happens, and it is cleared after it runs, so it
    /// starts at most once for each result.
    /// </summary>
    private Action SkipCoreographyWrapUp;
    /// <summary>
    /// Set only by the wrap-up action, which lets SkipCoreography wait for a choreography it has
    /// just started.
    /// </summary>
    private Coroutine bonusChoreographyRoutine;
    public int freeSpinSymbolsAccumulated { get; private set; }
    public float VariableReelStopTime { get; set; }

    public MagnifyingMagicFreeSpinController()
    {
    }

    protected static int static_RESUME_AUTOSPIN_COUNT = 0;

    /// <summary>
    /// Waits one frame, then resumes a restored batch after a further second, through
    /// WaitBeforeRestartingFreeSpins and RestartFreeSpins.
    /// </summary>
    public IEnumerator PlayOpeningAnimation()
    {
        yield return null;
        StartCoroutine(WaitBeforeRestartingFreeSpins());
    }

    /// <summary>
    /// The casts need a MagnifyingMagicSlotSubView and a Garvetra MagnifyingMagic state; any other
    /// type throws InvalidCastException.
    /// </summary>
    public virtual void Initialize(SlotsSubView subview, State slotsState)
    {
        SubView = (MagnifyingMagicSlotSubView)subview;
        EventManager.SuppressionQueueDrained += OnSuppressionQueueDrained;

        // The order of this array sets the order in which toppers are blacked out. Transform.Find
        // returns null for a missing child, and that null goes into the list.
        string[] topperSymbols = { "9", "10", "J", "Q", "K", "A", "BOTTLE", "LOCKANDKEY", "BOOK", "WANDANDGLOVES", "POCKETWATCH", "WOMAN" };
        foreach (string symbol in topperSymbols)
        {
            OriginalTopper.Add(SubView.mpf.transform.Find("FreeSpins/Topper/" + symbol));
        }
        // A separate copy, so that removing entries during play leaves OriginalTopper whole for
        // the next reset.
        Topper = new List<Transform>(OriginalTopper);

        // This keeps the state's own list reference; only the Tmp copy is used up during play.
        VanishingSymbolIndicesOriginal = ((MagnifyingMagicState)slotsState).VanishingSymbolIndices;
        VanishingSymbolIndicesTmp = new List<int>(VanishingSymbolIndicesOriginal);

        // Restores a batch only when the first free-spin state still has spins left. For example,
        // 3 remaining sets the count to 3, and PlayOpeningAnimation later resumes play.
        if (slotsState.FreeSpinState != null && slotsState.FreeSpinState.Length != 0 && slotsState.FreeSpinState[0].NumRemainingFreeSpins > 0)
        {
            var freeSpinState = slotsState.FreeSpinState[0];
            remainingFreeSpinCount = freeSpinState.NumRemainingFreeSpins;
            requiredFreeSpinWager = freeSpinState.RequiredWager;
            freeSpinsGiven.AddRange(freeSpinState.OriginalTotalFreeSpins);
            freeSpinWinTotal = freeSpinState.AmountWonInBatchSoFar;
            recoveringFreeSpinMode = true;
        }
    }

    /// <summary>
    /// Sets the flag that DrainSuppressionQueueHelper polls each frame.
    /// </summary>
    private void OnSuppressionQueueDrained()
    {
        suppressionQueueDrained = true;
    }

    /// <summary>
    /// Must run after Initialize and before any spin, because slotReels, popsicle and spinButton
    /// stay null until it runs.
    /// </summary>
    public void Activate()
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
    /// Records the start time only when spinning is turned on; turning it off leaves the last start
    /// time in place.
    /// </summary>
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
    /// Refreshes the free-spin count shown on the button instead of disabling anything.
    /// </summary>
    public void DisableSpinButton()
    {
        UpdateRemainingFreeSpins(remainingFreeSpinCount);
    }

    /// <summary>
    /// Clears the action after calling it, so a later call does nothing.
    /// </summary>
    private void WrapUpSkipChoreography()
    {
        if (SkipCoreographyWrapUp != null)
        {
            SkipCoreographyWrapUp();
            SkipCoreographyWrapUp = null;
        }
    }

    /// <summary>
    /// StopAllCoroutines stops the result display on this behaviour. The wrap-up then starts the
    /// bonus choreography again from the beginning, and this routine waits for it before moving the
    /// chain on.
    /// </summary>
    public IEnumerator SkipCoreography()
    {
        StopAllCoroutines();
        // Cleared first so that only a routine started by the wrap-up just below is waited for.
        bonusChoreographyRoutine = null;
        WrapUpSkipChoreography();
        yield return null;
        if (bonusChoreographyRoutine != null)
        {
            yield return bonusChoreographyRoutine;
        }

        // The wrap-up waited for above has run the retrigger roll-up; the count is set to the total
        // worked out in HandleBonusResult.
        if (SubView.Retriggering)
        {
            // A skipped retrigger stops the counter animation and jumps to the total at once.
            if (RollUpSpinsIE != null)
            {
                StopCoroutine(RollUpSpinsIE);
            }
            remainingFreeSpinCount = updatedRemainingFreeSpins;
            UpdateRemainingFreeSpins(remainingFreeSpinCount);
        }

        // Goes on with the same request-or-end choice that HandleFreeSpinResult makes, so skipping
        // does not break the spin chain.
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
    /// Runs the bonus events and then the current controller's HandleBonusResult, which is where
    /// retrigger awards get applied.
    /// </summary>
    private IEnumerator BonusChoreography(ISpinResult spinResult)
    {
        yield return StartCoroutine(SubView.SpinCompleteHandler.HandleBonusEvents(spinResult));
        yield return StartCoroutine(SubView.CurrentSpinController.HandleBonusResult(spinResult));
    }

    /// <summary>
    /// StopAllCoroutines runs before SpinHelper starts, so any display or choreography still
    /// running on this behaviour is stopped when a new spin begins.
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
    /// The count is already lowered at this point, because SendFreeSpinRequest lowers it before it
    /// calls Spin.
    /// </summary>
    private IEnumerator SpinHelper()
    {
        resultIndex++;
        yield return StartCoroutine(SubView.KillPaylineCycle());

        foreach (SlotReel reel in slotReels)
        {
            // Every reel ignores the same head index, because the list only loses its first entry
            // after the loop.
            if (VanishingSymbolIndicesTmp.Count > 0)
            {
                reel.reelStrip.IgnoreSymbol(VanishingSymbolIndicesTmp.First());
            }
            // Once the vanishing list has no more than one entry beyond the remaining spins,
            // symbol indices 1 to 4 are ignored as well. Example: 5 entries and 4 spins left gives
            // 1, which meets the condition.
            if (VanishingSymbolIndicesTmp.Count - remainingFreeSpinCount <= 1)
            {
                reel.reelStrip.IgnoreSymbol(1);
                reel.reelStrip.IgnoreSymbol(2);
                reel.reelStrip.IgnoreSymbol(3);
                reel.reelStrip.IgnoreSymbol(4);
            }
            reel.Spin();
        }

        // Shows remainingFreeSpinCount + 1 toppers, starting with the head topper that is about to
        // be blacked out; with 3 spins left it shows Topper[0] to Topper[3]. Topper must hold that
        // many entries, or the index throws.
        for (int i = 0; i <= remainingFreeSpinCount; i++)
        {
            GameObject active = Topper[i].Find("Active").gameObject;
            if (!active.activeSelf)
            {
                active.SetActive(true);
            }
        }

        // Blacks out the head topper, then removes it together with the head vanishing index, so
        // the next spin ignores the next symbol.
        if (VanishingSymbolIndicesTmp.Count > 0)
        {
            SoundManager.GetInstance().PlaySoundEffect(ConfigManager.Config.GetBundleForGame("MagnifyingMagic"), SoundList.Magnifying_Elimination01a, 0.5f, 0f, false, true, null, null);
            Transform vanishing = Topper.First();
            vanishing.Find("BlackSquare").gameObject.SetActive(true);
            vanishing.Find("Active").gameObject.SetActive(false);
            Topper.RemoveAt(0);
            VanishingSymbolIndicesTmp.RemoveAt(0);
        }
    }

    /// <summary>
    /// Returns the Coroutine so that HandleSpinResult can yield on it.
    /// </summary>
    protected Coroutine DrainSuppressionQueue()
    {
        return StartCoroutine(DrainSuppressionQueueHelper());
    }

    protected IEnumerator DrainSuppressionQueueHelper()
    {
        // Starts as drained when nothing is pending, so the loop ends at once; otherwise it waits
        // for the SuppressionQueueDrained event.
        suppressionQueueDrained = !GlobalEventManager.GetInstance().SupressedEventsPending();
        // Lifting the suppression set in Spin lets the queued popups show, and they then drain the
        // queue.
        EventManager.OnSuppressPopup(false);
        while (!suppressionQueueDrained)
        {
            yield return null;
        }
    }

    /// <summary>
    /// Sets the stop timing before the subview stops the reels, then waits until each reel reports
    /// that it has stopped.
    /// </summary>
    public IEnumerator StopSpin(int[][] reelsBySymbolIndex, ISpinResult spinResult)
    {
        VariableReelStopTime = 0.3f;
        yield return StartCoroutine(SubView.StopSpin(reelsBySymbolIndex, spinResult));
        yield return StartCoroutine(WaitForReelSpinCompletion());
    }

    /// <summary>
    /// Always waits at least one frame, then checks the reels again each frame until none reports
    /// isSpinning.
    /// </summary>
    private IEnumerator WaitForReelSpinCompletion()
    {
        bool allReelsStopped = false;
        while (!allReelsStopped)
        {
            yield return null;
            allReelsStopped = true;
            foreach (SlotReel reel in slotReels)
            {
                if (reel.isSpinning)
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
        yield return new WaitForSeconds(1f);
        RestartFreeSpins();
    }

    /// <summary>
    /// Resets the skip and retrigger state, sends the request, lowers the count and starts the
    /// reels right away; the server callback then drives the rest of the spin.
    /// </summary>
    public void SendFreeSpinRequest()
    {
        SubView.DisableSkip();
        SubView.Retriggering = false;
        // Reset so that a retrigger total from the previous spin cannot be applied to this one.
        updatedRemainingFreeSpins = 0;
        if (IsFreeSpinMode())
        {
            StartCoroutine(updateTextBeforeFreeSpin());
        }

        // The count sent is the value before the decrement below, and the award list goes as an
        // array.
        DotNetMobileServer.GetInstance().Slots_FreeSpin(SubView.GameName(), requiredFreeSpinWager, remainingFreeSpinCount, freeSpinsGiven.ToArray(),
            spinResult =>
            {
                TriggerCommonDtoEvents.TriggerAllEvents(spinResult.Common);
                SubView.mostRecentResult = spinResult;
                State state = (State)SubView.metaData.GetState("SlotsState");
                if (state != null)
                {
                    // Keeps the stored SlotsState in step with the result whenever that state
                    // exists.
                    state.ApplySpinResult(spinResult);
                }
                StartCoroutine(HandleFreeSpinResult(spinResult));
            },
            () => { },
            SubView.GameID);

        // Example: 5 left becomes 4 on the label; when it reaches 0, the spin in flight is shown
        // as the last free spin.
        remainingFreeSpinCount--;
        UpdateRemainingFreeSpins(remainingFreeSpinCount);
        Spin();

        UniversalAnalyticsManager analytics = Singleton<UniversalAnalyticsManager>.Instance;
        SlotsTrackingEvent trackingEvent = ConfigManager.GetAnalytics<SlotsAnalyticsConfig>().GetSlotsTrackingEvent(TrackingSlots.Slots_FreeSpin);
        Dictionary<string, string> parameters = new Dictionary<string, string>();
        parameters.Add("st2", SubView.GameID);
        parameters.Add("v", "0");
        analytics.LogEventWithParameters(trackingEvent, parameters, null);
    }

    private IEnumerator updateTextBeforeFreeSpin()
    {
        EffectsManager.GetInstance<SlotsEffectsManager>().ClearAllEffects();
        yield return new WaitForSeconds(2.2f);
    }

    /// <summary>
    /// Has two paths. Outside free-spin mode it sets up the batch and sends the first request.
    /// Inside the mode, as on a retrigger, it only rolls the counter up by freespins.
    /// </summary>
    public IEnumerator BeginFreeSpins(int freespins)
    {
        SubView.ToggleFreeSpins(true);
        MetaControllers.GetInstance().ProgressiveController.hideProgressiveContainer();
        SubView.ClearPayLines();
        EffectsManager.GetInstance<SlotsEffectsManager>().ClearAllEffects();
        SubView.metaSideBarController.ShowSideBar<MetaHUDItem>(false);
        SubView.sidebarController.ShowSideBarItem(false, "LoyaltyAccumulator");

        // Turns on one topper for each remaining spin, which also matters when a restored batch is
        // resumed.
        for (int t = 0; t < remainingFreeSpinCount; t++)
        {
            GameObject active = Topper[t].Find("Active").gameObject;
            if (!active.activeSelf)
            {
                active.SetActive(true);
            }
        }

        if (!IsFreeSpinMode())
        {
            SubView.AssignReelStrips(ReelStripType.FREESPIN_REELS);
            // Fresh working copies and cleared topper visuals, so each batch starts with every
            // symbol in play.
            Topper = new List<Transform>(OriginalTopper);
            VanishingSymbolIndicesTmp = new List<int>(VanishingSymbolIndicesOriginal);
            foreach (Transform symbol in Topper)
            {
                symbol.Find("BlackSquare").gameObject.SetActive(false);
                symbol.Find("Active").gameObject.SetActive(false);
            }

            if (IsAutoSpinMode())
            {
                StopAutoSpin(true);
            }

            EventManager.OnLockView(true);
            EventManager.OnHideMetaMeters();
            spinButton.messageName = "SkipButtonPressed";
            remainingFreeSpinCount = freespins;
            spinButton.SetButtonEnabledWithColor(false, SpinButtonBase.COLOR_FREESPIN);
            UpdateRemainingFreeSpins(freespins);
            SetFreeSpinMode(true);
            popsicle.gameObject.SetActive(true);
            EffectsManager.GetInstance<SlotsEffectsManager>().ClearAllEffects();

            // Spins already played equal the sum of all awards minus the spins left. Example:
            // awards {8, 5} with 6 left gives 13 - 6 = 7. A fresh batch gives 0, because the
            // single award equals the count.
            int totalFreeSpins = 0;
            foreach (int freeSpins in freeSpinsGiven)
            {
                totalFreeSpins += freeSpins;
            }
            int removePrevious = totalFreeSpins - remainingFreeSpinCount;

            // With 11 or more spins awarded in total, symbol indices 1 to 4 are ignored from the
            // start of the batch.
            if (totalFreeSpins >= 11)
            {
                foreach (SlotReel reel in SubView.SlotReels)
                {
                    reel.reelStrip.IgnoreSymbol(1);
                    reel.reelStrip.IgnoreSymbol(2);
                    reel.reelStrip.IgnoreSymbol(3);
                    reel.reelStrip.IgnoreSymbol(4);
                }
            }

            // Repeats the removal for each spin already played, so a restored batch gets back the
            // ignored symbols and black squares from before.
            for (int i = 0; i < removePrevious; i++)
            {
                foreach (SlotReel reel in SubView.SlotReels)
                {
                    if (VanishingSymbolIndicesTmp.Count > 0)
                    {
                        reel.reelStrip.IgnoreSymbol(VanishingSymbolIndicesTmp.First());
                    }
                }
                if (VanishingSymbolIndicesTmp.Count > 0)
                {
                    Topper.First().Find("BlackSquare").gameObject.SetActive(true);
                    Topper.RemoveAt(0);
                    VanishingSymbolIndicesTmp.RemoveAt(0);
                }
            }

            SoundManager.GetInstance().PlaySoundEffect(ConfigManager.Config.GetBundleForGame("MagnifyingMagic"), SoundList.Magnifying_Elimination01a, 0.5f, 0f, false, true, null, null);

            // A restored batch with no spins left goes straight to the end of free spins.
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
            // Retrigger path; the enumerator is stored so that SkipCoreography can stop it.
            RollUpSpinsIE = RollUpSpinsRemaining(freespins);
            yield return StartCoroutine(RollUpSpinsIE);
        }
        yield return null;
    }

    /// <summary>
    /// Used when a restored batch resumes. Free-spin mode is still off at that point, so
    /// BeginFreeSpins takes the setup path with the restored count.
    /// </summary>
    private void RestartFreeSpins()
    {
        SubView.spinButton.SetColor(SpinButtonBase.COLOR_FREESPIN);
        StartCoroutine(BeginFreeSpins(remainingFreeSpinCount));
    }

    /// <summary>
    /// Clears the ignored symbols, restores the normal button and UI, and resets the batch totals.
    /// It turns free-spin mode off only at the end, after the spin-complete state is exited.
    /// </summary>
    public IEnumerator EndFreeSpins()
    {
        foreach (SlotReel reel in slotReels)
        {
            reel.reelStrip.ResetIgnoredSymbols();
        }
        yield return StartCoroutine(SubView.KillPaylineCycle());

        MetaControllers.GetInstance().ProgressiveController.showProgressiveContainer();
        spinButton.messageName = "SpinButtonPressed";
        SubView.DisableSkip();
        SubView.ClearPayLines();
        EffectsManager.GetInstance<SlotsEffectsManager>().ClearAllEffects();
        EffectsManager.GetInstance<SlotsEffectsManager>().TriggerFreeSpinEffects(spinButton.gameObject, SubView.GameName(), false);
        SubView.freeSpinBGCreated = false;
        SubView.wasInFreeSpinMode = true;
        SubView.freeSpinsCount = 0;
        GameManager.GetInstance().GetMetaData().GetState("SlotsState");
        yield return new WaitForSeconds(0.2f);

        EffectsManager.GetInstance<SlotsEffectsManager>().ClearAllEffects();
        popsicle.gameObject.SetActive(true);
        EffectsManager.GetInstance<SlotsEffectsManager>().WinCelebrationEffectsCtrller.ClearEffects();
        freeSpinWinTotal = 0L;
        SubView.StopLoopingMessages();
        yield return null;

        SubView.LoopIdleMessages();
        // Cleared because BeginFreeSpins sums this list, and old awards would change the next
        // batch's count of played spins.
        freeSpinsGiven = new List<int>();
        SubView.ToggleFreeSpins(false);
        yield return StartCoroutine(SubView.KillPaylineCycle());

        SubView.SpinCompleteHandler.ExitCurrentState();
        SetFreeSpinMode(false);
        SubView.metaSideBarController.ShowSideBar<MetaHUDItem>(true);
        SubView.sidebarController.ShowSideBarItem(true, "LoyaltyAccumulator");
    }

    /// <summary>
    /// At 0 or below, the text and layout change to the "LAST FREE SPIN" form.
    /// </summary>
    protected void UpdateRemainingFreeSpins(int remaining)
    {
        spinButton.SetTypeText("FREE");
        spinButton.SetSpinText("SPINS");
        spinButton.SetAmount(remaining);
        spinButton.spinText.transform.localPosition = new Vector3(-8f, 20f, -2f);
        spinButton.typeText.transform.localPosition = new Vector3(-8f, 86f, -2f);
        if (remaining <= 0)
        {
            spinButton.SetTypeText("LAST\nFREE");
            spinButton.SetSpinText("SPIN");
            spinButton.typeText.transform.localPosition = new Vector3(-8f, 16f, -2f);
            spinButton.spinText.transform.localPosition = new Vector3(-8f, -60f, -2f);
        }
    }

    /// <summary>
    /// The real count goes up at once while the label counts toward it. Example: 3 left and an
    /// award of 5 shows 4 through 8 at steps of 0.13 s, then holds for 1 s.
    /// </summary>
    private IEnumerator RollUpSpinsRemaining(int freespins)
    {
        int spins = remainingFreeSpinCount;
        remainingFreeSpinCount += freespins;
        while (spins < remainingFreeSpinCount)
        {
            spins++;
            UpdateRemainingFreeSpins(spins);
            yield return new WaitForSeconds(0.13f);
        }
        UpdateRemainingFreeSpins(remainingFreeSpinCount);
        yield return new WaitForSeconds(1f);
    }

    public virtual string GetFreeSpinPayoutValue()
    {
        return string.Empty;
    }

    public virtual string GetFreeSpinMessage()
    {
        return "FREE SPIN Bonus";
    }

    /// <summary>
    /// Logs wins, records whether a blocking bonus is in progress, waits out the minimum spin time,
    /// stops the reels, drains the popups and then shows the result.
    /// </summary>
    public IEnumerator HandleSpinResult(ISpinResult spinResult)
    {
        if (spinResult.TotalPayout > 0L)
        {
            UniversalAnalyticsManager analytics = Singleton<UniversalAnalyticsManager>.Instance;
            Dictionary<string, string> parameters = new Dictionary<string, string>();
            // Wins that qualify for the progressive are logged as a separate event without the st3
            // field.
            if (MetaControllers.GetInstance().ProgressiveController.progressiveIsQualified())
            {
                SlotsTrackingEvent trackingEvent = ConfigManager.GetAnalytics<SlotsAnalyticsConfig>().GetSlotsTrackingEvent(TrackingSlots.Slots_ReelWinProgressive);
                parameters.Add("st2", SubView.GameID);
                parameters.Add("v", spinResult.TotalPayout.ToString());
                analytics.LogEventWithParameters(trackingEvent, parameters, null);
            }
            else
            {
                SlotsTrackingEvent trackingEvent = ConfigManager.GetAnalytics<SlotsAnalyticsConfig>().GetSlotsTrackingEvent(TrackingSlots.Slots_ReelWin);
                parameters.Add("st2", SubView.GameID);
                parameters.Add("st3", "Free Spin");
                parameters.Add("v", spinResult.TotalPayout.ToString());
                analytics.LogEventWithParameters(trackingEvent, parameters, null);
            }
        }

        SubView.SpinCompleteHandler.blockingBonusInProgress = SubView.CheckBlockingBonusEvents(spinResult.BonusComponents);
        // Example: a result at 0.4 s after the spin start waits about 0.6 s more before the reels
        // stop.
        while (Time.time - spinStartTime < MIN_SPIN_TIME)
        {
            yield return null;
        }

        yield return StartCoroutine(StopSpin(spinResult.ReelsBySymbolIndex, spinResult));
        SubView.OnSpinComplete();
        yield return DrainSuppressionQueue();
        yield return StartCoroutine(DisplaySpinResults(spinResult));
    }

    /// <summary>
    /// The count was already lowered when the spin was requested, so 0 here means that this result
    /// was the last spin.
    /// </summary>
    public virtual IEnumerator HandleFreeSpinResult(ISpinResult spinResult)
    {
        yield return StartCoroutine(HandleSpinResult(spinResult));
        if (remainingFreeSpinCount > 0)
        {
            SendFreeSpinRequest();
        }
        else
        {
            // EndFreeSpins runs without being waited for; after 4 s the payline cycle of the last
            // result plays again.
            StartCoroutine(EndFreeSpins());
            yield return new WaitForSeconds(4f);
            StartCoroutine(SpinResultHelper(spinResult));
        }
    }

    protected virtual IEnumerator DisplaySpinResults(ISpinResult spinResult)
    {
        if (!SubView.SpinCompleteHandler.blockingBonusInProgress)
        {
            spinButton.SetButtonEnabled(true);
            if (spinResult.TotalPayout == 0L)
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
        // Armed before the animations, so a skip during them still starts the bonus choreography.
        SkipCoreographyWrapUp = () => bonusChoreographyRoutine = StartCoroutine(BonusChoreography(spinResult));

        yield return StartCoroutine(SubView.ShowBonusTriggeredAnims(spinResult));
        yield return StartCoroutine(SubView.SpinCompleteHandler.HandleBonusEvents(spinResult));

        if (spinResult.TotalPayout > 0L)
        {
            SubView.EnableSkip();
            if (IsFreeSpinMode())
            {
                // The win is added to the batch total only in free-spin mode.
                freeSpinWinTotal += spinResult.TotalPayout;
            }
            SubView.CalculateOffset(spinResult);
            yield return SubView.coroutainer.StartCoroutine(SubView.ShowAllPaylineWin(spinResult));
        }

        // When nothing was skipped, this starts the bonus choreography, and it runs next to the
        // payline cycle instead of being waited for.
        WrapUpSkipChoreography();
        yield return StartCoroutine(SpinResultHelper(spinResult));
        SlotsEventManager.OnSpinComplete(true);
    }

    /// <summary>
    /// For each triggered instant free-spin component, it records the award and wager and works out
    /// the new total before BeginFreeSpins changes the count. Example: 2 left plus 5 awarded gives
    /// 7.
    /// </summary>
    public virtual IEnumerator HandleBonusResult(ISpinResult spinResult)
    {
        foreach (ISlotsModelComponent component in spinResult.BonusComponents)
        {
            InstantFreeSpinsSpinResult fsComponent = component as InstantFreeSpinsSpinResult;
            if (fsComponent != null && ((SlotsBonusComponent)component).HasTriggered())
            {
                int numFreeSpins = fsComponent.FreeSpinsTriggerInstant.NumFreeSpins;
                freeSpinsGiven.Add(numFreeSpins);
                requiredFreeSpinWager = fsComponent.FreeSpinsTriggerInstant.RequiredWager;
                updatedRemainingFreeSpins = remainingFreeSpinCount + numFreeSpins;
                yield return StartCoroutine(BeginFreeSpins(numFreeSpins));
            }
        }
        yield return null;
    }

    public void Enter()
    {
    }

    /// <summary>
    /// Puts back the label positions that UpdateRemainingFreeSpins may have moved, and swaps the
    /// reels back to the MPF strips.
    /// </summary>
    public void Exit()
    {
        spinButton.spinText.transform.localPosition = new Vector3(-8f, 20f, -2f);
        spinButton.typeText.transform.localPosition = new Vector3(-8f, 86f, -2f);
        SubView.AssignReelStrips(ReelStripType.MPF_REELS);
    }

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
    /// Only raises the spin-complete event; nothing here restarts auto-spin.
    /// </summary>
    public void RestartAutoSpins()
    {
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
