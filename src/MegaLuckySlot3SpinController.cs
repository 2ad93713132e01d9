/*
 * Drives one lucky-machine spin from button press to celebration. SpinButtonPressed leads to
 * CoStartSpinReels, which goes ahead only if the subview reports tokens to spin. Spin then records
 * the start time, locks the view, suppresses popups and starts the reels, while
 * SendSpinReelsRequest polls each frame for the server's answer. HandleSpinResult turns the
 * result's Type and Symbol into one symbol index per reel, stops the reels on them, plays the
 * celebrations and lifts popup suppression before re-enabling the spin button. Initialize must run
 * first, since nearly every step goes through SubView.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DorveRo.Analytics;
using DorveRo.ZalvaRia.Mobile.Network.Models;
using Facebook.Unity;
using UnityEngine;
using MegaLuckyMachineSpinResult = DorveRo.MyVegas.Mobile.Network.Models.MegaLuckyMachineSpinResult;

/* This class controls the start/stop spin, scrolling, and animation of the Mega Lucky 7 reels,
 * as well as the repeating display of winning combinations after a spin.
 */
public class MegaLuckySlot3SpinController : MonoBehaviour
{
    // Spin time constants
    protected const float MIN_SPIN_TIME = 1.0f;
    /// <summary>
    /// Assigned to VariableMinSpinTime when a press stops a spin in progress.
    /// </summary>
    protected const float MIN_FREESPIN_TIME = 0.5f;
    protected const float MIN_AUTOSPIN_TIME = 0.5f;

    // Payline cycle time constants
    protected const float PAYLINE_CYCLE_DISPLAY_TIME = 1.0f;
    protected const float PAYLINE_SHOW_ALL_DISPLAY_TIME = 1.0f;
    protected const float PAYLINE_FREESPIN_SHOW_ALL_DISPLAY_TIME = 0.5f;

    // Mini Progressive Fill constant
    protected const float MPF_SCALE_INTERVAL = 4.5f;

    // HUD Item Introduction constant
    protected const float SUBVIEW_HUD_ITEM_DELAY_INTERVAL = 2.0f;

    // Location/spacing constants
    protected const float REEL_SPACING = 328f;
    protected const float REELS_X_OFFSET = -657f;
    protected const float REELS_Y_OFFSET = 626f;

    /// <summary>
    /// Assigned only by Initialize; coroutines that run before then would dereference null.
    /// </summary>
    protected MegaLuckySlot3SubView SubView;

    /// <summary>
    /// Recorded by SetSpinning(true); HandleSpinResult measures its minimum spin time from here.
    /// </summary>
    protected float spinStartTime;
    /// <summary>
    /// Set by Spin, and cleared by DisplaySpinResults or by a failed request. A press while it is
    /// true and autoSpinMode is false counts as a stop press.
    /// </summary>
    protected bool isSpinning;
    protected bool willExitAutoSpinMode;
    protected bool autoSpinMode;
    protected int remainingAutoSpinCount;

	protected int NUMBER_OF_PAYLINES = 30;
    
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

    /// <summary>
    /// Set to 0.4 by a normal press and to 0 by a stop press.
    /// </summary>
    public float VariableReelStopTime { get; set; }
    protected float VariableMinSpinTime = MIN_SPIN_TIME;
	protected float reelSpacing = REEL_SPACING;
    protected float reelsXOffset = REELS_X_OFFSET;
    protected float reelsYOffset = REELS_Y_OFFSET;

    /// <summary>
    /// True only after a stop press; every press resets it first.
    /// </summary>
    protected bool StopReels;
    protected Material paylineMaterial;

    /// <summary>
    /// Incremented once per spin in SpinHelper.
    /// </summary>
    protected int resultIndex;

    /// <summary>
    /// Seeded by DrainSuppressionQueueHelper and set true by the SuppressionQueueDrained event; the
    /// helper's wait loop polls it.
    /// </summary>
    protected bool suppressionQueueDrained;

    protected int wrongGameSpinCounter;

    protected static int static_RESUME_AUTOSPIN_COUNT = 0;
 
    public IEnumerator PlayOpeningAnimation()
    {
        // Waits one frame before unlocking the view.
        yield return null;
        EventManager.OnUnlockView();
    }

