/*
 * Runs the view for a five-reel slot game. It builds the background, the reels, an extra
 * copy-paste reel and a movable dragon frame, then animates reel stops, respins, nudges and win
 * displays from the spin result. PrepareView runs the setup in a fixed order: BuildMPF creates mpf
 * and coroutainer, and the later build steps and all fade and FX coroutines depend on both.
 * StopSpin takes one of two paths. When the result carries SlidesAndSpins, it runs the copy-paste
 * sweep and then each respin; otherwise it stops the reels one by one. Win display reads PLW as
 * triples and records each faded object in symbolsFading, so KillPaylineCycle can restore it.
 */
using DorveRo.MyVegas.Mobile.Network.Models.Games.Slots;
using DorveRo.MyVegas.Mobile.Network.Models.Games.Slots.Components;
using DorveRo.MyVegas.Mobile.Network.Models.Games.SlotsModels;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Random = UnityEngine.Random;
using FlyingFortuneGameModels = DorveRo.MyVegas.Mobile.Network.Models.Games.Garvetra.FlyingFortuneGameModels;
using FlyingFortuneSlotsModels = DorveRo.MyVegas.Mobile.Network.Models.Games.Garvetra.FlyingFortuneSlotsModels;
using SpinResult = DorveRo.MyVegas.Mobile.Network.Models.Games.SlotsModels.SpinResult;

public class FlyingFortuneSlotsSubView : SlotsSubView
{
	/// <summary>
	/// An extra reel built from reel 0's strip and layout. When idle it is parked 10000 units to
	/// the right of reel 0, and during the copy-paste feature it slides across the board.
	/// </summary>
	public FlyingFortuneSlotReel copyPasteReel;
	public FlyingFortuneSlotsSubView()
	{
	}

	public override List<string> GetBundleDependencies()
	{
		// The base class's list is extended in place with the shared bundles and this game's own
		// bundle, then returned.
		List<string> dependencies = base.GetBundleDependencies();
		dependencies.AddRange(new List<string>
		{
			"main",
			SlotsConfig.BUNDLE_COMMON_GARVETRA,
			SlotsConfig.BUNDLE_COMMON_SYMBOLS,
			ConfigManager.Config.GetBundleForGame("FlyingFortune")
		});
		return dependencies;
	}

	protected override void SetupAvailableSymbolsPerReel()
	{
		// All five reels take the same thirteen symbol names. majors keeps the first six, which
		// are passed to the five-of-a-kind celebration as its major symbols.
		AvailableSymbolsPerReel = new string[][]
		{
			new string[] { "DRAGON", "CHARACTER", "LIONHEAD", "COIN", "LANTERN", "FAN", "A", "K", "Q", "J", "TEN", "NINE", "INNER" },
			new string[] { "DRAGON", "CHARACTER", "LIONHEAD", "COIN", "LANTERN", "FAN", "A", "K", "Q", "J", "TEN", "NINE", "INNER" },
			new string[] { "DRAGON", "CHARACTER", "LIONHEAD", "COIN", "LANTERN", "FAN", "A", "K", "Q", "J", "TEN", "NINE", "INNER" },
			new string[] { "DRAGON", "CHARACTER", "LIONHEAD", "COIN", "LANTERN", "FAN", "A", "K", "Q", "J", "TEN", "NINE", "INNER" },
			new string[] { "DRAGON", "CHARACTER", "LIONHEAD", "COIN", "LANTERN", "FAN", "A", "K", "Q", "J", "TEN", "NINE", "INNER" }
		};
		majors = new List<string> { "DRAGON", "CHARACTER", "LIONHEAD", "COIN", "LANTERN", "FAN" };
		SingularSymbols = new string[] { "DRAGON", "CHARACTER", "LIONHEAD", "COIN", "LANTERN", "FAN", "A", "K", "Q", "J", "TEN", "NINE", "INNER" };
	}

	public override string GameName()
	{
		return "FlyingFortune";
	}

	protected override int NumReels()
	{
		return NUMBER_OF_REELS;
	}

	public override float SymbolHeight()
	{
		return SYMBOL_HEIGHT;
	}

	public override void OnSpinStart()
	{
		// Clearing Skip lets this spin's payline loops run, because AllPaylineLevelCelebration may
		// have set it during the last auto-spin. ResetReels removes the frames and glows left by
		// the previous respin feature.
		Skip = false;
		ResetReels();
	}

	public override void OnSpinStopped(int index, List<int> symbolIndicies, float delayTime)
	{
		// Pans the stop sound by reel position. Index 0 gives (-0.5 + 0) × 2 = -1 (full left),
		// index 2 gives 0 (centre) and index 4 gives (-0.5 + 1) × 2 = 1 (full right).
		SoundManager.GetInstance().GetComponent<AudioSource>().panStereo = (-0.5f + index / 4f) * 2f;
		SoundManager.GetInstance().PlaySoundEffect("main", SoundList.garvetra_ReelStop, 0.3f, delayTime);
	}

	protected override void preloadSoundFiles()
	{
		// This caches win sounds 01 to 24. Numbers below 10 get a leading zero, so 5 becomes
		// "garvetra_Win_05".
		for (int i = 1; i < 25; i++)
		{
			SoundManager.GetInstance().CacheSoundEffect("main", "audio/garvetra_Win_" + (i < 10 ? "0" : string.Empty) + i);
		}
		// Besides the numbered win sounds, the reel-stop, hit and feature sounds are cached before
		// play so the first use does not load them.
		SoundManager.GetInstance().CacheSoundEffect("main", SoundList.garvetra_ReelStop);
		SoundManager.GetInstance().CacheSoundEffect("main", SoundList.garvetra_hitP1);
		SoundManager.GetInstance().CacheSoundEffect("main", SoundList.garvetra_hitP2);
		SoundManager.GetInstance().CacheSoundEffect(ConfigManager.Config.GetBundleForGame("FlyingFortune"), SoundList.FlyingFortune_Spin10G);
		SoundManager.GetInstance().CacheSoundEffect(ConfigManager.Config.GetBundleForGame("FlyingFortune"), SoundList.FlyingFortune_Stop2);
		SoundManager.GetInstance().CacheSoundEffect(ConfigManager.Config.GetBundleForGame("FlyingFortune"), SoundList.FlyingFortune_DragonVO);
		SoundManager.GetInstance().CacheSoundEffect(ConfigManager.Config.GetBundleForGame("FlyingFortune"), SoundList.FlyingFortune_DragonVO);
	}

	public override void OnSpinComplete()
	{
	}

	protected override List<string> GetAdditionalGenericMessages()
	{
		// These are appended to the base class's rotating messages.
		return new List<string> { "Play 30 Lines. Press Spin to Play", "Bet MAX to Win More!" };
	}

	/// <summary>
	/// A symbol with an Animator just plays its "Animation" state, and the coroutine ends at once.
	/// A sprite symbol blinks twice: four 0.35 s fades with pauses totalling 0.6 s, about 2.0 s in
	/// all. A symbol with neither component is left unchanged.
	/// </summary>
	protected override IEnumerator FadeSymbol(GameObject sym)
	{
		if (sym.GetComponent<Animator>() != null)
		{
			sym.GetComponent<Animator>().Play("Animation");
		}
		else if (sym.GetComponent<SpriteRenderer>() != null)
		{
			SpriteRenderer symbol = sym.GetComponent<SpriteRenderer>();
			yield return StartCoroutine(AlphaTweenTo(symbol, 0f, 0.35f));
			yield return new WaitForSeconds(0.1f);
			yield return StartCoroutine(AlphaTweenTo(symbol, 1f, 0.35f));
			yield return new WaitForSeconds(0.2f);
			yield return StartCoroutine(AlphaTweenTo(symbol, 0f, 0.35f));
			yield return new WaitForSeconds(0.1f);
			yield return StartCoroutine(AlphaTweenTo(symbol, 1f, 0.35f));
			yield return new WaitForSeconds(0.2f);
		}
		yield break;
	}

