/*
 * Runs a five-reel slot view whose LIONHEAD symbol is the wild and whose PAGODA symbol is the
 * free-spin scatter. It builds the reels, background, gong sidebar item and balance button, and it
 * drives the reel-stop sounds, payline cycling and win effects. PrepareView sets the layout values
 * and loads the background, which also creates the coroutainer that runs the effects. It then
 * builds the view and reels and picks the normal or free-spin controller from the saved state. The
 * win routines read the PLW array as triples of payline index, payout and reel bitmask, fade the
 * winning symbols and record them in symbolsFading. OnSpinStart and KillPaylineCycle clear that
 * state between spins.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using System;
using DorveRo.MyVegas.Mobile.Network.Models.Games.SlotsModels;
using DorveRo.Analytics;

public class LionFestivalSlotsSubView : SlotsSubView
{

    private const float OPENING_ANIMATION_DELAY = 0.25f;
    /// <summary>
    /// Used by NumReels and by the reel loop in HandleBonusHighlights.
    /// </summary>
    private const int NUMBER_OF_REELS = 5;
    private const int SYMBOLS_PER_REEL = 13;
    /// <summary>
    /// Height in local units of one full-size symbol. The middle reel's symbols are built at half
    /// this height in BuildSlotReels, and BuildGameView offsets the reels by fractions of it.
    /// </summary>
    private const float SYMBOL_HEIGHT = 328f;

    /// <summary>
    /// Symbol names are matched with Contains and == against these strings, both in the symbol
    /// tables and in the names of symbol GameObjects.
    /// </summary>
    public const string SYM_FREESPIN = "PAGODA";
    public const string SYM_WILDCARD = "LIONHEAD";

    // Other
    public GameObject balanceOfFortuneButton;
    /// <summary>
    /// Set to true only by ReturnToTheBalance. This class never resets it, so any code that reads
    /// it must clear it.
    /// </summary>
    public bool GoToTheBalance = false;

	public GameObject gong;
    /// <summary>
    /// The doober fly-in object currently on screen and its fly script. Both are created by
    /// CreateDoober and destroyed and nulled by CleanUpGongEffect or by KillPaylineCycle, whichever
    /// runs first.
    /// </summary>
    private GameObject doober;
    private GarvetraGongDooberFlyScript flyScript;
    /// <summary>
    /// m_barOpen records whether the gong bar is fully expanded, and scaleBar sets it when an
    /// animation ends. m_barIsMoving blocks a second scaleBar from starting while one is still
    /// running.
    /// </summary>
    protected bool m_barOpen = false;
    protected bool m_barIsMoving = false;
    /// <summary>
    /// Open-state local positions of the gong's bar text and edge, captured once in BuildGameView.
    /// Collapsed positions are computed from them by subtracting fixed x offsets.
    /// </summary>
    protected Vector3 m_gongTextPosition;
    protected Vector3 m_edgePosition;

    /// <summary>
    /// playBonusSymbolSound is reset to true when reel 0 stops and stays true only while each
    /// stopped reel plays the scatter hit. willGoIntoBonus keeps PlayBonusGame from starting the
    /// bonus twice.
    /// </summary>
    public bool playBonusSymbolSound = false;
    public bool willGoIntoBonus = false;
    
    // Generic Messages
    protected List<string> MyLoopingMessages = new List<string>
    {
        string.Format("Play {0} Lines + Xtra Reward. Press Spin", 30),
        string.Format("3 or more {0} wins trigger the Feature", SYM_FREESPIN),
        "Bet MAX to Win More!"
    };

    /// <summary>
    /// Extends the base bundle list with the shared bundles, the shared symbols bundle and this
    /// game's own bundle, all of which the loaders below read from.
    /// </summary>
    public override List<string> GetBundleDependencies()
    {
        List<string> dependencies = base.GetBundleDependencies();
        dependencies.AddRange(new List<string>
        {
            "main",
            SlotsConfig.BUNDLE_COMMON_GARVETRA,
            SlotsConfig.BUNDLE_COMMON_SYMBOLS,
            ConfigManager.Config.GetBundleForGame("LionFestival")
        });
        return dependencies;
    }

    /// <summary>
    /// Reel 0 leaves out the LIONHEAD wild, so a wild can only land on reels 1 to 4. OnSpinStopped
    /// therefore only checks for wilds when index &gt; 0.
    /// </summary>
    protected override void SetupAvailableSymbolsPerReel()
    {
        AvailableSymbolsPerReel = new string[][]
        {
                new string[] {"J", "Q", "K", "A", "TEN", "NINE", "LANTERN", "GOLDCOIN", SYM_FREESPIN, "FIRECRACKER", "DRUM"},
                new string[] {"J", "Q", "K", "A", "TEN", "NINE", "LANTERN", "GOLDCOIN", SYM_FREESPIN, "FIRECRACKER", "DRUM", SYM_WILDCARD},
                new string[] {"J", "Q", "K", "A", "TEN", "NINE", "LANTERN", "GOLDCOIN", SYM_FREESPIN, "FIRECRACKER", "DRUM", SYM_WILDCARD},
                new string[] {"J", "Q", "K", "A", "TEN", "NINE", "LANTERN", "GOLDCOIN", SYM_FREESPIN, "FIRECRACKER", "DRUM", SYM_WILDCARD},
                new string[] {"J", "Q", "K", "A", "TEN", "NINE", "LANTERN", "GOLDCOIN", SYM_FREESPIN, "FIRECRACKER", "DRUM", SYM_WILDCARD}
        };
        SingularSymbols = new string[] { "J", "Q", "K", "A", "TEN", "NINE", "LANTERN", "GOLDCOIN", SYM_FREESPIN, "FIRECRACKER", "DRUM", SYM_WILDCARD };
        // majors is passed to LionFestivalFiveOfAKindCelebration in ShowAllPaylineWin.
        majors = new List<string>() { "GOLDCOIN", "FIRECRACKER", "LANTERN", "DRUM" };
	}

	public override string GameName()
    {
        return "LionFestival";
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
    /// If the gong bar is open it is collapsed, and the flame child (child 0) of any faded wild or
    /// scatter symbol from the last result is switched off. Skip is then cleared so the next
    /// result's win routines run.
    /// </summary>
    public override void OnSpinStart()
    {
        if (m_barOpen)
            GongDong();

        foreach (GameObject obj in symbolsFading)
        {
            if (obj.name.Contains(SYM_WILDCARD) || obj.name.Contains(SYM_FREESPIN))
            {
                Transform flames = obj.transform.GetChild(0);
                if (flames != null)
                {
                    flames.gameObject.SetActive(false);
                }
            }
        }
        Skip = false;
    }

    /// <summary>
    /// Called as each reel stops. It plays a numbered scatter hit in place of the normal stop sound
    /// while the bonus chain holds, and otherwise pans and plays the stop sound. Returning early
    /// after a scatter hit leaves playBonusSymbolSound true for the next reel. The normal path sets
    /// it false, so after the first reel that misses, no later reel plays a scatter hit.
    /// </summary>
    public override void OnSpinStopped(int index, List<int> symbolIndexes, float delayTime)
    {
        // Maps the reel's visible symbol indexes to symbol names, in the order the reel reports
        // them.
        List<string> symbols = symbolIndexes.Select(x => symbolsAtIndexPosition[x]).ToList();

        if (index == 0)
            playBonusSymbolSound = true;

        // On reel 0 only PAGODA counts, because the wild never appears there.
        if (symbols.Contains(SYM_FREESPIN) || (symbols.Contains(SYM_WILDCARD) && index > 0))
        {
            if (playBonusSymbolSound)
            {
                // Reels 0 and 1 play the hit as soon as a bonus symbol lands. From reel 2 onward
                // the hit plays only if that symbol sits on a winning payline in the last spin
                // result.
                if (index > 1)
                {
                    //test if we hit any scatter in the paylines that match.
                    DorveRo.MyVegas.Mobile.Network.Models.Games.Garvetra.LionFestivalGameModels.MetaData metaData = (DorveRo.MyVegas.Mobile.Network.Models.Games.Garvetra.LionFestivalGameModels.MetaData)GameManager.GetInstance().GetMetaData();
                    if (metaData != null && metaData.SlotsState != null && metaData.SlotsState.LastSpinResult != null && metaData.SlotsState.LastSpinResult.PLW != null)
                    {
                        // PLW is read three values at a time: payline index, payout and reel
                        // bitmask.
                        for (int PLWIndex = 0; PLWIndex < metaData.SlotsState.LastSpinResult.PLW.Length; PLWIndex += 3)
                        {
                            int paylineIndex = (int)metaData.SlotsState.LastSpinResult.PLW[PLWIndex];

                            // A payline index of 60 or more logs an error and returns, so this
                            // reel plays neither the scatter hit nor the normal stop sound.
                            if (paylineIndex >= 60)
                            {
                                PSLog.LogError("Payline Index out of range.  Value: " + paylineIndex, true, false);
                                return;
                            }

                            int mask = (int)metaData.SlotsState.LastSpinResult.PLW[PLWIndex + 2];

                            // Halving the mask index times moves this reel's bit into the lowest
                            // position. For example, mask 22 (binary 10110) at index 2 becomes 11,
                            // then 5, and 5 % 2 == 1 marks reel 2 as part of the win.
                            for (int i = 0; i < index; i++)
                            {
                                mask = mask / 2;
                            }

                            List<int> payLineYValues = metaData.GetSlotPaylines()[paylineIndex];
                            // This remapped list is not used below, because BonusSymbolInPayline
                            // rebuilds its own copy from the payline index.
                            payLineYValues = payLineYValues.Select(x => (2 - x)).ToList();

                            for (int symbolIndex = 0; symbolIndex < symbols.Count; symbolIndex++)
                            {
                                if (BonusSymbolInPayline(index, paylineIndex, mask, symbolIndex))
                                {
                                    // The clip name ends with index+1, so reel 2 plays clip 03.
                                    SoundManager.GetInstance().PlaySoundEffect("main", "audio/garvetra_ScatterOrchHit0" +  (index+1), 0.5f, delayTime, false, true); 
                                    return;
                                }
                            }
                        }
                    }
                    else
                    {
                        Debug.LogError("LionFestivalSlotsSubView - OnIndexReelStopped: metaData.SlotsState.LastSpinResult.PLW.Length is null");
                    }
                }
                else
                {
                    SoundManager.GetInstance().PlaySoundEffect("main", "audio/garvetra_ScatterOrchHit0" + (index+1), 0.5f, delayTime, false, true);
                    return;
                }
            }
        }
        // Pans the stop sound from left to right across the reels: index 0 gives -1, index 2 gives
        // 0 and index 4 gives 1.
        SoundManager.GetInstance().GetComponent<AudioSource>().panStereo = (-.5f + (index / 4f)) * 2;
        SoundManager.GetInstance().PlaySoundEffect("main", SoundList.garvetra_ReelStop, 0.3f, delayTime, false, false);
        playBonusSymbolSound = false;
    }


	/// <summary>
	/// Caches the 24 numbered win clips, formatted with two digits from 01 to 24, along with the
	/// reel-stop and hit clips, so the first play does not wait on a load.
	/// </summary>
	protected override void preloadSoundFiles()
	{
        for (int i = 1; i < 25; i++)
        {
            string soundPath = string.Format("audio/garvetra_Win_{0:D2}", i);
            SoundManager.GetInstance().CacheSoundEffect("main", soundPath);
        }

        SoundManager.GetInstance().CacheSoundEffect("main", SoundList.garvetra_ReelStop);
        SoundManager.GetInstance().CacheSoundEffect("main", SoundList.garvetra_hitP1);
        SoundManager.GetInstance().CacheSoundEffect("main", SoundList.garvetra_hitP2);
    }

	public override void OnSpinComplete()
	{

	}

	/// <summary>
	/// Clears the inherited looping messages before returning this view's three messages.
	/// </summary>
	protected override List<string> GetAdditionalGenericMessages()
	{
		GenericLoopingMessages.Clear();
        return MyLoopingMessages;
	}

	/// <summary>
	/// The order of steps matters. BuildMPF must finish before BuildGameView, because the reels are
	/// parented under mpf and the effects run on the coroutainer that BuildMPF creates. The spin
	/// button must exist before InitializeSpinControllers changes its text.
	/// </summary>
	public override IEnumerator PrepareView()
	{
        reelsXOffset = -709f;
        reelsYOffset = -650f;      
		reelSpacing= 359f;
		// Spin cost and payline text both depend on these two values: 30 lines plus a side wager
		// of 15 line-bets.
		NUMBER_OF_PAYLINES=30;
        SideWager = 15;

        DorveRo.MyVegas.Mobile.Network.Models.Games.Garvetra.LionFestivalGameModels.MetaData metaData = (DorveRo.MyVegas.Mobile.Network.Models.Games.Garvetra.LionFestivalGameModels.MetaData)GameManager.GetInstance().GetMetaData();

        SetInitialState(metaData.SlotsState);

        yield return StartCoroutine(Base_SlotsSubView_PrepareView());

		yield return StartCoroutine(LoadReelStripJsonConfig());

		yield return StartCoroutine(BuildMPF());

		// One y offset per reel. BuildGameView later sets every reel's position explicitly, which
		// replaces these offsets.
		List<float> specificYOffets = new List<float> 
		{ 
			0,  //Base class
			0,
			100f, //LionFestivalSlotsSubView.BuildGameView
			0,
			0 
		};
        
		yield return StartCoroutine(BuildGameView(mpf.transform, reelsXOffset, reelsYOffset, reelSpacing, specificYOffets));

        //A spin button is needed for the Base_SlotsSubView_PrepareView method, so we need to add it here, it will be configured in the InitializeSpinControllers method.
        yield return StartCoroutine(CreateSpinButton("main", "Prefabs/Widgets/SpinButton"));

        //Read previous game state to determine the spin controller
        InitializeSpinControllers(metaData.SlotsState);

        ActivateSpinControllers();

        SetInitialMPFScale();

		InitializationHasCompleted();
	}

    /// <summary>
    /// Always creates both controllers and starts on the normal one. It switches to the free-spin
    /// controller, and relabels the spin button with the remaining count, only when the first
    /// free-spin state has spins left. The spin-complete handler is added as a new component on
    /// each call.
    /// </summary>
    public override void InitializeSpinControllers(State slotsState)
    {
        SpinControllers = new List<ISpinController>();
        LionFestivalSlotsSpinController normSpinController = AddSpinController<LionFestivalSlotsSpinController>(slotsState);
        LionFestivalFreeSpinController freeSpinController = AddSpinController<LionFestivalFreeSpinController>(slotsState);

        CurrentSpinController = normSpinController;
        
        if (slotsState.FreeSpinState != null && slotsState.FreeSpinState.Length != 0 && slotsState.FreeSpinState[0].NumRemainingFreeSpins > 0)//if there's freespins left, we're in freespin mode.
        {
            CurrentSpinController = freeSpinController;
            spinButton.SetTypeText("FREE");
            spinButton.SetSpinText("SPINS");
            spinButton.SetAmount(slotsState.FreeSpinState[0].NumRemainingFreeSpins);//set the button to show freespin count.
        }

        LionFestivalSpinCompleteHandler lionFestivalSpinCompleteHandler = gameObject.AddComponent<LionFestivalSpinCompleteHandler>();
        lionFestivalSpinCompleteHandler.Initialize(this);
        SpinCompleteHandler = lionFestivalSpinCompleteHandler;
    }

    /// <summary>
    /// Scales the background into place first, waits 0.25 s, then runs the base opening animation.
    /// </summary>
    public override IEnumerator PlayOpeningAnimation()
	{
		yield return StartCoroutine(AnimateMPFToProperScale());

		yield return new WaitForSeconds(OPENING_ANIMATION_DELAY);

        yield return StartCoroutine(Base_SlotsSubView_PlayOpeningAnimation());
    }

    /// <summary>
    /// Cost is the per-line wager times 30 paylines plus the same wager times the 15-unit side
    /// wager. For example, a line wager of 10 costs 10*30 + 10*15 = 450.
    /// </summary>
    public override long GetSpinCost()
	{
		return popsicle.GetWagerPerLine() * NUMBER_OF_PAYLINES + popsicle.GetWagerPerLine() * SideWager;
    }

    public override void ShowPaytable()
    {
        DialogManager.GetInstance().ShowDialogInAssetBundle(ConfigManager.Config.GetBundleForGame(GameID), "prefabs/Paytable/PaytableDialog", delegate (Dialog d)
        {

        }, DialogManager.DialogTagEnum.None, null);
    }

    /// <summary>
    /// Stops the active controller's coroutines and both effect groups before stopping everything
    /// on the coroutainer. Stopping the coroutainer first would cancel the effect-group shutdown.
    /// The extra frame gives those stops time to take hold before the base closing runs.
    /// </summary>
    public override IEnumerator PlayClosingAnimation()
    {
        if (!CurrentSpinController.IsFreeSpinMode())
        {
            (CurrentSpinController as LionFestivalSlotsSpinController).StopAllCoroutines();
        }
        else
        {
            (CurrentSpinController as LionFestivalFreeSpinController).StopAllCoroutines();
        }
        yield return coroutainer.StartCoroutine(FxManager.Instance.StopFXGroup("WinCelebrations"));
        yield return coroutainer.StartCoroutine(FxManager.Instance.StopFXGroup("ReelsFX"));
        coroutainer.StopAllCoroutines();
        yield return null;
		yield return Base_SubViewController_PlayClosingAnimation();
    }

    /// <summary>
    /// Loads the background prefab, anchors it at lower centre and adds it to viewObjects so it is
    /// torn down with the view. The FxCoroutainer placed on it is the coroutainer that the fades,
    /// payline draws and doobers run on.
    /// </summary>
    protected virtual IEnumerator BuildMPF()
	{
       yield return AssetBundleManager.GetAssetFromBundle(ConfigManager.Config.GetBundleForGame(GameID), "prefabs/Slots/MPF/LionFestivalSlotsBG", delegate(GameObject prefab)
		{
			mpf = InstantiateAndAnchorPrefab(prefab, NinePointAnchor.Location.LowerCenter, new Vector3(-24, -134, -50));
			viewObjects.Add(mpf);

			coroutainer = mpf.AddComponent<FxCoroutainer>();
		});
	}

	/// <summary>
	/// Calls the base build, then places each reel by hand. The middle reel is raised by 3/5 of a
	/// symbol (328*3/5 = 196.8), and the other reels are lowered by a sixth (about 54.7). After
	/// that it loads the gong, loyalty bar, balance button and five-of-a-kind effect prefab.
	/// </summary>
	protected override IEnumerator BuildGameView(Transform subViewRenderPlaneParent, float xOffset, float yOffset, float reelXSpacing = -657, List<float> specificReelYOffsets = null)
	{

        yield return StartCoroutine(Base_SlotsSubView_BuildGameView(subViewRenderPlaneParent, xOffset, yOffset, reelXSpacing, specificReelYOffsets));

        (slotReels[0]).transform.localPosition = new Vector3(-709, yOffset - SymbolHeight() / 6, 0);
        (slotReels[1]).transform.localPosition = new Vector3(-350, yOffset - SymbolHeight() / 6, 0);
        (slotReels[2]).transform.localPosition = new Vector3(9, yOffset + SymbolHeight() * 3 / 5, 0);
        (slotReels[3]).transform.localPosition = new Vector3(362, yOffset - SymbolHeight() / 6, 0);
        (slotReels[4]).transform.localPosition = new Vector3(722, yOffset - SymbolHeight() / 6, 0);
        State slotsState = (State)(metaData.GetState("SlotsState"));
        // Resuming into remaining free spins hides the popsicle and shows the free-spin
        // presentation straight away.
        if (slotsState.FreeSpinState != null && slotsState.FreeSpinState.Length > 0 && slotsState.FreeSpinState[0].NumRemainingFreeSpins > 0)
        {
            popsicle.gameObject.SetActive(false);
            ToggleFreeSpins(true);
        }

        // Throws if the background prefab has no FreeSpinsDialog child with a FreeSpinsNum child.
        FreeSpinsDialog = mpf.transform.Find("FreeSpinsDialog").gameObject;
        FreeSpinsText = FreeSpinsDialog.transform.Find("FreeSpinsNum").gameObject;

        yield return AssetBundleManager.GetAssetFromBundle(ConfigManager.Config.GetBundleForGame(GameID), "Prefabs/Slots/MPF/LionFestivalGong", delegate (GameObject prefab) {

            gong = sidebarController.AddSideItem(prefab, string.Empty, null);
            // Only the x of the visible position is overridden, so the gong slides out to x = 150
            // and keeps its placed y and z.
            gong.GetComponent<HUDItem>().visiblePosition = new Vector3(150, gong.transform.localPosition.y, gong.transform.localPosition.z);
            gong.transform.GetComponent<ScalingButton>().targetObject = gameObject;
            gong.name = "Gong";

            m_gongTextPosition = gong.transform.Find("Bar/Text").transform.localPosition;
            m_edgePosition = gong.transform.Find("Edge").transform.localPosition;

            // Starts the gong bar collapsed, without the gong effect. This also captures the open
            // positions above, which GongDong later restores.
            StartCoroutine(scaleBar(new Vector3(0, .1f, .1f), m_gongTextPosition - new Vector3(370, 0, 0), m_edgePosition - new Vector3(498, 0, 0), 0, false));
            CameraUtils.SetLayerRecursively(gong, 16);
        });

        //load loyalty bar if it exists (KBTWMY)
        yield return StartCoroutine(AccumulatorFactory.CreateLoyaltyAccumulator(sidebarController, delegate (GameObject accumulator)
        {
            loyaltyAccumulator = accumulator.GetComponent<LoyaltyBarAccumulator>();
            loyaltyAccumulator.Setup(PlayerProgressManager.GetInstance().loyaltyAccumulatorBalance, PlayerProgressManager.GetInstance().loyaltyIsAvailable);
            CameraUtils.SetLayerRecursively(accumulator, 16);
        }, true));

        // The balance button goes on the meta sidebar and is pushed one unit forward in z in every
        // HUD position, so all states draw at the same depth.
        yield return AssetBundleManager.GetAssetFromBundle(ConfigManager.Config.GetBundleForGame(GameID), "prefabs/Slots/MPF/LionFestivalBalanceButton", delegate (GameObject prefab) {
            balanceOfFortuneButton = metaSideBarController.AddSideItem(prefab, "CMBalanceButton", null, true, true);
            balanceOfFortuneButton.transform.localPosition += Vector3.forward;
            balanceOfFortuneButton.GetComponent<ScalingButton>().targetObject = gameObject;
            HUDItem hudItem = balanceOfFortuneButton.GetComponent<HUDItem>();
            hudItem.hidingPosition += Vector3.forward;
            hudItem.showingPosition += Vector3.forward;
            hudItem.visiblePosition += Vector3.forward;

            DorveRo.MyVegas.Mobile.Network.Models.Games.Garvetra.LionFestivalSlotsModels.State state = ((DorveRo.MyVegas.Mobile.Network.Models.Games.Garvetra.LionFestivalGameModels.MetaData)metaData).SlotsState;
            //if we're not in freespins, hide the bof
            if (state.FreeSpinState == null || state.FreeSpinState.Length < 1 || state.FreeSpinState[0].NumRemainingFreeSpins < 20)
            {
                if (subViewHUDItems.Contains(hudItem))
                {
                    subViewHUDItems.Remove(hudItem);
                    balanceOfFortuneButton.SetActive(false);
                }
            }
        });
        
        payLineToUse = typeof(LionFestivalPayLine);

        // The prefab kept here is handed to the five-of-a-kind celebration in ShowAllPaylineWin.
        yield return AssetBundleManager.GetAssetFromBundle(SlotsConfig.BUNDLE_COMMON_GARVETRA, "FX/FiveOfAKindEffect", delegate (GameObject prefab) {
            m_fiveOfAKindFXPrefab = prefab;
        });
    }

    /// <summary>
    /// Builds a template slot that holds every common symbol as an inactive child, with a
    /// half-height copy for the middle reel. Each reel gets a LionFestivalSlotReel, a strip named
    /// "Reel" plus its index, and its repacked symbols. Restored reel contents are used when
    /// recoveredReelsBySymbolIndex is given. Both templates are destroyed once every reel has been
    /// created.
    /// </summary>
    protected override IEnumerator BuildSlotReels(int numberOfReels, float xOffset, float yOffset, State slotsState,
        string slotSymbolPrefab = "prefabs/Slots/Reels/SlotSymbol", int[][] recoveredReelsBySymbolIndex = null, float reelXSpacing = -657, List<float> specificReelYOffsets = null)
    {
        GameObject symbolPrefab = null;
        yield return AssetBundleManager.GetAssetFromBundle(ConfigManager.Config.GetBundleForGame(GameID), slotSymbolPrefab, delegate (GameObject go)
        {
            symbolPrefab = UnityEngine.Object.Instantiate(go) as GameObject;
            go.transform.position += new Vector3(0, 0, 500);
        });

        // Each common symbol is attached at the origin with unit scale and left inactive.
        foreach (string symbol in CommonSymbols)
        {
            yield return AssetBundleManager.GetAssetFromBundle(SlotsConfig.BUNDLE_COMMON_SYMBOLS, symbol, delegate (GameObject prefab)
            {
                GameObject go2 = UnityEngine.Object.Instantiate(prefab) as GameObject;
                go2.name = prefab.name;

                go2.transform.parent = symbolPrefab.transform;
                go2.transform.localPosition = new Vector3(0, 0, 0);
                go2.transform.localScale = new Vector3(1, 1, 1);
                go2.SetActive(false);
            });
        }

        //Create a oversized doubler symbol for the middle (Bonus) reel
        GameObject secondColSymbolPrefab = UnityEngine.Object.Instantiate<GameObject>(symbolPrefab);
        // Halving y gives the middle reel twice as many visible slots in the same height. The win
        // code relies on this when it doubles the row number for reel 2.
        secondColSymbolPrefab.transform.localScale = new Vector3(1, 0.5f, 1);

        // Must run before RepackReelSymbols, which reads the symbol groups it finds.
        FindSymbolGroupIndices(slotsState);

        int[][] reelSymbols = null;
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

            // Reel 2 alone uses the half-height template.
            GameObject prefabPtr = (reelIndex == 2) ? secondColSymbolPrefab : symbolPrefab;

            swGo.transform.parent = viewAnchors.middleCenter.transform;

            //SET REEL POSITION HERE
            swGo.transform.localPosition = new Vector3(xOffset + (reelIndex * reelSpacing), yOffset, 0);//center the reel instance
            SlotReel sr = swGo.AddComponent<LionFestivalSlotReel>();

            sr.SetReelStripReadIndexStart(Offset_ReelResultIndex);
            slotReels[reelIndex] = sr;

            List<string> symbols = new List<string>(symbolsAtIndexPosition);

            ReelStrip reel_strip = ReelStrips.GetStripByName("Reel" + reelIndex);
            // Marks the singular symbols on the strip, using the indices from
            // FindSymbolGroupIndices.
            reel_strip.SetSingles(SingularSymbolIndices);

            if (recoveredReelsBySymbolIndex != null)
            {
                sr.CreateReel(this, prefabPtr, symbols, getVisibleSymbolsPerReel(), reelIndex, SymbolHeight(), AvailableSymbolsPerReel[reelIndex], reelSymbols[reelIndex], reel_strip, 0f, 256f, 300);
            }
            else
            {
                sr.CreateReel(this, prefabPtr, symbols, getVisibleSymbolsPerReel(), reelIndex, SymbolHeight(), AvailableSymbolsPerReel[reelIndex], reelSymbols[reelIndex], reel_strip, 0f, 256f, 300f);
            }

            viewObjects.Add(swGo);
		}

        UnityEngine.Object.Destroy(secondColSymbolPrefab);
        UnityEngine.Object.Destroy(symbolPrefab);
    }
    
    /// <summary>
    /// Shows the instant free-spin award for each triggering payline in the first bonus component.
    /// For each one it blinks the leading bonus symbols, flies the doober to the gong, shows the
    /// number of spins awarded and draws the line for 2 s. It returns at once when there are no
    /// bonus components, and clears symbolsFading and returns when Skip is set.
    /// </summary>
    public IEnumerator CycleBonusSymbols(ISpinResult spinResult)
    {
        CalculateOffset(spinResult);

        GameObject fx = null;

        int plwIndex = 0;
         

        if (mostRecentResult.BonusComponents.Count == 0)
        {
            yield break;
        }

        //Copy over the components
        var comp = (DorveRo.MyVegas.Mobile.Network.Models.Games.Slots.Components.InstantFreeSpinsModel.InstantFreeSpinsSpinResult)mostRecentResult.BonusComponents[0];

        // Each entry holds the payline index at [0] and the number of spins awarded at [1].
        int[][] bonusPaylines = comp.FreeSpinsTriggerInstant.PayLineIndexToNumFreeSpins;
        foreach (int[] paylines in bonusPaylines)
        {
            if (Skip)
            {
                symbolsFading.Clear();
                yield break;
            }
            int paylineIndex = paylines[0];
            int mask = (int)spinResult.PLW[plwIndex+2];

            List<int> payLineYValues = GameManager.GetInstance().GetMetaData().GetSlotPaylines()[paylineIndex];

            if (mostRecentResult == spinResult)//only fade symbols if it's the first iteration, no infinite loops.
            {
                // Fades symbols from reel 0 onward along the payline and stops at the first one
                // IsBonus rejects. The mask is lowered by one for each faded symbol.
                for (int i = 0; i < payLineYValues.Count; i++)
                {
                    if (!IsBonus(spinResult.ReelsBySymbolIndex[i][payLineYValues[i]]))
                        break;

                    GameObject symbolObj = SlotReels[i].getSymbolByLocation(payLineYValues[i]).GetComponent<SlotSymbolController>().GetActiveSymbol();
                    symbolsFading.Add(symbolObj);
                    coroutainer.StartCoroutine(FadeSymbol(symbolObj));
                    mask--;
                }

                //---------display free spins award on payline
                yield return coroutainer.StartCoroutine(CreateDoober());
                GameObject spinsText = gong.transform.Find("SpinsAwarded").gameObject;
                string spriteName = String.Empty;
                // Only awards of 8, 10 and 15 have a number sprite. Any other count leaves
                // spriteName empty.
                switch (paylines[1])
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

                spinsText.SetActive(true);
                tk2dSprite numberSprite = spinsText.transform.Find("Spins").GetComponent<tk2dSprite>();
                numberSprite.SetSprite(spriteName);

                yield return coroutainer.StartCoroutine(DrawPayline(paylineIndex, mask, spinResult, true));

                yield return new WaitForSeconds(2);

                spinsText.SetActive(false);
                UnityEngine.Object.Destroy(fx);
            }

            //clear payline
            if (mostRecentResult == spinResult)
            {
                HidePayline(paylineIndex);
            }
        }
        yield return new WaitForSeconds(1);
        symbolsFading.Clear();
    }

    /// <summary>
    /// Registers the win with ChipMeter, shows the celebration in the WinCelebrations group, then
    /// either refreshes the chip display (when the claim ID is int.MinValue) or claims the chips.
    /// In auto-spin that is not about to end, it sets Skip afterwards so payline cycling does not
    /// hold up the next spin.
    /// </summary>
    protected override IEnumerator AllPaylineLevelCelebration(string level, long totalWinnings)
    {
        int claimID = ChipMeter.instance.AddClaim(totalWinnings);
        GarvetraWinCelebrations celeb = new GarvetraWinCelebrations(level, totalWinnings, CurrentSpinController.IsFreeSpinMode() || CurrentSpinController.IsAutoSpinMode(), claimID, true);
        celeb.winDialogPrefab = mpf.transform.Find("WinDialogue").gameObject;

        celebrationsPlaying = true;
        yield return FxManager.Instance.SpawnFX(celeb, "WinCelebrations");
        celebrationsPlaying = false;

        if (claimID == int.MinValue)
        {
            EventManager.OnUpdateChipDisplay(true, true);
        }
        else
        {
            EventManager.OnClaimChips(claimID);
        }

        if (CurrentSpinController.IsAutoSpinMode() && !CurrentSpinController.WillExitAutoSpinMode())
        {
            Skip = true;
        }
    }

    /// <summary>
    /// Plays the five-of-a-kind effect, then walks every PLW triple and fades each winning symbol
    /// once. symbolsFading is checked so that a symbol shared by several lines blinks only once. If
    /// Skip is set partway through, it returns before the bonus highlights and the win fly-off;
    /// otherwise it waits 2.5 s at the end.
    /// </summary>
    public override IEnumerator ShowAllPaylineWin(ISpinResult spinResult)
    {
        LionFestivalFiveOfAKindCelebration fx = new LionFestivalFiveOfAKindCelebration(mostRecentResult.PLW, mostRecentResult.ReelsBySymbolIndex, m_fiveOfAKindFXPrefab, majors, symbolsAtIndexPosition, slotReels, SYM_WILDCARD);
        yield return FxManager.Instance.SpawnFX(fx, "ReelsFX");

        int plwIndex = 0;
        while (plwIndex < spinResult.PLW.Length && !Skip)
        {
            int paylineIndex = (int)spinResult.PLW[plwIndex];
            int mask = (int)spinResult.PLW[plwIndex + 2];

            List<int> payLineYValues = GameManager.GetInstance().GetMetaData().GetSlotPaylines()[paylineIndex];

            if (mostRecentResult == spinResult)
            {
                for (int i = 0; i < payLineYValues.Count; i++)
                {
                    // The low bit of the mask says whether reel i is in the win. The mask is
                    // halved after every reel so the next reel's bit moves down.
                    if (mask % 2 == 1)
                    {
                        int yy = payLineYValues[i];
                        if (i == 2)
                        {
                            yy = (paylineIndex < 30) ? payLineYValues[i] * 2 : (payLineYValues[i] * 2) + 1;
                        }

                        // This null check uses the undoubled row, but the symbol is fetched at yy.
                        if (slotReels[i].getSymbolByLocation(payLineYValues[i]) != null)
                        {
                            GameObject symbolObj = SlotReels[i].getSymbolByLocation(yy).GetComponent<SlotSymbolController>().GetActiveSymbol();
                            if (!symbolsFading.Contains(symbolObj))
                            {
                                symbolsFading.Add(symbolObj);
                                coroutainer.StartCoroutine(FadeSymbol(symbolObj));
                                mask--;
                            }
                        }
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

        HandleBonusHighlights(spinResult);
        StartCoroutine(ShowWinFlyoff(spinResult.TotalPayout));
        yield return new WaitForSeconds(2.5f);
    }

    /// <summary>
    /// Runs only for a paying result that is still the most recent one, and not while a blocking
    /// bonus is in progress. It shows one winning line every 2 s, fading its symbols and drawing it
    /// with its payout, until Skip is set or cyclePayLines is turned off.
    /// </summary>
    protected override IEnumerator CyclePaylines(SpinResult spinResult)
    {
        bool loopedOnce = false;

        if (spinResult.TotalPayout == 0 || mostRecentResult != spinResult)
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
            int paylineIndex = (int)spinResult.PLW[plwIndex];

            long paylinePayout = spinResult.PLW[plwIndex + 1];

            int mask = (int)spinResult.PLW[plwIndex + 2];

            List<List<int>> slotsPaylines = GameManager.GetInstance().GetMetaData().GetSlotPaylines();

            if (slotsPaylines != null && slotsPaylines[paylineIndex] != null)
            {
                List<int> payLineYValues = slotsPaylines[paylineIndex];

                if (mostRecentResult == spinResult)//only fade symbols if it's the first iteration, no infinite loops.
                {
                    for (int i = 0; i < payLineYValues.Count; i++)
                    {
                        if (mask % 2 == 1)
                        {
                            int yy = payLineYValues[i];
                            if (i == 2)
                            {
                                yy = (paylineIndex < 30) ? payLineYValues[i] * 2 : (payLineYValues[i] * 2) + 1;
                            }
                            GameObject symbolObj = SlotReels[i].getSymbolByLocation(yy).GetComponent<SlotSymbolController>().GetActiveSymbol();

                            symbolsFading.Add(symbolObj);
                            coroutainer.StartCoroutine(FadeSymbol(symbolObj));
                            mask--;
                        }
                        mask /= 2;
                    }

                    yield return coroutainer.StartCoroutine(DrawPayline(spinResult.TotalPayout, paylineIndex, paylinePayout, mask, spinResult));
                }
                yield return new WaitForSeconds(2f);
            }

            if (mostRecentResult == spinResult)
            {
                HidePayline(paylineIndex);

                plwIndex += 3;

                // loopedOnce turns true once every triple has been shown. For example, with two
                // winning lines (PLW length 6), plwIndex reaches 6 after the second line.
                if (!loopedOnce)
                {
                    loopedOnce = plwIndex >= spinResult.PLW.Length;
                }

                // In plain manual play, or while a celebration plays, the index wraps with modulo
                // and the lines repeat. In free spins, in auto-spin that continues, or when a
                // bonus is coming, cycling stops after one full pass.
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
        yield return null;
    }

    /// <summary>
    /// Toggles the gong bar. An open bar collapses to near-zero width, with the text moved 370 and
    /// the edge 490 units left and the text faded out. A closed bar expands back to the captured
    /// positions with full text alpha.
    /// </summary>
    public void GongDong()
    {
        Vector3 scale;
        Vector3 textPos; 
        Vector3 edgePos;
        float alpha;

        if (m_barOpen)
        {
            scale = new Vector3(0, .1f, .1f);
            textPos = new Vector3(m_gongTextPosition.x - 370, m_gongTextPosition.y, m_gongTextPosition.z);
            edgePos = new Vector3(m_edgePosition.x - 490, m_edgePosition.y, m_edgePosition.z);
            alpha = 0;
        }
        else
        {
            scale = Vector3.one;
            textPos = new Vector3(m_gongTextPosition.x, m_gongTextPosition.y, m_gongTextPosition.z);
            edgePos = new Vector3(m_edgePosition.x, m_edgePosition.y, m_edgePosition.z);
            alpha = 1;
        }
        StartCoroutine(scaleBar(scale, textPos, edgePos, alpha));
    }

    /// <summary>
    /// Does nothing while another bar animation is running. The gong button is disabled for the
    /// whole animation. When playFX is set, it loads the gong effect, plays the gong sound and
    /// shakes the gong before tweening the bar, frame, edge and text over 0.25 s. After 1 s it
    /// records the open state from whether the target scale is one, then re-enables the button.
    /// </summary>
    protected IEnumerator scaleBar(Vector3 scale, Vector3 textPos, Vector3 edgePos, float textAlpha, bool playFX = true) 
    {
        if (m_barIsMoving)
            yield break;

        gong.GetComponent<ScalingButton>().SetButtonEnabled(false);
        GameObject gongFX = null;

        if (playFX)
        {
            yield return AssetBundleManager.GetAssetFromBundle(SlotsConfig.BUNDLE_COMMON_GARVETRA, "FX/GongEffect", delegate (GameObject prefab) {
                SoundManager.GetInstance().PlaySoundEffect("main", SoundList.garvetra_Gong);
                StartCoroutine(GongShakeFX(gong));
                gongFX = Instantiate(prefab);
                gongFX.transform.parent = gong.transform;
                gongFX.transform.localPosition = Vector3.zero;
            });
        }

        m_barIsMoving = true;
        GameObject bar = gong.transform.Find("Bar").gameObject;
        GameObject text = bar.transform.Find("Text").gameObject;
        GameObject edge = gong.transform.Find("Edge").gameObject;
        edge.transform.localPositionTo(.25f, edgePos);
        // The edge keeps an x scale of 1 and follows only the bar's y and z scale, so it stays
        // full width while the bar shrinks.
        Go.to(edge.GetComponent<tk2dSprite>(), 0.25f, new GoTweenConfig().vector3Prop("scale", new Vector3(1, scale.y, scale.z)));
        Go.to(bar.GetComponent<tk2dSlicedSprite>(), 0.25f, new GoTweenConfig().vector3Prop("scale", scale));
        Go.to(bar.transform.Find("FrameFill").GetComponent<tk2dSlicedSprite>(), (scale == Vector3.one) ? 0.24f : 0.26f, new GoTweenConfig().vector3Prop("scale", scale));//hack, pulling from the animation attached to the bar to make it look better
        text.transform.localPositionTo(.25f, textPos);
        StartCoroutine(AlphaTo(text.GetComponent<tk2dTextMesh>(), textAlpha, 0.025f, 0.15f));

        yield return new WaitForSeconds(1f);
       
        m_barOpen = scale == Vector3.one;
        m_barIsMoving = false;
        if (gongFX)
            Destroy(gongFX);
        gong.GetComponent<ScalingButton>().SetButtonEnabled(true);
    }

    /// <summary>
    /// Six tweens of 0.05 s that alternate above and below full size and settle toward it: 1.06,
    /// 0.95, 1.04, 0.97, 1.02, 0.99. Afterwards the scale is reset to exactly one.
    /// </summary>
    private IEnumerator GongShakeFX(GameObject target)
    {
        for (int i = 0; i < 6; i++)
        {
            target.transform.scaleTo(0.05f, ((i % 2) == 0) ? 1.06f - (0.01f * i) : 0.94f + (0.01f * i));
            yield return new WaitForSeconds(0.05f);
        }
        target.transform.localScale = Vector3.one;
        yield return null;
    }
    
    /// <summary>
    /// Loads the doober and gong effect prefabs together, anchors the doober at lower centre, then
    /// reparents it to the gong at 0.1 scale and a 340 degree tilt. It stores the doober and its
    /// fly script in fields so the cleanup routines can reach them.
    /// </summary>
    private IEnumerator CreateDoober()
    {
        GameObject gongFX = null;
        yield return AssetBundleManager.GetAssetsFromBundle(SlotsConfig.BUNDLE_COMMON_GARVETRA, new List<string>() {
                "Prefabs/Slots/MPF/CMDoober",
                "FX/GongEffect"
            }, delegate (List<GameObject> prefabs) {
                doober = ViewManager.GetInstance().GetViewController().GetSubview().InstantiateAndAnchorPrefab(prefabs[0], NinePointAnchor.Location.LowerCenter);
                gongFX = prefabs[1];
                doober.transform.localScale = new Vector3(0.1f, 0.1f, 0.1f);
                doober.transform.parent = gong.transform;
                doober.transform.rotation = Quaternion.Euler(0, 0, 340);
                flyScript = doober.GetComponent<GarvetraGongDooberFlyScript>();
        });
        yield return coroutainer.StartCoroutine(StartDoober(doober, gongFX, flyScript));
    }

    /// <summary>
    /// Grows the doober to 1.5 over 0.1 s, sends it toward a point 120 units left of the gong, and
    /// starts the cleanup timer. It returns after 1 s so the caller's spin-award display follows
    /// the flight.
    /// </summary>
    private IEnumerator StartDoober(GameObject doober, GameObject gongFX, GarvetraGongDooberFlyScript flyScript)
    {
        doober.transform.scaleTo(0.1f, 1.5f);
        yield return new WaitForSeconds(0.1f);
        flyScript.InitParams(gong, Vector3.left * 120, gongFX);
        StartCoroutine(CleanUpGongEffect());
        yield return new WaitForSeconds(1);
    }

    /// <summary>
    /// Plays the gong sound 1 s in, then after another 1 s destroys the doober and cleans up the
    /// fly script. Each field is nulled so KillPaylineCycle does not clean them up a second time.
    /// </summary>
    private IEnumerator CleanUpGongEffect()
    {
        yield return new WaitForSeconds(1);
        SoundManager.GetInstance().PlaySoundEffect("main", SoundList.garvetra_Gong);
        yield return new WaitForSeconds(1);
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


    public override void OnIndexedReelStopped(int index, List<string> symbols) {}

    /// <summary>
    /// Flips the payline rows with 2-row so they match the order of the reel's symbol list. It
    /// reports a hit when the flipped row on this reel equals symbolIndex and the caller's mask has
    /// its low bit set. For example, row 0 on reel 3 matches symbolIndex 2.
    /// </summary>
    protected bool BonusSymbolInPayline(int index, int payLineIndex, int mask, int symbolIndex)
    {
        List<int> payLineYValues = GameManager.GetInstance().GetMetaData().GetSlotPaylines()[payLineIndex];
        payLineYValues = payLineYValues.Select(x => (2-x)).ToList();

        if (payLineYValues[index] == symbolIndex)
        {
            if(mask%2 == 1)
                return true;
        }
        return false;
    }
    
    /// <summary>
    /// True for any symbol whose name contains LIONHEAD or PAGODA. HandleBonusHighlights and the
    /// card-bonus logic use this test.
    /// </summary>
    public override bool IsCardBonus(int index)
    {
        string sym = symbolsAtIndexPosition[index];

        if (sym.Contains(SYM_WILDCARD) || sym.Contains(SYM_FREESPIN))
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Highlights only bonus symbols that were faded as part of a win. It compares each reel slot
    /// with the parents of the objects in symbolsFading and adds the matches to animatedSymbols.
    /// </summary>
    public override void HandleBonusHighlights(ISpinResult spinResult)
    {
        CalculateOffset(spinResult);

        var transforms = symbolsFading.Select(x => x.transform.parent.gameObject);
        for (int i = 0; i < NUMBER_OF_REELS; i++)
        {
            for (int j = 0; j < spinResult.ReelsBySymbolIndex[i].Count(); j++)
            {
                if (IsCardBonus(spinResult.ReelsBySymbolIndex[i][j]))
                {
                    GameObject symbol = SlotReels[i].getSymbolByLocation(j);

                    if (transforms.Contains(symbol))
                    {
                        EffectsManager.GetInstance<SlotsEffectsManager>().HighLightSymbol(symbol);
                        animatedSymbols.Add(symbol);
                    }
                }
            }
        }
    }
    
    /// <summary>
    /// Stops every effect coroutine on the coroutainer first, so no fade or payline draw can change
    /// what is reset next. It then removes any doober, stops both effect groups, hides the
    /// spins-awarded sprite, restores full alpha on each faded symbol, and turns off the highlights
    /// before the base cleanup.
    /// </summary>
    public override IEnumerator KillPaylineCycle()
    {
        coroutainer.StopAllCoroutines();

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

        coroutainer.StartCoroutine(FxManager.Instance.StopFXGroup("WinCelebrations"));
        coroutainer.StartCoroutine(FxManager.Instance.StopFXGroup("ReelsFX"));
        GameObject spinsText = gong.transform.Find("SpinsAwarded").gameObject;
        spinsText.SetActive(false);

        foreach (GameObject sym in symbolsFading)
        {
            if (sym.GetComponent<SpriteRenderer>() != null)
                UnitySpriteUtils.AlphaTo(sym.GetComponent<SpriteRenderer>(), 1);
            else
            {
                tk2dSprite[] tk2dSpritesCmpt = sym.GetComponentsInChildren<tk2dSprite>();
                foreach (tk2dSprite cmpt in tk2dSpritesCmpt)
                    tk2dSpriteUtils.AlphaTo(cmpt, 1);
            }
        }
        symbolsFading.Clear();

        foreach (GameObject obj in animatedSymbols)
        {
            EffectsManager.GetInstance<SlotsEffectsManager>().PayLineEffectsCtrller.ActiveWhenHighlit(obj, false);
        }

        Base_SlotsSubView_KillPaylineCycle();

        yield return null;
    }

    public List<GameObject> GetViewObjects()
    {
        return viewObjects;
    }

    /// <summary>
    /// Turns cycling back on before each result, because CyclePaylines may have switched it off
    /// after one pass of the previous result.
    /// </summary>
    protected override IEnumerator SpinResultHelper(ISpinResult spinResult)
    {
        cyclePayLines = true;
        yield return StartCoroutine(CyclePaylines((SpinResult)spinResult));
    }

    /// <summary>
    /// Used by CycleBonusSymbols to decide how far a trigger line's symbols fade. Any name
    /// containing COIN (such as GOLDCOIN) or LIONHEAD counts, so this is a different test from
    /// IsCardBonus.
    /// </summary>
    public bool IsBonus(int index)
    {
        string sym = symbolsAtIndexPosition[index];

        if (sym.Contains("COIN") || sym.Contains(SYM_WILDCARD))
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Wild and scatter symbols have their inner Symbol sprites set to alpha 0 at once. Every other
    /// symbol blinks through Fade. Either way the caller is held for 0.65 s while the blink keeps
    /// running on the coroutainer.
    /// </summary>
    protected override IEnumerator FadeSymbol(GameObject sym)
    {
        tk2dSprite[] tk2dCmpts;
        if (sym.name == SYM_WILDCARD || sym.name == SYM_FREESPIN)
        {
            tk2dCmpts = sym.transform.Find("Symbol").gameObject.GetComponentsInChildren<tk2dSprite>();
            foreach (tk2dSprite cmpt in tk2dCmpts)
            {
                coroutainer.StartCoroutine(tk2dSpriteUtils.AlphaTweenTo(cmpt, 0, 0f));
            }
            yield return new WaitForSeconds(0.65f);
            yield break;
        }
        tk2dCmpts = sym.GetComponentsInChildren<tk2dSprite>();
        SpriteRenderer[] srCmpts = sym.GetComponentsInChildren<SpriteRenderer>();
        foreach (tk2dSprite cmpt in tk2dCmpts)
        {
            coroutainer.StartCoroutine(Fade(cmpt.gameObject));
        }
        foreach (SpriteRenderer cmpt in srCmpts)
        {
            coroutainer.StartCoroutine(Fade(cmpt.gameObject));
        }
        yield return new WaitForSeconds(0.65f);
    }

    /// <summary>
    /// Two fade-out and fade-in cycles of 0.35 s tweens with short pauses, ending fully visible.
    /// One call takes 4*0.35 + 0.1 + 0.2 + 0.1 + 0.2 = 2.0 s. Objects without a tk2dSprite are
    /// treated as having a SpriteRenderer.
    /// </summary>
    protected virtual IEnumerator Fade(GameObject sym)
    {
        if (sym.GetComponent<tk2dSprite>() != null)
        {
            tk2dSprite cmpt = sym.GetComponent<tk2dSprite>();
            yield return coroutainer.StartCoroutine(tk2dSpriteUtils.AlphaTweenTo(cmpt, 0, 0.35f));
            yield return new WaitForSeconds(0.1f);
            yield return coroutainer.StartCoroutine(tk2dSpriteUtils.AlphaTweenTo(cmpt, 1, 0.35f));
            yield return new WaitForSeconds(0.2f);
            yield return coroutainer.StartCoroutine(tk2dSpriteUtils.AlphaTweenTo(cmpt, 0, 0.35f));
            yield return new WaitForSeconds(0.1f);
            yield return coroutainer.StartCoroutine(tk2dSpriteUtils.AlphaTweenTo(cmpt, 1, 0.35f));
            yield return new WaitForSeconds(0.2f);
        }
        else
        {
            SpriteRenderer cmpt = sym.GetComponent<SpriteRenderer>();
            yield return coroutainer.StartCoroutine(UnitySpriteUtils.AlphaTweenTo(cmpt, 0, 0.35f));
            yield return new WaitForSeconds(0.1f);
            yield return coroutainer.StartCoroutine(UnitySpriteUtils.AlphaTweenTo(cmpt, 1, 0.35f));
            yield return new WaitForSeconds(0.2f);
            yield return coroutainer.StartCoroutine(UnitySpriteUtils.AlphaTweenTo(cmpt, 0, 0.35f));
            yield return new WaitForSeconds(0.1f);
            yield return coroutainer.StartCoroutine(UnitySpriteUtils.AlphaTweenTo(cmpt, 1, 0.35f));
            yield return new WaitForSeconds(0.2f);
        }
    }

    /// <summary>
    /// Starts the bonus once per entry. It stops auto-spin, logs the bonus-enter event, and asks
    /// the server to set the bonus. The effects are cleared and the bonus-game transition is
    /// started only in that request's callback.
    /// </summary>
    public override void PlayBonusGame(SlotsBonusComponent bonusGame)
    {
        if (willGoIntoBonus)
        {
            //Already going to be playing the bonus game, do nothing.
            return;
        }
        
        willGoIntoBonus = true;
        CurrentSpinController.StopAutoSpin(true);
        spinButton.spinText.transform.localPosition = new Vector3(-8, 20, -2);
        UniversalAnalyticsManager.Instance.LogEventWithParameters(ConfigManager.Analytics.GetCommonTrackingEvent(TrackingCommon.Game_BonusEnter), new Dictionary<string, string>
        {
            {"st2", GameName()},
            {"st3", "BalanceOfFortune" }
        }, null);

        DotNetMobileServer.GetInstance().LionFestival_BalanceOfFortune_Set(() =>
        {
            EffectsManager.GetInstance<SlotsEffectsManager>().WinCelebrationEffectsCtrller.ClearEffects();
            EventManager.OnTransitionToBonusGame("LionFestival_BalanceOfFortunes", metaData, ViewTransition.Type.BONUSGAME_IN);
        });
    }

    protected override string FormatPaylinePopsicleText(long totalPayout, int payline, long amount)
	{
        payline += 1;
        string paylineStr;
        if (payline > 30)
        {
            paylineStr = String.Format("{0}B", payline - 30);
        }
        else
        {
            paylineStr = String.Format("{0}A", payline);
        }

        return "Win: " + Util.formatNumber(totalPayout) + "   Line " + paylineStr + " Pays: " + Util.formatNumber(amount);
	}

    /// <summary>
    /// Marks the balance as requested and locks the button in its activated look. ForceSkip then
    /// cuts short the current win presentation.
    /// </summary>
    public void ReturnToTheBalance()
    {
        GoToTheBalance = true;
        balanceOfFortuneButton.GetComponent<ScalingButton>().ChangeState(BaseButton.ButtonStateEnum.Disabled, true, true);
        balanceOfFortuneButton.transform.Find("BalanceButtonActivated").gameObject.SetActive(true);
        balanceOfFortuneButton.transform.Find("BalanceButtonIdle").gameObject.SetActive(false);
        SoundManager.GetInstance().PlaySoundEffect("main", SoundList.garvetra_BalButtonPressed);
        ForceSkip();
    }

    /// <summary>
    /// Showing the button adds its HUD item to subViewHUDItems if it is not already there. Hiding
    /// it leaves the list unchanged.
    /// </summary>
    public void ToggleBalanceButton(bool state)
    {
       HUDItem balanceButtonHudItem = balanceOfFortuneButton.GetComponent<HUDItem>();

        if (state)
        {
            balanceOfFortuneButton.SetActive(true);
            metaSideBarController.ShowSideBarItem(true, balanceButtonHudItem.name);
            if (!subViewHUDItems.Contains(balanceButtonHudItem))
                AddSubViewHUDItem(balanceButtonHudItem);
        }
        else
        {
            metaSideBarController.ShowSideBarItem(false, balanceButtonHudItem.name);
            balanceOfFortuneButton.SetActive(false);
        }
    }
}