    public virtual void Initialize(MegaLuckySlot3SubView subview)
    {
        SubView = subview;
        // The handler sets the flag that DrainSuppressionQueueHelper waits on.
        EventManager.SuppressionQueueDrained += OnSuppressionQueueDrained;
    }

    private void OnSuppressionQueueDrained()
    {
        suppressionQueueDrained = true;
    }

    protected IEnumerator DrainSuppressionQueue()
    {
        yield return StartCoroutine(DrainSuppressionQueueHelper());
    }

    protected IEnumerator DrainSuppressionQueueHelper()
    {
        // Gives HUD items two seconds before the queue is checked.
        yield return new WaitForSeconds(SUBVIEW_HUD_ITEM_DELAY_INTERVAL);

        // Seeding from the global manager ends the wait at once when nothing is pending; otherwise
        // only the event can end it.
        suppressionQueueDrained = !GlobalEventManager.GetInstance().SupressedEventsPending();
        // Lifts the popup suppression that Spin turned on.
        EventManager.OnSuppressPopup(false);

        // No timeout, so this waits until the drained event fires.
        while (!suppressionQueueDrained)
        {
            yield return null;
        }
    }

    public void Enter()
    {
        StartCoroutine(coEnter());
    }

    /// <summary>
    /// Sends the wager as the spin request, and the loop yields every frame until result is
    /// non-null before handing it to HandleSpinResult, or until the request fails.
    /// </summary>
    protected IEnumerator SendSpinReelsRequest(int wager)
    {
        MegaLuckyMachineSpinResult result = null;
        bool failed = false;
        // The success callback marks failure when its argument is not a
        // MegaLuckyMachineSpinResult, since the as cast yields null. The error callback marks
        // failure directly. Both write locals that the loop below polls.
        DotNetMobileServer.GetInstance().MegaLuckyMachine3_Spin(wager, x => { result = x as MegaLuckyMachineSpinResult; failed = result == null; }, () => { failed = true; });

        // Yields a frame at a time with no timeout until one of the callbacks fires.
        while (result == null && !failed)
        {
            yield return null;
        }

        // On failure, this undoes what Spin set up: spinning is cleared, popups are unsuppressed,
        // the view is unlocked and the button is re-enabled.
        if (result == null)
        {
            SetSpinning(false);
            EventManager.OnSuppressPopup(false);
            EventManager.OnUnlockView();
            SubView.spinButton.SetButtonEnabled(true);
            yield break;
        }

        yield return StartCoroutine(HandleSpinResult(result));
    }

