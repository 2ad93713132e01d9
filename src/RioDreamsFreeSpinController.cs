/*
 * Runs the free-spin round of a slot game. Each free spin sends a request to the server, lowers
 * the remaining count, sets the reels spinning, and passes the server's result through
 * HandleSpinResult and DisplaySpinResults. After that it either requests the next spin or ends the
 * round. State shared across these coroutines includes the remaining count, the list of spins
 * awarded, the required wager, the round's win total and a per-round spin counter that picks the
 * background music tier. Initialize must run before Activate, and Activate before any spin,
 * because later methods use the sub-view, reels, popsicle and spin button those two cache. A skip
 * halts every coroutine on this behaviour and then runs a stored one-shot wrap-up that restarts
 * the bonus handling, so a retrigger is still counted.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using DorveRo.Analytics;

public class RioDreamsFreeSpinController : MonoBehaviour, ISpinController
{
	/// <summary>
	/// HandleSpinResult holds the reels for at least this many seconds after spinStartTime before
	/// stopping them.
	/// </summary>
	protected const float MIN_SPIN_TIME = 1.0f;
	protected const float MIN_FREESPIN_TIME = 0.5f;
	protected const float MIN_AUTOSPIN_TIME = 0.5f;
	protected const float PAYLINE_CYCLE_DISPLAY_TIME = 1.0f;
	protected const float PAYLINE_SHOW_ALL_DISPLAY_TIME = 1.0f;
	protected const float PAYLINE_FREESPIN_SHOW_ALL_DISPLAY_TIME = 0.5f;
	protected const float MPF_SCALE_INTERVAL = 4.5f;
	protected const float SUBVIEW_HUD_ITEM_DELAY_INTERVAL = 2.0f;

	protected const float REEL_SPACING = 330f;

	protected const float REELS_X_OFFSET = -657f;
	protected const float REELS_Y_OFFSET = 626f;
	
	protected const string PAYLINE_KEY = "payline";
	protected const string REEL_INDICIES_KEY = "reelIndicies";
	protected const string WIN_AMOUNT_KEY = "winAmount";

	protected const float SPIN_BUTTON_HIDING_X = 160.0f;
	protected const float SPIN_BUTTON_HIDING_Y = -150.0f;
	protected const float SPIN_BUTTON_HIDING_Z = -150.0f;
	
	protected const float SPIN_BUTTON_VISIBLE_X = -138.0f;
	protected const float SPIN_BUTTON_VISIBLE_Y = 85.0f;
	protected const float SPIN_BUTTON_VISIBLE_Z = -150.0f;
	
	protected const int WRONG_GAME_SPIN_THRESHOLD = 5;

	protected int NUMBER_OF_PAYLINES = 30;
	protected static int static_RESUME_AUTOSPIN_COUNT = 0;
    private bool BGMusicOn = false;
	
	public float VariableReelStopTime { get; set; }
	/// <summary>
	/// Every award of free spins in the current round, seeded on recovery and added to on each
	/// retrigger. It is sent with every free-spin request and replaced with an empty list in
	/// EndFreeSpins.
	/// </summary>
	protected List<int> freeSpinsGiven = new List<int>();

	protected RioDreamsSlotsSubView SubView;
	protected Popsicle popsicle;
	protected SpinButton spinButton;
	protected SlotReel[] slotReels;
	
	/// <summary>
	/// Set by SetSpinning(true) and read by the minimum-spin-time wait in HandleSpinResult.
	/// </summary>
	protected float spinStartTime = 0.0f;
	protected bool isSpinning = false;
	protected bool recoveringFreeSpinMode = false;
	protected bool freespinMode = false;
	protected bool willEnterBonusGame = false;
	/// <summary>
	/// Spins left after the one in flight: SendFreeSpinRequest sends the current value and then
	/// lowers it by one.
	/// </summary>
	protected int remainingFreeSpinCount = 0;
	/// <summary>
	/// Count worked out by HandleBonusResult on a retrigger; SkipCoreography copies it into
	/// remainingFreeSpinCount, and SendFreeSpinRequest zeroes it.
	/// </summary>
	protected int updatedRemainingFreeSpins = 0;
	protected int remainingAutoSpinCount = 0;
	protected long requiredFreeSpinWager = 0;
	protected long freeSpinWinTotal = 0L;
	
	protected float reelSpacing = REEL_SPACING;
	
	protected float reelsXOffset = REELS_X_OFFSET;
	protected float reelsYOffset = REELS_Y_OFFSET;
	
	protected Material paylineMaterial;
	
	public int freeSpinSymbolsAccumulated { get; private set;}
	protected int resultIndex = 0;

	/// <summary>
	/// Cleared or set by DrainSuppressionQueueHelper and set by the SuppressionQueueDrained event
	/// subscribed in Initialize.
	/// </summary>
	protected bool suppressionQueueDrained = false;
	protected int wrongGameSpinCounter = 0;
	/// <summary>
	/// Kept so SkipCoreography can stop the count-up animation started by a retrigger.
	/// </summary>
	private IEnumerator RollUpSpinsIE;
	/// <summary>
	/// Counts requests sent this round and picks the music tier in ChangeBGMusic; EndFreeSpins
	/// resets it to zero.
	/// </summary>
	private int FreeSpinsTotal;
	/// <summary>
	/// Oneshot action that should be executed when the player skips a
	/// partially-completed spin. See <see cref="WrapUpSkipChoreography"/>.
	/// </summary>
	private Action SkipCoreographyWrapUp;
	/// <summary>
	/// Set only when the wrap-up action starts BonusChoreography, so SkipCoreography can wait for
	/// it.
	/// </summary>
	private Coroutine bonusChoreographyRoutine;
	
	public IEnumerator PlayOpeningAnimation()
	{
		yield return null;
		// After one frame, restarts any free spins restored by Initialize, with a one-second delay
		// first.
		StartCoroutine(WaitBeforeRestartingFreeSpins());
	}
	
	public virtual void Initialize(SlotsSubView subview, DorveRo.MyVegas.Mobile.Network.Models.Games.SlotsModels.State slotsState)
	{	
		SubView = (RioDreamsSlotsSubView)subview;
		
		EventManager.SuppressionQueueDrained += OnSuppressionQueueDrained;
		
		// Recovery applies only when the saved state has a first entry with spins left; otherwise
		// the fields keep their defaults.
		if(slotsState.FreeSpinState != null && slotsState.FreeSpinState.Length > 0 && slotsState.FreeSpinState[0].NumRemainingFreeSpins > 0)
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
	
	public void Activate()
	{
		// These cached references are used by Spin, UpdateRemainingFreeSpins and the result
		// display, so Activate must run before any of them.
		slotReels = SubView.SlotReels;
		popsicle = SubView.GetPopsicle();
		spinButton = SubView.spinButton;
	}

	public virtual IEnumerator SpinResultHelper(ISpinResult spinResult)
	{
		yield return StartCoroutine(SubView.StartPaylineCycle(spinResult));
	}
	
	public void SetSpinning(bool spinEnabled)
	{
		// For example, a spin started at time 10.0 whose result arrives at 10.4 is held until 11.0
		// by HandleSpinResult.
		isSpinning = spinEnabled;
		if(spinEnabled)
			spinStartTime = Time.time;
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
	
	public void SpinButtonPressed ()
	{	
	}
	
	public void DisableSpinButton()
	{
		// Leaves the button's enabled state alone and only redraws the free-spin label with the
		// current count.
		UpdateRemainingFreeSpins(remainingFreeSpinCount);
	}

	/// <summary>
	/// When a spin is happening, it's not enough to simply halt the coroutines
	/// -- it's necessary to wrap up the local contributions to the spin
	/// behavior, which normally would have completed upon spin completion.
	///
	/// For example, let's suppose a win is displayed and the player opts to
	/// skip the remaining animations. Further, let's suppose that the spin is
	/// a jackpot-triggering win. In this case, we need to modify the spin's
	/// result display slightly so that we can capture the right state in the
	/// colors of the reels. The only way to capture this information is to
	/// perform the color modification before halting the spin's choreography,
	/// which would prevent the jackpot choreography from running.
	///
	/// Thusly, the divorcement of the wrap-up logic from the halt logic.
	/// </summary>
	private void WrapUpSkipChoreography()
	{
		// Runs the stored action at most once and then clears it. The call at the end of
		// DisplaySpinResults is therefore a no-op after a skip has already used it, and the
		// reverse also holds.
		if (SkipCoreographyWrapUp != null)
		{
			SkipCoreographyWrapUp();
			SkipCoreographyWrapUp = null;
			return;
		}
	}
	
	public IEnumerator SkipCoreography()
	{
		StopAllCoroutines();
		// Cleared after the halt, so the check below only sees a routine that the wrap-up has just
		// started.
		bonusChoreographyRoutine = null;
		// The wrap-up has to run after the halt but before anything else, because it starts the
		// bonus choreography that the halted coroutines would otherwise have reached; it is waited for.
		WrapUpSkipChoreography();
		yield return null;
		if(bonusChoreographyRoutine != null)
		{
			yield return bonusChoreographyRoutine;
		}
		
		// On a retrigger the count is set to the total that HandleBonusResult worked out.
		if(SubView.Retriggering)
		{
			// A retrigger's count-up may still be running inside the new bonus choreography, so it
			// is stopped before the count is overwritten.
			if(RollUpSpinsIE != null)
			{
				StopCoroutine(RollUpSpinsIE);
			}
			// For example, with 3 spins left and a retrigger of 5, both the count and the label
			// become 8, whether or not the count-up had already added the 5.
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
	/// Runs the bonus events and then the bonus result through whichever spin controller the
	/// sub-view currently holds.
	/// </summary>
	private IEnumerator BonusChoreography(ISpinResult spinResult)
	{
		yield return StartCoroutine(SubView.SpinCompleteHandler.HandleBonusEvents(spinResult));
		yield return StartCoroutine(SubView.CurrentSpinController.HandleBonusResult(spinResult));
	}
	
	/// <summary>
	/// StopAllCoroutines below also ends the coroutine that led here (HandleFreeSpinResult,
	/// SkipCoreography or BeginFreeSpins), so reaching Spin must be the last work of that
	/// coroutine.
	/// </summary>
	public void Spin()
	{
		SetSpinning(true);
		SubView.OnSpinStart();
		EventManager.OnLockView(true);
		// Popups stay suppressed until DrainSuppressionQueueHelper releases them after the reels
		// stop.
		EventManager.OnSuppressPopup(true);
		SlotsEventManager.OnSpinStart();
		EventManager.OnWagerStart();
		SubView.StopLoopingMessages();
		popsicle.SetMessage(GetFreeSpinMessage());
		StopAllCoroutines();
		StartCoroutine(SpinHelper());
		EffectsManager.GetInstance<SlotsEffectsManager>().ClearAllEffects();
	}
	
	private IEnumerator SpinHelper()
	{
		resultIndex++;
		// The payline cycle is killed before any reel starts, so the old result's lines are not
		// drawn over the spinning reels.
		yield return StartCoroutine(SubView.KillPaylineCycle());
		foreach(SlotReel sr in slotReels)
		{
			sr.Spin();
		}
	}
	
	protected UnityEngine.Coroutine DrainSuppressionQueue()
	{
		return StartCoroutine(DrainSuppressionQueueHelper());
	}
	
	protected IEnumerator DrainSuppressionQueueHelper()
	{
		// The flag is read before popups are released, so when nothing is pending the loop below
		// ends at once. Otherwise it waits for the drained event.
		suppressionQueueDrained = !GlobalEventManager.GetInstance().SupressedEventsPending();
		EventManager.OnSuppressPopup(false);
		while(suppressionQueueDrained == false)
		{
			yield return null;
		}
	}

	public IEnumerator StopSpin( int[][] reelsBySymbolIndex, ISpinResult spinResult )
	{
		// Stop timing is set before the sub-view stops the reels, and the method then polls until
		// every reel reports it has stopped.
		VariableReelStopTime = 0.3f;
		yield return StartCoroutine(SubView.StopSpin(reelsBySymbolIndex, spinResult));
		yield return StartCoroutine(WaitForReelSpinCompletion());
	}
	
	private IEnumerator WaitForReelSpinCompletion()
	{
		// The first check happens after one frame. With no reels, the wait therefore ends after a
		// single frame.
		bool allReelsStopped = false;		
		while(allReelsStopped == false)
		{
			yield return null;
			allReelsStopped = true;
			for(int i =0; i < slotReels.Length; i++ )
			{
				SlotReel sr = slotReels[i];
				if(sr.isSpinning)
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
		yield return new WaitForSeconds(1.0f);
		RestartFreeSpins();
	}
	
	/// <summary>
	/// Sends one free spin. It fades the music, disables skip, clears the retrigger state and sends
	/// the request with the count before it is lowered. It then lowers the count, updates the music
	/// tier and starts the reels. The server's result arrives later in the callback.
	/// </summary>
	public void SendFreeSpinRequest()
	{
        StartCoroutine(SoundManager.GetInstance().FadeSoundEffect(SoundList.Rio_BgmFg, 0.5f, 0.5f));
        StartCoroutine(SoundManager.GetInstance().FadeSoundEffect(SoundList.Rio_BgmFg2, 0.5f, 0.5f));
        StartCoroutine(SoundManager.GetInstance().FadeSoundEffect(SoundList.Rio_BgmFg3, 0.5f, 0.5f));
        StartCoroutine(SoundManager.GetInstance().FadeSoundEffect(SoundList.Rio_BgmFg4, 0.5f, 0.5f));
        SubView.DisableSkip();
		SubView.Retriggering = false;
		updatedRemainingFreeSpins = 0;
		if(IsFreeSpinMode())
		{
            StartCoroutine(updateTextBeforeFreeSpin());
		}

		// Ship the request
		DotNetMobileServer.GetInstance().Slots_FreeSpin(
			SubView.GameName(),
			requiredFreeSpinWager,
			remainingFreeSpinCount,
			freeSpinsGiven.ToArray(),
			(spinResult) => 
			{
				// On success the result is stored, applied to the cached slots state when one
				// exists and then played through HandleFreeSpinResult; the failure callback does
				// nothing.
				TriggerCommonDtoEvents.TriggerAllEvents( spinResult.Common );

				SubView.mostRecentResult = spinResult;
				
				DorveRo.MyVegas.Mobile.Network.Models.Games.SlotsModels.State state = (DorveRo.MyVegas.Mobile.Network.Models.Games.SlotsModels.State)SubView.metaData.GetState("SlotsState");
				if(state != null)
				{
					state.ApplySpinResult(spinResult);
				}
				StartCoroutine(HandleFreeSpinResult(spinResult));
			},
			() => {}, SubView.GameID
		);

		// For example, with 3 left the request carries 3, then the count and label become 2. When
		// the count reaches 0, the label switches to the last-spin text.
		remainingFreeSpinCount--;
		UpdateRemainingFreeSpins(remainingFreeSpinCount);
        // The tier is chosen from the count before the increment, so the first spin of a round
        // uses 0.
        ChangeBGMusic(FreeSpinsTotal);
        FreeSpinsTotal++;
        
		Spin();
        UniversalAnalyticsManager.Instance.LogEventWithParameters(
			ConfigManager.GetAnalytics<SlotsAnalyticsConfig>().GetSlotsTrackingEvent(TrackingSlots.Slots_FreeSpin),
			new Dictionary<string, string>{
            {"st2", SubView.GameID},
            {"v", "0"}});
	}
    /// <summary>
    /// Clears effects and then only waits 2.2 seconds; nothing follows the wait.
    /// </summary>
    private IEnumerator updateTextBeforeFreeSpin()
    {
        EffectsManager.GetInstance<SlotsEffectsManager>().ClearAllEffects();
        yield return new WaitForSeconds(2.2f);
    }
    /// <summary>
    /// Fades all four music tracks, waits one second, then stops all four.
    /// </summary>
    private IEnumerator EndBGMusic()
    {
        StartCoroutine(SoundManager.GetInstance().FadeSoundEffect(SoundList.Rio_BgmFg, 0f, 1f));
        StartCoroutine(SoundManager.GetInstance().FadeSoundEffect(SoundList.Rio_BgmFg2, 0f, 1f));
        StartCoroutine(SoundManager.GetInstance().FadeSoundEffect(SoundList.Rio_BgmFg3, 0f, 1f));
        StartCoroutine(SoundManager.GetInstance().FadeSoundEffect(SoundList.Rio_BgmFg4, 0f, 1f));
        yield return new WaitForSeconds(1f);
        SoundManager.GetInstance().StopSoundEffect(SoundList.Rio_BgmFg);
        SoundManager.GetInstance().StopSoundEffect(SoundList.Rio_BgmFg2);
        SoundManager.GetInstance().StopSoundEffect(SoundList.Rio_BgmFg3);
        SoundManager.GetInstance().StopSoundEffect(SoundList.Rio_BgmFg4);
    }
    /// <summary>
    /// Tiers by spins sent: 0 to 2 use the first track, 3 to 5 the second, 6 to 8 the third and 9
    /// or more the fourth. For example, 4 selects Rio_BgmFg2. The other three tracks are stopped,
    /// and the chosen one is started looping only if it is not already playing, so it carries on
    /// across spins in the same tier.
    /// </summary>
    private void ChangeBGMusic(int freeSpinTotal)
    {
        if(freeSpinTotal < 3)
        {
            SoundManager.GetInstance().StopSoundEffect(SoundList.Rio_BgmFg2);
            SoundManager.GetInstance().StopSoundEffect(SoundList.Rio_BgmFg3);
            SoundManager.GetInstance().StopSoundEffect(SoundList.Rio_BgmFg4);
            if(!SoundManager.GetInstance().IsLoopingSoundEffectAlreadyPlaying("Rio_BgmFg"))
            {
                SoundManager.GetInstance().PlaySoundEffect(ConfigManager.Config.GetBundleForGame("RioDreams"), SoundList.Rio_BgmFg, 0.3f, 0, true, true, null, null);
            }
        }
        else if(freeSpinTotal < 6)
        {
            SoundManager.GetInstance().StopSoundEffect(SoundList.Rio_BgmFg);
            SoundManager.GetInstance().StopSoundEffect(SoundList.Rio_BgmFg3);
            SoundManager.GetInstance().StopSoundEffect(SoundList.Rio_BgmFg4);
            if(!SoundManager.GetInstance().IsLoopingSoundEffectAlreadyPlaying("Rio_BgmFg2"))
            {
                SoundManager.GetInstance().PlaySoundEffect(ConfigManager.Config.GetBundleForGame("RioDreams"), SoundList.Rio_BgmFg2, 0.3f, 0, true, true, null, null);
            }
        }
        else if(freeSpinTotal < 9)
        {
            SoundManager.GetInstance().StopSoundEffect(SoundList.Rio_BgmFg);
            SoundManager.GetInstance().StopSoundEffect(SoundList.Rio_BgmFg2);
            SoundManager.GetInstance().StopSoundEffect(SoundList.Rio_BgmFg4);
            if(!SoundManager.GetInstance().IsLoopingSoundEffectAlreadyPlaying("Rio_BgmFg3"))
            {
                SoundManager.GetInstance().PlaySoundEffect(ConfigManager.Config.GetBundleForGame("RioDreams"), SoundList.Rio_BgmFg3, 0.3f, 0, true, true, null, null);
            }
        }
        else
        {
            SoundManager.GetInstance().StopSoundEffect(SoundList.Rio_BgmFg);
            SoundManager.GetInstance().StopSoundEffect(SoundList.Rio_BgmFg2);
            SoundManager.GetInstance().StopSoundEffect(SoundList.Rio_BgmFg3);
            if(!SoundManager.GetInstance().IsLoopingSoundEffectAlreadyPlaying("Rio_BgmFg4"))
            {
                SoundManager.GetInstance().PlaySoundEffect(ConfigManager.Config.GetBundleForGame("RioDreams"), SoundList.Rio_BgmFg4, 0.3f, 0, true, true, null, null);
            }
        }
    }
	/// <summary>
	/// Has two paths. Outside free-spin mode it sets up the round and sends the first request.
	/// Inside it, as on a retrigger, it adds the new spins with a count-up animation.
	/// </summary>
	public IEnumerator BeginFreeSpins(int freespins)
	{
		SubView.ToggleFreeSpins(true);
		SubView.ClearPayLines();
		MetaControllers.GetInstance().ProgressiveController.hideProgressiveContainer();
		EffectsManager.GetInstance<SlotsEffectsManager>().ClearAllEffects();		
		SubView.metaSideBarController.ShowSideBar<MetaHUDItem>(false);
		SubView.sidebarController.ShowSideBarItem(false, "LoyaltyAccumulator");
        // Only EndFreeSpins sets this back to false.
        if (!BGMusicOn)
        {
            BGMusicOn = true;
        }
        
        // Stop Autospin
        if(!IsFreeSpinMode())
		{
			if(IsAutoSpinMode())
			{
				StopAutoSpin(true);			
			}
            EventManager.OnLockView(true);

            EventManager.OnHideMetaMeters();
			// EndFreeSpins sets this back to "SpinButtonPressed".
			spinButton.messageName = "SkipButtonPressed";
			remainingFreeSpinCount = freespins;
			spinButton.SetButtonEnabledWithColor(false, SpinButtonBase.COLOR_FREESPIN);
			UpdateRemainingFreeSpins(freespins);		
			SetFreeSpinMode(true);
			popsicle.gameObject.SetActive(true);
			EffectsManager.GetInstance<SlotsEffectsManager>().ClearAllEffects();
			// A zero or negative award ends the round at once instead of sending a request.
			if(remainingFreeSpinCount > 0)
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
			// Stored before starting, so SkipCoreography can stop this exact enumerator.
			RollUpSpinsIE = RollUpSpinsRemaining(freespins);
			yield return StartCoroutine(RollUpSpinsIE);
		}		
		yield return null;
	}

	private void RestartFreeSpins()
	{
		SubView.spinButton.SetColor(SpinButtonBase.COLOR_FREESPIN);
		// Uses the count restored by Initialize, and takes the setup path unless free-spin mode is
		// already set.
		StartCoroutine(BeginFreeSpins(remainingFreeSpinCount));		
	}

	/// <summary>
	/// Tears the round down: it restores the button message and progressive display, stops the
	/// music, resets counters, win total and awards, and kills the payline cycle. Free-spin mode is
	/// cleared near the end, so IsFreeSpinMode stays true while these coroutine steps run.
	/// </summary>
	public IEnumerator EndFreeSpins()
	{
		spinButton.messageName = "SpinButtonPressed";
		MetaControllers.GetInstance().ProgressiveController.showProgressiveContainer();
		SubView.DisableSkip();
        BGMusicOn = false;
        FreeSpinsTotal = 0;
        StartCoroutine(EndBGMusic());
		SubView.ClearPayLines();		
		EffectsManager.GetInstance<SlotsEffectsManager>().ClearAllEffects();
		EffectsManager.GetInstance<SlotsEffectsManager>().TriggerFreeSpinEffects(spinButton.gameObject, SubView.GameName(), false);
		SubView.freeSpinBGCreated = false;
		SubView.wasInFreeSpinMode = true;
		SubView.freeSpinsCount = 0;
		GameManager.GetInstance().GetMetaData().GetState("SlotsState");
		// Effects are cleared again after a short wait, following the free-spin effects triggered
		// just above.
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

		// Very defensive cleanup
		SubView.SpinCompleteHandler.ExitCurrentState();
		SetFreeSpinMode(false);
		
		SubView.metaSideBarController.ShowSideBar<MetaHUDItem>(true);
		SubView.sidebarController.ShowSideBarItem(true, "LoyaltyAccumulator");
	}
	
	/// <summary>
	/// Draws the normal "FREE SPINS" layout with the number. At zero or below it switches to the
	/// two-line last-spin text with its own positions instead.
	/// </summary>
	protected void UpdateRemainingFreeSpins(int remaining)
	{
		spinButton.SetTypeText("FREE");
		spinButton.SetSpinText("SPINS");
		spinButton.SetAmount(remaining);
		spinButton.spinText.transform.localPosition = new Vector3(-8, 20, -2);
		spinButton.typeText.transform.localPosition = new Vector3(-8, 86, -2);
		if(remaining <= 0)
		{
			spinButton.SetTypeText("LAST\nFREE");
			spinButton.SetSpinText("SPIN");
			spinButton.typeText.transform.localPosition = new Vector3(-8, 16, -2);
			spinButton.spinText.transform.localPosition = new Vector3(-8, -60, -2);
		}
	}

	/// <summary>
	/// Adds the award to the real count at once, then steps the shown number up one at a time every
	/// 0.13 seconds with a sound. For example, 2 left plus 5 shows 3, 4, 5, 6, 7 over about 0.65
	/// seconds, then pauses one second. An award of zero or less skips the loop.
	/// </summary>
	private IEnumerator RollUpSpinsRemaining(int freespins)
	{
		int spins = remainingFreeSpinCount;
		remainingFreeSpinCount += freespins;

		while(spins < remainingFreeSpinCount)
		{
			spins++;
			SoundManager.GetInstance().PlaySoundEffect("main", SoundList.garvetra_FreeGameCountUp, 0.13f, 0f);
			UpdateRemainingFreeSpins(spins);
			yield return new WaitForSeconds(0.13f);
		}

		UpdateRemainingFreeSpins(remainingFreeSpinCount);
		yield return new WaitForSeconds(1.0f);		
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
	/// Logs the win, records whether a blocking bonus is present, holds the reels to the minimum
	/// spin time and stops them. It then releases suppressed popups and shows the result, in that
	/// order.
	/// </summary>
	public IEnumerator HandleSpinResult(ISpinResult spinResult)
	{
		if(spinResult.TotalPayout > 0)
		{
			if(MetaControllers.GetInstance().ProgressiveController.progressiveIsQualified())
                UniversalAnalyticsManager.Instance.LogEventWithParameters(
						ConfigManager.GetAnalytics<SlotsAnalyticsConfig>().GetSlotsTrackingEvent(TrackingSlots.Slots_ReelWinProgressive),
						new Dictionary<string, string>{
						{"st2", SubView.GameID},
						{"v", spinResult.TotalPayout.ToString()}});
			else
                UniversalAnalyticsManager.Instance.LogEventWithParameters(
						ConfigManager.GetAnalytics<SlotsAnalyticsConfig>().GetSlotsTrackingEvent(TrackingSlots.Slots_ReelWin),
						new Dictionary<string, string>{
						{"st2", SubView.GameID},
						{"st3", "Free Spin"},
						{"v", spinResult.TotalPayout.ToString()}});
		}

		SubView.SpinCompleteHandler.blockingBonusInProgress = SubView.CheckBlockingBonusEvents(spinResult.BonusComponents);
		
		while(Time.time - spinStartTime < MIN_SPIN_TIME)
		{
			yield return null;
		}

		yield return StartCoroutine(StopSpin(spinResult.ReelsBySymbolIndex, spinResult));

		SubView.OnSpinComplete();
		yield return DrainSuppressionQueue();

		yield return StartCoroutine(DisplaySpinResults(spinResult));
	}

	/// <summary>
	/// Delegates to <see cref="HandleSpinResult"/>, and then:
	/// <list type="number">
	/// <item>Sends another free spin request if free spins remain.</item>
	/// <item>
	/// Otherwise, ends the free spins and restarts the payline cycle after a delay.
	/// </item>
	/// </list>
	/// </summary>
	/// <param name="spinResult"></param>
	/// <returns></returns>
	public virtual IEnumerator HandleFreeSpinResult(ISpinResult spinResult)
	{
		// After the last spin, teardown is started, and the payline cycle for the final result is
		// restarted four seconds later.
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
	/// spinResult must be the RioDreams spin result type, or the casts below throw.
	/// </summary>
	protected virtual IEnumerator DisplaySpinResults(ISpinResult spinResult)
	{
        if (((DorveRo.MyVegas.Mobile.Network.Models.Games.Garvetra.RioDreamsSlotsModels.SpinResult)spinResult).TransformSymbolIndexRemaps.Count() > 0)
        {
            SoundManager.GetInstance().PlaySoundEffect(ConfigManager.Config.GetBundleForGame("RioDreams"), SoundList.Rio_Reveal, 1f, 0, false, true, null, null);
            //Reorder list for nicer reveal
            List<List<MayanChiefSlotSymbolController>> reOrderList = new List<List<MayanChiefSlotSymbolController>>();
            // Per reel, collects the visible symbols whose index matches the transform target,
            // then orders them by yPosition ascending.
            for (int col = 0; col < slotReels.Count(); col++)
            {
                reOrderList.Add(new List<MayanChiefSlotSymbolController>());
                foreach (GameObject symbol in slotReels[col].getVisibleSymbols())
                {
                    if (symbol.GetComponent<MayanChiefSlotSymbolController>().currentSymbolIndex == ((DorveRo.MyVegas.Mobile.Network.Models.Games.Garvetra.RioDreamsSlotsModels.SpinResult)spinResult).TransformSymbolTargetIndex)
                    {
                        reOrderList[col].Add(symbol.GetComponent<MayanChiefSlotSymbolController>());
                    }
                }
            }
            foreach (List<MayanChiefSlotSymbolController> reel in reOrderList)
            {
                reel.Sort(delegate (MayanChiefSlotSymbolController s1, MayanChiefSlotSymbolController s2) { return s1.yPosition.CompareTo(s2.yPosition); });
            }
            for (int col = 0; col < reOrderList.Count; col++)
            {
                int WildCount = 0;
                for (int sym = 0; sym < reOrderList[col].Count; sym++) // This is for the cool reveal lighting
                {
                    // The value passed is 23 plus the symbol's order within its reel, restarting
                    // for each reel. For example, two matches on one reel get 23 and 24.
                    SubView.ChangeDoors(reOrderList[col][sym], 23 + WildCount);
                    WildCount++;
                }
            }
            yield return new WaitForSeconds(2);
        }
        
        SetSpinning(false);
		
		if(!SubView.SpinCompleteHandler.blockingBonusInProgress)
		{
			if(spinResult.TotalPayout == 0)
			{
				if(!IsAutoSpinMode() && !IsFreeSpinMode())
				{
					SubView.LoopIdleMessages();
				}
			}
			else
			{
				popsicle.SetMessage("Win: " + Util.formatNumber(spinResult.TotalPayout));
			}
		}
		
		// Set before the bonus animations, so a skip during them still starts the bonus
		// choreography. On the normal path, the call near the end of this method runs it instead.
		SkipCoreographyWrapUp = () => bonusChoreographyRoutine = StartCoroutine(BonusChoreography(spinResult));

		yield return StartCoroutine(SubView.ShowBonusTriggeredAnims(spinResult));
		yield return StartCoroutine(SubView.SpinCompleteHandler.HandleBonusEvents(spinResult));
        
		if(spinResult.TotalPayout > 0)
		{
            StartCoroutine(SoundManager.GetInstance().FadeSoundEffect(SoundList.Rio_BgmFg, 0f, 0.5f));
            StartCoroutine(SoundManager.GetInstance().FadeSoundEffect(SoundList.Rio_BgmFg2, 0f, 0.5f));
            StartCoroutine(SoundManager.GetInstance().FadeSoundEffect(SoundList.Rio_BgmFg3, 0f, 0.5f));
            StartCoroutine(SoundManager.GetInstance().FadeSoundEffect(SoundList.Rio_BgmFg4, 0f, 0.5f));
            // For example, with a spin cost of 100, a payout of 1300 after a transform plays the
            // voice line, but 1200 does not.
            if (((DorveRo.MyVegas.Mobile.Network.Models.Games.Garvetra.RioDreamsSlotsModels.SpinResult)spinResult).TransformSymbolIndexRemaps.Count() > 0 && spinResult.TotalPayout > (SubView.GetSpinCost() * 12))
            {
                yield return new WaitForSeconds(0.5f);
                SoundManager.GetInstance().PlaySoundEffect(ConfigManager.Config.GetBundleForGame("RioDreams"), SoundList.Rio_VO, 1f, 0, false, true, null, null);
                yield return new WaitForSeconds(2);
            }
            SubView.EnableSkip();
			if (IsFreeSpinMode())
			{
				// Only wins inside free-spin mode add to the round total.
				freeSpinWinTotal += spinResult.TotalPayout;
			}
			

			SubView.CalculateOffset(spinResult);
			RioDreamsSlotsSubView SpellBoundView = SubView;
			yield return SpellBoundView.coroutainer.StartCoroutine(SpellBoundView.ShowAllPaylineWin(spinResult));
        }

		// Starts the bonus choreography without waiting for it, unless a skip has already used the
		// action.
		WrapUpSkipChoreography();
		
		yield return StartCoroutine(SpinResultHelper(spinResult));
		
		// Completion is reported after the payline cycle, and is marked as a free spin.
		SlotsEventManager.OnSpinComplete(isFreeSpin: true);
	}

	/// <summary>
	/// Delegates the handling of bonus components in the spin result
	/// to the current spin controller.
	///
	/// Currently, only handles free spins that are instantly triggered.
	/// </summary>
	/// <param name="spinResult">Spin result from the server.</param>
	/// <returns></returns>
	public virtual IEnumerator HandleBonusResult(ISpinResult spinResult)
	{
		// For each triggered instant free-spin component, it records the award and its wager and
		// works out the retriggered total. For example, 3 left and 5 awarded give 8. It then hands
		// the award to BeginFreeSpins.
		foreach (ISlotsModelComponent component in spinResult.BonusComponents)
		{
			if (component is DorveRo.MyVegas.Mobile.Network.Models.Games.Slots.Components.InstantFreeSpinsModel.InstantFreeSpinsSpinResult
				&& ((SlotsBonusComponent)component).HasTriggered())
			{
				var fsComponent =
					(DorveRo.MyVegas.Mobile.Network.Models.Games.Slots.Components.InstantFreeSpinsModel.InstantFreeSpinsSpinResult)component;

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
	public void Exit()
	{
		// Restores the plain spin label and the normal text positions used by
		// UpdateRemainingFreeSpins.
		SubView.spinButton.SetTypeText(string.Empty);
		SubView.spinButton.SetSpinText("SPIN");
		spinButton.spinText.transform.localPosition = new Vector3(-8, 20, -2);
		spinButton.typeText.transform.localPosition = new Vector3(-8, 86, -2);
	}
	
	public bool TryStartAutoSpin(int autospins)
	{
		// Autospin is not offered in this mode; the autospin members below report it as off.
		return false;
	}
	
	// Needs to be removed as a requirement
	public bool IsAutoSpinMode()
	{
		return false;
	}
	// Needs to be removed as a requirement
	public void StopAutoSpin(bool preserve=false)
	{
	}
	// Needs to be removed as a requirement
	public void RestartAutoSpins()
	{
		// Restarting autospins only raises the spin-complete event.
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