	public override IEnumerator PrepareView()
	{
		// Reels sit at reelsXOffset + index × reelSpacing, so the five reels land at x -726, -364,
		// -2, 360 and 722, a row centred near zero.
		reelSpacing = 362f;
		reelsXOffset = -726f;
		// Used by GetSpinCost as extra lines charged on top of the paylines.
		SideWager = 15;
		FlyingFortuneGameModels.MetaData metaData = (FlyingFortuneGameModels.MetaData)GameManager.GetInstance().GetMetaData();
		// The saved state must be applied before the base preparation runs.
		SetInitialState(metaData.SlotsState);
		yield return StartCoroutine(Base_SlotsSubView_PrepareView());
		yield return StartCoroutine(LoadReelStripJsonConfig());
		// The background must exist before BuildGameView, which parents the reels under mpf and
		// looks up its children.
		yield return StartCoroutine(BuildMPF());
		reelsYOffset = 0f;
		yield return StartCoroutine(BuildGameView(mpf.transform, reelsXOffset, reelsYOffset, reelSpacing, specificReelYOffsets: null));
		// The spin button must exist before InitializeSpinControllers, which may rewrite its text
		// when a free-spin session is resumed.
		yield return StartCoroutine(CreateSpinButton("main", "Prefabs/Widgets/SpinButton"));
		InitializeSpinControllers(metaData.SlotsState);
		ActivateSpinControllers();
		SetInitialMPFScale();
		InitializationHasCompleted();
		yield break;
	}

	public override void InitializeSpinControllers(DorveRo.MyVegas.Mobile.Network.Models.Games.SlotsModels.State slotsState)
	{
		// Both controllers are always created. The regular one is current unless the saved state
		// shows free spins left. The check needs a non-null, non-empty FreeSpinState and reads
		// only its first entry.
		SpinControllers = new List<ISpinController>();

		FlyingFortuneSlotsSpinController bscSpinController = this.AddSpinController<FlyingFortuneSlotsSpinController>(slotsState);
		FlyingFortuneFreeSpinController bfsSpinController = this.AddSpinController<FlyingFortuneFreeSpinController>(slotsState);
		CurrentSpinController = bscSpinController;
		if (slotsState.FreeSpinState != null && slotsState.FreeSpinState.Length > 0 && slotsState.FreeSpinState[0].NumRemainingFreeSpins > 0)
		{
			CurrentSpinController = bfsSpinController;
			// For a resumed session the button reads "FREE SPINS" and shows the remaining count in
			// place of a wager.
			spinButton.SetTypeText("FREE");
			spinButton.SetSpinText("SPINS");
			spinButton.SetAmount(slotsState.FreeSpinState[0].NumRemainingFreeSpins);
		}
		// The completion handler is added as a component on this object and gets a reference back
		// to this view.
		FlyingFortuneSpinCompleteHandler handler = gameObject.AddComponent<FlyingFortuneSpinCompleteHandler>();
		handler.Initialize(this);
		SpinCompleteHandler = handler;
	}

	public override IEnumerator PlayOpeningAnimation()
	{
		yield return StartCoroutine(AnimateMPFToProperScale());
		// OPENING_ANIMATION_DELAY also sets how long ResetDragon takes to slide the dragon home.
		yield return new WaitForSeconds(OPENING_ANIMATION_DELAY);
		yield return StartCoroutine(Base_SlotsSubView_PlayOpeningAnimation());
		yield break;
	}

	public override long GetSpinCost()
	{
		// The wager per line is charged for every payline plus the SideWager lines. With 10 per
		// line, the cost is 10 × NUMBER_OF_PAYLINES + 10 × 15, that is 150 more than the paylines
		// alone.
		return popsicle.GetWagerPerLine() * NUMBER_OF_PAYLINES + popsicle.GetWagerPerLine() * SideWager;
	}

	public override void ShowPaytable()
	{
		// instantiate paytable dialog from referenced assetbundle
		DialogManager.GetInstance().ShowDialogInAssetBundle(ConfigManager.Config.GetBundleForGame(GameID), "prefabs/Paytable/PaytableDialog", (Dialog d) => { }, DialogManager.DialogTagEnum.None);
	}

	public override IEnumerator PlayClosingAnimation()
	{
		// The cast picks the concrete type from IsFreeSpinMode, so it expects the current
		// controller to be one of the two made in InitializeSpinControllers.
		if(!CurrentSpinController.IsFreeSpinMode())
			((FlyingFortuneSlotsSpinController)CurrentSpinController).StopAllCoroutines();
		else
			((FlyingFortuneFreeSpinController)CurrentSpinController).StopAllCoroutines();

		// Both FX groups are stopped and awaited, and then all remaining coroutines on coroutainer
		// are stopped. No fade or payline coroutine is left to touch objects during the base
		// closing animation.
		yield return coroutainer.StartCoroutine(FxManager.Instance.StopFXGroup("WinCelebrations"));
		yield return coroutainer.StartCoroutine(FxManager.Instance.StopFXGroup("ReelsFX"));
		coroutainer.StopAllCoroutines();
		// Waits one frame before handing over to the base closing animation.
		yield return null;

		yield return Base_SubViewController_PlayClosingAnimation();
		yield break;
	}

	protected IEnumerator BuildMPF()
	{
		// coroutainer is placed on mpf, so fades, payline drawing and FX run there. They can be
		// stopped as a group by KillPaylineCycle and PlayClosingAnimation without stopping this
		// component's own coroutines.
		yield return AssetBundleManager.GetAssetFromBundle<GameObject>(ConfigManager.Config.GetBundleForGame(GameID), "prefabs/Slots/MPF/FlyingFortuneSlotsBG", delegate (GameObject prefab)
		{
			mpf = InstantiateAndAnchorPrefab(prefab, NinePointAnchor.Location.MiddleCenter, new Vector3(0,0,0));
			viewObjects.Add(mpf);
			coroutainer = mpf.AddComponent<FxCoroutainer>();
		}, false, false, false, true);

		yield break;
	}

	protected override IEnumerator BuildGameView(Transform subViewRenderPlaneParent, float xOffset, float yOffset, float reelXSpacing = -657f, List<float> specificReelYOffsets = null)
	{
		// The reelSpacing field set in PrepareView is what reaches the base class; the
		// reelXSpacing parameter is not passed on.
		yield return StartCoroutine(Base_SlotsSubView_BuildGameView(subViewRenderPlaneParent, xOffset, yOffset, reelSpacing, null));

		// metaData here is the inherited field, read under the key "SlotsState".
		DorveRo.MyVegas.Mobile.Network.Models.Games.SlotsModels.State slotsState = (DorveRo.MyVegas.Mobile.Network.Models.Games.SlotsModels.State)metaData.GetState("SlotsState");

		// if we have free spins left to play, we need to deactivate the popsicle here before code tries to reference it
		if (slotsState.FreeSpinState != null && slotsState.FreeSpinState.Length > 0 && slotsState.FreeSpinState[0].NumRemainingFreeSpins > 0)
		{
			popsicle.gameObject.SetActive(false);
			ToggleFreeSpins(true);
		}

		// The numbered children of this dialog are switched on and off by ShowFSPlaque and
		// HideFSPlaque.
		FreeSpinsDialog = mpf.transform.Find("FreeSpinsDialog").gameObject;

		yield return StartCoroutine(AccumulatorFactory.CreateLoyaltyAccumulator(sidebarController, delegate (GameObject accumulator)
		{
			loyaltyAccumulator = accumulator.GetComponent<LoyaltyBarAccumulator>();
			loyaltyAccumulator.Setup(PlayerProgressManager.GetInstance().loyaltyAccumulatorBalance, PlayerProgressManager.GetInstance().loyaltyIsAvailable);
		}, true));

		// Paylines drawn from now on use the FlyingFortunePayLine type.
		payLineToUse = typeof(FlyingFortunePayLine);

		yield return AssetBundleManager.GetAssetFromBundle<GameObject>(SlotsConfig.BUNDLE_COMMON_GARVETRA, "FX/FiveOfAKindEffect", delegate (GameObject prefab)
		{
			// The prefab is kept for the five-of-a-kind celebrations built in ShowAllPaylineWin
			// and StopSpin.
			m_fiveOfAKindFXPrefab = prefab;
		}, false, false, false, true);

		// MoveDragon moves dragonFrame and dragonHead, and CopyPasteReels turns dragonFire on and
		// off.
		dragonFrame = mpf.transform.Find("Normal/Dragon/Frame").gameObject;
		dragonHead = mpf.transform.Find("Normal/Dragon/Frame/Head").gameObject;
		dragonFire = mpf.transform.Find("Normal/Dragon/DragonFrameHeadEffects").gameObject;
		yield break;
	}