    public IEnumerator HandleSpinResult(MegaLuckyMachineSpinResult spinResult)
    {
         // Holds the reels for at least MIN_SPIN_TIME after the spin started. A result arriving
         // 0.3 s in waits about 0.7 s more.
         while ((Time.time - spinStartTime) < MIN_SPIN_TIME)
        {
            yield return null;
        }


        // One symbol index per reel. Credits uses 0 for single and 1 for stacked, XP uses 2 and 3,
        // and Premium uses 4 and 5. winType stays 0 and the indices stay {0,0,0} when Type matches
        // but Symbol matches no case.
        int[] ReelsBySymbolIndex = new int[3];
        int winType = 0;
        System.Random r = new System.Random();

        // All three singles or all three stacks place the same symbol on every reel. The winType
        // of 2 marks only the all-stacked case.
        if (spinResult.Type == "Credits")
        {
            if (spinResult.Symbol == "SingleSingleSingle")
            {
                winType = 1;
                ReelsBySymbolIndex = new int[] { 0,0,0};
            }
            else if (spinResult.Symbol == "StackStackStack")
            {
                winType = 2;
                ReelsBySymbolIndex = new int[] { 1, 1,1 };
            }
            else if (spinResult.Symbol == "StackStackSingle")
            {
                winType = 1;
                // r.Next(0, 3) yields 0, 1 or 2, choosing which reel shows the single symbol among
                // the two stacked ones.
                int tmp = r.Next(0, 3);
                if (tmp == 0)
                {
                    ReelsBySymbolIndex = new int[] { 1, 1, 0 };

                }
                else if (tmp == 1)
                {
                    ReelsBySymbolIndex = new int[] { 1, 0, 1 };

                }
                else
                {
                    ReelsBySymbolIndex = new int[] { 0, 1, 1 };
                }
            }
            else if (spinResult.Symbol == "StackSingleSingle")
            {
                winType = 1;
                    // Chooses which reel carries the one stacked symbol, with singles on the other
                    // two.
                    int tmp = r.Next(0, 3);
                    if (tmp == 0)
                    {
                        ReelsBySymbolIndex = new int[] { 1, 0, 0 };

                    }
                    else if (tmp == 1)
                    {
                        ReelsBySymbolIndex = new int[] { 0, 0, 1 };

                    }
                    else
                    {
                        ReelsBySymbolIndex = new int[] { 0, 1, 0 };
                    }


            }

        } else if (spinResult.Type == "XP")
        {
            // Same pattern as Credits, shifted to indices 2 and 3.
            if (spinResult.Symbol == "SingleSingleSingle")
            {
                winType = 1;
                ReelsBySymbolIndex = new int[] { 2, 2, 2};
            }
            else if (spinResult.Symbol == "StackStackStack")
            {
                winType = 2;
                ReelsBySymbolIndex = new int[] { 3, 3, 3};
            }
            else if (spinResult.Symbol == "StackStackSingle")
            {
                winType = 1;
                    int tmp = r.Next(0, 3);
                Debug.Log(tmp);
                    if (tmp == 0)
                    {
                        ReelsBySymbolIndex = new int[] { 3, 3, 2 };

                    }
                    else if (tmp == 1)
                    {
                        ReelsBySymbolIndex = new int[] { 2, 3, 3 };

                    }
                    else
                    {
                        ReelsBySymbolIndex = new int[] { 3, 2, 3 };
                    }
                
            }
            else if (spinResult.Symbol == "StackSingleSingle")
            {
                winType = 1;
                    int tmp = r.Next(0, 3);
                    if (tmp == 0)
                    {
                        ReelsBySymbolIndex = new int[] { 3, 2, 2 };

                    }
                    else if (tmp == 1)
                    {
                        ReelsBySymbolIndex = new int[] { 2, 2, 3 };

                    }
                    else
                    {
                        ReelsBySymbolIndex = new int[] { 2, 3, 2 };
                    }

                

            }


        }else if (spinResult.Type == "Premium")
        {
            // Same pattern again, on indices 4 and 5.
            if (spinResult.Symbol == "SingleSingleSingle")
            {
                winType = 1;
                ReelsBySymbolIndex = new int[] { 4, 4, 4 };
            }
            else if (spinResult.Symbol == "StackStackStack")
            {
                winType = 2;
                ReelsBySymbolIndex = new int[] { 5, 5,5 };
            }
            else if (spinResult.Symbol == "StackStackSingle")
            {
                winType = 1;
                int tmp = r.Next(0, 3);
                if (tmp == 0)
                {
                    ReelsBySymbolIndex = new int[] { 5, 5, 4};

                }
                else if (tmp == 1)
                {
                    ReelsBySymbolIndex = new int[] { 5, 4, 5 };

                }
                else
                {
                    ReelsBySymbolIndex = new int[] { 4, 5, 5};
                }
            }
            else if (spinResult.Symbol == "StackSingleSingle")
            {
                winType = 1;
                int tmp = r.Next(0, 3);
                if (tmp == 0)
                {
                    ReelsBySymbolIndex = new int[] { 5, 4, 4 };

                }
                else if (tmp == 1)
                {
                    ReelsBySymbolIndex = new int[] { 4, 4, 5 };

                }
                else
                {
                    ReelsBySymbolIndex = new int[] { 4, 5, 4 };
                }
            }
        }
        else
        {
            // For any other Type, startingPos is 0 to 6. Each inner Next has an exclusive upper
            // bound one above its lower, so it returns 0, 2 or 4, giving (s, s+2, s+4) mod 5. For
            // s = 6 that is {1,3,0}: three distinct indices in 0–4, with winType left at 0.
            int startingPos = r.Next(0, 7);
            ReelsBySymbolIndex = new int[] { (r.Next(0, 1)+startingPos)%5, (r.Next(2, 3) + startingPos) % 5, (r.Next(4,5) + startingPos) % 5 };
        }

		// Common events fire before the reels stop and the celebrations play.
		TriggerCommonDtoEvents.TriggerEvents(spinResult.Common);

		// Order matters here: reels stop and are awaited, the subview learns the winType, then
		// DisplaySpinResults clears spinning, unlocks the view and runs the celebrations.
		yield return StartCoroutine(StopSpin(ReelsBySymbolIndex, spinResult));
		SubView.OnSpinComplete(winType);
		yield return StartCoroutine(DisplaySpinResults(spinResult));
           // After a level-up, the drain both lifts suppression and waits for queued popups.
           // Otherwise suppression is simply lifted.
           if (spinResult.Common.LevelUpEvent != null)
            yield return StartCoroutine(DrainSuppressionQueue());
           else
            EventManager.OnSuppressPopup(false);
        
        // The button comes back only after every step above, so no new spin can start
        // mid-celebration.
        SubView.spinButton.SetButtonEnabled(true);
    }
    private IEnumerator coEnter()
    {
        // The button stays disabled through the intro, which takes about two seconds: 1 s, then
        // five reels at 0.1 s each, then 0.5 s.
        SubView.spinButton.SetButtonEnabled(false);

        // Wait a second before tumbling in the reels.
        yield return new WaitForSeconds(1f);

        // Tumble in the reels.
        int reelIndex = 0;
        // Indexes reels 0 to 4, so slotReels needs at least five entries.
        while (reelIndex < 5)
        {
            SubView.slotReels[reelIndex].SkipIntro(0f); // No delay.
            yield return new WaitForSeconds(0.1f);
            reelIndex++;
        }

        yield return new WaitForSeconds(0.5f);
        SubView.spinButton.GetComponent<HUDItem>().Show();
        SubView.spinButton.SetButtonEnabled(true);
    }

