/*
 * Builds and runs the Unity slot view for a five-reel, 45-line game. PrepareView loads bundles,
 * reel strips, the background (MPF) and the reels, then picks the regular or free-spin controller
 * from the restored state. Each spin goes through StopSpin (remaps, staggered reel stops, nudges)
 * and OnSpinStopped per reel, then through win presentation: five-of-a-kind FX, symbol fades, and
 * payline cycling for regular (PLW) and sparkle (SparklePLW) wins. The fades and FX run on the
 * FxCoroutainer attached to the MPF. KillPaylineCycle, SkipButtonPressed and FastForward use Skip,
 * cyclePayLines, celebrationsPlaying and symbolsFading to stop those loops and restore the
 * symbols.
 */
using UnityEngine;


using System.Linq;
using System.Collections;
using System.Collections.Generic;
using DorveRo.MyVegas.Mobile.Network.Models.Games.Garvetra;
using DorveRo.MyVegas.Mobile.Network.Models.Games.Slots.Components;
using InstantFreeSpinsModel = DorveRo.MyVegas.Mobile.Network.Models.Games.Slots.Components.InstantFreeSpinsModel;
using SolsticeCelebrationSlotsModels = DorveRo.MyVegas.Mobile.Network.Models.Games.Garvetra.SolsticeCelebrationSlotsModels;

public class SolsticeCelebrationSlotSubView : SlotsSubView 
{

	// Constants
	private const float OPENING_ANIMATION_DELAY = 0.25f; // Amount of time to wait before allowing auto spin after opening animation starts
	/// <summary>
	/// Reel count returned by NumReels; BuildSlotReels and every per-reel loop below are sized from
	/// it through slotReels.
	/// </summary>
	private const int NUMBER_OF_REELS = 5;
	private const int SYMBOLS_PER_REEL = 13;

	private const float SYMBOL_HEIGHT = 330f;	// Height of the symbols
	// Variables
	public bool SparkleHappened;

	/// <summary>
	/// Holds the running CycleSparklePaylines enumerator so Base_SlotsSubView_KillPaylineCycle can
	/// stop that exact coroutine; it stays null until StartSparklePaylineCycle runs.
	/// </summary>
	private IEnumerator SparkleCyclePaylineIE;

	/// <summary>
	/// Number of stopped reels, counted from reel 0, whose stopped symbols were all INNER. It picks
	/// the numbered sparkle sound clip and is reset when reel 0 stops.
	/// </summary>
	private int sparkleSymbolsFound;

	public override List<string> GetBundleDependencies()
	{
		// Adds this game's bundles to the base list. The game bundle name is resolved through the
		// config rather than fixed here.
		List<string> dependencies = base.GetBundleDependencies();
		dependencies.AddRange(new List<string>() { "main", SlotsConfig.BUNDLE_COMMON_GARVETRA, SlotsConfig.BUNDLE_COMMON_SYMBOLS, ConfigManager.Config.GetBundleForGame("SolsticeCelebration") });
		return dependencies;
	}

	// Setup the available symbols on each reel
	protected override void SetupAvailableSymbolsPerReel() 
	{
		// All five reels offer the same twelve symbols. majors lists the symbols the
		// five-of-a-kind celebrations treat as major, and SingularSymbols holds every symbol
		// except WOMAN.
		AvailableSymbolsPerReel = new string[][]
		{
			new string[]{ "NINE", "TEN", "J", "Q", "K", "A", "SUN", "GEM", "HORSE", "BUTTERFLY", "FLOWER", "WOMAN"},
			new string[]{ "NINE", "TEN", "J", "Q", "K", "A", "SUN", "GEM", "HORSE", "BUTTERFLY", "FLOWER", "WOMAN"},
			new string[]{ "NINE", "TEN", "J", "Q", "K", "A", "SUN", "GEM", "HORSE", "BUTTERFLY", "FLOWER", "WOMAN"},
			new string[]{ "NINE", "TEN", "J", "Q", "K", "A", "SUN", "GEM", "HORSE", "BUTTERFLY", "FLOWER", "WOMAN"},
			new string[]{ "NINE", "TEN", "J", "Q", "K", "A", "SUN", "GEM", "HORSE", "BUTTERFLY", "FLOWER", "WOMAN"}
		};

		majors = new List<string>{	
			"SUN", 
			"GEM",
			"HORSE",
			"BUTTERFLY",
			"FLOWER"
		};

		SingularSymbols = new string[] { "NINE", "TEN", "J", "Q", "K", "A", "SUN", "GEM", "HORSE", "BUTTERFLY", "FLOWER" };

	}

	public override string GameName()
	{
		return "SolsticeCelebration";
	}

	protected override int NumReels()
	{
		// Must match the reel count the reel strips and PLW masks use: masks are decoded one bit
		// per reel.
		return NUMBER_OF_REELS;
	}

	public override float SymbolHeight()
	{
		return 295f;
	}

	public override void OnSpinStart()
	{
		Skip = false;
		SparkleHappened = false;
	}

	public override void OnSpinStopped(int index, List<int> symbolIndicies, float delayTime)
	{
		// Converts the stopped reel's symbol indices to names through symbolsAtIndexPosition, so
		// every index must be inside that list.
		var list = symbolIndicies.Select(x => symbolsAtIndexPosition[x]).ToList();

		// Pans the reel-stop audio from left to right by reel: index 0 gives (-0.5+0)*2 = -1,
		// index 2 gives 0, index 4 gives (-0.5+1)*2 = 1.
		SoundManager.GetInstance().GetComponent<AudioSource>().panStereo = (-0.5f + (index * 0.25f)) * 2f;
		// Sparkle bonus Game

		if (index == 0)
		{
			// Reel 0 always stops first in StopSpin's loop, so resetting here starts a fresh count
			// for each spin.
			sparkleSymbolsFound = 0;
		}

		// Stays true only if every symbol on this reel is INNER. An empty list also leaves it
		// true, because the loop never runs.
		bool bonusHit = true;
		foreach(string symbol in list)
		{
			if(symbol != "INNER")
			{
				bonusHit = false;
				break;
			}
		}
		
		// Sparkle Does not have enough symbols for an actual SolsticeCelebration
		if(index == 4 && sparkleSymbolsFound == 0)
		{
			// The last reel can't add the first count: with no earlier reel all INNER, reel 4
			// alone plays no sparkle sound.
			bonusHit = false;
		}

		if(bonusHit)
		{
			sparkleSymbolsFound++;
			// The clip name takes the running count, so the first qualifying reel plays
			// "..._DASS01", the second "..._DASS02", and so on.
			SoundManager.GetInstance().PlaySoundEffect(ConfigManager.Config.GetBundleForGame("SolsticeCelebration"), "Audio/SolsticeCelebration_DASS0" + sparkleSymbolsFound,0.3f,0);
		}

		// The generic reel-stop sound plays for every reel, whether or not the sparkle check
		// passed, delayed by the caller's delayTime.
		SoundManager.GetInstance().PlaySoundEffect("main", SoundList.garvetra_ReelStop, 0.3f, delayTime, false, false);

		// End Sparkle Bonus Game

	}

	override protected void preloadSoundFiles()
	{
		// Caches win clips 1 through 24. The index is padded to two digits, so clip 5 becomes
		// "audio/garvetra_Win_05" and clip 12 "audio/garvetra_Win_12".
		for(int clipIndex = 1; clipIndex < 25; clipIndex++)
		{
			SoundManager.GetInstance().CacheSoundEffect("main", "audio/garvetra_Win_" + (clipIndex < 10 ? "0" : string.Empty) + clipIndex);
		}
		SoundManager.GetInstance().CacheSoundEffect("main", SoundList.garvetra_ReelStop);
		SoundManager.GetInstance().CacheSoundEffect("main", SoundList.garvetra_hitP1);
		SoundManager.GetInstance().CacheSoundEffect("main", SoundList.garvetra_hitP2);
	}

	public override void OnSpinComplete()
	{
	}

	protected override List<string> GetAdditionalGenericMessages()
	{
		return new List<string>()
		{
		  "2 or more LADY trigger the Feature",
		  "Play 30 Lines. Press Spin to Play",
		  "Bet MAX to Win More!"
		};
	}

