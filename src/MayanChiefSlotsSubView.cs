/*
 * Sets up and runs a five-reel slot view on top of SlotsSubView. PrepareView builds the background
 * (mpf), the reels, a gong side item and a balance button, then picks the regular or free-spin
 * controller from the saved SlotsState. During play, reel-stop callbacks choose scatter or plain
 * stop sounds. Results fade winning symbols, draw paylines and, for instant free-spin awards, fly
 * a doober to the gong and show the spin count. Effects run on the shared coroutainer so
 * KillPaylineCycle and PlayClosingAnimation can stop them together, and symbolsFading records
 * faded symbols so their alpha can be restored.
 */
using DorveRo.Analytics;
using DorveRo.MyVegas.Mobile.Network.Models.Games;
using DorveRo.MyVegas.Mobile.Network.Models.Games.Garvetra.MayanChiefGameModels;
using DorveRo.MyVegas.Mobile.Network.Models.Games.Slots.Components.InstantFreeSpinsModel;
using DorveRo.MyVegas.Mobile.Network.Models.Games.SlotsModels;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using SpinResult = DorveRo.MyVegas.Mobile.Network.Models.Games.SlotsModels.SpinResult;

public class MayanChiefSlotsSubView : SlotsSubView
{
	private const float OPENING_ANIMATION_DELAY = 0.25f;

	/// <summary>
	/// Returned by NumReels.
	/// </summary>
	private const int NUMBER_OF_REELS = 5;

	private const int SYMBOLS_PER_REEL = 13;

	/// <summary>
	/// Returned by SymbolHeight. BuildSlotReels adds 25 to it, giving a symbol spacing of 293.
	/// </summary>
	private const float SYMBOL_HEIGHT = 268f;

	/// <summary>
	/// Created in BuildGameView; ToggleBalanceButton and ReturnToTheBalance expect it to exist by
	/// then.
	/// </summary>
	public GameObject balanceOfFortuneButton;

	/// <summary>
	/// Set to true by ReturnToTheBalance; nothing in this class sets it back.
	/// </summary>
	public bool GoToTheBalance;

	/// <summary>
	/// Created in BuildGameView. scaleBar, CycleBonusSymbols and KillPaylineCycle look up its
	/// children "Bar", "Edge" and "SpinsAwarded" by name.
	/// </summary>
	public GameObject gong;

	/// <summary>
	/// The doober currently in flight. CleanUpGongEffect and KillPaylineCycle both destroy it and
	/// null the field, so whichever runs second finds nothing to do.
	/// </summary>
	private GameObject doober;

	private GarvetraGongDooberFlyScript flyScript;

	/// <summary>
	/// True only after scaleBar has finished scaling the bar to Vector3.one. GongDong reads it to
	/// decide whether to open or close.
	/// </summary>
	private bool m_barOpen;

	/// <summary>
	/// Set while scaleBar's one-second tween runs, so that overlapping calls exit early.
	/// </summary>
	private bool m_barIsMoving;

	/// <summary>
	/// Open-state local position of the bar text, captured from the prefab. Closed positions are
	/// derived from it as fixed offsets.
	/// </summary>
	private Vector3 m_gongTextPosition;

	private Vector3 m_edgePosition;

	/// <summary>
	/// Chains scatter sounds across reels. It is set at reel 0 and cleared by any plain stop sound,
	/// so reel n plays a scatter hit only if every earlier reel also did.
	/// </summary>
	private bool playBonusSymbolSound;

	/// <summary>
	/// Set by the first PlayBonusGame call. Nothing here clears it, so later calls do nothing.
	/// </summary>
	private bool willGoIntoBonus;

	/// <summary>
	/// Appends the main bundle, the shared Garvetra and symbol bundles, and this game's bundle to
	/// the base list. Duplicates are not filtered.
	/// </summary>
	public override List<string> GetBundleDependencies()
	{
		List<string> bundleDependencies = base.GetBundleDependencies();
		bundleDependencies.AddRange(new List<string> { "main", SlotsConfig.BUNDLE_COMMON_GARVETRA, SlotsConfig.BUNDLE_COMMON_SYMBOLS, ConfigManager.Config.GetBundleForGame("MayanChief") });
		return bundleDependencies;
	}

	protected override void SetupAvailableSymbolsPerReel()
	{
		// Reel 0 omits "MAN", so it has 12 available symbols while reels 1 to 4 have 13. This
		// matches OnSpinStopped, which treats MAN as a bonus symbol only after the first reel.
		AvailableSymbolsPerReel = new string[5][]
		{
			new string[12]
			{
				"CHEST", "CUP", "JAGUAR", "BIRD", "RELIEF", "DOOR", "A", "K", "Q", "J",
				"TEN", "NINE"
			},
			new string[13]
			{
				"MAN", "CHEST", "CUP", "JAGUAR", "BIRD", "RELIEF", "DOOR", "A", "K", "Q",
				"J", "TEN", "NINE"
			},
			new string[13]
			{
				"MAN", "CHEST", "CUP", "JAGUAR", "BIRD", "RELIEF", "DOOR", "A", "K", "Q",
				"J", "TEN", "NINE"
			},
			new string[13]
			{
				"MAN", "CHEST", "CUP", "JAGUAR", "BIRD", "RELIEF", "DOOR", "A", "K", "Q",
				"J", "TEN", "NINE"
			},
			new string[13]
			{
				"MAN", "CHEST", "CUP", "JAGUAR", "BIRD", "RELIEF", "DOOR", "A", "K", "Q",
				"J", "TEN", "NINE"
			}
		};
		majors = new List<string>
		{
		"MAN"
		};
		SingularSymbols = new string[]
		{
			"MAN", "CHEST", "CUP", "JAGUAR", "BIRD", "RELIEF", "DOOR", "A", "K", "Q",
			"J", "TEN", "NINE"
		};
	}

