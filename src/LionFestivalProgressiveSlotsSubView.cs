/*
 * Sets up and runs the reel view of a progressive slot game on top of LionFestivalSlotsSubView.
 * PrepareView drives construction in a fixed order: layout values and saved state, base
 * preparation, reel strip config, the MPF background (which also creates mpf and coroutainer),
 * reels and sidebar items, the spin button, and last the spin controllers, which write to that
 * button. During play StopSpin stops reels one at a time, and each stop calls OnSpinStopped.
 * OnSpinStopped plays either a bonus hit sound or the normal panned stop sound, steered by the
 * playBonusSymbolSound flag carried from reel to reel. PlayBonusGame waits for a server call
 * before switching to the bonus view.
 */
using UnityEngine;
using System.Collections;
using System.Linq;
using System.Collections.Generic;
using DorveRo.Analytics;
using DorveRo.ZalvaRia.Mobile.Network.Models.Games;
using DorveRo.ZalvaRia.Mobile.Network.Models.Games.Garvetra;
using LionFestivalProgressiveGameModels = DorveRo.MyVegas.Mobile.Network.Models.Games.Garvetra.LionFestivalProgressiveGameModels;
using LionFestivalProgressiveSlotsModels = DorveRo.MyVegas.Mobile.Network.Models.Games.Garvetra.LionFestivalProgressiveSlotsModels;
using SlotsModels = DorveRo.MyVegas.Mobile.Network.Models.Games.SlotsModels;


public class LionFestivalProgressiveSlotsSubView : LionFestivalSlotsSubView
{
	// =======================================================================
	#region Unity & Init
	// =======================================================================

	public override List<string> GetBundleDependencies()
	{
		// The base list comes first, and these entries are appended without removing any that are
		// already present.
		List<string> bundles = base.GetBundleDependencies();
		bundles.AddRange(new List<string>()
		{
			"main",
			SlotsConfig.BUNDLE_COMMON_GARVETRA,
			SlotsConfig.BUNDLE_COMMON_SYMBOLS,
			ConfigManager.Config.GetBundleForGame("LionFestivalProgressive")
		});
		return bundles;
	}

	public override void PlayBonusGame(SlotsBonusComponent bonusGame)
	{
		// willGoIntoBonus makes this one-shot: later calls return at once, and nothing here clears
		// the flag.
		if(willGoIntoBonus)
		{
			return;
		}
		willGoIntoBonus = true;

		CurrentSpinController.StopAutoSpin();

		//Tilt spin text a little for Lion Festival
		Transform textTransform = spinButton.spinText.transform;
		textTransform.localPosition = new Vector3(-8, 20, -2);

		// TRACKING START
		UniversalAnalyticsManager.Instance.LogEventWithParameters(
			ConfigManager.Analytics.GetCommonTrackingEvent(TrackingCommon.Game_BonusEnter),
			new Dictionary<string, string>
			{
				{"st2", GameName()},
				{"st3", "BalanceOfFortune"}
			});
		// TRACKING END

		DotNetMobileServer.GetInstance().LionFestivalProgressive_BalanceOfFortune_Set( () =>
		{
			// Runs only once the server call reports back, clearing win effects before the
			// transition to the bonus view.
			EffectsManager.GetInstance<SlotsEffectsManager>().WinCelebrationEffectsCtrller.ClearEffects();
			EventManager.OnTransitionToBonusGame(
				"LionFestivalProgressive_BalanceOfFortunes",
				metaData,
				ViewTransition.Type.BONUSGAME_IN);
		});
	}

	public override string GameName()
	{
		return "LionFestivalProgressive";
	}

	#endregion


	// =======================================================================
	#region Spin Lifecycle
	// =======================================================================