	public override void generatePayline(IPayLine target, int payline)
	{
		// The payline is built at -52 with a large x overflow and z -30, sized to this game's
		// visible symbols per reel.
		target.BuildPayLine(-52f, payline, getVisibleSymbolsPerReel(), xOffset:1000, mat: null, xOverflow:2000f, zPos: -30f);
	}

	protected override IEnumerator BuildSlotReels(int numberOfReels, float xOffset, float yOffset, DorveRo.MyVegas.Mobile.Network.Models.Games.SlotsModels.State slotsState, string slotSymbolPrefab = "prefabs/Slots/Reels/SlotSymbol", int[][] recoveredReelsBySymbolIndex = null, float reelXSpacing = -657f, List<float> specificReelYOffsets = null)
	{
		// One template symbol is loaded, and each common symbol prefab is attached to it as an
		// inactive child. Every reel then clones from a template that holds all variants. The
		// template is destroyed only after the copy-paste reel, the last user, is built.
		GameObject symbolPrefab = null;
		yield return AssetBundleManager.GetAssetFromBundle<GameObject>(ConfigManager.Config.GetBundleForGame(GameID), slotSymbolPrefab, delegate (GameObject go)
		{
			symbolPrefab = UnityEngine.Object.Instantiate(go) as GameObject;
			go.transform.position += new Vector3(0f, 0f, 500f);
		}, false, false, false, true);
		foreach (var symbol in CommonSymbols)
		{
			yield return AssetBundleManager.GetAssetFromBundle<GameObject>(SlotsConfig.BUNDLE_COMMON_SYMBOLS, symbol, delegate (GameObject prefab)
			{
				GameObject child = UnityEngine.Object.Instantiate(prefab) as GameObject;
				child.name = prefab.name;
				child.transform.parent = symbolPrefab.transform;
				child.transform.localPosition = new Vector3(0f, 0f, 2f);
				// Child symbols sit slightly in front of the template (local z 2) and are scaled
				// to 0.963.
				child.transform.localScale = new Vector3(0.963f, 0.963f, 0.963f);
				child.SetActive(false);
			}, false, false, false, true);
		}

		//add our big symbols to the list of finishing in front
		List<string> LargeSymbols = new List<string>();
		LargeSymbols.Add("DRAGON");
		LargeSymbols.Add("INNER");

		FindSymbolGroupIndices(slotsState);

		int[][] reelSymbols;

		// A recovered layout is used when one is supplied; otherwise the layout is repacked from
		// the saved state.
		if (recoveredReelsBySymbolIndex != null)
		{
			reelSymbols = RepackReelSymbols(ref recoveredReelsBySymbolIndex, ref slotsState);
		}
		else
		{
			reelSymbols = RepackReelSymbols(ref slotsState);
		}

		for (int reelIndex = 0; reelIndex < numberOfReels; reelIndex++)
		{
			GameObject swGo = new GameObject("SlotReel-" + reelIndex);
			swGo.transform.parent = viewAnchors.middleCenter.transform;
			// Each reel is placed at xOffset + index × reelSpacing under the middle-centre anchor.
			swGo.transform.localPosition = new Vector3(xOffset + (reelIndex * reelSpacing), yOffset, 0f);
			FlyingFortuneSlotReel sr = swGo.AddComponent<FlyingFortuneSlotReel>();
			sr.SetReelStripReadIndexStart(Offset_ReelResultIndex);
			slotReels[reelIndex] = sr;
			List<string> symbols = new List<string>((IEnumerable<string>)symbolsAtIndexPosition);
			ReelStrip reel_strip = ReelStrips.GetStripByName("Reel" + reelIndex.ToString());
			// Only the real reels get the singular symbol indices on their strip; the copy-paste
			// reel below does not.
			reel_strip.SetSingles(SingularSymbolIndices);
			sr.CreateReel(this, symbolPrefab, symbols, getVisibleSymbolsPerReel(), reelIndex, SymbolHeight(), AvailableSymbolsPerReel[reelIndex], reelSymbols[reelIndex], reel_strip, yOffset, 256f, 300f);
			sr.SetSymbolsThatFinishInFrontOfReels(LargeSymbols);
			foreach (var symbol in sr.symbolControllers)
			{
				// Every symbol controller must have a child named "INNER" carrying a
				// MayanChiefSlotSymbolController, or Find returns null and this line throws.
				symbol.transform.Find("INNER").GetComponent<MayanChiefSlotSymbolController>().Initialize(symbols, 1, 256f, 300f);
			}

			// Reel 0 gets the SourceFrame at z -60, and the other reels get the plain Frame at z
			// -70.
			if (reelIndex == 0)
			{
				yield return StartCoroutine(sr.CreateFrame(ConfigManager.Config.GetBundleForGame(GameID), "prefabs/Slots/Reels/SourceFrame", new Vector3(0f, 576f, -60f)));
			}
			else
			{
				yield return StartCoroutine(sr.CreateFrame(ConfigManager.Config.GetBundleForGame(GameID), "prefabs/Slots/Reels/Frame", new Vector3(0f, 576f, -70f)));
			}

			viewObjects.Add(swGo);
		}

		//build our tall reel over symbols
		for (int i = 0; i < numberOfReels; i++)
		{
			yield return StartCoroutine(slotReels[i].GetFullReelAnimation(ConfigManager.Config.GetBundleForGame(GameID), "Prefabs/Slots/Reels/TallDragon", -141f, -40f));
		}

		// The copy-paste reel copies reel 0: same position, strip "Reel0", same symbol list and
		// reel 0's layout. When it slides over another reel, it shows what reel 0 stopped on.
		GameObject copyPasteReelGO = new GameObject("CopyPasteReel");
		copyPasteReelGO.transform.parent = viewAnchors.middleCenter.transform;
		copyPasteReelGO.transform.localPosition = slotReels[0].transform.localPosition;
		copyPasteReel = copyPasteReelGO.AddComponent<FlyingFortuneSlotReel>();
		copyPasteReel.SetReelStripReadIndexStart(Offset_ReelResultIndex);
		copyPasteReel.CreateReel(this, symbolPrefab, new List<string>((IEnumerable<string>)symbolsAtIndexPosition), getVisibleSymbolsPerReel(), 0, SymbolHeight(), AvailableSymbolsPerReel[0], reelSymbols[0], ReelStrips.GetStripByName("Reel" + 0), yOffset, 256f, 300f);
		copyPasteReel.SetSymbolsThatFinishInFrontOfReels(LargeSymbols);
		foreach (var symbol in copyPasteReel.symbolControllers)
		{
			symbol.transform.Find("INNER").GetComponent<MayanChiefSlotSymbolController>().Initialize(new List<string>((IEnumerable<string>)symbolsAtIndexPosition), 1, 256f, 300f);
		}
		// Its frame uses z -90, a different depth from the -60 and -70 used for the reel frames.
		yield return StartCoroutine(copyPasteReel.CreateFrame(ConfigManager.Config.GetBundleForGame(GameID), "prefabs/Slots/Reels/CopyPasteFrame", new Vector3(0f, 576f, -90f)));
		yield return StartCoroutine(copyPasteReel.GetFullReelAnimation(ConfigManager.Config.GetBundleForGame(GameID), "Prefabs/Slots/Reels/TallDragon", -141f, -40f));
		viewObjects.Add(copyPasteReelGO);
		// Once built, the copy-paste reel is moved out of view rather than deactivated.
		HideCopyPasteReel();
		Destroy(symbolPrefab);
	}

