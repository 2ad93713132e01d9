/*
 * Builds and runs the view for a five-reel slot game. PrepareView chains coroutines that load the
 * background, reels, gong side item, loyalty accumulator and balance button. It then picks the
 * base or free-spin controller from the saved slots state. After each spin it plays reel-stop and
 * scatter sounds and cycles wins from the PLW array, read as triples of payline index, payout and
 * per-reel bit mask, by fading the winning symbols. Free-spin awards are shown through the gong
 * doober. The coroutines share the symbolsFading list, the Skip flag, mostRecentResult and the
 * coroutainer, which KillPaylineCycle stops as a group.
 */
using System.Linq;

using System.Collections;
using System.Collections.Generic;
using ChinaMysteryGameModels = DorveRo.MyVegas.Mobile.Network.Models.Games.Garvetra.ChinaMysteryGameModels;
using UnityEngine;
using DorveRo.MyVegas.Mobile.Network.Models.Games.SlotsModels;
using DorveRo.MyVegas.Mobile.Network.Models.Games.Slots.Components.InstantFreeSpinsModel;
using System;
using ChinaMysterySlotsModels = DorveRo.MyVegas.Mobile.Network.Models.Games.Garvetra.ChinaMysterySlotsModels;
using DorveRo.MyVegas.Mobile.Network.Models.Games;

using Object = UnityEngine.Object;

/// <summary>
/// Slot sub-view that adds the gong bar, free-spin doober and balance button to the shared slots
/// base view.
/// </summary>
public class ChinaMysterySlotsSubView : SlotsSubView
{
    #region members
    /// <summary>
    /// Used as the opening pause in PlayOpeningAnimation and as the tween length of every gong bar
    /// part in scaleBar.
    /// </summary>
    const float OPENING_ANIMATION_DELAY = 0.25f;
    const int NUMBER_OF_REELS = 5;
    const int SYMBOLS_PER_REEL = 13;
    /// <summary>
    /// Also copied into reelSpacing in PrepareView, so reels sit one symbol height apart
    /// horizontally.
    /// </summary>
    const float SYMBOL_HEIGHT = 328;
    
    
    public GameObject balanceOfFortuneButton;
    /// <summary>
    /// Set to true by ReturnToTheBalance when the balance button is pressed.
    /// </summary>
    public bool GoToTheBalance = false;

    public GameObject gong;
    /// <summary>
    /// The doober and its fly script are created by CreateDoober and destroyed by CleanUpGongEffect
    /// or KillPaylineCycle, whichever runs first. Both null-check before destroying.
    /// </summary>
    private GameObject doober;
    private GarvetraGongDooberFlyScript flyScript;
    /// <summary>
    /// m_barOpen changes only when a scaleBar run ends, and is true only when the target scale was
    /// exactly Vector3.one. m_barIsMoving makes scaleBar ignore calls while a run is in progress.
    /// </summary>
    private bool m_barOpen = false;
    private bool m_barIsMoving = false;
    /// <summary>
    /// Open-state positions of the gong text and edge, captured once in BuildGameView; GongDong
    /// derives the closed positions as offsets from them.
    /// </summary>
    private Vector3 m_gongTextPosition;
    private Vector3 m_edgePosition;
    /// <summary>
    /// Set on reel 0 and cleared when a reel plays the plain stop sound, so a later reel plays a
    /// scatter sound only while every earlier reel also took a scatter-sound branch.
    /// </summary>
    private bool playBonusSymbolSound;
    private bool willGoIntoBonus = false;
    #endregion

    #region method overrides
    public override List<string> GetBundleDependencies()
    {
        // Appends this game's four bundles to the base list so they are loaded before the view is
        // built.
        List<string> bundles = base.GetBundleDependencies();
        bundles.AddRange(new List<string>()
        {
            "main",
            SlotsConfig.BUNDLE_COMMON_GARVETRA,
            SlotsConfig.BUNDLE_COMMON_SYMBOLS,
            ConfigManager.Config.GetBundleForGame("Chinamystery")
        });
        return bundles;
    }

    protected override void SetupAvailableSymbolsPerReel()
    {
        // Reel 0 lacks WOMAN, so that symbol can only land on reels 1 to 4.
        AvailableSymbolsPerReel = new string[][]{
            new string[]{"J", "TURTLE", "Q", "K", "MARK", "A", "COIN", "LANTERN", "POT", "TEN", "NINE"},    // 1st Reel
            new string[]{"J", "TURTLE", "Q", "K", "MARK", "A", "COIN", "LANTERN", "POT", "TEN", "NINE", "WOMAN"},    // 2nd Reel
            new string[]{"J", "TURTLE", "Q", "K", "MARK", "A", "COIN", "LANTERN", "POT", "TEN", "NINE", "WOMAN"},    // 3rd Reel
            new string[]{"J", "TURTLE", "Q", "K", "MARK", "A", "COIN", "LANTERN", "POT", "TEN", "NINE", "WOMAN"},    // 4th Reel
            new string[]{"J", "TURTLE", "Q", "K", "MARK", "A", "COIN", "LANTERN", "POT", "TEN", "NINE", "WOMAN"}};   // 5th Reel
        majors = new List<string>(){"TURTLE", "MARK", "LANTERN", "POT", "WOMAN"};
        SingularSymbols = new string[] { "J", "TURTLE", "Q", "K", "MARK", "A", "COIN", "LANTERN", "POT", "TEN", "NINE", "WOMAN" };
    }

    public override string GameName()
    {
        return "Chinamystery";
    }

    protected override int NumReels()
    {
        return NUMBER_OF_REELS;
    }

    public override float SymbolHeight()
    {
        {
            return SYMBOL_HEIGHT;
        }
    }