	public override string GameName()
	{
		return "MayanChief";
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
	/// Closes the gong bar if it is open, then clears Skip so that the result coroutines of the new
	/// spin are not cut short.
	/// </summary>
	public override void OnSpinStart()
	{
		if (m_barOpen)
		{
			GongDong();
		}
		Skip = false;
	}

	/// <summary>
	/// Called as each reel stops. It plays a numbered scatter hit when this reel shows a bonus
	/// symbol that continues the chain from earlier reels; otherwise it plays the panned reel-stop
	/// sound and breaks the chain.
	/// </summary>
	public override void OnSpinStopped(int index, List<int> symbolIndicies, float delayTime)
	{
		// Converts the stopped symbol indices into names through symbolsAtIndexPosition.
		List<string> symbolNames = symbolIndicies.Select((int x) => symbolsAtIndexPosition[x]).ToList();
		if (index == 0)
		{
			playBonusSymbolSound = true;
		}
		// RELIEF counts on any reel; MAN counts only from reel 1 on.
		if (symbolNames.Contains("RELIEF") || (symbolNames.Contains("MAN") && index > 0))
		{
			if (playBonusSymbolSound)
			{
				// Reels 0 and 1 play the hit unconditionally. From reel 2 on, the hit plays only
				// if a winning payline covers this reel.
				if (index > 1)
				{
					MetaData metaData = (MetaData)GameManager.GetInstance().GetMetaData();
					// PLW is read in triples of payline index, payout and reel mask, so i steps by
					// 3.
					for (int i = 0; i < metaData.SlotsState.LastSpinResult.PLW.Length; i += 3)
					{
						int payline = (int)metaData.SlotsState.LastSpinResult.PLW[i];
						// Only payline indices 0 to 29 are accepted. Anything larger logs an error
						// and returns with no stop sound.
						if (payline > 29)
						{
							PSLog.LogError("Payline Index out of range.  Value: " + payline);
							return;
						}
						int paylineMask = (int)metaData.SlotsState.LastSpinResult.PLW[i + 2];
						// Shifts the mask right once per earlier reel, so its low bit is this
						// reel's flag. Example: mask 22 (binary 10110) at index 2 becomes 11, then
						// 5, and 5 is odd, so reel 2 is part of the win.
						for (int j = 0; j < index; j++)
						{
							paylineMask /= 2;
						}
						List<int> source = metaData.GetSlotPaylines()[payline];
						source = source.Select((int x) => 2 - x).ToList();
						// Each row index k is offered to BonusSymbolInPayline. The hit plays as
						// soon as the payline's row on this reel matches k and the reel's mask bit
						// is set.
						for (int k = 0; k < symbolNames.Count; k++)
						{
							if (BonusSymbolInPayline(index, payline, paylineMask, k))
							{
								// The clip is chosen by reel number: index 2 plays
								// garvetra_ScatterOrchHit03.
								SoundManager.GetInstance().PlaySoundEffect("main", "audio/garvetra_ScatterOrchHit0" + (index + 1), 0.5f, delayTime / Time.timeScale);
								return;
							}
						}
					}
				}
				else
				{
					SoundManager.GetInstance().PlaySoundEffect("main", "audio/garvetra_ScatterOrchHit0" + (index + 1), 0.5f, delayTime / Time.timeScale);
					return;
				}
			}
		}
		// Maps reel 0 to 4 onto stereo pan values -1, -0.5, 0, 0.5 and 1, so stop sounds sweep
		// from left to right.
		SoundManager.GetInstance().GetComponent<AudioSource>().panStereo = (-0.5f + index / 4f) * 2f;
		SoundManager.GetInstance().PlaySoundEffect("main", SoundList.garvetra_ReelStop, 0.3f, delayTime, false, false);
		playBonusSymbolSound = false;
	}

	protected override void preloadSoundFiles()
	{
		// Caches garvetra_Win_01 through garvetra_Win_24. The index is zero-padded below 10.
		for (int i = 1; i < 25; i++)
		{
			SoundManager.GetInstance().CacheSoundEffect("main", "audio/garvetra_Win_" + ((i < 10) ? "0" : string.Empty) + i);
		}
		// Besides the 24 win clips, caches the reel-stop clip and both hit clips.
		SoundManager.GetInstance().CacheSoundEffect("main", SoundList.garvetra_ReelStop);
		SoundManager.GetInstance().CacheSoundEffect("main", SoundList.garvetra_hitP1);
		SoundManager.GetInstance().CacheSoundEffect("main", SoundList.garvetra_hitP2);
	}

	public override void OnSpinComplete()
	{
	}

	protected override List<string> GetAdditionalGenericMessages()
	{
		return new List<string> { "3 or more COIN wins trigger the Feature", "Play 30 Lines. Press Spin to Play", "Bet MAX to Win More!" };
	}

	public override IEnumerator PrepareView()
	{
		// Reel layout values used later by BuildGameView and BuildSlotReels.
		reelSpacing = 310f;
		reelsXOffset = -613f;
		MetaData metaData = (MetaData)GameManager.GetInstance().GetMetaData();
		SetInitialState(metaData.SlotsState);
		yield return StartCoroutine(Base_SlotsSubView_PrepareView());
		yield return StartCoroutine(LoadReelStripJsonConfig());
		// BuildMPF must run before BuildGameView, because it creates the mpf and coroutainer that
		// BuildGameView and every effect coroutine use.
		yield return StartCoroutine(BuildMPF());
		reelsYOffset = -60f;
		yield return StartCoroutine(BuildGameView(mpf.transform, reelsXOffset, reelsYOffset, reelSpacing));
		// The spin button has to exist before InitializeSpinControllers, which may set its
		// free-spin text.
		yield return StartCoroutine(CreateSpinButton("main", "Prefabs/Widgets/SpinButton"));
		InitializeSpinControllers(metaData.SlotsState);
		ActivateSpinControllers();
		SetInitialMPFScale();
		InitializationHasCompleted();
	}

	/// <summary>
	/// Creates both controllers and makes the regular one current. It switches to the free-spin
	/// controller when the saved first free-spin entry still has spins left, then attaches a
	/// completion handler linked back to this view.
	/// </summary>
	public override void InitializeSpinControllers(State slotsState)
	{
		SpinControllers = new List<ISpinController>();
		MayanChiefSlotsSpinController mayanChiefSlotsSpinController = AddSpinController<MayanChiefSlotsSpinController>(slotsState);
		MayanChiefFreeSpinController mayanChiefFreeSpinController = AddSpinController<MayanChiefFreeSpinController>(slotsState);
		CurrentSpinController = mayanChiefSlotsSpinController;
		// A saved free-spin state with spins remaining resumes in free-spin mode, and the button
		// shows the remaining count from the first entry.
		if (slotsState.FreeSpinState != null && slotsState.FreeSpinState.Length != 0 && slotsState.FreeSpinState[0].NumRemainingFreeSpins > 0)
		{
			CurrentSpinController = mayanChiefFreeSpinController;
			spinButton.SetTypeText("FREE");
			spinButton.SetSpinText("SPINS");
			spinButton.SetAmount(slotsState.FreeSpinState[0].NumRemainingFreeSpins);
		}
		// The handler is added as a component on this GameObject and kept as SpinCompleteHandler;
		// CyclePaylines reads its willEnterBonusGame flag.
		MayanChiefSpinCompleteHandler spinCompleteHandler = base.gameObject.AddComponent<MayanChiefSpinCompleteHandler>();
		spinCompleteHandler.Initialize(this);
		SpinCompleteHandler = spinCompleteHandler;
	}

	/// <summary>
	/// Scales the background up, pauses 0.25 seconds, then runs the base opening animation.
	/// </summary>
	public override IEnumerator PlayOpeningAnimation()
	{
		yield return StartCoroutine(AnimateMPFToProperScale());
		yield return new WaitForSeconds(0.25f);
		yield return StartCoroutine(Base_SlotsSubView_PlayOpeningAnimation());
	}

	public override void ShowPaytable()
	{
		// Opens the paytable dialog from this game's bundle with an empty close callback.
		DialogManager.GetInstance().ShowDialogInAssetBundle(ConfigManager.Config.GetBundleForGame(GameID), "prefabs/Paytable/PaytableDialog", delegate
		{
		});
	}

	/// <summary>
	/// Stops the active controller's coroutines, casting by mode. It then stops both effect groups
	/// through coroutainer before halting coroutainer itself, waits one frame, and runs the base
	/// closing animation.
	/// </summary>
	public override IEnumerator PlayClosingAnimation()
	{
		if (!CurrentSpinController.IsFreeSpinMode())
		{
			(CurrentSpinController as MayanChiefSlotsSpinController).StopAllCoroutines();
		}
		else
		{
			(CurrentSpinController as MayanChiefFreeSpinController).StopAllCoroutines();
		}
		yield return coroutainer.StartCoroutine(FxManager.Instance.StopFXGroup("WinCelebrations"));
		yield return coroutainer.StartCoroutine(FxManager.Instance.StopFXGroup("ReelsFX"));
		coroutainer.StopAllCoroutines();
		yield return null;
		yield return Base_SubViewController_PlayClosingAnimation();
	}

	/// <summary>
	/// Loads the background prefab and anchors it at middle center with offset (6, -35, -50). It
	/// registers the prefab in viewObjects and adds the FxCoroutainer that becomes coroutainer.
	/// </summary>
	protected IEnumerator BuildMPF()
	{
		yield return AssetBundleManager.GetAssetFromBundle(ConfigManager.Config.GetBundleForGame(GameID), "prefabs/Slots/MPF/MayanChiefSlotsBG", delegate(GameObject prefab)
		{
			mpf = InstantiateAndAnchorPrefab(prefab, NinePointAnchor.Location.MiddleCenter, new Vector3(6f, -35f, -50f));
			viewObjects.Add(mpf);
			coroutainer = mpf.AddComponent<FxCoroutainer>();
		});
	}

	protected override IEnumerator BuildGameView(Transform subViewRenderPlaneParent, float xOffset, float yOffset, float reelXSpacing = -657f, List<float> specificReelYOffsets = null)
	{
		yield return StartCoroutine(Base_SlotsSubView_BuildGameView(subViewRenderPlaneParent, xOffset, yOffset, reelSpacing));
		State slotsState = (State)metaData.GetState("SlotsState");
		// A resumed free-spin session hides the popsicle and switches on the free-spin
		// presentation before the side items are built.
		if (slotsState.FreeSpinState != null && slotsState.FreeSpinState.Length > 0 && slotsState.FreeSpinState[0].NumRemainingFreeSpins > 0)
		{
			popsicle.gameObject.SetActive(false);
			ToggleFreeSpins(true);
		}
		// These lookups need children named FreeSpinsDialog and FreeSpinsNum in the background
		// prefab.
		FreeSpinsDialog = mpf.transform.Find("FreeSpinsDialog").gameObject;
		FreeSpinsText = FreeSpinsDialog.transform.Find("FreeSpinsNum").gameObject;
		yield return AssetBundleManager.GetAssetFromBundle(ConfigManager.Config.GetBundleForGame(GameID), "Prefabs/Slots/MPF/MayanChiefGong", delegate(GameObject prefab)
		{
			gong = sidebarController.AddSideItem(prefab, string.Empty);
			gong.GetComponent<HUDItem>().visiblePosition = new Vector3(130f, gong.transform.localPosition.y, gong.transform.localPosition.z);
			gong.transform.GetComponent<ScalingButton>().targetObject = base.gameObject;
			m_gongTextPosition = gong.transform.Find("Bar/Text").transform.localPosition;
			m_edgePosition = gong.transform.Find("Edge").transform.localPosition;
			// Starts the gong bar closed without effects: bar scale (0, 0.1, 0.1), text moved 370
			// to the left and edge moved 498 to the left. textAlpha 0 is passed in.
			StartCoroutine(scaleBar(new Vector3(0f, 0.1f, 0.1f), m_gongTextPosition - new Vector3(370f, 0f, 0f), m_edgePosition - new Vector3(498, 0, 0), 0f, false));
		});
		yield return StartCoroutine(AccumulatorFactory.CreateLoyaltyAccumulator(sidebarController, delegate(GameObject accumulator)
		{
			loyaltyAccumulator = accumulator.GetComponent<LoyaltyBarAccumulator>();
			loyaltyAccumulator.Setup(PlayerProgressManager.GetInstance().loyaltyAccumulatorBalance, PlayerProgressManager.GetInstance().loyaltyIsAvailable);
		}));
		yield return AssetBundleManager.GetAssetFromBundle(ConfigManager.Config.GetBundleForGame(GameID), "prefabs/Slots/MPF/MayanChiefBalanceButton", delegate(GameObject prefab)
		{
			balanceOfFortuneButton = metaSideBarController.AddSideItem(prefab, "MayanChiefBalanceButton", null);
			// Pushes the button one unit along z and applies the same shift to each of its HUD
			// positions.
			balanceOfFortuneButton.transform.localPosition += Vector3.forward;
			balanceOfFortuneButton.GetComponent<ScalingButton>().targetObject = base.gameObject;
			HUDItem component = balanceOfFortuneButton.GetComponent<HUDItem>();
			component.hidingPosition += Vector3.forward;
			component.showingPosition += Vector3.forward;
			component.visiblePosition += Vector3.forward;
			DorveRo.MyVegas.Mobile.Network.Models.Games.Garvetra.MayanChiefSlotsModels.State state = ((MetaData)metaData).SlotsState;
			// The button stays only when the saved first free-spin entry has at least 20 spins
			// remaining. With 19 it is removed from subViewHUDItems and deactivated; with 20 it
			// stays.
			if (state.FreeSpinState == null || state.FreeSpinState.Length < 1 || state.FreeSpinState[0].NumRemainingFreeSpins < 20)
			{
				if (subViewHUDItems.Contains(component))
				{
					subViewHUDItems.Remove(component);
					balanceOfFortuneButton.SetActive(false);
				}
			}
		});
		// Tells the base view which payline type to build.
		payLineToUse = typeof(MayanChiefPayLine);
		yield return AssetBundleManager.GetAssetFromBundle(SlotsConfig.BUNDLE_COMMON_GARVETRA, "FX/FiveOfAKindEffect", delegate(GameObject prefab)
		{
			m_fiveOfAKindFXPrefab = prefab;
		});
	}

	/// <summary>
	/// Builds one template symbol holding every common symbol as an inactive child, then creates
	/// each reel from it. The template is only needed while the reels are created and is destroyed
	/// after the loop.
	/// </summary>
	protected override IEnumerator BuildSlotReels(int numberOfReels, float xOffset, float yOffset, State slotsState, string slotSymbolPrefab = "prefabs/Slots/Reels/SlotSymbol", int[][] recoveredReelsBySymbolIndex = null, float reelXSpacing = -657f, List<float> specificReelYOffsets = null)
	{
		GameObject symbolPrefab = null;
		yield return AssetBundleManager.GetAssetFromBundle(ConfigManager.Config.GetBundleForGame(GameID), slotSymbolPrefab, delegate(GameObject go)
		{
			symbolPrefab = UnityEngine.Object.Instantiate(go) as GameObject;
			go.transform.position += new Vector3(0f, 0f, 500f);
		});
		foreach (string symbol in CommonSymbols)
		{
			yield return AssetBundleManager.GetAssetFromBundle(SlotsConfig.BUNDLE_COMMON_SYMBOLS, symbol, delegate(GameObject prefab)
			{
				GameObject gameObject = UnityEngine.Object.Instantiate(prefab) as GameObject;
				gameObject.name = prefab.name;
				gameObject.transform.parent = symbolPrefab.transform;
				gameObject.transform.localPosition = new Vector3(0f, 0f, 0f);
				gameObject.transform.localScale = new Vector3(1f, 1f, 1f);
				gameObject.SetActive(false);
			});
		}
		FindSymbolGroupIndices(slotsState);
		int[][] reelSymbols;
		// Recovered reel indices take precedence; otherwise the symbols are repacked from the
		// saved state.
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
			// Reel x positions are xOffset - 57 plus reelIndex times (reelSpacing + 29). With
			// xOffset -613 and reelSpacing 310, reel 0 sits at -670 and reel 4 at 686.
			swGo.transform.localPosition = new Vector3(xOffset - 57f + reelIndex * (reelSpacing + 29f), yOffset, 0f);
			SlotReel item = (slotReels[reelIndex] = swGo.AddComponent<SlotReel>());
			item.SetReelStripReadIndexStart(Offset_ReelResultIndex);
			List<string> list = new List<string>(symbolsAtIndexPosition);
			ReelStrip reel_strip = ReelStrips.GetStripByName("Reel" + reelIndex);
			reel_strip.SetSingles(SingularSymbolIndices);
			// Symbols are spaced SymbolHeight() + 25 apart, and the strip is raised 55 above
			// yOffset.
			item.CreateReel(this, symbolPrefab, list, getVisibleSymbolsPerReel(), reelIndex, SymbolHeight() + 25f, AvailableSymbolsPerReel[reelIndex], reelSymbols[reelIndex], reel_strip, yOffset + 55f, 256f, 300f);
			foreach (SlotSymbolController symbolController in item.symbolControllers)
			{
				// Every symbol controller is expected to have a child named DOOR carrying a
				// MayanChiefSlotSymbolController. StopSpin later swaps its symbol through
				// ChangeDoors.
				symbolController.transform.Find("DOOR").GetComponent<MayanChiefSlotSymbolController>().Initialize(list, 1, 256f, 300f);
			}
			viewObjects.Add(swGo);
		}
		UnityEngine.Object.Destroy(symbolPrefab);
	}