	protected override IEnumerator AllPaylineLevelCelebration(string level, long totalWinnings)
	{
		// The claim is registered before the celebration, and its id is passed to the celebration.
		int claimID = ChipMeter.instance.AddClaim(totalWinnings);

		GarvetraWinCelebrations celeb = new GarvetraWinCelebrations(level,
															   totalWinnings,
															   CurrentSpinController.IsFreeSpinMode() || CurrentSpinController.IsAutoSpinMode(),
															   claimID,
															   true);
		celeb.winDialogPrefab = mpf.transform.Find("WinDialogue").gameObject;

		// While this flag is set, CyclePaylines keeps wrapping its index instead of ending after
		// one pass.
		celebrationsPlaying = true;
		yield return FxManager.Instance.SpawnFX(celeb, "WinCelebrations");
		celebrationsPlaying = false;

		// int.MinValue stands for no claim, so only the chip display is refreshed; otherwise the
		// claim itself is settled.
		if (claimID == int.MinValue)
		{
			EventManager.OnUpdateChipDisplay(true, true);
		}
		else
		{
			EventManager.OnClaimChips(claimID);
		}

		// In auto-spin mode that is not about to end, setting Skip cuts short the payline loops so
		// the next spin can start.
		if (CurrentSpinController.IsAutoSpinMode() && !CurrentSpinController.WillExitAutoSpinMode())
		{
			Skip = true;
		}
	}

	/// <summary>
	/// True only if some bonus component is an instant-free-spins result that reports it has
	/// triggered.
	/// </summary>
	public bool isBonusTriggered(ISpinResult spinResult)
	{
		//Gets if a bonus game was triggered from the spin result and whether it hadn't already finished
		foreach (ISlotsModelComponent component in spinResult.BonusComponents)
		{
			if (component is DorveRo.MyVegas.Mobile.Network.Models.Games.Slots.Components.InstantFreeSpinsModel.InstantFreeSpinsSpinResult && ((SlotsBonusComponent)component).HasTriggered())
				return true;
		}

		return false;
	}

	public override IEnumerator ShowAllPaylineWin(ISpinResult spinResult)
	{
		// The celebration runs first when WinMultiple is at least 5. It is built from
		// mostRecentResult, not from the spinResult argument.
		if (CanTriggerFiveOfAKind(spinResult as FlyingFortuneSlotsModels.SpinResult))
		{
			FlyingFortuneFiveOfAKindCelebration fx = new FlyingFortuneFiveOfAKindCelebration(mostRecentResult.PLW, (mostRecentResult as FlyingFortuneSlotsModels.SpinResult).FinalReelsBySymbolIndex, m_fiveOfAKindFXPrefab, majors, symbolsAtIndexPosition, slotReels, "DRAGON");
			yield return FxManager.Instance.SpawnFX(fx, "ReelsFX");
		}

		// PLW holds triples: payline index, payout and reel mask. The loop steps by 3 and ends
		// early once Skip is set.
		for (int plwIndex = 0; plwIndex < spinResult.PLW.Length && !Skip; plwIndex += 3)
		{
			int paylineIndex = (int)spinResult.PLW[plwIndex];
			int mask = (int)spinResult.PLW[plwIndex + 2];

			List<int> payLineYValues = GameManager.GetInstance().GetMetaData().GetSlotPaylines()[paylineIndex];
			// Symbols are highlighted only while this result is still the latest one.
			if (mostRecentResult == spinResult)
			{
				for (int i = 0; i <payLineYValues.Count; i++)
				{
					// Bit i of the mask stands for reel i. Testing the low bit, clearing it and
					// halving moves to the next reel. Mask 5 (binary 101) highlights reels 0 and
					// 2, and mask 7 highlights reels 0 to 2.
					if (mask % 2 == 1 && slotReels[i].getSymbolByLocation(payLineYValues[i]) != null)
					{
						//This is the symbol we're looking at
						GameObject symbolObj = SlotReels[i].getSymbolByLocation(payLineYValues[i]).GetComponent<SlotSymbolController>().GetActiveSymbol();
						// A reel running its full-height animation replays that animation instead
						// of fading a single symbol.
						if ((SlotReels[i] as FlyingFortuneSlotReel).IsFullReelAnimationActive())
						{
							SlotReels[i].SetFullReelAnimationActive(true, "Animation");
						}
						//Fade out the symbol in the back if there are two symbols and we're looking at the one in front
						else if (symbolObj.GetComponent<MayanChiefSlotSymbolController>())
						{
							GameObject hiddenSymbol = symbolObj.GetComponent<MayanChiefSlotSymbolController>().GetActiveSymbol();
							symbolsFading.Add(hiddenSymbol);
							coroutainer.StartCoroutine(FadeSymbol(hiddenSymbol));
						}
						else
						{
							symbolsFading.Add(symbolObj);
							coroutainer.StartCoroutine(FadeSymbol(symbolObj));
						}
						mask--;
					}
					mask /= 2;
				}
			}
		}

		// When skipped, the fly-off and the 2.5 s hold are both left out.
		if (Skip == true)
		{
			yield break;
		}

		// The fly-off runs alongside while this coroutine holds for 2.5 s.
		StartCoroutine(ShowWinFlyoff(spinResult.TotalPayout));

		yield return new WaitForSeconds(2.5f);
	}

	/// <summary>
	/// Only updates the offset through CalculateOffset; there is no symbol animation here.
	/// </summary>
	public IEnumerator CycleBonusSymbols(ISpinResult spinResult)
	{
		//Set the offset so the bonus indicator updates its count
		CalculateOffset(spinResult);
		yield break;
	}

	protected override IEnumerator CyclePaylines(SpinResult spinResult)
	{
		bool loopedOnce = false;

		// Nothing is cycled for a zero payout or for a result that a newer spin has replaced.
		if (spinResult.TotalPayout == 0 || mostRecentResult != spinResult)
			yield break;

		// if bonus was triggered in spin result, don't cycle payline since bonus game begins immediately afterwards
		if (blockingBonusInProgress)
		{
			yield break;
		}

		// The index is advanced only at the bottom, and only while this result is still the
		// latest.
		for (int plwIndex = 0; cyclePayLines && !Skip; )
		{
			int paylineIndex = (int)spinResult.PLW[plwIndex];
			var paylinePayout = spinResult.PLW[plwIndex + 1];
			int mask = (int)spinResult.PLW[plwIndex + 2];

			List<List<int>> slotsPaylines = GameManager.GetInstance().GetMetaData().GetSlotPaylines();
			// If the payline table or the entry is missing, the line is skipped with no 2 s hold.
			if (slotsPaylines != null && slotsPaylines[paylineIndex] != null)
			{
				List<int> payLineYValues = slotsPaylines[paylineIndex];

				if (mostRecentResult == spinResult)
				{
					for (int i = 0; i < payLineYValues.Count; i++)
					{
						if (mask % 2 == 1)
						{
							//This is the symbol we're looking at
							GameObject symbolObj = SlotReels[i].getSymbolByLocation(payLineYValues[i]).GetComponent<SlotSymbolController>().GetActiveSymbol();
							//Fade out the symbol in the back if there are two symbols and we're looking at the one in front
							if (symbolObj.GetComponent<MayanChiefSlotSymbolController>())
							{
								GameObject hiddenSymbol = symbolObj.GetComponent<MayanChiefSlotSymbolController>().GetActiveSymbol();
								symbolsFading.Add(hiddenSymbol);
								coroutainer.StartCoroutine(FadeSymbol(hiddenSymbol));
							}
							else
							{
								symbolsFading.Add(symbolObj);
								coroutainer.StartCoroutine(FadeSymbol(symbolObj));
							}
							mask--;
						}
						mask /= 2;
					}

					yield return coroutainer.StartCoroutine(DrawPayline(spinResult.TotalPayout, paylineIndex, paylinePayout, mask, spinResult));
				}

				// Each winning line stays on screen for 2 s before it is hidden.
				yield return new WaitForSeconds(2.0f);
			}

			if (mostRecentResult == spinResult)
			{
				HidePayline(paylineIndex);

				// Example: PLW of length 6 (two wins) moves the index 0, 3, 6.
				plwIndex += 3;
				if(!loopedOnce)
				{
					loopedOnce = plwIndex >= spinResult.PLW.Length;
				}

				// In normal play (not free spins, not staying in auto-spin) or while a celebration
				// plays, the index wraps: 6 % 6 = 0, so the lines cycle until cyclePayLines or
				// Skip stops the loop. In free or auto spins, reaching 6 sets loopedOnce and ends
				// the loop after one pass.
				if ((!CurrentSpinController.IsFreeSpinMode() && (!CurrentSpinController.IsAutoSpinMode() || CurrentSpinController.WillExitAutoSpinMode())) || celebrationsPlaying)
				{
					plwIndex %= spinResult.PLW.Length;
				}
				else if(loopedOnce)
				{
					cyclePayLines = false;
				}
			}
		}
	}

