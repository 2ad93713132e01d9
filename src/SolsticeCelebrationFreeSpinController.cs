/*
 * Runs the free-spin round of this slot game as a Unity component. Initialize copies any
 * in-progress round from the server state, and Activate caches the reels, message display and spin
 * button. Each spin goes through SendFreeSpinRequest, which asks the server for a result, lowers
 * the remaining count and starts the reels; its callback runs HandleFreeSpinResult, which stops
 * the reels, shows normal and sparkle wins, runs bonus events, then sends the next request or
 * calls EndFreeSpins. A triggered instant free-spins component found in HandleBonusResult calls
 * BeginFreeSpins again, which counts the extra spins up on the button instead of starting a new
 * round. IsAutoSpinMode always returns false, so auto-spin branches here never run.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DorveRo.MyVegas.Mobile.Network.Models.Games.Garvetra;
using UnityEngine;
using SolsticeCelebrationSlotsModels = DorveRo.MyVegas.Mobile.Network.Models.Games.Garvetra.SolsticeCelebrationSlotsModels;

public class SolsticeCelebrationFreeSpinController : MonoBehaviour, ISpinController
{
    /// <summary>
    /// Minimum time the reels spin: HandleSpinResult waits until this much time has passed since
    /// spinStartTime before it stops them.
    /// </summary>
    protected const float MIN_SPIN_TIME = 1.0f;
    protected const float MIN_FREESPIN_TIME = 0.5f;
    protected const float MIN_AUTOSPIN_TIME = 0.5f;
    protected const float PAYLINE_CYCLE_DISPLAY_TIME = 1.0f;
    protected const float PAYLINE_SHOW_ALL_DISPLAY_TIME = 1.0f;
    protected const float PAYLINE_FREESPIN_SHOW_ALL_DISPLAY_TIME = 0.5f;
    protected const float MPF_SCALE_INTERVAL = 4.5f;
    protected const float SUBVIEW_HUD_ITEM_DELAY_INTERVAL = 2.0f;
    protected const float REEL_SPACING = 330.0f;
    protected const float REELS_X_OFFSET = -657.0f;
    protected const float REELS_Y_OFFSET = 626.0f;
    protected const string PAYLINE_KEY = "payline";
    protected const string REEL_INDICIES_KEY = "reelIndicies";
    protected const string WIN_AMOUNT_KEY = "winAmount";

    protected const float SPIN_BUTTON_HIDING_X = 160;
    protected const float SPIN_BUTTON_HIDING_Y = -150;
    protected const float SPIN_BUTTON_HIDING_Z = -150;
    protected const float SPIN_BUTTON_VISIBLE_X = -138;
    protected const float SPIN_BUTTON_VISIBLE_Y = 85;
    protected const float SPIN_BUTTON_VISIBLE_Z = -150;

    protected int NUMBER_OF_PAYLINES = 30;
    protected const int WRONG_GAME_SPIN_THRESHOLD = 5;
    
    /// <summary>
    /// Holds the running count-up enumerator so SkipCoreography can stop that exact coroutine by
    /// reference.
    /// </summary>
    private IEnumerator RollUpSpinsIE;
    /// <summary>
    /// Each batch of awarded spins, sent as an array with every free-spin request. It is seeded
    /// from recovered state, appended to on each retrigger and replaced with an empty list in
    /// EndFreeSpins.
    /// </summary>
    protected List<int> freeSpinsGiven = new List<int>();
    protected float reelSpacing = 330.0f;   
    protected float reelsXOffset = -657;
    protected float reelsYOffset = 626;

    /// <summary>
    /// Set by a cast in Initialize, so the subview passed there must be a
    /// SolsticeCelebrationSlotSubView or the cast throws.
    /// </summary>
    protected SolsticeCelebrationSlotSubView SubView;
    protected Popsicle popsicle;
    protected SpinButton spinButton;
    protected SlotReel[] slotReels;
    /// <summary>
    /// Written only when SetSpinning(true) is called.
    /// </summary>
    protected float spinStartTime;
    protected bool isSpinning;
    /// <summary>
    /// Set in Initialize only when the server state shows a round with spins left.
    /// </summary>
    protected bool recoveringFreeSpinMode;
    protected bool freespinMode;
    protected bool willEnterBonusGame;
    /// <summary>
    /// Decremented when each request is sent, not when its result arrives, so a value of 0 while a
    /// result is handled means that spin was the last one.
    /// </summary>
    protected int remainingFreeSpinCount;
    /// <summary>
    /// Target count after a retrigger, computed in HandleBonusResult and applied by
    /// SkipCoreography; zeroed before each request.
    /// </summary>
    protected int updatedRemainingFreeSpins;
    protected int remainingAutoSpinCount;
    protected long requiredFreeSpinWager;
    /// <summary>
    /// Running free-spin winnings: DisplaySpinResults adds TotalPayout and DisplaySparkleSpinResult
    /// adds sparkle amounts; zeroed in EndFreeSpins.
    /// </summary>
    protected long freeSpinWinTotal;
    protected Material paylineMaterial;
    /// <summary>
    /// Incremented once per spin in SpinHelper.
    /// </summary>
    protected int resultIndex = 0;
    /// <summary>
    /// Set by the SuppressionQueueDrained event and polled by DrainSuppressionQueueHelper.
    /// </summary>
    protected bool suppressionQueueDrained = false;
    protected int wrongGameSpinCounter = 0;

    /// <summary>
    /// One-shot action queued by DisplaySparkleSpinResult; WrapUpSkipChoreography runs it and
    /// clears it, so it runs at most once per spin whether the normal path or a skip reaches it
    /// first.
    /// </summary>
    private System.Action SkipCoreographyWrapUp;
    /// <summary>
    /// Handle to the BonusChoreography coroutine started by the wrap-up, so SkipCoreography can
    /// wait for it.
    /// </summary>
    private Coroutine bonusChoreographyRoutine;
    /// <summary>
    /// Guards the free-spin music loop so a retrigger's call to BeginFreeSpins does not start a
    /// second copy; cleared in EndFreeSpins.
    /// </summary>
    private bool BGMusicOn;

    protected static int static_RESUME_AUTOSPIN_COUNT = 0;

    /// <summary>
    /// Set to 0.3 at the start of each StopSpin.
    /// </summary>
    public float VariableReelStopTime{ get; set; }
    public int freeSpinSymbolsAccumulated { get; private set; }

    /// <summary>
    /// Waits one frame, switches the reels to the free-spin strips, then after one second resumes
    /// the round with the stored remaining count.
    /// </summary>
    public IEnumerator PlayOpeningAnimation()
    {
        yield return null;
        SubView.AssignReelStrips(ReelStripType.FREESPIN_REELS); 

        StartCoroutine(WaitBeforeRestartingFreeSpins());
    }

    /// <summary>
    /// Subscribes to the drained-queue event, then copies a round in progress from the first
    /// free-spin state entry. A null or empty array, or an entry with zero spins left, leaves every
    /// field at its default.
    /// </summary>
    public virtual void Initialize(SlotsSubView subview, DorveRo.MyVegas.Mobile.Network.Models.Games.SlotsModels.State slotsState)
    {
        SubView = (SolsticeCelebrationSlotSubView)subview;
        EventManager.SuppressionQueueDrained += OnSuppressionQueueDrained;

        if (slotsState.FreeSpinState != null
            && slotsState.FreeSpinState.Length != 0
            && slotsState.FreeSpinState[0].NumRemainingFreeSpins > 0)
        {
            remainingFreeSpinCount = slotsState.FreeSpinState[0].NumRemainingFreeSpins;
            requiredFreeSpinWager = slotsState.FreeSpinState[0].RequiredWager;
            freeSpinsGiven.AddRange(slotsState.FreeSpinState[0].OriginalTotalFreeSpins);
            freeSpinWinTotal = slotsState.FreeSpinState[0].AmountWonInBatchSoFar;
            recoveringFreeSpinMode = true;
        }
    }

    private void OnSuppressionQueueDrained()
    {
        suppressionQueueDrained = true;
    }


    /// <summary>
    /// Must run after Initialize and before any spin, since Spin, BeginFreeSpins and
    /// UpdateRemainingFreeSpins dereference these cached references.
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
    /// Only enabling records a start time; disabling leaves spinStartTime unchanged.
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

    /// <summary>
    /// Puts the button back into its normal form: no type text, "SPIN", and the current spin cost
    /// as the amount.
    /// </summary>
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
    /// Instead of disabling anything, redraws the free-spin label with the current count.
    /// </summary>
    public void DisableSpinButton()
    {
        UpdateRemainingFreeSpins(remainingFreeSpinCount);
    }
        
    private void WrapUpSkipChoreography()
    {
        if(SkipCoreographyWrapUp != null)
        {
            SkipCoreographyWrapUp();
            SkipCoreographyWrapUp = null;
        }
    }

    /// <summary>
    /// After the wrap-up finishes, chooses the next step the same way HandleFreeSpinResult does:
    /// another request while spins remain, otherwise EndFreeSpins.
    /// </summary>
    public IEnumerator SkipCoreography()
    {
        // Stops every running choreography coroutine, including a pending count-up, before the
        // queued bonus wrap-up runs. The wrap-up is then started fresh, so it is not killed by
        // this stop, and it is waited for before the next request.
        StopAllCoroutines();
        // Cleared before the wrap-up so the check below only sees a routine that this wrap-up has
        // just started, not a handle from an earlier spin.
        bonusChoreographyRoutine = null;
        WrapUpSkipChoreography();
        yield return null;
        if(bonusChoreographyRoutine != null)
        {
            yield return bonusChoreographyRoutine;
        }

        // The wrap-up waited for above has run the retrigger's count-up; the count is set to the
        // total that HandleBonusResult stored in updatedRemainingFreeSpins.
        if(SubView.Retriggering)
        {
            if(RollUpSpinsIE != null)
            {
                StopCoroutine(RollUpSpinsIE);
            }                
            remainingFreeSpinCount = updatedRemainingFreeSpins;
            UpdateRemainingFreeSpins(remainingFreeSpinCount);
        }            

        if(remainingFreeSpinCount > 0)
        {
            SendFreeSpinRequest();
        }            
        else
        {
            StartCoroutine(EndFreeSpins());
        }            
    }        

    /// <summary>
    /// Runs the bonus events and then the bonus result through the subview's current spin
    /// controller; this is the path by which a retrigger reaches HandleBonusResult.
    /// </summary>
    private IEnumerator BonusChoreography(ISpinResult spinResult)
    {            
        yield return StartCoroutine(SubView.SpinCompleteHandler.HandleBonusEvents(spinResult));
        yield return StartCoroutine(SubView.CurrentSpinController.HandleBonusResult(spinResult));
    }        

    /// <summary>
    /// Starts the reels for one spin: locks the view, suppresses popups, raises spin and wager
    /// events, shows the free-spin message and hands off to SpinHelper.
    /// </summary>
    public void Spin()
    {
        SetSpinning(true);
        foreach (SlotReel slotReel in slotReels)
        {         
            // Every reel must have a child at this path; otherwise Find returns null and the
            // chained gameObject access throws.
            slotReel.transform.Find("FullReelSymbol(Clone)/SymbolHighlightEffectCM").gameObject.SetActive(false);
        }
        SubView.OnSpinStart();
        EventManager.OnLockView(true);
        EventManager.OnSuppressPopup(true);
        SlotsEventManager.OnSpinStart();
        EventManager.OnWagerStart();
        SubView.StopLoopingMessages();
        popsicle.SetMessage(GetFreeSpinMessage());
        // Stops the coroutines started on this component before the new spin's helper begins.
        StopAllCoroutines();
        StartCoroutine(SpinHelper());

        EffectsManager.GetInstance<SlotsEffectsManager>().ClearAllEffects();
    }

    /// <summary>
    /// The reels start only after the payline cycle has finished shutting down.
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

    /// <summary>
    /// Returns the Coroutine so HandleSpinResult can yield on it directly.
    /// </summary>
    protected Coroutine DrainSuppressionQueue()
    {
        return StartCoroutine(DrainSuppressionQueueHelper());
    }

    protected IEnumerator DrainSuppressionQueueHelper()
    {
        // The flag starts from the pending check, so an already empty queue ends the wait at once
        // instead of waiting for an event.
        suppressionQueueDrained = !GlobalEventManager.GetInstance().SupressedEventsPending();
        // Releasing suppression comes after the flag is read, so a drained event fired by this
        // release is still caught by the handler.
        EventManager.OnSuppressPopup(false);
        while (!suppressionQueueDrained)
        {
            yield return null;
        }
    }


    /// <summary>
    /// Sets the reel stop time before the subview stops the reels, then waits until every reel
    /// reports it has stopped.
    /// </summary>
    public IEnumerator StopSpin(int[][] reelsBySymbolIndex, ISpinResult spinResult)
    {
        VariableReelStopTime = 0.3f;
        yield return StartCoroutine(SubView.StopSpin(reelsBySymbolIndex, spinResult));
        yield return StartCoroutine(WaitForReelSpinCompletion());
    }

    /// <summary>
    /// Polls once per frame; the yield comes first, so at least one frame passes even if all reels
    /// have already stopped.
    /// </summary>
    private IEnumerator WaitForReelSpinCompletion()
    {
        bool allReelsStopped = false;

        while (!allReelsStopped)
        {
            yield return null;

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
        yield return new WaitForSeconds(1.0f);

        RestartFreeSpins();
    }

    /// <summary>
    /// Starts one free spin: resets the retrigger flag and pending total, sends the request with
    /// the wager, the current count and the batch list, then lowers the count and spins. The
    /// success callback fires the common events, stores the result, applies it to the slots state
    /// when one exists and runs HandleFreeSpinResult.
    /// </summary>
    public void SendFreeSpinRequest()
    {
        StartCoroutine(SoundManager.GetInstance().FadeSoundEffect(SoundList.SolsticeCelebration_BgmFg, .5f, 1));
        SubView.DisableSkip();
        SubView.Retriggering = false;
        updatedRemainingFreeSpins = 0;
        if (IsFreeSpinMode())
        {
            StartCoroutine(updateTextBeforeFreeSpin());
        }
        DotNetMobileServer.GetInstance().Slots_FreeSpin(
            SubView.GameName(),
            requiredFreeSpinWager,
            remainingFreeSpinCount,
            freeSpinsGiven.ToArray(),
            (ISpinResult spinResult) =>
            {
                TriggerCommonDtoEvents.TriggerAllEvents(spinResult.Common);
                SubView.mostRecentResult = spinResult;
                var slotsState = (DorveRo.MyVegas.Mobile.Network.Models.Games.SlotsModels.State)(SubView.metaData.GetState("SlotsState"));
                if (slotsState != null) slotsState.ApplySpinResult(spinResult);
                StartCoroutine(HandleFreeSpinResult(spinResult));
            },
            () =>
            {                    
            },
            SubView.GameID
        );

        // The request above already took the count's old value, so with 5 left the server gets 5
        // and the button shows 4; with 1 left the count becomes 0 and the button shows the
        // last-spin label.
        UpdateRemainingFreeSpins(--remainingFreeSpinCount);

        Spin();

        DorveRo.Analytics.UniversalAnalyticsManager.Instance.LogEventWithParameters(
            ConfigManager.GetAnalytics<SlotsAnalyticsConfig>().GetSlotsTrackingEvent(TrackingSlots.Slots_FreeSpin),
            new Dictionary<string, string>
            {
                { "st2", SubView.GameID },
                { "v", "0" }
            },
            null
        );
    }

    /// <summary>
    /// Clears effects and then waits 2.2 seconds; nothing follows the wait.
    /// </summary>
    IEnumerator updateTextBeforeFreeSpin()
    {
        EffectsManager.GetInstance<SlotsEffectsManager>().ClearAllEffects();
        yield return new WaitForSeconds(2.2f);
    }

    /// <summary>
    /// Has two paths. When free-spin mode is off it enters the round: sets the count, locks the
    /// view, switches the button and sends the first request, or ends at once if the count is 0.
    /// When the mode is already on, as after a retrigger, it only counts the added spins up.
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
            SoundManager.GetInstance().PlaySoundEffect(ConfigManager.Config.GetBundleForGame("SolsticeCelebration"), SoundList.SolsticeCelebration_BgmFg, .5f, 0, true, true);
            BGMusicOn = true;
        }

        if (!IsFreeSpinMode())
        {
            if (IsAutoSpinMode())
            {
                StopAutoSpin(true);
            }

            EventManager.OnLockView(true);
            EventManager.OnHideMetaMeters();

            // The button's message name switches to "SkipButtonPressed" for the round;
            // EndFreeSpins sets it back to "SpinButtonPressed".
            spinButton.messageName = "SkipButtonPressed";
            remainingFreeSpinCount = freespins;
            spinButton.SetButtonEnabledWithColor(false, SpinButtonBase.COLOR_FREESPIN);
            UpdateRemainingFreeSpins(freespins);
            SetFreeSpinMode(true);
            popsicle.gameObject.SetActive(true);

            EffectsManager.GetInstance<SlotsEffectsManager>().ClearAllEffects();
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
            // Stored before starting so SkipCoreography can stop this count-up part way through.
            RollUpSpinsIE = RollUpSpinsRemaining(freespins);
            yield return StartCoroutine(RollUpSpinsIE);
        }

        yield return null;
    }

    /// <summary>
    /// Resumes with the stored count; when free-spin mode is off, BeginFreeSpins takes its entry
    /// path with that number.
    /// </summary>
    void RestartFreeSpins()
    {            
        SubView.spinButton.SetColor(SpinButtonBase.COLOR_FREESPIN);            
        StartCoroutine(BeginFreeSpins(remainingFreeSpinCount));
    }

    /// <summary>
    /// Ending functionality that makes sure the free spins process is stopped.
    /// </summary>
    /// <returns>Returns an IENumerator so it can be used with StartCoroutine</returns>
    public IEnumerator EndFreeSpins()
    {
        spinButton.messageName = "SpinButtonPressed";
        SubView.DisableSkip();
        // Cleared so the next round's BeginFreeSpins starts the music again.
        BGMusicOn = false;
        // The two-second fade to silence is awaited before the sound is stopped.
        yield return StartCoroutine(SoundManager.GetInstance().FadeSoundEffect(SoundList.SolsticeCelebration_BgmFg, 0, 2));
        SoundManager.GetInstance().StopSoundEffect(SoundList.SolsticeCelebration_BgmFg);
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
        freeSpinWinTotal = 0;
        SubView.StopLoopingMessages();

        yield return null;
        SubView.LoopIdleMessages();
        // A fresh list, so the next round's first request carries no batches from this round.
        freeSpinsGiven = new List<int>();

        SubView.ToggleFreeSpins(false);
        yield return StartCoroutine(SubView.KillPaylineCycle());
        SubView.SpinCompleteHandler.ExitCurrentState();
        // Free-spin mode is cleared only after the payline cycle is killed and the spin-complete
        // state is exited.
        SetFreeSpinMode(false);
        SubView.metaSideBarController.ShowSideBar<MetaHUDItem>(true);            
        SubView.sidebarController.ShowSideBarItem(true, "LoyaltyAccumulator");
    }

    /// <summary>
    /// Writes the remaining count onto the spin button, e.g. 3 shows "FREE", "SPINS", 3.
    /// </summary>
    protected void UpdateRemainingFreeSpins(int remaining)
    {
        spinButton.SetTypeText("FREE");
        spinButton.SetSpinText("SPINS");
        spinButton.SetAmount(remaining);
        spinButton.spinText.transform.localPosition = new Vector3(-8, 20, -2);
        spinButton.typeText.transform.localPosition = new Vector3(-8, 86, -2);
        // A count of 0 or less swaps in the last-spin wording and moves both text lines; the
        // amount is still set to the value passed.
        if(remaining <= 0)
        {
            Debug.Log("SDLKFJSLKDFJ");
            spinButton.SetTypeText("LAST\nFREE");
            spinButton.SetSpinText("SPIN");
            spinButton.typeText.transform.localPosition = new Vector3(-8, 16, -2);
            spinButton.spinText.transform.localPosition = new Vector3(-8, -60, -2);
        }
    }        

    /// <summary>
    /// Adds the spins to the count at once and then animates the label. E.g. 2 left and 3 awarded:
    /// the count becomes 5 and the button shows 3, 4, 5 at 0.13 second steps, then 5 again and a
    /// one-second pause. Because the count is raised first, stopping this part way leaves the right
    /// total, which matches updatedRemainingFreeSpins from HandleBonusResult. With 0 awarded the
    /// loop does not run.
    /// </summary>
    private IEnumerator RollUpSpinsRemaining(int freespins)
    {
        var spins = remainingFreeSpinCount;
        remainingFreeSpinCount += freespins; 

        while(spins < remainingFreeSpinCount)
        {
            spins++;
            SoundManager.GetInstance().PlaySoundEffect("main", SoundList.garvetra_FreeGameCountUp, 0.13f, 0, false, true);
            UpdateRemainingFreeSpins(spins);
            yield return new WaitForSeconds(.13f);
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
    /// Logs a win event only for a positive payout, choosing the progressive event when the
    /// progressive controller reports it qualifies. It then stops the reels and shows the normal
    /// and then the sparkle results in order.
    /// </summary>
    public IEnumerator HandleSpinResult(ISpinResult spinResult)
    {
        if(spinResult.TotalPayout > 0)
        {
            if(MetaControllers.GetInstance().ProgressiveController.progressiveIsQualified())
            {
                DorveRo.Analytics.UniversalAnalyticsManager.Instance.LogEventWithParameters(
                    ConfigManager.GetAnalytics<SlotsAnalyticsConfig>().GetSlotsTrackingEvent(TrackingSlots.Slots_ReelWinProgressive),
                    new Dictionary<string, string>
                    {
                        { "st2", SubView.GameID },
                        { "v", spinResult.TotalPayout.ToString() }
                    },
                    null
                );
            }              
            else
            {
                DorveRo.Analytics.UniversalAnalyticsManager.Instance.LogEventWithParameters(
                    ConfigManager.GetAnalytics<SlotsAnalyticsConfig>().GetSlotsTrackingEvent(TrackingSlots.Slots_ReelWin),
                    new Dictionary<string, string>
                    {
                        { "st2", SubView.GameID },
                        { "st3", "Free Spin" },
                        { "v", spinResult.TotalPayout.ToString() }
                    },
                    null
                );
            }    
        }            

        // Computed before the reels stop; DisplaySparkleSpinResult reads it to decide whether to
        // write the win message.
        SubView.SpinCompleteHandler.blockingBonusInProgress = SubView.CheckBlockingBonusEvents(spinResult.BonusComponents);
        // E.g. a result arriving 0.4 seconds after spinStartTime waits about 0.6 seconds more
        // before the reels stop.
        while (Time.time - spinStartTime < MIN_SPIN_TIME)
        {
            yield return null;
        }
        yield return StartCoroutine(StopSpin(spinResult.ReelsBySymbolIndex, spinResult));
        SubView.OnSpinComplete();          
        yield return DrainSuppressionQueue();          
        yield return StartCoroutine(DisplaySpinResults(spinResult));
        yield return StartCoroutine(DisplaySparkleSpinResult(spinResult));    
    }       

    /// <summary>
    /// Runs the full result display, then either requests the next spin or ends the round.
    /// </summary>
    public virtual IEnumerator HandleFreeSpinResult(ISpinResult spinResult)
    {
        yield return StartCoroutine(HandleSpinResult(spinResult));


        if(remainingFreeSpinCount > 0)
        {
            SendFreeSpinRequest();
        }            
        else
        {
            // EndFreeSpins is started without waiting on it; after a fixed four seconds the
            // payline cycle for this final result is started again.
            StartCoroutine(EndFreeSpins());
            yield return new WaitForSeconds(4f);
            StartCoroutine(SpinResultHelper(spinResult));
        }
    }
        
    /// <summary>
    /// PLW is read as a flat array in steps of three, and the second value of each triple is summed
    /// as a win amount. E.g. PLW holding triples with 100 and 50 in that position gives "Win: 150".
    /// With no sparkle remaps the button and skip are enabled; with remaps only a normal win
    /// enables skip, and the message shows TotalPayout.
    /// </summary>
    protected virtual IEnumerator DisplaySpinResults(ISpinResult spinResult)
    {       
        if(!((SolsticeCelebrationSlotsModels.SpinResult)spinResult).PossibleSparkleTransformSymbolRemaps.Any())
        {                        
            spinButton.SetButtonEnabled(true); 
            SubView.EnableSkip();
            spinButton.messageName = "FastForward";                                                             

            if(!spinResult.PLW.Any())
            {
                if(!IsAutoSpinMode() && !IsFreeSpinMode())
                {
                    SubView.LoopIdleMessages();
                }
            }                
            else
            {                    
                SubView.EnableSkip();                    
                long normalPaylines = 0;
                for(int i = 0; i < spinResult.PLW.Length; i+=3)
                {
                    normalPaylines += spinResult.PLW[i + 1];
                }
                popsicle.SetMessage("Win: " + Util.formatNumber(normalPaylines));
            }
        }            
        else if(spinResult.PLW.Any())
        {                         
            SubView.EnableSkip();                
            spinButton.messageName = "FastForward";                 
            long normalPaylines = 0;
            for(int i = 0; i < spinResult.PLW.Length; i+=3)
            {
                normalPaylines += spinResult.PLW[i + 1];
            }
            popsicle.SetMessage("Win: " + Util.formatNumber(spinResult.TotalPayout));
        }              

        SetSpinning(false);

        // A sparkle win takes this branch ahead of a plain payline win. Both branches add
        // TotalPayout to the free-spin total in free-spin mode, fade the music and wait for all
        // paylines to be shown.
        if(((SolsticeCelebrationSlotsModels.SpinResult)spinResult).SparklePLW.Count() > 0)
        {                
            if (IsFreeSpinMode())
            {
                freeSpinWinTotal += spinResult.TotalPayout;
            }
            
            var view = this.SubView;

            if(((SolsticeCelebrationSlotsModels.SpinResult)spinResult).PossibleSparkleTransformSymbolRemaps.Any())
            {                    
                view.SparkleHappened = true;                    
            }

            StartCoroutine(SoundManager.GetInstance().FadeSoundEffect(SoundList.SolsticeCelebration_BgmFg, 0, 1f));
            yield return view.coroutainer.StartCoroutine(view.ShowAllPaylineWin(spinResult));                
        }                        
        else if(spinResult.PLW.Any())
        {    
            StartCoroutine(SoundManager.GetInstance().FadeSoundEffect(SoundList.SolsticeCelebration_BgmFg, 0, 1f));
            if (IsFreeSpinMode())
            {
                freeSpinWinTotal += spinResult.TotalPayout;
            }
            SubView.CalculateOffset(spinResult);
            var SolsticeCelebrationView = this.SubView;
            yield return SolsticeCelebrationView.coroutainer.StartCoroutine(SolsticeCelebrationView.ShowAllPaylineWin(spinResult));
        }
        // The payline cycle runs before spin-complete is raised.
        yield return StartCoroutine(SpinResultHelper(spinResult));
        SlotsEventManager.OnSpinComplete(true);
    }
        
    /// <summary>
    /// Plays the sparkle animation and then the bonus flow. Unless a blocking bonus is in progress,
    /// the message shows TotalPayout plus every sparkle amount: e.g. TotalPayout 200 and one triple
    /// with 50 shows "Win: 250" and adds 50 to freeSpinWinTotal.
    /// </summary>
    protected virtual IEnumerator DisplaySparkleSpinResult(ISpinResult spinResult)
    {        
        SubView.Skip = false;
        spinButton.SetButtonEnabledWithColor(false, SpinButtonBase.COLOR_INACTIVE);
        spinButton.messageName = "SkipButtonPressed";
        SlotsEventManager.OnSpinComplete(true);

        yield return StartCoroutine(SubView.SparkleAnimation(spinResult));

        if(!SubView.SpinCompleteHandler.blockingBonusInProgress)
        {
            spinButton.SetButtonEnabledWithColor(false, SpinButtonBase.COLOR_INACTIVE);

            if(!((SolsticeCelebrationSlotsModels.SpinResult)spinResult).SparklePLW.Any())
            {
                if(!IsAutoSpinMode() && !IsFreeSpinMode())
                {
                    SubView.LoopIdleMessages();
                }
            }                
            else
            {
                long[] SPLWs = ((SolsticeCelebrationSlotsModels.SpinResult)spinResult).SparklePLW;
                long normalPaylines = spinResult.TotalPayout;
                for(int i = 0; i < SPLWs.Length; i+=3)
                {
                    normalPaylines += SPLWs[i + 1];
                    freeSpinWinTotal += SPLWs[i + 1];
                }
                popsicle.SetMessage("Win: " + Util.formatNumber(normalPaylines));
            }
        }                            

        SetSpinning(false);

        // The bonus choreography is queued instead of started here, so either the normal path
        // below or SkipCoreography starts it, only once.
        SkipCoreographyWrapUp = () =>
        {
            bonusChoreographyRoutine = StartCoroutine(BonusChoreography(spinResult));
        };

        yield return StartCoroutine(SubView.ShowBonusTriggeredAnims(spinResult));
        yield return StartCoroutine(SubView.SpinCompleteHandler.HandleBonusEvents(spinResult));
        
        // Sparkle paylines are shown when there are sparkle wins or any possible scatter pay win.
        if(((SolsticeCelebrationSlotsModels.SpinResult)spinResult).SparklePLW.Count() > 0 ||
            ((SolsticeCelebrationSlotsModels.SpinResult)spinResult).PossibleScatterPayWin.Any())
        {
            SubView.EnableSkip();
            SubView.CalculateOffset(spinResult);
            SolsticeCelebrationSlotSubView lotusView = SubView;
            yield return lotusView.coroutainer.StartCoroutine(lotusView.ShowAllSparklePaylineWin(spinResult as SolsticeCelebrationSlotsModels.SpinResult));                
        }

        // Starts the bonus choreography without waiting for it, so it runs alongside the sparkle
        // payline cycle.
        WrapUpSkipChoreography();
        yield return StartCoroutine(SubView.StartSparklePaylineCycle(spinResult));          

        SlotsEventManager.OnSpinComplete(true);
    }        

    /// <summary>
    /// Handles each triggered instant free-spins component in order: records its batch, takes its
    /// required wager, sets the target count and waits for BeginFreeSpins. E.g. 4 left and 5
    /// awarded gives a target of 9; a second trigger of 3 then gives 12, because the count-up has
    /// already raised the count to 9.
    /// </summary>
    public virtual IEnumerator HandleBonusResult(ISpinResult spinResult)
    {
        foreach(ISlotsModelComponent component in spinResult.BonusComponents)
        {
            if(component is DorveRo.MyVegas.Mobile.Network.Models.Games.Slots.Components.InstantFreeSpinsModel.InstantFreeSpinsSpinResult
                && ((SlotsBonusComponent)component).HasTriggered())
            {
                DorveRo.MyVegas.Mobile.Network.Models.Games.Slots.Components.InstantFreeSpinsModel.InstantFreeSpinsSpinResult fsComponent =
                    (DorveRo.MyVegas.Mobile.Network.Models.Games.Slots.Components.InstantFreeSpinsModel.InstantFreeSpinsSpinResult)component;

                freeSpinsGiven.Add(fsComponent.FreeSpinsTriggerInstant.NumFreeSpins);                    

                requiredFreeSpinWager = fsComponent.FreeSpinsTriggerInstant.RequiredWager;
                updatedRemainingFreeSpins = remainingFreeSpinCount + fsComponent.FreeSpinsTriggerInstant.NumFreeSpins;

                yield return StartCoroutine(BeginFreeSpins(fsComponent.FreeSpinsTriggerInstant.NumFreeSpins));
            }
        }

        yield return null;
    }

    public void Enter() { }

    /// <summary>
    /// Puts the reels back on the MPF strips when this controller is left.
    /// </summary>
    public void Exit()
    {            
        SubView.AssignReelStrips(ReelStripType.MPF_REELS);
    }

    /// <summary>
    /// Always refuses, so auto-spin never starts from this controller.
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
    /// Only raises spin-complete; no auto-spin state is restored.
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