	/// <summary>
	/// Shows each instant free-spin award in turn. It fades the bonus symbols along the payline,
	/// flies a doober to the gong, shows the spin count on the gong, draws the payline and holds
	/// for two seconds. Skip ends it early and empties symbolsFading.
	/// </summary>
	public IEnumerator CycleBonusSymbols(ISpinResult spinResult)
	{
		CalculateOffset(spinResult);
		GameObject goingToFx = null;
		int plwIndex = 0;
		if (mostRecentResult.BonusComponents.Count == 0)
		{
			yield break;
		}
		// Expects the first bonus component to be an InstantFreeSpinsSpinResult. Each entry is
		// read as [payline index, number of free spins].
		int[][] pltfsn = (mostRecentResult.BonusComponents[0] as InstantFreeSpinsSpinResult).FreeSpinsTriggerInstant.PayLineIndexToNumFreeSpins;
		foreach (int[] paylinies in pltfsn)
		{
			if (Skip)
			{
				symbolsFading.Clear();
				yield break;
			}
			int hitPayline = paylinies[0];
			int mask = (int)spinResult.PLW[plwIndex + 2];
			List<int> payLineYValues = GameManager.GetInstance().GetMetaData().GetSlotPaylines()[hitPayline];
			if (mostRecentResult != spinResult)
			{
				continue;
			}
			// Walks the reels left to right and stops at the first non-bonus symbol on the
			// payline, so only the leading run of bonus symbols fades.
			for (int i = 0; i < payLineYValues.Count; mask--, i++)
			{
				if (!IsBonus(spinResult.ReelsBySymbolIndex[i][payLineYValues[i]]))
				{
					break;
				}
				GameObject symbolObj = SlotReels[i].getSymbolByLocation(payLineYValues[i]).GetComponent<SlotSymbolController>().GetActiveSymbol();
				UnityEngine.Debug.Log(symbolObj.name);
				// When the wrapper's controller shows MAN or RELIEF, the inner symbol is faded and
				// recorded instead of the wrapper.
				if (symbolObj.GetComponent<MayanChiefSlotSymbolController>() && (symbolObj.GetComponent<MayanChiefSlotSymbolController>().GetActiveSymbol().name == "MAN" || symbolObj.GetComponent<MayanChiefSlotSymbolController>().GetActiveSymbol().name == "RELIEF"))
				{
					UnityEngine.GameObject hiddenSymbol = symbolObj.GetComponent<MayanChiefSlotSymbolController>().GetActiveSymbol();
					UnityEngine.Debug.Log(hiddenSymbol.name);
					symbolsFading.Add(hiddenSymbol);
					coroutainer.StartCoroutine(FadeSymbol(hiddenSymbol));
					continue;
				}
				symbolsFading.Add(symbolObj);
				coroutainer.StartCoroutine(FadeSymbol(symbolObj));
			}
			yield return coroutainer.StartCoroutine(CreateDoober());
			GameObject zeroSpinsText = gong.transform.Find("SpinsAwarded").gameObject;
			string spriteName = string.Empty;
			// Only awards of 8, 10 or 15 spins have a matching sprite name here.
			switch (paylinies[1])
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
			zeroSpinsText.SetActive(true);
			tk2dSprite component = zeroSpinsText.transform.Find("Spins").GetComponent<tk2dSprite>();
			component.SetSprite(spriteName);
			yield return coroutainer.StartCoroutine(DrawPayline(hitPayline, mask, spinResult));
			yield return new WaitForSeconds(2f);
			zeroSpinsText.SetActive(false);
			UnityEngine.Object.Destroy(goingToFx);
			// The payline is hidden only if no newer result has replaced this one.
			if (mostRecentResult == spinResult)
			{
				HidePayline(hitPayline);
			}
		}
		yield return new WaitForSeconds(1f);
		// The list is cleared without restoring alpha; KillPaylineCycle restores alpha only for
		// symbols still listed.
		symbolsFading.Clear();
	}