	public override void OnIndexedReelStopped(int index, List<string> symbols)
	{
	}

	/// <summary>
	/// Payline rows are mirrored as 2 - y, so 0 and 2 swap and 1 stays. Only the low bit of the
	/// mask is tested, so the caller must shift the mask to the reel in question. A payline of
	/// [0,1,2,…] becomes [2,1,0,…], so index 0 with symbolIndex 2 and an odd mask gives true.
	/// </summary>
	bool BonusSymbolInPayline(int index, int payLineIndex, int mask, int symbolIndex)
	{
		//Reverse the list we get to compare with the reel outputs
		List<int> payLineYValues = GameManager.GetInstance().GetMetaData().GetSlotPaylines()[payLineIndex];
		payLineYValues = payLineYValues.Select(x => 2-x).ToList();

		if (payLineYValues[index] == symbolIndex && mask % 2 == 1)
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
		// Everything on coroutainer is stopped before alpha is restored, so no running fade can
		// dim a symbol again after the reset.
		coroutainer.StopAllCoroutines();
		coroutainer.StartCoroutine(FxManager.Instance.StopFXGroup("WinCelebrations"));
		coroutainer.StartCoroutine(FxManager.Instance.StopFXGroup("ReelsFX"));
		foreach (GameObject sym in symbolsFading)
		{
			// tk2dSprite is checked before SpriteRenderer. Animator symbols are also sent back to
			// "Idle" whatever sprite type they use.
			if (sym.GetComponent<tk2dSprite>() != null)
			{
				tk2dSpriteUtils.AlphaTo(sym.GetComponent<tk2dSprite>(), 1f);
			}
			else if (sym.GetComponent<SpriteRenderer>() != null)
			{
				AlphaTo(sym.GetComponent<SpriteRenderer>(), 1f);
			}

			if (sym.GetComponent<Animator>() != null)
			{
				sym.GetComponent<Animator>().Play("Idle");
			}
		}

		// Clearing the list means the next spin only restores what it fades itself.
		symbolsFading.Clear();
		Base_SlotsSubView_KillPaylineCycle();
		yield return null;
	}