    protected IEnumerator SpinHelper()
    {
        // The payline cycle is killed and awaited before any reel starts spinning.
        resultIndex++;
        yield return StartCoroutine(SubView.KillPaylineCycle());

        foreach (MegaLuckySlot3Reel sr in SubView.slotReels)
        {
            sr.Spin();
        }
    }

    public IEnumerator StopSpin(int[] reelsBySymbolIndex, DorveRo.Network.IMegaLuckyMachineSpinResult spinResult)
    {
        // The subview stops the reels on the given indices, then every reel is polled until none
        // reports spinning.
        yield return StartCoroutine(SubView.StopSpin(reelsBySymbolIndex, spinResult));

        yield return StartCoroutine(WaitForReelSpinCompletion());
    }

    protected virtual IEnumerator WaitForReelSpinCompletion()
    {
        // Wait for all reels to finish spinning.
        bool allReelsStopped = false;
        // Yields before checking, so a reel just told to stop gets a frame to update.
        while (!allReelsStopped)
        {
            yield return null;
            allReelsStopped = true;
            for (int i = 0; i < SubView.slotReels.Length; ++i)
            {
                MegaLuckySlot3Reel sr = SubView.slotReels[i];
                if (sr.isSpinning)
                {
                    allReelsStopped = false;
                    break;
                }
            }
        }

        // Resets the button label once all reels have stopped.
        SubView.spinButton.SetSpinText("SPIN");
    }

    public void SetSpinning(bool spinEnabled)
    {
        this.isSpinning = spinEnabled;
        if (spinEnabled)
        {
            // Only enabling records the time; disabling leaves the last start time in place.
            spinStartTime = Time.time;
        }
    }

    protected IEnumerator DisplaySpinResults(DorveRo.Network.IMegaLuckyMachineSpinResult spinResult)
    {
        // Reset spinning animation
        SetSpinning(false);
        // Spinning is cleared and the view unlocked before the celebrations run, which receive the
        // result's Type and Value.
        EventManager.OnWagerComplete();

        EventManager.OnUnlockView();
        yield return StartCoroutine(SubView.AllCelebrations(spinResult.Type, spinResult.Value));
    }

    public IEnumerator SkipCoreography()
    {
        // Stops every coroutine on this behaviour, including a pending request poll or result
        // handling. The button is left disabled.
        StopAllCoroutines();
        SubView.spinButton.SetButtonEnabled(false);
        yield return null;
    }