	/// <summary>
	/// Registers the winnings as a chip claim, plays the celebration in the WinCelebrations group
	/// while celebrationsPlaying is set, then claims the chips. A claim id of int.MinValue takes
	/// the plain display-refresh path instead.
	/// </summary>
	protected override IEnumerator AllPaylineLevelCelebration(string level, long totalWinnings)
	{
		int claimId = ChipMeter.instance.AddClaim(totalWinnings);
		GarvetraWinCelebrations fx = new GarvetraWinCelebrations(level, totalWinnings, CurrentSpinController.IsFreeSpinMode() || CurrentSpinController.IsAutoSpinMode(), claimId);
		fx.winDialogPrefab = mpf.transform.Find("WinDialogue").gameObject;
		celebrationsPlaying = true;
		yield return FxManager.Instance.SpawnFX(fx, "WinCelebrations");
		celebrationsPlaying = false;
		if (claimId == int.MinValue)
		{
			EventManager.OnUpdateChipDisplay();
		}
		else
		{
			EventManager.OnClaimChips(claimId);
		}
		// During an autospin that is not ending, setting Skip ends the payline loops so that the
		// next spin can proceed.
		if (CurrentSpinController.IsAutoSpinMode() && !CurrentSpinController.WillExitAutoSpinMode())
		{
			Skip = true;
		}
	}