	#region OnSpinStopped
	public override void OnSpinStopped(int index, List<int> symbolIndexes, float delayTime)
	{
		// Symbol indexes are turned into names through symbolsAtIndexPosition so that the checks
		// below can compare names.
		List<string> symbols = symbolIndexes.Select(x => symbolsAtIndexPosition[x]).ToList();
		// Reel 0 re-arms the flag at the start of each spin's stop sequence.
		if(index == 0)
		{
			playBonusSymbolSound = true;
		}
		// A free-spin symbol counts on any reel, but a wildcard counts only from reel 1 onward.
		if (symbols.Contains(SYM_FREESPIN) || (symbols.Contains(SYM_WILDCARD) && index > 0))
		{
			if (playBonusSymbolSound)
			{
				// Returning here skips the normal stop sound and leaves the flag set, so the next
				// reel can take this branch too; reel 0 plays hit 01 and reel 1 plays hit 02.
				if (index <= 1)
				{
					// Orchestra sound is meant to play on the first instance of a second freespins symbols. It's called for on both reel 0 and 1 in case there are two freespins symbols on reel 0 but only one on reel 1.
					// By the time we get to reel 1 we already marked that particular sound played.
					SoundManager.GetInstance().PlaySoundEffect("main", "audio/garvetra_ScatterOrchHit0" + (index+1), 0.5f, delayTime);
					return;
				}
				else
				{
					LionFestivalProgressiveGameModels.MetaData metaData = (LionFestivalProgressiveGameModels.MetaData)GameManager.GetInstance().GetMetaData();
					if(metaData != null &&
										metaData.SlotsState != null &&
										metaData.SlotsState.LastSpinResult != null &&
										metaData.SlotsState.LastSpinResult.PLW != null)
					{
						// PLW is read in groups of three: the first value of each group is a
						// payline index and the third is a payout amount.
						for(int plwIndex = 0; plwIndex < metaData.SlotsState.LastSpinResult.PLW.Length; plwIndex+=3)
						{
							int paylineIndex = (int)metaData.SlotsState.LastSpinResult.PLW[plwIndex];
							// An index of 60 or more logs remotely and returns, so this reel plays
							// no stop sound at all.
							if(paylineIndex >= 60)
							{
								PSLog.LogError("Payline Index out of range.  Value: " + paylineIndex, remoteLog: true);
								return;
							}
							int payoutAmount = (int)metaData.SlotsState.LastSpinResult.PLW[plwIndex + 2];
							// The payout is halved once per reel index with integer division; for
							// example, 100 on reel 2 becomes 50 and then 25.
							for(int i = 0; i < index; ++i)
							{
								payoutAmount = payoutAmount / 2;
							}

							List<int> payline = metaData.GetSlotPaylines()[paylineIndex];
							payline = payline.Select(x => 2 - x).ToList();

							// The first symbol position that BonusSymbolInPayline accepts plays
							// this reel's hit sound and ends the method.
							for(int i = 0; i < symbols.Count; ++i)
							{
								/// FX: Play with a delay
								if(BonusSymbolInPayline(index, paylineIndex, payoutAmount, i))
								{
									SoundManager.GetInstance().PlaySoundEffect("main", "audio/garvetra_ScatterOrchHit0" + (index+1), 0.5f, delayTime);
									return;
								}
							}
						}
					}
					else
					{
						// After this log the method falls through to the normal stop sound.
						Debug.LogError("LionFestivalProgressiveSlotsSubView - OnIndexReelStopped: metaData.SlotsState.LastSpinResult.PLW.Length is null");
					}
				}
			}
		}

		// The pan spreads the five reels from left to right: index 0 gives (-0.5 + 0) * 2 = -1,
		// index 2 gives 0 and index 4 gives 1.
		SoundManager.GetInstance().GetComponent<AudioSource>().panStereo = (-.5f + (index) / 4f) * 2;
		SoundManager.GetInstance().PlaySoundEffect("main", SoundList.garvetra_ReelStop, 0.3f, delayTime, false, false);
		// Once a reel plays the normal sound, later reels in the same spin skip the bonus branch
		// until reel 0 re-arms the flag.
		playBonusSymbolSound = false;
	}
	#endregion