	public override IEnumerator PrepareView()
	{
		// The same metadata is cast to this game's model so the restored SlotsState can seed the
		// initial state before any view objects exist.
		var metaData = (DorveRo.MyVegas.Mobile.Network.Models.Games.Garvetra.SolsticeCelebrationGameModels.MetaData)GameManager.GetInstance().GetMetaData();
		SetInitialState(metaData.SlotsState);

		// Setup the view with all the currently available symbols
		NUMBER_OF_PAYLINES = 45;
		// NUMBER_OF_PAYLINES is set before the symbol setup and must agree with the 45 used in
		// GetSpinCost.
		SetupAvailableSymbolsPerReel();

		// Register for lock/unlock events
		EventManager.LockView += OnLockView; 
		// Both lock handlers are attached on every PrepareView call, so the view subscribes once
		// per preparation.
		EventManager.UnlockView += OnUnlockView;
		
		// Store the metadata so we can use it later.
		this.metaData = GameManager.GetInstance().GetMetaData();

		// Progressive, adventure and bingo setup each finish before the reel-strip JSON loads,
		// because the coroutines are awaited one after another.
		yield return StartCoroutine(SlotsMetaControllers.GetInstance().SlotsProgressiveController.PrepareProgressiveForView(this,"prefabs/Dialogs/Meta/ProgressivePlatform/ProgressiveSubsymbol"));
		yield return StartCoroutine(SlotsMetaControllers.GetInstance().AdventureController.PrepareAdventureForView(this));
		yield return StartCoroutine(SlotsMetaControllers.GetInstance().BingoCtrl.PrepareBingoControllerForSlotsGameView(GameID));	

		// Get the Json data for the Reel Strips

		yield return StartCoroutine(LoadReelStripJsonConfig());

		// Starts with an empty looping-message list; GetAdditionalGenericMessages supplies this
		// game's extra lines.
		GenericLoopingMessages = new List<string>();

		//Build the MPF (background)
		yield return StartCoroutine(BuildMPF());

		// One vertical offset per reel, 20 units each. BuildSlotReels indexes this list by reel,
		// so it needs an entry for each of the five reels.
		List<float> SolsticeCelebrationReelYOffsets = new List<float>();
		SolsticeCelebrationReelYOffsets.Add(20f);
		SolsticeCelebrationReelYOffsets.Add(20f);
		SolsticeCelebrationReelYOffsets.Add(20f);
		SolsticeCelebrationReelYOffsets.Add(20f);
		SolsticeCelebrationReelYOffsets.Add(20f);

		//Build the game view giving the reel spacing
		yield return StartCoroutine(BuildGameView(mpf.transform, 
		                                          reelsXOffset - 50,
		                                          reelsYOffset,
												  350, 
		                                          SolsticeCelebrationReelYOffsets));
			
		// The spin button must exist before InitializeSpinControllers, which may write the
		// free-spin count onto it.
		yield return StartCoroutine(CreateSpinButton("main", "Prefabs/Widgets/SpinButton"));

		// Somehow we need to determine which SpinController we should be using
		InitializeSpinControllers((DorveRo.MyVegas.Mobile.Network.Models.Games.SlotsModels.State)metaData.SlotsState);
		// Runs after InitializeSpinControllers has set CurrentSpinController, so the controller
		// chosen for restored free spins is the one activated.
		ActivateSpinControllers();
		
		SetInitialMPFScale();

		// Sets the starting ticker text, which is also the first line of
		// GetAdditionalGenericMessages.
		popsicle.SetMessage("2 or more LADY trigger the Feature");
		
		// Marks setup finished only after every awaited load above has completed.
		InitializationHasCompleted();
	}

	public override long GetSpinCost()
	{
		// Cost is the per-line wager across all 45 lines: a wager of 10 per line costs 450.
		return popsicle.GetWagerPerLine() * 45;
	}

	public override void InitializeSpinControllers(DorveRo.MyVegas.Mobile.Network.Models.Games.SlotsModels.State slotsState)
	{
		// Replaces any earlier list. Both controllers are built from the same restored state, and
		// the regular one is the default.
		SpinControllers = new List<ISpinController>();
		
		var regularSpinController = AddSpinController<SolsticeCelebrationSlotsSpinController>(slotsState);
		var freeSpinController = AddSpinController<SolsticeCelebrationFreeSpinController>(slotsState);  
		CurrentSpinController = regularSpinController;

		// Restored free-spin state with spins remaining starts the view on the free-spin
		// controller, and the spin button shows the remaining count. The spin button must already
		// exist, which is why CreateSpinButton runs before this.
		if (slotsState.FreeSpinState != null && slotsState.FreeSpinState.Length > 0 && slotsState.FreeSpinState[0].NumRemainingFreeSpins > 0) 
		{
			CurrentSpinController = freeSpinController;
			spinButton.SetTypeText("FREE");
			spinButton.SetSpinText("SPINS");
			spinButton.SetAmount(slotsState.FreeSpinState[0].NumRemainingFreeSpins);
		}

		// The completion handler is added as a component on this GameObject and gets a
		// back-reference to the view. CyclePaylines later casts SpinCompleteHandler back to this
		// type to ask BonusTriggered.
		SolsticeCelebrationSpinCompleteHandler handler = gameObject.AddComponent<SolsticeCelebrationSpinCompleteHandler>();
		handler.Initialize(this);
		SpinCompleteHandler = handler;
	}
	
	public override IEnumerator PlayOpeningAnimation()
	{

		// The background reaches its final scale first. The fixed delay then runs before the base
		// opening, which is where auto spin can start.
		yield return StartCoroutine(AnimateMPFToProperScale());	
		
		yield return new WaitForSeconds(OPENING_ANIMATION_DELAY);

		// Call the base now that we have the specific delay implemented
		yield return StartCoroutine(Base_SlotsSubView_PlayOpeningAnimation());

	}

	public override void ShowPaytable()
	{
		// Opens the paytable prefab from the game bundle with an empty callback, so nothing
		// happens when it closes.
		DialogManager.GetInstance().ShowDialogInAssetBundle(ConfigManager.Config.GetBundleForGame(GameID), "prefabs/Paytable/PaytableDialog", d => {} );
	}


	public override void SkipButtonPressed()
	{
		// Skip is set right after disabling the button. The payline, bonus and plaque coroutines
		// below check it and exit at their next check.
		DisableSkip();

		Skip = true;

		// Chips are refreshed when the normal payout is above zero or the sparkle result has any
		// sparkle lines. This requires mostRecentResult to be this game's SpinResult type.
		if (mostRecentResult.TotalPayout > 0 || ((DorveRo.MyVegas.Mobile.Network.Models.Games.Garvetra.SolsticeCelebrationSlotsModels.SpinResult)mostRecentResult).SparklePLW.Any())
		{
			EventManager.OnUpdateChipDisplay(true);
		}
		
		HideFSPlaque();

		// Both branches skip the controller's choreography, but only base-game play raises
		// OnSpinComplete(false) first; free-spin play leaves completion to its controller.
		if (CurrentSpinController.IsFreeSpinMode())
		{
			StartCoroutine(CurrentSpinController.SkipCoreography());
		} 
		else
		{
			SlotsEventManager.OnSpinComplete(false);
			StartCoroutine(CurrentSpinController.SkipCoreography());
		}

		// Turns off the highlight on each reel's full-reel animation. Every reel must have the
		// "FullReelSymbol(Clone)/SymbolHighlightEffectCM" child, or Find returns null and the call
		// throws.
		foreach (SlotReel reel in slotReels)
		{
			reel.transform.Find("FullReelSymbol(Clone)/SymbolHighlightEffectCM").gameObject.SetActive(false);
		}

		// Runs the shared cleanup: fades are reversed, full-reel animations are hidden and both
		// payline cycles are stopped.
		StartCoroutine(KillPaylineCycle());

	}

	public override IEnumerator PlayClosingAnimation()		// Callback after subview is closed
	{
		// Stops all coroutines on whichever controller is active before tearing down FX. The cast
		// follows the mode: regular mode uses SolsticeCelebrationSlotsSpinController, free-spin
		// mode uses SolsticeCelebrationFreeSpinController.
		if (CurrentSpinController.IsFreeSpinMode() == false )
		{
			(CurrentSpinController as SolsticeCelebrationSlotsSpinController).StopAllCoroutines();
		}
		else
		{
			(CurrentSpinController as SolsticeCelebrationFreeSpinController).StopAllCoroutines();
		}
		
		// The two FX groups are stopped one after the other and awaited. Only then are the
		// coroutainer's remaining coroutines (such as fades) stopped.
		yield return coroutainer.StartCoroutine(FxManager.Instance.StopFXGroup("WinCelebrations"));
		yield return coroutainer.StartCoroutine(FxManager.Instance.StopFXGroup("ReelsFX"));
		coroutainer.StopAllCoroutines();
		// Waits one frame after stopping the coroutines and before the base closing runs.
		yield return null;
		// Call the base after the the view is hidden and any completion stuff is done
		yield return Base_SubViewController_PlayClosingAnimation();
	}

