/*
 * Runs the free-spin and super-free-spin sequence for the slot subview. It restores pending counts
 * from saved slot state, asks the server for one spin at a time, spins and stops the reels, shows
 * wins, and then either requests the next spin or tears the mode down. Control moves from
 * RestartFreeSpins or PlayOpeningAnimation into BeginSuperFreeSpins or BeginFreeSpins, then into
 * SendSuperFreeSpinRequest or SendFreeSpinRequest. From there it goes through the server callback
 * into HandleFreeSpinResult, HandleSpinResult and DisplaySpinResults, and back into a send method
 * or EndFreeSpins. Each point that chains to the next spin checks the super count before the
 * regular count. The remaining counts, updatedRemainingFreeSpins, RollUpSpins and the subview
 * flags Retriggering and GoToTheBalance are shared across these steps, and the autospin members
 * are inert stubs.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DorveRo.MyVegas.Mobile.Network.Models.Games.Slots.Components.InstantFreeSpinsModel;
using DorveRo.MyVegas.Mobile.Network.Models.Games.SlotsModels;
using DorveRo.Analytics;
using SlotsModels = DorveRo.MyVegas.Mobile.Network.Models.Games.SlotsModels;
using BullMysterySlotsModels = DorveRo.ZalvaRia.Mobile.Network.Models.Games.Garvetra.BullMysterySlotsModels;

public class BullMysteryFreeSpinController : MonoBehaviour, ISpinController
{
    /// <summary>
    /// Holds the running count-up coroutine from RollUpSpinsRemaining so that Spin and
    /// SkipCoreography can stop it before its animation finishes.
    /// </summary>
    public System.Collections.IEnumerator RollUpSpins;
    
    /// <summary>
    /// Shortest time, in seconds, that the reels turn before HandleSpinResult stops them, measured
    /// from spinStartTime.
    /// </summary>
    protected const float MIN_SPIN_TIME = 1.0f;
    protected const float MIN_FREESPIN_TIME = 0.5f;
    protected const float MIN_AUTOSPIN_TIME = 0.5f;
    protected const float PAYLINE_CYCLE_DISPLAY_TIME = 1.0f;
    protected const float PAYLINE_SHOW_ALL_DISPLAY_TIME = 1.0f;
    protected const float PAYLINE_FREESPIN_SHOW_ALL_DISPLAY_TIME = 0.5f;
    protected const float MPF_SCALE_INTERVAL = 4.5f;
    protected const float SUBVIEW_HUD_ITEM_DELAY_INTERVAL = 2.0f;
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
    protected int NUMBER_OF_PAYLINES = 30;

    protected BullMysterySlotSubView SubView;
    protected Popsicle popsicle;
    protected SpinButton spinButton;
    protected SlotReel[] slotReels;
    protected float spinStartTime;
    protected bool isSpinning;
    /// <summary>
    /// Set by Initialize when saved state shows an unfinished free-spin or super-free-spin batch.
    /// </summary>
    protected bool recoveringFreeSpinMode = false;
    protected bool freespinMode = false;
    protected bool willEnterBonusGame = false;
    /// <summary>
    /// Counts free spins not yet requested, because each send method decrements its count as soon
    /// as the request goes out.
    /// </summary>
    protected int remainingFreeSpinCount;
    protected int remainingSuperFreeSpinCount;
    /// <summary>
    /// Target free-spin count after a mid-sequence retrigger. HandleBonusResult sets it and
    /// SkipCoreography jumps straight to it, while each send method resets it to 0.
    /// </summary>
    protected int updatedRemainingFreeSpins;
    protected int remainingAutoSpinCount;
    /// <summary>
    /// Sent to the server with every free-spin request. It gains one entry per restored batch or
    /// retrigger and is replaced with an empty list in EndFreeSpins.
    /// </summary>
    protected List<int> freeSpinsGiven = new List<int>();
    protected List<int> superFreeSpinsGiven = new List<int>();
    private long _requiredFreeSpinWager;
    /// <summary>
    /// Sum of payouts won while in free-spin mode, added to in DisplaySpinResults and reset to 0 in
    /// EndFreeSpins.
    /// </summary>
    protected long freeSpinWinTotal = 0;
    protected Material paylineMaterial;
    /// <summary>
    /// Incremented once per reel spin in SpinHelper.
    /// </summary>
    protected int resultIndex = 0;
    /// <summary>
    /// Set by the SuppressionQueueDrained event and polled each frame by
    /// DrainSuppressionQueueHelper.
    /// </summary>
    protected bool suppressionQueueDrained;
    protected int wrongGameSpinCounter = 0;

    protected static int static_RESUME_AUTOSPIN_COUNT = 0;

    protected float reelSpacing = BullMysteryFreeSpinController.REEL_SPACING;
    protected float reelsXOffset = REELS_X_OFFSET;
    protected float reelsYOffset = REELS_Y_OFFSET;

    /// <summary>
    /// StopSpin sets this to 0.3 before every stop.
    /// </summary>
    public float VariableReelStopTime { get; set; }
    /// <summary>
    /// Wager passed with every free and super-free request, taken from restored state or from the
    /// triggering bonus component.
    /// </summary>
    protected long requiredFreeSpinWager
    {
        get { return this._requiredFreeSpinWager; }
        private set { this._requiredFreeSpinWager = value; }
    }
    public int freeSpinSymbolsAccumulated { get; private set; }

    /// <summary>
    /// Switches the reels to the free-spin strips, then calls RestartFreeSpins, which starts the
    /// matching Begin coroutine. It then yields for a single frame.
    /// </summary>
    public IEnumerator PlayOpeningAnimation()
    {
        SubView.AssignReelStrips(ReelStripType.FREESPIN_REELS);
        WaitBeforeRestartingFreeSpins();
        yield return null;
    }
    /// <summary>
    /// The slotsState argument is replaced by the state read from the subview metadata and cast to
    /// the Bull Mystery state type. If both a free batch and a super batch remain, the super block
    /// runs second and overwrites remainingFreeSpinCount, the wager and the win total, while
    /// freeSpinsGiven gets both arrays appended. For example, a free state with 3 left and a super
    /// state with 2 super and 5 free leaves 2 super and 5 free.
    /// </summary>
    public virtual void Initialize(SlotsSubView subview, SlotsModels.State slotsState)
    {
        this.SubView = (BullMysterySlotSubView)subview;
        
        EventManager.SuppressionQueueDrained += OnSuppressionQueueDrained;

        slotsState = (BullMysterySlotsModels.State)SubView.metaData.GetState("SlotsState");

        if (slotsState.FreeSpinState != null && slotsState.FreeSpinState.Length > 0 && slotsState.FreeSpinState[0].NumRemainingFreeSpins > 0)
        {
            this.remainingFreeSpinCount = slotsState.FreeSpinState[0].NumRemainingFreeSpins;
            this.requiredFreeSpinWager = slotsState.FreeSpinState[0].RequiredWager;
            this.freeSpinsGiven.AddRange(slotsState.FreeSpinState[0].OriginalTotalFreeSpins);
            this.freeSpinWinTotal = slotsState.FreeSpinState[0].AmountWonInBatchSoFar;
            recoveringFreeSpinMode = true;
        }
        // The super batch is restored whenever its remaining super count is nonzero.
        if (slotsState.SuperFreeSpinState != null && slotsState.SuperFreeSpinState.Length > 0 && slotsState.SuperFreeSpinState[0].NumRemainingSuperSpins != 0)
        {
            this.remainingSuperFreeSpinCount = slotsState.SuperFreeSpinState[0].NumRemainingSuperSpins;
            this.remainingFreeSpinCount = slotsState.SuperFreeSpinState[0].NumRemainingFreeSpins;
            this.requiredFreeSpinWager = slotsState.SuperFreeSpinState[0].RequiredWager;
            this.freeSpinsGiven.AddRange(slotsState.SuperFreeSpinState[0].OriginalTotalFreeSpins);
            this.freeSpinWinTotal = slotsState.SuperFreeSpinState[0].AmountWonInBatchSoFar;
            recoveringFreeSpinMode = true;
        }
    }

    protected void OnSuppressionQueueDrained()
    {
        this.suppressionQueueDrained = true;
    }

    /// <summary>
    /// Caches the reels, popsicle and spin button from the subview. It must run before the Begin,
    /// Send and Update methods, which dereference these fields.
    /// </summary>
    public virtual void Activate()
    {
        this.slotReels = this.SubView.SlotReels;
        this.popsicle = this.SubView.GetPopsicle();
        this.spinButton = this.SubView.spinButton;
    }

    /// <summary>
    /// Runs the subview's payline cycle for the result and finishes when that cycle does.
    /// </summary>
    public virtual IEnumerator SpinResultHelper(ISpinResult spinResult)
    {
        yield return StartCoroutine(SubView.StartPaylineCycle(spinResult));
    }

    /// <summary>
    /// Recording the start time lets HandleSpinResult enforce MIN_SPIN_TIME.
    /// </summary>
    public void SetSpinning(bool spinEnabled)
    {
        this.isSpinning = spinEnabled;
        if (spinEnabled)
        {
            spinStartTime = Time.time;
        }
    }

    public bool IsSpinning()
    {
        return this.isSpinning;
    }
    public void SetNormalSpinButton()
    {
        this.SubView.spinButton.SetTypeText(string.Empty);
        this.SubView.spinButton.SetSpinText("SPIN");
        this.SubView.spinButton.SetAmount(this.SubView.GetSpinCost());
    }

    public void SpinButtonPressed()
    {

    }

    /// <summary>
    /// Only refreshes the button labels. Both calls write the same text and amount, so the
    /// super-free count written second is what the button ends up showing.
    /// </summary>
    public void DisableSpinButton()
    {
        UpdateRemainingFreeSpins(remainingFreeSpinCount);
        UpdateRemainingSuperFreeSpins(remainingSuperFreeSpinCount);
    }


    /// <summary>
    /// Stops this component's coroutines and waits one frame. If a retrigger is in progress, it
    /// replaces the rolling count with its final value, then starts the next request or ends the
    /// mode.
    /// </summary>
    public IEnumerator SkipCoreography()
    {
        StopAllCoroutines();
     
        yield return null;

        if (SubView.Retriggering)
        {
            if (RollUpSpins != null)
            {
                StopCoroutine(RollUpSpins);
            }

            // Skips the count-up animation. For example, 4 remaining plus a 10-spin retrigger sets
            // updatedRemainingFreeSpins to 14, so the count becomes 14 at once.
            remainingFreeSpinCount = updatedRemainingFreeSpins;

            UpdateRemainingFreeSpins(remainingFreeSpinCount);
        }

        if(remainingSuperFreeSpinCount > 0)
        {
            SubView.ToggleBalanceMultiplier(true);
            SendSuperFreeSpinRequest();
        }
        else if(remainingFreeSpinCount > 0)
        {
            // More than 7 remaining shows the balance button, and SendFreeSpinRequest hides it
            // once the count falls below 7.
            if(remainingFreeSpinCount > 7)
            {
                SubView.ToggleBalanceButton(true);
            }
            SendFreeSpinRequest();
        }
        else
        {
            StartCoroutine(EndFreeSpins());
        }

       
    }

    /// <summary>
    /// Locks the view, suppresses popups, raises the spin-start events and then restarts this
    /// component's coroutines with a fresh SpinHelper. StopAllCoroutines runs before
    /// StartCoroutine, so only the new helper survives, while coroutines started on other objects
    /// keep running.
    /// </summary>
    public void Spin()
    {
        this.SetSpinning(true);
        this.SubView.OnSpinStart();
        EventManager.OnLockView(true);
        EventManager.OnSuppressPopup(true);
        SlotsEventManager.OnSpinStart();
        EventManager.OnWagerStart();
    

        if (RollUpSpins != null)
        {
            SubView.StopCoroutine(RollUpSpins);
        }

        
        StopAllCoroutines();
        this.StartCoroutine(SpinHelper());

        EffectsManager.GetInstance<SlotsEffectsManager>().ClearAllEffects();
		
    }

    /// <summary>
    /// Waits for the subview to kill its payline cycle before starting every reel.
    /// </summary>
    private IEnumerator SpinHelper()
    {
        resultIndex++;
     
        yield return StartCoroutine(this.SubView.KillPaylineCycle());
        foreach (SlotReel sr in this.slotReels)
        {
            sr.Spin();
        }

    }

    protected Coroutine DrainSuppressionQueue()
    {
        return this.StartCoroutine(this.DrainSuppressionQueueHelper());
    }

    /// <summary>
    /// If no suppressed events are pending, the flag starts true and the loop never waits. Popup
    /// suppression is released first so that the queued popups can be shown and drain.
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
    /// Stops the reels through the subview and waits until every reel reports stopped. If the
    /// result carries a super win multiplier, it flashes the first one. The result must be a Bull
    /// Mystery spin result for the casts to succeed.
    /// </summary>
    public IEnumerator StopSpin(int[][] reelsBySymbolIndex, ISpinResult spinResult)
    {
        this.VariableReelStopTime = 0.3f;
        yield return StartCoroutine(SubView.StopSpin(reelsBySymbolIndex, spinResult));
        yield return StartCoroutine(WaitForReelSpinCompletion());

        if(((BullMysterySlotsModels.SpinResult)spinResult).SuperWinMultiplier.Length > 0)
        {
            yield return StartCoroutine(SubView.MultiplierFlash(((BullMysterySlotsModels.SpinResult)spinResult).SuperWinMultiplier[0]));
        }
    }

    /// <summary>
    /// Yields before each check, so it always takes at least one frame even when the reels are
    /// already stopped.
    /// </summary>
    private IEnumerator WaitForReelSpinCompletion()
    {
        bool allReelsStopped = false;
        SlotReel sr;
        while (!allReelsStopped)
        {
            yield return null;
            allReelsStopped = true;
            for (int i = 0; i < this.slotReels.Length; i++)
            {
                sr = this.slotReels[i];
                if (sr.isSpinning)
                {
                    allReelsStopped = false;
                }
            }
        }
    }

    public bool IsFreeSpinMode()
    {
        return this.freespinMode;
    }

    public void SetFreeSpinMode(bool isFreeSpinMode)
    {
        freespinMode = isFreeSpinMode;
    }

    /// <summary>
    /// Calls RestartFreeSpins directly, with no delay.
    /// </summary>
    void WaitBeforeRestartingFreeSpins()
    {
        RestartFreeSpins();
    }

    /// <summary>
    /// Sends one free-spin request and starts the reels while the response is pending, and the
    /// success callback later starts HandleFreeSpinResult. The failure callback does nothing.
    /// </summary>
    public void SendFreeSpinRequest()
    {
        SubView.DisableSkip();

        SubView.Retriggering = false;

        updatedRemainingFreeSpins = 0;
        SubView.ToggleBalanceMultiplier(false);
       
        // HandleBonusResult sets GoToTheBalance on a retrigger. The flag is consumed here, and the
        // bonus game starts instead of a spin, with no request and no decrement.
        if (SubView.GoToTheBalance)
        {
            SubView.GoToTheBalance = false;
            SubView.PlayBonusGame(null);
            return;
        }

        SubView.ToggleBG(1);

        if (IsFreeSpinMode())
        {
            StartCoroutine(updateTextBeforeFreeSpin());
        }


        // The count sent is the value before the decrement that follows.
        DotNetMobileServer.GetInstance().Slots_FreeSpin(
            this.SubView.GameName(),
            this.requiredFreeSpinWager,
            this.remainingFreeSpinCount,
            this.freeSpinsGiven.ToArray(),
            (ISpinResult spinResult) =>
            {
                TriggerCommonDtoEvents.TriggerAllEvents(spinResult.Common);

                this.SubView.mostRecentResult = spinResult;
                SlotsModels.State slotsState = (SlotsModels.State)SubView.metaData.GetState("SlotsState");
                if (slotsState != null)
                {
                    slotsState.ApplySpinResult(spinResult);
                }
                StartCoroutine(HandleFreeSpinResult(spinResult));


            },
            () =>
            {

            },
           SubView.GameID
        );

        // The decrement happens right after the request is issued, not in the callback. For
        // example, with 3 left the request carries 3 and the button shows 2.
        remainingFreeSpinCount--;
        this.UpdateRemainingFreeSpins(this.remainingFreeSpinCount);

        popsicle.SetMessage(GetFreeSpinsRemainingMessage(this.remainingSuperFreeSpinCount, this.remainingFreeSpinCount));


        // At exactly 7, neither this branch nor the greater-than-7 checks run, so the balance
        // button keeps its previous state.
        if(remainingFreeSpinCount < 7)
        {
            SubView.ToggleBalanceButton(false);
        }

        // The reels start before the response arrives, and HandleSpinResult holds them until
        // MIN_SPIN_TIME has passed since this call.
        this.Spin();

        UniversalAnalyticsManager.Instance.LogEventWithParameters(ConfigManager.GetAnalytics<SlotsAnalyticsConfig>().GetSlotsTrackingEvent(TrackingSlots.Slots_FreeSpin), new Dictionary<string, string>() { { "st2", SubView.GameID }, { "v", 0.ToString() } }, null);
    }

    /// <summary>
    /// Mirrors SendFreeSpinRequest with the second background and the super count. It hides the
    /// balance button unconditionally and has no GoToTheBalance branch, and its callback does not
    /// trigger the common DTO events.
    /// </summary>
    public void SendSuperFreeSpinRequest()
    {
        SubView.ToggleBG(2);
        SubView.DisableSkip();

        SubView.Retriggering = false;

        updatedRemainingFreeSpins = 0;
        SubView.ToggleBalanceButton(false);

        if (IsFreeSpinMode())
        {
            this.StartCoroutine(updateTextBeforeFreeSpin());
        }

        DotNetMobileServer.GetInstance().Slots_SuperFreeSpin(
            this.SubView.GameName(),
            this.requiredFreeSpinWager,
            this.remainingSuperFreeSpinCount,
            this.superFreeSpinsGiven.ToArray(),
            (ISpinResult spinResult) =>
            {
                this.SubView.mostRecentResult = spinResult;
                BullMysterySlotsModels.State slotsState = (BullMysterySlotsModels.State)SubView.metaData.GetState("SlotsState");
                if (slotsState != null)
                {
                    slotsState.ApplySpinResult(spinResult);
                }
                StartCoroutine(HandleFreeSpinResult(spinResult));

            },
            () =>
            {

            },
           SubView.GameID
        );

        remainingSuperFreeSpinCount--;
        this.UpdateRemainingSuperFreeSpins(this.remainingSuperFreeSpinCount);

        popsicle.SetMessage(GetFreeSpinsRemainingMessage(this.remainingSuperFreeSpinCount, this.remainingFreeSpinCount));

        this.Spin();
        UniversalAnalyticsManager.Instance.LogEventWithParameters(ConfigManager.GetAnalytics<SlotsAnalyticsConfig>().GetSlotsTrackingEvent(TrackingSlots.Slots_FreeSpin), new Dictionary<string, string>() { { "st2", SubView.GameID }, { "v", 0.ToString() } }, null);
    }

    /// <summary>
    /// Builds the popsicle text. For example, 2 super and 3 free gives "2 SUPER FREE GAMES + 3 FREE
    /// GAMES", 1 super and 0 free gives "1 SUPER FREE GAME", 0 super and 1 free gives "1 FREE
    /// GAME", and 0 and 0 gives "0 FREE GAMES".
    /// </summary>
    string GetFreeSpinsRemainingMessage(int superFreeSpinsRemaining, int freeSpinsRemaining)
    {

        string superFreeGameMessage = " SUPER FREE GAME";
        if (superFreeSpinsRemaining > 1)
        {
            superFreeGameMessage = " SUPER FREE GAMES";
        }

        if(freeSpinsRemaining > 0)
        {
            superFreeGameMessage += " + ";
        }

        superFreeGameMessage = superFreeSpinsRemaining + superFreeGameMessage;
        if(superFreeSpinsRemaining <= 0)
        {
            superFreeGameMessage = string.Empty;
        }

        string freeGameMessage = " FREE GAME";
        if (freeSpinsRemaining > 1)
        {
            freeGameMessage = " FREE GAMES";
        }
        
        freeGameMessage = freeSpinsRemaining + freeGameMessage;

        if (freeSpinsRemaining <= 0)
        {
            freeGameMessage = freeSpinsRemaining + " FREE GAMES";
        }

        if(superFreeSpinsRemaining >= 1 && freeSpinsRemaining <= 0)
        {
            freeGameMessage = string.Empty;
        }

        return superFreeGameMessage + freeGameMessage;
    }

    /// <summary>
    /// Clears effects and then only waits 2.2 seconds, with nothing after the wait.
    /// </summary>
    IEnumerator updateTextBeforeFreeSpin()
    {
        EffectsManager.GetInstance<SlotsEffectsManager>().ClearAllEffects();
        yield return new WaitForSeconds(2.2f);
    }

    /// <summary>
    /// Has two paths. On first entry it sets up free-spin mode, replaces the count with freespins,
    /// waits 1 second and sends the first request, or ends at once if the count is 0. When already
    /// in free-spin mode, it treats the call as a retrigger: it adds freespins to the current count
    /// through the roll-up and sends no request itself.
    /// </summary>
    public IEnumerator BeginFreeSpins(int freespins)
    {
        SubView.ClearPayLines();
        EffectsManager.GetInstance<SlotsEffectsManager>().ClearAllEffects();

        SubView.metaSideBarController.ShowSideBar<MetaHUDItem>(false);
        SubView.sidebarController.ShowSideBarItem(false, "LoyaltyAccumulator");
        if (!IsFreeSpinMode())
        {

            if (this.IsAutoSpinMode())
            {
                this.StopAutoSpin(true);
            }
            EventManager.OnLockView(true);
            EventManager.OnHideMetaMeters();
            // Makes the spin button send the skip message while free spins run, and EndFreeSpins
            // sets it back.
            spinButton.messageName = "SkipButtonPressed";
            this.remainingFreeSpinCount = freespins;
            spinButton.SetButtonEnabledWithColor(false, SpinButtonBase.COLOR_FREESPIN);
            this.UpdateRemainingFreeSpins(freespins);
            SetFreeSpinMode(true);
            popsicle.gameObject.SetActive(true);
            EffectsManager.GetInstance<SlotsEffectsManager>().ClearAllEffects();
            EffectsManager.GetInstance<SlotsEffectsManager>().TriggerFreeSpinEffects(spinButton.gameObject, SubView.GameID, true);

            yield return new WaitForSeconds(1f);

            if (remainingFreeSpinCount > 7)
            {
                SubView.ToggleBalanceButton(true);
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
        else
        {
            // Instant FS
            RollUpSpins = RollUpSpinsRemaining(freespins);
            yield return StartCoroutine(RollUpSpins);

            if (remainingFreeSpinCount > 7)
            {
                SubView.ToggleBalanceButton(true);
            }
            
        }

        yield return null;
    }

    /// <summary>
    /// Works like BeginFreeSpins but also shows the balance multiplier and sets the super count. On
    /// the already-in-mode path only regular free spins are rolled up, and superfreespins is not
    /// used.
    /// </summary>
    public IEnumerator BeginSuperFreeSpins(int superfreespins, int freespins)
    {
        SubView.ClearPayLines();
        EffectsManager.GetInstance<SlotsEffectsManager>().ClearAllEffects();

        SubView.ToggleBalanceMultiplier(true);

        SubView.metaSideBarController.ShowSideBar<MetaHUDItem>(false);
        SubView.sidebarController.ShowSideBarItem(false, "LoyaltyAccumulator");
        if (!IsFreeSpinMode())
        {

            if (this.IsAutoSpinMode())
            {
                this.StopAutoSpin(true);
            }
            EventManager.OnLockView(true);
            EventManager.OnHideMetaMeters();
            spinButton.messageName = "SkipButtonPressed";
            this.remainingFreeSpinCount = freespins;
            this.remainingSuperFreeSpinCount = superfreespins;
            spinButton.SetButtonEnabledWithColor(false, SpinButtonBase.COLOR_FREESPIN);
            this.UpdateRemainingFreeSpins(freespins);
            this.UpdateRemainingSuperFreeSpins(superfreespins);
            SetFreeSpinMode(true);
            popsicle.gameObject.SetActive(true);
            EffectsManager.GetInstance<SlotsEffectsManager>().ClearAllEffects();
            EffectsManager.GetInstance<SlotsEffectsManager>().TriggerFreeSpinEffects(spinButton.gameObject, SubView.GameID, true);

            yield return new WaitForSeconds(1f);

            if(remainingSuperFreeSpinCount > 0)
            {
                SendSuperFreeSpinRequest();
            }
            else if (remainingFreeSpinCount > 0)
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
            // Instant FS
            RollUpSpins = RollUpSpinsRemaining(freespins);
            yield return StartCoroutine(RollUpSpins);

            if (remainingFreeSpinCount > 7)
            {
                SubView.ToggleBalanceButton(true);
            }
        }

        yield return null;
    }

    /// <summary>
    /// Starts the Begin coroutine for whichever count is positive, preferring super spins. With
    /// both counts at 0, nothing starts.
    /// </summary>
    void RestartFreeSpins()
    {
        SubView.spinButton.SetColor(SpinButtonBase.COLOR_FREESPIN);
        
        if(remainingSuperFreeSpinCount > 0)
        {
            StartCoroutine(BeginSuperFreeSpins(remainingSuperFreeSpinCount, remainingFreeSpinCount));
        }
        else if(remainingFreeSpinCount > 0)
        {
            StartCoroutine(BeginFreeSpins(remainingFreeSpinCount));
        }
    }

    /// <summary>
    /// Undoes free-spin mode. It restores the spin message, clears effects and paylines, resets
    /// subview flags, leaves the mode after 0.2 seconds, resets the win total and the given list,
    /// hides the free-spin background, shows the sidebars and exits the spin-complete handler's
    /// current state. Idle messages restart one frame after the looping messages stop.
    /// </summary>
    public IEnumerator EndFreeSpins()
    {
        spinButton.messageName = "SpinButtonPressed";
        SubView.ToggleBalanceMultiplier(false);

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

        SetFreeSpinMode(false);

        EffectsManager.GetInstance<SlotsEffectsManager>().WinCelebrationEffectsCtrller.ClearEffects();
        freeSpinWinTotal = 0;
        SubView.StopLoopingMessages();
        yield return null;

        SubView.LoopIdleMessages();
        freeSpinsGiven = new List<int>();
        SubView.ToggleBalanceButton(false);

        //Hide Free Spin Background
        SubView.ToggleBG(0);

        //Show sidebars
        SubView.metaSideBarController.ShowSideBar<MetaHUDItem>(true);
        SubView.sidebarController.ShowSideBarItem(true, "LoyaltyAccumulator");


        SubView.SpinCompleteHandler.ExitCurrentState();
    }

    /// <summary>
    /// Label positions are reset on every call, so the normal layout returns after a "LAST FREE
    /// SPIN" display. Because counts are decremented before the spin plays, 0 means the spin now
    /// running is the last one, so 1 left becomes 0 and shows "LAST FREE SPIN".
    /// </summary>
    protected void UpdateRemainingFreeSpins(int remaining)
    {
        spinButton.SetTypeText("FREE");
        spinButton.SetSpinText("SPINS");
        spinButton.SetAmount(remaining);

        spinButton.spinText.transform.localPosition = new Vector3(-8, 20f, -2f);
        spinButton.typeText.transform.localPosition = new Vector3(-8, 86f, -2f);

        if (remaining <= 0)
        {
            spinButton.SetTypeText("LAST\nFREE");
            spinButton.SetSpinText("SPIN");

            spinButton.typeText.transform.localPosition = new Vector3(-8, 16, -2f);
            spinButton.spinText.transform.localPosition = new Vector3(-8, -60f, -2f);

        }
    }

    /// <summary>
    /// Uses the same layout rules as UpdateRemainingFreeSpins, applied to the super-free count.
    /// </summary>
    protected void UpdateRemainingSuperFreeSpins(int remaining)
    {
        spinButton.SetTypeText("FREE");
        spinButton.SetSpinText("SPINS");
        spinButton.SetAmount(remaining);

        spinButton.spinText.transform.localPosition = new Vector3(-8, 20f, -2f);
        spinButton.typeText.transform.localPosition = new Vector3(-8, 86f, -2f);

        if (remaining <= 0)
        {
            spinButton.SetTypeText("LAST\nFREE");
            spinButton.SetSpinText("SPIN");

            spinButton.typeText.transform.localPosition = new Vector3(-8, 16, -2f);
            spinButton.spinText.transform.localPosition = new Vector3(-8, -60f, -2f);

        }
    }
    
    /// <summary>
    /// Adds freespins to the real count at once, then animates the displayed value over 0.12
    /// seconds per spin and plays a tick whenever the shown number changes. For example, 4 plus 10
    /// runs for 1.2 seconds and shows 4 through 13, because the cast truncates and t stays below 1.
    /// The final call then shows 14. With 0 spins the loop is skipped and only the last tick and
    /// update run.
    /// </summary>
    IEnumerator RollUpSpinsRemaining(int freespins)
    {
        

        float timeElapsed = 0;
        float duration = 0.12f * freespins;
        int startingSpins = remainingFreeSpinCount;

        int spins = startingSpins;

        remainingFreeSpinCount += freespins;
        int prevSpins = spins;
        while (timeElapsed < duration)
        {
            spins = (int)Mathf.Lerp(startingSpins, remainingFreeSpinCount, timeElapsed / duration);

            if (spins != prevSpins)
            {
                prevSpins = spins;
                SoundManager.GetInstance().PlaySoundEffect("main", SoundList.garvetra_FreeGameCountUp, 0.25f, 0, false,true);
            }

            UpdateRemainingFreeSpins(spins);
            timeElapsed += Time.deltaTime;
            yield return null;
        }

  
        SoundManager.GetInstance().PlaySoundEffect("main", SoundList.garvetra_FreeGameCountUp, 0.25f, 0, false,true);
        UpdateRemainingFreeSpins(remainingFreeSpinCount);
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
    /// Logs analytics for a winning spin, recording whether the progressive was qualified or
    /// tagging it as a free-spin reel win. It records whether a blocking bonus is pending, holds
    /// the reels for the minimum time, stops them, drains the suppression queue and then displays
    /// the results.
    /// </summary>
    public IEnumerator HandleSpinResult(ISpinResult spinResult)
    {
        if (spinResult.TotalPayout > 0)
        {
            if (MetaControllers.GetInstance().ProgressiveController.progressiveIsQualified())
            {
                UniversalAnalyticsManager.Instance.LogEventWithParameters(
                    ConfigManager.GetAnalytics<SlotsAnalyticsConfig>().GetSlotsTrackingEvent(TrackingSlots.Slots_ReelWinProgressive),
                    new Dictionary<string, string>() {
                        { "st2", SubView.GameID},
                        { "v", spinResult.TotalPayout.ToString()}},
                    null
                    );
            }
            else
            {
                UniversalAnalyticsManager.Instance.LogEventWithParameters(
                    ConfigManager.GetAnalytics<SlotsAnalyticsConfig>().GetSlotsTrackingEvent(TrackingSlots.Slots_ReelWin),
                    new Dictionary<string, string>() {
                        { "st2", SubView.GameID},
                        { "st3", "Free Spin"},
                        { "v", spinResult.TotalPayout.ToString()}
                        },
                    null
                    );
            }
        }

        SubView.SpinCompleteHandler.blockingBonusInProgress = SubView.CheckBlockingBonusEvents(spinResult.BonusComponents);

        // For example, a response after 0.4 seconds waits another 0.6 seconds before the reels
        // stop.
        while (Time.time - this.spinStartTime < MIN_SPIN_TIME)
        {
            yield return null;
        }

        yield return this.StartCoroutine(this.StopSpin(spinResult.ReelsBySymbolIndex, spinResult));

        SubView.OnSpinComplete();

        yield return DrainSuppressionQueue();

        yield return this.StartCoroutine(this.DisplaySpinResults(spinResult));

        
    }

    /// <summary>
    /// After a result has fully played, it requests the next super or free spin, or ends the mode
    /// and replays the payline cycle later.
    /// </summary>
    public virtual IEnumerator HandleFreeSpinResult(ISpinResult spinResult)
    {
        yield return this.StartCoroutine(this.HandleSpinResult(spinResult));

        // if the server triggers another set of freeSpins mid-freespin, start them up again - dont finish up freespin mode
        if (remainingSuperFreeSpinCount > 0)
        {
            SendSuperFreeSpinRequest();
        }
        else if (remainingFreeSpinCount > 0)
        {
            SendFreeSpinRequest();
        }
        else
        {
            StartCoroutine(EndFreeSpins());
            yield return new WaitForSeconds(4f); // wait for roll-up to finish
            StartCoroutine(this.SpinResultHelper(spinResult));
        }
    }

    /// <summary>
    /// When no blocking bonus is pending, it re-enables the button and shows either idle messages
    /// or the win. Spinning is cleared before the bonus events run, and then wins are added to the
    /// total and all winning paylines are shown.
    /// </summary>
    protected virtual IEnumerator DisplaySpinResults(ISpinResult spinResult)
    {
        if (!SubView.SpinCompleteHandler.blockingBonusInProgress)
        {
            this.spinButton.SetButtonEnabled(true);

            if (spinResult.TotalPayout == 0)
            {
                if (!this.IsAutoSpinMode() && !IsFreeSpinMode())
                {
                    SubView.LoopIdleMessages();
                }
            }
            else
            {
                this.popsicle.SetMessage("Win: " + Util.formatNumber(spinResult.TotalPayout));
            }
        }

        this.SetSpinning(false);

        yield return StartCoroutine(SubView.SpinCompleteHandler.HandleBonusEvents(spinResult));

        if (spinResult.TotalPayout > 0)
        {
            SubView.EnableSkip();

            if (IsFreeSpinMode())
            {
                freeSpinWinTotal += spinResult.TotalPayout;
            }

            SubView.CalculateOffset(spinResult);

            var BullView = SubView;
            // This runs on the subview's coroutainer rather than on this component, so
            // StopAllCoroutines here does not cancel it.
            yield return BullView.coroutainer.StartCoroutine(BullView.ShowAllPaylineWin(spinResult));
        }

        yield return this.StartCoroutine(this.SpinResultHelper(spinResult));

        SlotsEventManager.OnSpinComplete(true);
    }

    /// <summary>
    /// For each triggered instant free-spins component, it waits 0.6 seconds and records the grant,
    /// the wager and the target count. It sets GoToTheBalance, which makes the next
    /// SendFreeSpinRequest start the bonus game. It then plays the symbol cycle and plaque, and
    /// BeginFreeSpins rolls the count up. With several triggered components, each adds to the total
    /// in turn.
    /// </summary>
    public virtual IEnumerator HandleBonusResult(ISpinResult spinResult)
    {
        yield return null;
        foreach (ISlotsModelComponent component in spinResult.BonusComponents)
        {
            if (component is InstantFreeSpinsSpinResult && ((SlotsBonusComponent)component).HasTriggered())
            {
                InstantFreeSpinsSpinResult fsComponent = (InstantFreeSpinsSpinResult)component;
            
                yield return new WaitForSeconds(0.6f);

                freeSpinsGiven.Add(fsComponent.FreeSpinsTriggerInstant.NumFreeSpins);
                requiredFreeSpinWager = fsComponent.FreeSpinsTriggerInstant.RequiredWager;
                updatedRemainingFreeSpins = remainingFreeSpinCount + fsComponent.FreeSpinsTriggerInstant.NumFreeSpins;
                SubView.GoToTheBalance = true;
                SubView.EnableSkip();

                yield return StartCoroutine(SubView.CycleBonusSymbols(spinResult));

                yield return SubView.coroutainer.StartCoroutine(SubView.ShowFSPlaque(fsComponent.FreeSpinsTriggerInstant.NumFreeSpins));


                yield return this.StartCoroutine(BeginFreeSpins(fsComponent.FreeSpinsTriggerInstant.NumFreeSpins));
            }
        }
    }

    public void Enter()
    {
      
    }


    /// <summary>
    /// Restores the default label positions and switches the reels back to the MPF strips.
    /// </summary>
    public void Exit()
    {
        spinButton.spinText.transform.localPosition = new Vector3(-8, 20f, -2f);
        spinButton.typeText.transform.localPosition = new Vector3(-8, 86f, -2f);

        SubView.AssignReelStrips(ReelStripType.MPF_REELS);
    }

   

    /// <summary>
    /// This controller never enters autospin, so the autospin checks in the Begin methods never
    /// stop anything.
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