	public override IEnumerator PrepareView()
	{
		// set reel offsets
		reelsXOffset = -709f;
		reelsYOffset = -650f;
		reelSpacing = 359;

		NUMBER_OF_PAYLINES = 30;
		SideWager = 15;

		// Do the bottom half of Base_Slotsubview
		LionFestivalProgressiveGameModels.MetaData metaDataTyped = (LionFestivalProgressiveGameModels.MetaData)GameManager.GetInstance().GetMetaData();
		// Saved state is applied before the base preparation runs, and the same typed metadata
		// later seeds the spin controllers.
		SetInitialState(metaDataTyped.SlotsState);

		yield return StartCoroutine(Base_SlotsSubView_PrepareView());

		yield return StartCoroutine(LoadReelStripJsonConfig());

		// BuildMPF must finish first, because BuildGameView parents the reels under mpf.transform
		// and looks up FreeSpinsDialog inside it.
		yield return StartCoroutine(BuildMPF());

		// There is one entry per reel, and only the center reel, index 2, is shifted by 100.
		List<float> specificYOffsets = new List<float>();
		specificYOffsets.Add(0f);
		specificYOffsets.Add(0f);
		specificYOffsets.Add(100f);
		specificYOffsets.Add(0f);
		specificYOffsets.Add(0f);
		yield return StartCoroutine(BuildGameView(mpf.transform, reelsXOffset, reelsYOffset, reelSpacing, specificYOffsets));

		// The spin button must exist before InitializeSpinControllers, which writes free-spin text
		// to it.
		yield return StartCoroutine(CreateSpinButton("main", "Prefabs/Widgets/SpinButton"));

		// Set up Lion Festival specific spin controllers
		InitializeSpinControllers(metaDataTyped.SlotsState);

		ActivateSpinControllers();

		SetInitialMPFScale();

		InitializationHasCompleted();
	}

	public override void InitializeSpinControllers(SlotsModels.State slotsState)
	{
		SpinControllers = new List<ISpinController>();

		// Both controllers are added even though only one becomes current.
		LionFestivalProgressiveSlotsSpinController normal = AddSpinController<LionFestivalProgressiveSlotsSpinController>(slotsState);
		LionFestivalProgressiveFreeSpinController freeSpins = AddSpinController<LionFestivalProgressiveFreeSpinController>(slotsState);

		// The normal controller is the default. A saved free-spin state with spins remaining
		// switches to the free-spin controller and shows the remaining count from the first entry.
		CurrentSpinController = normal;
		if (slotsState.FreeSpinState != null && slotsState.FreeSpinState.Length > 0 && slotsState.FreeSpinState[0].NumRemainingFreeSpins > 0)
		{
			CurrentSpinController = freeSpins;
			spinButton.SetTypeText("FREE");
			spinButton.SetSpinText("SPINS");
			spinButton.SetAmount(slotsState.FreeSpinState[0].NumRemainingFreeSpins);
		}

		// The handler is added as a component on this object and given this view before it is
		// stored.
		LionFestivalProgressiveSpinCompleteHandler spinCompleteHandler = gameObject.AddComponent<LionFestivalProgressiveSpinCompleteHandler>();
		spinCompleteHandler.Initialize(this);
		SpinCompleteHandler = spinCompleteHandler;
	}
	#endregion


	// =======================================================================
	#region New Reels
	// =======================================================================
	public override IEnumerator PlayClosingAnimation()
	{
		// The current controller is cast to its concrete type according to mode so that its own
		// coroutines can be stopped.
		if(!CurrentSpinController.IsFreeSpinMode())
		{
			(CurrentSpinController as LionFestivalProgressiveSlotsSpinController).StopAllCoroutines();
		}
		else
		{
			(CurrentSpinController as LionFestivalProgressiveFreeSpinController).StopAllCoroutines();
		}

		// The two FX groups stop in sequence on coroutainer; its remaining coroutines are stopped
		// only after both finish, and one frame passes before the base closing animation runs.
		yield return coroutainer.StartCoroutine(FxManager.Instance.StopFXGroup("WinCelebrations"));

		yield return coroutainer.StartCoroutine(FxManager.Instance.StopFXGroup("ReelsFX"));

		coroutainer.StopAllCoroutines();

		yield return null;

		yield return Base_SubViewController_PlayClosingAnimation();
	}