	protected IEnumerator BuildMPF()
	{
		// The background prefab comes from the game bundle and is anchored in the middle at z =
		// -50. Both mpf and coroutainer are set inside the callback, so later code that uses them
		// must run after this coroutine finishes.
		yield return AssetBundleManager.GetAssetFromBundle<GameObject>(ConfigManager.Config.GetBundleForGame(GameID), "prefabs/Slots/MPF/SolsticeCelebrationSlotsBG", delegate(GameObject prefab)
		{
			mpf = InstantiateAndAnchorPrefab(prefab, NinePointAnchor.Location.MiddleCenter,new Vector3(0,0,-50));
			
			// Keep track of this view object so we can safely destroy it at the end.
			viewObjects.Add(mpf);
			// The FxCoroutainer sits on the MPF, so fades and FX stops started through it can all
			// be cancelled with one StopAllCoroutines without touching this view's own coroutines.
			coroutainer = mpf.AddComponent<FxCoroutainer>();
		});
	}
	
	protected override IEnumerator BuildGameView(Transform subViewRenderPlaneParent, 
	                                             float xOffset, 
	                                             float yOffset, 
	                                             float reelXSpacing = -657f,
	                                             List<float> specificReelYOffsets = null)
	{

		// The base builds the reels (BuildSlotReels below) using the reelSpacing field; the
		// free-spin and dialog lookups that follow need those objects in place.
		yield return StartCoroutine(Base_SlotsSubView_BuildGameView(subViewRenderPlaneParent, xOffset, yOffset, reelSpacing, specificReelYOffsets));

		// Same restored-state test as InitializeSpinControllers: with free spins left, the ticker
		// is hidden and the free-spin visuals are turned on at load.
		var data = (DorveRo.MyVegas.Mobile.Network.Models.Games.SlotsModels.State)metaData.GetState("SlotsState");
		
		if (data.FreeSpinState != null && data.FreeSpinState.Length > 0 && data.FreeSpinState[0].NumRemainingFreeSpins > 0)
		{
			popsicle.gameObject.SetActive(false);
			ToggleFreeSpins(true);
		}

		// ShowFSPlaque and HideFSPlaque use these two objects. The MPF prefab must contain
		// "FreeSpinsDialog/DialogAnchor/FreeSpinsNum", or Find returns null.
		FreeSpinsDialog = mpf.transform.Find("FreeSpinsDialog").gameObject;
		FreeSpinsText = FreeSpinsDialog.transform.Find("DialogAnchor/FreeSpinsNum").gameObject;

		yield return StartCoroutine(AccumulatorFactory.CreateLoyaltyAccumulator(sidebarController, delegate (GameObject accumulator)
		{
			loyaltyAccumulator = accumulator.GetComponent<LoyaltyBarAccumulator>();
			loyaltyAccumulator.Setup(PlayerProgressManager.GetInstance().loyaltyAccumulatorBalance, PlayerProgressManager.GetInstance().loyaltyIsAvailable);
		}));

		// Paylines are drawn with the ChinaMysteryPayLine type.
		payLineToUse = typeof(ChinaMysteryPayLine);

		// Load the five of a kind effect
		yield return AssetBundleManager.GetAssetFromBundle<GameObject>(SlotsConfig.BUNDLE_COMMON_GARVETRA, "FX/FiveOfAKindEffect", delegate(GameObject prefab)
		{
			// Kept for ShowAllPaylineWin and ShowAllSparklePaylineWin, which hand it to
			// GarvetraFiveOfAKindCelebration.
			m_fiveOfAKindFXPrefab = prefab;
		});
	}
	
	protected override IEnumerator BuildSlotReels(int numberOfReels, 
	                                              float xOffset,
	                                              float yOffset, 
	                                              DorveRo.MyVegas.Mobile.Network.Models.Games.SlotsModels.State slotsState,
	                                              string slotSymbolPrefab = "prefabs/Slots/Reels/SlotSymbol",
	                                              int[][] recoveredReelsBySymbolIndex = null,
	                                              float reelXSpacing = -657f,
	                                              List<float> specificReelYOffsets = null)
	{
		// Fixes the spacing the reel x positions below use; BuildSlotReels does not read the
		// reelXSpacing parameter.
		reelSpacing = 350;

		// asset Load & instantiate slot symbol
		GameObject symbolPrefab = null;
		// One instance of the symbol prefab is the template. All symbol art is parented under it,
		// it is passed to each reel's CreateReel, and it is destroyed at the end.
		yield return AssetBundleManager.GetAssetFromBundle<GameObject>(ConfigManager.Config.GetBundleForGame(GameID), slotSymbolPrefab, delegate(GameObject go) 
		{
			symbolPrefab = UnityEngine.Object.Instantiate(go) as GameObject;
		});

		// load symbols and BG, combine into one symbol
		GameObject bgTmp;
		foreach (string symbol in CommonSymbols)
		{
			// bgTmp is cleared and loaded before its symbol. The symbol callback reparents it, so
			// each symbol gets its own background instance.
			bgTmp = null;
			yield return AssetBundleManager.GetAssetFromBundle<GameObject>(ConfigManager.Config.GetBundleForGame(GameID), "prefabs/Slots/Reels/BG", delegate(GameObject go)
			{
				bgTmp = UnityEngine.Object.Instantiate(go) as GameObject;
			});
			yield return AssetBundleManager.GetAssetFromBundle<GameObject>(SlotsConfig.BUNDLE_COMMON_SYMBOLS, symbol , delegate(GameObject prefab) 
			                                                               {
				//keep reference to original and preserve the order intended
				var original = UnityEngine.Object.Instantiate(prefab) as GameObject;
				// The instance keeps the prefab's name (without "(Clone)"), because the payline
				// code matches active symbols by name, for example "SUN".
				original.name = prefab.name;
				original.transform.parent = symbolPrefab.transform;
				original.transform.localPosition = new Vector3(0, 0, 0);
				original.transform.localScale = new Vector3(1, 1, 1);
				original.SetActive(false);

				// The background sits one unit behind its symbol on z.
				bgTmp.transform.parent = original.transform;
				bgTmp.transform.localPosition = new Vector3(0, 0, 1);

				//Create the secondary symbol in the state where it is applicable
				var secondaryTmp = UnityEngine.Object.Instantiate(original) as GameObject;
				// A second copy of symbol plus background goes under the template's INNER child.
				// That gives the sparkle layer its own full symbol set, which ChangeSparkleSymbol
				// later selects from.
				secondaryTmp.name = original.name;
				secondaryTmp.transform.parent = symbolPrefab.transform.Find("INNER");
				secondaryTmp.transform.localPosition = new Vector3(0, 0, 1);
				secondaryTmp.transform.localScale = new Vector3(1, 1, 1);
				secondaryTmp.SetActive(false);
			});
		}

		// Reel Symbols
		FindSymbolGroupIndices(slotsState);
		// Reel contents come from the recovered layout when one is given; otherwise they come from
		// the restored state alone.
		int[][] reelSymbols;
		if (recoveredReelsBySymbolIndex != null)
		{
			reelSymbols = RepackReelSymbols(ref recoveredReelsBySymbolIndex, ref slotsState);
		} 
		else
		{
			reelSymbols = RepackReelSymbols(ref slotsState);
		}

		List<string> LargeSymbols = new List<string>();
		// Only SUN is marked to finish in front of the reels once a reel stops.
		LargeSymbols.Add("SUN");

		// The reels get their own copy of the index-to-name list.
		var symbols = new List<string>(symbolsAtIndexPosition);
		
		int reelIndex = 0;
		while (reelIndex < numberOfReels)
		{
			var swGo = new GameObject("SlotReel-" + reelIndex);
			swGo.transform.parent = viewAnchors.middleCenter.transform;
			// Reel x = xOffset + reelIndex × reelSpacing: with spacing 350, reel 2 sits at xOffset
			// + 700. y adds that reel's entry from specificReelYOffsets, so the list must have
			// numberOfReels entries.
			swGo.transform.localPosition = new Vector3(xOffset + (reelIndex * reelSpacing), yOffset + specificReelYOffsets[reelIndex], 0);
			
			var sr = swGo.AddComponent<SolsticeCelebrationSlotReel>();
			
			sr.SetReelStripReadIndexStart(Offset_ReelResultIndex);
			
			// Place the Slot Reel in the list
			slotReels[reelIndex] = sr;
			
			// Strips are looked up by name "Reel0" to "Reel4", so the loaded JSON must name them
			// that way.
			ReelStrip reel_strip = ReelStrips.GetStripByName("Reel" + reelIndex.ToString());
			reel_strip.SetSingles(SingularSymbolIndices);
						
			// Create!
			sr.CreateReel(this, symbolPrefab, symbols, reelSymbols[reelIndex].Length, reelIndex, SymbolHeight(), AvailableSymbolsPerReel[reelIndex], 
			              reelSymbols[reelIndex], reel_strip, specificReelYOffsets[reelIndex],256,300);

			// Each symbol's INNER sparkle layer gets its own controller, initialised with the same
			// symbol list and size values (1, 256, 300) as the reel.
			foreach(SlotSymbolController symbol in sr.symbolControllers)
			{
				symbol.transform.Find("INNER").GetComponent<MayanChiefSlotSymbolController>().Initialize(symbols, 1, 256, 300);
			}
			
			sr.SetSymbolsThatFinishInFrontOfReels(LargeSymbols);
			
			// Keep track of this view object so we can safely destroy it at the end.
			viewObjects.Add(swGo);

			reelIndex++;
			
		}

		// Cache the full reel animations
		int reelCount = 0;
		// Runs after all reels exist. Each reel's full-reel animation is loaded and given the
		// shared symbol list, then its first child object is turned off, so the animation starts
		// hidden.
		while (reelCount < numberOfReels)
		{
		   yield return StartCoroutine(slotReels[reelCount].GetFullReelAnimation(ConfigManager.Config.GetBundleForGame(GameID), "FX/FullReelSymbol", 0, -50));
			slotReels[reelCount].FullReelAnimationGO.GetComponent<SlotSymbolController>().Initialize(symbols, 1, 256, 300); 
			slotReels[reelCount].FullReelAnimationGO.GetComponentInChildren<Transform>().gameObject.SetActive(false);
			reelCount++;
		}

		Object.Destroy(symbolPrefab);

	}

