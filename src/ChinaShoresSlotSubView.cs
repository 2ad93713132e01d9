/*
 * Drives a five-reel slot game whose centre reel is drawn at half height, so it shows two rows for
 * every row on the other reels. PrepareView sets offsets and wagers, runs the base setup, loads
 * the reel strips and the background (MPF), builds the reels and the side-bar items (gong bar,
 * loyalty accumulator, feature button), then creates the spin controllers. After a spin, reel-stop
 * callbacks play position-panned sounds and a rising bonus-hit sound. The payline coroutines read
 * the spin's PLW array as triples of (payline index, payout, reel mask) and fade the winning
 * symbols through the shared FxCoroutainer. They share the Skip flag, mostRecentResult and the
 * symbolsFading list, and KillPaylineCycle resets all three kinds of effect state.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DorveRo.MyVegas.Mobile.Network.Models.Games.SlotsModels;
using System;
using DorveRo.MyVegas.Mobile.Network.Models.Games.Slots.Components;
using DorveRo.MyVegas.Mobile.Network.Models.Games.Garvetra;
using DorveRo.MyVegas.Mobile.Network.Models.Games.Garvetra.ChinaShoresSlotsModels;
using DorveRo.MyVegas.Mobile.Network.Models.Games.Garvetra.ChinaShoresGameModels;
using DorveRo.MyVegas.Mobile.Network.Models.Games.Slots.Components.InstantFreeSpinsModel;
using DorveRo.Analytics;
using slotState = DorveRo.MyVegas.Mobile.Network.Models.Games.SlotsModels.State;
using ChinaShoresGameModels = DorveRo.MyVegas.Mobile.Network.Models.Games.Garvetra.ChinaShoresGameModels;
using ChinaShoresSlotsModels = DorveRo.MyVegas.Mobile.Network.Models.Games.Garvetra.ChinaShoresSlotsModels;
using SpinResult = DorveRo.MyVegas.Mobile.Network.Models.Games.SlotsModels.SpinResult;

public class ChinaShoresSlotSubView : SlotsSubView {

	/// <summary>
	/// Also the tween time of the gong bar in scaleBar, so the bar opens or closes over 0.25 s.
	/// </summary>
	private const float OPENING_ANIMATION_DELAY = 0.25f;
	private const int NUMBER_OF_REELS = 5;
	private const int SYMBOLS_PER_REEL = 13;
	private const float SYMBOL_HEIGHT = 335f;

	/// <summary>
	/// OnSpinStopped, IsCardBonus and IsBonus test symbol names with Contains, so any symbol whose
	/// name includes one of these strings counts as that symbol.
	/// </summary>
	public const string SYM_FREESPIN = "BALL";
	public const string SYM_WILDCARD = "PANDA";

	/// <summary>
	/// BuildMPF looks these up in the background prefab, and ShowMiddleReelFlash lights one of them
	/// for centre-reel row 0, 1 or 2.
	/// </summary>
	public GameObject CenterReelHighlight01;
	public GameObject CenterReelHighlight02;
	public GameObject CenterReelHighlight03;

	/// <summary>
	/// Created in BuildGameView, so ToggleBalanceButton and ReturnToTheBalance must not run before
	/// that load has finished.
	/// </summary>
	public GameObject balanceOfFortuneButton;

	/// <summary>
	/// ReturnToTheBalance sets this to true when the feature button is pressed.
	/// </summary>
	public bool GoToTheBalance = false;

	/// <summary>
	/// Side-bar item loaded in BuildGameView; scaleBar, CreateDoober, CycleBonusSymbols and
	/// KillPaylineCycle all reach into its children by name.
	/// </summary>
	public GameObject gong;
	/// <summary>
	/// The flying effect in progress and its script; CleanUpGongEffect or KillPaylineCycle destroys
	/// them, whichever runs first, and both clear the fields so the second call finds nothing to
	/// do.
	/// </summary>
	GameObject doober;
	GarvetraGongDooberFlyScript flyScript;

	/// <summary>
	/// m_barOpen turns true only when an opening tween finishes; m_barIsMoving blocks new scaleBar
	/// runs while a tween is under way.
	/// </summary>
	bool m_barOpen = false;
	bool m_barIsMoving = false;

	/// <summary>
	/// Open-layout positions read from the gong prefab when it loads; the closed targets are these
	/// minus fixed x offsets.
	/// </summary>
	Vector3 m_gongTextPosition;
	Vector3 m_edgePosition;

	/// <summary>
	/// Chain flag for the escalating bonus-hit sound across reel stops (see OnSpinStopped).
	/// </summary>
	bool playBonusSymbolSound;
	/// <summary>
	/// Once PlayBonusGame sets this, every later call to it returns at once.
	/// </summary>
	bool willGoIntoBonus;

	/// <summary>
	/// Returned by GetAdditionalGenericMessages in place of the generic messages.
	/// </summary>
	protected List<string> MyLoopingMessages = new List<string>
	{
		string.Format("Play {0} Lines + Xtra Reward. Press Spin", 30),
		string.Format("3+ YIN YANG wins trigger the Feature"),
		"Bet MAX to Win More!",
	};

	/// <summary>
	/// Adds the shared bundles and this game's own bundle (looked up by the name "ChinaShores") to
	/// the base list, so the caller loads all of them before the view is built.
	/// </summary>
	public override List<string> GetBundleDependencies() {
		var bundles = base.GetBundleDependencies();
		bundles.AddRange(new List<string>
		{
			"main",
			SlotsConfig.BUNDLE_COMMON_GARVETRA,
			SlotsConfig.BUNDLE_COMMON_SYMBOLS,
			ConfigManager.Config.GetBundleForGame("ChinaShores"),
		});
		return bundles;
	}

	/// <summary>
	/// Reel 0 has 11 symbols and no wildcard, so a wildcard cannot land on the first reel; reels 1
	/// to 4 add the wildcard for 12 each.
	/// </summary>
	protected override void SetupAvailableSymbolsPerReel() {
		AvailableSymbolsPerReel = new string[][] {
			new string[] { "J", "Q", "K", "A", "TEN", "NINE", "LANTERN", SYM_FREESPIN, "POT", "TURTLE", "MARK"},
			new string[]{ "J", "Q", "K", "A", "TEN", "NINE", "LANTERN", SYM_FREESPIN, "POT", "TURTLE", "MARK",SYM_WILDCARD},
			new string[]{ "J", "Q", "K", "A", "TEN", "NINE", "LANTERN", SYM_FREESPIN, "POT", "TURTLE", "MARK",SYM_WILDCARD},
			new string[]{ "J", "Q", "K", "A", "TEN", "NINE", "LANTERN", SYM_FREESPIN, "POT", "TURTLE", "MARK",SYM_WILDCARD},
			new string[]{ "J", "Q", "K", "A", "TEN", "NINE", "LANTERN", SYM_FREESPIN, "POT", "TURTLE", "MARK",SYM_WILDCARD}
		};

		SingularSymbols = new string[]{ "J", "Q", "K", "A", "TEN", "NINE", "LANTERN", SYM_FREESPIN, "POT", "TURTLE", "MARK", SYM_WILDCARD };
		majors = new List<string>{ "MARK", "TURTLE", "POT", "LANTERN"};
	}

	/// <summary>
	/// Also sent as the "st2" analytics value in PlayBonusGame.
	/// </summary>
	public override string GameName() {
		return "ChinaShores";
	}

	protected override int NumReels()
	{
		return NUMBER_OF_REELS;
	}

	/// <summary>
	/// Used for reel creation, reel placement in BuildGameView and payline drawing.
	/// </summary>
	public override float SymbolHeight()
	{
		return 280f;
	}

	/// <summary>
	/// Called on spin start
	/// </summary>
	public override void OnSpinStart()
	{
		// GongDong toggles the bar, so calling it only while the bar is open closes the side panel
		// when a spin starts.
		if (m_barOpen)
		{
			GongDong();
		}
		// Clears any skip left from the last spin, such as the one AllPaylineLevelCelebration sets
		// in auto-spin, so the new result's paylines can cycle.
		Skip = false;
	}

	/// <summary>
	/// Handle the Stop Spin Sequence
	/// </summary>
	/// <returns>The coroutine.</returns>
	public override IEnumerator StopSpin(int[][] reelsBySymbolIndex, ISpinResult spinResult)
	{
		// The spin result is repacked before any reel is told where to stop.
		RepackReelSymbols(ref spinResult);

		// Example with a stop interval of 0.2 s: reel 0 stops at 0, reel 1 at 0.2, reel 2 at 0.55,
		// reel 3 at 0.75 and reel 4 at 0.95 s.
		for (int idx = 0; idx < slotReels.Length; idx++)
		{
			var sr = slotReels[idx];

			// The centre reel waits an extra 0.15 s when the stop interval is longer than 0.1 s,
			// which makes its stop stand out; the first reel stops without waiting.
			if (idx == 2 && CurrentSpinController.VariableReelStopTime > 0.1f) {
				yield return new WaitForSeconds(CurrentSpinController.VariableReelStopTime + .15f);
			} else if (idx > 0) {
				yield return new WaitForSeconds(CurrentSpinController.VariableReelStopTime);
			}

			// The reel's stop coroutine is started and not awaited, so reels settle in overlapping
			// order; each reel reports back through OnSpinStopped.
			StartCoroutine(sr.StopSpin(reelsBySymbolIndex[idx], OnSpinStopped));
			SendStopAlert(idx, reelsBySymbolIndex);
		}
	}

	public override void OnSpinStopped(int index, List<int> symbolIndexes, float delayTime) {
		// Turns the stopped reel's symbol indices into names so they can be matched against the
		// bonus symbol strings.
		List<string> symbols = symbolIndexes.Select(x => symbolsAtIndexPosition[x]).ToList();
		if (index == 0)
		{
			// The first reel always re-arms the bonus sound, and any later reel without a
			// qualifying hit clears it, so the escalating hit sound only continues while every
			// reel in a row has landed a bonus symbol.
			playBonusSymbolSound = true;
		}
		// A wildcard on the first reel does not count here; only the free-spin symbol can start
		// the chain there.
		if ((symbols.Contains(SYM_FREESPIN)) || (symbols.Contains(SYM_WILDCARD) && index > 0))
		{
			if (playBonusSymbolSound)
			{
				// The first two reels play the hit on any bonus symbol; from the third reel on,
				// the symbol must also sit on a winning line whose mask covers this reel.
				if (index > 1)
				{
					var metaData = (ChinaShoresGameModels.MetaData) GameManager.GetInstance().GetMetaData();
					if ( (metaData != null) && (metaData.SlotsState != null) && (metaData.SlotsState.LastSpinResult != null) && (metaData.SlotsState.LastSpinResult.PLW != null) )
					{
						// PLW holds one triple per winning line, so stepping by 3 visits each
						// line's index, and i + 2 is its reel mask.
						for (int i = 0; i < metaData.SlotsState.LastSpinResult.PLW.Length; i += 3)
						{
							int paylineIndex = (int)metaData.SlotsState.LastSpinResult.PLW[i];
							// Payline indices run 0..59, so a larger value cannot be looked up;
							// the method then returns without playing either the bonus hit or the
							// plain reel-stop sound.
							if (paylineIndex >= 60)
							{
								PSLog.LogError("Payline Index out of range.  Value: " + paylineIndex, true, false);
								return;
							}

							int mask = (int)metaData.SlotsState.LastSpinResult.PLW[i + 2];
							// Shifts the mask right once per earlier reel so bit 0 stands for this
							// reel; for index 2 a mask of 28 becomes 14 and then 7, whose bit 0 is
							// set.
							for (int reel = 0; reel < index; reel++)
							{
								mask /= 2;
							}
							List<int> payLineYValues = metaData.GetSlotPaylines()[paylineIndex];
							// Payline rows are flipped with 2 - y so they count from the same end
							// as the stopped symbol list; row 0 becomes 2 and row 2 becomes 0.
							payLineYValues = payLineYValues.Select(x => 2 - x).ToList();

							// Checks each stopped row on this reel; the sound name uses index + 1,
							// so reel index 2 plays the "...Hit03" clip, and the method returns
							// after the first hit.
							for (int symbolIndex = 0; symbolIndex < symbols.Count; symbolIndex++)
							{
								if (BonusSymbolInPayline(index, paylineIndex, mask, symbolIndex))
								{
									SoundManager.GetInstance().PlaySoundEffect("main", "audio/garvetra_ScatterOrchHit0" + (index + 1), 0.5f, delayTime, false, true);
									return;
								}
							}
						}
					}

					else
					{
						Debug.LogError("ChinaShoresSlotsSubView - OnIndexReelStopped: metaData.SlotsState.LastSpinResult.PLW.Length is null");
					}
				}
				else
				{
					// Reels 0 and 1 play the hit for any qualifying bonus symbol without looking
					// at paylines.
					SoundManager.GetInstance().PlaySoundEffect("main", "audio/garvetra_ScatterOrchHit0" + (index + 1), 0.5f, delayTime, false, true);
					return;
				}
			}
		}

		// This pans the stop sound from left to right across the five reels: index 0 gives -1,
		// index 2 gives 0 and index 4 gives +1.
		SoundManager.GetInstance().GetComponent<AudioSource>().panStereo = (-0.5f + (index / 4f)) * 2;
		// Reached when no bonus hit played; clearing the flag means every later reel in this spin
		// also plays the plain stop sound.
		SoundManager.GetInstance().PlaySoundEffect("main", SoundList.garvetra_ReelStop, 0.3f, delayTime, false, false);
		playBonusSymbolSound = false;
	}

	protected override void preloadSoundFiles()
	{
		// Caches win sounds 01 to 24; the D2 format pads the number to two digits, so i = 3 gives
		// "audio/garvetra_Win_03".
		for(int i = 1; i < 25; i++) {
			var soundPath = string.Format("audio/garvetra_Win_{0:D2}", i);
			SoundManager.GetInstance().CacheSoundEffect("main", soundPath);
		}

		SoundManager.GetInstance().CacheSoundEffect("main", SoundList.garvetra_ReelStop);
		SoundManager.GetInstance().CacheSoundEffect("main", SoundList.garvetra_hitP1);
		SoundManager.GetInstance().CacheSoundEffect("main", SoundList.garvetra_hitP2);
	}

	/// <summary>
	/// Nothing extra happens here when a spin completes.
	/// </summary>
	public override void OnSpinComplete()
	{
	}

	protected override List<string> GetAdditionalGenericMessages()
	{
		// The generic messages are cleared so that only this game's messages loop.
		GenericLoopingMessages.Clear();

		return MyLoopingMessages;
	}
		
	public override IEnumerator PrepareView()
	{
		// The offsets and spacing are set before base setup because PrepareView passes them on to
		// BuildGameView.
		reelsXOffset = -709f;
		reelsYOffset = -550f;
		reelSpacing = 350f;

		// These two values make up the line count in GetSpinCost.
		NUMBER_OF_PAYLINES = 30;
		SideWager = 15;

		// The metadata must be this game's MetaData type for the cast to succeed.
		ChinaShoresGameModels.MetaData metaData = (ChinaShoresGameModels.MetaData)GameManager.GetInstance().GetMetaData();
		SetInitialState(metaData.SlotsState);
		// The order matters: BuildMPF creates mpf and the coroutainer, BuildGameView parents the
		// reels under mpf and reads FreeSpinsDialog from it, and the spin button must exist before
		// InitializeSpinControllers writes free-spin text into it.
		yield return StartCoroutine ( Base_SlotsSubView_PrepareView ());
		yield return StartCoroutine ( LoadReelStripJsonConfig ());

		yield return StartCoroutine (BuildMPF ());

		// Only the centre reel, index 2, gets a vertical offset (140) in the base build.
		List<float> specificYOffsets = new List<float>();
		specificYOffsets.Add (0);
		specificYOffsets.Add (0);
		specificYOffsets.Add (140);
		specificYOffsets.Add (0);
		specificYOffsets.Add (0);

		yield return StartCoroutine (BuildGameView(mpf.transform, reelsXOffset, reelsYOffset, reelSpacing, specificYOffsets));

		yield return StartCoroutine ( CreateSpinButton ( "main", "Prefabs/Widgets/SpinButton" ) );

		InitializeSpinControllers(metaData.SlotsState);

		ActivateSpinControllers();

		SetInitialMPFScale();

		// Marks the view ready once the controllers are active and the MPF scale is set.
		InitializationHasCompleted();
	}

	public override void InitializeSpinControllers(slotState slotsState)
	{
		// Replaces any earlier controller list, so both controllers are created anew on each call.
		SpinControllers = new List<ISpinController>();

		// instantiate the controllers we want to use
		ChinaShoresSlotsSpinController baseController = AddSpinController<ChinaShoresSlotsSpinController>(slotsState);
		ChinaShoresFreeSpinController freeSpinController = AddSpinController<ChinaShoresFreeSpinController>(slotsState);

		// set the current controller based on if we are in free spins or not after initializing the spinControllers
		CurrentSpinController = baseController;
		// A resumed session with free spins left starts in the free-spin controller; for example,
		// 5 spins remaining makes the button read "FREE SPINS" with 5.
		if ( (slotsState.FreeSpinState != null) && (slotsState.FreeSpinState.Length != 0) && (slotsState.FreeSpinState[0].NumRemainingFreeSpins > 0))
		{
			CurrentSpinController = freeSpinController;
			spinButton.SetTypeText("FREE");
			spinButton.SetSpinText("SPINS");
			spinButton.SetAmount(slotsState.FreeSpinState[0].NumRemainingFreeSpins);
		}

		// The handler is added as a component and given this view; CyclePaylines later reads its
		// willEnterBonusGame flag.
		ChinaShoresSpinCompleteHandler spinCompleteHandler = gameObject.AddComponent<ChinaShoresSpinCompleteHandler>();
		spinCompleteHandler.Initialize(this);
		SpinCompleteHandler = spinCompleteHandler;
	}

	public override IEnumerator PlayOpeningAnimation()
	{
		// The MPF scales in first, and the base opening animation starts after a further 0.25 s
		// pause.
		yield return StartCoroutine(AnimateMPFToProperScale());

		yield return new WaitForSeconds(OPENING_ANIMATION_DELAY);

		yield return StartCoroutine ( Base_SlotsSubView_PlayOpeningAnimation () );
	}
		
	public override long GetSpinCost() {
		// Spin cost is the per-line wager times the 30 paylines plus the 15-line side wager; at 10
		// per line that comes to 300 + 150 = 450.
		return popsicle.GetWagerPerLine() * NUMBER_OF_PAYLINES + popsicle.GetWagerPerLine() * SideWager;
	}

	public override void ShowPaytable()
	{
		DialogManager.GetInstance().ShowDialogInAssetBundle(ConfigManager.Config.GetBundleForGame("ChinaShores"), "prefabs/Paytable/PaytableDialog", d => { });
	}

	/// <summary>
	/// Custom closing animation
	/// </summary>
	public override IEnumerator PlayClosingAnimation()
	{
		// The cast follows the mode, so the current controller must be one of the two types
		// InitializeSpinControllers creates.
		if (!CurrentSpinController.IsFreeSpinMode())
			((ChinaShoresSlotsSpinController)CurrentSpinController).StopAllCoroutines();
		else
			((ChinaShoresFreeSpinController)CurrentSpinController).StopAllCoroutines();
		
		// The FX groups are stopped and awaited on the coroutainer before its coroutines are all
		// stopped.
		yield return coroutainer.StartCoroutine(FxManager.Instance.StopFXGroup("WinCelebrations"));
		yield return coroutainer.StartCoroutine(FxManager.Instance.StopFXGroup("ReelsFX"));
		coroutainer.StopAllCoroutines();
		yield return null;
		yield return Base_SubViewController_PlayClosingAnimation();
	}

	protected IEnumerator BuildMPF()
	{
		// Anchors the background prefab at the middle centre at z -50 and attaches the
		// FxCoroutainer that the fades and payline effects run on.
		yield return AssetBundleManager.GetAssetFromBundle<GameObject>(ConfigManager.Config.GetBundleForGame(GameID), "prefabs/Slots/MPF/ChinaShoresSlotsBG", (mpfPrefab) =>
			{
				mpf = InstantiateAndAnchorPrefab(mpfPrefab, NinePointAnchor.Location.MiddleCenter, new Vector3 (0, 0, -50));
				viewObjects.Add(mpf);
				coroutainer = mpf.AddComponent<FxCoroutainer>();

				// The prefab must have children with these exact names, or Find returns null and
				// .gameObject throws.
				CenterReelHighlight01 = mpf.transform.Find("CenterReelHighlight01").gameObject;
				CenterReelHighlight02 = mpf.transform.Find("CenterReelHighlight02").gameObject;
				CenterReelHighlight03 = mpf.transform.Find("CenterReelHighlight03").gameObject;
			}, false, false, false, true);
	}
		
	protected override IEnumerator BuildGameView( Transform subViewRenderPlaneParent, float xOffset, float yOffset, float reelXSpacing = -657, List<float> specificReelYOffsets = null ) {
		
		yield return StartCoroutine ( Base_SlotsSubView_BuildGameView ( subViewRenderPlaneParent, xOffset, yOffset, reelXSpacing, specificReelYOffsets ) );

		// Reel 2 is raised by three fifths of a symbol height while the other reels are lowered by
		// a sixth, so the squashed centre reel lines up with its neighbours.
		slotReels[0].transform.localPosition = new Vector3(-700,	yOffset - (SymbolHeight() / 6f),	0);
		slotReels[1].transform.localPosition = new Vector3(-355,	yOffset - (SymbolHeight() / 6f),	0);
		slotReels[2].transform.localPosition = new Vector3(-9,	yOffset + (SymbolHeight()*3 / 5f),	0);
		slotReels[3].transform.localPosition = new Vector3(SYMBOL_HEIGHT,	yOffset - (SymbolHeight() / 6f),	0);
		slotReels[4].transform.localPosition = new Vector3(680,	yOffset - (SymbolHeight() / 6f),	0);

		// When the saved state still has free spins left, the wager bar (popsicle) is hidden and
		// the free-spin presentation is turned on before the rest of the layout loads.
		slotState slotsState = (slotState) metaData.GetState("SlotsState");
		if ( (slotsState.FreeSpinState!=null) && (slotsState.FreeSpinState.Length>0) && (slotsState.FreeSpinState[0].NumRemainingFreeSpins > 0) )
		{
			popsicle.gameObject.SetActive(false);
			ToggleFreeSpins(true);
		}

		// FreeSpinsDialog and its FreeSpinsNum child are looked up inside the MPF, so BuildMPF
		// must run first.
		FreeSpinsDialog = mpf.transform.Find("FreeSpinsDialog").gameObject;
		FreeSpinsText = FreeSpinsDialog.transform.Find("FreeSpinsNum").gameObject;

		// Adds the gong to the side bar, makes its shown position x = 150, records the open bar
		// layout and closes the bar at once.
		yield return AssetBundleManager.GetAssetFromBundle<GameObject>(ConfigManager.Config.GetBundleForGame(GameID), "Prefabs/Slots/MPF/ChinaShoresGong", (prefab) =>
			{
				gong = sidebarController.AddSideItem(prefab);
				gong.GetComponent<HUDItem>().visiblePosition = new Vector3(150, gong.transform.localPosition.y, gong.transform.localPosition.z);
				gong.transform.GetComponent<ScalingButton>().targetObject = this.gameObject;
				gong.name = "Gong";
				m_gongTextPosition = gong.transform.Find("Bar/Text").transform.localPosition;
				m_edgePosition = gong.transform.Find("Edge").transform.localPosition;
				// Collapses the bar at once with no gong effect so the side panel starts closed;
				// the alpha of 0 hides the text.
				StartCoroutine(scaleBar(new Vector3(0, 0.1f, 0.1f), m_gongTextPosition - new Vector3(370, 0, 0), m_edgePosition - new Vector3(498, 0, 0), 0f, false));
				// Layer 16 is set on the whole gong hierarchy, as it is for the loyalty
				// accumulator below.
				CameraUtils.SetLayerRecursively(gong, 16);
			}, false, false, false, true);


		// The loyalty accumulator starts with the player's current balance and availability.
		yield return StartCoroutine(AccumulatorFactory.CreateLoyaltyAccumulator(sidebarController, accumulator =>
			{
				loyaltyAccumulator = accumulator.GetComponent<LoyaltyBarAccumulator>();
				loyaltyAccumulator.Setup( PlayerProgressManager.GetInstance().loyaltyAccumulatorBalance, PlayerProgressManager.GetInstance().loyaltyIsAvailable);
				CameraUtils.SetLayerRecursively(accumulator, 16);
			}, true));

		// The feature button and its three HUD positions are all moved one unit forward in z, so
		// showing and hiding keep it at the same depth.
		yield return AssetBundleManager.GetAssetFromBundle<GameObject>(ConfigManager.Config.GetBundleForGame(GameID), "prefabs/Slots/MPF/ChinaShoresBalanceButton", (prefab) =>
			{
				balanceOfFortuneButton = metaSideBarController.AddSideItem(prefab, "CMBalanceButton");
				balanceOfFortuneButton.transform.localPosition += Vector3.forward;
				balanceOfFortuneButton.transform.GetComponent<ScalingButton>().targetObject = this.gameObject;
				var FeatureItem = balanceOfFortuneButton.GetComponent<HUDItem>();
				FeatureItem.hidingPosition += Vector3.forward;
				FeatureItem.showingPosition += Vector3.forward;
				FeatureItem.visiblePosition += Vector3.forward;

				ChinaShoresSlotsModels.State featureState = ((ChinaShoresGameModels.MetaData)metaData).SlotsState;
				// The feature button stays hidden unless at least 20 free spins remain.
				if ((featureState.FreeSpinState == null) || (featureState.FreeSpinState.Length < 1) || (featureState.FreeSpinState[0].NumRemainingFreeSpins < 20 ))
				{
					// Taking the item out of subViewHUDItems keeps it from being shown with the
					// other HUD items; ToggleBalanceButton adds it back.
					if (subViewHUDItems.Contains(FeatureItem))
					{
						subViewHUDItems.Remove(FeatureItem);
						balanceOfFortuneButton.SetActive(false);
					}
				}

			}, false, false, false, true);

		// Tells the base class which payline component type to use.
		payLineToUse = typeof(LionFestivalPayLine);
	}

	/// <summary>
	/// Builds one symbol template with every common symbol as an inactive child scaled to 0.8, and
	/// makes a half-height copy for the centre reel. Each reel is then created from a template, and
	/// both templates are destroyed once every reel exists.
	/// </summary>
	protected override IEnumerator BuildSlotReels( int numberOfReels, float xOffset, float yOffset, slotState slotsState, string slotSymbolPrefab = "prefabs/Slots/Reels/SlotSymbol", int[][] recoveredReelsBySymbolIndex = null, float reelXSpacing = -657f, List<float> specificReelYOffsets = null ) {

		GameObject symbolPrefab = null;

		yield return AssetBundleManager.GetAssetFromBundle<GameObject>(ConfigManager.Config.GetBundleForGame(GameID), slotSymbolPrefab, (go) => {
			symbolPrefab = Instantiate(go);
			go.transform.position = go.transform.position + new Vector3(10, 0, 500f);
		}, false, false, false, true);

		foreach( string symbol in CommonSymbols ) {
			yield return AssetBundleManager.GetAssetFromBundle<GameObject>(SlotsConfig.BUNDLE_COMMON_SYMBOLS, symbol, (prefab) =>
				{
					GameObject symbolInstance = (GameObject) Instantiate(prefab);
					symbolInstance.name = prefab.name;
					symbolInstance.transform.parent = symbolPrefab.transform;
					symbolInstance.transform.localPosition = new Vector3(0f,0f,0f); // all bonus symbols are the same size, so it is ok to hardcode the center
					symbolInstance.transform.localScale = new Vector3(.8f,.8f,1f);
					symbolInstance.SetActive(false);
				}, false, false, false, true);
		}

		var squishSymbolPrefab = (GameObject)Instantiate(symbolPrefab); // assigning local variable in order to make the next code block more compact
		// The copy's y scale of 0.5 is what makes the centre reel's symbols half height.
		squishSymbolPrefab.transform.localScale = new Vector3(1F, 0.5F, 1F);

		// set the initial group indices for the reels
		FindSymbolGroupIndices(slotsState);

		int[][] reelSymbols;

		// A recovered reel layout, when one is given, takes precedence over the layout in the
		// saved state.
		if ( recoveredReelsBySymbolIndex != null) {
			reelSymbols = RepackReelSymbols( ref recoveredReelsBySymbolIndex, ref slotsState );
		} else {
			reelSymbols = RepackReelSymbols( ref slotsState );
		}

		for ( int reelIndex = 0 ; reelIndex < numberOfReels ; reelIndex++ ) {

			var reelGameObject = new GameObject ( "SlotReel-" + reelIndex );
			// The centre reel uses a half-height symbol copy, which lets it show twice as many
			// rows in the same space.
			var prefabPtr = reelIndex == 2 ? squishSymbolPrefab : symbolPrefab;
			reelGameObject.transform.parent = viewAnchors.middleCenter.transform;
			// Starting x is xOffset + index × spacing; BuildGameView later places each reel at
			// fixed coordinates.
			reelGameObject.transform.localPosition = new Vector3( xOffset + ( reelIndex * reelSpacing ), yOffset, 0f );
			SlotReel slotReelL = reelGameObject.AddComponent<LionFestivalSlotReel>();
			// Every reel reads its strip starting from the same result index offset.
			slotReelL.SetReelStripReadIndexStart(Offset_ReelResultIndex);
			slotReels[reelIndex] = slotReelL;

			// Each reel gets its own copy of the symbol name list.
			List<string> symbols = new List<string>( symbolsAtIndexPosition );

			// Strips are looked up by the names "Reel0" to "Reel4", and the singular symbol
			// indices are set on each one.
			ReelStrip reel_strip = ReelStrips.GetStripByName("Reel" + reelIndex);
			reel_strip.SetSingles(SingularSymbolIndices);

			if ( recoveredReelsBySymbolIndex != null ) {
				slotReelL.CreateReel( this, prefabPtr, symbols, getVisibleSymbolsPerReel(),reelIndex, SymbolHeight(), this.AvailableSymbolsPerReel[reelIndex], reelSymbols[reelIndex], reel_strip, 5f, 256f, 300f );
			} else {
				slotReelL.CreateReel( this, prefabPtr, symbols, getVisibleSymbolsPerReel(),reelIndex, SymbolHeight(), this.AvailableSymbolsPerReel[reelIndex], reelSymbols[reelIndex], reel_strip, 5f, 256f, 300f );
			}
			viewObjects.Add ( reelGameObject );
		}
		Destroy (squishSymbolPrefab);
		Destroy (symbolPrefab); 
	}

	/// <summary>
	/// For each free-spin payline in the first bonus component, flies a doober to the gong, shows
	/// the awarded spin count, draws the line for two seconds and then hides it.
	/// </summary>
	public IEnumerator CycleBonusSymbols ( ISpinResult spinResult )
	{
		// Updates the offset for this result before any symbols or paylines are looked up.
		CalculateOffset(spinResult);

		GameObject fx = null;
		int plwIndex = 0;
		// Without a bonus component there is no free-spin award to show.
		if (mostRecentResult.BonusComponents.Count == 0)
		{
			yield break;
		}
		// The first bonus component is cast to an instant free-spins result; each entry is read as
		// [payline index, free spins].
		int[][] bonusPaylines = (mostRecentResult.BonusComponents [0] as InstantFreeSpinsSpinResult).FreeSpinsTriggerInstant.PayLineIndexToNumFreeSpins;

		foreach (int[] paylines in bonusPaylines)
		{
			// A skip clears the fading list and ends the sequence without the final one-second
			// pause.
			if (Skip) 
			{
				symbolsFading.Clear ();
				yield break;
			}

			
			int freeSpinsAmount = paylines [1];
			int paylineIndex = paylines [0];
			int mask = (int)spinResult.PLW [plwIndex + 2];

			// If a newer spin has replaced mostRecentResult, the effects for this older result are
			// skipped.
			if (mostRecentResult == spinResult)
			{
				//play fx
				yield return coroutainer.StartCoroutine ( CreateDoober () );

				//show spins awarded
				GameObject spinsText = gong.transform.Find ("SpinsAwarded").gameObject;
				string spriteName = string.Empty;
				// Only 8, 10 and 15 spins have number sprites; any other amount sets an empty
				// sprite name.
				switch (freeSpinsAmount)
				{
				case 8:
					spriteName = "Number8";
					break;
				case 10:
					spriteName = "Number10";
					break;
				case 15:
					spriteName = "Number15";
					break;
				}
				spinsText.SetActive (true);
				tk2dSprite numberSprite = spinsText.transform.Find ("Spins").GetComponent<tk2dSprite>();
				numberSprite.SetSprite (spriteName);

				//draw payline 
				yield return coroutainer.StartCoroutine ( DrawPayline( paylineIndex, mask, spinResult, true, 0 ));
				// The payline and the spin count stay on screen for two seconds.
				yield return new WaitForSeconds (2);
				spinsText.SetActive (false);
				Destroy (fx);
			}

			if (mostRecentResult == spinResult)
			{
				HidePayline(paylineIndex);
			}
		}
		// After every bonus line, waits one second and then empties the fading list.
		yield return new WaitForSeconds (1);
		symbolsFading.Clear ();
	}

	protected override IEnumerator AllPaylineLevelCelebration(string level, long totalWinnings)
	{
		// The winnings are registered as a chip claim before the celebration plays.
		int claimID = ChipMeter.instance.AddClaim(totalWinnings);
		// The celebration gets a flag that is true in free-spin or auto-spin mode.
		GarvetraWinCelebrations celeb = new GarvetraWinCelebrations(level, totalWinnings, CurrentSpinController.IsFreeSpinMode() || CurrentSpinController.IsAutoSpinMode(), claimID, true);
		celeb.winDialogPrefab = mpf.transform.Find ("WinDialogue").gameObject;

		celebrationsPlaying = true;
		// celebrationsPlaying stays true for the whole celebration, which makes CyclePaylines keep
		// wrapping during that time.
		yield return FxManager.Instance.SpawnFX(celeb, "WinCelebrations");
		celebrationsPlaying = false;

		// int.MinValue from AddClaim means no claim was made, so the chip display is refreshed
		// directly.
		if (claimID == int.MinValue) {
			EventManager.OnUpdateChipDisplay(true, true);
		} else {
			EventManager.OnClaimChips(claimID);
		}

		// During auto-spin that continues afterwards, the skip flag ends payline cycling so the
		// next spin can start.
		if (CurrentSpinController.IsAutoSpinMode() && !CurrentSpinController.WillExitAutoSpinMode())
		{
			Skip = true;
		}
	}

	public override IEnumerator ShowAllPaylineWin(ISpinResult spinResult)
	{
		int plwIndex = 0;
		while (plwIndex < spinResult.PLW.Length && !Skip)
		{
			int paylineIndex = (int)spinResult.PLW [plwIndex];
			int mask = (int)spinResult.PLW [plwIndex + 2];
			List<int> payLineYValues = GameManager.GetInstance().GetMetaData().GetSlotPaylines()[paylineIndex];
		
			if ( mostRecentResult == spinResult)
			{
				for ( int index = 0; index < payLineYValues.Count; index++)
				{
					// Bit 0 of the mask tells whether the current reel is part of the win; the
					// mask is halved after each reel so the next bit moves down.
					if (mask % 2 == 1)
					{
						int yy = payLineYValues[index];
						if (index == 2)
						{
							yy = paylineIndex < 30 ? payLineYValues[index]*2 : (payLineYValues[index]*2)+1; 
						}
						if (slotReels[index].getSymbolByLocation(payLineYValues[index])!=null)
						{
							GameObject symbolObj = SlotReels[index].getSymbolByLocation(yy).GetComponent<SlotSymbolController>().GetActiveSymbol();
							// Lines that share a symbol fade it only once.
							if (!symbolsFading.Contains(symbolObj))
							{
								symbolsFading.Add (symbolObj);
								coroutainer.StartCoroutine( FadeSymbol( symbolObj ) );
								// The mask is odd here, so subtracting 1 clears bit 0 before the
								// halving below; the halving alone would give the same result.
								mask--;
							}
						}
					}
					mask = mask / 2;
				}
			}
			plwIndex += 3;
		}

		// A skip leaves out the bonus highlights, the flyoff and the wait.
		if (Skip)
		{
			yield break;
		}

		// Runs after the fades start, because HandleBonusHighlights only picks symbols that are
		// already in symbolsFading.
		HandleBonusHighlights(spinResult); //Animate bonus symbols
			base.StartCoroutine(ShowWinFlyoff(spinResult.TotalPayout));

		// Gives the fades and the flyoff 2.5 s before the caller moves on.
		yield return new WaitForSeconds(2.5f);
	}

	/// <summary>
	/// This runs only for the newest result that paid something and not while a blocking bonus is
	/// running.
	/// </summary>
	protected override IEnumerator CyclePaylines( SpinResult spinResult ) {
		// Steps through the PLW triples one line at a time, fading that line's symbols and drawing
		// it, until cyclePayLines is cleared or Skip is set.
		bool loopedOnce = false;

		if ( spinResult.TotalPayout == 0 || mostRecentResult != spinResult ) {
			yield break;
		}

		if (blockingBonusInProgress)
		{
			yield break;
		}

		int index;
		int plwIndex = 0;
		while ( cyclePayLines && !Skip ) {
			int paylineIndex = (int)spinResult.PLW [plwIndex];
			long paylinePayout = spinResult.PLW [plwIndex+1];
			int mask = (int)spinResult.PLW [plwIndex + 2];

			// A missing payline table, or a missing entry for this line, skips the drawing but
			// still advances the index below.
			List<List<int>> slotsPaylines = GameManager.GetInstance().GetMetaData().GetSlotPaylines();
			if (slotsPaylines != null)
			{
				if (slotsPaylines[paylineIndex] != null)
				{
					// Counts the faded symbols on this line; PandaDrawPayline2 flashes the centre
					// reel when the count is above 2.
					int FadingSymbols = 0;
					List<int> payLineYValues = slotsPaylines[paylineIndex];
					if ( mostRecentResult == spinResult)
					{
						for ( index = 0; index < payLineYValues.Count; index++)
						{
							if (mask % 2 == 1)
							{
								int yy = payLineYValues[index];
								if (index == 2)
								{
									// Same centre-reel row doubling as in ShowAllPaylineWin: lines
									// below 30 use the even row, the others the odd row.
									yy = paylineIndex < 30 ? payLineYValues[index]*2 : (payLineYValues[index]*2)+1; 
								}
								GameObject symbolObj = SlotReels[index].getSymbolByLocation(yy).GetComponent<SlotSymbolController>().GetActiveSymbol();
								symbolsFading.Add (symbolObj);
								FadingSymbols++;
								coroutainer.StartCoroutine( FadeSymbol( symbolObj ) );
								mask--;
							}
							mask = mask / 2;
						}
						yield return coroutainer.StartCoroutine ( PandaDrawPayline( spinResult.TotalPayout, paylineIndex, paylinePayout, mask, spinResult, FadingSymbols ));
					}
					// Each line stays on screen for two seconds before the next one.
					yield return new WaitForSeconds(2F); 
				}
			}
			if ( mostRecentResult == spinResult)
			{
				HidePayline(paylineIndex);
				// Moves on to the next line's triple.
				plwIndex += 3;

				if ( !loopedOnce ) {
					// Example with two winning lines (PLW length 6): after the second line
					// plwIndex is 6, so loopedOnce becomes true, and in wrapping mode 6 % 6 brings
					// it back to 0.
					loopedOnce = (plwIndex) >= spinResult.PLW.Length;
				}

				// In manual play with no bonus or free spins coming, or while a celebration plays,
				// the index wraps so the lines keep cycling until skipped; otherwise cycling stops
				// after one full pass.
				if ( !this.SpinCompleteHandler.willEnterBonusGame && !CurrentSpinController.IsFreeSpinMode() && ( !CurrentSpinController.IsAutoSpinMode() || CurrentSpinController.WillExitAutoSpinMode()) || celebrationsPlaying ) {
					plwIndex %= spinResult.PLW.Length;
				} else {
					if ( loopedOnce ) {
						cyclePayLines = false;
					}
				}
			}
		}
		
		yield return null;
	}

	/// <summary>
	/// Shows the line's win text on the wager bar unless it is open, then draws the line.
	/// </summary>
	protected IEnumerator PandaDrawPayline( long totalPayout, int payline, long amount, int mask, SpinResult spinResult, int paylineYValues ) {

		if ( !popsicle.IsOpen() ) {
			popsicle.SetMessage(FormatPaylinePopsicleText(totalPayout, payline, amount));
		}

		yield return StartCoroutine ( PandaDrawPayline2 ( payline, mask, null, spinResult, paylineYValues, true, amount ) );
	}

	/// <summary>
	/// Draws nothing while a spin is running. Payline components are reused by id from payLines; a
	/// new LionFestivalPayLine is created with the symbol sizes and generated path only when none
	/// is cached.
	/// </summary>
	protected IEnumerator PandaDrawPayline2( int payline, int mask, string suit, ISpinResult result, int paylineYValues, bool showParticles = true, long paylineWin = 0 )
	{
		if ( !CurrentSpinController.IsSpinning() ) 
		{
			IPayLine pl = null;
			foreach( IPayLine cachedPL in payLines )
			{
				if ( cachedPL.payLineId == payline )
				{
					pl = cachedPL;
					break;
				}
			}

			if ( pl == null ) {
				pl = gameObject.AddComponent<LionFestivalPayLine>();
				pl.symbolHeight = SymbolHeight();
				pl.symbolWidth = reelSpacing;

				generatePayline( pl, payline );

				pl.reelsBySymbolIndex = result.ReelsBySymbolIndex;
				payLines.Add( pl );
			}
			// The centre reel is flashed only when more than two symbols on the line faded, which
			// means the win reached the third reel.
			if (paylineYValues>2)
			{
				// The line's row on reel 2 (0, 1 or 2) chooses which centre highlight to flash.
				StartCoroutine ( ShowMiddleReelFlash (metaData.GetSlotPaylines ()[pl.payLineId][2]));

			}
			pl.ShowPayLine ();
		}
		yield return null;
	}

	/// <summary>
	/// A value other than 0, 1 or 2 lights nothing, but the method still waits two seconds and
	/// turns all three off.
	/// </summary>
	private IEnumerator ShowMiddleReelFlash(int num)
	{
		if (num == 0)
		{
			CenterReelHighlight01.SetActive(true);
		}
		else if (num == 1)
		{
			CenterReelHighlight02.SetActive(true);
		}
		else if (num == 2)
		{
			CenterReelHighlight03.SetActive(true);
		}
		yield return new WaitForSeconds(2);
		CenterReelHighlight01.SetActive(false);
		CenterReelHighlight02.SetActive(false);
		CenterReelHighlight03.SetActive(false);
	}

	/// <summary>
	/// Toggles the gong bar: when it is open, the target is a collapsed scale, the text 370 units
	/// left and the edge 490 units left with the text hidden; when it is closed, the target is the
	/// recorded open layout.
	/// </summary>
	public void GongDong()
	{
		Vector3 scale;
		Vector3 textPosition;
		Vector3 edgePosition;
		float textAlpha;
		if (m_barOpen)
		{
			scale = new Vector3(0, 0.1f, 0.1f);
			textPosition = new Vector3(m_gongTextPosition.x - 370, m_gongTextPosition.y, m_gongTextPosition.z);
			edgePosition = new Vector3(m_edgePosition.x - 490, m_edgePosition.y, m_edgePosition.z);
			textAlpha = 0;
		}
		else
		{
			scale = Vector3.one;
			textPosition = m_gongTextPosition;
			edgePosition = m_edgePosition;
			textAlpha = 1;
		}
		StartCoroutine(scaleBar(scale, textPosition, edgePosition, textAlpha));
	}

	/// <summary>
	/// Tweens the bar, frame fill, edge and text toward the targets and plays the gong effect when
	/// playFX is true. It waits one second and then records whether the bar is now open.
	/// </summary>
	private IEnumerator scaleBar(Vector3 scale, Vector3 textPos, Vector3 edgePos, float textAlpha, bool playFX = true)
	{
		// A call made while the bar is still moving is ignored, and m_barOpen only changes once
		// the move ends, so quick repeated taps cannot queue up opposite tweens.
		if (m_barIsMoving)
		{
			yield break;
		}
		// The gong button is disabled for the whole animation and turned back on at the end.
		gong.GetComponent<ScalingButton>().SetButtonEnabled(false);

		GameObject gongFX = null;
		if (playFX)
		{
			// When the effect prefab loads, the gong sound and shake start, and an effect instance
			// is parented at the gong's origin; it is destroyed when the move ends.
			yield return AssetBundleManager.GetAssetFromBundle<GameObject>(SlotsConfig.BUNDLE_COMMON_GARVETRA, "FX/GongEffect", (prefab) =>
				{
					SoundManager.GetInstance().PlaySoundEffect("main", SoundList.garvetra_Gong, 0.5f, 0, false);
					StartCoroutine(GongShakeFX(gong));
					gongFX = Instantiate(prefab) as GameObject;
					gongFX.transform.parent = gong.transform;
					gongFX.transform.localPosition = Vector3.zero;
				}, false, false, false, true);
		}

		m_barIsMoving = true;
		GameObject bar = gong.transform.Find("Bar").gameObject;
		GameObject text = bar.transform.Find("Text").gameObject;
		GameObject edge = gong.transform.Find("Edge").gameObject;

		edge.transform.localPositionTo(OPENING_ANIMATION_DELAY, edgePos, false);
		// The edge keeps an x scale of 1 and follows only the bar's y and z scale.
		Go.to(edge.GetComponent<tk2dSprite>(), OPENING_ANIMATION_DELAY, new GoTweenConfig().vector3Prop("scale", new Vector3(1, scale.y, scale.z)));

		Go.to(bar.GetComponent<tk2dSlicedSprite>(), OPENING_ANIMATION_DELAY, new GoTweenConfig().vector3Prop("scale", scale));
		// The frame fill takes 0.24 s when opening and 0.26 s when closing.
		Go.to(bar.transform.Find("FrameFill").GetComponent<tk2dSlicedSprite>(), (scale == Vector3.one ? .24f : .26f), new GoTweenConfig().vector3Prop("scale", scale));

		// text position tween
		text.transform.localPositionTo(OPENING_ANIMATION_DELAY, textPos, false);
		StartCoroutine(AlphaTo(text.GetComponent<tk2dTextMesh>(), textAlpha, 0.025f, 0.15f));

		yield return new WaitForSeconds(1);
		// The bar counts as open only when it was scaled to full size; the collapsed scale leaves
		// it closed.
		m_barOpen = (scale == Vector3.one);
		m_barIsMoving = false;
		if (gongFX)
		{
			Destroy(gongFX);
		}
		gong.GetComponent<ScalingButton>().SetButtonEnabled(true);
	}

	/// <summary>
	/// Alternates scale over six 0.05 s steps: 1.06, 0.95, 1.04, 0.97, 1.02, 0.99. It then snaps
	/// back to 1, so the shake lasts about 0.3 s.
	/// </summary>
	private IEnumerator GongShakeFX(GameObject target)
	{
		for (int i = 0; i < 6; i++)
		{
			target.transform.scaleTo(.05f, (i % 2 == 0 ? 1.06f - 0.01f * i : 0.94f + 0.01f * i), false);
			yield return new WaitForSeconds(0.05f);
		}
		target.transform.localScale = Vector3.one;
		yield return null;
	}

	/// <summary>
	/// Loads the doober and gong-effect prefabs in a single request and places the doober under the
	/// gong at 0.1 scale and a 340° tilt. The effect prefab itself, not an instance, goes to the
	/// fly script.
	/// </summary>
	private IEnumerator CreateDoober() {

		GameObject gongFX = null;
		yield return AssetBundleManager.GetAssetsFromBundle<GameObject>(SlotsConfig.BUNDLE_COMMON_GARVETRA, 
			new List<string>() {
				"Prefabs/Slots/MPF/CMDoober",
				"FX/GongEffect"
			}, ( prefabs ) =>
			{
				doober = ViewManager.GetInstance().GetViewController().GetSubview().InstantiateAndAnchorPrefab(prefabs[0], NinePointAnchor.Location.MiddleCenter); 
				gongFX = prefabs[1];
				doober.transform.localScale = new Vector3(0.1f , 0.1f, 0.1f);
				doober.transform.parent = gong.transform;
				doober.transform.rotation = Quaternion.Euler (0, 0, 340);
				flyScript = doober.GetComponent<GarvetraGongDooberFlyScript> ();
			}, false, false, false);
		yield return coroutainer.StartCoroutine ( StartDoober (doober, gongFX, flyScript));
	}
	/// <summary>
	/// Grows the doober to 1.5 over 0.1 s and hands the fly script the gong, a 120-unit left offset
	/// and the effect prefab. It returns after one more second while cleanup carries on.
	/// </summary>
	private IEnumerator StartDoober( GameObject doober, GameObject gongFX, GarvetraGongDooberFlyScript flyScript) {

		doober.transform.scaleTo(0.1f, 1.5f, false);
		yield return new WaitForSeconds(0.1f);

		flyScript.InitParams(gong, Vector3.left * 120f, gongFX);
		// Cleanup is started without waiting; it ends about two seconds later, after StartDoober
		// has already returned.
		StartCoroutine(CleanUpGongEffect());
		yield return new WaitForSeconds(1f);
	}

	/// <summary>
	/// Plays the gong sound one second in and removes the doober and its fly script one second
	/// after that.
	/// </summary>
	private IEnumerator CleanUpGongEffect()
	{
		yield return new WaitForSeconds(1f);
		SoundManager.GetInstance().PlaySoundEffect("main", SoundList.garvetra_Gong, 0.5f, 0, false);
		yield return new WaitForSeconds(1f);
		if (doober)
		{
			Destroy(doober);
			doober = null;
		}
		if (flyScript)
		{
			flyScript.CleanUp();
			flyScript = null;
		}
	}

	/// <summary>
	/// Left empty; reel-stop handling here is done in OnSpinStopped.
	/// </summary>
	public override void OnIndexedReelStopped(int index, List<string> symbols) {
	}
		
	/// <summary>
	/// Flips the line's rows with 2 - y, like OnSpinStopped, and returns true when the line's row
	/// on this reel equals symbolIndex and bit 0 of the already-shifted mask is set. For example,
	/// row 0 flips to 2, so a hit needs symbolIndex 2 and an odd mask.
	/// </summary>
	private bool BonusSymbolInPayline(int index, int payLineIndex, int mask, int symbolIndex)
	{
		List<int> payLineYValues = GameManager.GetInstance().GetMetaData().GetSlotPaylines()[payLineIndex];
		payLineYValues = payLineYValues.Select(x => 2 - x).ToList();
		if (payLineYValues[index] == symbolIndex)
		{
			if (mask % 2 == 1)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Substring test on the symbol name, so both the wildcard and the free-spin symbol count as
	/// bonus symbols.
	/// </summary>
	public override bool IsCardBonus( int index ) {
		var symbol = symbolsAtIndexPosition[index];

		return symbol.Contains( ChinaShoresSlotSubView.SYM_WILDCARD ) || symbol.Contains( ChinaShoresSlotSubView.SYM_FREESPIN );
	}

	public override void HandleBonusHighlights(ISpinResult spinResult)
	{
		CalculateOffset(spinResult);

		// Only bonus symbols that are already fading on a winning line get highlighted, compared
		// by their symbol container objects.
		var fadingSymbolGos = symbolsFading.Select(x => x.transform.parent.gameObject);

		// The ReelsBySymbolIndex row number is used directly as the location on the reel.
		for (int reel = 0; reel < NUMBER_OF_REELS; reel++)
		{
			for (int symbol = 0; symbol < spinResult.ReelsBySymbolIndex[reel].Count(); symbol++)
			{
				if (IsCardBonus(spinResult.ReelsBySymbolIndex[reel][symbol]))
				{
					GameObject symbolToAnimate = SlotReels[reel].getSymbolByLocation(symbol);
					if (fadingSymbolGos.Contains(symbolToAnimate))
					{
						EffectsManager.GetInstance<SlotsEffectsManager>().HighLightSymbol(symbolToAnimate);
						// Highlighted symbols are recorded so KillPaylineCycle can switch their
						// effect off.
						animatedSymbols.Add(symbolToAnimate);
					}
				}
			}
		}
	}

	public override IEnumerator KillPaylineCycle() {
		// Stopping the coroutines ends fades halfway through, so the loop below resets every faded
		// symbol to full alpha.
		coroutainer.StopAllCoroutines(); // This will ensure all symbols are unfaded
		// Removes any doober still in flight, so a CleanUpGongEffect stopped by the call above
		// leaves nothing behind.
		if (doober)
		{
			Destroy(doober);
			doober = null;
		}
		if (flyScript)
		{
			flyScript.CleanUp();
			flyScript = null;
		}
		// The two FX groups are stopped without waiting for them.
		coroutainer.StartCoroutine(FxManager.Instance.StopFXGroup("WinCelebrations"));
		coroutainer.StartCoroutine(FxManager.Instance.StopFXGroup("ReelsFX"));
		// Hides any free-spin count left showing from CycleBonusSymbols.
		gong.transform.Find ("SpinsAwarded").gameObject.SetActive (false);
		// Sprites with a SpriteRenderer are reset directly; otherwise every tk2dSprite below the
		// symbol is reset.
		foreach(GameObject sym in symbolsFading)
		{
			if(sym.GetComponent<SpriteRenderer>()!=null)
			{
				UnitySpriteUtils.AlphaTo(sym.GetComponent<SpriteRenderer>(), 1f);
			}
			else
			{
				tk2dSprite[] tk2dSpritesCmpt = sym.GetComponentsInChildren<tk2dSprite>();
				foreach (tk2dSprite cmpt in tk2dSpritesCmpt)
				{
					tk2dSpriteUtils.AlphaTo(cmpt, 1f);
				}
			}
		}
		symbolsFading.Clear ();

		foreach( GameObject obj in animatedSymbols ) {
			EffectsManager.GetInstance<SlotsEffectsManager>().PayLineEffectsCtrller.ActiveWhenHighlit(obj, false);
		}

		// The base cleanup runs last, after the local fades and highlights are reset.
		Base_SlotsSubView_KillPaylineCycle();

		yield return null;
	}

	/// <summary>
	/// Re-arms cyclePayLines, which CyclePaylines clears after one pass in non-wrapping modes,
	/// before cycling this result.
	/// </summary>
	protected override IEnumerator SpinResultHelper(ISpinResult spinResult)
	{
		cyclePayLines = true;

		yield return StartCoroutine(CyclePaylines(spinResult as SpinResult));
	}

	/// <summary>
	/// Uses the same substring test as IsCardBonus.
	/// </summary>
	public bool IsBonus ( int index ) {
		var symbol = symbolsAtIndexPosition[index];
		if ( symbol.Contains ( SYM_FREESPIN ) ||
			symbol.Contains ( SYM_WILDCARD ) )
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Blinks the symbol twice; each blink is 0.35 s out, 0.1 s hold, 0.35 s in and 0.2 s hold, so
	/// about 2 s in all. tk2dSprite is preferred, with SpriteRenderer as the fallback.
	/// </summary>
	protected virtual IEnumerator Fade( GameObject sym )
	{

			if ( sym.GetComponent<tk2dSprite>() != null )
			{
				tk2dSprite cmpt = sym.GetComponent<tk2dSprite>();
				yield return coroutainer.StartCoroutine(tk2dSpriteUtils.AlphaTweenTo(cmpt, 0f, .35f));
				yield return new WaitForSeconds( .1f );
				yield return coroutainer.StartCoroutine(tk2dSpriteUtils.AlphaTweenTo(cmpt, 1f, .35f));
				yield return new WaitForSeconds( .2f );
				yield return coroutainer.StartCoroutine(tk2dSpriteUtils.AlphaTweenTo(cmpt, 0f, .35f));
				yield return new WaitForSeconds( .1f );
				yield return coroutainer.StartCoroutine(tk2dSpriteUtils.AlphaTweenTo(cmpt, 1f, .35f));
				yield return new WaitForSeconds( .2f );
			}
			else
			{
				SpriteRenderer cmpt = sym.GetComponent<SpriteRenderer>();
				yield return coroutainer.StartCoroutine(UnitySpriteUtils.AlphaTweenTo(cmpt, 0f, .35f));
				yield return new WaitForSeconds( .1f );
				yield return coroutainer.StartCoroutine(UnitySpriteUtils.AlphaTweenTo(cmpt, 1f, .35f));
				yield return new WaitForSeconds( .2f );
				yield return coroutainer.StartCoroutine(UnitySpriteUtils.AlphaTweenTo(cmpt, 0f, .35f));
				yield return new WaitForSeconds( .1f );
				yield return coroutainer.StartCoroutine(UnitySpriteUtils.AlphaTweenTo(cmpt, 1f, .35f));
				yield return new WaitForSeconds( .2f );
			}
			
	}

	public override void PlayBonusGame(SlotsBonusComponent bonusGame)
	{
		// Guards against a second transition while the first server call is still pending.
		if (willGoIntoBonus)
		{
			return;
		}
		willGoIntoBonus = true;
		// Auto spin is stopped before the transition starts.
		CurrentSpinController.StopAutoSpin(true);
		spinButton.spinText.transform.localPosition = new Vector3(-8, 20, -2);
		// Logs a bonus-entry event with the game name and the feature name.
		Singleton<UniversalAnalyticsManager>.Instance.LogEventWithParameters(ConfigManager.Analytics.GetCommonTrackingEvent(TrackingCommon.Game_BonusEnter), new Dictionary<string, string> {
			{"st2", GameName()},
			{"st3", "BalanceOfFortune"}
		});
		// The move to the bonus game happens only in the server call's callback, after win effects
		// are cleared.
		DotNetMobileServer.GetInstance().ChinaShores_BalanceOfFortune_Set(() =>
			{
				EffectsManager.GetInstance<SlotsEffectsManager>().WinCelebrationEffectsCtrller.ClearEffects();
				EventManager.OnTransitionToBonusGame("ChinaShores_BalanceOfFortunes", metaData, ViewTransition.Type.BONUSGAME_IN);
			});
	}

	/// <summary>
	/// Example: index 4 becomes 5 and reads "5A"; index 34 becomes 35 and reads "5B".
	/// </summary>
	protected override string FormatPaylinePopsicleText(long totalPayout, int payline, long amount)
	{
		// Lines are shown 1-based; after the increment, 1..30 read as 1A..30A and 31..60 read as
		// 1B..30B.
		payline ++;
		string line;
		if (payline > 30)
		{
			line = string.Format("{0}B", payline - 30);
		}
		else
		{
			line = string.Format("{0}A", payline);
		}
		return "Win: " + totalPayout.formatNumber() + "   Line " + line + " Pays: " + amount.formatNumber();
	}

	/// <summary>
	/// Marks the feature as chosen, disables the button and shows its activated image instead of
	/// the idle one, plays the press sound and forces a skip of the current presentation.
	/// </summary>
	public void ReturnToTheBalance()
	{
		GoToTheBalance = true;
		balanceOfFortuneButton.GetComponent<ScalingButton>().ChangeState(BaseButton.ButtonStateEnum.Disabled ,true);
		balanceOfFortuneButton.transform.Find("BalanceButtonActivated").gameObject.SetActive(true);
		balanceOfFortuneButton.transform.Find("BalanceButtonIdle").gameObject.SetActive(false);
		SoundManager.GetInstance().PlaySoundEffect("main", SoundList.garvetra_BalButtonPressed, 0.5f);
		ForceSkip();
	}

	/// <summary>
	/// Showing the button also adds its HUD item back if BuildGameView removed it; hiding it only
	/// hides the side-bar item and the object.
	/// </summary>
	public void ToggleBalanceButton(bool state)
	{
		var FeatureItem = balanceOfFortuneButton.GetComponent<HUDItem>();
		if(state)
		{
			balanceOfFortuneButton.SetActive(true);
			metaSideBarController.ShowSideBarItem(true, FeatureItem.name);
			if (!subViewHUDItems.Contains(FeatureItem))
			{
				AddSubViewHUDItem(FeatureItem);
			}
		}
		else
		{
			metaSideBarController.ShowSideBarItem(false, FeatureItem.name);
			balanceOfFortuneButton.SetActive(false);
		}
	}
}
