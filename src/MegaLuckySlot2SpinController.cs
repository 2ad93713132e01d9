/*
 * Runs the spin flow of a three-symbol lucky machine view in Unity. A press disables the button
 * and, if the subview has tokens, logs analytics, starts the reels locally and sends the spin cost
 * to the server. When the result arrives, its Type and Symbol are mapped to a target symbol index
 * per reel, and the reels are stopped there before celebrations play. Initialize must run first,
 * because every step reads SubView. Between Spin and the end of HandleSpinResult, or a failed
 * request, the view stays locked and popups stay suppressed, and isSpinning and spinStartTime
 * track the spin in progress.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using DorveRo.Analytics;
using DorveRo.Network;
using DorveRo.ZalvaRia.Mobile.Network.Controllers;
using DorveRo.ZalvaRia.Mobile.Network.Models;
using MegaLuckyMachineSpinResult = DorveRo.MyVegas.Mobile.Network.Models.MegaLuckyMachineSpinResult;

public class MegaLuckySlot2SpinController : MonoBehaviour
{
    /// <summary>
    /// Minimum seconds a spin runs: HandleSpinResult waits until this much time has passed since
    /// spinStartTime, so even a fast reply shows a full second of spinning.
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
    protected const float SPIN_BUTTON_HIDING_X = 160;
    protected const float SPIN_BUTTON_HIDING_Y = -150;
    protected const float SPIN_BUTTON_HIDING_Z = -150;

    protected const float SPIN_BUTTON_VISIBLE_X = -138;
    protected const float SPIN_BUTTON_VISIBLE_Y = 85;
    protected const float SPIN_BUTTON_VISIBLE_Z = -150;

    protected const int WRONG_GAME_SPIN_THRESHOLD = 5;

    protected int NUMBER_OF_PAYLINES = 30;

    protected MegaLuckySlot2SubView SubView;

    protected float spinStartTime = 0;
    protected bool isSpinning = false; //whether we're currently in the middle of a spin or not

    protected bool willExitAutoSpinMode = false;

    protected bool autoSpinMode = false;

    protected int remainingAutoSpinCount = 0;

    protected static int static_RESUME_AUTOSPIN_COUNT = 0;


    protected bool StopReels = false;

    /// <summary>
    /// Reel stop delay chosen on each press: SpinButtonPressed sets 0.4 for a normal spin and 0
    /// when the press stops a spin already running.
    /// </summary>
    public float VariableReelStopTime
    {
        get;
        set;
    }
    /// <summary>
    /// Reset to MIN_SPIN_TIME on every press, and lowered to MIN_FREESPIN_TIME by a stop tap.
    /// </summary>
    protected float VariableMinSpinTime = MIN_SPIN_TIME;

    // Constants to determine the relative position of reels
    protected float reelSpacing = REEL_SPACING;

    protected float reelsXOffset = REELS_X_OFFSET;
    protected float reelsYOffset = REELS_Y_OFFSET;

    protected Material paylineMaterial;

    /// <summary>
    /// Incremented by SpinHelper at the start of every spin.
    /// </summary>
    protected int resultIndex;

    /// <summary>
    /// Set true by the SuppressionQueueDrained event and re-seeded by DrainSuppressionQueueHelper,
    /// which loops until it is true.
    /// </summary>
    protected bool suppressionQueueDrained = false;

    protected int wrongGameSpinCounter = 0;

    /// <summary>
    /// Waits one frame and then unlocks the view.
    /// </summary>
    public IEnumerator PlayOpeningAnimation()
    {
        yield return null;

        EventManager.OnUnlockView();
    }

    // public methods

    public virtual void Initialize(MegaLuckySlot2SubView subview)
    {
        // Must run before Enter or any spin. It also subscribes the handler that ends the wait in
        // DrainSuppressionQueueHelper.
        SubView = subview;
        EventManager.SuppressionQueueDrained += OnSuppressionQueueDrained;
    }

    private void OnSuppressionQueueDrained()
    {
        suppressionQueueDrained = true;
    }

    // drain the suppression queue (levelup/achievement/favor dialogs)
    // don't let any further spins happen until the suppression queue is drained
    protected IEnumerator DrainSuppressionQueue()
    {
        yield return StartCoroutine(DrainSuppressionQueueHelper());
    }

    protected IEnumerator DrainSuppressionQueueHelper()
    {
        // Before checking DrainQueueComplete, give the suppression queue a chance to drain
        yield return new WaitForSeconds(SUBVIEW_HUD_ITEM_DELAY_INTERVAL);

        // Seeds the flag from the current pending state. If nothing is pending, the loop below
        // exits at once; otherwise it waits for the drained event to set the flag.
        suppressionQueueDrained = (!GlobalEventManager.GetInstance().SupressedEventsPending());

        // Suppression is switched off before the wait, so the loop depends on the pending events
        // being released and the drained event firing.
        EventManager.OnSuppressPopup(false);

        while (!suppressionQueueDrained)
        {
            yield return null;
        }
    }

    public void Enter()
    {
        // The entry sequence takes about two seconds (1 s, then five reels at 0.1 s each, then 0.5
        // s) before the spin button is enabled.
        StartCoroutine(coEnter());
    }

    #region Reel Stop Logic

    /*
     * Spin Reel Logic
     * 
    */
    protected IEnumerator SendSpinReelsRequest(int wager)
    {
        // msr and failed are written by the callbacks and polled below. A success reply that is
        // not a MegaLuckyMachineSpinResult counts as a failure, just as the error callback does.
        MegaLuckyMachineSpinResult msr = null;
        bool failed = false;
        DotNetMobileServer.GetInstance().MegaLuckyMachine2_Spin(wager, x => { msr = x as MegaLuckyMachineSpinResult; failed = msr == null; }, () => { failed = true; }); 

        while (msr == null && !failed)
        {
            yield return null;
        }

        // On failure, this undoes what Spin set up: it clears the spinning flag, lifts popup
        // suppression, unlocks the view and re-enables the button. It then ends here, and
        // HandleSpinResult does not run.
        if (msr == null)
        {
            SetSpinning(false);
            EventManager.OnSuppressPopup(false);
            EventManager.OnUnlockView();
            SubView.spinButton.SetButtonEnabled(true);
            yield break;
        }

        yield return StartCoroutine(HandleSpinResult(msr));
    }

    public IEnumerator HandleSpinResult(MegaLuckyMachineSpinResult spinResult)
    {
        // The time is measured from spinStartTime, which Spin set through SetSpinning(true). For
        // example, a reply that arrives 0.3 s after the press waits a further 0.7 s.
        while (Time.time - spinStartTime < MIN_SPIN_TIME)
        {
            yield return null;
        }

        // Each Type owns a pair of indices: the single symbol at 0, 2 or 4 for Credits, XP or
        // Premium, and its stacked version at 1, 3 or 5. winType is 2 for three stacks and 1 for
        // the other listed combinations. A Symbol not listed under a known Type keeps {0,0,0} with
        // winType 0.
        int[] ReelsBySymbolIndex = new int[3];
        int winType = 0;

        System.Random r = new System.Random();

        if (spinResult.Type == "Credits")
        {
            if (spinResult.Symbol == "SingleSingleSingle")
            {
                winType = 1;
                ReelsBySymbolIndex = new[] { 0, 0, 0 };
            }
            else if (spinResult.Symbol == "StackStackStack")
            {
                winType = 2;
                ReelsBySymbolIndex = new[] { 1, 1, 1 };
            }
            else if (spinResult.Symbol == "StackStackSingle")
            {
                winType = 1;
                // r.Next(0, 3) yields 0, 1 or 2 and picks one of three orderings with the same mix
                // of stacked and single symbols. For example, StackStackSingle with tmp 1 gives
                // {1, 0, 1}.
                int tmp = r.Next(0, 3);

                if (tmp == 0)
                {
                        ReelsBySymbolIndex = new[] { 1, 1, 0 };
                }
                else if (tmp == 1)
                {
                        ReelsBySymbolIndex = new[] { 1, 0, 1 };
                }
                else
                {
                        ReelsBySymbolIndex = new[] { 0, 1, 1 };
                }
            }
            else if (spinResult.Symbol == "StackSingleSingle")
            {
                winType = 1;
                int tmp = r.Next(0, 3);

                if (tmp == 0)
                {
                        ReelsBySymbolIndex = new[] { 1, 0, 0 };
                }
                else if (tmp == 1)
                {
                        ReelsBySymbolIndex = new[] { 0, 0, 1 };
                }
                else
                {
                        ReelsBySymbolIndex = new[] { 0, 1, 0 };
                }
            }
        }
        else if (spinResult.Type == "XP")
        {
            if (spinResult.Symbol == "SingleSingleSingle")
            {
                winType = 1;
                ReelsBySymbolIndex = new[] { 2, 2, 2 };
            }
            else if (spinResult.Symbol == "StackStackStack")
            {
                winType = 2;
                ReelsBySymbolIndex = new[] { 3, 3, 3 };
            }
            else if (spinResult.Symbol == "StackStackSingle")
            {
                winType = 1;
                int tmp = r.Next(0, 3);

                Debug.Log(tmp);
                if (tmp == 0)
                {
                    ReelsBySymbolIndex = new[] { 3, 3, 2 };
                }
                else if (tmp == 1)
                {
                    ReelsBySymbolIndex = new[] { 2, 3, 3 };
                }
                else
                {
                    ReelsBySymbolIndex = new[] { 3, 2, 3 };
                }
            }
            else if (spinResult.Symbol == "StackSingleSingle")
            {
                winType = 1;
                int tmp = r.Next(0, 3);

                if (tmp == 0)
                {
                    ReelsBySymbolIndex = new[] { 3, 2, 2 };
                }
                else if (tmp == 1)
                {
                    ReelsBySymbolIndex = new[] { 2, 2, 3 };
                }
                else
                {
                    ReelsBySymbolIndex = new[] { 2, 3, 2 };
                }
            }
        }
        else if (spinResult.Type == "Premium")
        {
            if (spinResult.Symbol == "SingleSingleSingle")
            {
                winType = 1;
                ReelsBySymbolIndex = new[] { 4, 4, 4 };
            }
            else if (spinResult.Symbol == "StackStackStack")
            {
                winType = 2;
                ReelsBySymbolIndex = new[] { 5, 5, 5 };
            }
            else if (spinResult.Symbol == "StackStackSingle")
            {
                winType = 1;
                int tmp = r.Next(0, 3);
                if (tmp == 0)
                {
                    ReelsBySymbolIndex = new[] { 5, 5, 4 };
                }
                else if (tmp == 1)
                {
                    ReelsBySymbolIndex = new[] { 5, 4, 5 };
                }
                else
                {
                    ReelsBySymbolIndex = new[] { 4, 5, 5 };
                }
            }
            else if (spinResult.Symbol == "StackSingleSingle")
            {
                winType = 1;
                int tmp = r.Next(0, 3);
                if (tmp == 0)
                {
                    ReelsBySymbolIndex = new[] { 5, 4, 4 };
                }
                else if (tmp == 1)
                {
                    ReelsBySymbolIndex = new[] { 4, 4, 5 };
                }
                else
                {
                    ReelsBySymbolIndex = new[] { 4, 5, 4 };
                }
            }
        }
        else
        {
            // For an unlisted Type, startingPos is 0 to 6. The upper bounds of Next are exclusive,
            // so the three offsets are always 0, 2 and 4. The reels therefore get startingPos,
            // startingPos+2 and startingPos+4, each modulo 5, which are three different indices
            // with winType 0. For example, startingPos 4 gives {4, 1, 3}.
            int startingPos = r.Next(0, 7);
            ReelsBySymbolIndex = new[] { (r.Next(0, 1) + startingPos) % 5, (r.Next(2, 3) + startingPos) % 5, (r.Next(4, 5) + startingPos) % 5 };
        }

        // Common server events fire before the reels stop, while the popup suppression turned on
        // by Spin is still active.
        TriggerCommonDtoEvents.TriggerEvents(spinResult.Common);

        // The reels must finish stopping before OnSpinComplete and the celebrations run, and the
        // button is enabled again only at the very end.
        yield return StartCoroutine(StopSpin(ReelsBySymbolIndex, spinResult));
        SubView.OnSpinComplete(winType);
        DisplaySpinResults(spinResult);

        // On a level-up, the button returns only after the suppressed queue drains, and that
        // helper also lifts suppression. Otherwise suppression is lifted at once.
        if (spinResult.Common.LevelUpEvent != null)
        {
            yield return StartCoroutine(DrainSuppressionQueue());
        }
        else
        {
            EventManager.OnSuppressPopup(false);
        }

        SubView.spinButton.SetButtonEnabled(true);
    }

    // enter display methods

    private IEnumerator coEnter()
    {
        // The button stays disabled until every reel has run its intro.
        SubView.spinButton.SetButtonEnabled(false);

        // Wait for ui animation to complete
        yield return new WaitForSeconds(1.0f);

        // spin in the reels
        int reelIndex = 0;
        // Staggers the reel intros 0.1 s apart for indices 0 to 4, so slotReels must hold at least
        // five reels.
        while (reelIndex < 5)
        {
            SubView.slotReels[reelIndex].SkipIntro(0f);
            yield return new WaitForSeconds(0.1f);
            ++reelIndex;
        }

        yield return new WaitForSeconds(0.5f);

        SubView.spinButton.GetComponent<HUDItem>().Show();

        SubView.spinButton.SetButtonEnabled(true);
    }
    #endregion

    #region speed

    /*
     * StopSpin Logic 
    */
    protected IEnumerator SpinHelper()
    {
        // Counts the spin, then waits for the payline cycle to be killed, so the reels start only
        // after it has stopped.
        resultIndex++;
        yield return StartCoroutine(SubView.KillPaylineCycle());
        foreach (var sr in SubView.slotReels)
        {
            sr.Spin();
        }
    }

    public IEnumerator StopSpin(int[] reelsBySymbolIndex, IMegaLuckyMachineSpinResult spinResult)
    {

        // The subview receives the target indices first; this method then waits until every reel
        // reports it has stopped.
        yield return StartCoroutine(SubView.StopSpin(reelsBySymbolIndex, spinResult));
        // wait for the reels to stop
        yield return StartCoroutine(WaitForReelSpinCompletion());
    }

    protected virtual IEnumerator WaitForReelSpinCompletion()
    {
        bool allReelsStopped = false;
        // Yields before each check, so it always takes at least one frame, and loops until no reel
        // reports isSpinning.
        while (!allReelsStopped)
        {
            yield return null;

            allReelsStopped = true;

            for (int i = 0; i < SubView.slotReels.Length; i++)
            {
                MegaLuckySlot2Reel sr = SubView.slotReels[i];
                if (sr.isSpinning)
                {
                    allReelsStopped = false;
                }
            }
        }

        SubView.spinButton.SetSpinText("SPIN");
    }

    #endregion

    // relay spinning flags

    public void SetSpinning(bool spinEnabled)
    {
        // Only enabling records a start time; disabling leaves spinStartTime unchanged.
        isSpinning = spinEnabled;

        if (spinEnabled)
        {
            spinStartTime = Time.time;
        }
    }

    protected void DisplaySpinResults(IMegaLuckyMachineSpinResult spinResult)
    {
        // Clears the spinning flag, so the next press is treated as a new spin rather than a stop
        // tap. It then ends the wager, unlocks the view and plays celebrations for the result's
        // Type and Value.
        SetSpinning(false);

        EventManager.OnWagerComplete();
        EventManager.OnUnlockView();
        
        SubView.AllCelebrations(spinResult.Type, spinResult.Value);
    }

    /// <summary>
    /// Hook that runs before each spin; the default waits one frame.
    /// </summary>
    protected virtual IEnumerator WaitForSubviewToClearStartSpin()
    {
        yield return null;
    }

    protected IEnumerator CoStartSpinReels()
    {
        yield return StartCoroutine(WaitForSubviewToClearStartSpin());

        // Without tokens no request is sent; the view is unlocked, the paytable shown and the
        // button re-enabled instead.
        if (SubView.HasTokensToSpin())
        {
            // Spin analytics/server protocol/etc

            DorveRo.Analytics.UniversalAnalyticsManager analyticsInstance = UniversalAnalyticsManager.Instance;
            SlotsTrackingEvent evt = ConfigManager.GetAnalytics<SlotsAnalyticsConfig>().GetSlotsTrackingEvent(TrackingSlots.Slots_SpinManual);
            Dictionary<string, string> Slotsevtdata = new Dictionary<string, string>();
            // The analytics payload holds the subview name, the action and the spin cost as a
            // string.
            Slotsevtdata.Add("st2", SubView.GetSubviewName());
            Slotsevtdata.Add("st3", "Spin");
            Slotsevtdata.Add("v", SubView.GetSpinCost().ToString());

            analyticsInstance.LogEventWithParameters(evt, Slotsevtdata, null);
            // Spin starts the reels and records spinStartTime before the request goes out, so the
            // minimum spin time counts from this point. The spin cost is the wager sent to the
            // server.
            Spin();

            StartCoroutine(SendSpinReelsRequest(SubView.GetSpinCost()));
        }
        else
        {
            // show the paytable for as long as we're unable to spin
            EventManager.OnUnlockView();
            SubView.ShowPaytable();
            SubView.spinButton.SetButtonEnabled(true);
        }
    }

    /// <summary>
    /// Sets up the state that SendSpinReelsRequest or HandleSpinResult later undo: the spinning
    /// flag and start time, the view lock and popup suppression. The reels themselves start in
    /// SpinHelper, after the payline cycle ends.
    /// </summary>
    public void Spin()
    {
        // notify that we're starting a spin so the HUD can prepare itself for closing
        SetSpinning(true);

        // notify the subview of the spin start
        SubView.OnSpinStart();

        // spend the user given wager
        EventManager.OnLockView(true);
        EventManager.OnSuppressPopup(true);
        SlotsEventManager.OnSpinStart();
        EventManager.OnWagerStart();

        StartCoroutine(SpinHelper());
    }

    /// <summary>
    /// Hides earlier celebrations and resets the reel timing on every press. In both cases below,
    /// the button is then disabled and StartSpinReels is called.
    /// </summary>
    public void SpinButtonPressed()
    {
        SubView.Celebration01.SetActive(false);
        SubView.Celebration02.SetActive(false);
        SubView.SymbolsHighlight.Play("Idle");

        SoundManager.GetInstance().PlaySoundEffect(ConfigManager.Config.GetBundleForGame("MegaLuckyMachine2"), SoundList.Garvetra_MLM_Reelspin, 1.0f);
        VariableMinSpinTime = MIN_SPIN_TIME;
        VariableReelStopTime = 0.4f;
        StopReels = false;

        // A press during a spin, outside auto-spin mode, counts as a stop tap: it shortens the
        // timings, sets StopReels and logs a stop event under a fixed room name.
        if (isSpinning && !autoSpinMode)
        {
            VariableMinSpinTime = MIN_FREESPIN_TIME;
            VariableReelStopTime = 0f;
            SubView.spinButton.SetButtonEnabled(false);
            StopReels = true;
            //Analytics STOP SPIN TAP 
            DorveRo.Analytics.UniversalAnalyticsManager analyticsInstance = UniversalAnalyticsManager.Instance;
            SlotsTrackingEvent evt = ConfigManager.GetAnalytics<SlotsAnalyticsConfig>().GetSlotsTrackingEvent(TrackingSlots.Slots_StopSpin);
            Dictionary<string, string> Slotsevtdata = new Dictionary<string, string>();
            Slotsevtdata.Add("st2", "Super_Lucky_Room");
            analyticsInstance.LogEventWithParameters(evt, Slotsevtdata, null);
        }

        SubView.spinButton.SetButtonEnabled(false);

        StartSpinReels();

        SlotsEventManager.OnSpinButtonPressed();
    }

    public bool IsSpinning()
    {
        return isSpinning;
    }

    /// <summary>
    /// Puts the button back to a plain spin showing the current spin cost.
    /// </summary>
    public void SetNormalSpinButton()
    {
        SubView.spinButton.SetTypeText(string.Empty);
        SubView.spinButton.SetSpinText("SPIN");
        SubView.spinButton.SetAmount(SubView.GetSpinCost()); // set the wager of the normal spin (in case we didnt have a freespin
    }

    protected void StartSpinReels()
    {
        // kick off a coroutine to make exit animations happen before the spin occurs
        StartCoroutine(CoStartSpinReels());
    }
}
