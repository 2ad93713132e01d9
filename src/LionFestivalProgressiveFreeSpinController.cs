/*
 * Runs the free-spin phase of this slot game, from a new award or a batch restored at startup,
 * until control goes back to the normal spin state. Each free spin follows one loop:
 * SendFreeSpinRequest sends the request, lowers the count and spins the reels at once. The server
 * callback then starts HandleFreeSpinResult, which waits for the reels, shows the result and
 * either requests the next spin or calls EndFreeSpins. Retriggers come back through
 * HandleBonusResult and BeginFreeSpins, which count the button up with the new spins. The
 * remaining count, the list of awards and the required wager are shared across these steps and
 * sent with every request.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LionFestivalProgressiveFreeSpinController : MonoBehaviour, ISpinController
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

	protected int NUMBER_OF_PAYLINES = 30;

	protected float reelSpacing = REEL_SPACING;

	protected float reelsXOffset = REELS_X_OFFSET;

	protected float reelsYOffset = REELS_Y_OFFSET;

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

	protected static int RESUME_AUTOSPIN_COUNT = 0;

	protected LionFestivalProgressiveSlotsSubView SubView;

	protected Popsicle popsicle;

	protected SpinButton spinButton;

	protected SlotReel[] slotReels;

	protected float spinStartTime;

	protected bool isSpinning;

	protected bool recoveringFreeSpinMode;

	protected bool freespinMode;

	protected bool willEnterBonusGame;

	/// <summary>
	/// Spins not yet requested in this batch. SendFreeSpinRequest lowers it before the spin plays,
	/// so 0 means the spin now running is the last one.
	/// </summary>
	protected int remainingFreeSpinCount;

	/// <summary>
	/// Count the batch will reach after a retrigger: the current remaining spins plus the new
	/// award, set in HandleBonusResult. SkipCoreography jumps to it if the count-up is cut short.
	/// SendFreeSpinRequest resets it to 0.
	/// </summary>
	protected int updatedRemainingFreeSpins;

	protected int remainingAutoSpinCount;

	/// <summary>
	/// Sent with every free-spin request. It is restored from saved state and replaced by each
	/// retrigger's RequiredWager.
	/// </summary>
	protected long requiredFreeSpinWager;

	/// <summary>
	/// Payouts won while in free-spin mode. It starts at AmountWonInBatchSoFar when a batch is
	/// restored and is zeroed in EndFreeSpins.
	/// </summary>
	protected long freeSpinWinTotal;

	protected Material paylineMaterial;

	protected int resultIndex;

	/// <summary>
	/// Set by the SuppressionQueueDrained event and polled by DrainSuppressionQueueHelper.
	/// </summary>
	protected bool suppressionQueueDrained;

	/// <summary>
	/// One entry per award in this batch: the restored original totals, then one for each
	/// retrigger. It goes to the server as an array with each request and is replaced by an empty
	/// list when the batch ends.
	/// </summary>
	protected List<int> freeSpinsGiven = new List<int>();

	protected int wrongGameSpinCounter;

	/// <summary>
	/// Kept so SkipCoreography can stop the count-up animation started by BeginFreeSpins.
	/// </summary>
	private IEnumerator RollUpSpinsIE;

	public float VariableReelStopTime { get; set; }

	public int freeSpinSymbolsAccumulated { get; private set; }

	/// <summary>
	/// Waits one frame, switches the reels to free-spin strips, then after one more second calls
	/// RestartFreeSpins, which starts BeginFreeSpins with whatever count Initialize restored.
	/// </summary>
	public IEnumerator PlayOpeningAnimation()
	{
		yield return null;
		SubView.AssignReelStrips(ReelStripType.FREESPIN_REELS);
		StartCoroutine(WaitBeforeRestartingFreeSpins());
	}

	/// <summary>
	/// The cast throws if the subview is not the Lion Festival type. Only the first FreeSpinState
	/// entry is read, and only when it still has spins left; otherwise the controller starts with
	/// no batch.
	/// </summary>
	public virtual void Initialize(SlotsSubView subview, DorveRo.MyVegas.Mobile.Network.Models.Games.SlotsModels.State slotsState)
	{
		SubView = (LionFestivalProgressiveSlotsSubView)subview;
		// Each call adds another handler, so repeated Initialize calls raise the flag more than
		// once per event.
		EventManager.SuppressionQueueDrained += OnSuppressionQueueDrained;
		if (slotsState.FreeSpinState != null && slotsState.FreeSpinState.Length > 0 && slotsState.FreeSpinState[0].NumRemainingFreeSpins > 0)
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

	/// <summary>
	/// Caches the reels, message display and spin button from the subview. Spin, BeginFreeSpins and
	/// UpdateRemainingFreeSpins use these, so this must run before them.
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
	/// The start time saved here lets HandleSpinResult hold each spin on screen for at least one
	/// second.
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
	/// Redraws the free-spin label with the current remaining count; it does not call any enable or
	/// disable method.
	/// </summary>
	public void DisableSpinButton()
	{
		UpdateRemainingFreeSpins(remainingFreeSpinCount);
	}

	/// <summary>
	/// Stops every coroutine started on this component (coroutines on SubView.coroutainer keep
	/// running) and waits a frame. If a retrigger was counting up, it shows the final count at
	/// once: with 3 left and 10 awarded, updatedRemainingFreeSpins is 13 and the button jumps to
	/// 13. It then goes on with the next request, or ends the batch if nothing is left.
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
	/// Locks the view and holds back popups for the length of the spin. DrainSuppressionQueueHelper
	/// later lifts the popup hold once the reels stop.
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
		// Cancels any coroutine this component is still running, such as an earlier result
		// display, before the new spin starts.
		StopAllCoroutines();
		StartCoroutine(SpinHelper());
		EffectsManager.GetInstance<SlotsEffectsManager>().ClearAllEffects();
	}

	/// <summary>
	/// Waits until the payline cycle is killed before starting the reels, so win lines from the
	/// last spin are not drawn over spinning reels.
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

	/// <summary>
	/// Checks for pending events first, because the drained event may never fire when nothing is
	/// queued and the loop would never end. Then it releases the popup hold and waits each frame
	/// until the handler sets the flag.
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
	/// Sets a reel stop time of 0.3, lets the subview place the result symbols, then waits until
	/// every reel reports it has stopped.
	/// </summary>
	public IEnumerator StopSpin(int[][] reelsBySymbolIndex, ISpinResult spinResult)
	{
		VariableReelStopTime = 0.3f;
		yield return StartCoroutine(SubView.StopSpin(reelsBySymbolIndex, spinResult));
		yield return StartCoroutine(WaitForReelSpinCompletion());
	}

	/// <summary>
	/// Yields before each check, so this takes at least one frame even when all reels have already
	/// stopped.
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
	/// Requests one free spin. If the subview's GoToTheBalance flag is set, the flag is cleared and
	/// the subview's bonus game is started instead; no request is made and the count is not
	/// lowered. The reels start spinning right after the request is sent, without waiting for the
	/// reply. The reply's callback then drives the rest of the spin.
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
			return;
		}
		if (IsFreeSpinMode())
		{
			StartCoroutine(updateTextBeforeFreeSpin());
		}
		// Sends the count before the decrement below: with 5 left, the server gets 5 and the
		// button then shows 4. The failure callback does nothing.
		DotNetMobileServer.GetInstance().Slots_FreeSpin(SubView.GameName(), requiredFreeSpinWager, remainingFreeSpinCount, freeSpinsGiven.ToArray(), delegate(ISpinResult spinResult)
		{
			TriggerCommonDtoEvents.TriggerAllEvents(spinResult.Common);
			SubView.mostRecentResult = spinResult;
			DorveRo.MyVegas.Mobile.Network.Models.Games.SlotsModels.State state = (DorveRo.MyVegas.Mobile.Network.Models.Games.SlotsModels.State)SubView.metaData.GetState("SlotsState");
			if (state != null)
			{
				state.ApplySpinResult(spinResult);
			}
			StartCoroutine(HandleFreeSpinResult(spinResult));
		}, delegate
		{
		}, SubView.GameID);
		// The balance button is hidden below 20 and shown elsewhere only above 20, so exactly 20
		// leaves it unchanged.
		UpdateRemainingFreeSpins(--remainingFreeSpinCount);
		if (remainingFreeSpinCount < 20)
		{
			SubView.ToggleBalanceButton(false);
		}
		Spin();
		DorveRo.Analytics.UniversalAnalyticsManager instance = DorveRo.Analytics.Singleton<DorveRo.Analytics.UniversalAnalyticsManager>.Instance;
		SlotsTrackingEvent slotsTrackingEvent = ConfigManager.GetAnalytics<SlotsAnalyticsConfig>().GetSlotsTrackingEvent(TrackingSlots.Slots_FreeSpin);
		Dictionary<string, string> dictionary = new Dictionary<string, string>();
		dictionary.Add("st2", SubView.GameID);
		dictionary.Add("v", "0");
		instance.LogEventWithParameters(slotsTrackingEvent, dictionary);
	}

	private IEnumerator updateTextBeforeFreeSpin()
	{
		EffectsManager.GetInstance<SlotsEffectsManager>().ClearAllEffects();
		yield return new WaitForSeconds(2.2f);
	}

	/// <summary>
	/// Has two paths. On first entry it stops auto-spin, locks the view, sends button presses to
	/// SkipButtonPressed, sets the count, shows the free-spin effects, waits a second and requests
	/// the first spin (or ends at once if the count is 0). When already in free-spin mode, the call
	/// is a retrigger: the new spins are counted up onto the running batch and nothing else is
	/// requested.
	/// </summary>
	public IEnumerator BeginFreeSpins(int freespins)
	{
		SubView.ClearPayLines();
		MetaControllers.GetInstance().ProgressiveController.hideProgressiveContainer();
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
			// EndFreeSpins sets this back to SpinButtonPressed.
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
			RollUpSpinsIE = RollUpSpinsRemaining(freespins);
			yield return StartCoroutine(RollUpSpinsIE);
			if (remainingFreeSpinCount > 20)
			{
				SubView.ToggleBalanceButton(true);
			}
		}
		yield return null;
	}

	private void RestartFreeSpins()
	{
		SubView.spinButton.SetColor(SpinButtonBase.COLOR_FREESPIN);
		StartCoroutine(BeginFreeSpins(remainingFreeSpinCount));
	}

	/// <summary>
	/// Undoes the free-spin setup: brings back the progressive container, button routing and side
	/// bars, resets the subview's free-spin flags and this controller's totals, and plays the
	/// closing effects. The view and spin button are left for the normal controller to handle.
	/// </summary>
	public IEnumerator EndFreeSpins()
	{
		MetaControllers.GetInstance().ProgressiveController.showProgressiveContainer();
		spinButton.messageName = "SpinButtonPressed";
		SubView.DisableSkip();
		SubView.ClearPayLines();
		EffectsManager.GetInstance<SlotsEffectsManager>().ClearAllEffects();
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
		freeSpinWinTotal = 0L;
		SubView.StopLoopingMessages();
		yield return null;
		// Runs one frame after StopLoopingMessages, so the idle loop starts only after the old
		// loop has stopped.
		SubView.LoopIdleMessages();
		freeSpinsGiven = new List<int>();
		SubView.ToggleBalanceButton(false);
		SubView.ToggleFreeSpins(false);
		SubView.metaSideBarController.ShowSideBar<MetaHUDItem>(true);
		SubView.sidebarController.ShowSideBarItem(true, "LoyaltyAccumulator");
		// Must stay last. The handler switches from FREESPIN to SPIN, which calls Exit on this
		// controller and makes the normal controller current.
		SubView.SpinCompleteHandler.ExitCurrentState();
	}

	/// <summary>
	/// Shows "FREE SPINS n". At 0 or below it shows "LAST FREE SPIN" instead. Because the count is
	/// lowered before each spin, 0 appears while the final spin plays. Label positions are reset on
	/// every call, so the count layout comes back after a retrigger lifts the count above 0.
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
	/// Adds the award to the count at once, then moves the shown number up over 0.12 s per awarded
	/// spin. A tick sounds each time the whole number changes. Example: 4 left and 10 awarded gives
	/// a 1.2 s count-up from 4 to 14; at 0.6 s the Lerp gives 9. The cast to int truncates the
	/// value, and the loop stops before reaching the end, so the last lines set the exact total. An
	/// award of 0 skips the loop.
	/// </summary>
	private IEnumerator RollUpSpinsRemaining(int freespins)
	{
		float timeElapsed = 0f;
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
				SoundManager.GetInstance().PlaySoundEffect("main", SoundList.garvetra_FreeGameCountUp, 0.13f);
			}
			UpdateRemainingFreeSpins(spins);
			timeElapsed += Time.deltaTime;
			yield return null;
		}
		SoundManager.GetInstance().PlaySoundEffect("main", SoundList.garvetra_FreeGameCountUp, 0.13f);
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
	/// Logs a win event when the spin paid: a progressive win if the progressive qualifies,
	/// otherwise a reel win tagged "Free Spin". It also records whether a bonus should block the
	/// normal button and message updates.
	/// </summary>
	public IEnumerator HandleSpinResult(ISpinResult spinResult)
	{
		if (spinResult.TotalPayout > 0)
		{
			if (MetaControllers.GetInstance().ProgressiveController.progressiveIsQualified())
			{
				DorveRo.Analytics.UniversalAnalyticsManager instance = DorveRo.Analytics.Singleton<DorveRo.Analytics.UniversalAnalyticsManager>.Instance;
				SlotsTrackingEvent slotsTrackingEvent = ConfigManager.GetAnalytics<SlotsAnalyticsConfig>().GetSlotsTrackingEvent(TrackingSlots.Slots_ReelWinProgressive);
				Dictionary<string, string> dictionary = new Dictionary<string, string>();
				dictionary.Add("st2", SubView.GameID);
				dictionary.Add("v", spinResult.TotalPayout.ToString());
				instance.LogEventWithParameters(slotsTrackingEvent, dictionary);
			}
			else
			{
				DorveRo.Analytics.UniversalAnalyticsManager instance2 = DorveRo.Analytics.Singleton<DorveRo.Analytics.UniversalAnalyticsManager>.Instance;
				SlotsTrackingEvent slotsTrackingEvent2 = ConfigManager.GetAnalytics<SlotsAnalyticsConfig>().GetSlotsTrackingEvent(TrackingSlots.Slots_ReelWin);
				Dictionary<string, string> dictionary = new Dictionary<string, string>();
				dictionary.Add("st2", SubView.GameID);
				dictionary.Add("st3", "Free Spin");
				dictionary.Add("v", spinResult.TotalPayout.ToString());
				instance2.LogEventWithParameters(slotsTrackingEvent2, dictionary);
			}
		}
		SubView.SpinCompleteHandler.blockingBonusInProgress = SubView.CheckBlockingBonusEvents(spinResult.BonusComponents);
		// Keeps the reels spinning until at least one second after SetSpinning(true). After that
		// it stops the reels, releases held popups and only then shows the result.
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
	/// When spins remain, the next request starts and this coroutine ends. Otherwise EndFreeSpins
	/// runs alongside it, and the payline cycle is shown again four seconds later.
	/// </summary>
	public virtual IEnumerator HandleFreeSpinResult(ISpinResult spinResult)
	{
		yield return StartCoroutine(HandleSpinResult(spinResult));
		if (remainingFreeSpinCount > 0)
		{
			SendFreeSpinRequest();
			yield break;
		}
		StartCoroutine(EndFreeSpins());
		yield return new WaitForSeconds(4f);
		StartCoroutine(SpinResultHelper(spinResult));
	}

	/// <summary>
	/// Updates the button and message only when no blocking bonus is active. Bonus events
	/// (including retriggers that call HandleBonusResult) are handled before any win lines are
	/// shown.
	/// </summary>
	protected virtual IEnumerator DisplaySpinResults(ISpinResult spinResult)
	{
		if (!SubView.SpinCompleteHandler.blockingBonusInProgress)
		{
			spinButton.SetButtonEnabled(true);
			popsicle.Unlock();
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
			LionFestivalProgressiveSlotsSubView lionView = SubView;
			// This runs on the subview's coroutainer, so StopAllCoroutines on this component does
			// not cut the win display short.
			yield return lionView.coroutainer.StartCoroutine(lionView.ShowAllPaylineWin(spinResult));
		}
		yield return StartCoroutine(SpinResultHelper(spinResult));
		SlotsEventManager.OnSpinComplete(isFreeSpin: true);
	}

	/// <summary>
	/// For each triggered instant free-spin component: records the award and its new wager and sets
	/// the target count (3 left plus 8 awarded gives 11). It then plays the symbol cycle and plaque
	/// and calls BeginFreeSpins, which counts the batch up because free-spin mode is already on.
	/// </summary>
	public virtual IEnumerator HandleBonusResult(ISpinResult spinResult)
	{
		yield return null;
		foreach (ISlotsModelComponent component in spinResult.BonusComponents)
		{
			if (!(component is DorveRo.MyVegas.Mobile.Network.Models.Games.Slots.Components.InstantFreeSpinsModel.InstantFreeSpinsSpinResult) || !((SlotsBonusComponent)component).HasTriggered())
			{
				continue;
			}
			DorveRo.MyVegas.Mobile.Network.Models.Games.Slots.Components.InstantFreeSpinsModel.InstantFreeSpinsSpinResult fsComponent = (DorveRo.MyVegas.Mobile.Network.Models.Games.Slots.Components.InstantFreeSpinsModel.InstantFreeSpinsSpinResult)component;
			yield return new WaitForSeconds(0.6f);
			freeSpinsGiven.Add(fsComponent.FreeSpinsTriggerInstant.NumFreeSpins);
			requiredFreeSpinWager = fsComponent.FreeSpinsTriggerInstant.RequiredWager;
			updatedRemainingFreeSpins = remainingFreeSpinCount + fsComponent.FreeSpinsTriggerInstant.NumFreeSpins;
			SubView.EnableSkip();
			yield return StartCoroutine(SubView.CycleBonusSymbols(spinResult));
			yield return SubView.coroutainer.StartCoroutine(SubView.ShowFSPlaque(fsComponent.FreeSpinsTriggerInstant.NumFreeSpins));
			yield return StartCoroutine(BeginFreeSpins(fsComponent.FreeSpinsTriggerInstant.NumFreeSpins));
		}
		// If no award triggered, updatedRemainingFreeSpins keeps its last value, which
		// SendFreeSpinRequest had reset to 0.
		if (updatedRemainingFreeSpins > 20)
		{
			SubView.ToggleBalanceButton(true);
		}
	}

	public void Enter()
	{
	}

	/// <summary>
	/// Called by the spin-complete handler when leaving free spins. It puts the labels back in the
	/// count layout and switches the reels back to MPF strips.
	/// </summary>
	public void Exit()
	{
		spinButton.spinText.transform.localPosition = new Vector3(-8f, 20f, -2f);
		spinButton.typeText.transform.localPosition = new Vector3(-8f, 86f, -2f);
		SubView.AssignReelStrips(ReelStripType.MPF_REELS);
	}

	/// <summary>
	/// This controller has no auto-spin: the query methods below return false and the others do
	/// nothing. As a result, the auto-spin branch in BeginFreeSpins never runs for this controller.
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
	/// Only reports a finished spin, flagged as a free spin.
	/// </summary>
	public void RestartAutoSpins()
	{
		SlotsEventManager.OnSpinComplete(isFreeSpin: true);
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