	public override IEnumerator StopSpin(int[][] reelsBySymbolIndex, ISpinResult spinResult)
	{	
		RepackReelSymbols(ref spinResult);

		// Before any stop, every door on every reel and on the copy-paste reel is reset to show
		// TransformSymbolTargetIndex, so opened doors reveal that symbol.
		int transformSymbolTargetIndex = ((FlyingFortuneSlotsModels.SpinResult)spinResult).TransformSymbolTargetIndex;

		foreach (var reel in slotReels)
		{
			foreach (var symbols in reel.symbolControllers)
				ChangeDoors(symbols, transformSymbolTargetIndex);
		}

		foreach (var symbols in copyPasteReel.symbolControllers)
			ChangeDoors(symbols, transformSymbolTargetIndex);

		FlyingFortuneSlotsModels.SlidesAndSpins slidesAndSpins = (spinResult as FlyingFortuneSlotsModels.SpinResult).SlidesAndSpins;

		if (slidesAndSpins != null)
		{
			// These are the indices of DRAGON and INNER in symbolsAtIndexPosition, or -1 if a name
			// is absent.
			int wildSymbol = symbolsAtIndexPosition.IndexOf("DRAGON");
			int transformSymbol = symbolsAtIndexPosition.IndexOf("INNER");

			// Reel 0 and the copy-paste reel stop on the same column, so the copy-paste reel
			// carries reel 0's result.
			StartCoroutine(slotReels[0].StopSpin(reelsBySymbolIndex[0], delegate { }));
			StartCoroutine(copyPasteReel.StopSpin(reelsBySymbolIndex[0], delegate { }));
			yield return new WaitForSeconds(CurrentSpinController.VariableReelStopTime);

			//show the shroud here first
			foreach (FlyingFortuneSlotReel sr in slotReels)
			{
				if (sr != slotReels[0])
				{
					sr.ShowShroud();
					sr.ShowSymbolGlow();
				}
			}

			// The looping spin sound covers the copy-paste sweep. CopyPasteReels stops it at the
			// fifth stamp, and after each respin it is stopped again.
			SoundManager.GetInstance().PlaySoundEffect(ConfigManager.Config.GetBundleForGame("FlyingFortune"), SoundList.FlyingFortune_Spin10G, 0.3f, 0f, true, true);
			yield return StartCoroutine(CopyPasteReels(spinResult, false));

			// Respin 0 uses the reels still spinning after the sweep. Later respins restart only
			// the unlocked reels, and they wait 0.75 s only if at least one reel spun.
			for (int i = 0; i < slidesAndSpins.Respins.Length; i++)
			{
				FlyingFortuneSlotsModels.Respin respin = slidesAndSpins.Respins[i];
				if (i > 0)
				{
					bool reelSpun = false;
					for (int j = 0; j < slotReels.Length; j++)
					{
						FlyingFortuneSlotReel sr = slotReels[j] as FlyingFortuneSlotReel;
						if (!respin.LockedReels[j])
						{
							sr.Spin();
							reelSpun = true;
						}
					}
					if (reelSpun)
					{
						SoundManager.GetInstance().PlaySoundEffect(ConfigManager.Config.GetBundleForGame("FlyingFortune"), SoundList.FlyingFortune_Spin10G, 0.5f, 0f, true, true);
						yield return new WaitForSeconds(0.75f);
					}
				}

				// The delegate is declared inside the loop, so each one captures its own respin.
				// It passes SingularSymbolIndices on, not the stopped symbols.
				System.Action<int, List<int>, float> SpinStopped = delegate (int index, List<int> symbolIndicies, float delayTime)
				{
					StartCoroutine(RespinStopped(respin, index, SingularSymbolIndices, delayTime));
				};

				for (int j = 0; j < slotReels.Length; j++)
				{
					FlyingFortuneSlotReel sr = slotReels[j] as FlyingFortuneSlotReel;
					// Only unlocked reels with at least one candidate column stop, each on its
					// first candidate, 0.3 s apart.
					if (!respin.LockedReels[j] && respin.PossibleReelRespinSymbols[j].Any())
					{
						StartCoroutine(sr.StopSpin(respin.PossibleReelRespinSymbols[j][0], SpinStopped, immediately:false, putSymbolsInFront:false));
						SendStopAlert(j, reelsBySymbolIndex);
						yield return new WaitForSeconds(0.3f);
					}
				}

				yield return StartCoroutine(WaitForReelSpinCompletion());
				SoundManager.GetInstance().StopLoopingSoundEffect(SoundList.FlyingFortune_Spin10G);
				bool nudged = false;
				// Only the first PossibleNudge is applied. Symbols listed above a reel nudge it
				// down, and symbols listed below nudge it up.
				if (respin.PossibleNudge.Any())
				{
					nudged = true;
					yield return new WaitForSeconds(0.15f);
					FlyingFortuneSlotsModels.PossibleNudge possibleNudge = respin.PossibleNudge.First();
					for (int j = 0; j < slotReels.Length; j++)
					{
						if (possibleNudge.ReelsBySymbolIndexAbove[j].Any())
						{
							StartCoroutine(slotReels[j].NudgeDownToVisibleIndices(possibleNudge.ReelsBySymbolIndexAbove[j]));
						}

						if (possibleNudge.ReelsBySymbolIndexBelow[j].Any())
						{
							StartCoroutine(slotReels[j].NudgeUpToVisibleIndices(possibleNudge.ReelsBySymbolIndexBelow[j]));
						}
					}

					SoundManager.GetInstance().PlaySoundEffect(ConfigManager.Config.GetBundleForGame("FlyingFortune"), SoundList.FlyingFortune_Nudge, 0.5f, 0f, false, true);
					yield return StartCoroutine(WaitForReelSpinCompletion());

					//set its reel depth to be in front of the others before cleanup
					for(int j = 0; j < slotReels.Length;j ++)
					{
						FlyingFortuneSlotReel sr = slotReels[j] as FlyingFortuneSlotReel;
						sr.PutSymbolsInFront();
						if (possibleNudge.ReelsBySymbolIndexAbove[j].Any() || possibleNudge.ReelsBySymbolIndexBelow[j].Any())
						{
							sr.HideSymbolGlow();
						}
					}
				}

				// This is for respins with stacked symbols after the first respin
				if (!nudged && i < slidesAndSpins.Respins.Length - 1)
				{
					// A column counts as a stack when the TakeWhile count equals its length,
					// meaning every entry is the symbol. [d,d,d] gives 3 == 3, while [d,x,d] gives
					// 1 ≠ 3. Only non-null, non-empty candidate lists are checked, each on its
					// first column.
					var dragonStack = respin.PossibleReelRespinSymbols.Where(x => x != null && x.Length > 0).Select(y => y[0]).Where(z => z.TakeWhile(w => w == wildSymbol).Count() == z.Length);
					var innerStack = respin.PossibleReelRespinSymbols.Where(x => x != null && x.Length > 0).Select(y => y[0]).Where(z => z.TakeWhile(w => w == transformSymbol).Count() == z.Length);

					if (dragonStack.Any() || innerStack.Any())
					{
						yield return StartCoroutine(WaitForReelSpinCompletion());
						yield return new WaitForSeconds(0.15f);
					}
				}
			}

			long[] PLW = spinResult.PLW;
			int[][] FinalReelsBySymbolIndex = (spinResult as FlyingFortuneSlotsModels.SpinResult).FinalReelsBySymbolIndex;
			FlyingFortuneFiveOfAKindCelebration fx = new FlyingFortuneFiveOfAKindCelebration(PLW, FinalReelsBySymbolIndex, m_fiveOfAKindFXPrefab, majors, symbolsAtIndexPosition, slotReels, "DRAGON");
			// This is decided before the doors open, because it chooses whether the shroud hides
			// with or without a fade.
			bool willTriggerFiveOfAKind = fx.HasFiveOfAKind() && CanTriggerFiveOfAKind(spinResult as FlyingFortuneSlotsModels.SpinResult);

			if (willTriggerFiveOfAKind)
			{
				// instant illumination/gloss symbols will be overwritten during FiveOfAKind celebration
				foreach (FlyingFortuneSlotReel sr in slotReels)
					sr.HideShroud(false);
			}
			else
			{
				// Otherwise we can hide the instant illumination now
				foreach (FlyingFortuneSlotReel sr in slotReels)
					sr.HideShroud(true);

				// This is here to stop the dragon animation from playing too quickly if fading shroud was used
				yield return new WaitForSeconds(0.4f);
			}

			// Open the door last
			yield return StartCoroutine(OpenSymbolDoors());

			// Each entry holds the reel's final column when every symbol in it is DRAGON, and null
			// otherwise.
			int[][] stackedWildReels = FinalReelsBySymbolIndex.Select(x => (x.TakeWhile(y => y == wildSymbol).Count() == x.Length) ? x : null).ToArray();

			// Set the reels with stacked wilds/reel animations
			for (int i = 0; i < stackedWildReels.Length; i++)
			{
				int reelMask = 1 << i;

				if (stackedWildReels[i] == null)
					continue;

				for (int j = 0; j < PLW.Length; j += 3)
				{
					int mask = (int)PLW[j + 2];
					// Reel 2 has reelMask 4. A payline mask of 7 (binary 00111) gives 7 & 4 = 4,
					// so the reel's full animation starts; the first matching payline is enough.
					if ((mask & reelMask) == reelMask)
					{
						slotReels[i].SetFullReelAnimationActive(true, string.Empty);
						break;
					}
				}
			}

			// Play the dragon if there are 3 reels contributing that are stacked
			int reelCount = FinalReelsBySymbolIndex.TakeWhile(x => x.TakeWhile(y => y == wildSymbol).Count() == x.Length).Count();
			if (reelCount >= 3)
			{
				SoundManager.GetInstance().PlaySoundEffect(ConfigManager.Config.GetBundleForGame("FlyingFortune"), SoundList.FlyingFortune_MarkDragonVO, 0.5f, 0f, false, true);
				yield return new WaitForSeconds(0.5f);
				SoundManager.GetInstance().PlaySoundEffect(ConfigManager.Config.GetBundleForGame("FlyingFortune"), SoundList.FlyingFortune_DragonMusic, 0.5f, 0f, false, true);
				yield return new WaitForSeconds(0.2f);

				// set our full reels
				for (int i = 0; i < stackedWildReels.Length; i++)
				{
					if (stackedWildReels[i] != null)
					{
						slotReels[i].SetFullReelAnimationActive(true, "Once");
					}
				}

				yield return new WaitForSeconds(2.0f);

				// if there's no celebration pause for 1s
				if (willTriggerFiveOfAKind == false)
					yield return new WaitForSeconds(1.0f);
			}
			// Not awaited; the dragon slides back to x 0 over OPENING_ANIMATION_DELAY while the
			// spin completes.
			StartCoroutine(ResetDragon(OPENING_ANIMATION_DELAY));
		}
		else
		{
			for (int i = 0; i < slotReels.Length; i++)
			{
				SlotReel sr = slotReels[i];
				// Reels stop left to right, VariableReelStopTime apart. With reel 0, the hidden
				// copy-paste reel is also stopped on the same column so it stays in step.
				StartCoroutine(sr.StopSpin(reelsBySymbolIndex[i], OnSpinStopped));
				SendStopAlert(i, reelsBySymbolIndex);
				if(i == 0)
				{
					StartCoroutine(copyPasteReel.StopSpin(reelsBySymbolIndex[i], delegate { }));
				}
				yield return new WaitForSeconds(CurrentSpinController.VariableReelStopTime);
				
			}
			yield return StartCoroutine(OpenSymbolDoors());
		}
		yield break;
	}

	protected void ChangeDoors(SlotSymbolController ssc, int tsir)
	{
		// currentSymbolIndex is cleared before ResetSymbols, and then the door is set to the
		// target symbol at position 0.
		ssc.transform.Find("INNER").GetComponent<MayanChiefSlotSymbolController>().currentSymbolIndex = -1;
		ssc.transform.Find("INNER").GetComponent<MayanChiefSlotSymbolController>().ResetSymbols();
		ssc.transform.Find("INNER").GetComponent<MayanChiefSlotSymbolController>().SetSymbol(tsir, 0);
	}

	protected IEnumerator OpenSymbolDoors()
	{
		// Doors open only after every reel has finished moving.
		yield return StartCoroutine(WaitForReelSpinCompletion());

		// set the doors to open if they are visible
		bool doorFound = false;
		foreach (var reel in slotReels)
		{
			foreach (var symbol in reel.symbolControllers)
			{
				// A symbol is checked when its yPosition is not -1, or when it is on reel 0
				// whatever its position. The door must be active and named "INNER".
				if (symbol.GetComponent<MayanChiefSlotSymbolController>().yPosition != -1 || reel == slotReels[0])
				{
					var door = symbol.GetComponent<MayanChiefSlotSymbolController>().GetActiveSymbol();
					if (door != null && door.activeInHierarchy && door.name == "INNER")
					{
						if (door.GetComponent<Animator>())
						{
							door.GetComponent<Animator>().Play("Animation");
						}
						doorFound = true;
					}
				}
			}
		}

		if (doorFound)
		{
			// The 0.3 s hold lets the door animation start before the caller continues; there is
			// no hold when no door was found.
			yield return new WaitForSeconds(0.3f);
		}
	}