	protected override IEnumerator AllPaylineLevelCelebration(string level, long totalWinnings)
	{
		//reserve claim with the chip model
		int claimID = ChipMeter.instance.AddClaim(totalWinnings);			

		// The celebration is told whether the spin was automatic (free-spin or auto-spin mode).
		// The claim id reserved above goes with it, so the chips can be credited when it ends.
		GarvetraWinCelebrations fxParent = new GarvetraWinCelebrations( level, totalWinnings, CurrentSpinController.IsFreeSpinMode() || CurrentSpinController.IsAutoSpinMode(), claimID);
		fxParent.winDialogPrefab = mpf.transform.Find("WinDialog").gameObject;

		// celebrationsPlaying stays true for the whole FX run. Both payline cycles check it to
		// keep looping instead of stopping after one pass.
		celebrationsPlaying = true;
		yield return FxManager.Instance.SpawnFX(fxParent, "WinCelebrations");
		celebrationsPlaying = false;
		
		// int.MinValue from AddClaim means no claim was reserved, so the chip display is refreshed
		// directly instead of the claim being credited.
		if (claimID == int.MinValue)
		{
			EventManager.OnUpdateChipDisplay(true);
		}
		else
		{
			EventManager.OnClaimChips(claimID);
		}

		if ( CurrentSpinController.IsAutoSpinMode() && ! CurrentSpinController.WillExitAutoSpinMode() )
		{
			// During auto spin that isn't about to end, Skip is set so the win presentation
			// doesn't hold up the next automatic spin.
			Skip = true;
		}
		
	}

	public bool isBonusTriggered(ISpinResult spinResult)
	{
		// Returns true on the first instant free-spins component that reports HasTriggered; any
		// other kind of component is ignored.
		foreach (var component in spinResult.BonusComponents)
		{
			if (component is InstantFreeSpinsModel.InstantFreeSpinsSpinResult)
			{
				
				if (((SlotsBonusComponent)component).HasTriggered())
				{
					return true;
				}
			}
		}
		return false;
	}

	public override IEnumerator ShowAllPaylineWin(ISpinResult spinResult)
	{
		DorveRo.MyVegas.Mobile.Network.Models.Games.Garvetra.SolsticeCelebrationSlotsModels.SpinResult castedSpinResult =
			(spinResult as DorveRo.MyVegas.Mobile.Network.Models.Games.Garvetra.SolsticeCelebrationSlotsModels.SpinResult);

		// The remap writes into the spin result's own ReelsBySymbolIndex array, so later readers
		// of that result see the remapped indices too.
		int[][] reelsBySI = castedSpinResult.ReelsBySymbolIndex;


		if (spinResult.ReelsBySymbolIndex.Any() && castedSpinResult.TransformSymbolRemaps.Any() )
		{
			for (int i = 0; i < reelsBySI.Length; i++)
			{				// Reel							
				for (int j = 0; j < reelsBySI[i].Length; j++)
				{			   // Reel row
					// Every cell equal to TransformSymbolRemaps[0] becomes
					// TransformSymbolRemaps[1]: with remaps [12, 6], each 12 on the grid turns
					// into 6. The array needs at least two entries.
					if (reelsBySI[i][j] == castedSpinResult.TransformSymbolRemaps[0])
					{
						reelsBySI[i][j] = castedSpinResult.TransformSymbolRemaps[1];
					}
				}
			}	
		}

		// The five-of-a-kind FX reads its lines from mostRecentResult.PLW but uses the remapped
		// grid built above.
		GarvetraFiveOfAKindCelebration fx = new GarvetraFiveOfAKindCelebration(mostRecentResult.PLW, reelsBySI, m_fiveOfAKindFXPrefab, majors, symbolsAtIndexPosition, slotReels, "SUN"); 
		FxManager.Instance.SpawnFX(fx, "ReelsFX");

		// to wait for the above to finish
		while (FxManager.Instance.FXGroupIsRunning("ReelsFX"))
		{
			// Polls each frame until the ReelsFX group has stopped; only then are its objects
			// cleaned up and the payline fades started.
			yield return null;
		}
		
		if (fx != null)
		{
			StartCoroutine(fx.CleanUp());
		}

		for (int plwIndex = 0; plwIndex < spinResult.PLW.Length && ! Skip; plwIndex += 3)
		{
			// parse through the plw
			int paylineIndex = (int)spinResult.PLW[plwIndex];
			// PLW is a flat list of triples [payline index, payout, reel mask], walked three
			// entries at a time.
			int mask = (int)spinResult.PLW[plwIndex + 2];
			List<int> payLineYValues = GameManager.GetInstance().GetMetaData().GetSlotPaylines()[paylineIndex];

			if (mostRecentResult == spinResult)
			{
				for (int i = 0; i < payLineYValues.Count ; i++)
				{
					// Decodes the mask one bit per reel. Mask 7 (binary 00111) marks reels 0, 1
					// and 2: each odd value is decremented and every value halved, giving 7→3→1→0.
					if (mask % 2 == 1 && SlotReels[i].getSymbolByLocation(payLineYValues[i]))
					{
						GameObject symbolObj = SlotReels[i].getSymbolByLocation(payLineYValues[i]).GetComponent<SlotSymbolController>().GetActiveSymbol();
						// In free-spin mode a winning SUN takes over its reel: the full-reel
						// animation shows SUN, the reel's visible symbols are hidden and the
						// secondary SUN animation starts. KillPaylineCycle turns the symbols back
						// on.
						if (CurrentSpinController is SolsticeCelebrationFreeSpinController && symbolObj.name == "SUN")
						{
							SlotReels[i].FullReelAnimationGO.GetComponent<SlotSymbolController>().SetSymbol(symbolsAtIndexPosition.IndexOf("SUN"), 0, -1);
							
							foreach (var symbol in slotReels[i].getVisibleSymbols())
							{
								symbol.SetActive(false);
							}

							(SlotReels[i] as SolsticeCelebrationSlotReel).SetSecondarySunReelAnimationActive(true);
						}

						// Where a symbol has a sparkle layer, that layer's active symbol is faded
						// instead of the outer object. Each faded object is recorded so
						// KillPaylineCycle or FastForward can restore its alpha.
						if (symbolObj.GetComponent<MayanChiefSlotSymbolController>())
						{
							var sub = symbolObj.GetComponent<MayanChiefSlotSymbolController>().GetActiveSymbol();
							symbolsFading.Add(sub);
							coroutainer.StartCoroutine(FadeSymbol(sub));
						}
						else
						{
							symbolsFading.Add(symbolObj);
							coroutainer.StartCoroutine(FadeSymbol(symbolObj));
						}
						// 		/end fade
						mask--;
					}
					// Shifts to the next reel's bit.
					mask /= 2;
				}
			}
		}

		// A skip leaves without the win flyoff or the 2.5 s hold.
		if (Skip)
		{
			yield break;
		}

		// Sums only the payout field of each triple: lines paying 20 and 30 give a flyoff of 50.
		long normalPaylines = 0;
		for(int i = 0; i < spinResult.PLW.Length; i+= 3)
		{
			normalPaylines+= spinResult.PLW[i+1];
		}

		StartCoroutine(ShowWinFlyoff(normalPaylines));
		yield return new WaitForSeconds(2.5f);
	}

