/*
 * Runs a five-reel slot game view whose feature is set off by PHOENIX, which can only land on reel
 * 0, and DRAGON, which can only land on reel 4; a spin result that carries reel-spin events
 * switches the view into a giant centre-reel respin. PrepareView loads assets and builds the
 * background, the five normal reels and a hidden giant reel, then wires one spin controller and a
 * spin-complete handler. After each spin, DragonPhoenixSpinResultHelper shows wins through
 * ShowAllPaylineWin and CyclePaylines. On a feature it also runs GiantReelTransformation, spins
 * and stops the giant reel, copies its column into reels 1–3 and shows the respin win. The
 * coroutines share view state: Skip, celebrationsPlaying, cyclePayLines, symbolsFading and a
 * coroutine host on the background object, which FastForward and KillPaylineCycle stop all at
 * once.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DorveRo.MyVegas.Mobile.Network.Models.Games;
using DorveRo.MyVegas.Mobile.Network.Models.Games.Garvetra;
using UnityEngine;
using DragonPhoenixGameModels = DorveRo.MyVegas.Mobile.Network.Models.Games.Garvetra.DragonPhoenixGameModels;
using DragonPhoenixSlotsModels = DorveRo.MyVegas.Mobile.Network.Models.Games.Garvetra.DragonPhoenixSlotsModels;
using SlotsModels = DorveRo.MyVegas.Mobile.Network.Models.Games.SlotsModels;

public class DragonPhoenixSlotSubView : SlotsSubView
{
	/// <summary>
	/// Pause in seconds between scaling the background into place and running the base opening
	/// animation.
	/// </summary>
	private const float OPENING_ANIMATION_DELAY = 0.25f;

	private const int NUMBER_OF_REELS = 5;

	private const int SYMBOLS_PER_REEL = 13;

	/// <summary>
	/// Animators put into their "Animation" state by CycleBonusSymbols. StopCyclingBonusSymbols
	/// stops them and empties the list, so each feature starts from an empty list.
	/// </summary>
	private List<Animator> CyclingBonusSymbols = new List<Animator>();

	/// <summary>
	/// Child of the background object, found by name in BuildMPF. ShowGiantPaylineWin turns it on
	/// and ToggleFreeSpins(false) turns it off again.
	/// </summary>
	public GameObject FireballToss;

	/// <summary>
	/// Centre reel used only during the respin feature. BuildSlotReels creates it inactive,
	/// GiantReelTransformation shows it, and DragonPhoenixSpinResultHelper hides it again once its
	/// result has been copied onto reels 1–3.
	/// </summary>
	public GiantSlotReel GiantSlotReels;

	/// <summary>
	/// Symbol names the giant reel may show. Unlike the per-reel lists it holds both the plain
	/// names and the numbered variants, and both bonus symbols.
	/// </summary>
	private string[] AvailableGiantSymbols = new string[]
	{
		"NINE",
		"TEN",
		"J",
		"Q",
		"K",
		"A",
		"MARK_0",
		"MARK_1",
		"MARK_2",
		"MARK_3",
		"BASKET_0",
		"BASKET_1",
		"BASKET_2",
		"BASKET_3",
		"INGOTS_0",
		"INGOTS_1",
		"INGOTS_2",
		"INGOTS_3",
		"TURTLE_0",
		"TURTLE_1",
		"TURTLE_2",
		"TURTLE_3",
		"KOI_0",
		"KOI_1",
		"KOI_2",
		"KOI_3",
		"PHOENIX",
		"MARK",
		"BASKET",
		"INGOTS",
		"TURTLE",
		"KOI",
		"DRAGON"
	};

	/// <summary>
	/// Number of reels in the current spin that have landed a bonus symbol while the bonus sound
	/// chain is still live. It is reset when reel 0 stops.
	/// </summary>
	private int bonusSymbolsFound;

	/// <summary>
	/// True while the bonus sound chain is still live for the current spin. It goes false as soon
	/// as a reel after reel 0 stops with no bonus symbol found so far.
	/// </summary>
	private bool playBonusSymbolSound;

	private const float SYMBOL_HEIGHT = 228f;

	public DragonPhoenixSlotSubView() : base()
	{
	}

	/// <summary>
	/// Appends this game's bundles to the base list, so the base dependencies are loaded first and
	/// this game's own bundle comes last.
	/// </summary>
	public override List<string> GetBundleDependencies()
	{
		List<string> list = base.GetBundleDependencies();
		list.AddRange(new List<string>
		{
			"main",
			SlotsConfig.BUNDLE_COMMON_GARVETRA,
			SlotsConfig.BUNDLE_COMMON_SYMBOLS,
			ConfigManager.Config.GetBundleForGame("DragonPhoenix")
		});
		return list;
	}

	/// <summary>
	/// Reels 1–3 share one list. PHOENIX appears only in reel 0's list and DRAGON only in reel 4's,
	/// so a feature needs both outer reels to land their own bonus symbol. This must run before
	/// BuildSlotReels, which reads AvailableSymbolsPerReel by reel index.
	/// </summary>
	protected override void SetupAvailableSymbolsPerReel()
	{
		AvailableSymbolsPerReel = new string[][]
		{
			new string[]
			{
				"NINE",
				"TEN",
				"J",
				"Q",
				"K",
				"A",
				"PHOENIX",
				"MARK",
				"BASKET",
				"INGOTS",
				"TURTLE",
				"KOI"
			},
			new string[]
			{
				"NINE",
				"TEN",
				"J",
				"Q",
				"K",
				"A",
				"MARK",
				"BASKET",
				"INGOTS",
				"TURTLE",
				"KOI"
			},
			new string[]
			{
				"NINE",
				"TEN",
				"J",
				"Q",
				"K",
				"A",
				"MARK",
				"BASKET",
				"INGOTS",
				"TURTLE",
				"KOI"
			},
			new string[]
			{
				"NINE",
				"TEN",
				"J",
				"Q",
				"K",
				"A",
				"MARK",
				"BASKET",
				"INGOTS",
				"TURTLE",
				"KOI"
			},
			new string[]
			{
				"NINE",
				"TEN",
				"J",
				"Q",
				"K",
				"A",
				"DRAGON",
				"MARK",
				"BASKET",
				"INGOTS",
				"TURTLE",
				"KOI"
			}
		};
		// "majors" is handed to DragonPhoenixFiveOfAKindCelebration in ShowAllPaylineWin and
		// ShowGiantPaylineWin.
		this.majors = new List<string>
		{
			"MARK"
		};
		this.SingularSymbols = new string[]
		{
			"NINE",
			"TEN",
			"J",
			"Q",
			"K",
			"A",
			"MARK",
			"BASKET",
			"INGOTS",
			"TURTLE",
			"KOI",
			"DRAGON",
			"PHOENIX"
		};
	}

	public override string GameName()
	{
		return "DragonPhoenix";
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
	/// Clears Skip at the start of each spin so that a skip from the previous spin's celebration
	/// does not cut short this spin's win display.
	/// </summary>
	public override void OnSpinStart()
	{
		this.Skip = false;
	}

	/// <summary>
	/// Called once per reel stop with that reel's landed symbol indices. A bonus sound plays only
	/// while the chain is live. For example, PHOENIX on reel 0 plays ScatterOrchHit01, and a later
	/// DRAGON on reel 4 plays ScatterOrchHit05. If reel 0 has no bonus symbol, the chain dies at
	/// reel 1 and a DRAGON on reel 4 stays silent.
	/// </summary>
	public override void OnSpinStopped(int index, List<int> symbolIndicies, float delayTime)
	{
		// Maps the indices to symbol names. The query is lazy, so it is evaluated again on each
		// Contains call below.
		IEnumerable<string> enumerable = from x in symbolIndicies
		select this.symbolsAtIndexPosition[x];
		if (index == 0)
		{
			this.bonusSymbolsFound = 0;
			this.playBonusSymbolSound = true;
		}
		else if (this.bonusSymbolsFound == 0)
		{
			this.playBonusSymbolSound = false;
		}
		if (enumerable.Contains("PHOENIX") || enumerable.Contains("DRAGON"))
		{
			if (this.playBonusSymbolSound)
			{
				if (this.bonusSymbolsFound == 0)
				{
					SoundManager.GetInstance().PlaySoundEffect("main", "audio/garvetra_ScatterOrchHit01", 0.5f, delayTime, false, true, null, null);
				}
				else
				{
					SoundManager.GetInstance().PlaySoundEffect("main", "audio/garvetra_ScatterOrchHit05", 0.5f, delayTime, false, true, null, null);
				}
				// The wild accent plays with zero delay, while the orchestral hit waits for
				// delayTime.
				SoundManager.GetInstance().PlaySoundEffect(ConfigManager.Config.GetBundleForGame(this.GameID), SoundList.DragonPhoenix_Wild1, 0.5f, 0f, false, true, null, null);
				// Counting only inside the live branch means the first bonus symbol gets Hit01 and
				// every later one gets Hit05.
				this.bonusSymbolsFound++;
			}
		}
		// The delay is divided by Time.timeScale, so at a time scale of 2 a 0.2 s delay becomes
		// 0.1 s. The reel-stop click plays on every reel whether or not a bonus symbol landed.
		SoundManager.GetInstance().PlaySoundEffect("main", SoundList.garvetra_ReelStop, 0.3f, delayTime / Time.timeScale, false, false, null, null);
		// Starts the "Landing" animation on each visible DRAGON or PHOENIX of the reel that just
		// stopped.
		foreach (GameObject gameObject in base.slotReels[index].getVisibleSymbols())
		{
			if (gameObject.GetComponent<SlotSymbolController>().GetActiveSymbol().name == "DRAGON" || gameObject.GetComponent<SlotSymbolController>().GetActiveSymbol().name == "PHOENIX")
			{
				gameObject.GetComponent<SlotSymbolController>().GetActiveSymbol().GetComponent<Animator>().Play("Landing");
			}
		}
	}

	protected override void preloadSoundFiles()
	{
		// Loads garvetra_Win_01 through garvetra_Win_24. Numbers below 10 get a leading "0", and
		// the loop stops before 25.
		for (int i = 1; i < 25; i++)
		{
			string soundPath = "audio/garvetra_Win_" + ((i >= 10) ? string.Empty : "0") + i;
			SoundManager.GetInstance().CacheSoundEffect("main", soundPath, null);
		}
		SoundManager.GetInstance().CacheSoundEffect("main", SoundList.garvetra_ReelStop, null);
		SoundManager.GetInstance().CacheSoundEffect("main", SoundList.garvetra_hitP1, null);
		SoundManager.GetInstance().CacheSoundEffect("main", SoundList.garvetra_hitP2, null);
	}

	public override void OnSpinComplete()
	{
	}

	protected override List<string> GetAdditionalGenericMessages()
	{
		return new List<string>
		{
			"DRAGON PHOENIX will trigger the Feature",
			"Play 576 Lines. Press Spin to Play",
			"Bet MAX to Win More!"
		};
	}

	/// <summary>
	/// Setup order matters. The symbol lists must exist before the reels are built. BuildMPF must
	/// run before BuildGameView, which uses mpf.transform as the reels' parent and looks up the
	/// free-spins dialog under it. The spin controllers are created only after the reels exist.
	/// InitializationHasCompleted is called last.
	/// </summary>
	public override IEnumerator PrepareView()
	{
		DragonPhoenixGameModels.MetaData metaData = (DragonPhoenixGameModels.MetaData)GameManager.GetInstance().GetMetaData();
		this.SetInitialState(metaData.SlotsState);
		// Set before the reels and controllers are built.
		this.NUMBER_OF_PAYLINES = 40;
		this.SetupAvailableSymbolsPerReel();
		EventManager.LockView += new EventManager.LockViewHandler(this.OnLockView);
		EventManager.UnlockView += new EventManager.UnlockViewHandler(this.OnUnlockView);
		this.metaData = GameManager.GetInstance().GetMetaData();
		yield return base.StartCoroutine(SlotsMetaControllers.GetInstance().SlotsProgressiveController.PrepareProgressiveForView(this, "prefabs/Dialogs/Meta/ProgressivePlatform/ProgressiveSubsymbol"));
		yield return base.StartCoroutine(SlotsMetaControllers.GetInstance().BingoCtrl.PrepareBingoControllerForSlotsGameView(this.GameID));
		yield return base.StartCoroutine(SlotsMetaControllers.GetInstance().AdventureController.PrepareAdventureForView(this));
		yield return base.StartCoroutine(this.LoadReelStripJsonConfig());
		// Replaced with an empty list, so only GetAdditionalGenericMessages or the base class can
		// fill the looping messages.
		this.GenericLoopingMessages = new List<string>();
		yield return base.StartCoroutine(this.BuildMPF());
		// Passes 345 as the reel spacing. With an x offset of -690 the five reels sit at x = -690,
		// -345, 0, 345 and 690.
		yield return base.StartCoroutine(this.BuildGameView(this.mpf.transform, -690f, this.reelsYOffset, 345f, null));
		yield return base.StartCoroutine(this.CreateSpinButton("main", "Prefabs/Widgets/SpinButton"));
		this.InitializeSpinControllers(metaData.SlotsState);
		this.ActivateSpinControllers();
		this.SetInitialMPFScale();
		this.popsicle.SetMessage("Bet Max To Win More!");
		this.InitializationHasCompleted();
		yield break;
	}

	/// <summary>
	/// Replaces any existing controller list with a single DragonPhoenixSlotsSpinController and
	/// makes it current. A DragonPhoenixSpinCompleteHandler component is added to this object;
	/// CyclePaylines casts SpinCompleteHandler to that type.
	/// </summary>
	public override void InitializeSpinControllers(DorveRo.MyVegas.Mobile.Network.Models.Games.SlotsModels.State slotsState)
	{
		this.SpinControllers = new List<ISpinController>();
		DragonPhoenixSlotsSpinController spinController = this.AddSpinController<DragonPhoenixSlotsSpinController>(slotsState);
		this.CurrentSpinController = spinController;
		DragonPhoenixSpinCompleteHandler dragonPhoenixSpinCompleteHandler = base.gameObject.AddComponent<DragonPhoenixSpinCompleteHandler>();
		dragonPhoenixSpinCompleteHandler.Initialize(this);
		this.SpinCompleteHandler = dragonPhoenixSpinCompleteHandler;
	}

	/// <summary>
	/// Scales the background into place, waits OPENING_ANIMATION_DELAY, then runs the base slots
	/// opening animation. Each step finishes before the next begins.
	/// </summary>
	public override IEnumerator PlayOpeningAnimation()
	{
		yield return base.StartCoroutine(this.AnimateMPFToProperScale());
		yield return new WaitForSeconds(OPENING_ANIMATION_DELAY);
		yield return base.StartCoroutine(this.Base_SlotsSubView_PlayOpeningAnimation());
		yield break;
	}

	/// <summary>
	/// Opens the game's paytable dialog from its own bundle. The callback does nothing.
	/// </summary>
	public override void ShowPaytable()
	{
		DialogManager.GetInstance().ShowDialogInAssetBundle(ConfigManager.Config.GetBundleForGame(this.GameID), "prefabs/Paytable/PaytableDialog", delegate(Dialog d)
		{
		}, DialogManager.DialogTagEnum.None, null, false);
	}

	/// <summary>
	/// Stops the spin controller's coroutines first, then waits for both effect groups to stop.
	/// After that it cancels everything on the coroutine host and waits one frame before the base
	/// closing animation runs.
	/// </summary>
	public override IEnumerator PlayClosingAnimation()
	{
		(this.CurrentSpinController as DragonPhoenixSlotsSpinController).StopAllCoroutines();
		yield return this.coroutainer.StartCoroutine(FxManager.Instance.StopFXGroup("WinCelebrations"));
		yield return this.coroutainer.StartCoroutine(FxManager.Instance.StopFXGroup("ReelsFX"));
		this.coroutainer.StopAllCoroutines();
		yield return null;
		yield return base.Base_SubViewController_PlayClosingAnimation();
		yield break;
	}

	/// <summary>
	/// Instantiates the background anchored at the middle centre and pushed to z -50. It then finds
	/// FireballToss under it and adds the FxCoroutainer that every fade, payline cycle and
	/// effect-stop coroutine in this view runs on. mpf and coroutainer are therefore null until
	/// this callback has run.
	/// </summary>
	protected IEnumerator BuildMPF()
	{
		yield return AssetBundleManager.GetAssetFromBundle<GameObject>(ConfigManager.Config.GetBundleForGame(this.GameID), "prefabs/Slots/MPF/DragonPhoenixSlotsBG", delegate(GameObject prefab)
		{
			this.mpf = this.InstantiateAndAnchorPrefab(prefab, NinePointAnchor.Location.MiddleCenter, new Vector3(0f, 0f, -50f));
			this.FireballToss = this.mpf.transform.Find("FireballToss").gameObject;
			this.viewObjects.Add(this.mpf);
			this.coroutainer = this.mpf.AddComponent<FxCoroutainer>();
		}, false, false, false, true);
		yield break;
	}

	/// <summary>
	/// Runs the base build, which creates the reels through BuildSlotReels. It then needs mpf to
	/// find the free-spins dialog and its counter, adds the loyalty accumulator to the sidebar, and
	/// stores the five-of-a-kind effect prefab that ShowAllPaylineWin and ShowGiantPaylineWin pass
	/// to their celebrations.
	/// </summary>
	protected override IEnumerator BuildGameView(Transform subViewRenderPlaneParent, float xOffset, float yOffset, float reelXSpacing = -657f, List<float> specificReelYOffsets = null)
	{
		yield return base.StartCoroutine(this.Base_SlotsSubView_BuildGameView(subViewRenderPlaneParent, xOffset, yOffset, reelXSpacing, specificReelYOffsets));
		this.popsicle.ChangeBetLineText("BET MULTIPLIER");
		this.FreeSpinsDialog = this.mpf.transform.Find("FreeSpinsDialog").gameObject;
		this.FreeSpinsText = this.FreeSpinsDialog.transform.Find("DialogAnchor/FreeSpinsNum").gameObject;
		yield return base.StartCoroutine(AccumulatorFactory.CreateLoyaltyAccumulator(this.sidebarController, delegate(GameObject accumulator)
		{
			this.loyaltyAccumulator = accumulator.GetComponent<LoyaltyBarAccumulator>();
			this.loyaltyAccumulator.Setup(PlayerProgressManager.GetInstance().loyaltyAccumulatorBalance, PlayerProgressManager.GetInstance().loyaltyIsAvailable);
		}, true));
		this.payLineToUse = null;
		yield return AssetBundleManager.GetAssetFromBundle<GameObject>(SlotsConfig.BUNDLE_COMMON_GARVETRA, "FX/FiveOfAKindEffect", delegate(GameObject prefab)
		{
			this.m_fiveOfAKindFXPrefab = prefab;
		}, false, false, false, true);
		yield break;
	}

	/// <summary>
	/// Builds two prefab instances, one for normal symbols and one for giant symbols, and hangs
	/// every common symbol under each. It then creates the five normal reels and the giant reel
	/// from them. Both prefab instances are destroyed once all reels have been created from them.
	/// </summary>
	protected override IEnumerator BuildSlotReels(int numberOfReels, float xOffset, float yOffset, DorveRo.MyVegas.Mobile.Network.Models.Games.SlotsModels.State slotsState, string slotSymbolPrefab = "prefabs/Slots/Reels/SlotSymbol", int[][] recoveredReelsBySymbolIndex = null, float reelXSpacing = -657f, List<float> specificReelYOffsets = null)
	{
		GameObject symbolPrefab = null;
		// The prefabs are instantiated rather than used directly, so that symbol children can be
		// parented under each copy without touching the loaded asset.
		yield return AssetBundleManager.GetAssetFromBundle<GameObject>(ConfigManager.Config.GetBundleForGame(this.GameID), slotSymbolPrefab, delegate(GameObject go)
		{
			symbolPrefab = UnityEngine.Object.Instantiate<GameObject>(go);
		}, false, false, false, true);
		GameObject giantSymbolPrefab = null;
		yield return AssetBundleManager.GetAssetFromBundle<GameObject>(ConfigManager.Config.GetBundleForGame(this.GameID), "prefabs/Slots/Reels/GiantSlotSymbol", delegate(GameObject go)
		{
			giantSymbolPrefab = UnityEngine.Object.Instantiate<GameObject>(go);
		}, false, false, false, true);
		GameObject possibleBackground = null;
		yield return AssetBundleManager.GetAssetFromBundle<GameObject>(ConfigManager.Config.GetBundleForGame(this.GameID), "Prefabs/Slots/Reels/Background", delegate(GameObject prefab)
		{
			possibleBackground = prefab;
		}, false, false, false, true);
		// Each common symbol becomes an inactive child of the normal symbol prefab. It is squashed
		// to 80% height and gets a copy of the background placed at local z 6.
		foreach (string symbol in this.CommonSymbols)
		{
			yield return AssetBundleManager.GetAssetFromBundle<GameObject>(SlotsConfig.BUNDLE_COMMON_SYMBOLS, symbol, delegate(GameObject prefab)
			{
				GameObject symbolObj = UnityEngine.Object.Instantiate<GameObject>(prefab);
				symbolObj.name = prefab.name;
				symbolObj.transform.parent = symbolPrefab.transform;
				symbolObj.transform.localPosition = new Vector3(0f, 0f, 0f);
				symbolObj.transform.localScale = new Vector3(1f, 0.8f, 1f);
				GameObject animBG = UnityEngine.Object.Instantiate<GameObject>(possibleBackground);
				animBG.transform.parent = symbolObj.transform;
				animBG.transform.localPosition = new Vector3(0f, 0f, 6f);
				symbolObj.SetActive(false);
			}, false, false, false, true);
		}
		// The giant prefab gets the same children, plus two copies of each symbol at x ±345, the
		// same distance as the reel spacing passed from PrepareView. A giant symbol therefore
		// covers three reel columns.
		foreach (string symbol2 in this.CommonSymbols)
		{
			yield return AssetBundleManager.GetAssetFromBundle<GameObject>(SlotsConfig.BUNDLE_COMMON_SYMBOLS, symbol2, delegate(GameObject prefab)
			{
				GameObject symbolObj = UnityEngine.Object.Instantiate<GameObject>(prefab);
				symbolObj.name = prefab.name;
				symbolObj.transform.parent = giantSymbolPrefab.transform;
				symbolObj.transform.localPosition = new Vector3(0f, 0f, 0f);
				symbolObj.transform.localScale = new Vector3(1f, 0.8f, 1f);
				GameObject animBG = UnityEngine.Object.Instantiate<GameObject>(possibleBackground);
				animBG.transform.parent = symbolObj.transform;
				animBG.transform.localPosition = new Vector3(0f, 0f, 6f);
				GameObject miniWild1 = UnityEngine.Object.Instantiate<GameObject>(symbolObj);
				miniWild1.transform.parent = symbolObj.transform;
				miniWild1.transform.localPosition = new Vector3(-345f, 0f, 0f);
				miniWild1.SetActive(true);
				GameObject miniWild2 = UnityEngine.Object.Instantiate<GameObject>(symbolObj);
				miniWild2.transform.parent = symbolObj.transform;
				miniWild2.transform.localPosition = new Vector3(345f, 0f, 0f);
				miniWild2.SetActive(true);
				symbolObj.SetActive(false);
			}, false, false, false, true);
		}
		// Passed to each normal reel as the symbols that finish in front of the reels.
		List<string> LargeSymbols = new List<string>();
		LargeSymbols.Add("PHOENIX");
		LargeSymbols.Add("DRAGON");
		this.FindSymbolGroupIndices(slotsState);
		int[][] reelSymbols;
		// Recovered reel indices, when given, take precedence over the indices in slotsState.
		if (recoveredReelsBySymbolIndex != null)
		{
			reelSymbols = this.RepackReelSymbols(ref recoveredReelsBySymbolIndex, ref slotsState);
		}
		else
		{
			reelSymbols = this.RepackReelSymbols(ref slotsState);
		}
		List<string> symbols = new List<string>(this.symbolsAtIndexPosition);
		for (int reelIndex = 0; reelIndex < numberOfReels; reelIndex++)
		{
			GameObject swGo = new GameObject("SlotReel-" + reelIndex);
			swGo.transform.parent = this.viewAnchors.middleCenter.transform;
			if (specificReelYOffsets != null)
			{
				// Reel x is reelIndex × spacing + xOffset. Per-reel y offsets, when supplied, are
				// added to the shared yOffset.
				swGo.transform.localPosition = new Vector3(reelIndex * reelXSpacing + xOffset, yOffset + specificReelYOffsets[reelIndex], 0f);
			}
			else
			{
				swGo.transform.localPosition = new Vector3(reelIndex * reelXSpacing + xOffset, yOffset, 0f);
			}
			DragonPhoenixSlotReel slotReel = swGo.AddComponent<DragonPhoenixSlotReel>();
			slotReel.SetReelStripReadIndexStart(this.Offset_ReelResultIndex);
			this.slotReels[reelIndex] = slotReel;
			// Strips are looked up by name "Reel0"–"Reel4". Each strip is told which symbol
			// indices are single symbols before the reel is created from it.
			ReelStrip reel_strip = ReelStrips.GetStripByName("Reel" + reelIndex.ToString());
			reel_strip.SetSingles(this.SingularSymbolIndices);
			slotReel.CreateReel(this, symbolPrefab, symbols, reelSymbols[reelIndex].Length, reelIndex, this.SymbolHeight(), this.AvailableSymbolsPerReel[reelIndex], reelSymbols[reelIndex], reel_strip, 0f, 277f, 225f);
			slotReel.SetSymbolsThatFinishInFrontOfReels(LargeSymbols);
			this.viewObjects.Add(swGo);
		}
		// The giant reel sits at the centre, 10 units nearer the camera than the reels. It reads
		// strip "Reel5", takes its length from reel 2's symbol list, and gets no initial symbols.
		// It stays inactive until GiantReelTransformation.
		GameObject gswGo = new GameObject("GiantSlotReel");
		gswGo.transform.parent = this.viewAnchors.middleCenter.transform;
		gswGo.transform.localPosition = new Vector3(0f, 0f, -10f);
		GiantSlotReel GiantReel = gswGo.AddComponent<GiantSlotReel>();
		GiantReel.SetReelStripReadIndexStart(this.Offset_ReelResultIndex);
		this.GiantSlotReels = GiantReel;
		ReelStrip greel_strip = ReelStrips.GetStripByName("Reel5");
		greel_strip.SetSingles(this.SingularSymbolIndices);
		GiantReel.CreateReel(this, giantSymbolPrefab, symbols, reelSymbols[2].Length, 0, this.SymbolHeight(), this.AvailableGiantSymbols, null, greel_strip, 0f, 256f, 300f);
		this.viewObjects.Add(gswGo);
		this.GiantSlotReels.gameObject.SetActive(false);
		UnityEngine.Object.Destroy(symbolPrefab);
		UnityEngine.Object.Destroy(giantSymbolPrefab);
		yield break;
	}

	/// <summary>
	/// Registers the win with the chip meter and plays the level celebration using the background's
	/// WinDialogue object. It then claims or refreshes chips and clears celebrationsPlaying, which
	/// lets DragonPhoenixSpinResultHelper go on.
	/// </summary>
	protected override IEnumerator AllPaylineLevelCelebration(string level, long totalWinnings)
	{
		int claimID = ChipMeter.instance.AddClaim(totalWinnings);
		GarvetraWinCelebrations celeb = new GarvetraWinCelebrations(level, totalWinnings, this.CurrentSpinController.IsFreeSpinMode() || this.CurrentSpinController.IsAutoSpinMode(), claimID, true);
		celeb.winDialogPrefab = this.mpf.transform.Find("WinDialogue").gameObject;
		yield return FxManager.Instance.SpawnFX(celeb, "WinCelebrations");
		// When AddClaim returns int.MinValue, the chip display is refreshed directly instead of
		// claiming by id.
		if (claimID == -2147483648)
		{
			EventManager.OnUpdateChipDisplay(true, true);
		}
		else
		{
			EventManager.OnClaimChips(claimID);
		}
		// During an auto-spin run that will continue, Skip is set so that the remaining payline
		// display is cut short before the next spin.
		if (this.CurrentSpinController.IsAutoSpinMode() && !this.CurrentSpinController.WillExitAutoSpinMode())
		{
			this.Skip = true;
		}
		this.celebrationsPlaying = false;
		yield break;
	}

	/// <summary>
	/// The feature counts as triggered whenever the spin result holds at least one reel-spin event.
	/// </summary>
	public bool isBonusTriggered(ISpinResult spinResult)
	{
		return ((DragonPhoenixSlotsModels.SpinResult)spinResult).ReelSpinEvents.Count > 0;
	}

	/// <summary>
	/// Plays the five-of-a-kind effect for the base result and, on a feature, the bonus sounds and
	/// symbol cycling. Unless Skip is set, it then fades every payline's symbols, shows the win
	/// flyoff and starts CyclePaylineIE, which DragonPhoenixSpinResultHelper must have assigned
	/// beforehand.
	/// </summary>
	public override IEnumerator ShowAllPaylineWin(ISpinResult spinResult)
	{
		List<string> wildSymbols = new List<string>();
		wildSymbols.Add("DRAGON");
		wildSymbols.Add("PHOENIX");
		this.celebrationsPlaying = true;
		DragonPhoenixFiveOfAKindCelebration _fx = new DragonPhoenixFiveOfAKindCelebration(this.mostRecentResult.ReelsBySymbolIndex, this.m_fiveOfAKindFXPrefab, this.majors, this.symbolsAtIndexPosition, this.slotReels, wildSymbols);
		yield return FxManager.Instance.SpawnFX(_fx, "ReelsFX");
		if (((DragonPhoenixSlotsModels.SpinResult)spinResult).ReelSpinEvents.Count > 0)
		{
			SoundManager.GetInstance().PlaySoundEffect(ConfigManager.Config.GetBundleForGame(this.GameID), SoundList.DragonPhoenix_WDDragon, 0.5f, 0f, false, true, null, null);
			SoundManager.GetInstance().PlaySoundEffect(ConfigManager.Config.GetBundleForGame(this.GameID), SoundList.DragonPhoenix_WDPhoenix, 0.5f, 0f, false, true, null, null);
			this.CycleBonusSymbols();
			// Gives the bonus animation 2.2 s before any payline fading starts.
			yield return new WaitForSeconds(2.2f);
		}
		if (!this.Skip)
		{
			foreach (DragonPhoenixSlotsModels.PayDefinition pay in ((DragonPhoenixSlotsModels.SpinResult)spinResult).payDefinitions)
			{
				int idx = 0;
				// pay.columnIndices holds one row per reel. idx advances only when a symbol is
				// found, so a missing symbol shifts the later rows onto earlier reels.
				foreach (int s in pay.columnIndices)
				{
					if (this.slotReels[idx].getSymbolByLocation(s) != null)
					{
						GameObject symbolObj = this.SlotReels[idx].getSymbolByLocation(s).GetComponent<SlotSymbolController>().GetActiveSymbol();
						// When the feature is triggered, DRAGON and PHOENIX are left unfaded so
						// that their bonus animation keeps playing.
						if (!(((DragonPhoenixSlotsModels.SpinResult)spinResult).ReelSpinEvents.Count > 0 && (symbolObj.name == "DRAGON" || symbolObj.name == "PHOENIX")))
						{
							this.symbolsFading.Add(symbolObj);
							this.coroutainer.StartCoroutine(this.FadeSymbol(symbolObj));
						}
						idx++;
					}
				}
			}
		}
		if (this.Skip)
		{
			yield break;
		}
		base.StartCoroutine(this.ShowWinFlyoff(spinResult.TotalPayout));
		yield return new WaitForSeconds(2.5f);
		this.coroutainer.StartCoroutine(this.CyclePaylineIE);
		yield break;
	}

	/// <summary>
	/// Shows the respin win. It picks big or small win sounds, shows the fireball, rewrites the
	/// first respin's reel indices for the five-of-a-kind effect, then fades each respin payline's
	/// symbols and shows the win flyoff. Both win sounds are followed by Stop2.
	/// </summary>
	public IEnumerator ShowGiantPaylineWin(List<DragonPhoenixSlotsModels.PayDefinition> payDefinitions, long totalPayout)
	{
		this.celebrationsPlaying = true;
		List<string> wildSymbols = new List<string>();
		wildSymbols.Add("DRAGON");
		wildSymbols.Add("PHOENIX");
		// A big win is a payout of at least the current line bet × 50 × 40. For example, a line
		// bet of 100 gives a threshold of 200,000.
		if (totalPayout >= this.popsicle.LineBets.Values[this.popsicle.betLineIndex] * 50L * 40L)
		{
			SoundManager.GetInstance().PlaySoundEffect(ConfigManager.Config.GetBundleForGame(this.GameID), SoundList.DragonPhoenix_bigwin, 0.5f, 0f, false, true, null, null);
			SoundManager.GetInstance().PlaySoundEffect(ConfigManager.Config.GetBundleForGame(this.GameID), SoundList.DragonPhoenix_Stop2, 0.5f, 0f, false, true, null, null);
		}
		else
		{
			SoundManager.GetInstance().PlaySoundEffect(ConfigManager.Config.GetBundleForGame(this.GameID), SoundList.DragonPhoenix_smallwin, 0.5f, 0f, false, true, null, null);
			SoundManager.GetInstance().PlaySoundEffect(ConfigManager.Config.GetBundleForGame(this.GameID), SoundList.DragonPhoenix_Stop2, 0.5f, 0f, false, true, null, null);
		}
		this.FireballToss.SetActive(true);
		// Remap is the respin result's own array, so the rewrites below change
		// Respin.ReelsBySymbolIndex for any later reader. DragonPhoenixSpinResultHelper reads reel
		// 2 from it before this runs.
		int[][] Remap = (this.mostRecentResult as DragonPhoenixSlotsModels.SpinResult).ReelSpinEvents.First<DragonPhoenixSlotsModels.DPRSEData>().Respin.ReelsBySymbolIndex;
		this.popsicle.SetMessage("Win: " + Util.formatNumber(totalPayout));
		yield return new WaitForSeconds(0.5f);
		if (totalPayout >= this.popsicle.LineBets.Values[this.popsicle.betLineIndex] * 50L * 40L)
		{
			SoundManager.GetInstance().PlaySoundEffect(ConfigManager.Config.GetBundleForGame(this.GameID), SoundList.DragonPhoenix_WDDragon, 0.5f, 0f, false, true, null, null);
			SoundManager.GetInstance().PlaySoundEffect(ConfigManager.Config.GetBundleForGame(this.GameID), SoundList.DragonPhoenix_WDPhoenix, 0.5f, 0f, false, true, null, null);
		}
		for (int i = 0; i < Remap.Count<int[]>(); i++)
		{
			for (int j = 0; j < Remap[i].Count<int>(); j++)
			{
				// Each run of four indices (2–5, 7–10, 12–15, 17–20, 22–25) collapses onto the
				// index just after it (6, 11, 16, 21, 26). Every other value is kept.
				if (Remap[i][j] == 2 || Remap[i][j] == 3 || Remap[i][j] == 4 || Remap[i][j] == 5)
				{
					Remap[i][j] = 6;
				}
				else if (Remap[i][j] == 7 || Remap[i][j] == 8 || Remap[i][j] == 9 || Remap[i][j] == 10)
				{
					Remap[i][j] = 11;
				}
				else if (Remap[i][j] == 12 || Remap[i][j] == 13 || Remap[i][j] == 14 || Remap[i][j] == 15)
				{
					Remap[i][j] = 16;
				}
				else if (Remap[i][j] == 17 || Remap[i][j] == 18 || Remap[i][j] == 19 || Remap[i][j] == 20)
				{
					Remap[i][j] = 21;
				}
				else if (Remap[i][j] == 22 || Remap[i][j] == 23 || Remap[i][j] == 24 || Remap[i][j] == 25)
				{
					Remap[i][j] = 26;
				}
			}
			// Reels 0 and 4 get index 28 appended, and each reel's order is then reversed. For
			// example, reel 0 [3, 9, 0] becomes [6, 11, 0], then [6, 11, 0, 28], then [28, 0, 11,
			// 6].
			List<int> tmpReel = Remap[i].ToList<int>();
			if (i == 0 || i == 4)
			{
				tmpReel.Add(28);
			}
			tmpReel.Reverse();
			Remap[i] = tmpReel.ToArray();
		}
		DragonPhoenixFiveOfAKindCelebration _fx = new DragonPhoenixFiveOfAKindCelebration(Remap, this.m_fiveOfAKindFXPrefab, this.majors, this.symbolsAtIndexPosition, this.slotReels, wildSymbols);
		yield return FxManager.Instance.SpawnFX(_fx, "ReelsFX");
		this.Skip = false;
		if (!this.Skip)
		{
			// The bonus symbols start animating again during the respin win, and unlike in
			// ShowAllPaylineWin no symbol is spared from fading.
			this.CycleBonusSymbols();
			foreach (DragonPhoenixSlotsModels.PayDefinition pay in payDefinitions)
			{
				int idx = 0;
				foreach (int s in pay.columnIndices)
				{
					if (this.slotReels[idx].getSymbolByLocation(s) != null)
					{
						GameObject symbolObj = this.SlotReels[idx].getSymbolByLocation(s).GetComponent<SlotSymbolController>().GetActiveSymbol();
						this.symbolsFading.Add(symbolObj);
						this.coroutainer.StartCoroutine(this.FadeSymbol(symbolObj));
						idx++;
					}
				}
			}
		}
		if (this.Skip)
		{
			yield break;
		}
		base.StartCoroutine(this.ShowWinFlyoff(totalPayout));
		yield return new WaitForSeconds(2.5f);
		yield break;
	}

	/// <summary>
	/// Plays "Animation" on every visible PHOENIX on reel 0 and every visible DRAGON on reel 4, and
	/// records their animators so StopCyclingBonusSymbols can stop them. Other reels are not
	/// checked.
	/// </summary>
	public void CycleBonusSymbols()
	{
		foreach (GameObject symbolObject in this.slotReels[0].getVisibleSymbols())
		{
			if (symbolObject.GetComponent<SlotSymbolController>().GetActiveSymbol().name == "PHOENIX")
			{
				symbolObject.GetComponent<SlotSymbolController>().GetActiveSymbol().GetComponent<Animator>().Play("Animation");
				this.CyclingBonusSymbols.Add(symbolObject.GetComponent<SlotSymbolController>().GetActiveSymbol().GetComponent<Animator>());
			}
		}
		foreach (GameObject symbolObject in this.slotReels[4].getVisibleSymbols())
		{
			if (symbolObject.GetComponent<SlotSymbolController>().GetActiveSymbol().name == "DRAGON")
			{
				symbolObject.GetComponent<SlotSymbolController>().GetActiveSymbol().GetComponent<Animator>().Play("Animation");
				this.CyclingBonusSymbols.Add(symbolObject.GetComponent<SlotSymbolController>().GetActiveSymbol().GetComponent<Animator>());
			}
		}
	}

	/// <summary>
	/// Calls StopPlayback on each recorded animator and always empties the list, even when it was
	/// already empty.
	/// </summary>
	public void StopCyclingBonusSymbols()
	{
		if (this.CyclingBonusSymbols.Count > 0)
		{
			foreach (Animator animator in this.CyclingBonusSymbols)
			{
				animator.StopPlayback();
			}
		}
		this.CyclingBonusSymbols.Clear();
	}

	/// <summary>
	/// Repeats the base result's paylines, each shown for 2 s, while cyclePayLines is true and Skip
	/// is false. It does nothing if the result paid nothing or is no longer the most recent one.
	/// </summary>
	protected override IEnumerator CyclePaylines(SlotsModels.SpinResult spinResult)
	{
		bool loopedOnce = false;
		if (spinResult.TotalPayout != 0L && this.mostRecentResult == spinResult)
		{
			while (this.cyclePayLines && !this.Skip)
			{
				foreach (DragonPhoenixSlotsModels.PayDefinition pay in ((DragonPhoenixSlotsModels.SpinResult)spinResult).payDefinitions)
				{
					int idx = 0;
					// Unlike ShowAllPaylineWin, idx advances for every row here, found or not. The
					// popsicle text comes from the symbol on reel 1 of the line.
					foreach (int s in pay.columnIndices)
					{
						if (this.SlotReels[idx].getSymbolByLocation(s) != null)
						{
							GameObject symbolObj = this.SlotReels[idx].getSymbolByLocation(s).GetComponent<SlotSymbolController>().GetActiveSymbol();
							if (!(((DragonPhoenixSlotsModels.SpinResult)spinResult).ReelSpinEvents.Count > 0 && (symbolObj.name == "DRAGON" || symbolObj.name == "PHOENIX")))
							{
								this.symbolsFading.Add(symbolObj);
								this.coroutainer.StartCoroutine(this.FadeSymbol(symbolObj));
								if (idx == 1)
								{
									this.popsicle.SetMessage(this.FormatPaylinePopsicleText(spinResult.TotalPayout, this.SlotReels[idx].getSymbolByLocation(s).GetComponent<SlotSymbolController>().GetActiveSymbol().name, pay.columnIndices.Length, pay.winAmount));
								}
							}
						}
						idx++;
					}
					yield return new WaitForSeconds(2f);
				}
				if (this.mostRecentResult == spinResult)
				{
					if (!loopedOnce)
					{
						loopedOnce = true;
					}
					// After each full pass the loop keeps going when there is no feature, no free
					// spins and no continuing auto-spin run, or while a celebration is still
					// playing. Otherwise it clears cyclePayLines and stops. A manual, non-feature
					// win therefore cycles until Skip is set or the cycle is stopped.
					if ((!((DragonPhoenixSpinCompleteHandler)this.SpinCompleteHandler).BonusTriggered(spinResult) && !this.CurrentSpinController.IsFreeSpinMode() && (!this.CurrentSpinController.IsAutoSpinMode() || this.CurrentSpinController.WillExitAutoSpinMode())) || this.celebrationsPlaying)
					{
						continue;
					}
					if (loopedOnce)
					{
						this.cyclePayLines = false;
					}
				}
			}
		}
		yield break;
	}

	/// <summary>
	/// Works like CyclePaylines but walks the first respin's pay definitions and shows its total.
	/// It resets cyclePayLines and Skip itself so that it starts even after the base cycle was
	/// stopped, and it does not check the payout.
	/// </summary>
	protected IEnumerator CycleGiantPaylines(SlotsModels.SpinResult spinResult)
	{
		bool loopedOnce = false;
		this.cyclePayLines = true;
		this.Skip = false;
		if (this.mostRecentResult == spinResult)
		{
			while (this.cyclePayLines && !this.Skip)
			{
				foreach (DragonPhoenixSlotsModels.PayDefinition pay in ((DragonPhoenixSlotsModels.SpinResult)spinResult).ReelSpinEvents.First<DragonPhoenixSlotsModels.DPRSEData>().Respin.payDefinitions)
				{
					int idx = 0;
					foreach (int s in pay.columnIndices)
					{
						if (this.SlotReels[idx].getSymbolByLocation(s) != null)
						{
							GameObject symbolObj = this.SlotReels[idx].getSymbolByLocation(s).GetComponent<SlotSymbolController>().GetActiveSymbol();
							this.symbolsFading.Add(symbolObj);
							this.coroutainer.StartCoroutine(this.FadeSymbol(symbolObj));
							if (idx == 1)
							{
								this.popsicle.SetMessage(this.FormatPaylinePopsicleText(((DragonPhoenixSlotsModels.SpinResult)spinResult).ReelSpinEvents.First<DragonPhoenixSlotsModels.DPRSEData>().Respin.TotalPayout, this.SlotReels[idx].getSymbolByLocation(s).GetComponent<SlotSymbolController>().GetActiveSymbol().name, pay.columnIndices.Length, pay.winAmount));
							}
						}
						idx++;
					}
					yield return new WaitForSeconds(2f);
				}
				if (this.mostRecentResult == spinResult)
				{
					if (!loopedOnce)
					{
						loopedOnce = true;
					}
					if ((!((DragonPhoenixSpinCompleteHandler)this.SpinCompleteHandler).BonusTriggered(spinResult) && !this.CurrentSpinController.IsFreeSpinMode() && (!this.CurrentSpinController.IsAutoSpinMode() || this.CurrentSpinController.WillExitAutoSpinMode())) || this.celebrationsPlaying)
					{
						continue;
					}
					if (loopedOnce)
					{
						this.cyclePayLines = false;
					}
				}
			}
		}
		yield break;
	}

	/// <summary>
	/// Builds the popsicle line, for example "Win: &lt;total&gt;   3 KOI Pays: &lt;amount&gt;". A
	/// name ending in a digit loses its last two characters, so "KOI_2" becomes "KOI". The letter
	/// cards J, Q, K and A are spelled out.
	/// </summary>
	protected virtual string FormatPaylinePopsicleText(long totalPayout, string symbolName, int symbolAmount, long amount)
	{
		int symbolValue = 0;
		if (Int32.TryParse(symbolName.Substring(symbolName.Length - 1, 1), out symbolValue))
		{
			symbolName = symbolName.Substring(0, symbolName.Length - 2);
		}
		if (symbolName == "J")
		{
			symbolName = "JACK";
		}
		else if (symbolName == "Q")
		{
			symbolName = "QUEEN";
		}
		else if (symbolName == "K")
		{
			symbolName = "KING";
		}
		else if (symbolName == "A")
		{
			symbolName = "ACE";
		}
		return string.Concat(new object[]
		{
			"Win: ",
			Util.formatNumber(totalPayout),
			"   ",
			symbolAmount,
			" ",
			symbolName,
			" Pays: ",
			Util.formatNumber(amount)
		});
	}

	public override void OnIndexedReelStopped(int index, List<string> symbols)
	{
	}

	/// <summary>
	/// Paylines are stored with row 0 at one edge, and 2 - x flips them, so [0, 1, 2] becomes [2,
	/// 1, 0]. The result is true when the flipped row on the given reel equals symbolIndex and the
	/// mask is odd.
	/// </summary>
	private bool BonusSymbolInPayline(int index, int payLineIndex, int mask, int symbolIndex)
	{
		List<int> tmpPayLine = GameManager.GetInstance().GetMetaData().GetSlotPaylines()[payLineIndex];
		tmpPayLine = tmpPayLine.Select((int x) => 2 - x).ToList<int>();
		return tmpPayLine[index] == symbolIndex && mask % 2 == 1;
	}

	public override void HandleBonusHighlights(ISpinResult spinResult)
	{
	}

	/// <summary>
	/// Stopping all coroutines on the host cancels the payline cycle and every FadeSymbol in
	/// flight. Faded symbols are then returned to full alpha and "Idle", whichever renderer they
	/// use.
	/// </summary>
	public override IEnumerator KillPaylineCycle()
	{
		this.coroutainer.StopAllCoroutines();
		this.coroutainer.StartCoroutine(FxManager.Instance.StopFXGroup("WinCelebrations"));
		this.coroutainer.StartCoroutine(FxManager.Instance.StopFXGroup("ReelsFX"));
		foreach (GameObject sym in this.symbolsFading)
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
		this.symbolsFading.Clear();
		this.animatedSymbols.Clear();
		EffectsManager.GetInstance<SlotsEffectsManager>().PayLineEffectsCtrller.ClearEffects();
		this.celebrationsPlaying = false;
		yield return null;
		yield break;
	}

	/// <summary>
	/// Does what KillPaylineCycle does, and also sets Skip, stops CyclePaylineIE by reference and
	/// disables the spin button. The effect-group stops are started on the host just after its
	/// coroutines were cleared, so they still run.
	/// </summary>
	public void FastForward()
	{
		this.Skip = true;
		this.coroutainer.StopAllCoroutines();
		this.coroutainer.StartCoroutine(FxManager.Instance.StopFXGroup("WinCelebrations"));
		this.coroutainer.StartCoroutine(FxManager.Instance.StopFXGroup("ReelsFX"));
		if (this.CyclePaylineIE != null)
		{
			this.coroutainer.StopCoroutine(this.CyclePaylineIE);
		}
		foreach (GameObject sym in this.symbolsFading)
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
		this.symbolsFading.Clear();
		this.animatedSymbols.Clear();
		this.celebrationsPlaying = false;
		this.spinButton.SetButtonEnabled(false);
	}

	public List<GameObject> GetViewObjects()
	{
		return this.viewObjects;
	}

	/// <summary>
	/// Drives the whole post-spin display. The payline cycle is prepared here and started later by
	/// ShowAllPaylineWin. Without a feature the wager completes at once. With a feature it waits
	/// for celebrations, clears the win display, runs the giant respin, shows its win and only then
	/// completes the wager.
	/// </summary>
	public IEnumerator DragonPhoenixSpinResultHelper(ISpinResult spinResult)
	{
		// The enumerator is created but not started, so ShowAllPaylineWin and FastForward can
		// start or stop this exact instance.
		this.CyclePaylineIE = this.CyclePaylines(spinResult as SlotsModels.SpinResult);
		this.cyclePayLines = true;
		if (spinResult.TotalPayout > 0L)
		{
			this.coroutainer.StartCoroutine(this.ShowAllPaylineWin(spinResult));
		}
		else if (((DragonPhoenixSlotsModels.SpinResult)spinResult).ReelSpinEvents.Count > 0)
		{
			SoundManager.GetInstance().PlaySoundEffect(ConfigManager.Config.GetBundleForGame(this.GameID), SoundList.DragonPhoenix_WDDragon, 0.5f, 0f, false, true, null, null);
			SoundManager.GetInstance().PlaySoundEffect(ConfigManager.Config.GetBundleForGame(this.GameID), SoundList.DragonPhoenix_WDPhoenix, 0.5f, 0f, false, true, null, null);
			this.CycleBonusSymbols();
			yield return new WaitForSeconds(2.2f);
		}
		if (((DragonPhoenixSlotsModels.SpinResult)spinResult).ReelSpinEvents.Count == 0)
		{
			EventManager.OnWagerComplete();
			if (!this.CurrentSpinController.IsAutoSpinMode())
			{
				this.popsicle.Unlock();
			}
		}
		// Polls once per frame until AllPaylineLevelCelebration clears celebrationsPlaying or Skip
		// is set.
		while (this.celebrationsPlaying && !this.Skip)
		{
			yield return null;
		}
		if (((DragonPhoenixSlotsModels.SpinResult)spinResult).ReelSpinEvents.Count > 0)
		{
			EventManager.OnHideMetaMeters();
			this.mpf.transform.Find("WinDialogue").gameObject.SetActive(false);
			if (this.CurrentSpinController.IsAutoSpinMode())
			{
				this.EnableSkip();
			}
			else
			{
				this.SetNormalSpinButton();
			}
			// The button stays disabled for the whole respin and is re-enabled after the respin
			// win.
			this.spinButton.SetButtonEnabled(false);
			yield return this.coroutainer.StartCoroutine(FxManager.Instance.StopFXGroup("WinCelebrations"));
			yield return this.coroutainer.StartCoroutine(FxManager.Instance.StopFXGroup("ReelsFX"));
			if (this.CyclePaylineIE != null)
			{
				this.coroutainer.StopCoroutine(this.CyclePaylineIE);
			}
			// Restores faded symbols the same way KillPaylineCycle does, so the respin starts with
			// fully visible symbols.
			foreach (GameObject sym in this.symbolsFading)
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
			this.symbolsFading.Clear();
			this.animatedSymbols.Clear();
			SlotsMetaControllers.GetInstance().SlotsProgressiveController.hideProgressiveContainer();
			// Hides every symbol's sub-symbols on all reels before the giant reel appears.
			foreach (SlotReel reel in this.slotReels)
			{
				foreach (SlotSymbolController symbol in reel.symbolControllers)
				{
					foreach (GameObject miniSym in symbol.SubSymbols)
					{
						miniSym.SetActive(false);
					}
				}
			}
			this.metaSideBarController.ShowSideBar(false);
			this.sidebarController.ShowSideBarItem(false, "LoyaltyAccumulator");
			yield return base.StartCoroutine(this.GiantReelTransformation(spinResult));
			SlotReel firstReel = this.slotReels[0];
			SlotReel lastReel = this.slotReels[this.slotReels.Length - 1];
			// The bonus symbols, which GiantReelTransformation may have nudged to new positions,
			// are switched from cycling to their "ActiveIdle" state.
			foreach (GameObject symbol2 in firstReel.getVisibleSymbols())
			{
				if (symbol2.GetComponent<SlotSymbolController>().GetActiveSymbol().name == "PHOENIX")
				{
					symbol2.GetComponent<SlotSymbolController>().GetActiveSymbol().GetComponent<Animator>().StopPlayback();
					symbol2.GetComponent<SlotSymbolController>().GetActiveSymbol().GetComponent<Animator>().Play("ActiveIdle");
				}
			}
			foreach (GameObject symbol3 in lastReel.getVisibleSymbols())
			{
				if (symbol3.GetComponent<SlotSymbolController>().GetActiveSymbol().name == "DRAGON")
				{
					symbol3.GetComponent<SlotSymbolController>().GetActiveSymbol().GetComponent<Animator>().StopPlayback();
					symbol3.GetComponent<SlotSymbolController>().GetActiveSymbol().GetComponent<Animator>().Play("ActiveIdle");
				}
			}
			this.GiantSlotReels.Spin();
			yield return new WaitForSeconds(2f);
			// The giant reel stops on the respin's reel-2 column in reversed order and reports
			// each stop through OnSpinStopped.
			List<int> tmpInverseReels = ((DragonPhoenixSlotsModels.SpinResult)spinResult).ReelSpinEvents.First<DragonPhoenixSlotsModels.DPRSEData>().Respin.ReelsBySymbolIndex[2].ToList<int>();
			tmpInverseReels.Reverse();
			int[] inverseReels = tmpInverseReels.ToArray();
			yield return base.StartCoroutine(this.GiantSlotReels.StopSpin(inverseReels, new Action<int, List<int>, float>(this.OnSpinStopped)));
			yield return new WaitForSeconds(0.5f);
			// Reels 1–3 take their symbol from the giant result by row, so once the giant reel is
			// hidden the normal reels show the same column. For example, with inverseReels = [a,
			// b, c], the symbol at yPosition 1 on each of these reels becomes b.
			for (int j = 1; j < 4; j++)
			{
				foreach (GameObject symbol4 in this.slotReels[j].getVisibleSymbols())
				{
					SlotSymbolController s = symbol4.GetComponent<SlotSymbolController>();
					s.SetSymbol(inverseReels[s.yPosition], s.yPosition, -1, false, 0f);
				}
			}
			this.GiantSlotReels.gameObject.SetActive(false);
			// Stops the looping respin music started in GiantReelTransformation.
			SoundManager.GetInstance().StopLoopingSoundEffect(SoundList.DragonPhoenix_RespinBGM);
			yield return this.coroutainer.StartCoroutine(this.ShowGiantPaylineWin(((DragonPhoenixSlotsModels.SpinResult)spinResult).ReelSpinEvents.First<DragonPhoenixSlotsModels.DPRSEData>().Respin.payDefinitions, ((DragonPhoenixSlotsModels.SpinResult)spinResult).ReelSpinEvents.First<DragonPhoenixSlotsModels.DPRSEData>().Respin.TotalPayout));
			SlotsMetaControllers.GetInstance().SlotsProgressiveController.showProgressiveContainer();
			this.spinButton.SetButtonEnabled(true);
			this.metaSideBarController.ShowSideBar(true);
			this.sidebarController.ShowSideBarItem(true, "LoyaltyAccumulator");
			// Restores the spin button's message to match the current mode, since the feature path
			// changed the button earlier.
			if (this.CurrentSpinController.IsAutoSpinMode())
			{
				this.spinButton.messageName = "SkipButtonPressed";
			}
			else
			{
				this.spinButton.messageName = "SpinButtonPressed";
			}
			EventManager.OnWagerComplete();
			if (!this.CurrentSpinController.IsAutoSpinMode())
			{
				this.popsicle.Unlock();
			}
			EventManager.OnShowMetaMeters();
			// Cycles the respin paylines. In an auto-spin run the helper then waits until any
			// celebration has finished.
			yield return this.coroutainer.StartCoroutine(this.CycleGiantPaylines(spinResult as SlotsModels.SpinResult));
			if (this.CurrentSpinController.IsAutoSpinMode())
			{
				while (this.celebrationsPlaying)
				{
					yield return null;
				}
			}
		}
		yield break;
	}

	/// <summary>
	/// Prepares the view for the respin. It stops the looping messages, plays the feature sounds,
	/// starts the looping respin music, stops bonus cycling, swaps to the free-spin background and
	/// shows the giant reel. It also nudges off-centre bonus symbols on the outer reels.
	/// </summary>
	public IEnumerator GiantReelTransformation(ISpinResult spinResult)
	{
		this.StopLoopingMessages();
		this.popsicle.SetMessage("Good Luck...");
		SoundManager.GetInstance().PlaySoundEffect(ConfigManager.Config.GetBundleForGame(this.GameID), SoundList.DragonPhoenix_Lock, 0.5f, 0f, false, true, null, null);
		SoundManager.GetInstance().PlaySoundEffect(ConfigManager.Config.GetBundleForGame(this.GameID), SoundList.DragonPhoenix_latch, 0.5f, 0f, false, true, null, null);
		SoundManager.GetInstance().PlaySoundEffect(ConfigManager.Config.GetBundleForGame(this.GameID), SoundList.DragonPhoenix_Effects2, 0.5f, 0f, false, true, null, null);
		SoundManager.GetInstance().PlaySoundEffect(ConfigManager.Config.GetBundleForGame(this.GameID), SoundList.DragonPhoenix_RespinBGM, 0.5f, 0f, true, true, null, null);
		SlotReel firstReel = this.slotReels[0];
		SlotReel lastReel = this.slotReels[this.slotReels.Length - 1];
		this.StopCyclingBonusSymbols();
		this.ToggleFreeSpins(true);
		this.GiantSlotReels.gameObject.SetActive(true);
		foreach (GameObject symbol in firstReel.getVisibleSymbols())
		{
			if (symbol.GetComponent<SlotSymbolController>().GetActiveSymbol().name == "PHOENIX")
			{
				symbol.GetComponent<SlotSymbolController>().GetActiveSymbol().GetComponent<Animator>().Play("ActiveIdle");
				SlotSymbolController targetSymbol = symbol.GetComponent<SlotSymbolController>();
				// A bonus symbol in row 0 is nudged down and one in row 2 is nudged up, to a
				// random strip index from 26 to 32, since Unity's integer Random.Range excludes
				// its upper bound. A symbol already in row 1 is left in place.
				if (targetSymbol.yPosition < 1)
				{
					base.StartCoroutine(firstReel.NudgeDownToVisibleIndices(new int[]
					{
						UnityEngine.Random.Range(26, 33)
					}));
				}
				else if (targetSymbol.yPosition > 1)
				{
					base.StartCoroutine(firstReel.NudgeUpToVisibleIndices(new int[]
					{
						UnityEngine.Random.Range(26, 33)
					}));
				}
			}
		}
		foreach (GameObject symbol2 in lastReel.getVisibleSymbols())
		{
			if (symbol2.GetComponent<SlotSymbolController>().GetActiveSymbol().name == "DRAGON")
			{
				symbol2.GetComponent<SlotSymbolController>().GetActiveSymbol().GetComponent<Animator>().Play("ActiveIdle");
				SlotSymbolController targetSymbol2 = symbol2.GetComponent<SlotSymbolController>();
				if (targetSymbol2.yPosition < 1)
				{
					base.StartCoroutine(lastReel.NudgeDownToVisibleIndices(new int[]
					{
						UnityEngine.Random.Range(26, 33)
					}));
				}
				else if (targetSymbol2.yPosition > 1)
				{
					base.StartCoroutine(lastReel.NudgeUpToVisibleIndices(new int[]
					{
						UnityEngine.Random.Range(26, 33)
					}));
				}
			}
		}
		// The nudges run on their own and are not awaited. The caller continues after 0.1 s.
		yield return new WaitForSeconds(0.1f);
		yield break;
	}

	/// <summary>
	/// Uses Contains, so any symbol name that includes PHOENIX or DRAGON counts as a bonus.
	/// </summary>
	public bool IsBonus(int index)
	{
		string symbol = this.symbolsAtIndexPosition[index];
		return symbol.Contains("PHOENIX") || symbol.Contains("DRAGON");
	}

	/// <summary>
	/// Shows the free-spin background and hides the normal one, or the reverse. FireballToss is
	/// only ever turned off here. ShowGiantPaylineWin turns it on.
	/// </summary>
	public override void ToggleFreeSpins(bool freeSpins)
	{
		if (!freeSpins)
		{
			this.FireballToss.SetActive(false);
		}
		this.mpf.transform.Find("Normal").gameObject.SetActive(!freeSpins);
		this.mpf.transform.Find("FreeSpins").gameObject.SetActive(freeSpins);
	}

	/// <summary>
	/// On a feature, shows the plaque with zero awarded spins. Otherwise it returns at once.
	/// </summary>
	public override IEnumerator ShowBonusTriggeredAnims(ISpinResult spinResult)
	{
		if (((DragonPhoenixSlotsModels.SpinResult)spinResult).ReelSpinEvents.Count > 0)
		{
			yield return base.StartCoroutine(this.ShowFSPlaque(0));
		}
		yield break;
	}

	/// <summary>
	/// Does nothing when Skip is set. Otherwise it plays the feature trigger sound, shows the
	/// dialog for 3 s and hides it.
	/// </summary>
	public override IEnumerator ShowFSPlaque(int freeSpinsAwarded)
	{
		if (this.Skip)
		{
			yield break;
		}
		SoundManager.GetInstance().PlaySoundEffect("main", SoundList.garvetra_FeatureTrigger, 0.5f, 0f, false, true, null, null);
		this.FreeSpinsDialog.SetActive(true);
		yield return new WaitForSeconds(3f);
		this.HideFSPlaque();
		yield break;
	}

	/// <summary>
	/// Hides each child of the free-spin counter as well as the dialog. Both objects are checked
	/// for null, so this is harmless before BuildGameView has found them.
	/// </summary>
	public override void HideFSPlaque()
	{
		if (this.FreeSpinsText != null)
		{
			foreach (object obj in this.FreeSpinsText.transform)
			{
				Transform child = (Transform)obj;
				child.gameObject.SetActive(false);
			}
		}
		if (this.FreeSpinsDialog != null)
		{
			this.FreeSpinsDialog.SetActive(false);
		}
	}
}
