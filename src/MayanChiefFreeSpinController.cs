/*
 * Runs the free-spin phase of the Mayan Chief slot game. It counts the remaining free spins, asks
 * the server for each spin, then stops the reels, shows the result and finally returns the machine
 * to normal play. BeginFreeSpins, or RestartFreeSpins after saved state is restored, leads to
 * SendFreeSpinRequest. That method lowers the count, starts the reels, and its server callback
 * runs HandleFreeSpinResult, which loops back to SendFreeSpinRequest or calls EndFreeSpins.
 * Retriggers come through HandleBonusResult, which calls BeginFreeSpins again to roll the count
 * upward. Initialize must run before Activate, which caches the reels, popsicle and spin button
 * that every later step uses.
 */
using System.Collections;
using System.Collections.Generic;
using DorveRo.Analytics;
using DorveRo.MyVegas.Mobile.Network.Models;
using DorveRo.MyVegas.Mobile.Network.Models.Games.Slots.Components.InstantFreeSpinsModel;
using DorveRo.MyVegas.Mobile.Network.Models.Games.SlotsModels;
using UnityEngine;
using DorveRo.Analytics;

public class MayanChiefFreeSpinController : MonoBehaviour, ISpinController
{
	protected const float MIN_SPIN_TIME = 1f;

	protected const float MIN_FREESPIN_TIME = 0.5f;

	protected const float MIN_AUTOSPIN_TIME = 0.5f;

	protected const float PAYLINE_CYCLE_DISPLAY_TIME = 1f;

	protected const float PAYLINE_SHOW_ALL_DISPLAY_TIME = 1f;

	protected const float PAYLINE_FREESPIN_SHOW_ALL_DISPLAY_TIME = 0.5f;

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

	protected int NUMBER_OF_PAYLINES = 30;

	protected MayanChiefSlotsSubView SubView;

	protected Popsicle popsicle;

	protected SpinButton spinButton;

	protected SlotReel[] slotReels;

	/// <summary>
	/// Sizes of each free-spin batch awarded, sent with every free-spin request. It is restored in
	/// Initialize, appended on retrigger in HandleBonusResult and replaced with an empty list in
	/// EndFreeSpins.
	/// </summary>
	protected List<int> freeSpinsGiven = new List<int>();

	protected float reelSpacing = REEL_SPACING;

	protected float reelsXOffset = REELS_X_OFFSET;

	protected float reelsYOffset = REELS_Y_OFFSET;

	/// <summary>
	/// Set only when spinning starts; HandleSpinResult waits until one second has passed since this
	/// time before stopping the reels.
	/// </summary>
	protected float spinStartTime;

	protected bool isSpinning;

	protected bool recoveringFreeSpinMode;

	protected bool freespinMode;

	protected bool willEnterBonusGame;

	protected int remainingFreeSpinCount;

	/// <summary>
	/// Count after a retrigger, precomputed in HandleBonusResult so SkipCoreography can jump
	/// straight to it. SendFreeSpinRequest resets it to 0.
	/// </summary>
	protected int updatedRemainingFreeSpins;

	protected int remainingAutoSpinCount;

	protected long requiredFreeSpinWager;

	protected long freeSpinWinTotal;

	protected Material paylineMaterial;

	protected int resultIndex;

	/// <summary>
	/// Set by the SuppressionQueueDrained event subscribed in Initialize, and polled by
	/// DrainSuppressionQueueHelper.
	/// </summary>
	protected bool suppressionQueueDrained;

	protected int wrongGameSpinCounter;

	/// <summary>
	/// Created on the first door found by OpenSymbolDoors; each animated door's Animator is added
	/// to it.
	/// </summary>
	private List<Animator> animators = null;

	/// <summary>
	/// Kept so SkipCoreography can stop a count roll-up partway through.
	/// </summary>
	private IEnumerator RollUpSpinsIE;

	/// <summary>
	/// Number of active door symbols found by the most recent OpenSymbolDoors call.
	/// </summary>
	protected int DoorCount;

	protected static int static_RESUME_AUTOSPIN_COUNT = 0;

	public float VariableReelStopTime { get; set; }

	public int freeSpinSymbolsAccumulated { get; private set; }

	/// <summary>
	/// Waits one frame, then schedules RestartFreeSpins one second later, which resumes any count
	/// restored by Initialize.
	/// </summary>
	public IEnumerator PlayOpeningAnimation()
	{
		yield return null;
		StartCoroutine(WaitBeforeRestartingFreeSpins());
	}