	public IEnumerator ShowAllSparklePaylineWin(DorveRo.MyVegas.Mobile.Network.Models.Games.Garvetra.SolsticeCelebrationSlotsModels.SpinResult spinResult)
	{
		int[][] sparkleReelsBySymbolIndex = spinResult.ReelsBySymbolIndex;

		if (spinResult.PossibleSparkleTransformSymbolRemaps.Any())
		{
			for (int i = 0; i < sparkleReelsBySymbolIndex.Count(); i++)
			{
				// Reel
				if (spinResult.PossibleSparkleTransformSymbolRemaps.First().ElementAt(i).Count() > 0)
				{
					// Each reel with a non-empty remap entry has its whole column overwritten by
					// that entry's first value. The row count comes from reel 0, so every reel is
					// taken to have as many rows as reel 0.
					for (int j = 0; j < sparkleReelsBySymbolIndex[0].Count(); j++)
					{
						sparkleReelsBySymbolIndex[i][j] = spinResult.PossibleSparkleTransformSymbolRemaps.First().ElementAt(i)[0];
					}
				}
			}
		}
		
		// Same FX as the regular path, but fed SparklePLW and the sparkle-remapped grid.
		GarvetraFiveOfAKindCelebration fx = new GarvetraFiveOfAKindCelebration(spinResult.SparklePLW, sparkleReelsBySymbolIndex, m_fiveOfAKindFXPrefab, majors, symbolsAtIndexPosition, slotReels, "SUN");
        FxManager.Instance.SpawnFX(fx, "ReelsFX");
		
		while (FxManager.Instance.FXGroupIsRunning("ReelsFX"))
		{
			yield return null;
		}
		
		if (fx != null)
		{
			StartCoroutine(fx.CleanUp());
		}
		
		long[] PLW = spinResult.SparklePLW;
		
		// Same triple layout and bit decoding as ShowAllPaylineWin. Unlike there, a reel showing
		// its full-reel animation fades that animation instead of the symbol at the payline row.
		for(int plwIndex = 0; plwIndex < PLW.Length && ! Skip; plwIndex += 3)
		{
			int paylineIndex = (int)PLW[plwIndex];
			int mask = (int)PLW[plwIndex + 2];
			List<int> payLineYValues = GameManager.GetInstance().GetMetaData().GetSlotPaylines()[paylineIndex];
			
			if (mostRecentResult == spinResult)
			{
				for (int i = 0; i < payLineYValues.Count; i++)
				{
					if (mask % 2 == 1)
					{
						if (SlotReels[i].FullReelAnimationGO.activeInHierarchy)
						{
							GameObject symbolObj = null;

							// A full-reel SUN is faded as a whole; any other full-reel symbol
							// fades only its "SymbolTransition/FullReelSprite" child.
							if (SlotReels[i].FullReelAnimationGO.GetComponent<SlotSymbolController>().GetActiveSymbol().name == "SUN")
							{
								symbolObj = SlotReels[i].FullReelAnimationGO.GetComponent<SlotSymbolController>().GetActiveSymbol();
							}
							else
							{
								symbolObj = SlotReels[i].FullReelAnimationGO.GetComponent<SlotSymbolController>().GetActiveSymbol().transform.Find("SymbolTransition/FullReelSprite").gameObject;
							}

							symbolsFading.Add(symbolObj);
							coroutainer.StartCoroutine(FadeSymbol(symbolObj));
						}
						else
						{
							GameObject symbolObj = SlotReels[i].getSymbolByLocation(payLineYValues[i]).GetComponent<SlotSymbolController>().GetActiveSymbol();

							if (symbolObj.GetComponent<MayanChiefSlotSymbolController>())
							{
								var sub = symbolObj.GetComponent<MayanChiefSlotSymbolController>().GetActiveSymbol();
								symbolsFading.Add(sub);
								coroutainer.StartCoroutine(FadeSymbol(sub));
							}
							else
							{
								symbolsFading.Add(symbolObj);
								coroutainer.StartCoroutine(FadeSymbol(symbolObj));
							}
						}
	
						mask--;
					}
					mask /= 2;
				}
			}
		}

		if (Skip)
		{
			yield break;
		}

		// The sparkle flyoff is every sparkle line payout plus the first scatter win's chips, if
		// there is one.
		long sparklePayout = 0;
		
		for(int i = 0; i < PLW.Length; i+= 3)
		{
			sparklePayout+= PLW[i+1];
		}

		if (spinResult.PossibleScatterPayWin.Length > 0)
		{
			sparklePayout += spinResult.PossibleScatterPayWin[0].Chips;
		}

		StartCoroutine(ShowWinFlyoff(sparklePayout));
		
		yield return new WaitForSeconds(2.5f);
	}

	protected void ChangeSparkleSymbol(SlotSymbolController ssc, int tsir)
	{
		// Clears the sparkle layer's current index and resets it before setting tsir, so the layer
		// shows only symbol tsir afterwards.
		ssc.transform.Find("INNER").GetComponent<MayanChiefSlotSymbolController>().currentSymbolIndex = -1;
		ssc.transform.Find("INNER").GetComponent<MayanChiefSlotSymbolController>().ResetSymbols();
		ssc.transform.Find("INNER").GetComponent<MayanChiefSlotSymbolController>().SetSymbol(tsir, 0, -1);
	}

	public IEnumerator CycleBonusSymbols(ISpinResult spinResult)
	{
		// this is when scatters get picked up

		CalculateOffset(spinResult);
		// The payout offset is calculated before the scatter reels are read. Reels are taken only
		// from the first scatter win, so a non-null array must have at least one element.
		DorveRo.MyVegas.Mobile.Network.Models.Games.Garvetra.SolsticeCelebrationSlotsModels.PossibleScatterPayWin[] possibleScatterPayWins = 
			(spinResult as DorveRo.MyVegas.Mobile.Network.Models.Games.Garvetra.SolsticeCelebrationSlotsModels.SpinResult).PossibleScatterPayWin;

		SlotReel[] bonusSymbols = null;
		if (possibleScatterPayWins != null)
		{
			bonusSymbols = GetBonusSymbolsFromOutcome((spinResult as DorveRo.MyVegas.Mobile.Network.Models.Games.Garvetra.SolsticeCelebrationSlotsModels.SpinResult).PossibleScatterPayWin[0]);
        }

		// added to flash the bonus symbols and play an ambient sound
		if (bonusSymbols != null)
		{
			// Each scatter reel's necklace sparkle flashes for OPENING_ANIMATION_DELAY (0.25 s)
			// with an orchestra hit numbered by position: the first reel plays
			// "..._ScatterOrchHit01".
			for(int i = 0; i < bonusSymbols.Count(); i++)
			// -> the scatter symbols and play an ambient sound 
			{
				if (Skip)
				{
					yield break;
				}

				if (mostRecentResult == spinResult)
				{
					bonusSymbols[i].FullReelAnimationGO.transform.Find("WOMAN/NecklaceSparkle").gameObject.SetActive(true);
					SoundManager.GetInstance().PlaySoundEffect("main", "audio/garvetra_ScatterOrchHit0" + (i + 1), 0.5f, 0.0f);
					// The flash reuses the opening delay constant, so changing that constant also
					// changes how long each scatter flashes.
					yield return new WaitForSeconds(OPENING_ANIMATION_DELAY); 
					bonusSymbols[i].FullReelAnimationGO.transform.Find("WOMAN/NecklaceSparkle").gameObject.SetActive(false);
				}
			}
		}


		// After a one-second pause every sparkle is turned off again, including one left on by a
		// result change during the flash.
		yield return new WaitForSeconds(1.0f);

		if (bonusSymbols != null)
		{
			for(int i = 0; i < bonusSymbols.Count(); i++)
			{
				bonusSymbols[i].FullReelAnimationGO.transform.Find("WOMAN/NecklaceSparkle").gameObject.SetActive(false);
			}
		}

		if (bonusSymbols != null)
		{
			for (int i = 0; i < bonusSymbols.Count(); i++)
			// shows to which scatter symbols were hit the bonus round
			{
				if (Skip)
				{
					yield break;
				}

				if (mostRecentResult == spinResult)
				{
					// Each scatter reel's WOMAN transition is turned on and faded. It is added to
					// symbolsFading so the kill path restores it.
					bonusSymbols[i].FullReelAnimationGO.transform.Find("WOMAN/SymbolTransition").gameObject.SetActive(true);
					symbolsFading.Add(bonusSymbols[i].FullReelAnimationGO.transform.Find("WOMAN/SymbolTransition").gameObject);
					coroutainer.StartCoroutine(FadeSymbol(bonusSymbols[i].FullReelAnimationGO.transform.Find("WOMAN/SymbolTransition").gameObject));
				}
			}
		}
	}

	SlotReel[] GetBonusSymbolsFromOutcome(DorveRo.MyVegas.Mobile.Network.Models.Games.Garvetra.SolsticeCelebrationSlotsModels.PossibleScatterPayWin possibleScatterPayWin)
	{
		List<SlotReel> reelsContributing = new List<SlotReel>();
		// ReelRowsContributing is read three entries at a time: entries 0, 3, 6… each give a reel
		// index in their first element, and the matching reel is collected.
		for(int i = 0; i < possibleScatterPayWin.ReelRowsContributing.Count(); i +=3)
		{
			reelsContributing.Add(SlotReels[(int)possibleScatterPayWin.ReelRowsContributing[i][0]]);
		}

		return reelsContributing.ToArray();
	}
	
