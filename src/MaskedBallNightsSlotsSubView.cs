/*
 * Runs a five-reel, thirty-payline slot game view on top of SlotsSubView, handling bundle loading,
 * reel building, reel-stop sounds, win and scatter celebrations, and a side roundel that shows
 * which symbols turned wild. PrepareView builds everything in a fixed order: the MPF background,
 * then the game view with reels, roundel and accumulator, then the spin button, then the spin
 * controllers. During StopSpin, ChangeSymbols reads the result's SymbolRemaps into
 * m_symbolsToChange, plays the roundel reveal and switches on each reel symbol's Wild child.
 * OnSpinStart of the next spin undoes those wilds through the m_resetSymbols flag. Celebrated
 * objects collect in MaskedBallNightsSymbolsFading until ClearSymbolsCelebration reverts them.
 * Camera clear flags saved during setup are written back in DestroyView.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using DorveRo.MyVegas.Mobile.Network.Models.Games;
using DorveRo.ZalvaRia.Mobile.Network.Models.Games.Garvetra.MaskedBallNightsSlotsModels;
using DorveRo.MyVegas.Mobile.Network.Models.Games.SlotsModels;
using DorveRo.MyVegas.Mobile.Network.Models.Games.Slots.Components.InstantFreeSpinsModel;
using MaskedBallNightsMetaData = DorveRo.ZalvaRia.Mobile.Network.Models.Games.Garvetra.MaskedBallNightsGameModels.MetaData;
using SpinResult = DorveRo.ZalvaRia.Mobile.Network.Models.Games.Garvetra.MaskedBallNightsSlotsModels.SpinResult;
using SlotsSpinResult = DorveRo.MyVegas.Mobile.Network.Models.Games.SlotsModels.SpinResult;
using State = DorveRo.MyVegas.Mobile.Network.Models.Games.SlotsModels.State;

/// <summary>
/// Supplies this game's reel layout, costs, sounds and feature animations through SlotsSubView
/// overrides, with most celebration coroutines run on the coroutainer component so KillPaylineCycle
/// can stop them together.
/// </summary>
public class MaskedBallNightsSlotsSubView : SlotsSubView
{
	/// <summary>
	/// Objects whose celebration effects must be undone; ClearSymbolsCelebration reverts each by
	/// its object name and then empties the list. The float is written as 1 or 0.7 but
	/// ClearSymbolsCelebration does not read it.
	/// </summary>
	private List<KeyValuePair<GameObject, float>> MaskedBallNightsSymbolsFading = new List<KeyValuePair<GameObject, float>>();
	/// <summary>
	/// Names of symbols turned wild by the current spin, appended by ChangeSymbols from
	/// SymbolRemaps. The list is kept through the win display so DoSymbolCelebration can treat
	/// those symbols differently, and is cleared at the next OnSpinStart.
	/// </summary>
	private List<string> m_symbolsToChange = new List<string>();
	/// <summary>
	/// Reused as a time in seconds: the pause before the base opening animation, the wait in
	/// scaleBar, and the roundel move and scale tweens in ChangeSymbols.
	/// </summary>
	private const float OPENING_ANIMATION_DELAY = .25f;
	private	const int NUMBER_OF_REELS = 5;
	private const int SYMBOLS_PER_REEL = 13;
	private const float SYMBOL_HEIGHT = 330f;
	public GameObject roundel;
	private GameObject m_crows;
	/// <summary>
	/// True once ChangeSymbols has switched reel symbols to wild; OnSpinStart uses it to undo them
	/// before the next spin.
	/// </summary>
	private	bool m_resetSymbols;
	private GameObject m_gem;
	/// <summary>
	/// Clear flags of the UI camera and the main camera, captured before MoveUIElementsToLayer sets
	/// both to Depth; DestroyView writes these values back.
	/// </summary>
	private CameraClearFlags subViewFlag;
	private	CameraClearFlags mainViewFlag;
    
	
	/// <summary>
	/// m_roundelIsOpen changes only at the end of scaleBar, based on the target scale.
	/// m_roundelIsMoving makes OpenRoundel ignore calls while a scale tween is running.
	/// </summary>
	private	bool m_roundelIsOpen;
	private bool m_roundelIsMoving;
	/// <summary>
	/// Per-spin scatter sound tracking, reset when reel 0 stops in OnSpinStopped.
	/// </summary>
	private bool playBonusSymbolSound;
	private int bonusSymbolsFound;
	
	public MaskedBallNightsSlotsSubView(): base(){}
	
	
	/// <summary>
	/// Adds "main", the two shared bundles and this game's own bundle to the bundles the base view
	/// already requires.
	/// </summary>
	public override List<string> GetBundleDependencies()
	{
		List<string> baseDependencies = base.GetBundleDependencies();
		baseDependencies.AddRange(new List<string>()
		{
			"main", SlotsConfig.BUNDLE_COMMON_GARVETRA, SlotsConfig.BUNDLE_COMMON_SYMBOLS, ConfigManager.Config.GetBundleForGame("Maskedballnights")
		});
		return baseDependencies;
	}
	
	/// <summary>
	/// All five reels share the same twelve-symbol list. ChangeSymbols maps a remap's source index
	/// through reel 0's list, so the order here decides which name a remap refers to. For example,
	/// a remap source of 3 resolves to "DIAMOND".
	/// </summary>
	protected override void SetupAvailableSymbolsPerReel()
	{
		AvailableSymbolsPerReel = new string[][]
		{
			new string[]{"NINE", "CARRIAGE", "J", "DIAMOND", "A", "K", "MASK", "LAMP", "TEN", "WOMAN", "Q", "FAN"}, 
			new string[]{"NINE", "CARRIAGE", "J", "DIAMOND", "A", "K", "MASK", "LAMP", "TEN", "WOMAN", "Q", "FAN"}, 
			new string[]{"NINE", "CARRIAGE", "J", "DIAMOND", "A", "K", "MASK", "LAMP", "TEN", "WOMAN", "Q", "FAN"}, 
			new string[]{"NINE", "CARRIAGE", "J", "DIAMOND", "A", "K", "MASK", "LAMP", "TEN", "WOMAN", "Q", "FAN"}, 
			new string[]{"NINE", "CARRIAGE", "J", "DIAMOND", "A", "K", "MASK", "LAMP", "TEN", "WOMAN", "Q", "FAN"}
		};
		// Passed to GarvetraFiveOfAKindCelebration in ShowAllPaylineWin.
		majors = new List<string>() {"FAN", "DIAMOND", "LAMP", "MASK", "CARRIAGE"};
		SingularSymbols = new string[] {"NINE", "CARRIAGE", "J", "DIAMOND", "A", "K", "MASK", "LAMP", "TEN", "WOMAN", "Q", "FAN"} ;
	}
	
	public override string GameName()
	{
		return "Maskedballnights";
	}

	protected override int NumReels()
	{
		return NUMBER_OF_REELS;
	}
	
	public override float SymbolHeight() 
	{			
		return SYMBOL_HEIGHT;
	}

	/// <summary>
	/// When the previous spin turned symbols wild, this checks every changed name on every symbol
	/// controller of every reel. It puts the Wild's "symbol" child back on layer 9 after
	/// DoSymbolCelebration moved it to 15, hides any gem and the Wild, and clears the roundel
	/// entry. It then sets all reels to speed 5000, since StopSpin may have lowered them to 3250.
	/// </summary>
	public override void OnSpinStart()
	{
		if(m_resetSymbols)
		{
			m_resetSymbols = false;
			foreach(SlotReel sr in slotReels)
			{
				foreach(SlotSymbolController symbol in sr.symbolControllers)
				{
					foreach(string s in m_symbolsToChange)
					{
						GameObject wild = symbol.transform.Find(s+"/Wild").gameObject;
						wild.transform.Find("symbol").gameObject.layer = 9;
						Transform gem = wild.transform.Find("gem");
						if(gem != null)
						{
							gem.gameObject.SetActive(false);
						}
						wild.SetActive(false);
						StartCoroutine(ToggleRoundelSymbol(s, false));
					}
				}
			}
			// The list is cleared only after both loops, so every reel is reset for each name
			// before that name is dropped.
			m_symbolsToChange.Clear();
			foreach(SlotReel sr in slotReels)
			{
				sr.ReelSpeed = 5000f;
			}
		}
		// OpenRoundel toggles, so an open roundel collapses when a new spin begins.
		if(m_roundelIsOpen)
		{
			OpenRoundel();
		}
		Skip = false;
	}

	/// <summary>
	/// index is the reel that just stopped, from 0 to 4. The scatter sound is enabled on reel 0 and
	/// can only be switched off afterwards. From reel 3 it turns off when no WOMAN has been seen
	/// yet. On reel 4 it turns off when fewer than two have been seen. For example, WOMAN on reels
	/// 0 and 1 gives a count of 2, so reel 4 can still play the hit; WOMAN on reel 0 alone leaves
	/// the count at 1, so the sound is silenced on reel 4.
	/// </summary>
	public override void OnSpinStopped(int index, List<int> symbolIndicies, float delayTime)
	{
		List<string> symbols = symbolIndicies.Select(x => symbolsAtIndexPosition[x]).ToList();
		if(index == 0)
		{
			bonusSymbolsFound = 0;
			playBonusSymbolSound = true;
		}
		else if(index > 2 && bonusSymbolsFound == 0)
		{
			playBonusSymbolSound = false;
		}
		else if(index == 4 && bonusSymbolsFound < 2)
		{
			playBonusSymbolSound = false;
		}
		
		// Pans from left to right across the reels: reel 0 gives (-0.5 + 0) * 2 = -1, reel 2 gives
		// 0, and reel 4 gives +1. The value stays set on the shared AudioSource after this call.
		SoundManager.GetInstance().GetComponent<AudioSource>().panStereo = (-0.5f + (index / 4f)) * 2.0f;
		if (symbols.Contains("WOMAN") && playBonusSymbolSound)
		{
			bonusSymbolsFound++;
			if(index > 1)
			{
				// The reel number is appended after "0", so reel 0 plays clip 01 and reel 4 plays
				// clip 05.
				SoundManager.GetInstance().PlaySoundEffect("main", "audio/garvetra_ScatterOrchHit0" + (index+1), 0.5f, delayTime, false, true);
			}
			else
			{
				SoundManager.GetInstance().PlaySoundEffect("main", "audio/garvetra_ScatterOrchHit0" + (index+1), 0.5f, delayTime, false, true);
			}
		}
		else
		{
			// Used for every stop that is not a counted WOMAN, including WOMAN stops that come
			// after the scatter sound was switched off.
			SoundManager.GetInstance().PlaySoundEffect("main", SoundList.garvetra_ReelStop, 0.3f, delayTime, false, false);
		}
	}

	protected override void preloadSoundFiles()
	{
		// Caches win clips 1 to 24 with two-digit names: i = 7 gives "_07" and i = 12 gives "_12".
		for(int i = 1; i < 25; i++)
		{
			SoundManager.GetInstance().CacheSoundEffect("main","audio/garvetra_Win_" + (i < 10 ? "0" : string.Empty) + i);
		}
		SoundManager.GetInstance().CacheSoundEffect("main", SoundList.garvetra_ReelStop);
		SoundManager.GetInstance().CacheSoundEffect("main", SoundList.garvetra_hitP1);
		SoundManager.GetInstance().CacheSoundEffect("main", SoundList.garvetra_hitP2);
	}

	public override void OnSpinComplete()
	{
	}

	/// <summary>
	/// The cost is the per-line wager times 30 paylines plus 15 side-wager lines, both set in
	/// PrepareView. For example, 100 per line gives 100 * 45 = 4500.
	/// </summary>
	public override long GetSpinCost()
	{
		return popsicle.GetWagerPerLine() * (NUMBER_OF_PAYLINES + SideWager);
	}

	public override bool HasChipsToSpin(bool waitOnPopsicle = false)
	{
		long cost = GetSpinCost();

		// True only when the bet is above the minimum and the balance covers the minimum bet on
		// the 30 paylines, without the side wager.
		bool atMinReducableBet = popsicle.AtMinBet() == false && PlayerProgressManager.GetInstance().creditsBalance >= popsicle.GetMinimumBet() * NUMBER_OF_PAYLINES;

		return PlayerProgressManager.GetInstance().SpendCredits(ref popsicle.OnCloseCallback, cost, atMinReducableBet, delegate
		{
			// The reduction uses the same 45-line count as GetSpinCost.
			popsicle.ReduceBet(NUMBER_OF_PAYLINES + SideWager);
		}, waitOnPopsicle, true, true, true);
    }

	protected override List<string> GetAdditionalGenericMessages ()
	{
        // Empties GenericLoopingMessages before returning this game's own three messages. The
        // first message shows 30 once PrepareView has set NUMBER_OF_PAYLINES.
        GenericLoopingMessages.Clear();
		return new List<string>()
		{
			string.Format("Play {0} Lines + Xtra Reward. Press Spin", NUMBER_OF_PAYLINES),
			"3 or more WOMAN trigger the Feature", "Bet MAX to Win More!",
		};
	}

	/// <summary>
	/// The order matters here. The payline count and side wager must be set before any cost is
	/// computed. The reel strip config must load before BuildGameView, because BuildSlotReels reads
	/// ReelStrips. The MPF must exist before BuildGameView, which looks up "FSMsg" under it. The
	/// spin button must exist before InitializeSpinControllers, which may write free-spin text to
	/// it. MoveUIElementsToLayer needs the roundel and accumulator that BuildGameView creates.
	/// </summary>
	public override IEnumerator PrepareView()
	{
		NUMBER_OF_PAYLINES = 30;
		SideWager = 15;

		reelsXOffset = -708;
		reelSpacing = 359f;
		
		MaskedBallNightsMetaData maskedBallMeta =
			(MaskedBallNightsMetaData) GameManager.GetInstance().GetMetaData();

		// Hands the saved slots state from the game metadata to the base before base.PrepareView
		// runs.
		SetInitialState(maskedBallMeta.SlotsState);

		// Deal with SubViewBaseClass components before SlotsSubView components.
		yield return StartCoroutine(base.PrepareView());

		yield return StartCoroutine(LoadReelStripJsonConfig());

		// SlotsSubView components
		yield return StartCoroutine(BuildMPF());
		yield return StartCoroutine(BuildGameView(mpf.transform, reelsXOffset, reelsYOffset, reelSpacing, null));

		yield return StartCoroutine(CreateSpinButton("main", "Prefabs/Widgets/SpinButton"));

		InitializeSpinControllers(maskedBallMeta.SlotsState);
		ActivateSpinControllers();

		metaData.GetState("SlotsState");

		// Layer 16 is also the layer that ToggleRoundelSymbol and ChangeSymbols return roundel
		// objects to after their reveal.
		MoveUIElementsToLayer(16);
		
		SetInitialMPFScale();

		// All localized SlotsSubView setup should go before this call.
		InitializationHasCompleted();
	}
	
	/// <summary>
	/// Moves the sidebar widgets to the given layer and switches both cameras to depth-only
	/// clearing. DestroyView restores whatever the flag fields hold, so this method must have run
	/// before DestroyView.
	/// </summary>
	private void MoveUIElementsToLayer(int layer)
	{
		if(loyaltyAccumulator != null)
		{
			ChangeLayerRecursively(loyaltyAccumulator.gameObject, layer);
		}
		ChangeLayerRecursively(roundel.gameObject, layer);
		if(popsicle != null)
		{
			ChangeLayerRecursively(popsicle.gameObject, layer);
		}

		subViewFlag = GameObject.Find("Viewport/UICamera").GetComponent<Camera>().clearFlags;
		mainViewFlag = CameraManager.GetInstance().GetMainCamera().clearFlags;
		GameObject.Find("Viewport/UICamera").GetComponent<Camera>().clearFlags = CameraClearFlags.Depth;
		CameraManager.GetInstance().GetMainCamera().clearFlags = CameraClearFlags.Depth;
	}
	
	private void ChangeLayerRecursively(GameObject parent, int layer)
	{
		// Passing true includes inactive children, so hidden parts of the hierarchy get the new
		// layer too.
		Transform[] transforms = parent.GetComponentsInChildren<Transform>(true);
		foreach(Transform t in transforms)
		{
			t.gameObject.layer = layer;
		}
	}

	/// <summary>
	/// Builds a new controller list holding one normal and one free-spin controller. The normal
	/// controller is current unless the saved state still has free spins remaining.
	/// </summary>
	public override void InitializeSpinControllers(State slotsState)
	{

		SpinControllers = new List<ISpinController>();
		MaskedBallNightsSlotsSpinController spinController = AddSpinController<MaskedBallNightsSlotsSpinController>(slotsState);
		MaskedBallNightsFreeSpinController freeSpinController = AddSpinController<MaskedBallNightsFreeSpinController>(slotsState);
		
		CurrentSpinController = spinController;

		// A saved free-spin state with spins remaining resumes in free-spin mode, with the button
		// showing the spins that remain.
		if (slotsState.FreeSpinState != null && slotsState.FreeSpinState.Length > 0 && slotsState.FreeSpinState[0].NumRemainingFreeSpins > 0)
		{
			CurrentSpinController = freeSpinController;
			spinButton.SetTypeText("FREE");
			spinButton.SetSpinText("SPINS");
			spinButton.SetAmount(slotsState.FreeSpinState[0].NumRemainingFreeSpins);
		}

		// A new completion handler component is added on every call and bound to this view.
		MaskedBallNightsSpinCompleteHandler handler = gameObject.AddComponent<MaskedBallNightsSpinCompleteHandler>();
		handler.Initialize(this);
		SpinCompleteHandler = handler;
	}
	
	public override IEnumerator PlayOpeningAnimation()
	{
		// The MPF is scaled in first, then after a 0.25 s pause the base opening animation runs.
		yield return StartCoroutine(AnimateMPFToProperScale());
		yield return new WaitForSeconds(OPENING_ANIMATION_DELAY);
		yield return StartCoroutine(base.PlayOpeningAnimation());
	}
	
	public override void ShowPaytable()
	{
		DialogManager.GetInstance().ShowDialogInAssetBundle(ConfigManager.Config.GetBundleForGame(GameID), "prefabs/Paytable/PaytableDialog", delegate(Dialog d)
		{
			(d as GarvetraPaytable).gameName = "Maskedballnights";
		});
	}

	public override IEnumerator PlayClosingAnimation()
	{
		// Stops the running controller's coroutines, using the free-spin type when in free-spin
		// mode, before the base closing animation and the two FX group shutdowns run on
		// coroutainer.
		if(!CurrentSpinController.IsFreeSpinMode())
		{
			(CurrentSpinController as SlotsSpinController).StopAllCoroutines();
		}
		else
		{
			(CurrentSpinController as MaskedBallNightsFreeSpinController).StopAllCoroutines();
		}
		yield return base.PlayClosingAnimation();
		yield return coroutainer.StartCoroutine(FxManager.Instance.StopFXGroup("WinCelebrations"));
		yield return coroutainer.StartCoroutine(FxManager.Instance.StopFXGroup("ReelsFX"));
	}
	
	/// <summary>
	/// Loads and anchors the background prefab at the middle centre with offset (6, -85, -50) and
	/// registers it for cleanup. It also attaches the FxCoroutainer that later celebration
	/// coroutines run on. The local mpf hides the field, so the field is reached through this.mpf.
	/// </summary>
	protected IEnumerator BuildMPF()
	{
		Coroutine<GameObject> mpf = AssetBundleManager.GetAssetFromBundle<GameObject>(ConfigManager.Config.GetBundleForGame(GameID), "prefabs/Slots/MPF/" + "MaskedBallNightsSlotsBG");
		yield return mpf.coroutine;

		this.mpf = InstantiateAndAnchorPrefab(mpf.Value, NinePointAnchor.Location.MiddleCenter, new Vector3(6,-85,-50));
		
		viewObjects.Add(this.mpf);
		coroutainer = this.mpf.AddComponent<FxCoroutainer>();
	}

	/// <summary>
	/// The base call uses the reelSpacing field, set to 359 in PrepareView, rather than the
	/// reelXSpacing argument. After the base build, a saved state with free spins left hides
	/// popsicle and enters free-spin display. The method then adds the roundel, accumulator,
	/// payline type, five-of-a-kind prefab and gem prefab.
	/// </summary>
	protected override IEnumerator BuildGameView(Transform subViewRenderPlaneParent, float xOffset, float yOffset, float reelXSpacing = -657.0f, List<float> specificReelYOffsets = null)
	{
		yield return StartCoroutine(base.BuildGameView(subViewRenderPlaneParent, xOffset, yOffset, reelSpacing, null));
		
		State slotsState = (State) metaData.GetState("SlotsState");
		if(slotsState.FreeSpinState != null && slotsState.FreeSpinState.Length > 0 && slotsState.FreeSpinState[0].NumRemainingFreeSpins > 0)
		{
			popsicle.gameObject.SetActive(false);
			ToggleFreeSpins(true);
		}

		FreeSpinsDialog = mpf.transform.Find("FSMsg").gameObject;

		Coroutine<GameObject> roundelCor = AssetBundleManager.GetAssetFromBundle<GameObject>(ConfigManager.Config.GetBundleForGame(GameID), "Prefabs/Slots/MPF/MaskedBallNightsRoundel");
		yield return roundelCor.coroutine;

		roundel = sidebarController.AddSideItem(roundelCor.Value, "MaskedBallNightsRoundel");
		// Only x is replaced (150) for the roundel's visible position; y and z keep the prefab's
		// placement.
		roundel.GetComponent<HUDItem>().visiblePosition = new Vector3(150, roundel.transform.localPosition.y, roundel.transform.localPosition.z);
		roundel.transform.GetComponent<ScalingButton>().targetObject = gameObject;

		// Collapses the roundel's width to zero, so it starts closed and m_roundelIsOpen ends
		// false after 0.25 s.
		StartCoroutine(scaleBar(new Vector3(0, 1, 1), 0));

		yield return StartCoroutine(AccumulatorFactory.CreateLoyaltyAccumulator(sidebarController, delegate(GameObject accumulator)
		{
			loyaltyAccumulator = accumulator.GetComponent<LoyaltyBarAccumulator>();
			loyaltyAccumulator.Setup(PlayerProgressManager.GetInstance().loyaltyAccumulatorBalance, PlayerProgressManager.GetInstance().loyaltyIsAvailable);
		}));

		payLineToUse = typeof(GarvetraPayLine);

		Coroutine<GameObject> fiveOfAkindCoroutine = AssetBundleManager.GetAssetFromBundle<GameObject>(SlotsConfig.BUNDLE_COMMON_GARVETRA, "FX/FiveOfAKindEffect");
		yield return fiveOfAkindCoroutine.coroutine;
		// Stored for ShowAllPaylineWin's five-of-a-kind effect.
		m_fiveOfAKindFXPrefab = fiveOfAkindCoroutine.Value; 
		
		Coroutine<GameObject> gem = AssetBundleManager.GetAssetFromBundle<GameObject>(ConfigManager.Config.GetBundleForGame(GameID), "Prefabs/FX/gem");
		yield return gem.coroutine;
		// Gem prefab that DoSymbolCelebration instantiates under celebrated symbols.
		m_gem = gem.Value;
	}

	/// <summary>
	/// Builds one template symbol, then each reel's symbols are created from it. Reel i sits at
	/// xOffset + i * reelSpacing, so with -708 and 359 the reels land at -708, -349, 10, 369 and
	/// 728.
	/// </summary>
	protected override IEnumerator BuildSlotReels (int numberOfReels, float xOffset, float yOffset, State slotsState, string slotSymbolPrefab = "prefabs/Slots/Reels/SlotSymbol", int[][] recoveredReelsBySymbolIndex=null, float reelXSpacing = -657.0f, List<float>specificReelYOffsets = null)
	{
		GameObject symbolPrefab = null;
		yield return AssetBundleManager.GetAssetFromBundle(ConfigManager.Config.GetBundleForGame(GameID),
			slotSymbolPrefab, delegate( GameObject go)
			{
				symbolPrefab = (GameObject) UnityEngine.Object.Instantiate(go);
			}
		);


		//Loading commonSymbols

		foreach (string commonSymbol in CommonSymbols)
		{
			yield return AssetBundleManager.GetAssetFromBundle(SlotsConfig.BUNDLE_COMMON_SYMBOLS,
				commonSymbol, delegate(GameObject prefab)
				{
					GameObject commonSymbolObj = (GameObject) UnityEngine.Object.Instantiate(prefab);
					commonSymbolObj.name = prefab.name;
					// Common symbols are parented under the template, inactive, before any reel
					// receives it.
					commonSymbolObj.transform.parent = symbolPrefab.transform;
					commonSymbolObj.transform.localPosition = new Vector3(0f,0f,0f);
					commonSymbolObj.transform.localScale = new Vector3(1f,1f,1f);
					commonSymbolObj.SetActive(false);
				});
		}


		FindSymbolGroupIndices(slotsState);

		int[][] reelSymbols;
		// Recovered symbol indices, when given, are repacked in place of the ones from the saved
		// state.
		if(recoveredReelsBySymbolIndex != null)
		{
			reelSymbols = RepackReelSymbols(ref recoveredReelsBySymbolIndex, ref slotsState);
		}
		else
		{
			reelSymbols = RepackReelSymbols(ref slotsState);
		}

		int reelIndex = 0;
		while (reelIndex < numberOfReels)
		{
			GameObject swGo = new GameObject("SlotReel-" + reelIndex);
			swGo.transform.parent = viewAnchors.middleCenter.transform;
			swGo.transform.localPosition = new Vector3(xOffset + (reelIndex * reelSpacing), yOffset, 0f);

			SlotReel sr = swGo.AddComponent<SlotReel>();
			sr.SetReelStripReadIndexStart(Offset_ReelResultIndex);
			slotReels[reelIndex] = sr;

			// Each reel gets its own copy of the index-to-name list.
			List<string> symbols = new List<string>(symbolsAtIndexPosition);
			ReelStrip reel_strip = ReelStrips.GetStripByName("Reel" + reelIndex.ToString());
            reel_strip.SetSingles(SingularSymbolIndices);

			if(recoveredReelsBySymbolIndex != null)
			{
				sr.CreateReel(this, symbolPrefab, symbols, getVisibleSymbolsPerReel(), reelIndex, SymbolHeight(), AvailableSymbolsPerReel[reelIndex], reelSymbols[reelIndex], reel_strip);
			}
			else
			{
				sr.CreateReel(this, symbolPrefab, symbols, getVisibleSymbolsPerReel(), reelIndex, SymbolHeight(), AvailableSymbolsPerReel[reelIndex], reelSymbols[reelIndex], reel_strip);
			}
			viewObjects.Add(swGo);

			reelIndex++;
		}
		// The template is destroyed only after every reel has been created from it.
		Destroy(symbolPrefab);
	}
	
	/// <summary>
	/// Lights the sparkle on each symbol listed in the first scatter win, records it for undoing,
	/// holds for one second, then clears it. Setting Skip mid-loop clears the sparkles at once and
	/// ends early. Symbols are lit only while this result is still the most recent one.
	/// </summary>
	public IEnumerator CycleBonusSymbols(ISpinResult spinResult)
	{
		CalculateOffset(spinResult);
		PossibleScatterPayWin[] possibleScatterPayWins = ((SpinResult)spinResult).PossibleScatterPayWin;
		GameObject[] bonusSymbols = null;
		if (possibleScatterPayWins != null)
		{
			bonusSymbols = GetBonusSymbolsFromOutcome(((SpinResult)spinResult).PossibleScatterPayWin[0]);
		}
		foreach(GameObject bsym in bonusSymbols)
		{
			if(Skip)
			{
				ClearSymbolsCelebration();
				yield break;
			}
			if (mostRecentResult == spinResult)
			{
				GameObject symObj = bsym.GetComponent<SlotSymbolController>().GetActiveSymbol();
				MaskedBallNightsSymbolsFading.Add(new KeyValuePair<GameObject, float>(symObj, 1f));
				symObj.transform.Find("gemSparkle_FX").gameObject.SetActive(true);
			}
		}
		yield return new WaitForSeconds(1);
		ClearSymbolsCelebration();
	}
	
	/// <summary>
	/// Reverts each recorded object by name: WOMAN turns its sparkle off, DIAMOND hides its gem,
	/// and anything else gets full alpha back on whichever sprite type it carries. The Wild
	/// "symbol" children recorded by DoSymbolCelebration fall into the default case.
	/// </summary>
	private void ClearSymbolsCelebration()
	{
		foreach(KeyValuePair<GameObject, float> go in MaskedBallNightsSymbolsFading)
		{
			switch(go.Key.name)
			{
				case "WOMAN":
					go.Key.transform.Find("gemSparkle_FX").gameObject.SetActive(false);
					break;
				case "DIAMOND":
					go.Key.transform.Find("gem").gameObject.SetActive(false);
					break;
				default:
					if(go.Key.GetComponent<tk2dSprite>() != null)
					{
						tk2dSpriteUtils.AlphaTo(go.Key.GetComponent<tk2dSprite>(), 1f);
					}
					else if (go.Key.GetComponent<SpriteRenderer>() != null)
					{
						UnitySpriteUtils.AlphaTo(go.Key.GetComponent<SpriteRenderer>(), 1f);
					}
					break;
			}
		}
		MaskedBallNightsSymbolsFading.Clear();
	}

	/// <summary>
	/// Each entry of ReelRowsContributing is a reel and row pair. For example, [2, 1] takes reel
	/// 2's symbol at location 1.
	/// </summary>
	private GameObject[] GetBonusSymbolsFromOutcome(PossibleScatterPayWin possibleScatterPayWin)
	{
		List<GameObject> bonusSymbols = new List<GameObject>();
		foreach(int[] scatterReelRowPairs in possibleScatterPayWin.ReelRowsContributing)
		{
			bonusSymbols.Add(slotReels[scatterReelRowPairs[0]].getSymbolByLocation(scatterReelRowPairs[1]));
		}
		return bonusSymbols.ToArray();
	}

	/// <summary>
	/// Takes a chip meter claim for the winnings and runs the celebration in the "WinCelebrations"
	/// group. celebrationsPlaying stays true meanwhile, which makes CyclePaylines keep looping. A
	/// claim of int.MinValue refreshes the chip display instead of claiming. During auto spin that
	/// will continue, Skip is set to cut the remaining payline display short.
	/// </summary>
	protected override IEnumerator AllPaylineLevelCelebration(string level, long totalWinnings)
	{
		int claimID = ChipMeter.instance.AddClaim(totalWinnings);
		GarvetraWinCelebrations celeb = new GarvetraWinCelebrations(level, totalWinnings, CurrentSpinController.IsFreeSpinMode() || CurrentSpinController.IsAutoSpinMode(), claimID, true);
		celeb.winDialogPrefab = mpf.transform.Find("WinDialogue").gameObject;
		celebrationsPlaying = true;
		yield return FxManager.Instance.SpawnFX(celeb, "WinCelebrations");
		celebrationsPlaying = false;
		
		if(claimID == int.MinValue)
		{
			EventManager.OnUpdateChipDisplay(true, true);
		}
		else
		{
			EventManager.OnClaimChips(claimID);
		}

		if(CurrentSpinController.IsAutoSpinMode() && !CurrentSpinController.WillExitAutoSpinMode())
		{
			Skip = true;
		}
	}

	/// <summary>
	/// Applies SymbolRemaps to the symbol indices before the five-of-a-kind check. Each index equal
	/// to some remap[0] becomes the first matching remap[1], and all other indices are unchanged.
	/// For example, remaps [[3, 12]] turn every 3 into 12.
	/// </summary>
	public override IEnumerator ShowAllPaylineWin(ISpinResult spinResult)
	{
		int[][] ReelsBySymbolIndex = spinResult.ReelsBySymbolIndex;
		int[][] SymbolRemaps = ((SpinResult)spinResult).SymbolRemaps;
		if(SymbolRemaps != null)
		{
			ReelsBySymbolIndex = mostRecentResult.ReelsBySymbolIndex.Select(reel => reel.Select( row => 
			{
				var remaps = SymbolRemaps.Where(remap => row == remap[0]).Select(remap => remap[1]);
				return remaps.Any() ? remaps.FirstOrDefault() : row;
			}).ToArray()).ToArray();
		}

		GarvetraFiveOfAKindCelebration fx = new GarvetraFiveOfAKindCelebration(mostRecentResult.PLW, ReelsBySymbolIndex, m_fiveOfAKindFXPrefab, majors, symbolsAtIndexPosition, slotReels, "DIAMOND");
		yield return FxManager.Instance.SpawnFX(fx, "ReelsFX");
		
		int plwIndex = 0;
		// PLW is read in triples of payline, payout and mask. Each mask bit, lowest first, marks a
		// reel whose symbol on that payline won. For mask 7 (binary 111): reel 0 sees 7 % 2 = 1
		// and celebrates, then 7 - 1 = 6 and 6 / 2 = 3. Reel 1 celebrates the same way and leaves
		// 1. Reel 2 celebrates and leaves 0, so reels 3 and 4 are skipped.
		while(plwIndex < spinResult.PLW.Length && !Skip)
		{
			int paylineIndex = (int)spinResult.PLW[plwIndex];
			int mask = (int)spinResult.PLW[plwIndex+2];
			List<int> payLineYValues = GameManager.GetInstance().GetMetaData().GetSlotPaylines()[paylineIndex];
			if (mostRecentResult == spinResult)
			{
				for(int i = 0; i < payLineYValues.Count; i++)
				{
					if(mask % 2 == 1)
					{
						if(slotReels[i].getSymbolByLocation(payLineYValues[i]) != null)
						{
							GameObject symbolObj = SlotReels[i].getSymbolByLocation(payLineYValues[i]).GetComponent<SlotSymbolController>().GetActiveSymbol();
							DoSymbolCelebration(symbolObj);
							mask--;
						}
					}
					mask /= 2;
				}
			}
			plwIndex += 3;
		}
		if(Skip)
		{
			yield break;
		}		
		// The flyoff is started without waiting; the 2.5 s hold is skipped when Skip cut the loop.
		StartCoroutine(ShowWinFlyoff(spinResult.TotalPayout));

		yield return new WaitForSeconds(2.5f);
	}

	/// <summary>
	/// Shows scatter and payline wins until cyclePayLines or Skip stops the loop. The method
	/// returns at once for no payout, a stale result, or a blocking bonus. When a scatter exists it
	/// shows first. If there are also line wins, those follow. If there are none, the loop ends
	/// unless a celebration is still playing.
	/// </summary>
	protected override IEnumerator CyclePaylines(SlotsSpinResult spinResult)
	{
		bool loopedOnce = false;
		PossibleScatterPayWin[] possibleScatterWin = ((SpinResult)spinResult).PossibleScatterPayWin;
		if (spinResult.TotalPayout == 0 || mostRecentResult != spinResult)
		{
			yield break;
		}
		else if(blockingBonusInProgress)
		{
			yield break;
		}
		
		int plwIndex = 0;
		bool showBonusSymbols = true;
		while(cyclePayLines && !Skip)
		{
			if(possibleScatterWin != null && possibleScatterWin.Length > 0 && showBonusSymbols)
			{
				if(spinResult.PLW.Length > 0)
				{
					showBonusSymbols = false;
				}
				else if(!celebrationsPlaying)
				{
					cyclePayLines = false;
				}
				if(popsicle.IsOpen() == false)
				{
					popsicle.SetMessage("Win: " + Util.formatNumber(spinResult.TotalPayout) + "   Scatter Pays " + Util.formatNumber(possibleScatterWin[0].Chips));
				}
				// Runs on coroutainer so KillPaylineCycle can stop it.
				yield return coroutainer.StartCoroutine(CycleBonusSymbols(spinResult));
				yield return new WaitForSeconds(1);
			} 
			else 
			{
				// Lines are shown one triple at a time. Each shows its winning symbols, draws the
				// payline, holds 2 s and is hidden before plwIndex moves on by 3.
				int paylineIndex = (int)spinResult.PLW[plwIndex];
				long paylinePayout = spinResult.PLW[plwIndex+1];
				int mask = (int)spinResult.PLW[plwIndex+2];
				List<List<int>> slotsPaylines = GameManager.GetInstance().GetMetaData().GetSlotPaylines();
				if(slotsPaylines != null && slotsPaylines[paylineIndex] != null)
				{
					List<int> payLineYValues = slotsPaylines[paylineIndex];
				
					if (mostRecentResult == spinResult)
					{
						for(int i = 0; i < payLineYValues.Count; i++)
						{
							if(mask % 2 == 1)
							{
								GameObject symbolObj = SlotReels[i].getSymbolByLocation(payLineYValues[i]).GetComponent<SlotSymbolController>().GetActiveSymbol();
								DoSymbolCelebration(symbolObj);
								mask--;
							}
							mask /= 2;
						}
						// Passes the untouched mask from PLW, because the local copy was consumed
						// by the bit loop.
						yield return coroutainer.StartCoroutine(DrawPayline(spinResult.TotalPayout, paylineIndex, paylinePayout, (int)spinResult.PLW[plwIndex+2], spinResult));
					}
					yield return new WaitForSeconds(2);
				}

				if(mostRecentResult == spinResult)
				{
					HidePayline(paylineIndex);
					
					plwIndex += 3;
					// Reaching the end of PLW marks a full pass and lets the scatter phase run
					// again. For example, with two lines (length 6), plwIndex becomes 6 after the
					// second line.
					showBonusSymbols = loopedOnce = plwIndex >= spinResult.PLW.Length;
					// The index wraps to 0 and repeats forever when there is no scatter and play
					// is not in free or continuing auto spin, or while a celebration plays.
					// Otherwise the loop stops after one full pass.
					if((possibleScatterWin == null && !CurrentSpinController.IsFreeSpinMode() && (!CurrentSpinController.IsAutoSpinMode() || CurrentSpinController.WillExitAutoSpinMode())) || celebrationsPlaying)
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
	}

	/// <summary>
	/// Toggles the roundel: an open one collapses its x scale to 0, and a closed one grows to full
	/// scale. Calls made while a tween runs are ignored.
	/// </summary>
	public void OpenRoundel()
	{
		if(m_roundelIsMoving)
		{
			return;
		}

		Vector3 scale;
		float symbolsAlpha;
		if(m_roundelIsOpen)
		{
			scale = new Vector3(0, 1, 1);
			symbolsAlpha = 0;
		}
		else
		{
			scale = Vector3.one;
			symbolsAlpha = 1;
		}

		StartCoroutine(scaleBar(scale, symbolsAlpha));
	}

	/// <summary>
	/// Marks the roundel as moving, plays the toggle sound and tweens FramePivot with 0.15 passed
	/// to scaleTo. After the 0.25 s wait, the open flag is set from whether the target was full
	/// scale, and the moving flag is cleared.
	/// </summary>
	private IEnumerator scaleBar(Vector3 scale, float symbolsAlpha)
	{
		m_roundelIsMoving = true;

		SoundManager.GetInstance().PlaySoundEffect("main", SoundList.SFX_settings_button_toggle, 0.5f, 0f, false, true);

		GameObject frame = roundel.transform.Find("FramePivot").gameObject;
		frame.transform.scaleTo(0.15f, scale, false);

		yield return new WaitForSeconds(OPENING_ANIMATION_DELAY);
		m_roundelIsOpen = scale == Vector3.one;
		m_roundelIsMoving = false;
	}

	public override void OnIndexedReelStopped(int index, List<string> symbols)
	{
	}

	/// <summary>
	/// Flips each payline row with 2 - x, so rows 0, 1 and 2 become 2, 1 and 0. It returns true
	/// when the flipped row at reel index equals symbolIndex and the lowest bit of mask is set. For
	/// example, payline [0, 1, 2, 1, 0] at index 2 flips to 0, so symbolIndex 0 with mask 5 gives
	/// true.
	/// </summary>
	private bool BonusSymbolInPayline(int index, int payLineIndex, int mask, int symbolIndex)
	{
		List<int> slotsPaylines = GameManager.GetInstance().GetMetaData().GetSlotPaylines()[payLineIndex];
		// symbol index is flipped
		slotsPaylines = slotsPaylines.Select(x => 2 - x).ToList();
		if (slotsPaylines[index] == symbolIndex && mask % 2 == 1)
		{
			return true;
		}
		return false;
	}

	public override void HandleBonusHighlights(ISpinResult spinResult)
	{
		//not used in this game, used for stopspin
	}

	/// <summary>
	/// Waits for the wild reveal in ChangeSymbols before any reel stops. Any change adds a 0.75 s
	/// pause. When exactly four symbols change, reels also slow to 3250 and each stop waits an
	/// extra second. Reels stop one by one, each followed by VariableReelStopTime.
	/// </summary>
	public override IEnumerator StopSpin(int[][] reelsBySymbolIndex, ISpinResult spinResult)
	{
		bool changeAll = false;
		yield return StartCoroutine(ChangeSymbols(spinResult as SpinResult));
		changeAll = m_symbolsToChange.Count == 4;
		if(changeAll)
		{
			foreach(SlotReel sr in slotReels)
			{
				sr.ReelSpeed = 3250f;
			}
		}
		if(m_symbolsToChange.Count > 0)
		{
			yield return new WaitForSeconds(0.75f);
		}
		for (int i = 0; i < slotReels.Length; i++)
		{
			SlotReel sr = slotReels[i];
			if(changeAll)
			{
				yield return new WaitForSeconds(1.0f);
			}
			// The stop is started but not awaited; each reel reports back through OnSpinStopped.
			StartCoroutine( sr.StopSpin(reelsBySymbolIndex[i], OnSpinStopped) );
			SendStopAlert(i, reelsBySymbolIndex);
			yield return new WaitForSeconds(CurrentSpinController.VariableReelStopTime);
		}

		// ChangeSymbols left the roundel open, so this toggle collapses it. The roundel button
		// disabled there is re-enabled here.
		if(m_symbolsToChange.Count > 0)
		{
			OpenRoundel();
			roundel.transform.GetComponent<ScalingButton>().SetButtonEnabled(true);
		}
	}

	/// <summary>
	/// Looks up each remap's source index in reel 0's list and appends the name. When anything
	/// changed, it disables the roundel button and waits out a running tween, since the 0.3 s wait
	/// is longer than scaleBar's 0.25 s. It opens the roundel if it is closed, then moves
	/// FramePivot 588 left of the middle centre and doubles its scale.
	/// </summary>
	IEnumerator ChangeSymbols(SpinResult spinResult)
	{
		if(spinResult.SymbolRemaps != null)
		{
			foreach(int[] sym in spinResult.SymbolRemaps)
			{
				m_symbolsToChange.Add(AvailableSymbolsPerReel[0][sym[0]]);
			}
		}
		if(m_symbolsToChange.Count > 0)
		{
			roundel.transform.GetComponent<ScalingButton>().SetButtonEnabled(false);
			
			if(m_roundelIsMoving)
			{
				yield return new WaitForSeconds(0.3f);
			}

			if(m_roundelIsOpen == false)
			{
				OpenRoundel();
				yield return new WaitForSeconds(0.5f);
			}
			GameObject framePivot = roundel.transform.Find("FramePivot").gameObject; 
			Vector3 originalPosition = framePivot.transform.position;
			
			framePivot.transform.positionTo(OPENING_ANIMATION_DELAY, new Vector3(viewAnchors.middleCenter.transform.position.x-588, viewAnchors.middleCenter.transform.position.y, 1.5f), false);
			framePivot.transform.scaleTo(OPENING_ANIMATION_DELAY, 2f, false);
			yield return new WaitForSeconds(.75f);
			int roundelSymbolCount = 1;

			// The frame sits on layer 0 during the reveals and returns to 16 afterwards.
			framePivot.transform.Find("Frame").gameObject.layer = 0;
			foreach(string sym in m_symbolsToChange)
			{
				// Each reveal stops the previous numbered clip and plays the next: the first stops
				// 0 and plays 1, the second stops 1 and plays 2.
				SoundManager.GetInstance().StopSoundEffect("Audio/maskedballnights_WildC" + (roundelSymbolCount - 1));
				SoundManager.GetInstance().PlaySoundEffect(ConfigManager.Config.GetBundleForGame(GameID), "Audio/maskedballnights_WildC" + roundelSymbolCount, 0.5f, 0f, false, true);
				roundelSymbolCount ++;
				yield return StartCoroutine(ToggleRoundelSymbol(sym));
			}
			framePivot.transform.Find("Frame").gameObject.layer = 16;

			// Wilds switch on reel by reel, 0.1 s apart, on every symbol controller of each reel,
			// for each changed name.
			for (int i = 0; i < slotReels.Length; i++)
			{
				SlotReel sr = slotReels[i];
			
				foreach(string sym in m_symbolsToChange)
				{
					m_resetSymbols = true;
					ToggleSymbol(sym, sr.symbolControllers);
				}
				yield return new WaitForSeconds(0.1f);
			}
			
			// The pivot goes back to its recorded position and scale 1 before StopSpin starts
			// stopping reels.
			framePivot.transform.positionTo(OPENING_ANIMATION_DELAY, originalPosition, false);
			framePivot.transform.scaleTo(OPENING_ANIMATION_DELAY, 1, false);
			yield return new WaitForSeconds(.35f);
		}
	}

	/// <summary>
	/// Activating shows the reveal effect for one second, then puts the roundel Wild in front at z
	/// -2 and hides BG. Deactivating has no wait, so the z 3 position and BG restore happen on the
	/// same frame. The Wild is on layer 0 while it is toggled and is returned to 16 at the end.
	/// </summary>
	IEnumerator ToggleRoundelSymbol(string symbolName, bool active = true)
	{
		GameObject symbol = roundel.transform.Find("FramePivot/Symbols/" + symbolName).gameObject;
		GameObject wild = symbol.transform.Find("Wild").gameObject;
		ChangeLayerRecursively(wild, 0);
		wild.SetActive(active);
		symbol.transform.Find("symbolReveal_FX").gameObject.SetActive(active);
		if(active)
		{
			yield return new WaitForSeconds(1);
		}
		wild.transform.localPosition = new Vector3(0, 10, (active)? -2 : 3);
		symbol.transform.Find("BG").gameObject.SetActive(!active);
		ChangeLayerRecursively(wild, 16);
		symbol.transform.Find("symbolReveal_FX").gameObject.SetActive(false);
	}

	/// <summary>
	/// Sets the named symbol's Wild child on every controller passed in.
	/// </summary>
	void ToggleSymbol(string symbol, SlotSymbolController[] ctrls, bool activeWild = true)
	{
		foreach(SlotSymbolController ctrl in ctrls)
		{
			ctrl.transform.Find(symbol + "/Wild").gameObject.SetActive(activeWild);
		}
	}

	/// <summary>
	/// Stops everything running on coroutainer, including payline cycling and fades, ends both FX
	/// groups, reverts celebrated symbols and then runs the base kill.
	/// </summary>
	public override IEnumerator KillPaylineCycle()
	{
		coroutainer.StopAllCoroutines();
		StartCoroutine(FxManager.Instance.StopFXGroup("WinCelebrations"));
		StartCoroutine(FxManager.Instance.StopFXGroup("ReelsFX"));
		ClearSymbolsCelebration();
		Base_SlotsSubView_KillPaylineCycle();
		yield return null;
	}

	public List<GameObject> GetViewObjects()
	{
		return viewObjects;
	}	
	
	/// <summary>
	/// cyclePayLines is set back to true before each cycle, because CyclePaylines may have cleared
	/// it on the previous result.
	/// </summary>
	protected override IEnumerator SpinResultHelper(ISpinResult spinResult)
	{
		cyclePayLines = true;
		yield return StartCoroutine(CyclePaylines(spinResult as SlotsSpinResult));
	}

	/// <summary>
	/// Restores both camera flags captured in MoveUIElementsToLayer before the base teardown.
	/// </summary>
	public override void DestroyView()
	{
		GameObject.Find("Viewport/UICamera").GetComponent<Camera>().clearFlags = subViewFlag;
		CameraManager.GetInstance().GetMainCamera().clearFlags = mainViewFlag;
		base.DestroyView();
	}

	/// <summary>
	/// Matches by substring, so any name containing "COIN" or "WOMAN" counts.
	/// </summary>
	public bool IsBonus(int index)
	{
		string symbol = symbolsAtIndexPosition[index];
		if(symbol.Contains("COIN") || symbol.Contains("WOMAN"))
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Records the object and then picks one of three cases. Symbols turned wild this spin get a
	/// gem created once under their Wild (named "gem" so later lookups reuse it), their "symbol"
	/// child moved to layer 15 and faded, and that child recorded too. A DIAMOND gets a spinning
	/// gem without fading. Any other symbol just fades. The wild check runs first, so a DIAMOND
	/// that became wild takes the wild path.
	/// </summary>
	private void DoSymbolCelebration(GameObject sym)
	{
		MaskedBallNightsSymbolsFading.Add(new KeyValuePair<GameObject, float>(sym, 1f));
		if(m_symbolsToChange.Contains(sym.name))
		{
			GameObject symbol = sym.transform.Find("Wild").gameObject;
			GameObject symbolObj = symbol.transform.Find("symbol").gameObject;
			Transform gem = symbol.transform.Find("gem");
			if(gem == null)
			{
				gem = GameObjectUtils.AddAndPosition(m_gem, symbol).transform;
				gem.gameObject.name = "gem";
			}
			symbolObj.layer = 15;
			if(!gem.gameObject.activeSelf)
			{
				gem.gameObject.SetActive(true);
				gem.GetComponent<Animator>().Play("gemRotation");
			}
			MaskedBallNightsSymbolsFading .Add(new KeyValuePair<GameObject, float>(symbolObj, 0.7f));
			coroutainer.StartCoroutine(FadeSymbol(symbolObj));
		}
		else if(sym.name == "DIAMOND")
		{
			Transform gem = sym.transform.Find("gem");
			if(gem == null)
			{
				gem = GameObjectUtils.AddAndPosition(m_gem, sym).transform;
				gem.gameObject.name = "gem";
			}
			if(!gem.gameObject.activeSelf)
			{
				gem.gameObject.SetActive(true);
				gem.GetComponent<Animator>().Play("gemSpinning");
			}
		}
		else
		{
			coroutainer.StartCoroutine(FadeSymbol(sym));
		}
	}

	/// <summary>
	/// Does nothing when Skip is set. Otherwise it plays the trigger sound, spawns the crow effect,
	/// and after 1 s shows the dialog at alpha 0 with smoke on. It fades in over 1 s on
	/// coroutainer, holds 3 s, snaps to alpha 0, waits 0.4 s and hides. That is about 4.5 s plus
	/// loading.
	/// </summary>
	public override IEnumerator ShowFSPlaque(int freeSpinsAwarded)
	{
		if (Skip)
		{
			yield break;
		}

		SoundManager.GetInstance().PlaySoundEffect("main",  SoundList.garvetra_FeatureTrigger, 0.5f, 0f, false, true);
		Coroutine<GameObject> coGetView = AssetBundleManager.GetAssetFromBundle<GameObject>(ConfigManager.Config.GetBundleForGame(GameID), "Prefabs/FX/crow_PS");
		yield return coGetView.coroutine;
		m_crows = UnityEngine.Object.Instantiate(coGetView.Value) as GameObject;
		yield return new WaitForSeconds(1);
		FreeSpinsDialog.SetActive(true);
		tk2dSprite fsSprite = FreeSpinsDialog.GetComponent<tk2dSprite>();
		tk2dSpriteUtils.AlphaTo(fsSprite, 0f);
		mpf.transform.Find("smoke_PS").gameObject.SetActive(true);
		yield return new WaitForSeconds(0.1f);
		coroutainer.StartCoroutine(tk2dSpriteUtils.AlphaTweenTo(fsSprite, 1,1f));
		yield return new WaitForSeconds(3);

		tk2dSpriteUtils.AlphaTo(fsSprite, 0f);
		yield return new WaitForSeconds(0.4f);

		HideFSPlaque();
	}

	/// <summary>
	/// Removes the crow instance from ShowFSPlaque, turns the smoke off and hides the dialog.
	/// </summary>
	public override void HideFSPlaque()
	{
		UnityEngine.Object.Destroy(m_crows);
		mpf.transform.Find("smoke_PS").gameObject.SetActive(false);
		FreeSpinsDialog.SetActive(false);
	}

	/// <summary>
	/// Returns true on the first instant free spins component whose HasTriggered reports true, and
	/// false when none does or the list is empty.
	/// </summary>
	public bool isBonusTriggered(ISpinResult spinResult)
	{
		foreach (ISlotsModelComponent component in spinResult.BonusComponents)
		{
			if (component is InstantFreeSpinsSpinResult)
			{
				if (((SlotsBonusComponent)component).HasTriggered())
				{
					return true;
				}
			}
		}
		return false;
	}
}