	/// <summary>
	/// Restores an interrupted free-spin session from the first FreeSpinState entry: remaining
	/// count, required wager, batch sizes and amount already won.
	/// </summary>
	public virtual void Initialize(SlotsSubView subview, DorveRo.MyVegas.Mobile.Network.Models.Games.SlotsModels.State slotsState)
	{
		SubView = (MayanChiefSlotsSubView)subview;
		EventManager.SuppressionQueueDrained += OnSuppressionQueueDrained;
		// A null or empty array, or zero spins remaining, leaves every free-spin field at its
		// default.
		if (slotsState.FreeSpinState != null && slotsState.FreeSpinState.Length != 0 && slotsState.FreeSpinState[0].NumRemainingFreeSpins > 0)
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
	/// The start time is recorded only on true, so turning spinning off keeps the last start time.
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
	/// Puts the button back to a plain "SPIN" label priced at the current spin cost.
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
	/// Only refreshes the free-spin count label from remainingFreeSpinCount; no enabled state is
	/// changed here.
	/// </summary>
	public void DisableSpinButton()
	{
		UpdateRemainingFreeSpins(remainingFreeSpinCount);
	}

	/// <summary>
	/// Skip path: StopAllCoroutines halts this component's running result chain, so this method
	/// continues the loop itself. During a retrigger it replaces the animated roll-up with the
	/// precomputed total, then sends the next request or ends free spins when none remain.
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
			// The balance button is shown above 20 here and hidden below 20 in
			// SendFreeSpinRequest, so exactly 20 leaves it as it was.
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
	/// Locks the view, suppresses popups and raises the spin and wager events. StopAllCoroutines
	/// halts every coroutine this component has running before SpinHelper starts the reels.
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
	/// Waits until the previous payline cycle has been killed before spinning every reel, so old
	/// win lines do not stay over the new spin.
	/// </summary>
	private IEnumerator SpinHelper()
	{
		resultIndex++;
		yield return StartCoroutine(SubView.KillPaylineCycle());
		SlotReel[] array = slotReels;
		foreach (SlotReel sr in array)
		{
			sr.Spin();
		}
	}

	protected Coroutine DrainSuppressionQueue()
	{
		return StartCoroutine(DrainSuppressionQueueHelper());
	}

	protected IEnumerator DrainSuppressionQueueHelper()
	{
		// Read before popups are released, so if nothing is pending the wait below ends at once
		// without needing the event.
		suppressionQueueDrained = !GlobalEventManager.GetInstance().SupressedEventsPending();
		EventManager.OnSuppressPopup(false);
		while (!suppressionQueueDrained)
		{
			yield return null;
		}
	}

	/// <summary>
	/// Sets a 0.3 s stop interval, then waits for the subview's stop sequence and for every reel to
	/// report it is no longer spinning.
	/// </summary>
	public IEnumerator StopSpin(int[][] reelsBySymbolIndex, ISpinResult spinResult)
	{
		VariableReelStopTime = 0.3f;
		yield return StartCoroutine(SubView.StopSpin(reelsBySymbolIndex, spinResult));
		yield return StartCoroutine(WaitForReelSpinCompletion());
	}

	/// <summary>
	/// Polls every frame, and yields before each check, so at least one frame always passes even
	/// with no reels.
	/// </summary>
	private IEnumerator WaitForReelSpinCompletion()
	{
		bool allReelsStopped = false;
		while (!allReelsStopped)
		{
			yield return null;
			allReelsStopped = true;
			int i = 0;
			while (i < slotReels.Length)
			{
				SlotReel sr = slotReels[i];
				if (sr.isSpinning)
				{
					allReelsStopped = false;
				}
				i++;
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
	/// Main step of the free-spin loop. If GoToTheBalance is set, the flag is consumed and the
	/// bonus game plays instead, with no spin and no decrement. Otherwise the request carries the
	/// count before this spin, the wager and the batch list, and the reels start at once while the
	/// result arrives later in the callback.
	/// </summary>
	public void SendFreeSpinRequest()
	{
		SubView.DisableSkip();
		SubView.Retriggering = false;
		updatedRemainingFreeSpins = 0;
		if (SubView.GoToTheBalance)
		{
			SubView.GoToTheBalance = false;
			SubView.PlayBonusGame(null);
		}
		else
		{
			if (IsFreeSpinMode())
			{
				StartCoroutine(updateTextBeforeFreeSpin());
			}
			DotNetMobileServer.GetInstance().Slots_FreeSpin(SubView.GameName(), requiredFreeSpinWager, remainingFreeSpinCount, freeSpinsGiven.ToArray(), delegate(ISpinResult spinResult)
			{
				TriggerCommonDtoEvents.TriggerAllEvents(spinResult.Common);
				SubView.mostRecentResult = spinResult;
				// Applies the result to the stored SlotsState before the animated handling starts.
				DorveRo.MyVegas.Mobile.Network.Models.Games.SlotsModels.State state = (DorveRo.MyVegas.Mobile.Network.Models.Games.SlotsModels.State)SubView.metaData.GetState("SlotsState");
				if (state != null)
				{
					state.ApplySpinResult(spinResult);
				}
				StartCoroutine(HandleFreeSpinResult(spinResult));
			}, delegate
			{
			}, SubView.GameID);
			// Lowered after the request is built: with 5 remaining, the server receives 5 and the
			// button then shows 4.
			remainingFreeSpinCount--;
			UpdateRemainingFreeSpins(remainingFreeSpinCount);
			if (remainingFreeSpinCount < 20)
			{
				SubView.ToggleBalanceButton(false);
			}
			Spin();
			UniversalAnalyticsManager.Instance.LogEventWithParameters((ITrackingEvent)ConfigManager.GetAnalytics<SlotsAnalyticsConfig>().GetSlotsTrackingEvent(TrackingSlots.Slots_FreeSpin), new Dictionary<string, string>
			{
				{ "st2", SubView.GameID },
				{ "v", "0" }
			}, null);
		}
	}

	private IEnumerator updateTextBeforeFreeSpin()
	{
		EffectsManager.GetInstance<SlotsEffectsManager>().ClearAllEffects();
		yield return new WaitForSeconds(2.2f);
	}

	/// <summary>
	/// Shared start and retrigger entry. On first entry it turns the spin button into a skip button
	/// through messageName, sets the count, enters free-spin mode and, after one second, sends the
	/// first request or ends at once when the count is zero. When already in free-spin mode it
	/// rolls the count up by the new award instead.
	/// </summary>
	public IEnumerator BeginFreeSpins(int freespins)
	{
		SubView.ClearPayLines();
		EffectsManager.GetInstance<SlotsEffectsManager>().ClearAllEffects();
		SubView.metaSideBarController.ShowSideBar<MetaHUDItem>(false);
		SubView.sidebarController.ShowSideBarItem(false, "LoyaltyAccumulator");
		if (!IsFreeSpinMode())
        {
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
			EffectsManager.GetInstance<SlotsEffectsManager>().TriggerFreeSpinEffects(spinButton.gameObject, SubView.GameID, true);
			yield return new WaitForSeconds(1f);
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
			// Stored before it runs so SkipCoreography can stop this roll-up.
			RollUpSpinsIE = RollUpSpinsRemaining(freespins);
			yield return StartCoroutine(RollUpSpinsIE);
			if ( remainingFreeSpinCount > 20 ) {
				SubView.ToggleBalanceButton(true);
			}
		}
		yield return null;
	}

	/// <summary>
	/// Used by the recovery path; free-spin mode is still false at that point, so BeginFreeSpins
	/// takes the first-entry branch with the restored count.
	/// </summary>
	private void RestartFreeSpins()
	{
		SubView.spinButton.SetColor(SpinButtonBase.COLOR_FREESPIN);
		StartCoroutine(BeginFreeSpins(remainingFreeSpinCount));
	}

	/// <summary>
	/// Restores the normal spin message and resets the subview's free-spin flags. After 0.2 s it
	/// leaves free-spin mode, zeroes the win total, empties the batch list, shows the sidebars
	/// again and exits the current spin-complete state.
	/// </summary>
	public IEnumerator EndFreeSpins()
	{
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
		SetFreeSpinMode(false);
		EffectsManager.GetInstance<SlotsEffectsManager>().WinCelebrationEffectsCtrller.ClearEffects();
		freeSpinWinTotal = 0L;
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
	/// Shows "FREE SPINS n"; at zero or below it switches to the "LAST FREE SPIN" layout. Because
	/// the count is lowered before each spin plays, a count of 0 marks the spin now on the reels as
	/// the last.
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
	/// Adds the award to the real count at once, then animates the shown number over 0.12 s per
	/// awarded spin. A sound plays each time the whole number changes. Example: 3 remaining plus 10
	/// awarded lasts 1.2 s and shows 3 up to 13. An award of 0 skips the loop and plays one sound.
	/// </summary>
	private IEnumerator RollUpSpinsRemaining(int freespins)
	{
		float timeElapsed = 0f;
		float duration = 0.12f * freespins;
		int startingSpins = remainingFreeSpinCount;
		float spins = startingSpins;
		remainingFreeSpinCount += freespins;
		float prevSpins = spins;
		while (timeElapsed < duration)
		{
			spins = Mathf.Lerp(startingSpins, remainingFreeSpinCount, timeElapsed / duration);
			if ((int)spins != (int)prevSpins)
			{
				prevSpins = spins;
				SoundManager.GetInstance().PlaySoundEffect("main", SoundList.garvetra_FreeGameCountUp);
			}
			UpdateRemainingFreeSpins((int)spins);
			timeElapsed += Time.deltaTime;
			yield return null;
		}
		SoundManager.GetInstance().PlaySoundEffect("main", SoundList.garvetra_FreeGameCountUp);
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
	/// Logs a win event (progressive or regular) and records whether a blocking bonus is in
	/// progress. It then waits out the minimum spin time, stops the reels, waits for suppressed
	/// events to drain and shows the results.
	/// </summary>
	public IEnumerator HandleSpinResult(ISpinResult spinResult)
	{
		if (spinResult.TotalPayout > 0)
		{
			if (MetaControllers.GetInstance().ProgressiveController.progressiveIsQualified())
			{
				UniversalAnalyticsManager.Instance.LogEventWithParameters((ITrackingEvent)ConfigManager.GetAnalytics<SlotsAnalyticsConfig>().GetSlotsTrackingEvent(TrackingSlots.Slots_ReelWinProgressive), new Dictionary<string, string>
				{
					{ "st2", SubView.GameID },
					{ "v", spinResult.TotalPayout.ToString() }
				}, null);
			}
			else
			{
				UniversalAnalyticsManager.Instance.LogEventWithParameters((ITrackingEvent)ConfigManager.GetAnalytics<SlotsAnalyticsConfig>().GetSlotsTrackingEvent(TrackingSlots.Slots_ReelWin), new Dictionary<string, string>
				{
					{ "st2", SubView.GameID },
					{ "st3", "Free Spin" },
					{ "v", spinResult.TotalPayout.ToString() }
				}, null);
			}
		}
		SubView.SpinCompleteHandler.blockingBonusInProgress = SubView.CheckBlockingBonusEvents(spinResult.BonusComponents);
		// Example: a response arriving 0.4 s after the spin started is held about 0.6 s more.
		while (Time.time - spinStartTime < 1f)
		{
			yield return null;
		}
		yield return StartCoroutine(StopSpin(spinResult.ReelsBySymbolIndex, spinResult));
		SubView.OnSpinComplete();
		yield return DrainSuppressionQueue();
		yield return StartCoroutine(DisplaySpinResults(spinResult));
	}

	/// <summary>
	/// After the result is fully shown, it either requests the next spin or, on the last one,
	/// starts EndFreeSpins without waiting for it. After 4 s it replays the final result's payline
	/// cycle.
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
			StartCoroutine(EndFreeSpins());
			yield return new WaitForSeconds(4f);
			StartCoroutine(SpinResultHelper(spinResult));
		}
	}

	/// <summary>
	/// Scans the visible symbols on each reel, skipping those at yPosition -1, and plays
	/// "Animation" on every active symbol named "DOOR". If a door's active symbol is "RELIEF" while
	/// a bonus is starting or retriggering, a longer three-sound sequence of about 2.55 s plays;
	/// otherwise a single door sound plays, about 2.35 s in all. With no doors it returns at once.
	/// </summary>
	public IEnumerator OpenSymbolDoors()
	{
		DoorCount = 0;
		bool soundEffect = false;
		bool bonusSoundEffect = false;
		SlotReel[] array = slotReels;
		foreach (SlotReel reel in array)
		{
			foreach (GameObject symbol in reel.getVisibleSymbols())
			{
				if (symbol.GetComponent<MayanChiefSlotSymbolController>().yPosition != -1)
				{
					GameObject door = symbol.GetComponent<MayanChiefSlotSymbolController>().GetActiveSymbol().transform.gameObject;
					if (door != null && door.activeInHierarchy && door.name == "DOOR")
					{
						DoorCount++;
						soundEffect = true;
						if (animators == null)
						{
							animators = new List<Animator>();
						}
						if (door.GetComponent<Animator>())
						{
							animators.Add(door.GetComponent<Animator>());
							door.GetComponent<Animator>().Play("Animation");
						}
						if (door.GetComponent<MayanChiefSlotSymbolController>().GetActiveSymbol().name == "RELIEF")
						{
							if (SubView.SpinCompleteHandler.willEnterBonusGame || SubView.Retriggering)
							{
								bonusSoundEffect = true;
							}
						}
					}
				}
			}
		}
		if (!soundEffect)
		{
			yield break;
		}
		if (bonusSoundEffect)
		{
			SoundManager.GetInstance().PlaySoundEffect(ConfigManager.Config.GetBundleForGame("MayanChief"), SoundList.mayanchief_shake, 0.3f);
			yield return new WaitForSeconds(0.35f);
			SoundManager.GetInstance().PlaySoundEffect(ConfigManager.Config.GetBundleForGame("MayanChief"), SoundList.mayanchief_Door, 0.3f);
			yield return new WaitForSeconds(0.2f);
			SoundManager.GetInstance().PlaySoundEffect(ConfigManager.Config.GetBundleForGame("MayanChief"), SoundList.mayanchief_FG_Start3, 0.3f);
			yield return new WaitForSeconds(2f);
		}
		else
		{
			yield return new WaitForSeconds(0.35f);
			SoundManager.GetInstance().PlaySoundEffect(ConfigManager.Config.GetBundleForGame("MayanChief"), SoundList.mayanchief_Door, 0.3f);
			yield return new WaitForSeconds(2f);
		}
	}

	/// <summary>
	/// Shows the win amount, or idle messages for a non-winning spin, but only when no blocking
	/// bonus is running. Bonus events are then handled, and doors open only when not retriggering.
	/// </summary>
	protected virtual IEnumerator DisplaySpinResults(ISpinResult spinResult)
	{
		if (!SubView.SpinCompleteHandler.blockingBonusInProgress)
		{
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
		yield return StartCoroutine(SubView.SpinCompleteHandler.HandleBonusEvents(spinResult));
		if (!SubView.Retriggering)
		{
			yield return StartCoroutine(OpenSymbolDoors());
		}
		// Cleared before the payline display, so skipping and win lines happen while the
		// controller no longer reports spinning.
		SetSpinning(false);
		if (spinResult.TotalPayout > 0)
		{
			SubView.EnableSkip();
			if (IsFreeSpinMode())
			{
				// Wins add to the running total only while in free-spin mode.
				freeSpinWinTotal += spinResult.TotalPayout;
			}
			SubView.CalculateOffset(spinResult);
			MayanChiefSlotsSubView subview = SubView;
			// Started on the subview's coroutainer rather than on this component.
			yield return subview.coroutainer.StartCoroutine(subview.ShowAllPaylineWin(spinResult));
		}
		yield return StartCoroutine(SpinResultHelper(spinResult));
		SlotsEventManager.OnSpinComplete(true);
	}

	/// <summary>
	/// For each triggered instant free-spins component it records the batch size and new wager,
	/// then precomputes the total for skipping. Example: 4 remaining plus 8 awarded gives 12. It
	/// then cycles the bonus symbols, shows the plaque and calls BeginFreeSpins, which rolls the
	/// count up.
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
				SubView.EnableSkip();
				yield return StartCoroutine(SubView.CycleBonusSymbols(spinResult));
				yield return SubView.coroutainer.StartCoroutine(SubView.ShowFSPlaque(fsComponent.FreeSpinsTriggerInstant.NumFreeSpins));
				yield return StartCoroutine(BeginFreeSpins(fsComponent.FreeSpinsTriggerInstant.NumFreeSpins));
			}
		}
	}

	public void Enter()
	{
	}

	/// <summary>
	/// Puts the spin button text back in its default positions and switches the reels to the MPF
	/// strips.
	/// </summary>
	public void Exit()
	{
		spinButton.spinText.transform.localPosition = new Vector3(-8f, 20f, -2f);
		spinButton.typeText.transform.localPosition = new Vector3(-8f, 86f, -2f);
		SubView.AssignReelStrips(ReelStripType.MPF_REELS);
	}

	/// <summary>
	/// Auto-spin does nothing in this mode: these members return false or do nothing, so the
	/// StopAutoSpin branch in BeginFreeSpins is never taken.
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
	/// Only raises the spin-complete event; no auto-spin state exists to restart.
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