	protected virtual IEnumerator CycleSparklePaylines(DorveRo.MyVegas.Mobile.Network.Models.Games.Garvetra.SolsticeCelebrationSlotsModels.SpinResult spinResult)
	{
		
		bool loopedOnce = false;
		DorveRo.MyVegas.Mobile.Network.Models.Games.Garvetra.SolsticeCelebrationSlotsModels.PossibleScatterPayWin[] possibleScatterWin = spinResult.PossibleScatterPayWin;
		// cyclePayLines is set before the early exits, and the loop runs only while it stays true.
		// Base_SlotsSubView_KillPaylineCycle clears it to end the loop.
		cyclePayLines = true;

		if (spinResult.SparklePLW.Count() == 0 && ! spinResult.PossibleScatterPayWin.Any())
		{
			yield break;
		}
		
		// No sparkle cycling while a blocking bonus is in progress.
		if (blockingBonusInProgress == true )
		{
			yield break;
		}
		
		int plwIndex = 0;
		bool showBonusSymbols = true;

		while (cyclePayLines && ! Skip)
		{
			// The scatter message is shown first. With sparkle lines present the next pass moves
			// on to them. Without any, the loop ends after one message unless a celebration is
			// running, in which case the message repeats every second.
			if (possibleScatterWin != null && possibleScatterWin.Length > 0 && showBonusSymbols)
			{
				if (spinResult.SparklePLW.Count() > 0)
				{
					showBonusSymbols = false;
				}
				else if (! celebrationsPlaying)
				{
					cyclePayLines = false;
				}

				// Only write the message if the popsicle is not already open!
				if (!popsicle.IsOpen())
				{
					// The total adds every sparkle line payout to the spin's TotalPayout:
					// TotalPayout 100 with sparkle lines of 40 and 60 shows "Win: 200".
					long Total = spinResult.TotalPayout;
					for (int i = 0; i < spinResult.SparklePLW.Length; i += 3)
					{
						Total += spinResult.SparklePLW[i + 1];
					}
					popsicle.SetMessage("Win: " + Util.formatNumber(Total) + "   Scatter Pays " + Util.formatNumber(possibleScatterWin[0].Chips));
				}
				
				yield return new WaitForSeconds(1.0f);
			}
			else
			{
				// This branch is reached only with sparkle lines present, because otherwise the
				// first branch keeps running or ends the loop.
				int paylineIndex = (int)spinResult.SparklePLW[plwIndex];
				long paylinePayout = spinResult.SparklePLW[plwIndex + 1];
				int mask = (int)spinResult.SparklePLW[plwIndex + 2];
				List<List<int>> slotsPaylines = GameManager.GetInstance().GetMetaData().GetSlotPaylines();

				// Check for payout and draw payline
				if (slotsPaylines != null && slotsPaylines[paylineIndex] != null)
				{
					// Fades the masked reels as ShowAllSparklePaylineWin does, except that a SUN
					// full-reel animation fades its "SymbolTransition" child. A reel with no
					// symbol at the payline row is passed over.
					List<int> payLineYValues = slotsPaylines[paylineIndex];

					for (int i = 0; i < payLineYValues.Count ; i++)
					{
						if (mask % 2 == 1)
						{
							if (SlotReels[i].FullReelAnimationGO.activeInHierarchy)
							{
								GameObject symbolObj = null;
								
								if (SlotReels[i].FullReelAnimationGO.GetComponent<SlotSymbolController>().GetActiveSymbol().name == "SUN")
								{
									symbolObj = SlotReels[i].FullReelAnimationGO.GetComponent<SlotSymbolController>().GetActiveSymbol().transform.Find("SymbolTransition").gameObject;
								}
								else
								{
									symbolObj = SlotReels[i].FullReelAnimationGO.GetComponent<SlotSymbolController>().GetActiveSymbol().transform.Find("SymbolTransition/FullReelSprite").gameObject;
								}
								symbolsFading.Add(symbolObj);
								coroutainer.StartCoroutine(FadeSymbol(symbolObj));
							}
							else
							{
								if (SlotReels[i].getSymbolByLocation(payLineYValues[i]) != null) 
								{
									GameObject symbolObj = SlotReels[i].getSymbolByLocation(payLineYValues[i]).GetComponent<SlotSymbolController>().GetActiveSymbol();
									
									if (symbolObj.GetComponent<MayanChiefSlotSymbolController>())
									{
										var sub = symbolObj.GetComponent<MayanChiefSlotSymbolController>().GetActiveSymbol();
										symbolsFading.Add(sub);
										coroutainer.StartCoroutine(FadeSymbol(sub));
									}
									else
									{
										symbolsFading.Add(symbolObj);
										coroutainer.StartCoroutine(FadeSymbol(symbolObj));
									}
								}
							}
							// 		/end fade
							mask--;
						}
						
						mask /= 2;
					}

					long Total = spinResult.TotalPayout;
					for (int i = 0; i < spinResult.SparklePLW.Length; i += 3)
					{
						Total += spinResult.SparklePLW[i + 1];
					}
					yield return coroutainer.StartCoroutine(DrawPayline(Total, paylineIndex, paylinePayout ,mask, spinResult));

					yield return new WaitForSeconds(2.0f);
				}

				// If we have skipped anything lets just bail!
				if (mostRecentResult == spinResult)
				{
					// A result that has changed leaves plwIndex where it is, so this result's
					// lines are neither hidden nor advanced.
					HidePayline(paylineIndex);

					// Explicit increment every iteration here so we can check if we'll exit
					plwIndex += 3;
				
					// This check is needed in case if the FSS become active only after the first plw round.
					if (! loopedOnce) 
					{
						// loopedOnce becomes true when the index first passes the end: with two
						// lines (6 entries) the index goes 0→3→6 and loopedOnce is set at 6.
						loopedOnce = plwIndex >= spinResult.SparklePLW.Length;
					}

					// Loop if forever cycle - in case there are no scatters
					if (possibleScatterWin == null && ! CurrentSpinController.IsFreeSpinMode() && (! CurrentSpinController.IsAutoSpinMode() || CurrentSpinController.WillExitAutoSpinMode()) ||
						celebrationsPlaying)
					{
						// && binds tighter than ||, so a running celebration alone keeps wrapping.
						// Otherwise wrapping needs no scatter win, no free-spin mode, and auto
						// spin off or about to end. In every other case the cycle stops after one
						// full pass.
						plwIndex %= spinResult.SparklePLW.Length;
					}
					else
					{
						if (loopedOnce)
						{
							cyclePayLines = false;
						}
					}
				}
			}
		}
	}

	protected override IEnumerator CyclePaylines(DorveRo.MyVegas.Mobile.Network.Models.Games.SlotsModels.SpinResult spinResult)
	{
		bool loopedOnce = false;
		
		// Ends at once for a spin with no winning lines or a result that is no longer the latest.
		if (spinResult.PLW.Count() == 0 || mostRecentResult != spinResult)
		{
			yield break;
		}
		
		int plwIndex = 0;
		while (cyclePayLines && ! Skip)
		{
			// Reads the current [payline, payout, mask] triple. plwIndex stays on a triple
			// boundary because it only moves by 3 and wraps modulo the array length.
			int paylineIndex = (int)spinResult.PLW[plwIndex];
			long paylinePayout = spinResult.PLW[plwIndex + 1];
			int mask = (int)spinResult.PLW[plwIndex + 2];
			
			// Check for payout and draw payline
			List<List<int>> slotsPaylines = GameManager.GetInstance().GetMetaData().GetSlotPaylines();
			if (slotsPaylines != null && slotsPaylines[paylineIndex] != null)
			{
				List<int> payLineYValues = slotsPaylines[paylineIndex];

				if (mostRecentResult == spinResult)
				{
					for (int i = 0; i < payLineYValues.Count ; i++)
					{
						// A masked reel with no symbol at the payline row is passed over, but its
						// bit is still shifted out below.
						if (mask % 2 == 1 && SlotReels[i].getSymbolByLocation(payLineYValues[i]))
						{
							GameObject symbolObj = SlotReels[i].getSymbolByLocation(payLineYValues[i]).GetComponent<SlotSymbolController>().GetActiveSymbol();

							if (symbolObj.GetComponent<MayanChiefSlotSymbolController>())
							{
								var sub = symbolObj.GetComponent<MayanChiefSlotSymbolController>().GetActiveSymbol();
								symbolsFading.Add(sub);
								coroutainer.StartCoroutine(FadeSymbol(sub));
							}
							else
							{
								symbolsFading.Add(symbolObj);
								coroutainer.StartCoroutine(FadeSymbol(symbolObj));
							}

							// 		/end fade
							mask--;
						}
						
						mask /= 2;
					}

					long normalPaylines = 0;
					for(int i = 0; i < spinResult.PLW.Length; i+= 3)
					{
						normalPaylines+= spinResult.PLW[i+1];
					}

					// The ticker shows the sum of all line payouts, not this line's payout.
					popsicle.SetMessage("Win: " + Util.formatNumber(normalPaylines));

					yield return coroutainer.StartCoroutine(DrawPayline(normalPaylines, paylineIndex, paylinePayout ,mask, spinResult));
				}

				// Each line is shown for two seconds after it is drawn, even when a changed result
				// skipped the drawing.
				yield return new WaitForSeconds(2.0f);
			}

			// If we have skipped anything lets just bail!
			if (mostRecentResult == spinResult)
			{
				HidePayline(paylineIndex);

				// Explicit increment every iteration here so we can check if we'll exit
				plwIndex += 3;
				
				// This check is needed in case if the FSS become active only after the first plw round.
				if (! loopedOnce) 
				{
					loopedOnce = plwIndex >= spinResult.PLW.Length;
				}
				// Loop if forever cycle - in case there are no scatters
				if( ! ((SolsticeCelebrationSpinCompleteHandler)this.SpinCompleteHandler).BonusTriggered(spinResult) && ! SparkleHappened &&
				   ! CurrentSpinController.IsFreeSpinMode() && (! CurrentSpinController.IsAutoSpinMode() || CurrentSpinController.WillExitAutoSpinMode()) ||
				   celebrationsPlaying)
				{
					// Keeps looping when a celebration is running, or when no bonus triggered, no
					// sparkle happened, free-spin mode is off and auto spin is off or ending.
					// Otherwise the cycle stops after one full pass.
					plwIndex %= spinResult.PLW.Length;
				}
				else
				{
					if (loopedOnce)
					{
						cyclePayLines = false;
					}
				}
			}
		}
	}

