/*
 * Builds and runs the reel screen of a five-reel, 30-line slot game on top of the shared
 * SlotsSubView base. PrepareView loads the background frame (mpf), the reels, the spin button and
 * the spin controllers in a fixed order, and BuildGameView adds sidebar items: a gong bar, a
 * loyalty accumulator, a balance button and a multiplier display. During play, the reel-stop
 * callbacks choose between scatter and normal stop sounds, and win display walks the PLW array in
 * triples of payline index, payout and reel bitmask. It fades winning symbols into symbolsFading,
 * and KillPaylineCycle restores them. The other methods switch the backgrounds, free-spin plaques
 * and HUD items.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

using DorveRo.MyVegas.Mobile.Network.Models.Games.Slots.Components.InstantFreeSpinsModel;
using DorveRo.MyVegas.Mobile.Network.Models.Games.SlotsModels;
using DorveRo.MyVegas.Mobile.Network.Models.Games.Garvetra;
using BullMysteryGameModels = DorveRo.ZalvaRia.Mobile.Network.Models.Games.Garvetra.BullMysteryGameModels;
using BullMysterySlotsModels = DorveRo.ZalvaRia.Mobile.Network.Models.Games.Garvetra.BullMysterySlotsModels;

public class BullMysterySlotSubView : SlotsSubView
{
	/// <summary>
	/// Pause, in seconds, between scaling the mpf into place and the base opening animation.
	/// </summary>
	private const float OPENING_ANIMATION_DELAY = 0.25f;
	private const int NUMBER_OF_REELS = 5;
	/// <summary>
	/// Kept next to the other layout constants, though nothing in this class reads it.
	/// </summary>
	private const int SYMBOLS_PER_REEL = 13;
	private const float SYMBOL_HEIGHT = 270f;

	/// <summary>
	/// Sidebar button created in BuildGameView. ReturnToTheBalance and ToggleBalanceButton change
	/// its state and visibility.
	/// </summary>
	public GameObject balanceOfFortuneButton;
	public GameObject balanceOfFortuneMultiplier;
	/// <summary>
	/// Children of the multiplier sidebar item, found by name in BuildGameView. MultiplierFlash
	/// shows one of them at a time.
	/// </summary>
	private GameObject MultText;
	private GameObject x8;
	private GameObject x18;
	private GameObject x28;
	/// <summary>
	/// Set only by ReturnToTheBalance. Other classes read it to learn that the player asked to go
	/// back to the balance.
	/// </summary>
	public bool GoToTheBalance = false;

	public GameObject gong;
	/// <summary>
	/// Filled by CreateDoober and cleared by CleanUpGongEffect once the fly-off ends, so each gong
	/// award shows only one doober at a time.
	/// </summary>
	private GameObject doober;
	private GarvetraGongDooberFlyScript flyScript;
	/// <summary>
	/// True while the gong bar is fully open. It is set only at the end of scaleBar, after its
	/// one-second wait.
	/// </summary>
	private bool m_barOpen = false;
	/// <summary>
	/// Guard that stops two scaleBar runs from tweening the same bar at once.
	/// </summary>
	private bool m_barIsMoving = false;
	/// <summary>
	/// Positions of the bar text and edge as authored in the gong prefab, meaning the open layout.
	/// The closed layout is built from them by subtracting x offsets.
	/// </summary>
	private Vector3 m_gongTextPosition;
	private Vector3 m_edgePosition;

	/// <summary>
	/// Set when reel 0 stops and cleared after any reel plays the normal stop sound. Scatter sounds
	/// therefore chain only across consecutive reels that show a bonus symbol.
	/// </summary>
	private bool playBonusSymbolSound = false;

	/// <summary>
	/// One-way latch that makes PlayBonusGame act only once for this view instance.
	/// </summary>
	private bool willGoIntoBonus = false;

	#region Initialization and Preparation

	/// <summary>
	/// Gets the bundle dependencies.
	/// </summary>
	/// <returns>The bundle dependencies.</returns>
	public override List<string> GetBundleDependencies()
	{
		// Keeps the base class dependencies and adds the shared main, common and symbol bundles
		// plus this game's own bundle.
		List<string> allDependencies = base.GetBundleDependencies();
		allDependencies.AddRange(new List<string>()
		{
			"main",
			SlotsConfig.BUNDLE_COMMON_GARVETRA,
			SlotsConfig.BUNDLE_COMMON_SYMBOLS,
			ConfigManager.Config.GetBundleForGame("BullMystery"),
		});
		return allDependencies;
	}

	/// <summary>
	/// Sets up the available symbols per reel.
	/// </summary>
	protected override void SetupAvailableSymbolsPerReel ()
	{
		// All five reels use the same 12 symbol names. The reel strips and symbolsAtIndexPosition
		// work with these names.
		AvailableSymbolsPerReel = new string[][]
		{
			new string[] { "FLOWER", "BULL", "TROPHY", "SHOES", "COIN", "HAT", "A", "K", "Q", "J", "TEN", "NINE" },
			new string[] { "FLOWER", "BULL", "TROPHY", "SHOES", "COIN", "HAT", "A", "K", "Q", "J", "TEN", "NINE" },
			new string[] { "FLOWER", "BULL", "TROPHY", "SHOES", "COIN", "HAT", "A", "K", "Q", "J", "TEN", "NINE" },
			new string[] { "FLOWER", "BULL", "TROPHY", "SHOES", "COIN", "HAT", "A", "K", "Q", "J", "TEN", "NINE" },
			new string[] { "FLOWER", "BULL", "TROPHY", "SHOES", "COIN", "HAT", "A", "K", "Q", "J", "TEN", "NINE" }
		};

		// The five-of-a-kind celebration in ShowAllPaylineWin receives these symbols as majors.
		majors = new List<string> { "FLOWER", "BULL" };
		SingularSymbols = new string[] { "FLOWER", "BULL", "TROPHY", "SHOES", "COIN", "HAT", "A", "K", "Q", "J", "TEN", "NINE" };

	}

	/// <summary>
	/// Gameses the name.
	/// </summary>
	/// <returns>The name.</returns>
	public override string GameName()
	{
		return "BullMystery";
	}

	/// <summary>
	/// Returns the number of reels for this game.
	/// </summary>
	/// <returns>The number reels.</returns>
	protected override int NumReels()
	{
		return NUMBER_OF_REELS;
	}

	/// <returns>The height.</returns>
	public override float SymbolHeight()
	{
		return SYMBOL_HEIGHT;
	}

	/// <summary>
	/// Stuff to do when the spin starts.
	/// </summary>
	override public void OnSpinStart()
	{
		// A spin that starts with the gong bar open closes it first, and Skip is cleared so win
		// cycling can run for the new result.
		if (m_barOpen) {
			GongDong();
		}

		Skip = false;
	}

	/// <summary>
	/// Runs when a reel has stopped spinning.
	/// </summary>
	/// <param name="index">Index.</param>
	/// <param name="symbolIndicies">Symbol indices.</param>
	/// <param name="delayTime">Delay time.</param>
	override public void OnSpinStopped(int index, List<int> symbolIndicies, float delayTime)
	{
		// Turns the strip indices of the visible symbols on this reel into names, ordered by
		// position on the reel.
		List<string> stoppedSymbols = symbolIndicies.Select(x => symbolsAtIndexPosition[x]).ToList();

		if (index == 0)
		{
			playBonusSymbolSound = true;
		}

		// A scatter sound can replace the normal stop sound only while playBonusSymbolSound is
		// still true from the earlier reels.
		if (stoppedSymbols.Contains("COIN") || stoppedSymbols.Contains("FLOWER") && index > 0) {
			if (playBonusSymbolSound) {
				// Reels 0 and 1 play the scatter hit directly. From reel 2 on, the bonus symbol
				// must also lie on a winning payline of the last result.
				if (index > 1) {
					BullMysteryGameModels.MetaData myData = (BullMysteryGameModels.MetaData)GameManager.GetInstance().GetMetaData();
					for (int i = 0; i < myData.SlotsState.LastSpinResult.PLW.Length; i += 3) {
						int paylineIndex = ((int)(myData.SlotsState.LastSpinResult.PLW[i]));
						// The game has 30 paylines (0 to 29). A larger index logs an error and
						// leaves without any stop sound for this reel.
						if (paylineIndex > 29) {
							PSLog.LogError("Payline Index out of range.  Value: " + paylineIndex, true, false);
							return;
						}
						// The third PLW entry is a per-reel bitmask. Halving it index times moves
						// this reel's bit to the lowest place; for mask 13 (binary 1101) at reel
						// 2, 13 becomes 6 and then 3, so the bit is set.
						int mask = ((int)(myData.SlotsState.LastSpinResult.PLW[i + 2]));
						for (int j = 0; j < index; ++j) {
							mask /= 2;
						}

						List<int> payLine = myData.GetSlotPaylines()[paylineIndex];
						payLine = payLine.Select(x => 2 - x).ToList();

						// Each visible row j is tested. The first row that holds a flagged payline
						// position plays the numbered scatter sound, for example ScatterOrchHit03
						// on reel 2, and returns early.
						for (int j = 0; j < stoppedSymbols.Count; ++j) {
							if (BonusSymbolInPayline(index, paylineIndex, mask, j)) {
								SoundManager.GetInstance().PlaySoundEffect("main", "audio/garvetra_ScatterOrchHit0" + (index + 1), 0.5f, delayTime);
								return;
							}
						}
					}
				}
				else {
					SoundManager.GetInstance().PlaySoundEffect("main", "audio/garvetra_ScatterOrchHit0" + (index + 1), 0.5f, delayTime);
					return;
				}
			}
		}

		// Pans the stop sound across the reels: reel 0 gives -1, reel 2 gives 0 and reel 4 gives
		// +1.
		SoundManager.GetInstance().GetComponent<AudioSource>().panStereo = (index / (float)4 - 0.5f) * 2f;
		SoundManager.GetInstance().PlaySoundEffect("main", SoundList.garvetra_ReelStop, 0.3f, delayTime, false, false);

		// A normal stop ends the scatter chain, so no later reel in this spin plays a scatter
		// sound.
		playBonusSymbolSound = false;
	}
	
	/// <summary>
	/// Preloads the sound files.
	/// </summary>
	protected override void preloadSoundFiles()
	{
		// Caches the 24 win sounds garvetra_Win_01 through garvetra_Win_24; the D2 format pads the
		// number to two digits.
		for (int i = 1; i < 25; i++)
		{
			string path = string.Format("audio/garvetra_Win_{0:D2}", i);
			SoundManager.GetInstance().CacheSoundEffect("main", path);
		}
		
		SoundManager.GetInstance().CacheSoundEffect("main", SoundList.garvetra_ReelStop);
		SoundManager.GetInstance().CacheSoundEffect("main", SoundList.garvetra_hitP1);
		SoundManager.GetInstance().CacheSoundEffect("main", SoundList.garvetra_hitP2);
	}

	override public void OnSpinComplete()
	{
	}

	protected override List<string> GetAdditionalGenericMessages()
	{
		// Game-specific lines added to the rotating generic messages.
		return new List<string>()
		{
			"3 or more COIN wins trigger the Feature",
			"Play 30 Lines. Press Spin to Play",
			"Bet MAX to Win More!"
		};
	}

	/// <summary>
	/// Gets the game ready for user play.
	/// </summary>
	/// <returns>The view.</returns>
	public override IEnumerator PrepareView()
	{
		// The order of steps matters. The reel strip JSON must be loaded before BuildGameView
		// builds the reels, BuildMPF sets mpf and coroutainer before BuildGameView uses them, and
		// the spin button must exist before InitializeSpinControllers writes its labels.
		reelSpacing = REEL_SPACING;

		BullMysteryGameModels.MetaData metaData = (BullMysteryGameModels.MetaData)GameManager.GetInstance().GetMetaData();
		SetInitialState(metaData.SlotsState);

		yield return StartCoroutine(Base_SlotsSubView_PrepareView());

		yield return StartCoroutine(LoadReelStripJsonConfig());

		yield return StartCoroutine(BuildMPF());

		// Layout values in local units. With these, BuildSlotReels puts reel 0 at x = -680 and
		// reel 4 at -680 + 4 × 342 = 688.
		reelSpacing = 342;
		reelsXOffset = -680;

		yield return StartCoroutine(BuildGameView(mpf.transform, reelsXOffset, reelsYOffset, reelSpacing));

		yield return StartCoroutine(CreateSpinButton("main", "Prefabs/Widgets/SpinButton"));
		
		InitializeSpinControllers(metaData.SlotsState);
		
		ActivateSpinControllers();

		SetInitialMPFScale();

		InitializationHasCompleted();
	}


	/// <summary>
	/// Initializes spin controllers for the game.
	/// </summary>
	/// <param name="slotsState">Slots state.</param>
	public override void InitializeSpinControllers (State slotsState)
	{
		// Make sure that our spin controllers list has been initialized
		SpinControllers = new List<ISpinController>();

		// Both controllers are always created. The saved state only decides which one starts as
		// current.
		BullMysterySlotsSpinController mainController = AddSpinController<BullMysterySlotsSpinController>(slotsState);
		BullMysteryFreeSpinController freeController = AddSpinController<BullMysteryFreeSpinController>(slotsState);
		
		// check if we are in freespin
		CurrentSpinController = mainController;
		// Resumes an unfinished free-spin round, with the button showing FREE SPINS and the
		// remaining count.
		if (slotsState.FreeSpinState != null && slotsState.FreeSpinState.Length > 0 && slotsState.FreeSpinState[0].NumRemainingFreeSpins > 0) {
			CurrentSpinController = freeController;
			spinButton.SetTypeText("FREE");
			spinButton.SetSpinText("SPINS");
			spinButton.SetAmount(slotsState.FreeSpinState[0].NumRemainingFreeSpins);
		}
		// Checked second, so a non-empty super free-spin state replaces the regular free-spin
		// label and count.
		if (slotsState.SuperFreeSpinState != null && slotsState.SuperFreeSpinState.Length > 0) {
			CurrentSpinController = freeController;
			spinButton.SetTypeText("SUPER FREE");
			spinButton.SetSpinText("SPINS");
			spinButton.SetAmount(slotsState.SuperFreeSpinState[0].NumRemainingSuperSpins);
		}

		// The completion handler is attached as a component and given this view, so it can call
		// back into it after each spin.
		BullMysterySpinCompleteHandler h = gameObject.AddComponent<BullMysterySpinCompleteHandler>();
		h.Initialize(this);
		SpinCompleteHandler = h;
	}
	
	/// <summary>
	/// Plays the game opening animation.
	/// </summary>
	/// <returns>The opening animation.</returns>
	public override IEnumerator PlayOpeningAnimation()
	{
		// Scales the mpf into place, waits OPENING_ANIMATION_DELAY, and then runs the base opening
		// animation.
		yield return StartCoroutine(AnimateMPFToProperScale());

		yield return new WaitForSeconds(OPENING_ANIMATION_DELAY);

		yield return StartCoroutine(Base_SlotsSubView_PlayOpeningAnimation());
	}

	/// <summary>
	/// Shows the pay table.
	/// </summary>
	public override void ShowPaytable()
	{		
		// Opens the paytable prefab from this game's bundle. The close callback is empty.
		DialogManager.GetInstance().ShowDialogInAssetBundle(ConfigManager.Config.GetBundleForGame(GameID), "prefabs/Paytable/PaytableDialog", (d) =>
		{}, DialogManager.DialogTagEnum.None);
	}

	/// <summary>
	/// Plays the game closing animation.
	/// </summary>
	/// <returns>The closing animation.</returns>
	public override IEnumerator PlayClosingAnimation()
	{
		// StopAllCoroutines belongs to the concrete controller components, so the current
		// controller is cast to whichever type matches its mode.
		if (!CurrentSpinController.IsFreeSpinMode())
		{
			(CurrentSpinController as BullMysterySlotsSpinController).StopAllCoroutines();
		}
		else
		{
			(CurrentSpinController as BullMysteryFreeSpinController).StopAllCoroutines();
		}

		// Both FX groups finish stopping before coroutainer's remaining coroutines are cut off.
		// One frame then passes before the base closing animation.
		yield return coroutainer.StartCoroutine(FxManager.Instance.StopFXGroup("WinCelebrations"));
		yield return coroutainer.StartCoroutine(FxManager.Instance.StopFXGroup("ReelsFX"));
		coroutainer.StopAllCoroutines();
		yield return null;

		yield return Base_SubViewController_PlayClosingAnimation();
	}

	/// <summary>
	/// Builds the mps.
	/// </summary>
	/// <returns>The mpf.</returns>
	protected IEnumerator BuildMPF ()
	{
		yield return AssetBundleManager.GetAssetFromBundle<GameObject>(ConfigManager.Config.GetBundleForGame(GameID), "prefabs/Slots/MPF/BullMysterySlotsBG", prefab =>
		{
            // The mpf is anchored to the middle of the screen. Every reel and win FX coroutine in
            // this class runs on the FxCoroutainer added to it.
            mpf = InstantiateAndAnchorPrefab(prefab, NinePointAnchor.Location.MiddleCenter, new Vector3 (6, -85, -10));
			viewObjects.Add(mpf);

			coroutainer = mpf.AddComponent<FxCoroutainer>();
		});
	}

	/// <summary>
	/// Builds the game view.
	/// </summary>
	/// <returns>The game view.</returns>
	/// <param name="subViewRenderPlaneParent">Sub view render plane parent.</param>
	/// <param name="xOffset">X offset.</param>
	/// <param name="yOffset">Y offset.</param>
	/// <param name="reelXSpacing">Reel X spacing.</param>
	/// <param name="specificReelYOffsets">Specific reel Y offsets.</param>
	protected override IEnumerator BuildGameView (Transform subViewRenderPlaneParent, float xOffset, float yOffset, float reelXSpacing = -657f, List<float> specificReelYOffsets = null)
	{
		// The field reelSpacing, set in PrepareView, is passed on instead of the reelXSpacing
		// parameter.
		yield return StartCoroutine(Base_SlotsSubView_BuildGameView(subViewRenderPlaneParent, xOffset, yOffset, reelSpacing));

		State slotsState = (State)metaData.GetState("SlotsState");

		// Shows the free-spin background when saved free spins remain, and the super free-spin
		// background when super spins remain. The second check runs later, so it wins when both
		// hold.
		if (slotsState.FreeSpinState != null && slotsState.FreeSpinState.Length > 0 && slotsState.FreeSpinState[0].NumRemainingFreeSpins > 0)
		{
			popsicle.gameObject.SetActive(false);
			ToggleBG(1);
		}
		if (slotsState.FreeSpinState != null && slotsState.SuperFreeSpinState != null && slotsState.SuperFreeSpinState.Length > 0 && slotsState.SuperFreeSpinState[0].NumRemainingSuperSpins > 0)
		{
			popsicle.gameObject.SetActive(false);
			ToggleBG(2);
		}

		FreeSpinsDialog = mpf.transform.Find("FreeSpinsDialog").gameObject;
		FreeSpinsText = FreeSpinsDialog.transform.Find("Banner/FreeSpinsNum").gameObject;

		yield return AssetBundleManager.GetAssetFromBundle<GameObject>(ConfigManager.Config.GetBundleForGame(GameID), "Prefabs/Slots/MPF/BullMysteryGong", prefab =>
		{
			gong = sidebarController.AddSideItem(prefab);
			// Overrides only x of the gong's visible position and keeps the prefab's y and z.
			gong.GetComponent<HUDItem>().visiblePosition = new Vector3(130, gong.transform.localPosition.y, gong.transform.localPosition.z);
			gong.transform.GetComponent<ScalingButton>().targetObject = gameObject;
			m_gongTextPosition = gong.transform.Find("Bar/Text").transform.localPosition;
			m_edgePosition = gong.transform.Find("Edge").transform.localPosition;
			// The gong bar starts collapsed (alpha 0, text and edge shifted left) with no gong FX.
			// GongDong later opens it.
			StartCoroutine(scaleBar(new Vector3(0, 0.1f, 0.1f),
			                        m_gongTextPosition - new Vector3(370, 0, 0),
			                        m_edgePosition - new Vector3(498, 0, 0),
			                        0,
			                        false));
		});

		yield return StartCoroutine(AccumulatorFactory.CreateLoyaltyAccumulator(sidebarController, (accumulator) =>
		{
			loyaltyAccumulator = accumulator.GetComponent<LoyaltyBarAccumulator>();
			loyaltyAccumulator.Setup(PlayerProgressManager.GetInstance().loyaltyAccumulatorBalance, PlayerProgressManager.GetInstance().loyaltyIsAvailable);
		}, true));
		
		yield return AssetBundleManager.GetAssetFromBundle<GameObject>(ConfigManager.Config.GetBundleForGame(GameID), "prefabs/Slots/MPF/BullMysteryBalanceButton", prefab =>
		{
			// The three HUD positions are pushed 1 unit along z, presumably for draw order.
			balanceOfFortuneButton = metaSideBarController.AddSideItem(prefab, "CMBalanceButton", null, true, true);
			balanceOfFortuneButton.GetComponent<ScalingButton>().targetObject = base.gameObject;
			HUDItem item = balanceOfFortuneButton.GetComponent<HUDItem>();
			item.hidingPosition += Vector3.forward;
			item.showingPosition += Vector3.forward;
			item.visiblePosition += Vector3.forward;
			BullMysterySlotsModels.State s = ((BullMysteryGameModels.MetaData)metaData).SlotsState;
			// The button stays hidden unless a saved free-spin round has at least 7 spins left.
			// With 6 remaining, it is removed from subViewHUDItems and deactivated.
			if (s.FreeSpinState == null || s.FreeSpinState.Length < 1 || s.FreeSpinState[0].NumRemainingFreeSpins < 7)
			{
				if (subViewHUDItems.Contains(item))
				{
					subViewHUDItems.Remove(item);
					balanceOfFortuneButton.SetActive(false);
				}
			}
		});
		
		yield return AssetBundleManager.GetAssetFromBundle<GameObject>(ConfigManager.Config.GetBundleForGame(GameID), "prefabs/Slots/MPF/SuperFreeSpinsMultiplier", prefab =>
		{
			balanceOfFortuneMultiplier = metaSideBarController.AddSideItem<FreeSpinHUDItem>(prefab, "Multiplier", null);
			HUDItem item = balanceOfFortuneMultiplier.GetComponent<HUDItem>();
			item.hidingPosition += Vector3.forward;
			item.showingPosition += Vector3.forward;
			item.visiblePosition += Vector3.forward;
			MultText = balanceOfFortuneMultiplier.transform.Find("Text").gameObject;
			x8 = balanceOfFortuneMultiplier.transform.Find("8x").gameObject;
			x18 = balanceOfFortuneMultiplier.transform.Find("18x").gameObject;
			x28 = balanceOfFortuneMultiplier.transform.Find("28x").gameObject;
			BullMysterySlotsModels.State s = ((BullMysteryGameModels.MetaData)metaData).SlotsState;
			// The multiplier display is removed and deactivated unless a saved super free-spin
			// round has at least one spin left.
			if (s.FreeSpinState == null || s.SuperFreeSpinState == null || s.SuperFreeSpinState.Length < 1 || s.SuperFreeSpinState[0].NumRemainingSuperSpins < 1)
			{
				if (subViewHUDItems.Contains(item))
				{
					subViewHUDItems.Remove(item);
					balanceOfFortuneMultiplier.SetActive(false);
				}
			}
		});

		payLineToUse = typeof(BullMysteryPayLine);

		yield return AssetBundleManager.GetAssetFromBundle<GameObject>(SlotsConfig.BUNDLE_COMMON_GARVETRA, "FX/FiveOfAKindEffect", prefab =>
		{
			// Stored for ShowAllPaylineWin, which passes it to the five-of-a-kind celebration.
			m_fiveOfAKindFXPrefab = prefab;
			
		});
	}

	/// <summary>
	/// Builds the slot reels.
	/// </summary>
	/// <returns>The slot reels.</returns>
	/// <param name="numberOfReels">Number of reels.</param>
	/// <param name="xOffset">X offset.</param>
	/// <param name="yOffset">Y offset.</param>
	/// <param name="slotsState">Slots state.</param>
	/// <param name="slotSymbolPrefab">Slot symbol prefab.</param>
	/// <param name="recoveredReelsBySymbolIndex">Recovered reels by symbol index.</param>
	/// <param name="reelXSpacing">Reel X spacing.</param>
	/// <param name="specificReelYOffsets">Specific reel Y offsets.</param>
	protected override IEnumerator BuildSlotReels(int numberOfReels, float xOffset, float yOffset, State slotsState,
		string slotSymbolPrefab = "prefabs/Slots/Reels/SlotSymbol", int[][] recoveredReelsBySymbolIndex = null,
		float reelXSpacing = -657f, List<float> specificReelYOffsets = null)
	{
		GameObject symbolPrefab = null;

		yield return AssetBundleManager.GetAssetFromBundle<GameObject>(ConfigManager.Config.GetBundleForGame(GameID), slotSymbolPrefab, go =>
		{
			// A scene copy of the symbol prefab serves as a holder for the common symbol children
			// below. It is destroyed when all reels are built.
			symbolPrefab = GameObject.Instantiate(go) as GameObject;
			go.transform.position += new Vector3(0, 0, 500f);
		});

		foreach (string symbol in CommonSymbols)
		{
			// Each common symbol is added to the holder as an inactive child named after its
			// prefab, with zero offset and unit scale.
			yield return AssetBundleManager.GetAssetFromBundle<GameObject>(SlotsConfig.BUNDLE_COMMON_SYMBOLS, symbol, prefab =>
			{
				// creating a reference child object holder to fix issues when deleting the symbols prefabs later on
				GameObject referenceChild = GameObject.Instantiate(prefab) as GameObject;
				referenceChild.name = prefab.name;
				referenceChild.transform.parent = symbolPrefab.transform;
				referenceChild.transform.localPosition = new Vector3(0, 0, 0);
				referenceChild.transform.localScale = new Vector3(1, 1, 1);
				referenceChild.SetActive(false);
			});
		}

		List<string> LargeSymbols = new List<string>();
		// COIN is the only symbol marked to finish in front of the reels.
		LargeSymbols.Add("COIN");

		FindSymbolGroupIndices(slotsState);

		int[][] reelSymbols;
		// After recovery, the reels come from the repacked recovered indices. Otherwise they come
		// from slotsState.ReelsBySymbolIndex.
		if (recoveredReelsBySymbolIndex != null)
		{
			reelSymbols = RepackReelSymbols(ref recoveredReelsBySymbolIndex, ref slotsState);
		}
		else
		{
			reelSymbols = RepackReelSymbols(ref slotsState);
		}

		for (int reelIndex = 0; reelIndex < numberOfReels; ++reelIndex)
		{
			GameObject swGo = new GameObject("SlotReel-" + reelIndex);
			swGo.transform.parent = viewAnchors.middleCenter.transform;
			// Reels sit in a row under the middle-center anchor, spaced by the reelSpacing field
			// and not by the reelXSpacing parameter.
			swGo.transform.localPosition = new Vector3(xOffset + (reelIndex * reelSpacing), yOffset, 0);

			SlotReel sr = swGo.AddComponent<SlotReel>();

			sr.SetReelStripReadIndexStart(Offset_ReelResultIndex);

			slotReels[reelIndex] = sr;

			List<string> symbols = new List<string>(symbolsAtIndexPosition);

			ReelStrip reel_strip = ReelStrips.GetStripByName("Reel" + reelIndex.ToString());
			
			// Each strip is named "Reel" plus its index, for example Reel0 through Reel4, and gets
			// the singular symbol indices.
			reel_strip.SetSingles(SingularSymbolIndices);
			
			if (recoveredReelsBySymbolIndex != null)
			{
				sr.CreateReel(this, symbolPrefab, symbols, getVisibleSymbolsPerReel(), reelIndex, SymbolHeight(), AvailableSymbolsPerReel[reelIndex], reelSymbols[reelIndex], reel_strip);
				sr.SetSymbolsThatFinishInFrontOfReels(LargeSymbols);
			}
			else
			{
				sr.CreateReel(this, symbolPrefab, symbols, getVisibleSymbolsPerReel(), reelIndex, SymbolHeight(), AvailableSymbolsPerReel[reelIndex], slotsState.ReelsBySymbolIndex[reelIndex], reel_strip);
				sr.SetSymbolsThatFinishInFrontOfReels(LargeSymbols);
			}

			viewObjects.Add(swGo);
		}

		GameObject.Destroy(symbolPrefab);
	}

	/// <summary>
	/// Shows each instant free-spin award one payline at a time: it fades the leading bonus
	/// symbols, flies a doober from the gong, shows the awarded count on the gong and draws the
	/// payline. A new spin result (mostRecentResult changing) stops further display steps.
	/// </summary>
	public IEnumerator CycleBonusSymbols(ISpinResult spinResult)
	{
		CalculateOffset(spinResult);

		GameObject fx = null;

		// Alright, we need to cycle all the bonus symbols, and consequently
		// rip out the freespins they provide for each symbol, but only AFTER
		// it's done cycling per symbol.  For example:
		// Payline 5, 3 BucksD symbols -> flyoff 8 freespins
		// Payline 10, 5 StarsD symbols -> flyoff 20 freespins
		// We want to cycle the 3 stars first (both sets of symbols might already be cycling
		// at the same time) then do the flyoff.  Repeat the process for the next bonus symbol
		// set and do their flyoff.

		// cycle bonus symbols, fly off, repeat
		int plwIndex = 0;
		// When the result has no bonus component there is nothing to show. Otherwise only the
		// first component is read, as an InstantFreeSpinsSpinResult.
		if (mostRecentResult.BonusComponents.Count == 0)
		{
			yield break;
		}
		int[][] bonusPaylines = (mostRecentResult.BonusComponents[0] as InstantFreeSpinsSpinResult).FreeSpinsTriggerInstant.PayLineIndexToNumFreeSpins;
		foreach (int[] payline in bonusPaylines)
		{
			// Skip exits at once and clears symbolsFading without restoring alpha.
			if (Skip) { 
				symbolsFading.Clear(); 
				yield break; 
			}
			// Each entry pairs a payline index (payline[0]) with the free spins it awards
			// (payline[1]).
			int paylineIndex = payline[0];
			int mask = (int)spinResult.PLW[plwIndex + 2];
			List<int> payLineYValues = GameManager.GetInstance().GetMetaData().GetSlotPaylines()[paylineIndex];
			if (mostRecentResult == spinResult)
			{
				// Fades bonus symbols from reel 0 onward and stops at the first reel whose symbol
				// on this payline is not COIN or FLOWER.
				for (int i = 0; i < payLineYValues.Count; i++)
				{
					if (!IsBonus(spinResult.ReelsBySymbolIndex[i][payLineYValues[i]]))
					{
						break;
					}
					GameObject symbolObj = (SlotReels[i]).getSymbolByLocation(payLineYValues[i]).GetComponent<SlotSymbolController>().GetActiveSymbol();
					symbolsFading.Add(symbolObj);
					coroutainer.StartCoroutine(FadeSymbol(symbolObj));
					mask--;
				}
				
				yield return coroutainer.StartCoroutine(CreateDoober());

				GameObject spinsText = gong.transform.Find("SpinsAwarded").gameObject;
				string spriteName = string.Empty;
				// Only 8, 10, 12 and 15 spins have number sprites. Any other count leaves
				// spriteName empty.
				switch (payline[1])
				{
					case 8:
						spriteName = "number8";
						break;
					case 10:
						spriteName = "number10";
						break;
					case 12:
						spriteName = "number12";
						break;
					case 15:
						spriteName = "number15";
						break;
				}
				spinsText.SetActive(true);
				tk2dSprite numberSprite = spinsText.transform.Find("Spins").GetComponent<tk2dSprite>();
				numberSprite.SetSprite(spriteName);

				yield return coroutainer.StartCoroutine(DrawPayline(paylineIndex, mask, spinResult, true, 0));
				// The awarded number stays on the gong for 2 seconds after the payline is drawn.
				yield return new WaitForSeconds(2f);
				spinsText.SetActive(false);
				UnityEngine.GameObject.Destroy(fx);
			}
			if (mostRecentResult == spinResult)
			{
				HidePayline(paylineIndex);
			}
		}
		yield return new WaitForSeconds(1f);
		symbolsFading.Clear();
	}

	protected override IEnumerator AllPaylineLevelCelebration(string level, long totalWinnings)
	{
		// The winnings are registered with the chip meter first, and the claim ID is used once the
		// celebration ends.
		int claimID = ChipMeter.instance.AddClaim(totalWinnings);

		GarvetraWinCelebrations celeb = new GarvetraWinCelebrations(level, 
		                                                        totalWinnings, 
		                                                        CurrentSpinController.IsFreeSpinMode() || CurrentSpinController.IsAutoSpinMode(), 
		                                                        claimID,
		                                                        true);

		celeb.winDialogPrefab = mpf.transform.Find("WinDialogue").gameObject;

		celebrationsPlaying = true;
		yield return FxManager.Instance.SpawnFX(celeb, "WinCelebrations");
		celebrationsPlaying = false;

		// int.MinValue from AddClaim means no claim was made, so the chip display is refreshed
		// instead.
		if (claimID == int.MinValue)
		{
			EventManager.OnUpdateChipDisplay(true);
		}
		else
		{
			EventManager.OnClaimChips(claimID);
		}
		// During an autospin run that will continue, Skip is set so payline cycling does not hold
		// up the next spin.
		if (CurrentSpinController.IsAutoSpinMode() && !CurrentSpinController.WillExitAutoSpinMode())
		{
			Skip = true;
		}
	}
	
	public override IEnumerator ShowAllPaylineWin(ISpinResult spinResult)
	{
		// The five-of-a-kind celebration plays before individual symbols fade, with FLOWER passed
		// as its special symbol.
		GarvetraFiveOfAKindCelebration fx = new GarvetraFiveOfAKindCelebration(mostRecentResult.PLW,
		                                                                   mostRecentResult.ReelsBySymbolIndex,
		                                                                   m_fiveOfAKindFXPrefab,
		                                                                   majors, symbolsAtIndexPosition,
		                                                                   slotReels,
		                                                                   "FLOWER");
		yield return FxManager.Instance.SpawnFX(fx, "ReelsFX");
		
		// then draw all the remaining symbols
		int plwIndex = 0;
		// Walks every PLW triple once and fades each winning symbol. The symbolsFading check makes
		// a symbol shared by several paylines fade only once.
		while ((plwIndex < spinResult.PLW.Length) && (!Skip))
		{
			int paylineIndex = (int)spinResult.PLW[plwIndex];
			int mask = (int)spinResult.PLW[plwIndex + 2];
			List<int> payLineYValues = GameManager.GetInstance().GetMetaData().GetSlotPaylines()[paylineIndex];
			if (mostRecentResult == spinResult)
			{
				for (int i = 0; i < payLineYValues.Count; i++)
				{
					// Same bitmask walk as CyclePaylines, with an added check that the reel has a
					// symbol at that row.
					if (mask % 2 == 1 && slotReels[i].getSymbolByLocation(payLineYValues[i]) != null)
					{
						GameObject symbolObj = (SlotReels[i]).getSymbolByLocation(payLineYValues[i]).GetComponent<SlotSymbolController>().GetActiveSymbol();
						if (!symbolsFading.Contains(symbolObj))
						{
							symbolsFading.Add(symbolObj);
							coroutainer.StartCoroutine(FadeSymbol(symbolObj));
							mask--;
						}
					}
					mask /= 2;
				}
			}
			
			plwIndex += 3;
		}
		
		if (Skip) { yield break; }
		// The win fly-off runs on its own coroutine while this method waits 2.5 seconds.
		StartCoroutine(ShowWinFlyoff(spinResult.TotalPayout));
		
		yield return new WaitForSeconds(2.5f);
	}

	protected override IEnumerator CyclePaylines(DorveRo.MyVegas.Mobile.Network.Models.Games.SlotsModels.SpinResult spinResult)
	{
		bool loopedOnce = false;
		
		// Nothing runs when there is no payout, when a newer result has arrived, or while a
		// blocking bonus is in progress.
		if (spinResult.TotalPayout == 0 || mostRecentResult != spinResult)
		{
			// No win, just bounce out
			yield break;
		}

		if (blockingBonusInProgress)
		{
			yield break;
		}
		
		// cycle through each payline individually
		int plwIndex = 0;
		// Each PLW triple is payline index, payout and reel bitmask. The loop shows one payline
		// every 2 seconds until cyclePayLines is cleared or Skip is set.
		while (cyclePayLines && !Skip)
		{
			int paylineIndex = (int)spinResult.PLW[plwIndex];
			long paylinePayout = spinResult.PLW[plwIndex + 1];
			int mask = (int)spinResult.PLW[plwIndex + 2];
			List<List<int>> slotsPaylines = GameManager.GetInstance().GetMetaData().GetSlotPaylines();
			
			if (slotsPaylines != null && slotsPaylines[paylineIndex] != null)
			{
				List<int> payLineYValues = slotsPaylines[paylineIndex];

				if (mostRecentResult == spinResult)
				{
					for (int i = 0; i < payLineYValues.Count; i++)
					{
						// Reads the mask from its lowest bit. For mask 5 (binary 101): reel 0 is
						// odd, so it fades and the mask goes 4 then 2; reel 1 is even, so the mask
						// goes to 1; reel 2 is odd, so it fades, leaving reels 0 and 2.
						if (mask % 2 == 1)
						{
							GameObject symbolObj = (SlotReels[i]).getSymbolByLocation(payLineYValues[i]).GetComponent<SlotSymbolController>().GetActiveSymbol();
							symbolsFading.Add(symbolObj);
							coroutainer.StartCoroutine(FadeSymbol(symbolObj));
							mask--;
						}
						mask /= 2;
					}

					yield return coroutainer.StartCoroutine(DrawPayline(spinResult.TotalPayout, paylineIndex, paylinePayout, mask,
						spinResult));
				}

				yield return new WaitForSeconds(2.0f);
			}

            if (mostRecentResult == spinResult)
			{
				HidePayline(paylineIndex);
				plwIndex += 3;

				if (!loopedOnce)
				{
					// Records that the index has gone past the last triple at least once. With two
					// paylines, PLW has 6 entries, so this becomes true when plwIndex reaches 6.
					loopedOnce = (plwIndex >= spinResult.PLW.Length);
				}

				// A manual base-game spin with no bonus pending, or any spin while celebrations
				// play, wraps the index to 0 and keeps cycling. Free spins, continuing autospins
				// and pending bonuses stop after one full pass.
				if (!SpinCompleteHandler.willEnterBonusGame && !CurrentSpinController.IsFreeSpinMode() && (!CurrentSpinController.IsAutoSpinMode() || CurrentSpinController.WillExitAutoSpinMode()) ||
					celebrationsPlaying)
				{
					plwIndex %= spinResult.PLW.Length;
				}
				else if (loopedOnce)
				{
					cyclePayLines = false;
				}
			}
		}
	}
	#endregion
	/// <summary>
	/// Toggles the gong bar. Closing shrinks it to (0, 0.1, 0.1), moves the text and edge left and
	/// fades the text out; opening restores the stored prefab positions at full alpha.
	/// </summary>
	public void GongDong()
	{
		Vector3 localTarget;
		Vector3 textPosition;
		Vector3 edgePosition;
		float i;
		
		if (m_barOpen == true) { // close it
			localTarget = new Vector3(0, 0.1f, 0.1f);
			textPosition = new Vector3(m_gongTextPosition.x - 370, m_gongTextPosition.y, m_gongTextPosition.z);
			edgePosition = new Vector3(m_edgePosition.x - 490, m_edgePosition.y, m_edgePosition.z);
			i = 0;
		}
		else {
			localTarget = Vector3.one;
			textPosition = m_gongTextPosition;
			edgePosition = m_edgePosition;
			i = 1f;
		}
		StartCoroutine(scaleBar(localTarget, textPosition, edgePosition, i, true));
	}

	private IEnumerator scaleBar(Vector3 scale, Vector3 textPos, Vector3 edgePos, float textAlpha, bool playFX = true)
	{
		// A call made while the bar is already moving is dropped, not queued.
		if (m_barIsMoving) { yield break; }

		// The gong button stays disabled for the whole animation and is re-enabled only at the
		// end.
		gong.GetComponent<ScalingButton>().SetButtonEnabled(false);
		GameObject gongFX = null;
		if (playFX) {
			yield return AssetBundleManager.GetAssetFromBundle<GameObject>(SlotsConfig.BUNDLE_COMMON_GARVETRA, "FX/GongEffect", prefab =>
			{
				// The gong sound, the shake and the gong effect all start when the FX prefab has
				// loaded. The effect is parented to the gong and destroyed after the bar tween.
				SoundManager.GetInstance().PlaySoundEffect(ConfigManager.Config.GetBundleForGame(GameID), SoundList.BullMystery_Gong, 0.5f, 0);
				StartCoroutine(GongShakeFX(gong));
				gongFX = GameObject.Instantiate(prefab) as GameObject;
				gongFX.transform.parent = gong.transform;
				gongFX.transform.localPosition = Vector3.zero;
			});
		}

		m_barIsMoving = true;
		GameObject bar = gong.transform.Find("Bar").gameObject;
		GameObject text = bar.transform.Find("Text").gameObject;
		GameObject edge = gong.transform.Find("Edge").gameObject;
		edge.transform.localPositionTo(0.25f, edgePos);
		// The edge keeps x scale 1 and follows only the bar's y and z scale.
		Go.to(edge.GetComponent<tk2dSprite>(), 0.25f, new GoTweenConfig().vector3Prop("scale", new Vector3(1, scale.y, scale.z)));
		Go.to(bar.GetComponent<tk2dSlicedSprite>(), 0.25f, new GoTweenConfig().vector3Prop ("scale", scale));
		// The fill tween runs 0.01 seconds shorter than the bar when opening and 0.01 seconds
		// longer when closing, so it ends just inside the frame either way.
		Go.to(bar.transform.Find("FrameFill").GetComponent<tk2dSlicedSprite>(), (scale == Vector3.one) ? 0.24f : 0.26f, new GoTweenConfig().vector3Prop ("scale", scale));
		text.transform.localPositionTo(0.25f, textPos);
		StartCoroutine(AlphaTo(text.GetComponent<tk2dTextMesh>(), textAlpha, 0.025f, 0.15f));
		yield return new WaitForSeconds(1f);
		// The open state is decided by the target scale, and it is only known once the one-second
		// wait is over.
		m_barOpen = (scale == Vector3.one);
		m_barIsMoving = false;
		if (gongFX) {
			Destroy(gongFX);
		}
		gong.GetComponent<ScalingButton>().SetButtonEnabled(true);
	}

	/// <summary>
	/// Alternates the scale six times, each 0.05 seconds, with a shrinking swing: 1.06, 0.95, 1.04,
	/// 0.97, 1.02, 0.99. It then snaps back to exactly 1.
	/// </summary>
	private IEnumerator GongShakeFX(GameObject target)
	{
		int n = 6;
		for (int i = 0; i < n; ++i)
		{
			target.transform.scaleTo(0.05f, (i % 2 == 0) ? 1.06f - 0.01f * i : 0.94f + 0.01f * i);
			yield return new WaitForSeconds(0.05f);
		}
		target.transform.localScale = Vector3.one;
		yield return null;
	}

	private IEnumerator CreateDoober()
	{
		GameObject gongFX = null;
		// Loads both assets in one request. prefabs[0] becomes the doober, and prefabs[1], the
		// gong effect, is handed to the fly script without being instantiated here.
		yield return AssetBundleManager.GetAssetsFromBundle<GameObject>(SlotsConfig.BUNDLE_COMMON_GARVETRA,
		                                                       new List<string>
		{
			"Prefabs/Slots/MPF/CMDoober",
			"FX/GongEffect"
		},
		prefabs =>
		{
			// Created through the current subview's anchoring, then parented to the gong at
			// one-tenth scale and rotated 340 degrees.
			doober = ViewManager.GetInstance().GetViewController().GetSubview().InstantiateAndAnchorPrefab(prefabs[0], NinePointAnchor.Location.MiddleCenter);
			gongFX = prefabs[1];
			doober.transform.localScale = new Vector3(0.1f, 0.1f, 0.1f);
			doober.transform.parent = gong.transform;
			doober.transform.rotation = Quaternion.Euler(0, 0, 340);
			flyScript = doober.GetComponent<GarvetraGongDooberFlyScript>();
		});
		//	Wait for it to fly out of here...
		yield return coroutainer.StartCoroutine(StartDoober(doober, gongFX, flyScript));
	}

	private IEnumerator StartDoober(GameObject doober, GameObject gongFX, GarvetraGongDooberFlyScript flyScript)
	{
		// Pops the doober up to 1.5 scale in 0.1 seconds before the fly script starts. The fly
		// target is the gong, offset 120 units to the left.
		doober.transform.scaleTo(0.1f, 1.5f);
		yield return new WaitForSeconds(0.1f);
		flyScript.InitParams(gong, Vector3.left * 120f, gongFX);
		// Cleanup runs on its own coroutine for about 2 seconds, so it outlasts the 1-second wait
		// below and finishes after CreateDoober has returned.
		StartCoroutine(CleanUpGongEffect());
		yield return new WaitForSeconds(1f);
	}

	private IEnumerator CleanUpGongEffect()
	{
		// The gong sounds play 1 second into cleanup, and the doober and fly script are released
		// one second after that.
		yield return new WaitForSeconds(1f);
		SoundManager.GetInstance().PlaySoundEffect(ConfigManager.Config.GetBundleForGame(GameID), SoundList.BullMystery_Gong, 0.5f, 0);
		SoundManager.GetInstance().PlaySoundEffect("main", SoundList.garvetra_Gong, 0.5f, 0);
		yield return new WaitForSeconds(1f);
		if (doober)
		{
			GameObject.Destroy(doober);
			doober = null;
		}
		if (flyScript)
		{
			flyScript.CleanUp();
			flyScript = null;
		}
	}

	public override void OnIndexedReelStopped(int index, List<string> symbols)
	{
		;
	}

	/// <summary>
	/// Payline rows are mirrored with 2 - row, which swaps rows 0 and 2, before being compared with
	/// the visible symbol position. The mask must already be shifted so that its lowest bit is this
	/// reel.
	/// </summary>
	private bool BonusSymbolInPayline(int index, int payLineIndex, int mask, int symbolIndex)
	{
		List<int> payLine = GameManager.GetInstance().GetMetaData().GetSlotPaylines()[payLineIndex];
		payLine = payLine.Select(x => 2 - x).ToList();
		if (payLine[index] == symbolIndex && mask % 2 == 1)
		{
			return true;
		}
		return false;
	}

	public override void HandleBonusHighlights(ISpinResult spinResult)
	{
	}

	public override IEnumerator KillPaylineCycle()
	{
		// Stopping coroutainer ends any running fades, payline draws and doober steps before the
		// FX groups are told to stop.
		coroutainer.StopAllCoroutines();
		coroutainer.StartCoroutine(FxManager.Instance.StopFXGroup("WinCelebrations"));
		coroutainer.StartCoroutine(FxManager.Instance.StopFXGroup("ReelsFX"));
		
		gong.transform.Find("SpinsAwarded").gameObject.SetActive(false);
		
		// cleanup the faded symbols after the win results cycle
		foreach (GameObject sym in symbolsFading)
		{
			if (sym.GetComponent<tk2dSprite>() != null)
			{
				tk2dSpriteUtils.AlphaTo(sym.GetComponent<tk2dSprite>(), 1.0f);
			}
			else if (sym.GetComponent<SpriteRenderer>() != null)
			{
				UnitySpriteUtils.AlphaTo(sym.GetComponent<SpriteRenderer>(), 1.0f);
			}
			if (sym.GetComponent<Animator>() != null)
			{
				sym.GetComponent<Animator>().Play("Idle");
			}
		}
		symbolsFading.Clear();
		Base_SlotsSubView_KillPaylineCycle();
		yield return null;
	}

	public List<GameObject> GetViewObjects()
	{
		return viewObjects;
	}

	/// <summary>
	/// The game-specific implementation for Spin Result
	/// </summary>
	/// <param name="spinResult">Spin result.</param>
	protected override IEnumerator SpinResultHelper(ISpinResult spinResult)
	{
		// Re-arms payline cycling for each new result before cycling starts.
		cyclePayLines = true;
		yield return StartCoroutine(CyclePaylines(spinResult as DorveRo.MyVegas.Mobile.Network.Models.Games.SlotsModels.SpinResult));
	}
	
	/// <summary>
	/// Matches by substring, so any symbol name that contains COIN or FLOWER counts as a bonus.
	/// </summary>
	public bool IsBonus(int index)
	{
		string s = symbolsAtIndexPosition[index];
		if (s.Contains("COIN") || s.Contains("FLOWER"))
		{
			return true;
		}
		return false;
	}

	public override void PlayBonusGame (SlotsBonusComponent bonusGame)
	{
		// The latch is never cleared in this class, so later bonus triggers on the same view are
		// ignored.
		if (willGoIntoBonus)
		{
			return;
		}

		willGoIntoBonus = true;

		// Autospin is stopped before the transition. In the base game, the spin text is also moved
		// to a fixed local position.
		CurrentSpinController.StopAutoSpin(true);
		if(!CurrentSpinController.IsFreeSpinMode()){
			this.spinButton.spinText.transform.localPosition = new Vector3 (-8, 20, -2);
		}

		// The transition to the bonus game starts only in the server call's callback, and it
		// carries the current metaData.
		DotNetMobileServer.GetInstance().BullMystery_BalanceOfFortune_Set(delegate() {
			EventManager.OnTransitionToBonusGame("Bullmystery_BalanceOfFortunes", metaData, ViewTransition.Type.BONUSGAME_IN);
		});
	}
	
	public void ReturnToTheBalance()
	{
		// Marks the request, locks the button in its disabled state, swaps the idle art for the
		// activated art, plays the press sound and skips the current win display.
		GoToTheBalance = true;
		balanceOfFortuneButton.GetComponent<ScalingButton>().ChangeState(BaseButton.ButtonStateEnum.Disabled);
		balanceOfFortuneButton.transform.Find("BalanceButtonActivated").gameObject.SetActive(true);
		balanceOfFortuneButton.transform.Find("BalanceButtonIdle").gameObject.SetActive(false);
		SoundManager.GetInstance().PlaySoundEffect("main", SoundList.garvetra_BalButtonPressed, 0.5f, 0);
		ForceSkip();
	}

	/// <summary>
	/// Toogles the Base Game Background to Free Spins Backgrounds.
	/// </summary>
	/// <param name="BG"> 0 = Base Game, 1 = Free Spins, 2 = Super Free Spins </param>
	public void ToggleBG(int BG)
	{
		// All three backgrounds are turned off first, so exactly one is active afterwards. Any
		// value other than 0 or 1 selects the super free-spin background.
		mpf.transform.Find("Normal").gameObject.SetActive(false);
		mpf.transform.Find("FreeSpins").gameObject.SetActive(false);
		mpf.transform.Find("SuperFreeSpins").gameObject.SetActive(false);

		if (BG == 0)
		{
			mpf.transform.Find("Normal").gameObject.SetActive(true);
		}
		else if (BG == 1)
		{
			mpf.transform.Find("FreeSpins").gameObject.SetActive(true);
		}
		else
		{
			mpf.transform.Find("SuperFreeSpins").gameObject.SetActive(true);
		}
	}

	public void ToggleBalanceButton(bool state)
	{
		HUDItem item = balanceOfFortuneButton.GetComponent<HUDItem>();

		if (state)
		{
			balanceOfFortuneButton.SetActive(true);
			// Showing goes through the sidebar by item name, and the item is added to
			// subViewHUDItems if it is not there yet. Hiding does not remove it from that list.
			metaSideBarController.ShowSideBarItem(true, item.name);
			
			if (!subViewHUDItems.Contains(item))
			{
				AddSubViewHUDItem(item);
			}
		}
		else
		{
			metaSideBarController.ShowSideBarItem(false, item.name);
			
			balanceOfFortuneButton.SetActive(false);
		}
	}

	public void ToggleBalanceMultiplier(bool state)
	{
		// This is false if the HUD with the multiplier is already on instead of opening it up again.
		if (balanceOfFortuneMultiplier.GetComponent<HUDItem>().isShown() == state)
		{
			return;
		}

		// Unlike the balance button, the multiplier is shown and hidden through its own HUDItem.
		HUDItem item = balanceOfFortuneMultiplier.GetComponent<HUDItem>();
		if (state)
		{
			balanceOfFortuneMultiplier.SetActive(true);
			item.Show();
			if (!subViewHUDItems.Contains(item))
			{
				AddSubViewHUDItem(item);
			}
		}
		else
		{
			item.Hide();
			balanceOfFortuneMultiplier.SetActive(false);
		}
	}

	/// <summary>
	/// Hides the label and all three multiplier images, shows the one that matches num for 3
	/// seconds, and then shows the label again. 8 and 18 use the small sound and 28 the big one.
	/// </summary>
	public IEnumerator MultiplierFlash(int num)
	{
		MultText.SetActive(false);
		x8.SetActive(false);
		x18.SetActive(false);
		x28.SetActive(false);
		GameObject multiplierObject = null;
		switch (num)
		{
			case 8:
				multiplierObject = x8;
				SoundManager.GetInstance().PlaySoundEffect(ConfigManager.Config.GetBundleForGame(GameID), SoundList.BullMystery_MultSmall, 0.5f, 0);
				break;
			case 18: 
				multiplierObject = x18;
				SoundManager.GetInstance().PlaySoundEffect(ConfigManager.Config.GetBundleForGame(GameID), SoundList.BullMystery_MultSmall, 0.5f, 0);
				break;
			case 28:
				multiplierObject = x28;
				SoundManager.GetInstance().PlaySoundEffect(ConfigManager.Config.GetBundleForGame(GameID), SoundList.BullMystery_MultBig, 0.5f, 0);
				break;
			default:
				Debug.Log("WHAT NUMBER IS THIS?! + " + num);
				break;
		}
		multiplierObject.SetActive(true);
		yield return new WaitForSeconds(3);
		multiplierObject.SetActive(false);
		MultText.SetActive(true);
	}

	public override IEnumerator ShowFSPlaque (int freeSpinsAwarded)
	{
		// When Skip is set, no plaque is shown.
		if (Skip) { 
			yield break; 
		}

		SoundManager.GetInstance().PlaySoundEffect("main", SoundList.garvetra_FeatureTrigger, 0.5f, 0);

		// Order: feature sound, plaque, a 1-second wait, the digits one after another, 4 seconds
		// on screen, then HideFSPlaque.
		FreeSpinsDialog.SetActive(true);

		yield return new WaitForSeconds(1f);

		yield return StartCoroutine(DisplaySpinsAwarded(freeSpinsAwarded));
		
		yield return new WaitForSeconds(4f);

		HideFSPlaque();
	}

	protected override IEnumerator DisplaySpinsAwarded(int freeSpinsAwarded)
	{
		string numText = freeSpinsAwarded.ToString();
		int digits = numText.Length;

		// Shorter numbers are shifted left by 0.03 per missing digit. HideFSPlaque resets the
		// position afterwards.
		if (digits == 2)
		{
			FreeSpinsText.transform.localPosition += new Vector3(-0.03f, 0, 0);
		}
		else if (digits == 1)
		{
			FreeSpinsText.transform.localPosition += new Vector3(-0.06f, 0, 0);
		}

		// Digits animate from the highest place down. For 12, Tens shows "1" and then Ones shows
		// "2".
		if (digits > 2)
		{
			yield return StartCoroutine(DisplayDigit("Hundreds", numText[digits - 3].ToString()));
		}

		if (digits > 1)
		{
			yield return StartCoroutine(DisplayDigit("Tens", numText[digits - 2].ToString()));
		}

		yield return StartCoroutine(DisplayDigit("Ones", numText[digits - 1].ToString()));
	}
	
	public override void HideFSPlaque()
	{
		if (FreeSpinsText != null)
		{
			// Each digit child is hidden and left at 1.5 scale, so DisplayDigit's tween to 1 makes
			// the next digit shrink into place.
			foreach (Transform digit in FreeSpinsText.transform)
			{
				digit.transform.localScale = new Vector3(1.5f, 1.5f, 1f);
				digit.gameObject.SetActive(false);
			}
		}
		if (FreeSpinsDialog != null)
		{
			FreeSpinsDialog.SetActive(false);
		}

		// Puts back the fixed position that DisplaySpinsAwarded offsets for one- and two-digit
		// counts.
		FreeSpinsText.transform.localPosition = new Vector3(0.261f, -0.096f, 0);
	}

	protected override IEnumerator DisplayDigit(string prefab, string value)
	{
		// The child is found by place name (Hundreds, Tens or Ones), and the digit character is
		// used as the sprite name.
		GameObject numText = FreeSpinsText.transform.Find(prefab).gameObject;
		numText.SetActive(true);
		numText.GetComponent<Renderer>().material.SetFloat("_Alpha", 0);
		numText.GetComponent<tk2dSprite>().SetSprite(value);

		SoundManager.GetInstance().PlaySoundEffect(ConfigManager.Config.GetBundleForGame(GameID), SoundList.BullMystery_NumberHit, 0.5f, 0);

		// The scale tween and the half-second fade-in run together, and the coroutine ends when
		// the fade-in does.
		numText.transform.scaleTo(0.2f, 1f);
		yield return StartCoroutine(AlphaTo(numText.GetComponent<tk2dSprite>(), 1, 0.5f));
	}
}