    /// <summary>
    /// If the gong bar is still open, closes it before the new spin. Clearing Skip lets the payline
    /// and celebration coroutines run fully for the coming result.
    /// </summary>
    public override void OnSpinStart()
    {
        if (m_barOpen)
        {
            GongDong();
        }
        Skip = false;
    }

    public override void OnSpinStopped(int index, List<int> symbolIndicies, float delayTime)
    {
        // Converts the stopped reel's symbol indices to names, one entry per visible row.
        List<string> symbolList = symbolIndicies.Select(x => symbolsAtIndexPosition[x]).ToList();
        if (index == 0)
        {
            playBonusSymbolSound = true;
        }
        // && binds tighter than ||, so this is true for COIN on any reel, or for WOMAN only on
        // reels after the first.
        if (symbolList.Contains("COIN") || symbolList.Contains("WOMAN") && index > 0)
        {
            if (playBonusSymbolSound)
            {
                // Reels 0 and 1 always get the scatter sound in the else branch. From reel 2 on, a
                // winning payline must pass through this reel.
                if (index > 1)
                {
                    ChinaMysteryGameModels.MetaData meta = (ChinaMysteryGameModels.MetaData)GameManager.GetInstance().GetMetaData();
                    // PLW is read in steps of three: payline index at i, payout at i + 1 and reel
                    // mask at i + 2.
                    for (int i = 0; i < meta.SlotsState.LastSpinResult.PLW.Length; i += 3)
                    {
                        int paylineIndex = (int)meta.SlotsState.LastSpinResult.PLW[i];
                        // A payline index above 29 logs an error and returns before any stop sound
                        // plays for this reel.
                        if (paylineIndex > 29)
                        {
                            PSLog.LogError("Payline Index out of range.  Value: " + paylineIndex);
                            return;
                        }
                        // Halving the mask once per earlier reel moves this reel's bit to the
                        // lowest position. For example, mask 22 (binary 10110) at index 2 becomes
                        // 11 and then 5, whose low bit is 1.
                        int mask = (int)meta.SlotsState.LastSpinResult.PLW[i + 2];
                        for (int j = 0; j < index; j++)
                        {
                            mask /= 2;
                        }
                        List<int> curPayline = meta.GetSlotPaylines()[paylineIndex];
                        curPayline = curPayline.Select(x => 2 - x).ToList();
                        // Tests each visible row against the payline's row on this reel. The first
                        // match plays the scatter sound and returns, skipping the plain stop
                        // sound.
                        for (int j = 0; j < symbolList.Count; j++)
                        {
                            if (BonusSymbolInPayline(index, paylineIndex, mask, j))
                            {
                                // The clip name carries the one-based reel number, so reel index 2
                                // plays clip 03.
                                SoundManager.GetInstance().PlaySoundEffect(
                                    ConfigManager.Config.GetBundleForGame(GameID),
                                    "audio/chinamystery_ScatterOrchHit0" + (index + 1),
                                    0.5f,
                                    delayTime, //delay
                                    false,
                                    true);
                                return;
                            }
                        }
                    }
                }
                else
                {
                    SoundManager.GetInstance().PlaySoundEffect(
                        ConfigManager.Config.GetBundleForGame(GameID),
                        "audio/chinamystery_ScatterOrchHit0" + (index + 1),
                        0.5f,
                        delayTime, //delay
                        false,
                        true);
                    return;
                }
            }
        }
        // Maps the reel index to stereo pan on the SoundManager's AudioSource: reel 0 gives -1,
        // reel 2 gives 0 and reel 4 gives +1.
        SoundManager.GetInstance().GetComponent<AudioSource>().panStereo = (((((float)index) / (NUMBER_OF_REELS - 1)) - 0.5f) / 0.5f);
        SoundManager.GetInstance().PlaySoundEffect(
            "main",
            SoundList.garvetra_ReelStop,
            0.3f,
            delayTime, //delay
            false,
            false);
        playBonusSymbolSound = false;
    }

    protected override void preloadSoundFiles()
    {
        // Caches win clips 1 to 24 with two-digit names: i = 5 gives "garvetra_Win_05", while i =
        // 12 gives "garvetra_Win_12".
        for (int i = 1; i < 25; i++)
        {
            SoundManager.GetInstance().CacheSoundEffect(
                "main",
                "audio/garvetra_Win_" + (i < 10 ? ("0") : (string.Empty)) + i);
        }
        
        SoundManager.GetInstance().CacheSoundEffect(
            "main",
            SoundList.garvetra_ReelStop);

        SoundManager.GetInstance().CacheSoundEffect(
            ConfigManager.Config.GetBundleForGame(GameID),
            SoundList.chinamystery_hitP1);
        
        SoundManager.GetInstance().CacheSoundEffect(
            ConfigManager.Config.GetBundleForGame(GameID),
            SoundList.chinamystery_hitP2);
    }

    public override void OnSpinComplete()
    {
    }

    protected override List<string> GetAdditionalGenericMessages()
    {
        return new List<string>
            {
                "3 or more COIN wins trigger the Feature",
                "Play 30 Lines. Press Spin to Play",
                "Bet MAX to Win More!"
            };
    }