	public override void OnIndexedReelStopped(int index, List<string> symbols) 
	{

	}

	public override IEnumerator StopSpin(int[][] reelsBySymbolIndex, ISpinResult spinResult)
	{
		bool nudgeHappened = false;

		// The result's symbols are repacked before anything reads them.
		RepackReelSymbols(ref spinResult);

		// With a transform remap present, every symbol's sparkle layer is switched to the target
		// index TSIR[1] before the reels stop, so the reels land already showing the remapped
		// inner symbols.
		if ((spinResult as DorveRo.MyVegas.Mobile.Network.Models.Games.Garvetra.SolsticeCelebrationSlotsModels.SpinResult).TransformSymbolRemaps.Count() > 0)
		{
			int[] TSIR = (spinResult as DorveRo.MyVegas.Mobile.Network.Models.Games.Garvetra.SolsticeCelebrationSlotsModels.SpinResult).TransformSymbolRemaps;
			foreach(SlotReel reel in slotReels)
			{
				foreach(SlotSymbolController symbols in reel.symbolControllers)
				{
					ChangeSparkleSymbol(symbols, TSIR[1]);
				}
			}
		}

		// stop all of the reels
		for(int i = 0; i < slotReels.Length; i++)
		{
			// Reels are stopped one at a time, VariableReelStopTime apart. Each reel calls
			// OnSpinStopped when it lands, and that is what moves the sparkle count forward.
			SolsticeCelebrationSlotReel sr = (SolsticeCelebrationSlotReel)slotReels[i];

			// Kick off a coroutine to handle this reel
			StartCoroutine(sr.StopSpin(reelsBySymbolIndex[i], OnSpinStopped));
			
			// The stop alert for each reel goes out in the same order as its stop.
			SendStopAlert(i,reelsBySymbolIndex);
			
			yield return new WaitForSeconds(CurrentSpinController.VariableReelStopTime);
		}

		// make sure they have all finished
		yield return StartCoroutine(WaitForReelSpinCompletion());

		// Play nudges 
		bool PlaySound = true;
		// Nudges start only after every reel has finished stopping. Only the first PossibleNudge
		// entry is used.
		for (int i = 0; i < slotReels.Length; i++)
		{
			SlotReel sr = slotReels[i];
			
			// transform reelsBySymbolIndex into a "queue"
			List<int> tmp = reelsBySymbolIndex[i].ToList();
			LinkedList<int> symbolQueue = new LinkedList<int>();
			foreach(int reel in tmp)
			{
				symbolQueue.AddLast(reel);
			}

			// The result must be this game's SpinResult type, and PossibleNudge must be non-null,
			// for this count check.
			if (((SolsticeCelebrationSlotsModels.SpinResult)spinResult).PossibleNudge.Count > 0)
			{

			// now is where we check for nudges
				int[][] ReelsBySymbolIndexAbove = 
					(((SolsticeCelebrationSlotsModels.SpinResult)spinResult).PossibleNudge.First()).ReelsBySymbolIndexAbove;
				int[][] ReelsBySymbolIndexBelow = 
					(((SolsticeCelebrationSlotsModels.SpinResult)spinResult).PossibleNudge.First()).ReelsBySymbolIndexBelow;
				
				// An "above" entry for a reel nudges it down and a "below" entry nudges it up. An
				// empty entry leaves the reel alone. The latch sound plays once however many reels
				// move.
				if (ReelsBySymbolIndexAbove != null)
				{
					int[] ReelBySymbolIndexAbove = 
						(((SolsticeCelebrationSlotsModels.SpinResult)spinResult).PossibleNudge.First()).ReelsBySymbolIndexAbove[i];
					if (ReelBySymbolIndexAbove.Length > 0)
					{
						nudgeHappened = true;
						if (PlaySound)
						{
							SoundManager.GetInstance().PlaySoundEffect(ConfigManager.Config.GetBundleForGame("SolsticeCelebration"), SoundList.SolsticeCelebration_latch, 0.3f);
							PlaySound = false;
						}
						StartCoroutine(sr.NudgeDownToVisibleIndices(ReelBySymbolIndexAbove));
					}
				}
				
				if (ReelsBySymbolIndexBelow != null)
				{
					int[] ReelBySymbolIndexBelow = 
						(((SolsticeCelebrationSlotsModels.SpinResult)spinResult).PossibleNudge.First()).ReelsBySymbolIndexBelow[i];
					if (ReelBySymbolIndexBelow.Length > 0)
					{
						nudgeHappened = true;
						if (PlaySound)
						{
							SoundManager.GetInstance().PlaySoundEffect(ConfigManager.Config.GetBundleForGame("SolsticeCelebration"), SoundList.SolsticeCelebration_latch, 0.3f);
							PlaySound = false;
						}
						StartCoroutine(sr.NudgeUpToVisibleIndices(ReelBySymbolIndexBelow));
					}
				}
			// nudges end here
			}
		}
		// Waits for the nudge coroutines, which were started without waiting. The extra second
		// after a nudge lets it settle before wins are shown.
		yield return StartCoroutine(WaitForReelSpinCompletion());

		if (nudgeHappened)
		{
			yield return new WaitForSeconds(1.0f);
		}
	}

	public IEnumerator SparkleAnimation(ISpinResult spinResult)
	{    
		IEnumerable<IEnumerable<int[]>> sparkle = (spinResult as DorveRo.MyVegas.Mobile.Network.Models.Games.Garvetra.SolsticeCelebrationSlotsModels.SpinResult).PossibleSparkleTransformSymbolRemaps;

		// Play Sparkle Nudge
		for (int i = 0; i < slotReels.Length; i++)
		{
			// Sparkle nudges use the same above/below mapping as StopSpin's nudges but play no
			// sound and aren't awaited one by one. They run alongside the reveal that follows.
			SlotReel sr = slotReels[i];
			if(((SolsticeCelebrationSlotsModels.SpinResult)spinResult).PossibleSparkleNudge.Count > 0)
			{
				int[][] ReelsBySymbolIndexAbove = ((SolsticeCelebrationSlotsModels.SpinResult)spinResult).PossibleSparkleNudge.First().ReelsBySymbolIndexAbove;
				int[][] ReelsBySymbolIndexBelow = ((SolsticeCelebrationSlotsModels.SpinResult)spinResult).PossibleSparkleNudge.First().ReelsBySymbolIndexBelow;
				if(ReelsBySymbolIndexAbove != null)
				{
					int[] ReelBySymbolIndexAbove = ((SolsticeCelebrationSlotsModels.SpinResult)spinResult).PossibleSparkleNudge.First().ReelsBySymbolIndexAbove[i];
					if(ReelBySymbolIndexAbove.Length > 0)
					{

						StartCoroutine(sr.NudgeDownToVisibleIndices(ReelBySymbolIndexAbove));
					}
				}
				if(ReelsBySymbolIndexBelow != null)
				{
					int[] ReelBySymbolIndexBelow = ((SolsticeCelebrationSlotsModels.SpinResult)spinResult).PossibleSparkleNudge.First().ReelsBySymbolIndexBelow[i];
					if(ReelBySymbolIndexBelow.Length > 0)
					{

						StartCoroutine(sr.NudgeUpToVisibleIndices(ReelBySymbolIndexBelow));
					}
				}
			}
		}
		// A sparkle remap starts the reveal: the background music is faded and the reveal sound is
		// played.
		if (sparkle.Any())
		{
			// here begins the act of doing the domino effect

			StartCoroutine(SoundManager.GetInstance().FadeSoundEffect(SoundList.SolsticeCelebration_BgmFg, 0.0f, 1.0f));
			SoundManager.GetInstance().PlaySoundEffect(ConfigManager.Config.GetBundleForGame("SolsticeCelebration"), SoundList.SolsticeCelebration_Reveal, 0.5f);
			for (int i = 0; i < slotReels.Length; i++)
			{
				SlotReel sr = slotReels[i];
				if (sparkle.First().ElementAt(i).Count() > 0)
				{
					// Each reel with a non-empty entry in the first remap set shows its full-reel
					// animation set to that entry's first symbol index. This is the same choice
					// ShowAllSparklePaylineWin writes into the grid.
					sr.SetFullReelAnimationActive(true, string.Empty);
					sr.FullReelAnimationGO.GetComponent<SlotSymbolController>().SetSymbol(sparkle.First().ElementAt(i)[0], 0, -1);
				}
			}

			yield return StartCoroutine(WaitForReelSpinCompletion());

			// Waits for the reels, then holds three seconds so the reveal can be seen before wins
			// are presented.
			yield return new WaitForSeconds(3);
		}
	}