	// NEW REELS: New func
	protected override IEnumerator BuildMPF()
	{
		// The callback creates mpf and coroutainer, which BuildGameView and PlayClosingAnimation
		// both use.
		yield return AssetBundleManager.GetAssetFromBundle<GameObject>(
			ConfigManager.Config.GetBundleForGame(GameID),
			"prefabs/Slots/MPF/LionFestivalProgressiveSlotsBG",
			(GameObject prefab) =>
			{
				// NEW REELS: Change SlotsBG prefab
				mpf = InstantiateAndAnchorPrefab(prefab, NinePointAnchor.Location.MiddleCenter, new Vector3(-24, -134, -50));
				viewObjects.Add(mpf);

				// NEW REELS: Big Fx
				coroutainer = mpf.AddComponent<FxCoroutainer>();

			},false, false, false, true);
	}

	// NEW REELS: New func
	protected override IEnumerator BuildGameView(Transform subViewRenderPlaneParent, float xOffset, float yOffset, float reelXSpacing = -657f, List<float> specificReelYOffsets = null)
	{
		// The base call builds slotReels first, and the positions below then replace whatever it
		// set.
		yield return StartCoroutine(Base_SlotsSubView_BuildGameView(subViewRenderPlaneParent, xOffset, yOffset, reelXSpacing, specificReelYOffsets));

		// NEW REELS: Adjust prefab positions
		slotReels[0].transform.localPosition = new Vector3(-709, yOffset - (SymbolHeight() / 6f), 0f);
		slotReels[1].transform.localPosition = new Vector3(-350, yOffset - (SymbolHeight() / 6f), 0f);
		slotReels[2].transform.localPosition = new Vector3(9, yOffset + (SymbolHeight() * 3f / 5f), 0f);
		slotReels[3].transform.localPosition = new Vector3(362, yOffset - (SymbolHeight() / 6f), 0f);
		slotReels[4].transform.localPosition = new Vector3(722, yOffset - (SymbolHeight() / 6f), 0f);

		SlotsModels.State slotsState = (SlotsModels.State) metaData.GetState("SlotsState");
		// A saved run with free spins left hides popsicle and turns free-spin mode on.
		if(slotsState.FreeSpinState != null &&
						slotsState.FreeSpinState.Length > 0 &&
						slotsState.FreeSpinState[0].NumRemainingFreeSpins > 0)
		{
			popsicle.gameObject.SetActive(false);
			ToggleFreeSpins(true);
		}

		// Transform.Find returns null for a missing child, so mpf must contain FreeSpinsDialog,
		// and that must contain FreeSpinsNum.
		FreeSpinsDialog = mpf.transform.Find("FreeSpinsDialog").gameObject;
		FreeSpinsText = FreeSpinsDialog.transform.Find("FreeSpinsNum").gameObject;

		yield return AssetBundleManager.GetAssetFromBundle<GameObject>(
			ConfigManager.Config.GetBundleForGame(GameID),
			"Prefabs/Slots/MPF/LionFestivalProgressiveGong",
			(GameObject prefab) =>
		{
			gong = sidebarController.AddSideItem(prefab);
			gong.GetComponent<HUDItem>().visiblePosition = new Vector3(150f, gong.transform.localPosition.y, gong.transform.localPosition.z);
			gong.transform.GetComponent<ScalingButton>().targetObject = gameObject;
			gong.name = "Gong";

			// Store all these positions so they can be used elsewhere, namely when we animate the gong bar.
			m_gongTextPosition = gong.transform.Find("Bar/Text").transform.localPosition;
			m_edgePosition = gong.transform.Find("Edge").transform.localPosition;

			// scaleBar starts with the stored text and edge positions moved left by 370 and 498
			// units.
			StartCoroutine(scaleBar(new Vector3(0,.1f,.1f), m_gongTextPosition - new Vector3(370,0,0), m_edgePosition - new Vector3(498,0,0), 0.0f, false));

			CameraUtils.SetLayerRecursively(gong, 16);
		}, false, false, false, true);

		yield return StartCoroutine(AccumulatorFactory.CreateLoyaltyAccumulator(this.sidebarController, delegate(GameObject accumulator)
		{
			this.loyaltyAccumulator = accumulator.GetComponent<LoyaltyBarAccumulator>();
			this.loyaltyAccumulator.Setup(PlayerProgressManager.GetInstance().loyaltyAccumulatorBalance, PlayerProgressManager.GetInstance().loyaltyIsAvailable);
			CameraUtils.SetLayerRecursively(accumulator, 16);
		}, true));

		yield return AssetBundleManager.GetAssetFromBundle<GameObject>(
			ConfigManager.Config.GetBundleForGame(GameID),
			"prefabs/Slots/MPF/LionFestivalProgressiveBalanceButton",
			(GameObject prefab) =>
		{
			// The button moves one unit along z, and each of its HUD positions moves by the same
			// amount, so it keeps that offset whether shown or hidden.
			balanceOfFortuneButton = metaSideBarController.AddSideItem(prefab, "CMBalanceButton");
			balanceOfFortuneButton.transform.localPosition += Vector3.forward;
			balanceOfFortuneButton.GetComponent<ScalingButton>().targetObject = gameObject;
			HUDItem balanceofFortunesHUDItem = balanceOfFortuneButton.GetComponent<HUDItem>();
			balanceofFortunesHUDItem.hidingPosition += Vector3.forward;
			balanceofFortunesHUDItem.showingPosition += Vector3.forward;
			balanceofFortunesHUDItem.visiblePosition += Vector3.forward;
			LionFestivalProgressiveSlotsModels.State progressiveSlotsState = ( (LionFestivalProgressiveGameModels.MetaData)metaData ).SlotsState;
			// The button stays only if the first free-spin state has at least 20 spins left: 19
			// hides it and drops its HUD item when that item is in subViewHUDItems, while 20 keeps
			// it.
			if(progressiveSlotsState.FreeSpinState == null ||
							progressiveSlotsState.FreeSpinState.Length < 1 ||
							progressiveSlotsState.FreeSpinState[0].NumRemainingFreeSpins < 20)
			{
				if(subViewHUDItems.Contains(balanceofFortunesHUDItem))
				{
					subViewHUDItems.Remove(balanceofFortunesHUDItem);
					balanceOfFortuneButton.SetActive(false);
				}
			}
		},false, false, false, true);

		payLineToUse = typeof(LionFestivalPayLine);

		yield return AssetBundleManager.GetAssetFromBundle<GameObject>(
			SlotsConfig.BUNDLE_COMMON_GARVETRA,
			"FX/FiveOfAKindEffect",
			(GameObject prefab) =>
		{
			// The prefab is only stored here, not instantiated.
			m_fiveOfAKindFXPrefab = prefab;
		}, false, false, false, true);
	}