    /// <summary>
    /// Order matters here. reelSpacing must be set before BuildGameView, and BuildMPF must run
    /// first because it creates the mpf parent and the coroutainer. InitializeSpinControllers runs
    /// after CreateSpinButton because it may write free-spin text onto spinButton.
    /// </summary>
    public override IEnumerator PrepareView()
    {
        reelSpacing = SYMBOL_HEIGHT;
        ChinaMysteryGameModels.MetaData metaData = (ChinaMysteryGameModels.MetaData)GameManager.GetInstance().GetMetaData();
        SetInitialState(metaData.SlotsState);

        yield return StartCoroutine(Base_SlotsSubView_PrepareView());
        yield return StartCoroutine(LoadReelStripJsonConfig());
        yield return StartCoroutine(BuildMPF());
        yield return StartCoroutine(BuildGameView(mpf.transform, reelsXOffset, reelsYOffset, reelSpacing));
        yield return StartCoroutine(CreateSpinButton("main", "Prefabs/Widgets/SpinButton"));
        InitializeSpinControllers(metaData.SlotsState);
        ActivateSpinControllers();
        SetInitialMPFScale();
        InitializationHasCompleted();
    }

    public override void InitializeSpinControllers(DorveRo.MyVegas.Mobile.Network.Models.Games.SlotsModels.State slotsState)
    {
        // Replaces any earlier controller list. Both controllers are created every time, and base
        // spin is the default.
        SpinControllers = new List<ISpinController>();
        ChinaMysterySlotsSpinController baseController = AddSpinController<ChinaMysterySlotsSpinController>(slotsState);
        ChinaMysteryFreeSpinController freeController = AddSpinController<ChinaMysteryFreeSpinController>(slotsState);
        CurrentSpinController = baseController;

        // A saved free-spin state with spins remaining means the game resumes in free-spin mode.
        // The spin button shows the remaining count taken from the first entry.
        if (slotsState.FreeSpinState != null && slotsState.FreeSpinState.Length > 0 && slotsState.FreeSpinState[0].NumRemainingFreeSpins > 0)
        {
            CurrentSpinController = freeController;
            spinButton.SetTypeText("FREE");
            spinButton.SetSpinText("SPINS");
            spinButton.SetAmount(slotsState.FreeSpinState[0].NumRemainingFreeSpins);
        }

        // The completion handler is added as a component and bound to this view. CyclePaylines
        // later reads its willEnterBonusGame flag.
        ChinaMysterySpinCompleteHandler handler = gameObject.AddComponent<ChinaMysterySpinCompleteHandler>();
        handler.Initialize(this);
        SpinCompleteHandler = handler;
    }

    public override IEnumerator PlayOpeningAnimation()
    {
        // Scales the MPF into place, pauses OPENING_ANIMATION_DELAY seconds, then runs the base
        // opening animation.
        yield return StartCoroutine(AnimateMPFToProperScale());
        yield return new WaitForSeconds(OPENING_ANIMATION_DELAY);
        yield return StartCoroutine(Base_SlotsSubView_PlayOpeningAnimation());
    }

    public override void ShowPaytable()
    {
        // The dialog callback does nothing, so the paytable only opens.
        DialogManager.GetInstance().ShowDialogInAssetBundle(ConfigManager.Config.GetBundleForGame(GameID), "prefabs/Paytable/PaytableDialog", (dlg) => { return; });
    }

    public override IEnumerator PlayClosingAnimation()
    {
        // Stops the active controller's coroutines, casting to the concrete type that matches the
        // current mode.
        if (!CurrentSpinController.IsFreeSpinMode())
        {
            ((ChinaMysterySlotsSpinController)CurrentSpinController).StopAllCoroutines();
        }
        else
        {
            ((ChinaMysteryFreeSpinController)CurrentSpinController).StopAllCoroutines();
        }
        // Stops both FX groups through coroutainer before stopping coroutainer itself, so no fade
        // or payline coroutine outlives the view. The single-frame yield comes before the base
        // closing animation.
        yield return coroutainer.StartCoroutine(FxManager.Instance.StopFXGroup("WinCelebrations"));
        yield return coroutainer.StartCoroutine(FxManager.Instance.StopFXGroup("ReelsFX"));
        coroutainer.StopAllCoroutines();
        yield return null;

        yield return Base_SubViewController_PlayClosingAnimation();
    }
    #endregion

    #region configuration

    /// <summary>
    /// This method constructs the MPF to be used by the game.
    /// It uses AssetBundleManager to acquire the perfab.
    /// </summary>
    protected IEnumerator BuildMPF()
    {
        // The MPF is anchored at the screen centre with a fixed offset. It receives the
        // FxCoroutainer that every later fade, payline and doober coroutine is started on.
        yield return AssetBundleManager.GetAssetFromBundle<GameObject>(ConfigManager.Config.GetBundleForGame(GameID), "prefabs/Slots/MPF/ChinaMysterySlotsBG", (prefab) =>
        {
            mpf = InstantiateAndAnchorPrefab(prefab, NinePointAnchor.Location.MiddleCenter, new Vector3(6, -85, -50));
            viewObjects.Add(mpf);
            coroutainer = mpf.AddComponent<FxCoroutainer>();
        });
    }