	public override void HandleBonusHighlights(ISpinResult spinResult)
	{
	}

	public override IEnumerator KillPaylineCycle()
	{

		// Stopping the coroutainer first cancels any fades still running, so the alpha restore
		// below isn't undone by a fade that is still in progress.
		coroutainer.StopAllCoroutines();
		coroutainer.StartCoroutine(FxManager.Instance.StopFXGroup("WinCelebrations"));
		coroutainer.StartCoroutine(FxManager.Instance.StopFXGroup("ReelsFX"));

		foreach (SlotReel reel in slotReels)
		{
			// Hides every full-reel animation and turns the visible symbols back on, undoing the
			// free-spin SUN takeover in ShowAllPaylineWin.
			reel.SetFullReelAnimationActive(false, string.Empty);

			foreach (var symbol in reel.getVisibleSymbols())
			{
				symbol.SetActive(true);
			}
		}

		// Each faded object goes back to full alpha on whichever sprite type it has, and to the
		// "Idle" state if it has an Animator. The list is then cleared so the next spin starts
		// empty.
		foreach(GameObject sym in symbolsFading)
		{
			if (sym.GetComponent<tk2dSprite>() != null)
			{
				tk2dSpriteUtils.AlphaTo(sym.GetComponent<tk2dSprite>(), 1f);
			}
			
			else if (sym.GetComponent<SpriteRenderer>() != null)
			{
				UnitySpriteUtils.AlphaTo(sym.GetComponent<SpriteRenderer>(), 1f);
			}

			if (sym.GetComponent<Animator>() != null)
			{
				sym.GetComponent<Animator>().Play("Idle");
			}

		}
		symbolsFading.Clear();

		// Base_SlotsSubView_KillPaylineCycle finishes the job by clearing cyclePayLines and
		// stopping both cycle coroutines.
		Base_SlotsSubView_KillPaylineCycle();

		yield return null;
	}

	protected override IEnumerator SpinResultHelper(ISpinResult spinResult)
	{
		// CyclePaylines loops only while cyclePayLines is true, so it must be set before the cycle
		// starts.
		cyclePayLines = true;
		yield return StartCoroutine(CyclePaylines(spinResult as DorveRo.MyVegas.Mobile.Network.Models.Games.SlotsModels.SpinResult));
	}

	public IEnumerator StartSparklePaylineCycle(ISpinResult spinResult)
	{
		// No sparkle cycling on a spin that won a progressive.
		if (!MetaControllers.GetInstance().ProgressiveController.progressiveWonOnSpin())
		{
			cyclePayLines = true;
			// The enumerator is saved before it starts so it can be stopped from
			// Base_SlotsSubView_KillPaylineCycle.
			SparkleCyclePaylineIE = CycleSparklePaylines(spinResult as DorveRo.MyVegas.Mobile.Network.Models.Games.Garvetra.SolsticeCelebrationSlotsModels.SpinResult);
			yield return StartCoroutine(SparkleCyclePaylineIE);
		}
	}

	public void FastForward()
	{
		Skip = true;
		// Sets Skip and stops both FX groups. It restores faded symbols the same way
		// KillPaylineCycle does, but leaves symbolsFading filled and the coroutainer running, then
		// disables the spin button.
		coroutainer.StartCoroutine(FxManager.Instance.StopFXGroup("WinCelebrations"));
		coroutainer.StartCoroutine(FxManager.Instance.StopFXGroup("ReelsFX"));
		foreach (GameObject sym in symbolsFading)
		{
			if (sym.GetComponent<tk2dSprite>() != null)
			{
				tk2dSpriteUtils.AlphaTo(sym.GetComponent<tk2dSprite>(), 1f);
			}
			else if (sym.GetComponent<SpriteRenderer>() != null)
			{
				UnitySpriteUtils.AlphaTo(sym.GetComponent<SpriteRenderer>(), 1f);
			}

			if (sym.GetComponent<Animator>() != null)
			{
				sym.GetComponent<Animator>().Play("Idle");
			}

		}

		spinButton.SetButtonEnabled(false);
		
	}

	public bool IsBonus(int index)
	{
		// True when the symbol name at this index contains "CASTLE". The index must be inside
		// symbolsAtIndexPosition.
		string symbolAtIndex = symbolsAtIndexPosition[index];
		
		if (symbolAtIndex.Contains("CASTLE"))
		{
			return true;
		}
		
		return false;
	}


	public override IEnumerator ShowBonusTriggeredAnims(ISpinResult spinResult)
	{
		// Calculate at what indexes bonus symbols have landed.
		foreach (var component in spinResult.BonusComponents)
		{
			if (component is InstantFreeSpinsModel.InstantFreeSpinsSpinResult)
			{
				if (((SlotsBonusComponent)component).HasTriggered())
				{
					// For each triggered instant free-spins component, the ticker is locked, the
					// scatter reels are shown, the plaque shows that component's spin count, and
					// then skip is turned back on.
					GetPopsicle().Lock();

					InstantFreeSpinsModel.InstantFreeSpinsSpinResult fsComponent =
						(InstantFreeSpinsModel.InstantFreeSpinsSpinResult)component;
					
					// Cycle through the bonus symbols.
					cyclePayLines = true;
					// cyclePayLines is set before the scatter sequence and the plaque start.
					yield return StartCoroutine(CycleBonusSymbols(spinResult));
					yield return coroutainer.StartCoroutine(ShowFSPlaque(fsComponent.FreeSpinsTriggerInstant.NumFreeSpins));
					EnableSkip();
				}
			}
		}
	}

	public override IEnumerator ShowFSPlaque(int freeSpinsAwarded)
	{		
		// A skipped spin shows no plaque.
		if (Skip)
		{
			yield break;
		}
		
		SoundManager.GetInstance().PlaySoundEffect("main", SoundList.garvetra_FeatureTrigger, 0.5f);
		FreeSpinsDialog.SetActive(true);
		// The awarded count picks a child by its name: 10 spins turns on the child named "10"
		// under FreeSpinsNum. A count with no matching child makes Find return null.
		FreeSpinsText.transform.Find(freeSpinsAwarded.ToString()).gameObject.SetActive(true);
		// The plaque stays up for 2.4 seconds before HideFSPlaque clears it.
		yield return new WaitForSeconds(2.4f);
		HideFSPlaque();
	}

	public override void HideFSPlaque()
	{
		// Both null checks allow this to run before BuildGameView has found the dialog objects.
		// Every count child is turned off, whichever one was shown.
		if (FreeSpinsText != null)
		{
			foreach (Transform textTransform in FreeSpinsText.transform)
			{
				textTransform.gameObject.SetActive(false);
			}
		}
		
		if (FreeSpinsDialog != null)
		{
			FreeSpinsDialog.SetActive(false);
		}
	}

	public override void Base_SlotsSubView_KillPaylineCycle()
	{
		// Clearing cyclePayLines ends both cycle loops at their next check, even when
		// StopCoroutine has no stored enumerator to stop.
		cyclePayLines = false;
		
		if (CyclePaylineIE != null)
		{
			StopCoroutine(CyclePaylineIE);
		}
		
		if (SparkleCyclePaylineIE != null)
		{
			StopCoroutine(SparkleCyclePaylineIE);
		}
		
		ClearPayLines();
		animatedSymbols.Clear();
		EffectsManager.GetInstance<SlotsEffectsManager>().PayLineEffectsCtrller.ClearEffects();
	}
}