	/// <summary>
	/// Plays the five-of-a-kind effect, then fades the winning symbols of every payline at once
	/// rather than one line at a time. Unless skipped, it starts the win fly-off and waits 2.5
	/// seconds.
	/// </summary>
	public override IEnumerator ShowAllPaylineWin(ISpinResult spinResult)
	{
		GarvetraFiveOfAKindCelebration fx = new GarvetraFiveOfAKindCelebration(mostRecentResult.PLW, mostRecentResult.ReelsBySymbolIndex, m_fiveOfAKindFXPrefab, majors, symbolsAtIndexPosition, slotReels, "MAN");
		yield return FxManager.Instance.SpawnFX(fx, "ReelsFX");
		int plwIndex = 0;
		while (plwIndex < spinResult.PLW.Length && !Skip)
		{
			int hitPayline = (int)spinResult.PLW[plwIndex];
			int mask = (int)spinResult.PLW[plwIndex + 2];
			List<int> yValues = GameManager.GetInstance().GetMetaData().GetSlotPaylines()[hitPayline];
			if (mostRecentResult == spinResult)
			{
				for (int i = 0; i < yValues.Count; i++)
				{
					// Reads the mask bit by bit: the decrement clears an odd low bit and halving
					// shifts it. Mask 7 goes 7 to 6 to 3, then 2 to 1, then 0, so reels 0 to 2
					// fade.
					if (mask % 2 == 1 && slotReels[i].getSymbolByLocation(yValues[i]) != null)
					{
						GameObject symbolObj = SlotReels[i].getSymbolByLocation(yValues[i]).GetComponent<SlotSymbolController>().GetActiveSymbol();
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
			}
			plwIndex += 3;
		}
		if (Skip)
		{
			yield break;
		}
		StartCoroutine(ShowWinFlyoff(spinResult.TotalPayout));
		yield return new WaitForSeconds(2.5f);
	}

	/// <summary>
	/// Shows one payline triple at a time for the current result, fading its symbols, drawing it
	/// and holding two seconds. It returns at once when nothing was paid, the result is stale or a
	/// blocking bonus is running.
	/// </summary>
	protected override IEnumerator CyclePaylines(SpinResult spinResult)
	{
		bool loopedOnce = false;
		if (spinResult.TotalPayout == 0L || mostRecentResult != spinResult)
		{
			yield break;
		}
		if (blockingBonusInProgress)
		{
			yield break;
		}
		int plwIndex = 0;
		while (cyclePayLines && !Skip)
		{
			int hitPayline = (int)spinResult.PLW[plwIndex];
			long hitPaylinePayout = spinResult.PLW[plwIndex + 1];
			int mask = (int)spinResult.PLW[plwIndex + 2];
			List<List<int>> slotsPaylines = GameManager.GetInstance().GetMetaData().GetSlotPaylines();
			if (slotsPaylines != null && slotsPaylines[hitPayline] != null)
			{
				List<int> payLineYValues = slotsPaylines[hitPayline];
				if (mostRecentResult == spinResult)
				{
					for (int i = 0; i < payLineYValues.Count; i++)
					{
						if (mask % 2 == 1)
						{
							GameObject symbolObj = SlotReels[i].getSymbolByLocation(payLineYValues[i]).GetComponent<SlotSymbolController>().GetActiveSymbol();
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
					yield return coroutainer.StartCoroutine(DrawPayline(spinResult.TotalPayout, hitPayline, hitPaylinePayout, mask, spinResult));
				}
				yield return new WaitForSeconds(2f);
			}
			if (mostRecentResult != spinResult)
			{
				continue;
			}
			HidePayline(hitPayline);
			plwIndex += 3;
			if (!loopedOnce)
			{
				loopedOnce = plwIndex >= spinResult.PLW.Length;
			}
			// In plain manual play, or while a celebration runs, the index wraps and cycling
			// repeats until Skip or cyclePayLines stops it. Otherwise it ends after one full pass:
			// with two lines, PLW length 6, plwIndex reaching 6 sets loopedOnce.
			if ((!SpinCompleteHandler.willEnterBonusGame && !CurrentSpinController.IsFreeSpinMode() && (!CurrentSpinController.IsAutoSpinMode() || CurrentSpinController.WillExitAutoSpinMode())) || celebrationsPlaying)
			{
				plwIndex %= spinResult.PLW.Length;
			}
			else if (loopedOnce)
			{
				cyclePayLines = false;
			}
		}
	}

	/// <summary>
	/// Toggles the gong bar. Open becomes closed (scale (0, 0.1, 0.1), text 370 and edge 490 to the
	/// left, hidden text); closed becomes open at the captured positions.
	/// </summary>
	public void GongDong()
	{
		Vector3 scale;
		Vector3 textPos;
		Vector3 edgePos;
		float textAlpha;
		if (m_barOpen)
		{
			scale = new Vector3(0f, 0.1f, 0.1f);
			textPos = new Vector3(m_gongTextPosition.x - 370f, m_gongTextPosition.y, m_gongTextPosition.z);
			edgePos = new Vector3(m_edgePosition.x - 490f, m_edgePosition.y, m_edgePosition.z);
			textAlpha = 0f;
		}
		else
		{
			scale = Vector3.one;
			textPos = m_gongTextPosition;
			edgePos = m_edgePosition;
			textAlpha = 1f;
		}
		StartCoroutine(scaleBar(scale, textPos, edgePos, textAlpha));
	}

	/// <summary>
	/// Animates the bar, edge, fill and text toward the targets over about 0.25 seconds, with the
	/// gong button disabled. After one second it records the open state from whether the target
	/// scale is Vector3.one, then re-enables the button.
	/// </summary>
	private IEnumerator scaleBar(Vector3 scale, Vector3 textPos, Vector3 edgePos, float textAlpha, bool playFX = true)
	{
		if (m_barIsMoving)
		{
			yield break;
		}
		gong.GetComponent<ScalingButton>().SetButtonEnabled(false);
		GameObject gongFX = null;
		if (playFX)
		{
			yield return AssetBundleManager.GetAssetFromBundle(SlotsConfig.BUNDLE_COMMON_GARVETRA, "FX/GongEffect", delegate(GameObject prefab)
			{
				SoundManager.GetInstance().PlaySoundEffect("main", SoundList.garvetra_Gong, 0.5f);
				StartCoroutine(GongShakeFX(gong));
				gongFX = UnityEngine.Object.Instantiate(prefab) as GameObject;
				gongFX.transform.parent = gong.transform;
				gongFX.transform.localPosition = Vector3.zero;
			});
		}
		m_barIsMoving = true;
		GameObject bar = gong.transform.Find("Bar").gameObject;
		GameObject text = bar.transform.Find("Text").gameObject;
		GameObject edge = gong.transform.Find("Edge").gameObject;
		edge.transform.localPositionTo(0.25f, edgePos);
		// The edge keeps an x scale of 1 and follows only the y and z of the target scale.
		Go.to(edge.GetComponent<tk2dSprite>(), 0.25f, new GoTweenConfig().vector3Prop("scale", new Vector3(1f, scale.y, scale.z)));
		Go.to(bar.GetComponent<tk2dSlicedSprite>(), 0.25f, new GoTweenConfig().vector3Prop("scale", scale));
		// The fill tween lasts 0.24 seconds when opening and 0.26 when closing.
		Go.to(bar.transform.Find("FrameFill").GetComponent<tk2dSlicedSprite>(), (!(scale == Vector3.one)) ? 0.26f : 0.24f, new GoTweenConfig().vector3Prop("scale", scale));
		text.transform.localPositionTo(0.25f, textPos);
		StartCoroutine(tk2dSpriteUtils.AlphaTweenTo(text.GetComponent<tk2dTextMesh>(), textAlpha, 0.025f, 0.15f));
		yield return new WaitForSeconds(1f);
		m_barOpen = scale == Vector3.one;
		m_barIsMoving = false;
		if (gongFX)
		{
			UnityEngine.Object.Destroy(gongFX);
		}
		gong.GetComponent<ScalingButton>().SetButtonEnabled(true);
	}

	/// <summary>
	/// Shakes the target with decaying alternating scales every 0.05 seconds (1.06, 0.95, 1.04,
	/// 0.97, 1.02, 0.99), then snaps it back to scale 1.
	/// </summary>
	private IEnumerator GongShakeFX(GameObject target)
	{
		for (int i = 0; i < 6; i++)
		{
			target.transform.scaleTo(0.05f, (i % 2 == 0) ? (1.06f - 0.01f * i) : (0.94f + 0.01f * i));
			yield return new WaitForSeconds(0.05f);
		}
		target.transform.localScale = Vector3.one;
		yield return null;
	}

	/// <summary>
	/// Loads the doober and gong-effect prefabs together. The doober is anchored through the
	/// current subview, reparented to the gong at scale 0.1 and rotated 340 degrees. Both doober
	/// and flyScript go into fields so they can be cleaned up later.
	/// </summary>
	private IEnumerator CreateDoober()
	{
		GameObject gongFX = null;
		yield return AssetBundleManager.GetAssetsFromBundle(SlotsConfig.BUNDLE_COMMON_GARVETRA, new List<string>
		{
			"Prefabs/Slots/MPF/CMDoober",
			"FX/GongEffect"
		}, delegate(List<GameObject> prefabs)
		{
			doober = ViewManager.GetInstance().GetViewController().GetSubview().InstantiateAndAnchorPrefab(prefabs[0], NinePointAnchor.Location.MiddleCenter);
			gongFX = prefabs[1];
			doober.transform.localScale = new Vector3(0.1f, 0.1f, 0.1f);
			doober.transform.parent = gong.transform;
			doober.transform.rotation = Quaternion.Euler(0f, 0f, 340f);
			flyScript = doober.GetComponent<GarvetraGongDooberFlyScript>();
		});
		yield return coroutainer.StartCoroutine(StartDoober(doober, gongFX, flyScript));
	}

	/// <summary>
	/// Grows the doober to 1.5 over 0.1 seconds, then hands the fly script the gong, a 120-unit
	/// left offset and the effect prefab.
	/// </summary>
	private IEnumerator StartDoober(GameObject doober, GameObject gongFX, GarvetraGongDooberFlyScript flyScript)
	{
		doober.transform.scaleTo(0.1f, 1.5f);
		yield return new WaitForSeconds(0.1f);
		flyScript.InitParams(gong, Vector3.left * 120f, gongFX);
		// Started on this view rather than on coroutainer, so KillPaylineCycle's StopAllCoroutines
		// does not cancel it. That is why both places guard on the fields.
		StartCoroutine(CleanUpGongEffect());
		yield return new WaitForSeconds(1f);
	}

	/// <summary>
	/// Plays the gong sound one second in, then one second later destroys the doober and cleans up
	/// the fly script if KillPaylineCycle has not already done so.
	/// </summary>
	private IEnumerator CleanUpGongEffect()
	{
		yield return new WaitForSeconds(1f);
		SoundManager.GetInstance().PlaySoundEffect("main", SoundList.garvetra_Gong, 0.5f);
		yield return new WaitForSeconds(1f);
		if (doober)
		{
			UnityEngine.Object.Destroy(doober);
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
	}

	/// <summary>
	/// Flips the payline's row values to 2 - y and checks that this reel's row equals symbolIndex
	/// and the low mask bit is set; callers pre-shift the mask. Example: a row value of 2 on this
	/// reel matches symbolIndex 0.
	/// </summary>
	private bool BonusSymbolInPayline(int index, int payLineIndex, int mask, int symbolIndex)
	{
		List<int> source = GameManager.GetInstance().GetMetaData().GetSlotPaylines()[payLineIndex];
		source = source.Select((int x) => 2 - x).ToList();
		if (source[index] == symbolIndex && mask % 2 == 1)
		{
			return true;
		}
		return false;
	}

	public override void HandleBonusHighlights(ISpinResult spinResult)
	{
	}

	/// <summary>
	/// Halts every coroutainer coroutine first, which freezes any fades and payline drawing
	/// mid-way. It then removes the doober and stops both effect groups. Finally it hides the spin
	/// count, restores full alpha on each listed symbol by its sprite type and clears the list
	/// before the base cleanup.
	/// </summary>
	public override IEnumerator KillPaylineCycle()
	{
		coroutainer.StopAllCoroutines();
		if (doober)
		{
			UnityEngine.Object.Destroy(doober);
			doober = null;
		}
		if (flyScript)
		{
			flyScript.CleanUp();
			flyScript = null;
		}
		coroutainer.StartCoroutine(FxManager.Instance.StopFXGroup("WinCelebrations"));
		coroutainer.StartCoroutine(FxManager.Instance.StopFXGroup("ReelsFX"));
		gong.transform.Find("SpinsAwarded").gameObject.SetActive(false);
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
		}
		symbolsFading.Clear();
		Base_SlotsSubView_KillPaylineCycle();
		yield return null;
	}

	/// <summary>
	/// When the result carries transform remaps, every DOOR symbol on every reel is switched to the
	/// remap array's element at index 1 before the reels stop. Reels then stop one by one,
	/// VariableReelStopTime apart, and each one reports back to OnSpinStopped.
	/// </summary>
	public override IEnumerator StopSpin(int[][] reelsBySymbolIndex, ISpinResult spinResult)
	{
		RepackReelSymbols(ref spinResult);
		if (((DorveRo.MyVegas.Mobile.Network.Models.Games.Garvetra.MayanChiefSlotsModels.SpinResult)spinResult).TransformSymbolIndexRemaps.Count() > 0)
		{
			int[] TSIR = ((DorveRo.MyVegas.Mobile.Network.Models.Games.Garvetra.MayanChiefSlotsModels.SpinResult)spinResult).TransformSymbolIndexRemaps;
			foreach (SlotReel reel in slotReels)
			{
				foreach (SlotSymbolController symbols in reel.symbolControllers)
				{
					ChangeDoors(symbols, TSIR[1]);
				}
			}
		}
		for (int i = 0; i < slotReels.Length; i++)
		{
			StartCoroutine(slotReels[i].StopSpin(reelsBySymbolIndex[i], OnSpinStopped));
			SendStopAlert(i, reelsBySymbolIndex);
			yield return new WaitForSeconds(CurrentSpinController.VariableReelStopTime);
		}
	}

	/// <summary>
	/// Clears the DOOR controller's current index and resets its symbols before setting the new
	/// one.
	/// </summary>
	protected void ChangeDoors(SlotSymbolController ssc, int tsir)
	{
		ssc.transform.Find("DOOR").GetComponent<MayanChiefSlotSymbolController>().currentSymbolIndex = -1;
		ssc.transform.Find("DOOR").GetComponent<MayanChiefSlotSymbolController>().ResetSymbols();
		ssc.transform.Find("DOOR").GetComponent<MayanChiefSlotSymbolController>().SetSymbol(tsir, 0, -1);
	}

	public List<GameObject> GetViewObjects()
	{
		// Returns the live list itself, so callers see and affect later additions.
		return viewObjects;
	}

	protected override IEnumerator SpinResultHelper(ISpinResult spinResult)
	{
		// Re-enables cycling, which an earlier run may have turned off, before starting
		// CyclePaylines.
		cyclePayLines = true;
		yield return StartCoroutine(CyclePaylines(spinResult as SpinResult));
	}

	public bool IsBonus(int index)
	{
		string text = symbolsAtIndexPosition[index];
		// Uses substring matches, so any symbol name containing one of these words counts as a
		// bonus symbol.
		return text.Contains("RELIEF") || text.Contains("MAN") || text.Contains("DOOR");
	}

	/// <summary>
	/// Acts only on the first call. It stops autospin, moves the spin text and logs the bonus entry
	/// with the game name. It then asks the server to set up the bonus and transitions to it only
	/// from that callback.
	/// </summary>
	public override void PlayBonusGame(SlotsBonusComponent bonusGame)
	{
		if (!willGoIntoBonus)
		{
			willGoIntoBonus = true;
			CurrentSpinController.StopAutoSpin(true);
			spinButton.spinText.transform.localPosition = new Vector3(-8f, 20f, -2f);
			UniversalAnalyticsManager.Instance.LogEventWithParameters(ConfigManager.Analytics.GetCommonTrackingEvent(DorveRo.Analytics.TrackingCommon.Game_BonusEnter), new Dictionary<string, string>
			{
				{ "st2", GameName() },
				{ "st3", "BalanceOfFortune" }
			});
			DotNetMobileServer.GetInstance().MayanChief_BalanceOfFortune_Set(delegate
			{
				EventManager.OnTransitionToBonusGame("MayanChief_BalanceOfFortunes", metaData, ViewTransition.Type.BONUSGAME_IN);
			});
		}
	}

	/// <summary>
	/// Marks the balance request and disables the button with its activated art showing. It plays
	/// the press sound and forces a skip of the current presentation.
	/// </summary>
	public void ReturnToTheBalance()
	{
		GoToTheBalance = true;
		balanceOfFortuneButton.GetComponent<ScalingButton>().ChangeState(BaseButton.ButtonStateEnum.Disabled, true, true);
		balanceOfFortuneButton.transform.Find("BalanceButtonActivated").gameObject.SetActive(true);
		balanceOfFortuneButton.transform.Find("BalanceButtonIdle").gameObject.SetActive(false);
		SoundManager.GetInstance().PlaySoundEffect("main", SoundList.garvetra_BalButtonPressed, 0.5f);
		ForceSkip();
	}

	/// <summary>
	/// Showing the button registers its HUD item only if it is not already listed, so it is never
	/// added twice. Hiding it leaves the item in subViewHUDItems.
	/// </summary>
	public void ToggleBalanceButton(bool state)
	{
		HUDItem component = balanceOfFortuneButton.GetComponent<HUDItem>();
		if (state)
		{
			balanceOfFortuneButton.SetActive(true);
			metaSideBarController.ShowSideBarItem(true, component.name);
			if (!subViewHUDItems.Contains(component))
			{
				AddSubViewHUDItem(component);
			}
		}
		else
		{
			metaSideBarController.ShowSideBarItem(false, component.name);
			balanceOfFortuneButton.SetActive(false);
		}
	}
}