    protected override IEnumerator BuildGameView(Transform subViewRenderPlaneParent, float xOffset, float yOffset, float reelXSpacing = -657f, List<float> specificReelYOffsets = null)
    {
        // The base build receives the reelSpacing field set in PrepareView.
        yield return StartCoroutine(Base_SlotsSubView_BuildGameView(subViewRenderPlaneParent, xOffset, yOffset, reelSpacing));
        DorveRo.MyVegas.Mobile.Network.Models.Games.SlotsModels.State slotsState = (DorveRo.MyVegas.Mobile.Network.Models.Games.SlotsModels.State)metaData.GetState("SlotsState");
        // When resuming with free spins left, hides popsicle and switches the view into free-spin
        // presentation.
        if (slotsState.FreeSpinState != null && slotsState.FreeSpinState.Length > 0 && slotsState.FreeSpinState[0].NumRemainingFreeSpins > 0)
        {
            popsicle.gameObject.SetActive(false);
            ToggleFreeSpins(true);
        }
        FreeSpinsDialog = mpf.transform.Find("FreeSpinsDialog").gameObject;
        FreeSpinsText = FreeSpinsDialog.transform.Find("FreeSpinsNum").gameObject;
        yield return AssetBundleManager.GetAssetFromBundle<GameObject>(ConfigManager.Config.GetBundleForGame(GameID), "Prefabs/Slots/MPF/ChinaMysteryGong", (prefab) =>
        {
            // The gong becomes a sidebar item whose visible x is fixed at 130, keeping its current
            // y and z.
            gong = sidebarController.AddSideItem(prefab);
            gong.GetComponent<HUDItem>().visiblePosition = new Vector3(
                130f,
                gong.transform.localPosition.y,
                gong.transform.localPosition.z);
            gong.transform.GetComponent<ScalingButton>().targetObject = gameObject;
            // Records the open positions first, then immediately collapses the bar with no FX and
            // zero text alpha. m_barOpen therefore stays false.
            m_gongTextPosition = gong.transform.Find("Bar/Text").transform.localPosition;
            m_edgePosition = gong.transform.Find("Edge").transform.localPosition;
            StartCoroutine(scaleBar(new Vector3(0, 0.1f, 0.1f), m_gongTextPosition - new Vector3(370f, 0f, 0f), m_edgePosition - new Vector3(498f, 0f, 0f), 0f, false));
        });
        yield return StartCoroutine(AccumulatorFactory.CreateLoyaltyAccumulator(
            sidebarController,
            (accumulator) =>
            {
                loyaltyAccumulator = accumulator.GetComponent<LoyaltyBarAccumulator>();
                loyaltyAccumulator.Setup(PlayerProgressManager.GetInstance().loyaltyAccumulatorBalance, PlayerProgressManager.GetInstance().loyaltyIsAvailable);
            }));
        yield return AssetBundleManager.GetAssetFromBundle<GameObject>(ConfigManager.Config.GetBundleForGame(GameID), "prefabs/Slots/MPF/ChinaMysteryBalanceButton", (prefab) =>
            {
                // The balance button and all three of its HUD positions are pushed one unit
                // forward on z, so it keeps the same depth whether hidden, showing or visible.
                balanceOfFortuneButton = metaSideBarController.AddSideItem(prefab, "CMBalanceButton");
                balanceOfFortuneButton.transform.localPosition += Vector3.forward;
                balanceOfFortuneButton.transform.GetComponent<ScalingButton>().targetObject = gameObject;
                HUDItem hudItem = balanceOfFortuneButton.GetComponent<HUDItem>();
                hudItem.hidingPosition += Vector3.forward;
                hudItem.showingPosition += Vector3.forward;
                hudItem.visiblePosition += Vector3.forward;
                ChinaMysterySlotsModels.State state = ((ChinaMysteryGameModels.MetaData)metaData).SlotsState;
                // The button stays only when the saved free-spin state has at least 20 spins left.
                // With 19 it is removed from the HUD items and deactivated; with 20 it stays.
                if (state.FreeSpinState == null || state.FreeSpinState.Length < 1 || state.FreeSpinState[0].NumRemainingFreeSpins < 20)
                {
                    if (subViewHUDItems.Contains(hudItem))
                    {
                        subViewHUDItems.Remove(hudItem);
                        balanceOfFortuneButton.SetActive(false);
                    }
                }
            });
        // Selects ChinaMysteryPayLine as the payline type for this game.
        payLineToUse = typeof (ChinaMysteryPayLine);
        yield return AssetBundleManager.GetAssetFromBundle<GameObject>(SlotsConfig.BUNDLE_COMMON_GARVETRA, "FX/FiveOfAKindEffect", (prefab) =>
            {
                // Stored for ShowAllPaylineWin, which hands it to the five-of-a-kind celebration.
                m_fiveOfAKindFXPrefab = prefab;
            });
    }