	IEnumerator RespinStopped(FlyingFortuneSlotsModels.Respin respin, int index, List<int> symbolIndices, float delayTime)
	{
		// Plays the usual panned stop sound, then waits out the stop delay.
		OnSpinStopped(index, symbolIndices, delayTime);
		yield return new WaitForSeconds(delayTime);

		// If any nudge moves this reel, its glow animates ahead of the nudge.
		var reelNudge = respin.PossibleNudge.Where(x => x != null && (x.ReelsBySymbolIndexAbove[index].Any() || x.ReelsBySymbolIndexBelow[index].Any()));

		if(reelNudge.Any())
		{
			((FlyingFortuneSlotReel)SlotReels[index]).AnimateSymbolGlow();
		}

		// A first candidate column made of one repeated symbol, such as [5,5,5], counts as
		// stacked; [5,3,5] does not. A stacked reel waits until it stops spinning, then drops its
		// glow and moves its symbols in front.
		if(respin.PossibleReelRespinSymbols[index].Any() &&
			respin.PossibleReelRespinSymbols[index][0].TakeWhile(x => x == respin.PossibleReelRespinSymbols[index][0][0]).Count() == respin.PossibleReelRespinSymbols[index][0].Length)
		{
			FlyingFortuneSlotReel sr = (FlyingFortuneSlotReel)slotReels[index];
			while(sr.isSpinning)
			{
				yield return null;
			}
			sr.HideSymbolGlow();
			sr.PutSymbolsInFront();
		}
	}

	public List<GameObject> GetViewObjects()
	{
		return viewObjects;
	}

	protected override IEnumerator SpinResultHelper(ISpinResult spinResult)
	{
		// Set before the call so the loop in CyclePaylines runs; it ends when the loop itself or
		// ShowBonusTriggeredAnims changes it.
		cyclePayLines = true;
		yield return StartCoroutine(CyclePaylines(spinResult as SpinResult));
		yield break;
	}

	protected void ResetReels()
	{
		// The cast assumes every entry in slotReels is a FlyingFortuneSlotReel, as BuildSlotReels
		// creates.
		foreach (FlyingFortuneSlotReel reel in slotReels)
		{
			reel.HideFrame();
			reel.HideSymbolGlow();
		}
	}

	protected void HideCopyPasteReel()
	{
		// The reel keeps reel 0's y and z but is shifted 10000 units along x, out of view.
		copyPasteReel.transform.localPosition = slotReels[0].transform.localPosition + new Vector3(10000,0,0);
	}

	public IEnumerator CopyPasteReels(ISpinResult result, bool isFreeGame)
	{
		FlyingFortuneSlotsModels.SpinResult spinResult = result as FlyingFortuneSlotsModels.SpinResult;
		FlyingFortuneSlotsModels.SlidesAndSpins slidesAndSpins = spinResult.SlidesAndSpins;
		FlyingFortuneSlotsModels.CopyPasteFeature copyPasteFeature = slidesAndSpins.CopyPasteFeature;
		// The count starts at 1 for the source reel and rises once per destination, so the switch
		// below sees 2 to 5. Only case 5 also stops the looping spin sound.
		int copyPasteCount = 1;
		copyPasteReel.ShowFrame(FlyingFortuneSlotReel.Frame.CopyPaste);
		// z -15 places it on top of reel 0 at the same x and y.
		copyPasteReel.transform.localPosition = slotReels[0].transform.localPosition + new Vector3(0.0f, 0.0f, -15.0f);

		// Runs alongside, hiding the off-screen symbols of the copy-paste reel while it settles.
		StartCoroutine(HideSymbolsNotVisible(copyPasteReel));

		SoundManager.GetInstance().PlaySoundEffect(ConfigManager.Config.GetBundleForGame("FlyingFortune"), SoundList.FlyingFortune_Stop2, 0.5f, 0f, false, true);

		yield return new WaitForSeconds(0.45f);

		SoundManager.GetInstance().PlaySoundEffect(ConfigManager.Config.GetBundleForGame("FlyingFortune"), SoundList.FlyingFortune_DragonVO, 0.5f, 0f, false, true);
		SoundManager.GetInstance().PlaySoundEffect(ConfigManager.Config.GetBundleForGame("FlyingFortune"), SoundList.FlyingFortune_NewFlameDragon, 0.5f, 0f, false, true);

		dragonFire.SetActive(true);

		//turn off the copy paste frame
		((FlyingFortuneSlotReel)slotReels[0]).ShowFrame(FlyingFortuneSlotReel.Frame.Idle);

		yield return new WaitForSeconds(0.2f);
		//move the copy reel to each reel position, animate
		int[] reels = copyPasteFeature.DestinationReelIndices;

		// The dragon frame holds still for the first 19 units of the copy reel's travel. With
		// steps of 10, 10 and 10, the frame moves 0, then 1, then the full 10. The total is not
		// reset between destinations, so the lag happens only once.
		float currentDragonFrameTrailAmount = 0f;
		foreach (var reelIndex in reels)
		{
			copyPasteCount++;

			FlyingFortuneSlotReel reel = (FlyingFortuneSlotReel)slotReels[reelIndex];

			// The loop only moves right. A destination at or left of the current x is stamped
			// without any movement.
			while (copyPasteReel.transform.localPosition.x < reel.transform.localPosition.x)
			{
				// The speed is 988 units per second, capped so it lands exactly on the reel. The
				// 362-unit gap between neighbouring reels takes about 0.37 s.
				float newX = Mathf.Min(copyPasteReel.transform.localPosition.x + 988 * Time.deltaTime, reel.transform.localPosition.x);
				float delta = newX - copyPasteReel.transform.localPosition.x;
				copyPasteReel.transform.localPosition = new Vector3(newX, copyPasteReel.transform.localPosition.y, copyPasteReel.transform.localPosition.z);
				if(currentDragonFrameTrailAmount < 19)
				{
					currentDragonFrameTrailAmount += delta;
					delta = Mathf.Clamp(currentDragonFrameTrailAmount - 19, 0, int.MaxValue);
				}
				MoveDragon(delta);
				yield return null;
			}

			// The destination reel stops at once on reel 0's column, with its symbols in front, so
			// it now shows the copied result.
			StartCoroutine(reel.StopSpin(result.ReelsBySymbolIndex[0], delegate (int x, List<int> y, float z) { }, true, true));

			reel.HideShroud(false);
			reel.HideSymbolGlow();
			reel.ShowFrame(FlyingFortuneSlotReel.Frame.Idle);

			yield return StartCoroutine(AnimateScaleAndYPosition(copyPasteReel.transform, 1f, 0.95f, 28.0f, 0.05f));

			switch (copyPasteCount)
			{
				case 2: SoundManager.GetInstance().PlaySoundEffect(ConfigManager.Config.GetBundleForGame("FlyingFortune"), SoundList.FlyingFortune_Stop2, 0.5f, 0f, false, true); break;
				case 3: SoundManager.GetInstance().PlaySoundEffect(ConfigManager.Config.GetBundleForGame("FlyingFortune"), SoundList.FlyingFortune_Stop2, 0.5f, 0f, false, true); break;
				case 4: SoundManager.GetInstance().PlaySoundEffect(ConfigManager.Config.GetBundleForGame("FlyingFortune"), SoundList.FlyingFortune_Stop2, 0.5f, 0f, false, true); break;
				case 5: SoundManager.GetInstance().PlaySoundEffect(ConfigManager.Config.GetBundleForGame("FlyingFortune"), SoundList.FlyingFortune_Stop2, 0.5f, 0f, false, true);
					SoundManager.GetInstance().StopSoundEffect(SoundList.FlyingFortune_Spin10G); break;
			}

			yield return new WaitForSeconds(0.23f);
			yield return StartCoroutine(AnimateScaleAndYPosition(copyPasteReel.transform, 0.95f, 1f, -28.0f, 0.05f));
		}

		// send it off screen
		Vector3 copyReelDestination = new Vector3(1600, copyPasteReel.transform.localPosition.y, copyPasteReel.transform.localPosition.z);
		while (copyPasteReel.transform.localPosition.x < copyReelDestination.x)
		{
			float newX = Mathf.Min(copyPasteReel.transform.localPosition.x + 988 * Time.deltaTime, copyReelDestination.x);
			float delta = newX - copyPasteReel.transform.localPosition.x;
			copyPasteReel.transform.localPosition = new Vector3(newX, copyPasteReel.transform.localPosition.y, copyPasteReel.transform.localPosition.z);
			MoveDragon(delta);
			yield return null;
		}

		dragonFire.SetActive(false);
		copyPasteReel.ShowFrame(FlyingFortuneSlotReel.Frame.Idle);
	}

