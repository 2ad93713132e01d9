/*
 * Runs one spin of the bonus slot from button press to payout display. SpinButtonPressed starts
 * CoStartSpinReels, which checks tokens and then calls Spin to lock the view, suppress popups and
 * set the reels turning. SendSpinReelsRequest then sends the wager and polls each frame for the
 * server reply. HandleSpinResult turns the reply's Type and Symbol into a three-entry array of
 * symbol indices, stops the reels on them through the subview, shows celebrations and re-enables
 * the spin button. Every step reads SubView, so Initialize must run before any of them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DorveRo.MyVegas.Mobile.Network.Models;
using DorveRo.Network;
using DorveRo.Analytics;

public class MegaLuckySlotSpinController : MonoBehaviour {
	protected const float MIN_SPIN_TIME = 1f;
	public float VariableReelStopTime { get; set; }
	protected const float MIN_FREESPIN_TIME = 0.5f;
	protected const float MIN_AUTOSPIN_TIME = 0.5f;
	protected const float PAYLINE_CYCLE_DISPLAY_TIME = 1f;
	protected const float PAYLINE_SHOW_ALL_DISPLAY_TIME = 1f;
	protected const float PAYLINE_FREESPIN_SHOW_ALL_DISPLAY_TIME = 0.5f;
	protected const float MPF_SCALE_INTERVAL = 4.5f;
	protected const float SUBVIEW_HUD_ITEM_DELAY_INTERVAL = 2f; // don't hurry anything, let anims finish
	protected const float REEL_SPACING = 328f;
	protected const float REELS_X_OFFSET = -657f;
	protected const float REELS_Y_OFFSET = 626f;
	protected const string PAYLINE_KEY = "payline";
	protected const string REEL_INDICIES_KEY = "reelIndicies";
	protected const string WIN_AMOUNT_KEY = "winAmount";
	protected static int static_RESUME_AUTOSPIN_COUNT = 0;
    protected const float SPIN_BUTTON_HIDING_X = 160;
    protected const float SPIN_BUTTON_HIDING_Y = -150f;
    protected const float SPIN_BUTTON_HIDING_Z = -150f;

    protected const float SPIN_BUTTON_VISIBLE_X = -138f;
    protected const float SPIN_BUTTON_VISIBLE_Y = 85f;
    protected const float SPIN_BUTTON_VISIBLE_Z = -150f;

	protected const int WRONG_GAME_SPIN_THRESHOLD = 5;
	protected int NUMBER_OF_PAYLINES = 30;

	protected float VariableMinSpinTime = MIN_SPIN_TIME;
	/// <summary>
	/// Stamped by SetSpinning(true); HandleSpinResult measures the minimum spin time from this
	/// moment.
	/// </summary>
	protected float spinStartTime;
	protected bool isSpinning;
	protected bool willExitAutoSpinMode;
	protected bool autoSpinMode;
	protected int remainingAutoSpinCount;
	protected bool StopReels = false;
	protected float reelSpacing = REEL_SPACING;
	protected float reelsXOffset = REELS_X_OFFSET;
	protected float reelsYOffset = REELS_Y_OFFSET;

	protected Material paylineMaterial;
	protected int resultIndex;
	/// <summary>
	/// Set by the SuppressionQueueDrained event or by the pending check in
	/// DrainSuppressionQueueHelper, and polled there to end the wait.
	/// </summary>
	protected bool suppressionQueueDrained = false;
	protected int wrongGameSpinCounter;

	protected MegaLuckySlotSubView SubView;

	public IEnumerator PlayOpeningAnimation () {
		yield return null;
		EventManager.OnUnlockView ();
	}

	/// <summary>
	/// Stores the subview that every later step uses and subscribes to the drain event so that
	/// suppressionQueueDrained can flip while a wait is running.
	/// </summary>
	public virtual void Initialize (MegaLuckySlotSubView subview) {
		SubView = subview;
		// Suppression queue is always draining while the coroutine below is running, but
		// even when it's not running, at first, it still may not drain if something before
		// it is queueing up suppressed popups, so we also take responsbility for
		// ensuring the queue is drained at the end of the spin as well.  But sometimes
		// world order shifts and we draw the reel before the next view takes over,
		// so we also listen for that event so we can catch if after is drains before before.
		EventManager.SuppressionQueueDrained += OnSuppressionQueueDrained;
	}

	void OnSuppressionQueueDrained () {
		suppressionQueueDrained = true;
	}

	protected IEnumerator DrainSuppressionQueue () {
		yield return this.StartCoroutine(DrainSuppressionQueueHelper());
	}
	
	protected IEnumerator DrainSuppressionQueueHelper () {
		// this number should match the amount of seconds until the
		// wheel is stopped and won't show again until next spin.
		yield return new WaitForSeconds(2f);
		
		// The flag is computed before popups are unsuppressed, so a drain event that fires during
		// or after that call still sets it to true and ends the loop below.
		suppressionQueueDrained = !(GlobalEventManager.GetInstance().SupressedEventsPending());
		EventManager.OnSuppressPopup(false);
		
		while (!suppressionQueueDrained) {
			yield return null;
		}
	}
	
	public void Enter () {
		this.StartCoroutine(coEnter ());
	}

	protected IEnumerator SendSpinReelsRequest(int wager) {
		MegaLuckyMachineSpinResult result = null;
		bool failed = false;
		// A failed request, or a reply of another type, gives the view and the lever back.
		DotNetMobileServer.GetInstance().MegaLuckyMachine_Spin(wager, x => { result = x as MegaLuckyMachineSpinResult; failed = result == null; }, () => { failed = true; }); 
		// Polls once per frame; the loop ends when the callback delivers a result of the right
		// type or either callback marks the request as failed.
		while(result == null && !failed) {
			yield return null;
		}
		// Failure path: it undoes what Spin set up (spinning flag, popup suppression, view lock
		// and disabled button), and HandleSpinResult never runs.
		if (result == null) {
			SetSpinning (false);
			EventManager.OnSuppressPopup(false);
			EventManager.OnUnlockView();
			SubView.spinButton.SetButtonEnabled (true);
			yield break;
		}
		yield return this.StartCoroutine(HandleSpinResult(result));
	}
	public IEnumerator HandleSpinResult(MegaLuckyMachineSpinResult spinResult) {
		// Meta events fire as soon as the reply arrives, before the minimum spin wait; the other
		// common events fire only after the reel indices are chosen.
		TriggerCommonDtoEvents.TriggerMetaEvents(spinResult.Common);
		// Keeps each spin on screen for at least MIN_SPIN_TIME. If the reply comes 0.3 s after
		// spinStartTime, this waits about 0.7 s more.
		while ((Time.time - spinStartTime) < MIN_SPIN_TIME) {
			yield return null;
		}
		// If Type matches but Symbol matches none of the four names, these zeros are kept and
		// winType stays 0.
		int[] ReelsBySymbolIndex = new int[3];
		int winType = 0;

		System.Random r = new System.Random();

		// Credits uses symbol 0 for a single and 1 for a stack, XP uses 2 and 3, and Premium uses
		// 4 and 5. winType is 2 for three stacks and 1 for any other match.
		if (spinResult.Type == "Credits") {
			if (spinResult.Symbol == "SingleSingleSingle") {
				winType = 1;
				ReelsBySymbolIndex = new int[3]{0, 0, 0};
			}
			else if (spinResult.Symbol == "StackStackStack") {
				winType = 2;
				ReelsBySymbolIndex = new int[3]{1, 1, 1};
			}
			else if (spinResult.Symbol == "StackStackSingle") {
				// this one is random
				winType = 1;
				// Picks one of three layouts at random; each holds two stacks and one single, with
				// the single placed on a different reel in each layout.
				int tmp = r.Next(0, 3);
				if(tmp == 0) ReelsBySymbolIndex = new int[3]{1, 1, 0};
				else if(tmp == 1) ReelsBySymbolIndex = new int[3]{1, 0, 1};
				else ReelsBySymbolIndex = new int[3]{0, 1, 1};
			}
			else if (spinResult.Symbol == "StackSingleSingle") {
				winType = 1;
				int tmp = r.Next(0, 3);
				if(tmp == 0) ReelsBySymbolIndex = new int[3]{1, 0, 0};
				else if(tmp == 1) ReelsBySymbolIndex = new int[3]{0, 0, 1};
				else ReelsBySymbolIndex = new int[3]{0, 1, 0};
			}
		} else if (spinResult.Type == "XP") {
			if (spinResult.Symbol == "SingleSingleSingle") {
				winType = 1;
				ReelsBySymbolIndex = new int[3]{2, 2, 2};
			}
			else if (spinResult.Symbol == "StackStackStack") {
				winType = 2;
				ReelsBySymbolIndex = new int[3]{3, 3, 3};
			}
			else if (spinResult.Symbol == "StackStackSingle") {
				// this one is random
				winType = 1;
				int tmp = r.Next(0, 3);
				Debug.Log(tmp);
				if(tmp == 0) ReelsBySymbolIndex = new int[3]{3, 3, 2};
				else if(tmp == 1) ReelsBySymbolIndex = new int[3]{2, 3, 3};
				else ReelsBySymbolIndex = new int[3]{3, 2, 3};
			}
			else if (spinResult.Symbol == "StackSingleSingle") {
				// this one is random
				winType = 1;
				int tmp = r.Next(0, 3);
				if(tmp == 0) ReelsBySymbolIndex = new int[3]{3, 2, 2};
				else if(tmp == 1) ReelsBySymbolIndex = new int[3]{2, 2, 3};
				else ReelsBySymbolIndex = new int[3]{2, 3, 2};
			}
		} else if (spinResult.Type == "Premium") {
			// Do premium stuff
			if (spinResult.Symbol == "SingleSingleSingle") {
				winType = 1;
				ReelsBySymbolIndex = new int[3]{4, 4, 4};
			}
			else if (spinResult.Symbol == "StackStackStack") {
				winType = 2;
				ReelsBySymbolIndex = new int[3]{5, 5, 5};
			}
			else if (spinResult.Symbol == "StackStackSingle") {
				// this one is random
				winType = 1;
				int tmp = r.Next(0, 3);
				if(tmp == 0) ReelsBySymbolIndex = new int[3]{5, 5, 4};
				else if(tmp == 1) ReelsBySymbolIndex = new int[3]{5, 4, 5};
				else ReelsBySymbolIndex = new int[3]{4, 5, 5};
			}
			else if (spinResult.Symbol == "StackSingleSingle") {
				// this one is random
				winType = 1;
				int tmp = r.Next(0, 3);
				if(tmp == 0) ReelsBySymbolIndex = new int[3]{5, 4, 4};
				else if(tmp == 1) ReelsBySymbolIndex = new int[3]{4, 4, 5};
				else ReelsBySymbolIndex = new int[3]{4, 5, 4};
			}
		} else {
			// Any other Type gets a layout built from a random start of 0 to 6. Next's upper bound
			// is exclusive, so the offsets are 0, 2 and 4. With startingPos 6 the reels become 1,
			// 3 and 0.
			int startingPos = r.Next(0, 7);

			ReelsBySymbolIndex = new int[3]{ 
				(r.Next(0, 1) + startingPos) % 5, 
				(r.Next(2, 3) + startingPos) % 5, 
				(r.Next(4, 5) + startingPos) % 5 };
		}

		TriggerCommonDtoEvents.TriggerEvents(spinResult.Common);
		// The reels must finish stopping before OnSpinComplete and the celebrations run.
		yield return this.StartCoroutine(StopSpin(ReelsBySymbolIndex, spinResult));

		SubView.OnSpinComplete (winType);

		DisplaySpinResults(spinResult);

		// A level-up waits for the suppressed popups to drain; otherwise unsuppressing is enough.
		// In both cases the button is only re-enabled after this step.
		if (spinResult.Common.LevelUpEvent != null) {
			// drain suppression queue if we need to
			yield return this.StartCoroutine(DrainSuppressionQueue());
		} else {
			EventManager.OnSuppressPopup(false);
		}

		SubView.spinButton.SetButtonEnabled (true);
	}

	public void SpinButtonPressed () {
		SubView.Celebration01.SetActive (false);
		SubView.Celebration02.SetActive (false);
		SubView.SymbolsHighlight.Play ("Idle");

		SoundManager.GetInstance ().PlaySoundEffect (ConfigManager.Config.GetBundleForGame("MegaLuckyMachine"), SoundList.Garvetra_MLM_Reelspin);

        VariableMinSpinTime = MIN_SPIN_TIME;
        VariableReelStopTime = 0.4f;
        StopReels = false;


        // A press during a manual spin sets fast-stop values and logs a stop-spin analytics event.
        // Execution then continues to disable the button and start the reel coroutine, as it does
        // on a normal press.
        if (isSpinning && !autoSpinMode) {
            VariableMinSpinTime = 0.5f;
			VariableReelStopTime = 0.0f;
            SubView.spinButton.SetButtonEnabled(false);
			StopReels =  true;

			SlotsTrackingEvent slotEvent = ConfigManager.GetAnalytics<SlotsAnalyticsConfig>().GetSlotsTrackingEvent(TrackingSlots.Slots_StopSpin);
			Dictionary<string, string> parameters = new Dictionary<string, string>();
			parameters.Add("st2", "Super_Lucky_Room");
			UniversalAnalyticsManager.Instance.LogEventWithParameters(slotEvent, parameters);

        }
		SubView.spinButton.SetButtonEnabled(false);
		StartSpinReels();
		SlotsEventManager.OnSpinButtonPressed();
	}

	public bool IsSpinning() {
		return isSpinning;
	}

	/// <summary>
	/// Resets the button to a plain spin with the subview's current spin cost as its amount.
	/// </summary>
	public void SetNormalSpinButton () {
		SubView.spinButton.SetTypeText (string.Empty);
		SubView.spinButton.SetSpinText ("SPIN");
		SubView.spinButton.SetAmount (SubView.GetSpinCost ());
	}

	/// <summary>
	/// Keeps the button disabled while reels 0 to 4 skip their intros 0.1 s apart. The total delay
	/// before the button shows is 1 + 0.5 + 0.5 = 2 s.
	/// </summary>
	IEnumerator coEnter () {
		SubView.spinButton.SetButtonEnabled (false);
		yield return new WaitForSeconds (PAYLINE_CYCLE_DISPLAY_TIME);
		int reelIndex = 0;
		while (reelIndex < 5) {
			SubView.slotReels [reelIndex].SkipIntro (0f);
			yield return new WaitForSeconds (0.1f);
			reelIndex++;
		}
		yield return new WaitForSeconds (0.5f);
		SubView.spinButton.GetComponent<HUDItem> ().Show ();
		
		SubView.spinButton.SetButtonEnabled (true);
	}

	/// <summary>
	/// Counts the spin and ends any payline cycle before the reels start turning.
	/// </summary>
	protected IEnumerator SpinHelper () {
		resultIndex++;
		yield return this.StartCoroutine(SubView.KillPaylineCycle());
		foreach (MegaLuckySlotReel sr in SubView.slotReels) {
			sr.Spin ();
		}
	}
	
	/// <summary>
	/// Returns only after the subview has handled the stop and every reel reports that it is no
	/// longer spinning.
	/// </summary>
	public IEnumerator StopSpin (int[] reelsBySymbolIndex, IMegaLuckyMachineSpinResult spinResult) {
		yield return this.StartCoroutine(SubView.StopSpin(reelsBySymbolIndex, spinResult));
		yield return this.StartCoroutine(WaitForReelSpinCompletion ());
	}

	protected virtual IEnumerator WaitForReelSpinCompletion () {
		bool allReelsStopped = false;
		// Yields before each check so the reels get at least one frame, then repeats until none of
		// them reports isSpinning.
		while (!allReelsStopped) {
			yield return null;
			allReelsStopped = true;
			for (int i = 0; i < SubView.slotReels.Length; ++i) {
				MegaLuckySlotReel sr = SubView.slotReels [i];
				if (sr.isSpinning) {
					allReelsStopped = false;
				}
			}
		}
		SubView.spinButton.SetSpinText ("SPIN");
	}

	/// <summary>
	/// Only a true value stamps the start time, and clearing the flag leaves the time unchanged.
	/// </summary>
	public void SetSpinning (bool spinEnabled) {
		isSpinning = spinEnabled;
		if (spinEnabled) {
			spinStartTime = Time.time;
		}
	}

	/// <summary>
	/// Reverses the spinning flag and the view lock set in Spin, then starts the celebrations for
	/// the reply's Type and Value.
	/// </summary>
	protected void DisplaySpinResults (IMegaLuckyMachineSpinResult spinResult) {
		SetSpinning (false);
		EventManager.OnWagerComplete();
		EventManager.OnUnlockView();
		SubView.AllCelebrations(spinResult.Type, spinResult.Value);
	}
	
	protected virtual IEnumerator WaitForSubviewToClearStartSpin () {
		yield return null;
	}

	protected IEnumerator CoStartSpinReels () {
		yield return this.StartCoroutine(WaitForSubviewToClearStartSpin());
		// Without enough tokens, no spin or request is made: the view is unlocked, the paytable
		// shown and the button re-enabled.
		if (SubView.HasTokensToSpin ()) {
			Debug.Log(SubView.GetSpinCost());
			UniversalAnalyticsManager.Instance.LogEventWithParameters(ConfigManager.GetAnalytics<SlotsAnalyticsConfig>().GetSlotsTrackingEvent(TrackingSlots.Slots_SpinManual),
			                                                          new Dictionary<string, string>()
			{
				{ "st2", SubView.GetSubviewName() },
				{ "st3", "Spin"},
				{ "v", SubView.GetSpinCost().ToString() }
			});
			// Spin runs first so the reels animate while the request for the subview's spin cost
			// is pending.
			this.Spin();
			this.StartCoroutine(SendSpinReelsRequest(SubView.GetSpinCost()));
		} else {
			EventManager.OnUnlockView();
			SubView.ShowPaytable ();
			SubView.spinButton.SetButtonEnabled (true);
		}
	}
	
	/// <summary>
	/// SetSpinning must come first, because it stamps spinStartTime. The view lock and popup
	/// suppression set here are released either by DisplaySpinResults and HandleSpinResult or by
	/// the failure branch of SendSpinReelsRequest.
	/// </summary>
	public void Spin () {
		SetSpinning (true);
		SubView.OnSpinStart ();
		EventManager.OnLockView (true);
		EventManager.OnSuppressPopup(true);
		SlotsEventManager.OnSpinStart();
		EventManager.OnWagerStart();
		this.StartCoroutine(this.SpinHelper());
	}

	protected void StartSpinReels () {
		this.StartCoroutine(CoStartSpinReels());
	}
}