	protected override IEnumerator BuildSlotReels(int numberOfReels, float xOffset, float yOffset, SlotsModels.State slotsState, string slotSymbolPrefab = "prefabs/Slots/Reels/SlotSymbol", int[][] recoveredReelsBySymbolIndex = null, float reelXSpacing = -657f, List<float> specificReelYOffsets = null)
	{
		GameObject symbolPrefab = null;
		yield return AssetBundleManager.GetAssetFromBundle<GameObject>(
			ConfigManager.Config.GetBundleForGame(GameID),
										   slotSymbolPrefab,
			(GameObject go) =>
		{
			symbolPrefab = GameObject.Instantiate(go) as GameObject;
			// This runs after Instantiate, so it moves the loaded asset, not the symbolPrefab
			// copy.
			go.transform.position += new Vector3(0, 0, 500f);

		}, false, false, false, true);
		
		foreach(string symbol in CommonSymbols)
		{
			yield return AssetBundleManager.GetAssetFromBundle<GameObject>(SlotsConfig.BUNDLE_COMMON_SYMBOLS, symbol,
																		   (GameObject prefab) =>
			{
				// Each common symbol becomes an inactive child of symbolPrefab, and its name is
				// reset because Instantiate appends "(Clone)".
				GameObject go = GameObject.Instantiate(prefab) as GameObject;
				go.name = prefab.name;

				go.transform.parent = symbolPrefab.transform;
				go.transform.localPosition = new Vector3(0, 0, 0);
				go.transform.localScale = new Vector3(1, 1, 1);
				go.SetActive(false);
			}, false, false, false, true);
		}

		// The copy is made after the children are attached, so the half-height template used by
		// the center reel carries them too.
		GameObject symbolPrefab2 = GameObject.Instantiate(symbolPrefab) as GameObject;
		symbolPrefab2.transform.localScale = new Vector3(1f, 0.5f, 1f);

		// Group indices are found before the reel symbols are repacked.
		FindSymbolGroupIndices(slotsState);

		int[][] reelSymbols;
		// Recovered reels are repacked when they are given; otherwise the symbols come from
		// slotsState alone.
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
			GameObject prefabPtr = symbolPrefab;
			if (reelIndex == 2)
			{
				prefabPtr = symbolPrefab2;
			}

			//NEW REELS RESIZE START
			swGo.transform.parent = viewAnchors.middleCenter.transform;
			// BuildGameView later replaces this position.
			swGo.transform.localPosition = new Vector3(xOffset + reelIndex * reelSpacing, yOffset, 0);

			SlotReel sr = swGo.AddComponent<LionFestivalSlotReel>();

			// Only the center reel is flagged with progressiveSymbolPush.
			if(reelIndex == 2)
			{
				(sr as LionFestivalSlotReel).progressiveSymbolPush = true;
			}

			// set a custom RSI offset to the slot reel
			sr.SetReelStripReadIndexStart(Offset_ReelResultIndex);

			slotReels[reelIndex] = sr;

			// get all SlotSymbols as string names
			List<string> symbols = new List<string>(symbolsAtIndexPosition);

			// create the reel view
			ReelStrip reel_strip = this.ReelStrips.GetStripByName("Reel" + reelIndex.ToString());
			// The strip comes from ReelStrips by name, for example Reel2 for reelIndex 2, and
			// receives the singular symbol indices before the reel is created from it.
			reel_strip.SetSingles(SingularSymbolIndices);
			if (recoveredReelsBySymbolIndex != null)
			{
				sr.CreateReel(this, prefabPtr, symbols, getVisibleSymbolsPerReel(), reelIndex, SymbolHeight(), AvailableSymbolsPerReel[reelIndex], reelSymbols[reelIndex], reel_strip, 0f, 256f, 300f);
			}
			else
			{
				sr.CreateReel(this, prefabPtr, symbols, getVisibleSymbolsPerReel(), reelIndex, SymbolHeight(), AvailableSymbolsPerReel[reelIndex], reelSymbols[reelIndex], reel_strip, 0f, 256f, 300f);
			}

			viewObjects.Add(swGo);
		}

		// Both templates are destroyed once every reel has been built from them.
		GameObject.Destroy(symbolPrefab2);
		GameObject.Destroy(symbolPrefab);
	}

	// NEW REELS: New func for after repacking
	public override IEnumerator StopSpin(int[][] reelsBySymbolIndex, ISpinResult spinResult)
	{
		// The spin result is repacked before any reel is told to stop.
		RepackReelSymbols(ref spinResult);

		for (int i = 0; i < this.slotReels.Length; i++)
		{
			SlotReel sr = this.slotReels[i];
			// Each reel's stop coroutine starts without being awaited, with OnSpinStopped passed
			// as its callback, and the wait below delays the next reel by VariableReelStopTime.
			StartCoroutine(sr.StopSpin(reelsBySymbolIndex[i], this.OnSpinStopped));

			SendStopAlert(i, reelsBySymbolIndex);

			yield return new WaitForSeconds(CurrentSpinController.VariableReelStopTime);
		}
	}
	#endregion
}