	private IEnumerator HideSymbolsNotVisible(FlyingFortuneSlotReel reel)
	{
		// Each frame, it counts symbols with yPosition >= 0. Once that equals the total minus two,
		// the symbols below zero are deactivated. If the reel stops first, nothing is hidden.
		while(reel.isSpinning)
		{
			int visibleSymbolCount = 0;
			foreach(var sc in reel.symbolControllers)
			{
				visibleSymbolCount += (sc.yPosition >= 0) ? 1 : 0;
			}
			if(visibleSymbolCount == reel.symbolControllers.Length - 2)
			{
				foreach (var sc in reel.symbolControllers)
				{
					sc.gameObject.SetActive(sc.yPosition >= 0);
				}
				break;
			}
			yield return null;
		}
	}

	private void MoveDragon(float x)
	{
		// Frame x is clamped to 0 … 1429. The head y follows x linearly until x reaches 270: x 135
		// gives t 0.5 and y -13, and beyond 270 the head stays at -26.
		float newX = Mathf.Clamp(dragonFrame.transform.localPosition.x + x, 0, DRAGON_FRAME_MAX_X);
		float t = Mathf.Clamp01(Mathf.InverseLerp(0f, DRAGON_HEAD_X, newX));
		float newY = Mathf.Lerp(0, DRAGON_HEAD_Y, t);
		dragonFrame.transform.localPosition = new Vector3(newX, dragonFrame.transform.localPosition.y, dragonFrame.transform.localPosition.z);
		dragonHead.transform.localPosition = new Vector3(dragonHead.transform.localPosition.x, newY, dragonHead.transform.localPosition.z);
	}

	private IEnumerator ResetDragon(float duration)
	{
		float startX = dragonFrame.transform.localPosition.x;
		float timeElapsed = 0;
		float t = 0f;
		while(t < 1f)
		{
			t = Mathf.Clamp01(timeElapsed / duration);
			float x = Mathf.Lerp(startX, 0, t);
			// Each frame it moves by the gap to the eased target. Starting at 1429 with a duration
			// of 0.25 s, the target at 0.125 s is 714.5.
			MoveDragon(-(dragonFrame.transform.localPosition.x - x));
			timeElapsed += Time.deltaTime;
			yield return null;
		}
	}

	private bool CanTriggerFiveOfAKind(FlyingFortuneSlotsModels.SpinResult result)
	{
		// A decimal multiple of 5 or more enables the five-of-a-kind celebration; StopSpin also
		// needs HasFiveOfAKind.
		return result.WinMultiple >= 5.0M;
	}

	public bool IsBonus(int index)
	{
		string symbol = symbolsAtIndexPosition[index];
		// A substring match, so any symbol name containing DRAGON counts.
		if (symbol.Contains("DRAGON"))
		{
			return true;
		}
		return false;
	}

	public override void PlayBonusGame(SlotsBonusComponent bonusGame)
	{
	}

	public override IEnumerator ShowBonusTriggeredAnims(ISpinResult spinResult)
	{
		foreach (ISlotsModelComponent component in spinResult.BonusComponents)
		{
			if (component is DorveRo.MyVegas.Mobile.Network.Models.Games.Slots.Components.InstantFreeSpinsModel.InstantFreeSpinsSpinResult && ((SlotsBonusComponent)component).HasTriggered())
			{
				// For each triggered instant-free-spins component, it locks the popsicle, turns
				// payline cycling on and starts CycleBonusSymbols on coroutainer. It then shows
				// the plaque with the awarded count and enables skip afterwards.
				GetPopsicle().Lock();
				cyclePayLines = true;
				DorveRo.MyVegas.Mobile.Network.Models.Games.Slots.Components.InstantFreeSpinsModel.InstantFreeSpinsSpinResult fsComponent = (DorveRo.MyVegas.Mobile.Network.Models.Games.Slots.Components.InstantFreeSpinsModel.InstantFreeSpinsSpinResult)component;
				coroutainer.StartCoroutine(CycleBonusSymbols(spinResult));
				yield return StartCoroutine(ShowFSPlaque(fsComponent.FreeSpinsTriggerInstant.NumFreeSpins));
				EnableSkip();
			}
		}
	}

	public override IEnumerator ShowFSPlaque(int freeSpinsAwarded)
	{
		SoundManager.GetInstance().PlaySoundEffect("main", SoundList.garvetra_FeatureTrigger, 0.5f, 0f, false, true);
		FreeSpinsDialog.SetActive(true);
		// The dialog needs a child named after the awarded number, such as "10", or Find returns
		// null and this line throws. The plaque stays up for 4 s.
		FreeSpinsDialog.transform.Find(freeSpinsAwarded.ToString()).gameObject.SetActive(true);
		yield return new WaitForSeconds(4.0f);
		HideFSPlaque();
	}

	public override void HideFSPlaque()
	{
		if (FreeSpinsDialog != null)
		{
			foreach (Transform child in FreeSpinsDialog.transform)
			{
				int s = 0;
				// Only children whose names parse to a non-zero integer are turned off. Others,
				// including any named "0", keep their state before the whole dialog is
				// deactivated.
				int.TryParse(child.gameObject.name, out s);
				if (s != 0)
				{
					child.gameObject.SetActive(false);
				}
			}
			FreeSpinsDialog.SetActive(false);
		}
	}

	private IEnumerator FadeOutThenStopSoundEffect(SoundList soundName, float amount, float length)
	{
		// Waits for the fade to finish, then stops the sound outright.
		yield return SoundManager.GetInstance().FadeSoundEffect(soundName, amount, length);
		SoundManager.GetInstance().StopSoundEffect(soundName);
	}

	private IEnumerator AnimateScaleAndYPosition(Transform tr, float initialScale, float targetScale, float yDelta, float duration)
	{
		float t = 0f;
		float time = 0f;
		// The y offset is measured from the y captured at the start. With a 0.05 s duration from 1
		// to 0.95 and yDelta 28, at 0.025 s the scale is 0.975 and y is 14 above the start.
		float y = tr.localPosition.y;
		while (t < 1f)
		{
			time += Time.deltaTime;
			t = Mathf.Clamp01(time / duration);
			tr.localScale = Vector3.one * Mathf.Lerp(initialScale, targetScale, t);
			tr.localPosition = new Vector3(tr.localPosition.x, y + Mathf.Lerp(0f, yDelta, t), tr.localPosition.z);
			yield return null;
		}
	}

	private void AlphaTo(SpriteRenderer target, float alpha)
	{
		// Sets alpha on the target and its direct children only; deeper children are not changed.
		UnitySpriteUtils.AlphaTo(target, alpha);
		for (int i = 0; i < target.transform.childCount; i++)
		{
			SpriteRenderer child = target.transform.GetChild(i).GetComponent<SpriteRenderer>();
			if (child != null)
			{
				UnitySpriteUtils.AlphaTo(child, alpha);
			}
		}
	}

	private IEnumerator AlphaTweenTo(SpriteRenderer target, float alpha, float duration)
	{
		// The children's tweens run without being awaited. Only the target's tween is awaited, and
		// since all share one duration they finish together.
		for (int i = 0; i < target.transform.childCount; i++)
		{
			SpriteRenderer child = target.transform.GetChild(i).GetComponent<SpriteRenderer>();
			if (child != null)
			{
				coroutainer.StartCoroutine(UnitySpriteUtils.AlphaTweenTo(child, alpha, duration));
			}
		}
		yield return coroutainer.StartCoroutine(UnitySpriteUtils.AlphaTweenTo(target, alpha, duration));
	}

	// Constants
	private const float OPENING_ANIMATION_DELAY = 0.25f;
	private const int NUMBER_OF_REELS = 5;
	private const int SYMBOLS_PER_REEL = 5;
	private const float SYMBOL_HEIGHT = 293f;
	private const int SOURCE_REEL_INDEX = 0;

	// Constants to account for proper dragon head placement on the dragon frame
	private const float DRAGON_FRAME_MAX_X = 1429f;
	private const float DRAGON_HEAD_X = 270f;
	private const float DRAGON_HEAD_Y = -26.0f;

	// Objects
	private GameObject dragonFrame;
	private GameObject dragonHead;
	private GameObject dragonFire;
}