    protected override IEnumerator BuildSlotReels(
        int numberOfReels, 
        float xOffset, 
        float yOffset, 
        DorveRo.MyVegas.Mobile.Network.Models.Games.SlotsModels.State slotsState, 
        string slotSymbolPrefab = "prefabs/Slots/Reels/SlotSymbol",
        int[][] recoveredReelsBySymbolIndex = null,
        float reelXSpacing = -657f,
        List<float> specificReelYOffsets = null)
    {
        GameObject symbolPrefab = null;
        // A single symbol template is instantiated from the bundle. The loaded asset itself is
        // shifted 500 units on z.
        yield return AssetBundleManager.GetAssetFromBundle<GameObject>(ConfigManager.Config.GetBundleForGame(GameID), slotSymbolPrefab, (go) =>
        {
            symbolPrefab = Instantiate(go) as GameObject;
            go.transform.position += new Vector3(0, 0, 500);
        });

        // Every common symbol is attached to the template as an inactive child at zero position
        // and unit scale, so the template carries one child per symbol.
        foreach (string symbol in CommonSymbols)
        {
            yield return AssetBundleManager.GetAssetFromBundle<GameObject>(SlotsConfig.BUNDLE_COMMON_SYMBOLS, symbol, (prefab) =>
            {
                GameObject instantiatedPrefab = Instantiate(prefab) as GameObject;
                instantiatedPrefab.name = prefab.name;
                instantiatedPrefab.transform.parent = symbolPrefab.transform;
                instantiatedPrefab.transform.localPosition = new Vector3(0, 0, 0);
                instantiatedPrefab.transform.localScale = new Vector3(1, 1, 1);
                instantiatedPrefab.SetActive(false);
            });
        }

        FindSymbolGroupIndices(slotsState);
        int[][] reelSymbols;
        if (recoveredReelsBySymbolIndex != null)
        {
            // Recovered reel indices take priority; otherwise the reel layout is repacked from the
            // slots state.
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
            // Reels are laid out left to right from xOffset. With reelSpacing 328, reel 3 sits at
            // xOffset + 984.
            swGo.transform.localPosition = new Vector3(xOffset + reelIndex * reelSpacing, yOffset, 0);
            SlotReel sr = swGo.AddComponent<SlotReel>();
            sr.SetReelStripReadIndexStart(Offset_ReelResultIndex);
            slotReels[reelIndex] = sr;
            // Each reel gets its own copy of the index-to-name list and the strip named "Reel"
            // plus its index, with the singular symbol indices applied.
            List<string> symbols = new List<string>(symbolsAtIndexPosition);
            ReelStrip reel_strip = ReelStrips.GetStripByName("Reel"+reelIndex.ToString());
            reel_strip.SetSingles(SingularSymbolIndices);
            
            if (recoveredReelsBySymbolIndex != null)
            {
                sr.CreateReel(this, symbolPrefab, symbols, getVisibleSymbolsPerReel(), reelIndex, SymbolHeight(), AvailableSymbolsPerReel[reelIndex], reelSymbols[reelIndex],
                                reel_strip,
                                0, 256, 300);
            }
            else
            {
                sr.CreateReel(this, symbolPrefab, symbols, getVisibleSymbolsPerReel(), reelIndex, SymbolHeight(), AvailableSymbolsPerReel[reelIndex], reelSymbols[reelIndex],
                                reel_strip,
                                0, 256, 300);
            }

            viewObjects.Add(swGo);
        }

        // The template is destroyed only after every reel has been created from it.
        Object.Destroy(symbolPrefab);
    }