    /// <summary>
    /// Virtual hook that waits one frame by default before the token check.
    /// </summary>
    protected virtual IEnumerator WaitForSubviewToClearStartSpin()
    {
        yield return null;
    }

    protected IEnumerator CoStartSpinReels()
    {
        yield return StartCoroutine(WaitForSubviewToClearStartSpin());

        // With tokens, this logs a manual-spin event carrying the subview name, "Spin" and the
        // spin cost. Without tokens, it unlocks the view, shows the paytable and re-enables the
        // button.
        if (SubView.HasTokensToSpin())
        {
          var analyticsManager = UniversalAnalyticsManager.Instance;
          var eventConfig = ConfigManager.GetAnalytics<SlotsAnalyticsConfig>().GetSlotsTrackingEvent(TrackingSlots.Slots_SpinManual);
          var values = new Dictionary<string, string>();
          values.Add("st2", SubView.GetSubviewName());
          values.Add("st3", "Spin");
          values.Add("v", SubView.GetSpinCost().ToString());
          analyticsManager.LogEventWithParameters(eventConfig, values);

          // The reels start locally before the request is sent, and the spin cost is passed as the
          // wager.
          Spin();
          StartCoroutine(SendSpinReelsRequest(SubView.GetSpinCost()));
        }
        else
        {
            EventManager.OnUnlockView();

            SubView.ShowPaytable();

            SubView.spinButton.SetButtonEnabled(true);
        }
    }

    /// <summary>
    /// Locks the view and suppresses popups. HandleSpinResult or the failure path in
    /// SendSpinReelsRequest must later lift both.
    /// </summary>
    public void Spin()
    {
        SetSpinning(true);

        SubView.OnSpinStart();

        EventManager.OnLockView(true);
        EventManager.OnSuppressPopup(true);
        SlotsEventManager.OnSpinStart();
        EventManager.OnWagerStart();

        // Runs as a coroutine so the reels start only after the payline cycle has been killed.
        StartCoroutine(SpinHelper());

        EffectsManager.GetInstance<SlotsEffectsManager>().ClearAllEffects();
    }

    public void SpinButtonPressed()
    {
        SubView.Celebration01.SetActive(false);
        SubView.Celebration02.SetActive(false);
        SubView.SymbolsHighlight.Play("Idle");
        SoundManager.GetInstance().PlaySoundEffect(ConfigManager.Config.GetBundleForGame("MegaLuckyMachine2"), SoundList.Garvetra_MLM_Reelspin);
        // These defaults apply to a fresh spin. A stop press swaps in the shorter timings, sets
        // StopReels and logs a stop event.
        VariableMinSpinTime = MIN_SPIN_TIME;
        VariableReelStopTime = 0.4f;
        StopReels = false;
        if (this.isSpinning && !autoSpinMode)
        {
            VariableMinSpinTime = MIN_FREESPIN_TIME;
            VariableReelStopTime = 0.0f;
            SubView.spinButton.SetButtonEnabled(false);
            StopReels = true;
            var analyticsManager = UniversalAnalyticsManager.Instance;
            var eventConfig = ConfigManager.GetAnalytics<SlotsAnalyticsConfig>().GetSlotsTrackingEvent(TrackingSlots.Slots_StopSpin);
            var values = new Dictionary<string, string>();
            values.Add("st2","Super_Lucky_Room");
            analyticsManager.LogEventWithParameters(eventConfig, values);
        }

        // Disabled on every press; the end of HandleSpinResult, the failure path or the no-token
        // path re-enables it.
        SubView.spinButton.SetButtonEnabled(false);
        StartSpinReels();
        SlotsEventManager.OnSpinButtonPressed();
    }

    public bool IsSpinning()
    {
        return this.isSpinning;
    }

    public void SetNormalSpinButton()
    {
        // Clears the type text and shows SPIN with the current spin cost.
        SubView.spinButton.SetTypeText(string.Empty);
        SubView.spinButton.SetSpinText("SPIN");
        SubView.spinButton.SetAmount(SubView.GetSpinCost());
    }

    protected void StartSpinReels()
    {
        // Runs the token check and spin start as a coroutine so the subview hook can yield first.
        StartCoroutine(CoStartSpinReels());
    }
}
