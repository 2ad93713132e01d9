/*
 * Runs the free-spin round of a slot game as an ISpinController. Initialize restores an unfinished
 * batch from saved slot state, and PlayOpeningAnimation switches to free-spin reel strips before
 * re-entering BeginFreeSpins. Each spin is driven by SendFreeSpinRequest, which counts down, calls
 * the server and starts the reels. The server callback then runs HandleFreeSpinResult: wait for
 * the reels, show the results, then either send the next request or end the round. Retriggers go
 * through HandleBonusResult, which adds spins with a roll-up. A skip goes through SkipCoreography,
 * which replays the wrap-up delegate that DisplaySpinResults stores and then continues the batch
 * from the shared spin counters.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DorveRo.Analytics;
using DorveRo.MyVegas.Mobile.Network.Models.Games.SlotsModels;
using UnityEngine;

public class OpulentPhoenixFreeSpinController : MonoBehaviour, ISpinController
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

	protected const float STRIP_BUTTON_HIDING_X = 300f;

	protected const float STRIP_BUTTON_HIDING_Y = 355f;

	protected const float STRIP_BUTTON_HIDING_Z = -150f;

	protected const float STRIP_BUTTON_VISIBLE_X = -20f;

	protected const float STRIP_BUTTON_VISIBLE_Y = 355f;

	protected const float STRIP_BUTTON_VISIBLE_Z = -150f;

	protected const int WRONG_GAME_SPIN_THRESHOLD = 5;

	protected OpulentPhoenixSlotSubView SubView;

	protected Popsicle popsicle;

	protected SpinButton spinButton;

	protected SlotReel[] slotReels;

	protected float spinStartTime;

	protected bool isSpinning;

	/// <summary>
	/// Set when Initialize finds a saved batch with spins left.
	/// </summary>
	protected bool recoveringFreeSpinMode;

	protected bool freespinMode;

	protected bool willEnterBonusGame;

	/// <summary>
	/// Spins not yet requested. SendFreeSpinRequest lowers it right after each request is sent, so
	/// it is 0 once the last request is out.
	/// </summary>
	protected int remainingFreeSpinCount;

	/// <summary>
	/// Target count after a retrigger, computed in HandleBonusResult and applied by
	/// SkipCoreography. It is reset to 0 on every request.
	/// </summary>
	protected int updatedRemainingFreeSpins;

	protected int remainingAutoSpinCount;

	/// <summary>
	/// Wager sent with every free-spin request; a retrigger replaces it with the triggering
	/// component's wager.
	/// </summary>
	protected long requiredFreeSpinWager;

	/// <summary>
	/// Sum of payouts won during free-spin mode, added in DisplaySpinResults and reset to 0 in
	/// EndFreeSpins.
	/// </summary>
	protected long freeSpinWinTotal;

	protected Material paylineMaterial;

	protected int resultIndex;

	protected bool suppressionQueueDrained;

	protected int wrongGameSpinCounter;

	protected int NUMBER_OF_PAYLINES = 30;

	/// <summary>
	/// Sizes of each batch awarded in this round, sent with every request. It is restored in
	/// Initialize, appended on each retrigger and replaced with an empty list in EndFreeSpins.
	/// </summary>
	protected List<int> freeSpinsGiven = new List<int>();

	protected float reelSpacing = REEL_SPACING;

	protected float reelsXOffset = REELS_X_OFFSET;

	protected float reelsYOffset = REELS_Y_OFFSET;

	/// <summary>
	/// Kept so SkipCoreography can stop a count-up that is still running.
	/// </summary>
	private IEnumerator RollUpSpinsIE;

	/// <summary>
	/// One-shot action stored by DisplaySpinResults; WrapUpSkipChoreography runs it once and clears
	/// it.
	/// </summary>
	private Action SkipCoreographyWrapUp;
	private Coroutine bonusChoreographyRoutine;

	/// <summary>
	/// Guards against restarting the free-spin music when BeginFreeSpins runs again for a
	/// retrigger; EndFreeSpins clears it.
	/// </summary>
	private bool BGMusicOn;

	protected static int static_RESUME_AUTOSPIN_COUNT = 0;

	public float VariableReelStopTime { get; set; }

	public int freeSpinSymbolsAccumulated { get; private set; }

	/// <summary>
	/// Yields one frame, swaps in the free-spin strips, then schedules the restart on a separate
	/// coroutine, so this enumerator ends before the one-second delay has passed.
	/// </summary>
	public IEnumerator PlayOpeningAnimation()
	{
		yield return null;
		SubView.AssignReelStrips(ReelStripType.FREESPIN_REELS);
		StartCoroutine(WaitBeforeRestartingFreeSpins());
	}

	/// <summary>
	/// Only the first FreeSpinState entry is read, and only when it still has spins left. Passing a
	/// subview of another type throws on the cast.
	/// </summary>
	public virtual void Initialize(SlotsSubView subview, State slotsState)
	{
		SubView = (OpulentPhoenixSlotSubView)subview;
		EventManager.SuppressionQueueDrained += OnSuppressionQueueDrained;
		if (slotsState.FreeSpinState != null && slotsState.FreeSpinState.Length != 0 && slotsState.FreeSpinState[0].NumRemainingFreeSpins > 0)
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
	/// Must run before any spin method, since those use the reels, message display and button
	/// cached here.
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
	/// The start time recorded here feeds the one-second minimum spin wait in HandleSpinResult.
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
	/// Only refreshes the button's free-spin label with the current count; its enabled state is
	/// left alone.
	/// </summary>
	public void DisableSpinButton()
	{
		UpdateRemainingFreeSpins(remainingFreeSpinCount);
	}

	private void WrapUpSkipChoreography()
	{
		if (SkipCoreographyWrapUp != null)
		{
			SkipCoreographyWrapUp();
			SkipCoreographyWrapUp = null;
		}
	}

	public IEnumerator SkipCoreography()
	{
		// Stopping everything first means the wrap-up below starts BonusChoreography fresh. It is
		// not cut off by this stop, and it is waited for.
		StopAllCoroutines();
		bonusChoreographyRoutine = null;
		WrapUpSkipChoreography();
		// The wrap-up may have started BonusChoreography; after one frame this waits for it to
		// finish before the batch continues.
		yield return null;
		if (bonusChoreographyRoutine != null)
		{
			yield return bonusChoreographyRoutine;
		}
		if (SubView.Retriggering)
		{
			// Stops the count-up so it cannot keep rewriting the label after the final count is
			// applied below.
			if (RollUpSpinsIE != null)
			{
				StopCoroutine(RollUpSpinsIE);
			}
			// The total worked out in HandleBonusResult is applied here so no retriggered spins are lost.
			remainingFreeSpinCount = updatedRemainingFreeSpins;
			UpdateRemainingFreeSpins(remainingFreeSpinCount);
		}
		// Continues the batch the same way HandleFreeSpinResult does.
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
	/// Replays the bonus events and then the bonus result through the subview's current spin
	/// controller.
	/// </summary>
	private IEnumerator BonusChoreography(ISpinResult spinResult)
	{
		yield return StartCoroutine(SubView.SpinCompleteHandler.HandleBonusEvents(spinResult));
		yield return StartCoroutine(SubView.CurrentSpinController.HandleBonusResult(spinResult));
	}

	/// <summary>
	/// StopAllCoroutines below ends every coroutine on this component, including the one that led
	/// here. Any work a caller needs after the spin starts must therefore come before this call.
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
	/// Payline display is torn down before the reels start spinning.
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
	/// The first check covers the case where nothing is pending, so the wait does not depend on an
	/// event that may never fire. Lifting popup suppression lets the queued events play; the
	/// handler then sets the flag.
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

	public IEnumerator StopSpin(int[][] reelsBySymbolIndex, ISpinResult spinResult)
	{
		VariableReelStopTime = 0.3f;
		yield return StartCoroutine(SubView.StopSpin(reelsBySymbolIndex, spinResult));
		yield return StartCoroutine(WaitForReelSpinCompletion());
	}

	/// <summary>
	/// Checks only after a frame has passed and repeats until no reel reports isSpinning. An empty
	/// reel array ends after a single frame.
	/// </summary>
	private IEnumerator WaitForReelSpinCompletion()
	{
		bool allReelsStopped = false;
		while (!allReelsStopped)
		{
			yield return null;
			allReelsStopped = true;
			for (int i = 0; i < slotReels.Length; i++)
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
		yield return new WaitForSeconds(1f);
		RestartFreeSpins();
	}

	/// <summary>
	/// The server call is asynchronous: the count is lowered and the reels start right away, before
	/// any response. Example: with 3 left, the request carries 3, the count becomes 2 and the
	/// button shows 2. When the count reaches 0 the button shows the last-spin label. The error
	/// callback does nothing.
	/// </summary>
	public void SendFreeSpinRequest()
	{
		SoundManager.GetInstance().FadeMusic(0.29f, 1f);
		SubView.DisableSkip();
		SubView.Retriggering = false;
		updatedRemainingFreeSpins = 0;
		if (IsFreeSpinMode())
		{
			StartCoroutine(updateTextBeforeFreeSpin());
		}
		DotNetMobileServer.GetInstance().Slots_FreeSpin(SubView.GameName(), requiredFreeSpinWager, remainingFreeSpinCount, freeSpinsGiven.ToArray(), delegate(ISpinResult spinResult)
		{
			TriggerCommonDtoEvents.TriggerAllEvents(spinResult.Common);
			SubView.mostRecentResult = spinResult;
			// The stored slot state can be missing, in which case the result is not applied to it.
			State state = (State)SubView.metaData.GetState("SlotsState");
			if (state != null)
			{
				state.ApplySpinResult(spinResult);
			}
			StartCoroutine(HandleFreeSpinResult(spinResult));
		}, delegate
		{
		}, SubView.GameID);
		UpdateRemainingFreeSpins(--remainingFreeSpinCount);
		Spin();
		Singleton<UniversalAnalyticsManager>.Instance.LogEventWithParameters(ConfigManager.GetAnalytics<SlotsAnalyticsConfig>().GetSlotsTrackingEvent(TrackingSlots.Slots_FreeSpin), new Dictionary<string, string>
		{
			{ "st2", SubView.GameID },
			{ "v", "0" }
		});
	}

	private IEnumerator updateTextBeforeFreeSpin()
	{
		EffectsManager.GetInstance<SlotsEffectsManager>().ClearAllEffects();
		yield return new WaitForSeconds(2.2f);
	}

	/// <summary>
	/// Has two paths. On first entry it sets the count, plays the burst and sends the first
	/// request. Already in free-spin mode, it treats the call as a retrigger and rolls the extra
	/// spins onto the count.
	/// </summary>
	public IEnumerator BeginFreeSpins(int freespins)
	{
		SubView.ToggleFreeSpins(true);
		MetaControllers.GetInstance().ProgressiveController.hideProgressiveContainer();
		SubView.ClearPayLines();
		EffectsManager.GetInstance<SlotsEffectsManager>().ClearAllEffects();
		SubView.metaSideBarController.ShowSideBar<MetaHUDItem>(false);
		SubView.sidebarController.ShowSideBarItem(false, "LoyaltyAccumulator");
		if (!BGMusicOn)
		{
			SoundManager.GetInstance().SwitchMusic(ConfigManager.Config.GetBundleForGame("OpulentPhoenix"), SoundList.OpulentPhoenix_BgmFg, 0.29f, 0f, 0f, true);
			BGMusicOn = true;
		}
		// A restored batch also comes through here, because Initialize does not set free-spin
		// mode.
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
			yield return SubView.PlayPhoenixBurst();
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
		}
		yield return null;
	}

	/// <summary>
	/// Restarts with the restored count, which takes the first-entry path of BeginFreeSpins.
	/// </summary>
	private void RestartFreeSpins()
	{
		SubView.spinButton.SetColor(SpinButtonBase.COLOR_FREESPIN);
		StartCoroutine(BeginFreeSpins(remainingFreeSpinCount));
	}

	private IEnumerator EndBGMusic()
	{
		SoundManager.GetInstance().FadeMusic(0f, 2f);
		yield return new WaitForSeconds(2f);
		SoundManager.GetInstance().StopMusic();
	}

	/// <summary>
	/// Tears the round down: progressive display, music, effects, subview free-spin flags, payline
	/// cycle and sidebars. Free-spin mode is cleared only near the end, after the payline cycle has
	/// been killed.
	/// </summary>
	public IEnumerator EndFreeSpins()
	{
		MetaControllers.GetInstance().ProgressiveController.showProgressiveContainer();
		spinButton.messageName = "SpinButtonPressed";
		SubView.DisableSkip();
		BGMusicOn = false;
		StartCoroutine(EndBGMusic());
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
		freeSpinsGiven = new List<int>();
		SubView.ToggleFreeSpins(false);
		yield return StartCoroutine(SubView.KillPaylineCycle());
		SubView.SpinCompleteHandler.ExitCurrentState();
		SetFreeSpinMode(false);
		SubView.metaSideBarController.ShowSideBar<MetaHUDItem>(true);
		SubView.sidebarController.ShowSideBarItem(true, "LoyaltyAccumulator");
	}

	/// <summary>
	/// At zero or below the label changes to the last-spin wording and the text is repositioned;
	/// Exit puts the default positions back.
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
	/// The count is raised at once and only the label lags behind. Example: with 2 left and 5
	/// added, the count becomes 7 immediately while the label ticks 3, 4, 5, 6, 7 at 0.13 s each
	/// with a sound, then holds for 1 s.
	/// </summary>
	private IEnumerator RollUpSpinsRemaining(int freespins)
	{
		int spins = remainingFreeSpinCount;
		remainingFreeSpinCount += freespins;
		while (spins < remainingFreeSpinCount)
		{
			spins++;
			SoundManager.GetInstance().PlaySoundEffect("main", SoundList.garvetra_FreeGameCountUp, 0.13f);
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

	/// <summary>
	/// Message shown on the display at the start of every free spin.
	/// </summary>
	public virtual string GetFreeSpinMessage()
	{
		return "All Pays 2X";
	}

	/// <summary>
	/// Logs any win, flags whether a blocking bonus is in play, and waits until a full second has
	/// passed since the spin started. It then stops the reels, drains suppressed popups and shows
	/// results. Example: a result arriving 0.4 s after the start waits about 0.6 s more.
	/// </summary>
	public IEnumerator HandleSpinResult(ISpinResult spinResult)
	{
		if (spinResult.TotalPayout > 0)
		{
			if (MetaControllers.GetInstance().ProgressiveController.progressiveIsQualified())
			{
				Singleton<UniversalAnalyticsManager>.Instance.LogEventWithParameters(ConfigManager.GetAnalytics<SlotsAnalyticsConfig>().GetSlotsTrackingEvent(TrackingSlots.Slots_ReelWinProgressive), new Dictionary<string, string>
				{
					{ "st2", SubView.GameID },
					{
						"v",
						spinResult.TotalPayout.ToString()
					}
				});
			}
			else
			{
				Singleton<UniversalAnalyticsManager>.Instance.LogEventWithParameters(ConfigManager.GetAnalytics<SlotsAnalyticsConfig>().GetSlotsTrackingEvent(TrackingSlots.Slots_ReelWin), new Dictionary<string, string>
				{
					{ "st2", SubView.GameID },
					{ "st3", "Free Spin" },
					{
						"v",
						spinResult.TotalPayout.ToString()
					}
				});
			}
		}
		SubView.SpinCompleteHandler.blockingBonusInProgress = SubView.CheckBlockingBonusEvents(spinResult.BonusComponents);
		SubView.SubSymbolAllocator.SpinResultsReceived();
		SubView.AssignTransformSymbolReplacement(spinResult);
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
	/// When no spins remain, EndFreeSpins runs without being awaited, and the final payline cycle
	/// starts 4 s later.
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
	/// If a blocking bonus is in progress, the button stays disabled and the messages are left
	/// unchanged.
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
		// If a skip arrives before the wrap-up point below, SkipCoreography runs this delegate to
		// restart the bonus handling from the start.
		SkipCoreographyWrapUp = delegate
		{
			bonusChoreographyRoutine = StartCoroutine(BonusChoreography(spinResult));
		};
		yield return StartCoroutine(SubView.ShowBonusTriggeredAnims(spinResult));
		yield return StartCoroutine(SubView.SpinCompleteHandler.HandleBonusEvents(spinResult));
		// Skip is enabled only for winning spins, and a win counts toward the batch total only in
		// free-spin mode.
		if (spinResult.TotalPayout > 0)
		{
			SoundManager.GetInstance().FadeMusic(0f, 1f);
			SubView.EnableSkip();
			if (IsFreeSpinMode())
			{
				freeSpinWinTotal += spinResult.TotalPayout;
			}
			SubView.CalculateOffset(spinResult);
			// Runs on the subview's coroutine host, so StopAllCoroutines on this component does
			// not end it.
			yield return SubView.coroutainer.StartCoroutine(SubView.ShowAllPaylineWin(spinResult));
		}
		// On the normal path this also runs the stored delegate, which starts BonusChoreography
		// without waiting for it.
		WrapUpSkipChoreography();
		yield return StartCoroutine(SpinResultHelper(spinResult));
		SlotsEventManager.OnSpinComplete(true);
	}

	/// <summary>
	/// For each triggered instant-free-spins component, records the award and takes its wager, then
	/// rolls the spins onto the count. Example: with 4 left and 10 awarded, the target is 14.
	/// </summary>
	public virtual IEnumerator HandleBonusResult(ISpinResult spinResult)
	{
		foreach (ISlotsModelComponent bonusComponent in spinResult.BonusComponents)
		{
			if (bonusComponent is DorveRo.MyVegas.Mobile.Network.Models.Games.Slots.Components.InstantFreeSpinsModel.InstantFreeSpinsSpinResult && ((SlotsBonusComponent)bonusComponent).HasTriggered())
			{
				DorveRo.MyVegas.Mobile.Network.Models.Games.Slots.Components.InstantFreeSpinsModel.InstantFreeSpinsSpinResult fsComponent = (DorveRo.MyVegas.Mobile.Network.Models.Games.Slots.Components.InstantFreeSpinsModel.InstantFreeSpinsSpinResult)bonusComponent;
				freeSpinsGiven.Add(fsComponent.FreeSpinsTriggerInstant.NumFreeSpins);
				requiredFreeSpinWager = fsComponent.FreeSpinsTriggerInstant.RequiredWager;
				updatedRemainingFreeSpins = remainingFreeSpinCount + fsComponent.FreeSpinsTriggerInstant.NumFreeSpins;
				yield return StartCoroutine(BeginFreeSpins(fsComponent.FreeSpinsTriggerInstant.NumFreeSpins));
			}
		}
		yield return null;
	}

	public void Enter()
	{
	}

	/// <summary>
	/// Restores the label positions that the last-spin label moves, and switches back to the
	/// MPF_REELS strips.
	/// </summary>
	public void Exit()
	{
		spinButton.spinText.transform.localPosition = new Vector3(-8f, 20f, -2f);
		spinButton.typeText.transform.localPosition = new Vector3(-8f, 86f, -2f);
		SubView.AssignReelStrips(ReelStripType.MPF_REELS);
	}

	/// <summary>
	/// Autospin is not offered here: starting reports failure and the mode query is always false,
	/// so the StopAutoSpin branch in BeginFreeSpins never runs.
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