    /// <summary>
    /// Presents each free-spin trigger payline in turn: it fades the bonus symbols, flies a doober
    /// to the gong, shows the awarded count and draws the payline. It ends after a one-second
    /// pause.
    /// </summary>
    public IEnumerator CycleBonusSymbols(ISpinResult spinResult)
    {
        CalculateOffset(spinResult);
        GameObject fx = null;
        int plwIndex = 0;
        // With no bonus components there is nothing to present, and the coroutine ends at once.
        if(mostRecentResult.BonusComponents.Count == 0)
        {
            yield break;
        }
        // Each entry holds a payline index at position 0 and a number of free spins at position 1.
        int[][] bonusPaylines = (mostRecentResult.BonusComponents[0] as InstantFreeSpinsSpinResult).FreeSpinsTriggerInstant.PayLineIndexToNumFreeSpins;
        foreach (int[] paylines in bonusPaylines)
        {
            // Skip is checked before each payline. The fade list is cleared and presentation
            // stops.
            if (Skip)
            {
                symbolsFading.Clear();
                yield break;
            }
            var paylineIndex = paylines[0];
            int mask = (int)spinResult.PLW[plwIndex + 2];
            List<int> payLineYValues = GameManager.GetInstance().GetMetaData().GetSlotPaylines()[paylineIndex];
            if (mostRecentResult == spinResult)
            {
                // Walks the reels from the left while the payline's symbol is a bonus, stopping at
                // the first one that is not. Only the leading run of bonus symbols is faded.
                for (int i = 0; i < payLineYValues.Count; i++)
                {
                    if (!IsBonus(spinResult.ReelsBySymbolIndex[i][payLineYValues[i]]))
                    {
                        break;
                    }
                    GameObject symbolObj = SlotReels[i].getSymbolByLocation(payLineYValues[i]).GetComponent<SlotSymbolController>().GetActiveSymbol();
                    symbolsFading.Add(symbolObj);
                    coroutainer.StartCoroutine(FadeSymbol(symbolObj));
                    mask--;
                }
                yield return coroutainer.StartCoroutine(CreateDoober());
                GameObject spinsText = gong.transform.Find("SpinsAwarded").gameObject;
                string spriteName = string.Empty;
                // Only 8, 10 and 15 map to a number sprite; any other count leaves the sprite name
                // empty.
                switch (paylines[1])
                {
                    case (8):
                        spriteName = "Number8";
                        break;
                    case (10):
                        spriteName = "Number10";
                        break;
                    case (15):
                        spriteName = "Number15";
                        break;
                }
                spinsText.SetActive(true);
                tk2dSprite numberSprite = spinsText.transform.Find("Spins").GetComponent<tk2dSprite>();
                numberSprite.SetSprite(spriteName);
                yield return coroutainer.StartCoroutine(DrawPayline(paylineIndex, mask, spinResult, true));
                // The awarded count stays visible for two seconds after the payline is drawn.
                yield return new WaitForSeconds(2f);
                spinsText.SetActive(false);
                Destroy(fx);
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
        // The claim is registered before the celebration plays, so the chip meter can pay it out
        // afterwards.
        int claimID = ChipMeter.instance.AddClaim(totalWinnings);

        GarvetraWinCelebrations celeb;

        celeb = new GarvetraWinCelebrations(level,
                                          totalWinnings,
                                          CurrentSpinController.IsFreeSpinMode() || CurrentSpinController.IsAutoSpinMode(),
                                          claimID,
                                          true);
        celeb.winDialogPrefab = mpf.transform.Find("WinDialogue").gameObject;
        celebrationsPlaying = true;
        yield return FxManager.Instance.SpawnFX(celeb, "WinCelebrations");
        celebrationsPlaying = false;
        // int.MinValue marks a claim that was not registered, so the chip display is refreshed
        // instead of claiming.
        if (claimID == int.MinValue)
        {
            EventManager.OnUpdateChipDisplay(true, true);
        }
        else
        {
            EventManager.OnClaimChips(claimID);
        }
        // During auto-spin that will continue, Skip is set so the remaining payline presentation
        // is cut short.
        if (CurrentSpinController.IsAutoSpinMode() && !CurrentSpinController.WillExitAutoSpinMode())
        {
            Skip = true;
        }
    }

    public override IEnumerator ShowAllPaylineWin(ISpinResult spinResult)
    {
        // The five-of-a-kind effect runs to completion before any symbol fades.
        GarvetraFiveOfAKindCelebration fx = new GarvetraFiveOfAKindCelebration(mostRecentResult.PLW, mostRecentResult.ReelsBySymbolIndex, m_fiveOfAKindFXPrefab, majors, symbolsAtIndexPosition, slotReels, "WOMAN");
        yield return FxManager.Instance.SpawnFX(fx, "ReelsFX");
        int plwIndex = 0;
        // Checks every PLW triple and fades each winning symbol once. The symbolsFading.Contains
        // test stops a symbol shared by several paylines from fading twice.
        while (plwIndex < spinResult.PLW.Length && !Skip)
        {
            int paylineIndex = (int)spinResult.PLW[plwIndex];
            int mask = (int)spinResult.PLW[plwIndex + 2];
            List<int> payLineYValues = GameManager.GetInstance().GetMetaData().GetSlotPaylines()[paylineIndex];
            if(mostRecentResult == spinResult)
            {
                for (int i = 0; i < payLineYValues.Count; i++)
                {
                    // Tests the low mask bit for reel i, then halves the mask. Decrementing an odd
                    // mask first does not change the result: 7 becomes 6 and then 3, the same as 7
                    // / 2.
                    if(mask % 2 == 1 && slotReels[i].getSymbolByLocation(payLineYValues[i]) != null)
                    {
                        GameObject symbolObj = SlotReels[i].getSymbolByLocation(payLineYValues[i]).GetComponent<SlotSymbolController>().GetActiveSymbol();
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
        // If Skip is set, the coroutine ends without the win flyoff.
        if (Skip)
        {
            yield break;
        }

        // The flyoff runs in parallel; this coroutine only waits 2.5 seconds.
        StartCoroutine(ShowWinFlyoff(spinResult.TotalPayout));
        yield return new WaitForSeconds(2.5f);
    }

    protected override IEnumerator CyclePaylines(SpinResult spinResult)
    {
        bool loopedOnce = false;
        // Nothing cycles when the spin paid nothing, when a newer result has replaced this one, or
        // while a blocking bonus is running.
        if (spinResult.TotalPayout == 0 || this.mostRecentResult != spinResult)
        {
            yield break;
        }

        if (blockingBonusInProgress)
        {
            yield break;
        }

        int plwIndex = 0;
        // Shows one payline per pass: fades its winning symbols, draws it, holds two seconds,
        // hides it, then moves three PLW entries on.
        while (cyclePayLines && !Skip)
        {
            int paylineIndex = (int)spinResult.PLW[plwIndex];
            long paylinePayout = spinResult.PLW[plwIndex + 1];
            int mask = (int)spinResult.PLW[plwIndex + 2];
            List<List<int>> slotsPaylines = GameManager.GetInstance().GetMetaData().GetSlotPaylines();
            // If the payline table or this entry is null, drawing and the two-second wait are
            // skipped, but the index still advances.
            if (slotsPaylines != null && slotsPaylines[paylineIndex] != null)
            {
                List<int> payLineYValues = slotsPaylines[paylineIndex];
                if (this.mostRecentResult == spinResult)
                {
                    for (int i = 0; i < payLineYValues.Count; i++)
                    {
                        if (mask % 2 == 1)
                        {
                            GameObject symbolObj = SlotReels[i].getSymbolByLocation(payLineYValues[i]).GetComponent<SlotSymbolController>().GetActiveSymbol();
                            symbolsFading.Add(symbolObj);
                            coroutainer.StartCoroutine(FadeSymbol(symbolObj));
                            mask--;
                        }
                        mask /= 2;
                    }
                    yield return coroutainer.StartCoroutine(DrawPayline(spinResult.TotalPayout, paylineIndex, paylinePayout, mask, spinResult));
                }
                yield return new WaitForSeconds(2.0f);
            }

            if (this.mostRecentResult == spinResult)
            {
                HidePayline(paylineIndex);
                plwIndex += 3;
                if (!loopedOnce)
                {
                    // Becomes true once the index reaches the end. With PLW length 9, the indices
                    // run 0, 3, 6 and then 9.
                    loopedOnce = plwIndex >= spinResult.PLW.Length;
                }
                // Before a bonus, in free spins or in continuing auto-spin, and with no
                // celebration playing, cycling stops after one full pass. Otherwise the index
                // wraps (9 % 9 = 0) and lines repeat until cyclePayLines or Skip ends the loop.
                if ((SpinCompleteHandler.willEnterBonusGame || CurrentSpinController.IsFreeSpinMode()
                    || (CurrentSpinController.IsAutoSpinMode() && !CurrentSpinController.WillExitAutoSpinMode())) && !celebrationsPlaying)
                {
                    if (loopedOnce)
                    {
                        cyclePayLines = false;
                    }
                }
                else
                {
                    plwIndex %= spinResult.PLW.Length;
                }
            }
        }
    }

    /// <summary>
    /// Toggles the gong bar. Closing collapses it to zero width, moves the text 370 and the edge
    /// 490 to the left, and fades the text out. Opening restores the recorded positions and full
    /// alpha.
    /// </summary>
    public void GongDong()
    {
        Vector3 scaleVecTo;
        Vector3 textPosTo;
        Vector3 edgePosTo;
        float alpha;
        if (m_barOpen)
        {
            scaleVecTo = new Vector3(0f, 0.1f, 0.1f);
            textPosTo = new Vector3(m_gongTextPosition.x - 370f, m_gongTextPosition.y, m_gongTextPosition.z);
            edgePosTo = new Vector3(m_edgePosition.x - 490f, m_edgePosition.y, m_edgePosition.z);
            alpha = 0f;
        }
        else
        {
            scaleVecTo = Vector3.one;
            textPosTo = m_gongTextPosition;
            edgePosTo = m_edgePosition;
            alpha = 1f;
        }
        StartCoroutine(scaleBar(scaleVecTo, textPosTo, edgePosTo, alpha));
    }

    /// <summary>
    /// Disables the gong button during the move. Optionally it loads and plays the gong sound, the
    /// shake and an FX instance under the gong. It tweens the bar, frame fill, edge and text, then
    /// after one second records the new state, removes the FX and re-enables the button.
    /// </summary>
    IEnumerator scaleBar(Vector3 scale, Vector3 textPos, Vector3 edgePos, float textAlpha, bool playFX = true)
    {
        if (m_barIsMoving)
        {
            yield break;
        }
        gong.GetComponent<ScalingButton>().SetButtonEnabled(false);
        GameObject gongFX = null;
        if (playFX)
        {
            yield return AssetBundleManager.GetAssetFromBundle<GameObject>(SlotsConfig.BUNDLE_COMMON_GARVETRA, "FX/GongEffect", (prefab) =>
            {
                SoundManager.GetInstance().PlaySoundEffect(
                    ConfigManager.Config.GetBundleForGame(GameID),
                    SoundList.chinamystery_Gong);
                StartCoroutine(GongShakeFX(gong));
                gongFX = Instantiate(prefab) as GameObject;
                gongFX.transform.parent = gong.transform;
                gongFX.transform.localPosition = Vector3.zero;
            }, false, false, false);
        }
        m_barIsMoving = true;
        var bar = gong.transform.Find("Bar").gameObject;
        var text = bar.transform.Find("Text").gameObject;
        var edge = gong.transform.Find("Edge").gameObject;
        edge.transform.localPositionTo(OPENING_ANIMATION_DELAY, edgePos);
        // The edge keeps x scale 1 and follows only the y and z of the target scale.
        Go.to(edge.GetComponent<tk2dSprite>(), OPENING_ANIMATION_DELAY, new GoTweenConfig().vector3Prop("scale", new Vector3(1, scale.y, scale.z)));
        Go.to(bar.GetComponent<tk2dSlicedSprite>(), OPENING_ANIMATION_DELAY, new GoTweenConfig().vector3Prop("scale", scale));
        // The frame fill takes 0.24 seconds when opening to full scale and 0.26 seconds otherwise.
        Go.to(bar.transform.Find("FrameFill").GetComponent<tk2dSlicedSprite>(), scale == Vector3.one ? 0.24f : 0.26f, new GoTweenConfig().vector3Prop("scale", scale));
        text.transform.localPositionTo(OPENING_ANIMATION_DELAY, textPos);
        StartCoroutine(tk2dSpriteUtils.AlphaTweenTo(text.GetComponent<tk2dTextMesh>(), textAlpha, 0.025f, 0.15f));
        yield return new WaitForSeconds(1f);
        m_barOpen = (scale == Vector3.one);
        m_barIsMoving = false;
        if (gongFX)
        {
            Destroy(gongFX);
        }
        gong.GetComponent<ScalingButton>().SetButtonEnabled(true);
    }
    
    /// <summary>
    /// Six alternating 0.05-second scale tweens shrink towards 1. Even steps give 1.06, 1.04 and
    /// 1.02, odd steps 0.95, 0.97 and 0.99. The scale is then reset to one.
    /// </summary>
    IEnumerator GongShakeFX(GameObject target)
    {
        for (int i = 0; i < 6; i++)
        {
            target.transform.scaleTo(0.05f, i % 2 == 0 ? 1.06f - (0.01f * i) : 0.94f + (0.01f * i));
            yield return new WaitForSeconds(0.05f);
        }
        target.transform.localScale = Vector3.one;
        yield return null;
    }

    IEnumerator CreateDoober()
    {
        GameObject GongFX = null;
        // Loads the doober and gong effect prefabs in one request; the callback indexes them in
        // the same order as the list.
        yield return AssetBundleManager.GetAssetsFromBundle<GameObject>(SlotsConfig.BUNDLE_COMMON_GARVETRA,
            new List<string>() { "Prefabs/Slots/MPF/CMDoober", "FX/GongEffect"}, (prefabs) =>
        {
            //Define prefabs
            doober = ViewManager.GetInstance().GetViewController().GetSubview().InstantiateAndAnchorPrefab(prefabs[0], NinePointAnchor.Location.MiddleCenter);
            GongFX = prefabs[1];
            //Setup doober
            doober.transform.localScale = new Vector3(0.1f, 0.1f, 0.1f);
            // The doober is anchored through the current subview, then reparented under the gong
            // at 0.1 scale and rotated 340 degrees on z.
            doober.transform.parent = gong.transform;
            doober.transform.rotation = Quaternion.Euler(0f, 0f, 340f);
            flyScript = doober.GetComponent<GarvetraGongDooberFlyScript>();
        }, false, false, false);
        yield return coroutainer.StartCoroutine(StartDoober(doober, GongFX, flyScript));
    }

    IEnumerator StartDoober(GameObject doober, GameObject gongFX, GarvetraGongDooberFlyScript flyScript)
    {
        
        // Grows the doober to 1.5 over 0.1 seconds, then hands the gong, a leftward offset of 120
        // and the effect prefab to the fly script.
        doober.transform.scaleTo(0.1f, 1.5f);
        yield return new WaitForSeconds(0.1f);
        flyScript.InitParams(gong, Vector3.left * 120, gongFX);
        // The cleanup runs on this component, not on coroutainer, so stopping coroutainer does not
        // cancel it. It and KillPaylineCycle both null-check the shared fields.
        StartCoroutine(CleanUpGongEffect());
        // The caller resumes 1.1 seconds after the doober starts growing.
        yield return new WaitForSeconds(1.0f);
    }

    IEnumerator CleanUpGongEffect()
    {
        // The gong sound plays one second in, and the doober and fly script are removed one second
        // later.
        yield return new WaitForSeconds(1.0f);
        SoundManager.GetInstance().PlaySoundEffect(
            "main",
            SoundList.garvetra_Gong);
        yield return new WaitForSeconds(1.0f);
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

    public override void OnIndexedReelStopped(int index, List<string> symbols) { }

    /// <summary>
    /// Checks only the row and mask bit, not the symbol. Payline y values are flipped with 2 - y,
    /// so y 0 matches row 2. The caller must already have shifted this reel's bit into the lowest
    /// position.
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
        // Coroutainer is stopped first, so no fade or payline coroutine can change alpha after it
        // is restored below. The FX group stops are started on it afterwards.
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
        gong.transform.Find("SpinsAwarded").gameObject.SetActive(false);
        // Restores full alpha on each faded symbol, using tk2dSprite when present and otherwise
        // SpriteRenderer.
        foreach (var sym in symbolsFading)
        {
            if (sym.GetComponent<tk2dSprite>() != null)
            {
                tk2dSpriteUtils.AlphaTo(sym.GetComponent<tk2dSprite>(), 1);
            }
            else if (sym.GetComponent<SpriteRenderer>() != null)
            {
                UnitySpriteUtils.AlphaTo(sym.GetComponent<SpriteRenderer>(), 1);
            }
        }
        symbolsFading.Clear();
        Base_SlotsSubView_KillPaylineCycle();
        yield return null;
    }

    public List<GameObject> GetViewObjects()
    {
        // Returns the live list, so changes made by callers affect this view's list.
        return viewObjects;
    }

    protected override IEnumerator SpinResultHelper(ISpinResult spinResult)
    {
        // cyclePayLines must be set before CyclePaylines starts, or its loop would not run.
        cyclePayLines = true;
        yield return StartCoroutine(CyclePaylines( spinResult as SpinResult ));
    }

    public bool IsBonus(int index)
    {
        // Uses a substring match, so any symbol name containing COIN or WOMAN counts as a bonus.
        string symbol = symbolsAtIndexPosition[index];
        if(symbol.Contains("COIN") || symbol.Contains("WOMAN"))
        {
            return true;
        }
        return false;
    }

    public override void PlayBonusGame(SlotsBonusComponent bonusGame)
    {
        // willGoIntoBonus makes later calls return at once; nothing in this class sets it back to
        // false.
        if (willGoIntoBonus)
        {
            return;
        }
        willGoIntoBonus = true;
        CurrentSpinController.StopAutoSpin();

        spinButton.spinText.transform.localPosition = new Vector3(-8, 20, -2);
        // new universal analytics event for bonus
        DorveRo.Analytics.UniversalAnalyticsManager.Instance.LogEventWithParameters(ConfigManager.Analytics.GetCommonTrackingEvent(DorveRo.Analytics.TrackingCommon.Game_BonusEnter), new Dictionary<string, string>() { { "st2", GameName() }, { "st3", "BalanceOfFortune" } });
        // The transition to the bonus game is requested from the callback passed to the server
        // call.
        DotNetMobileServer.GetInstance().ChinaMystery_BalanceOfFortune_Set(() =>
            {
                EventManager.OnTransitionToBonusGame("Chinamystery_BalanceOfFortunes", metaData, ViewTransition.Type.BONUSGAME_IN);
            });

    }
    #endregion

    /// <summary>
    /// Marks the balance as chosen, locks the button in its activated look, plays the press sound
    /// and forces a skip of the current presentation.
    /// </summary>
    public void ReturnToTheBalance()
    {
        GoToTheBalance = true;
        balanceOfFortuneButton.GetComponent<ScalingButton>().ChangeState(BaseButton.ButtonStateEnum.Disabled);
        balanceOfFortuneButton.transform.Find("BalanceButtonActivated").gameObject.SetActive(true);
        balanceOfFortuneButton.transform.Find("BalanceButtonIdle").gameObject.SetActive(false);

        SoundManager.GetInstance().PlaySoundEffect(
            ConfigManager.Config.GetBundleForGame(GameID),
            SoundList.chinamystery_BalButtonPressed);
        ForceSkip();
    }

    public void ToggleBalanceButton(bool state)
    {
        HUDItem btnHudItem = balanceOfFortuneButton.GetComponent<HUDItem>();
        if (state)
        {
            balanceOfFortuneButton.SetActive(true);
            metaSideBarController.ShowSideBarItem(true, btnHudItem.name);
            // Showing re-registers the HUD item only if it is absent, so repeated calls do not add
            // duplicates.
            if (!subViewHUDItems.Contains(btnHudItem))
            {
                AddSubViewHUDItem(btnHudItem);
            }
        }
        else
        {
            metaSideBarController.ShowSideBarItem(false, btnHudItem.name);
            balanceOfFortuneButton.SetActive(false);
        }
    }
}
