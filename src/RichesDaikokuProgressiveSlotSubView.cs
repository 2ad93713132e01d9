/*
 * Drives a five-reel slot game view: it loads asset bundles and builds the background, reels, spin
 * button and spin controllers, then plays reel stops, nudges, symbol transforms, payline
 * highlights, scatter highlights and win celebrations for each spin result. PrepareView sets up
 * the game in a fixed order, because later steps read what earlier ones create: the MPF object and
 * coroutainer, the reel strips, the spin button and the saved free-spin state. Result display
 * comes in two kinds, regular paylines in PLW and sparkle paylines in SparklePLW. Both are flat
 * arrays of triples (payline index, payout, reel mask), and the same mask-walking loop decodes
 * them in several methods. Shared state ties the coroutines together: Skip, cyclePayLines,
 * celebrationsPlaying, mostRecentResult and symbolsFading. KillPaylineCycle, SkipButtonPressed and
 * FastForward are the paths that stop running effects and bring faded symbols back.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DorveRo.MyVegas.Mobile.Network.Models.Games.Garvetra;
using DorveRo.MyVegas.Mobile.Network.Models.Games.Slots.Components.InstantFreeSpinsModel;
using DorveRo.MyVegas.Mobile.Network.Models.Games.SlotsModels;
using UnityEngine;
using RichesDaikokuProgressiveGameModels = DorveRo.ZalvaRia.Mobile.Network.Models.Games.Garvetra.RichesDaikokuProgressiveGameModels;
using SlotModels = DorveRo.MyVegas.Mobile.Network.Models.Games.SlotsModels;
using RichesDaikokuProgressiveSlotsModels =
    DorveRo.ZalvaRia.Mobile.Network.Models.Games.Garvetra.RichesDaikokuProgressiveSlotsModels;

/// <summary>
/// Game-specific sub view that overrides the generic slots view's setup, stop, payline and bonus
/// steps for this title.
/// </summary>
public class RichesDaikokuProgressiveSlotSubView : SlotsSubView
{
    /// <summary>
    /// Used as the pause after the opening scale animation and also as the time each scatter symbol
    /// stays highlighted in CycleBonusSymbols.
    /// </summary>
    private const float OPENING_ANIMATION_DELAY = 0.25f;
    private const int NUMBER_OF_REELS = 5;
    private const int SYMBOLS_PER_REEL = 13;
    private const float SYMBOL_HEIGHT = 280f;
    /// <summary>
    /// Cleared by OnSpinStart; CyclePaylines reads it to decide whether regular paylines loop
    /// forever or play a single pass.
    /// </summary>
    public bool SparkleHappened = false;

    /// <summary>
    /// Holds the running sparkle cycle so Base_SlotsSubView_KillPaylineCycle can stop it with
    /// StopCoroutine.
    /// </summary>
    private IEnumerator SparkleCyclePaylineIE;
    /// <summary>
    /// Counts how many reels have stopped fully showing INNER symbols during the current spin;
    /// reset when reel 0 stops and used to choose the numbered stop sound.
    /// </summary>
    private int sparkleSymbolsFound = 0;

    /// <summary>
    /// Adds this game's bundles to the base list: the shared "main" bundle, the common game and
    /// symbol bundles, and the game's own bundle looked up from config by name.
    /// </summary>
    public override List<string> GetBundleDependencies()
    {
        var list = base.GetBundleDependencies();
        list.AddRange(new List<string>
        {
            "main",
            SlotsConfig.BUNDLE_COMMON_GARVETRA,
            SlotsConfig.BUNDLE_COMMON_SYMBOLS,
            ConfigManager.Config.GetBundleForGame("RichesDaikokuProgressive")
        });

        return list;
    }

    /// <summary>
    /// Every reel can show the same eleven symbols. majors lists the five picture symbols that
    /// ShowAllPaylineWin and ShowAllSparklePaylineWin pass to the five-of-a-kind effect.
    /// SingularSymbols names all eleven.
    /// </summary>
    protected override void SetupAvailableSymbolsPerReel()
    {
        AvailableSymbolsPerReel = new[]
        {
            new[] { "NINE", "TEN", "J", "Q", "K", "A", "FAN", "GAVEL", "CAT", "TREASURE", "MAN" },
            new[] { "NINE", "TEN", "J", "Q", "K", "A", "FAN", "GAVEL", "CAT", "TREASURE", "MAN" },
            new[] { "NINE", "TEN", "J", "Q", "K", "A", "FAN", "GAVEL", "CAT", "TREASURE", "MAN" },
            new[] { "NINE", "TEN", "J", "Q", "K", "A", "FAN", "GAVEL", "CAT", "TREASURE", "MAN" },
            new[] { "NINE", "TEN", "J", "Q", "K", "A", "FAN", "GAVEL", "CAT", "TREASURE", "MAN" }
        };

        majors = new List<string>
        {
            "FAN",
            "GAVEL",
            "CAT",
            "TREASURE",
            "MAN"
        };

        SingularSymbols = new[]
        {
            "NINE",
            "TEN",
            "J",
            "Q",
            "K",
            "A",
            "FAN",
            "GAVEL",
            "CAT",
            "TREASURE",
            "MAN"
        };
    }

    public override string GameName()
    {
        return "RichesDaikokuProgressive";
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
    /// Resets per-spin flags so a skip or sparkle from the previous spin does not carry into this
    /// one.
    /// </summary>
    public override void OnSpinStart()
    {
        Skip = false;
        SparkleHappened = false;
    }

    /// <summary>
    /// Callback passed to each reel's StopSpin; index is the reel number 0 to 4 and symbolIndicies
    /// are the stopped symbol indices, mapped to names through symbolsAtIndexPosition.
    /// </summary>
    public override void OnSpinStopped(int index, List<int> symbolIndicies, float delayTime)
    {
        var strippedSymbols = symbolIndicies.Select(x => symbolsAtIndexPosition[x]).ToList();

        // this should give us audio values of -1 for far left / 0 in center / +1 for far right
        SoundManager.GetInstance().GetComponent<AudioSource>().panStereo = (index * 0.25f - 0.5f) * 2;

        // Reel 0 always stops first in StopSpin, so resetting here starts a fresh count for each
        // spin.
        if (index == 0)
        {
            sparkleSymbolsFound = 0;
        }

        // A reel counts only when every stopped symbol on it is INNER; any other symbol breaks out
        // early and the reel does not count.
        bool allSymbolsInner = true;

        foreach (var sym in strippedSymbols)
        {
            if (sym != "INNER")
            {
                allSymbolsInner = false;
                break;
            }
        }

        // The last reel does not count when no earlier reel did, so a lone INNER reel 4 plays no
        // numbered sound.
        if (index == 4 && sparkleSymbolsFound == 0)
        {
            allSymbolsInner = false;
        }

        // The count picks the numbered sound: the first counted reel plays the file ending DASS01,
        // the second DASS02, and so on. From the third counted reel on, a cymbal also plays.
        if (allSymbolsInner)
        {
            sparkleSymbolsFound += 1;

            SoundManager.GetInstance().PlaySoundEffect(ConfigManager.Config.GetBundleForGame("RichesDaikokuProgressive"), "Audio/Daikoku_L617MLA_SE_DASS0" + sparkleSymbolsFound);

            if (sparkleSymbolsFound > 2)
            {
                SoundManager.GetInstance().PlaySoundEffect(ConfigManager.Config.GetBundleForGame("RichesDaikokuProgressive"), "Audio/Daikoku_AsiaCymbal");

            }
        }

        // The generic reel-stop sound plays on every reel at volume 0.3, delayed by the delay time
        // passed in by the reel.
        SoundManager.GetInstance().PlaySoundEffect("main", SoundList.garvetra_ReelStop, 0.3f, delayTime, false, false);
    }

    /// <summary>
    /// Caches sounds ahead of use so the first win or reel stop does not wait on loading.
    /// </summary>
    protected override void preloadSoundFiles()
    {
        for (int index = 1; index < 25; index++)
        {
            // Zero-pads to two digits. Index 5 loads garvetra_Win_05 and index 12 loads
            // garvetra_Win_12, covering 01 through 24.
            SoundManager.GetInstance().CacheSoundEffect("main", "audio/garvetra_Win_" + (index < 10 ? "0" : string.Empty) + index);
        }

        // The reel-stop and the two hit sounds come from the shared "main" bundle, the same one
        // OnSpinStopped plays the reel stop from.
        SoundManager.GetInstance().CacheSoundEffect("main", SoundList.garvetra_ReelStop);
        SoundManager.GetInstance().CacheSoundEffect("main", SoundList.garvetra_hitP1);
        SoundManager.GetInstance().CacheSoundEffect("main", SoundList.garvetra_hitP2);
    }

    /// <summary>
    /// Intentionally left empty; completion work for this game is handled by the spin complete
    /// handler set up in InitializeSpinControllers.
    /// </summary>
    public override void OnSpinComplete()
    {
    }

    protected override List<string> GetAdditionalGenericMessages()
    {
        return new List<string>
        {
            "2 or more SHIP trigger the Feature",
            "Play 30 Lines. Press Spin to Play",
            "Bet MAX to Win More!"
        };
    }

    /// <summary>
    /// The order matters. SetInitialState and the symbol lists come before BuildGameView. The reel
    /// strip config is loaded before BuildSlotReels looks strips up by name. BuildMPF creates mpf
    /// and coroutainer before BuildGameView searches mpf for the free-spin dialog. CreateSpinButton
    /// runs before InitializeSpinControllers writes to spinButton.
    /// </summary>
    public override IEnumerator PrepareView()
    {
        var metaData =
            (RichesDaikokuProgressiveGameModels.MetaData) GameManager.GetInstance().GetMetaData();

        SetInitialState(metaData.SlotsState);

        // Sets the payline count to 45, the same figure GetSpinCost multiplies the per-line wager
        // by.
        NUMBER_OF_PAYLINES = 45;

        SetupAvailableSymbolsPerReel();

        // Lock and unlock events are subscribed here; each PrepareView call adds another
        // subscription.
        EventManager.LockView += OnLockView;
        EventManager.UnlockView += OnUnlockView;

        // Kept as the untyped metadata; BuildGameView reads SlotsState back out of it by name.
        this.metaData = GameManager.GetInstance().GetMetaData();

        // Progressive, adventure and bingo meta features are prepared one after another, each
        // awaited before the next starts.
        yield return
            StartCoroutine(
                SlotsMetaControllers.GetInstance().SlotsProgressiveController.PrepareProgressiveForView(
                    this, "prefabs/Dialogs/Meta/ProgressivePlatform/ProgressiveSubsymbol"));

        yield return StartCoroutine(SlotsMetaControllers.GetInstance().AdventureController.PrepareAdventureForView(this));

        yield return
            StartCoroutine(
                SlotsMetaControllers.GetInstance().BingoCtrl.PrepareBingoControllerForSlotsGameView(
                    this.GameID));

        yield return
            StartCoroutine(LoadReelStripJsonConfig());

        // Starts with an empty list, so only the messages set explicitly are shown at first.
        GenericLoopingMessages = new List<string>();

        yield return StartCoroutine(BuildMPF());

        // Each reel gets the same 20 unit vertical offset; BuildSlotReels indexes this list by
        // reel number, so it needs one entry per reel.
        var RichesDaikokuProgressiveReelYOffsets = new List<float>()
        {
            20f,
            20f,
            20f,
            20f,
            20f
        };

        // The reels are shifted 50 units left of the configured X offset and attached under the
        // MPF transform.
        yield return
            StartCoroutine(BuildGameView(mpf.transform, reelsXOffset - 50, reelsYOffset, 350f,
                RichesDaikokuProgressiveReelYOffsets));

        yield return StartCoroutine(CreateSpinButton("main", "Prefabs/Widgets/SpinButton"));

        InitializeSpinControllers(metaData.SlotsState);

        ActivateSpinControllers();

        SetInitialMPFScale();

        // Shows the feature hint at start; the same text is also in GetAdditionalGenericMessages.
        popsicle.SetMessage("2 or more SHIP trigger the Feature");

        // Called last so the view is only reported ready once the reels, spin controllers and
        // scale are all set.
        InitializationHasCompleted();
    }

    /// <summary>
    /// Costs a fixed 45 lines per spin: a wager of 100 per line gives 4500.
    /// </summary>
    public override long GetSpinCost()
    {
        return popsicle.GetWagerPerLine() * 45L;
    }

    /// <summary>
    /// Registers one regular and one free-spin controller and makes the regular one current unless
    /// the saved state resumes free spins.
    /// </summary>
    public override void InitializeSpinControllers(SlotModels.State slotsState)
    {
        SpinControllers = new List<ISpinController>();

        var regular = AddSpinController<RichesDaikokuProgressiveSlotsSpinController>(slotsState);

        var freespin = AddSpinController<RichesDaikokuProgressiveFreeSpinController>(slotsState);

        CurrentSpinController = regular;

        // A saved free-spin state with spins remaining resumes in free-spin mode, and the button
        // shows the remaining count from the first entry.
        if (slotsState.FreeSpinState != null && slotsState.FreeSpinState.Length > 0 && slotsState.FreeSpinState[0].NumRemainingFreeSpins > 0)
        {
            CurrentSpinController = freespin;
            spinButton.SetTypeText("FREE");
            spinButton.SetSpinText("SPINS");
            spinButton.SetAmount(slotsState.FreeSpinState[0].NumRemainingFreeSpins);
        }

        // The complete handler is added as a component on this object and initialized with this
        // view before it is assigned, so it can read from the view once spins finish.
        var completeHandler = gameObject.AddComponent<RichesDaikokuProgressiveSpinCompleteHandler>();
        completeHandler.Initialize(this);
        this.SpinCompleteHandler = completeHandler;
    }

    /// <summary>
    /// The MPF reaches its proper scale first, then after a 0.25 second pause the base opening
    /// animation runs.
    /// </summary>
    public override IEnumerator PlayOpeningAnimation()
    {
        yield return StartCoroutine(AnimateMPFToProperScale());
        yield return new WaitForSeconds(OPENING_ANIMATION_DELAY);
        yield return StartCoroutine(Base_SlotsSubView_PlayOpeningAnimation());
    }

    /// <summary>
    /// Opens the paytable prefab from this game's bundle; the callback does nothing with the
    /// dialog.
    /// </summary>
    public override void ShowPaytable()
    {
        DialogManager.GetInstance().ShowDialogInAssetBundle(
            ConfigManager.Config.GetBundleForGame(GameID),
            "prefabs/Paytable/PaytableDialog",
            (d) =>
            {
            });
    }

    /// <summary>
    /// Skip is set before the controller's skip coroutine starts, so loops that check Skip stop at
    /// their next check.
    /// </summary>
    public override void SkipButtonPressed()
    {
        DisableSkip();

        Skip = true;

        // The chip display refreshes when the spin paid or had any sparkle payline, so a skipped
        // win still shows in the balance.
        if (mostRecentResult.TotalPayout > 0 || ((RichesDaikokuProgressiveSlotsModels.SpinResult)mostRecentResult).SparklePLW.Any() )
        {
            EventManager.OnUpdateChipDisplay(true, true);
        }

        HideFSPlaque();

        // Only outside free-spin mode is the spin-complete event raised here; in free-spin mode
        // only the controller's skip coroutine runs.
        if (CurrentSpinController.IsFreeSpinMode())
        {
            StartCoroutine(CurrentSpinController.SkipCoreography());
        }
        else
        {
            SlotsEventManager.OnSpinComplete(false);
            StartCoroutine(CurrentSpinController.SkipCoreography());
        }

       // Hides the highlight effect under each reel's full-reel symbol object, found by its cloned
       // path name.
       foreach (SlotReel reel in slotReels)
       {
           reel.transform.Find("FullReelSymbol(Clone)/SymbolHighlightEffectCM").gameObject.SetActive(false);
       }

        // Restores faded symbols and stops payline cycling so the board is left in its idle look.
        StartCoroutine(KillPaylineCycle());
    }

    /// <summary>
    /// The current controller is cast to the type that matches its mode, so it must be one of this
    /// game's two controllers.
    /// </summary>
    public override IEnumerator PlayClosingAnimation()
    {
        if (!CurrentSpinController.IsFreeSpinMode())
        {
            ((RichesDaikokuProgressiveSlotsSpinController) CurrentSpinController).StopAllCoroutines();
        }
        else
        {
            ((RichesDaikokuProgressiveFreeSpinController) CurrentSpinController).StopAllCoroutines();
        }

        // The two FX groups are stopped and awaited before coroutainer's coroutines are stopped,
        // so the stop coroutines finish first.
        yield return coroutainer.StartCoroutine(FxManager.Instance.StopFXGroup("WinCelebrations"));
        yield return coroutainer.StartCoroutine(FxManager.Instance.StopFXGroup("ReelsFX"));

        coroutainer.StopAllCoroutines();

        // Waits one frame before the base closing animation runs.
        yield return null;

        yield return Base_SubViewController_PlayClosingAnimation();
    }

    /// <summary>
    /// Creates the MPF background anchored at the middle centre, 50 units toward negative z, and
    /// adds the FxCoroutainer. Most fades, payline draws and FX stops run on this coroutainer, so
    /// it must exist before any result is shown.
    /// </summary>
    protected IEnumerator BuildMPF()
    {
        yield return AssetBundleManager.GetAssetFromBundle<GameObject>(ConfigManager.Config.GetBundleForGame(GameID),
            "prefabs/Slots/MPF/RichesDaikokuProgressiveSlotsBG", prefab =>
            {
                mpf = InstantiateAndAnchorPrefab(prefab, NinePointAnchor.Location.MiddleCenter, new Vector3(0, 0, -50));

                viewObjects.Add(mpf);

                coroutainer = mpf.AddComponent<FxCoroutainer>();
            }
        );
    }

    /// <summary>
    /// Passes the reelSpacing field to the base builder; BuildSlotReels sets that field to 346.
    /// </summary>
    protected override IEnumerator BuildGameView(Transform subViewRenderPlaneParent, float xOffset, float yOffset,
        float reelXSpacing = -657f, List<float> specificReelYOffsets = null)
    {
        yield return
            StartCoroutine(Base_SlotsSubView_BuildGameView(subViewRenderPlaneParent, xOffset, yOffset,
                reelSpacing, specificReelYOffsets));

        // Resuming free spins hides the popsicle and switches the view into free-spin mode, using
        // the same check as InitializeSpinControllers.
        var slotsState = (SlotModels.State) metaData.GetState("SlotsState");

        if (slotsState.FreeSpinState != null && slotsState.FreeSpinState.Length > 0 && slotsState.FreeSpinState[0].NumRemainingFreeSpins > 0)
        {
            popsicle.gameObject.SetActive(false);
            ToggleFreeSpins(true);
        }

        // The free-spin dialog and its number holder are found inside mpf, so BuildMPF must have
        // run first; ShowFSPlaque and HideFSPlaque use both.
        FreeSpinsDialog = mpf.transform.Find("FreeSpinsDialog").gameObject;
        FreeSpinsText = FreeSpinsDialog.transform.Find("DialogAnchor/FreeSpinsNum").gameObject;

        // The loyalty accumulator is created in the sidebar and set up with the player's current
        // loyalty balance and availability.
        yield return StartCoroutine(AccumulatorFactory.CreateLoyaltyAccumulator(sidebarController, accumulator =>
        {
            loyaltyAccumulator = accumulator.GetComponent<LoyaltyBarAccumulator>();
            loyaltyAccumulator.Setup(PlayerProgressManager.GetInstance().loyaltyAccumulatorBalance,
                PlayerProgressManager.GetInstance().loyaltyIsAvailable);
        }));

        // Sets the payline type this view uses for drawing paylines.
        payLineToUse = typeof(ChinaMysteryPayLine);

        // The five-of-a-kind prefab is stored for the effects built in ShowAllPaylineWin and
        // ShowAllSparklePaylineWin.
        yield return AssetBundleManager.GetAssetFromBundle<GameObject>(SlotsConfig.BUNDLE_COMMON_GARVETRA,
            "FX/FiveOfAKindEffect",
            (prefab) => { m_fiveOfAKindFXPrefab = prefab; }
        );
    }

    /// <summary>
    /// Builds a temporary symbol template that holds every common symbol twice, once directly and
    /// once under its INNER child. Each reel's symbols are cloned from this template, then it is
    /// destroyed.
    /// </summary>
    protected override IEnumerator BuildSlotReels(int numberOfReels, float xOffset, float yOffset,
        SlotModels.State slotsState,
        string slotSymbolPrefab = "prefabs/Slots/Reels/SlotSymbol",
        int[][] recoveredReelsBySymbolIndex = null,
        float reelXSpacing = -657f, List<float> specificReelYOffsets = null)
    {
        reelSpacing = 346f;

        GameObject symbolPrefab = null;

        // The template instance lives only during this method and is destroyed at the end once
        // each reel has been created from it.
        yield return AssetBundleManager.GetAssetFromBundle<GameObject>(ConfigManager.Config.GetBundleForGame(GameID),
            slotSymbolPrefab, go =>
            {
                symbolPrefab = Instantiate(go) as GameObject;
            }
        );

        foreach (string symbol in CommonSymbols)
        {
            GameObject bgTmp = null;

            // The background is loaded before the symbol, so bgTmp is already set when the symbol
            // callback parents it.
            yield return
                AssetBundleManager.GetAssetFromBundle<GameObject>(
                    ConfigManager.Config.GetBundleForGame(GameID), "prefabs/Slots/Reels/BG", go =>
                    {
                        bgTmp = Instantiate(go) as GameObject;
                    }
                );

            yield return AssetBundleManager.GetAssetFromBundle<GameObject>(
                SlotsConfig.BUNDLE_COMMON_SYMBOLS, symbol, prefab =>
                {
                    GameObject goTmp = Instantiate(prefab) as GameObject;
                    goTmp.name = prefab.name;
                    goTmp.transform.parent = symbolPrefab.transform;
                    goTmp.transform.localPosition = new Vector3(0f, 0f, 0f);
                    goTmp.transform.localScale = new Vector3(1f, 1f, 1f);
                    goTmp.SetActive(false);

                    // The background sits one unit behind the symbol in z.
                    bgTmp.transform.parent = goTmp.transform;
                    bgTmp.transform.localPosition = new Vector3(0f, 0f, 1f);

                    // Cloning after the background is attached makes the INNER copy carry its own
                    // background too; both copies start inactive.
                    GameObject goInner = Instantiate(goTmp) as GameObject;
                    goInner.name = goTmp.name;
                    goInner.transform.parent = symbolPrefab.transform.Find("INNER");
                    goInner.transform.localPosition = new Vector3(0f, 0f, 1f);
                    goInner.transform.localScale = new Vector3(1f, 1f, 1f);
                    goInner.SetActive(false);
                }
            );
        }

        // Symbol group indices are found before repacking. Recovered reel data, when given, is
        // repacked instead of the saved state's reels.
        FindSymbolGroupIndices(slotsState);

        var reelSymbols = recoveredReelsBySymbolIndex != null
            ? RepackReelSymbols(ref recoveredReelsBySymbolIndex, ref slotsState)
            : RepackReelSymbols(ref slotsState);

        // MAN is the only symbol the reels are told to finish in front of the reels.
        var LargeSymbols = new List<string>();
        LargeSymbols.Add("MAN");

        List<string> symbols = new List<string>(symbolsAtIndexPosition);

        for (int reelIndex = 0; reelIndex < numberOfReels; reelIndex++)
        {
            GameObject swGo = new GameObject("SlotReel-" + reelIndex);
            swGo.transform.parent = viewAnchors.middleCenter.transform;
            // Reels sit 346 units apart starting 15 units right of xOffset: reel 0 at xOffset+15
            // and reel 4 at xOffset+1399. specificReelYOffsets must hold an entry for every reel.
            swGo.transform.localPosition = new Vector3(xOffset + 15f + reelIndex * reelSpacing,
                yOffset + specificReelYOffsets[reelIndex], 0f);
            SlotReel sr = swGo.AddComponent<RichesDaikokuProgressiveSlotReel>();
            sr.SetReelStripReadIndexStart(Offset_ReelResultIndex);
            slotReels[reelIndex] = sr;
            // Strips are looked up by name Reel0 to Reel4, so the loaded reel strip config must
            // define each one.
            ReelStrip reel_strip = ReelStrips.GetStripByName("Reel" + reelIndex);
            reel_strip.SetSingles(SingularSymbolIndices);

            sr.CreateReel(this,
                symbolPrefab,
                symbols,
                reelSymbols[reelIndex].Length,
                reelIndex,
                SymbolHeight(),
                AvailableSymbolsPerReel[reelIndex],
                reelSymbols[reelIndex],
                reel_strip,
                specificReelYOffsets[reelIndex],
                256f,
                250f);

            // Each later reel is moved one more unit toward negative z than the one before it.
            swGo.transform.position += new Vector3(0, 0, -reelIndex);

            // Every symbol's INNER controller gets the same symbol list and sizes, so
            // ChangeSparkleSymbol can later set any symbol index on it.
            foreach (var symbol in sr.symbolControllers)
            {
                symbol.transform.Find("INNER").GetComponent<MayanChiefSlotSymbolController>().Initialize(symbols, 1,
                    256f, 300f);
            }

            sr.SetSymbolsThatFinishInFrontOfReels(LargeSymbols);

            viewObjects.Add(swGo);
        }

        // Full-reel animations load one reel at a time, after all reels exist, since each is
        // attached to its reel's FullReelAnimationGO.
        for (int i = 0; i < numberOfReels; i++)
        {
            yield return StartCoroutine(slotReels[i].GetFullReelAnimation(
                ConfigManager.Config.GetBundleForGame(GameID),
                "FX/FullReelSymbol", 0f, -50f
            ));

            slotReels[i].FullReelAnimationGO.GetComponent<SlotSymbolController>()
                .Initialize(symbols, 1, 256f,
                    300f);
            // GetComponentInChildren checks the object itself first, so this hides the full-reel
            // animation object itself until it is needed.
            slotReels[i].FullReelAnimationGO.GetComponentInChildren<Transform>().gameObject.SetActive(false);
        }

        Destroy(symbolPrefab);
    }

    /// <summary>
    /// A chip claim is made before the celebration so its number can be passed in; the celebration
    /// skips waiting when free spins or auto spin are active.
    /// </summary>
    protected override IEnumerator AllPaylineLevelCelebration(string level, long totalWinnings)
    {
        int claimID = ChipMeter.instance.AddClaim(totalWinnings);

        var celeb = new GarvetraWinCelebrations(level, totalWinnings,
            CurrentSpinController.IsFreeSpinMode() || CurrentSpinController.IsAutoSpinMode(), claimID, true);
        celeb.winDialogPrefab = mpf.transform.Find("WinDialog").gameObject;

        // celebrationsPlaying is true for as long as the celebration runs; both payline cycles
        // read it to keep looping while it plays.
        celebrationsPlaying = true;
        yield return FxManager.Instance.SpawnFX(celeb, "WinCelebrations");
        celebrationsPlaying = false;

        // A claim number of int.MinValue gets a full chip display refresh instead of a claim.
        if (claimID == int.MinValue)
        {
            EventManager.OnUpdateChipDisplay(true, true);
        }
        else
        {
            EventManager.OnClaimChips(claimID);
        }

        // In auto spin that is continuing, Skip is set so the pending payline display ends and the
        // next spin can follow.
        if (CurrentSpinController.IsAutoSpinMode() && !CurrentSpinController.WillExitAutoSpinMode())
        {
            Skip = true;
        }
    }

    /// <summary>
    /// True when any bonus component is an instant free-spins result that reports it has triggered;
    /// false for an empty list.
    /// </summary>
    public bool isBonusTriggered(ISpinResult spinResult)
    {
        foreach (var component in spinResult.BonusComponents)
        {
            if (component is InstantFreeSpinsSpinResult && ((SlotsBonusComponent)component).HasTriggered())
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Plays the five-of-a-kind effect, then fades every winning symbol of every payline at once,
    /// then shows the summed payout. Skip stops the fade loop and skips the flyoff.
    /// </summary>
    public override IEnumerator ShowAllPaylineWin(ISpinResult spinResult)
    {
        var tmpSpinResult = (RichesDaikokuProgressiveSlotsModels.SpinResult) spinResult;
        var reelsBySymbolIndex = tmpSpinResult.ReelsBySymbolIndex;

        // When the result carries a transform remap, every cell equal to its first value is
        // rewritten to its second. The five-of-a-kind effect then sees the transformed symbols.
        if (spinResult.ReelsBySymbolIndex.Any() && tmpSpinResult.TransformSymbolRemaps.Any())
        {
            for (var i = 0; i < reelsBySymbolIndex.Length; i++)
            {
                for (var j = 0; j < reelsBySymbolIndex[i].Length; j++)
                {
                    if (reelsBySymbolIndex[i][j] == tmpSpinResult.TransformSymbolRemaps[0])
                    {
                        reelsBySymbolIndex[i][j] = tmpSpinResult.TransformSymbolRemaps[1];
                    }
                }
            }
        }

        var fx = new RichesDaikokuProgressiveFiveOfAKind(mostRecentResult.PLW,
            reelsBySymbolIndex, m_fiveOfAKindFXPrefab,
            majors, symbolsAtIndexPosition, this.slotReels, "MAN");

        // Waits each frame until the ReelsFX group stops before cleanup starts and the payline
        // fades begin.
        FxManager.Instance.SpawnFX(fx, "ReelsFX");

        while (FxManager.Instance.FXGroupIsRunning("ReelsFX"))
        {
            yield return null;
        }

        if (fx != null)
        {
            StartCoroutine(fx.CleanUp());
        }

        // PLW is read in triples, so its length is expected to be a multiple of three; plwIndex
        // moves by 3 for each payline.
        var plwIndex = 0;
        while (plwIndex < spinResult.PLW.Length && !Skip)
        {
            var paylineIndex = (int) spinResult.PLW[plwIndex];
            // Bit i of the mask marks reel i as part of the win. The loop tests the low bit,
            // clears it, then halves: mask 5 (binary 101) fades reels 0 and 2 and skips reel 1.
            var mask = (int) spinResult.PLW[plwIndex + 2];

            var payLineYValues = GameManager.GetInstance().GetMetaData().GetSlotPaylines()[paylineIndex];

            // Fading only happens while this result is still the latest, so a stale coroutine does
            // not dim the board for a newer spin.
            if (mostRecentResult == spinResult)
            {
                for (var i = 0; i < payLineYValues.Count; i++)
                {
                    if (mask % 2 == 1 && SlotReels[i].getSymbolByLocation(payLineYValues[i]))
                    {
                        var symbolObj = SlotReels[i].getSymbolByLocation(payLineYValues[i])
                            .GetComponent<SlotSymbolController>().GetActiveSymbol();

                        // In free-spin mode a winning MAN resets the z of each visible symbol on
                        // that reel to 0. It then shows MAN on the full-reel object and turns on
                        // the reel's secondary animation.
                        if (CurrentSpinController is RichesDaikokuProgressiveFreeSpinController && symbolObj.name == "MAN")
                        {                        
                            foreach (var vSymbol in SlotReels[i].getVisibleSymbols())
                            {
                                vSymbol.GetComponent<SlotSymbolController>().transform.localPosition = new Vector3(
                                    vSymbol.GetComponent<SlotSymbolController>().transform.localPosition.x,
                                    vSymbol.GetComponent<SlotSymbolController>().transform.localPosition.y, 
                                    0);
                            }

                            SlotReels[i].FullReelAnimationGO.GetComponent<SlotSymbolController>().SetSymbol(
                                symbolsAtIndexPosition.IndexOf(
                                    "MAN"),
                                0);
                            ((RichesDaikokuProgressiveSlotReel) SlotReels[i]).SetSecondarySunReelAnimationActive(
                                true);
                        }

                        // Symbols that have a MayanChiefSlotSymbolController fade their inner
                        // active symbol instead of the outer one. Each faded object goes into
                        // symbolsFading so it can be restored later.
                        if (symbolObj.GetComponent<MayanChiefSlotSymbolController>())
                            {
                            var hiddenSymbol =
                                symbolObj.GetComponent<MayanChiefSlotSymbolController>().GetActiveSymbol();
                            symbolsFading.Add(hiddenSymbol);
                            coroutainer.StartCoroutine(FadeSymbol(hiddenSymbol));
                        }
                        else
                        {
                            symbolsFading.Add(symbolObj);
                            coroutainer.StartCoroutine(FadeSymbol(symbolObj));
                        }

                        mask -= 1;
                    }

                    mask = mask / 2;
                }
            }

            plwIndex += 3;
        }

        if (Skip == true)
        {
            yield break;
        }

        // The flyoff amount is the sum of each triple's middle value: PLW {3, 200, 7, 10, 50, 3}
        // gives 250.
        long normalPaylines = 0;
        for (var i = 0; i < spinResult.PLW.Length; i = i + 3)
        {
            normalPaylines += spinResult.PLW[i + 1];
        }

        StartCoroutine(ShowWinFlyoff(normalPaylines));

        yield return new WaitForSeconds(2.5f);
    }

    /// <summary>
    /// Same flow as ShowAllPaylineWin but for SparklePLW. A reel whose full-reel animation shows
    /// MAN fades that animation's SymbolTransition child instead of the payline cell.
    /// </summary>
    public IEnumerator ShowAllSparklePaylineWin(
        RichesDaikokuProgressiveSlotsModels.SpinResult spinResult)
    {
        int[][] sparkleReelsBySymbolIndex = spinResult.ReelsBySymbolIndex;

        //NOTE: Taking the first transform because we can't tell which will happen
        if (spinResult.PossibleSparkleTransformSymbolRemaps.Any())
        {
            // For each reel with a remap entry, every cell of that reel is set to the entry's
            // first value. The row count is read from reel 0, so all reels are taken to have the
            // same height.
            for (var i = 0; i < sparkleReelsBySymbolIndex.Count(); i++)
            {
                if (spinResult.PossibleSparkleTransformSymbolRemaps.First().ElementAt(i).Count() > 0)
                {
                    for (var j = 0; j < sparkleReelsBySymbolIndex[0].Count(); j++)
                    {
                        sparkleReelsBySymbolIndex[i][j] = spinResult.PossibleSparkleTransformSymbolRemaps
                            .First().ElementAt(i)[0];
                    }
                }
            }
        }

        var fx = new RichesDaikokuProgressiveFiveOfAKind(spinResult.SparklePLW,
            sparkleReelsBySymbolIndex, m_fiveOfAKindFXPrefab,
            majors, symbolsAtIndexPosition, this.slotReels,  "MAN");

        FxManager.Instance.SpawnFX(fx, "ReelsFX");

        while (FxManager.Instance.FXGroupIsRunning("ReelsFX"))
        {
            yield return null;
        }

        if (fx != null)
        {
            StartCoroutine(fx.CleanUp());
        }

        var PLW = spinResult.SparklePLW;

        var plwIndex = 0;
        while (plwIndex < PLW.Length && !Skip)
        {
            var paylineIndex = (int)PLW[plwIndex];
            var mask = (int)PLW[plwIndex + 2];

            var payLineYValues = GameManager.GetInstance().GetMetaData().GetSlotPaylines()[paylineIndex];

            if (mostRecentResult == spinResult)
            {
                for (var i = 0; i < payLineYValues.Count; i++)
                {
                    if (mask % 2 == 1)
                    {
                        // With the full-reel animation active, a MAN fades the big symbol's
                        // transition child. Any other symbol falls back to the payline cell, if
                        // the reel has one there.
                        if (SlotReels[i].FullReelAnimationGO.activeInHierarchy)
                        {
                            GameObject symbolObj = null;

                            if (SlotReels[i].FullReelAnimationGO.GetComponent<SlotSymbolController>().GetActiveSymbol().name == "MAN")
                            {
                                symbolObj = SlotReels[i].FullReelAnimationGO.GetComponent<SlotSymbolController>()
                                    .GetActiveSymbol().transform.Find("SymbolTransition").gameObject;

                                symbolsFading.Add(symbolObj);
                                coroutainer.StartCoroutine(FadeSymbol(symbolObj));
                            }
                            else if(SlotReels[i].getSymbolByLocation(payLineYValues[i]) != null)
                            {
                                symbolObj = SlotReels[i].getSymbolByLocation(payLineYValues[i])
                                    .GetComponent<SlotSymbolController>().GetActiveSymbol();

                                if (symbolObj.GetComponent<MayanChiefSlotSymbolController>())
                                {
                                    var hiddenSymbol =
                                        symbolObj.GetComponent<MayanChiefSlotSymbolController>().GetActiveSymbol();
                                    symbolsFading.Add(hiddenSymbol);
                                    coroutainer.StartCoroutine(FadeSymbol(hiddenSymbol));
                                }
                                else
                                {
                                    symbolsFading.Add(symbolObj);
                                    coroutainer.StartCoroutine(FadeSymbol(symbolObj));
                                }
                            }
                        }
                        else if (SlotReels[i].getSymbolByLocation(payLineYValues[i])!= null)
                        {
                            var symbolObj = SlotReels[i].getSymbolByLocation(payLineYValues[i])
                                .GetComponent<SlotSymbolController>().GetActiveSymbol();

                            if (symbolObj.GetComponent<MayanChiefSlotSymbolController>())
                            {
                                var hiddenSymbol =
                                    symbolObj.GetComponent<MayanChiefSlotSymbolController>().GetActiveSymbol();
                                symbolsFading.Add(hiddenSymbol);
                                coroutainer.StartCoroutine(FadeSymbol(hiddenSymbol));
                            }
                            else
                            {
                                symbolsFading.Add(symbolObj);
                                coroutainer.StartCoroutine(FadeSymbol(symbolObj));
                            }
                        }

                        mask -= 1;
                    }

                    mask = mask / 2;
                }
            }

            plwIndex += 3;
        }

        if (Skip == true)
        {
            yield break;
        }

        // The flyoff total adds the first scatter win's chips to the sparkle payline payouts:
        // sparkle lines of 200 and 100 with a scatter of 50 give 350.
        long sparklePayout = 0;
        for (var i = 0; i < PLW.Length; i = i + 3)
        {
            sparklePayout += PLW[i + 1];
        }

        if (spinResult.PossibleScatterPayWin.Length > 0)
        {
            sparklePayout += spinResult.PossibleScatterPayWin[0].Chips;
        }			

        StartCoroutine(ShowWinFlyoff(sparklePayout));

        yield return new WaitForSeconds(2.5f);
    }

    /// <summary>
    /// Clears the INNER controller's current index and resets its symbols before showing symbol
    /// tsir at position 0.
    /// </summary>
    protected void ChangeSparkleSymbol(SlotSymbolController ssc, int tsir)
    {
        ssc.transform.Find("INNER").GetComponent<MayanChiefSlotSymbolController>().currentSymbolIndex = -1;
        ssc.transform.Find("INNER").GetComponent<MayanChiefSlotSymbolController>().ResetSymbols();
        ssc.transform.Find("INNER").GetComponent<MayanChiefSlotSymbolController>().SetSymbol(tsir, 0);
    }

    /// <summary>
    /// Highlights each scatter reel's SHIP in turn with a rising numbered orchestral hit, waits a
    /// second, then fades each SHIP transition. Skip or a newer result stops the sequence.
    /// </summary>
    public IEnumerator CycleBonusSymbols(ISpinResult spinResult)
    {
        CalculateOffset(spinResult);
        var possibleScatterPayWins =
            (spinResult as RichesDaikokuProgressiveSlotsModels.SpinResult).PossibleScatterPayWin;

        SlotReel[] bonusSymbols = null;

        // Only the first scatter win is used, so a non-null array must have at least one entry.
        if (possibleScatterPayWins != null)
        {
            bonusSymbols =
                GetBonusSymbolsFromOutcome(
                    ((RichesDaikokuProgressiveSlotsModels.SpinResult) spinResult).PossibleScatterPayWin[0]);
        }

        if (bonusSymbols != null)
        {
            for (var j = 0; j < bonusSymbols.Count(); j++)
            {
                if (Skip)
                {
                    yield break;
                }

                if (mostRecentResult == spinResult)
                {
                    bonusSymbols[j].FullReelAnimationGO.transform.Find("SHIP/ShipHighlight").gameObject.SetActive(true);

                    // The sound number follows the SHIP's order: the first plays ScatterOrchHit01,
                    // the second 02.
                    SoundManager.GetInstance().PlaySoundEffect("main", "audio/garvetra_ScatterOrchHit0" + (j + 1), 0.5f);

                    yield return new WaitForSeconds(OPENING_ANIMATION_DELAY);

                    bonusSymbols[j].FullReelAnimationGO.transform.Find("SHIP/ShipHighlight").gameObject.SetActive(false);
                }
            }
        }

        yield return new WaitForSeconds(1f);

        // Clears every highlight after the pause, including any left on if the first loop stopped
        // on a newer result.
        if (bonusSymbols != null)
        {
            for (var j = 0; j < bonusSymbols.Count(); j++)
            {
                bonusSymbols[j].FullReelAnimationGO.transform.Find("SHIP/ShipHighlight").gameObject.SetActive(false);
            }
        }

        if (bonusSymbols != null)
        {
            for (var i = 0; i < bonusSymbols.Count(); i++)
            {
                if (Skip)
                {
                    yield break;
                }

                if (mostRecentResult == spinResult)
                {
                    bonusSymbols[i].FullReelAnimationGO.transform.Find("SHIP/SymbolTransition")
                        .gameObject.SetActive(true);

                    symbolsFading.Add(bonusSymbols[i].FullReelAnimationGO.transform.Find("SHIP/SymbolTransition")
                        .gameObject);
                    coroutainer.StartCoroutine(
                        FadeSymbol(bonusSymbols[i].FullReelAnimationGO.transform.Find("SHIP/SymbolTransition")
                            .gameObject));
                }
            }
        }
    }

    /// <summary>
    /// Builds the list of scatter reels by taking every third entry of ReelRowsContributing,
    /// starting at 0, and using the reel index in that entry's first element.
    /// </summary>
    SlotReel[] GetBonusSymbolsFromOutcome(RichesDaikokuProgressiveSlotsModels.PossibleScatterPayWin possibleScatterPayWin)
    {
        var slotReels = new List<SlotReel>();

        for (var i = 0;
                i < possibleScatterPayWin.ReelRowsContributing.Count();
                i = i + 3)
        {
            slotReels
                .Add(SlotReels[possibleScatterPayWin.ReelRowsContributing[i][0]]);
        }

        return slotReels.ToArray();
    }

    /// <summary>
    /// Loops over the sparkle paylines. If there is a scatter win, its summary message is shown
    /// first, and after that the payline highlights.
    /// </summary>
    protected virtual IEnumerator
        CycleSparklePaylines(RichesDaikokuProgressiveSlotsModels.SpinResult spinResult)
    {
        var loopedOnce = false;

        var possibleScatterWin = spinResult.PossibleScatterPayWin;

        // Set before the early exits, so the flag stays true even when nothing is shown.
        cyclePayLines = true;

        if (spinResult.SparklePLW.Count() == 0 && !spinResult.PossibleScatterPayWin.Any())
        {
            yield break;
        }

        if (blockingBonusInProgress)
        {
            yield break;
        }

        var plwIndex = 0;

        var showBonusSymbols = true;

        while (cyclePayLines && !Skip)
        {
            // The scatter message stays on screen while there are no sparkle lines. With sparkle
            // lines it is shown once and then the payline branch runs. Without them the loop ends
            // after the message unless a celebration is still playing, in which case the message
            // repeats every second.
            if (possibleScatterWin != null && possibleScatterWin.Length > 0 && showBonusSymbols)
            {
                if (spinResult.SparklePLW.Count() > 0)
                {
                    showBonusSymbols = false;
                }
                else if (!celebrationsPlaying)
                {
                    cyclePayLines = false;
                }

                if (!popsicle.IsOpen())
                {
                    // The shown win is the regular payout plus all sparkle payouts: 500 with
                    // sparkle lines of 200 and 100 shows Win: 800.
                    var Total = spinResult.TotalPayout;
                    for (var i = 0; i < spinResult.SparklePLW.Length; i = i + 3)
                    {
                        Total += spinResult.SparklePLW[i + 1];
                    }

                    popsicle.SetMessage("Win: " + Util.formatNumber(Total) + "   Scatter Pays " + Util.formatNumber(possibleScatterWin[0].Chips) );
                }

                yield return new WaitForSeconds(1f);
            }
            else
            {
                var paylineIndex = (int)spinResult.SparklePLW[plwIndex];
                var paylinePayout = spinResult.SparklePLW[plwIndex + 1];
                var mask = (int)spinResult.SparklePLW[plwIndex + 2];

                var slotsPaylines = GameManager.GetInstance().GetMetaData().GetSlotPaylines();
                // A payline missing from the metadata is skipped without drawing, but the index
                // still advances below.
                if (slotsPaylines != null && slotsPaylines[paylineIndex] != null)
                {
                    var payLineYValues = slotsPaylines[paylineIndex];

                    for (var i = 0; i < payLineYValues.Count; i++)
                    {
                        if (mask % 2 == 1)
                        {
                            if (SlotReels[i].FullReelAnimationGO.activeInHierarchy)
                            {
                                GameObject symbolObj = null;

                                if (SlotReels[i].FullReelAnimationGO.GetComponent<SlotSymbolController>().GetActiveSymbol().name == "MAN")
                                {
                                    symbolObj = SlotReels[i].FullReelAnimationGO.GetComponent<SlotSymbolController>()
                                        .GetActiveSymbol().transform.Find("SymbolTransition").gameObject;

                                    symbolsFading.Add(symbolObj);
                                    coroutainer.StartCoroutine(FadeSymbol(symbolObj));
                                }
                                else if (SlotReels[i].getSymbolByLocation(payLineYValues[i])!= null)
                                {
                                    symbolObj = SlotReels[i].getSymbolByLocation(payLineYValues[i])
                                        .GetComponent<SlotSymbolController>().GetActiveSymbol();

                                    if (symbolObj.GetComponent<MayanChiefSlotSymbolController>())
                                    {
                                        var hiddenSymbol = symbolObj.GetComponent<MayanChiefSlotSymbolController>()
                                            .GetActiveSymbol();
                                        symbolsFading.Add(hiddenSymbol);
                                        coroutainer.StartCoroutine(FadeSymbol(hiddenSymbol));
                                    }
                                    else
                                    {
                                        symbolsFading.Add(symbolObj);
                                        coroutainer.StartCoroutine(FadeSymbol(symbolObj));
                                    }
                                }
                            }
                            else if (SlotReels[i].getSymbolByLocation(payLineYValues[i]) != null)
                            {
                                var symbolObj = SlotReels[i].getSymbolByLocation(payLineYValues[i])
                                    .GetComponent<SlotSymbolController>().GetActiveSymbol();

                                if (symbolObj.GetComponent<MayanChiefSlotSymbolController>())
                                {
                                    var hiddenSymbol =
                                        symbolObj.GetComponent<MayanChiefSlotSymbolController>().GetActiveSymbol();
                                    symbolsFading.Add(hiddenSymbol);
                                    coroutainer.StartCoroutine(FadeSymbol(hiddenSymbol));
                                }
                                else
                                {
                                    symbolsFading.Add(symbolObj);
                                    coroutainer.StartCoroutine(FadeSymbol(symbolObj));
                                }
                            }

                            mask -= 1;
                        }

                        // When the loop ends every mask bit has been shifted out, so the mask
                        // passed to DrawPayline is the leftover value.
                        mask = mask / 2;
                    }

                    var Total = spinResult.TotalPayout;
                    for (var i = 0; i < spinResult.SparklePLW.Length; i = i + 3)
                    {
                        Total += spinResult.SparklePLW[i + 1];
                    }

                    yield return coroutainer.StartCoroutine(
                        DrawPayline(Total, paylineIndex, paylinePayout, mask, spinResult));
                    yield return new WaitForSeconds(2f);
                }

                // Moves to the next triple only when this result is still the latest; loopedOnce
                // records that the index has passed the end once.
                if (mostRecentResult == spinResult)
                {
                    HidePayline(paylineIndex);
                    plwIndex += 3;

                    if (!loopedOnce)
                    {
                        loopedOnce = plwIndex >= spinResult.SparklePLW.Length;
                    }

                    // Without a scatter win and outside free spins and continuing auto spin, or
                    // while a celebration plays, the index wraps and lines cycle until stopped.
                    // Otherwise the cycle ends after one full pass.
                    if ((possibleScatterWin == null && (!CurrentSpinController.IsFreeSpinMode() && (!CurrentSpinController.IsAutoSpinMode() || CurrentSpinController.WillExitAutoSpinMode()))) || celebrationsPlaying)
                    {
                        plwIndex %= spinResult.SparklePLW.Length;
                    }
                    else if (loopedOnce)
                    {
                        {
                            cyclePayLines = false;
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Cycles regular paylines one at a time, fading the winning symbols, showing the total and
    /// drawing the line, with a 2 second hold per line.
    /// </summary>
    protected override IEnumerator CyclePaylines(
        SlotModels.SpinResult spinResult)
    {
        var loopedOnce = false;

        // Nothing to cycle when there are no lines or a newer result has replaced this one.
        if (spinResult.PLW.Count() == 0 || mostRecentResult != spinResult)
        {
            yield break;
        }

        var plwIndex = 0;

        while (cyclePayLines && !Skip)
            {
            var paylineIndex = (int) spinResult.PLW[plwIndex];
            var paylinePayout = spinResult.PLW[plwIndex + 1];
            var mask = (int) spinResult.PLW[plwIndex + 2];

            var slotsPaylines = GameManager.GetInstance().GetMetaData().GetSlotPaylines();
            if (slotsPaylines != null && slotsPaylines[paylineIndex] != null)
            {
                var payLineYValues = slotsPaylines[paylineIndex];

                if (mostRecentResult == spinResult)
                {
                    for (var i = 0; i < payLineYValues.Count; i++)
                    {
                        if (mask % 2 == 1)
                        {
                            if (SlotReels[i].getSymbolByLocation(payLineYValues[i]))
                            {
                                var symbolObj = SlotReels[i].getSymbolByLocation(payLineYValues[i])
                                    .GetComponent<SlotSymbolController>().GetActiveSymbol();

                                if (symbolObj.GetComponent<MayanChiefSlotSymbolController>())
                                {
                                    var hiddenSymbol =
                                        symbolObj.GetComponent<MayanChiefSlotSymbolController>().GetActiveSymbol();
                                    symbolsFading.Add(hiddenSymbol);
                                    coroutainer.StartCoroutine(FadeSymbol(hiddenSymbol));
                                }
                                else
                                {
                                    symbolsFading.Add(symbolObj);
                                    coroutainer.StartCoroutine(FadeSymbol(symbolObj));
                                }
                            }

                            mask -= 1;
                        }

                        mask = mask / 2;
                    }

                    long normalPaylines = 0;
                    for (var i = 0; i < spinResult.PLW.Length; i = i + 3)
                    {
                        normalPaylines += spinResult.PLW[i + 1];
                    }

                    // The popsicle shows the sum of all line payouts, not just the line being
                    // drawn.
                    popsicle.SetMessage("Win: " + Util.formatNumber(normalPaylines));
                    yield return coroutainer.StartCoroutine(DrawPayline(normalPaylines, paylineIndex, paylinePayout, mask,
                        spinResult));
                }

                yield return new WaitForSeconds(2f);
            }

            if (mostRecentResult == spinResult)
            {
                HidePayline(paylineIndex);
                plwIndex += 3;

                if (!loopedOnce)
                {
                    loopedOnce = plwIndex >= spinResult.PLW.Length;
                }

                // Lines keep wrapping when no bonus game follows, no sparkle happened, and play is
                // not in free spins or continuing auto spin, and also while a celebration plays.
                // Otherwise one pass runs and the cycle stops.
                if ((!this.SpinCompleteHandler.willEnterBonusGame && !SparkleHappened) && (!CurrentSpinController.IsFreeSpinMode() && (!CurrentSpinController.IsAutoSpinMode() || CurrentSpinController.WillExitAutoSpinMode())) || celebrationsPlaying)
                {
                    plwIndex %= spinResult.PLW.Length;
                }
                else if (loopedOnce)
                {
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

    /// <summary>
    /// Stops the reels left to right, waits for them, then applies the first possible nudge per
    /// reel and waits again. A nudge adds a one second hold.
    /// </summary>
    public override IEnumerator StopSpin(int[][] reelsBySymbolIndex, ISpinResult spinResult)
    {
        bool nudgeHappened = false;
        RepackReelSymbols(ref spinResult);

        // A transform remap sets every reel symbol's INNER layer to the remap's second value
        // before the reels stop, so INNER symbols land already transformed.
        if (((RichesDaikokuProgressiveSlotsModels.SpinResult) spinResult).TransformSymbolRemaps.Count() > 0)
        {
            var TSIR = ((RichesDaikokuProgressiveSlotsModels.SpinResult) spinResult).TransformSymbolRemaps;

            foreach (var slotReel in this.slotReels)
            {
                foreach (var symbols in slotReel.symbolControllers)
                {
                    ChangeSparkleSymbol(symbols, TSIR[1]);
                }
            }
        }

        for (int i = 0; i < this.slotReels.Length; i++)
        {
            var sr = (RichesDaikokuProgressiveSlotReel) this.slotReels[i];
            // Each reel's stop runs on its own and reports through OnSpinStopped; the next reel
            // starts stopping after the controller's VariableReelStopTime.
            StartCoroutine(
                sr.StopSpin(reelsBySymbolIndex[i],
                    OnSpinStopped)
            );
            SendStopAlert(i, reelsBySymbolIndex);
            yield return new WaitForSeconds(CurrentSpinController.VariableReelStopTime);
        }

        yield return StartCoroutine(WaitForReelSpinCompletion());

        var PlaySound = true;
        for (int i = 0; i < this.slotReels.Length; i++)
        {
            SlotReel sr = this.slotReels[i];
            List<int> tmp = reelsBySymbolIndex[i].ToList();
            LinkedList<int> symbolQueue = new LinkedList<int>();
            foreach (var reel in tmp)
            {
                symbolQueue.AddLast(reel);
            }

            // Only the first nudge entry is applied. Above data nudges the reel down and below
            // data nudges it up, each only when that reel's array is non-empty.
            if (
                ((RichesDaikokuProgressiveSlotsModels.SpinResult) spinResult).PossibleNudge.Count > 0)
            {
                var ReelsBySymbolIndexAbove = ((RichesDaikokuProgressiveSlotsModels.SpinResult) spinResult)
                    .PossibleNudge.First()
                    .ReelsBySymbolIndexAbove;

                var ReelsBySymbolIndexBelow = ((RichesDaikokuProgressiveSlotsModels.SpinResult) spinResult)
                    .PossibleNudge.First()
                    .ReelsBySymbolIndexBelow;

                if (ReelsBySymbolIndexAbove != null)
                {
                    var ReelBySymbolIndexAbove = ((RichesDaikokuProgressiveSlotsModels.SpinResult) spinResult)
                        .PossibleNudge.First()
                        .ReelsBySymbolIndexAbove[i];

                    if (ReelBySymbolIndexAbove.Length > 0)
                    {
                        nudgeHappened = true;
                        // PlaySound makes the latch sound play once per stop however many reels
                        // nudge.
                        if (PlaySound)
                        {
                            SoundManager.GetInstance().PlaySoundEffect(ConfigManager.Config.GetBundleForGame("RichesDaikokuProgressive"), SoundList.Daikoku_latch);
                            PlaySound = false;
                        }
                       
                        StartCoroutine(sr.NudgeDownToVisibleIndices(ReelBySymbolIndexAbove));
                    }
                }

                if (ReelsBySymbolIndexBelow != null)
                {
                    var ReelBySymbolIndexBelow = ((RichesDaikokuProgressiveSlotsModels.SpinResult) spinResult)
                        .PossibleNudge.First()
                        .ReelsBySymbolIndexBelow[i];

                    if (ReelBySymbolIndexBelow.Length > 0)
                    {
                        nudgeHappened = true;
                        if (PlaySound)
                        {
                            SoundManager.GetInstance().PlaySoundEffect(ConfigManager.Config.GetBundleForGame("RichesDaikokuProgressive"), SoundList.Daikoku_latch);
                            PlaySound = false;
                        }

                        StartCoroutine(sr.NudgeUpToVisibleIndices(ReelBySymbolIndexBelow));
                    }
                }
            }
        }

        // Waits again so nudge movement finishes before the caller moves on.
        yield return StartCoroutine(WaitForReelSpinCompletion());
        
        if (nudgeHappened)
        {
           yield return new WaitForSeconds(1f);       
        }
    }

    /// <summary>
    /// Applies the first sparkle nudge to each reel, then reveals the first sparkle remap as
    /// full-reel symbols. After a pause, it also writes that symbol into the reel's visible cells.
    /// </summary>
    public IEnumerator SparkleAnimation(ISpinResult spinResult)
    {
        var sparkle = ((RichesDaikokuProgressiveSlotsModels.SpinResult) spinResult).PossibleSparkleTransformSymbolRemaps;

        for (var i = 0; i < slotReels.Length; i++)
        {
            SlotReel sr = this.slotReels[i];

            // Nudges here are started without waiting; the reveal below waits for reel completion
            // before its timed pauses.
            if (
               ((RichesDaikokuProgressiveSlotsModels.SpinResult) spinResult).PossibleSparkleNudge.Count > 0)
            {
                var ReelsBySymbolIndexAbove = ((RichesDaikokuProgressiveSlotsModels.SpinResult) spinResult)
                    .PossibleSparkleNudge.First()
                    .ReelsBySymbolIndexAbove;

                var ReelsBySymbolIndexBelow = ((RichesDaikokuProgressiveSlotsModels.SpinResult) spinResult)
                    .PossibleSparkleNudge.First()
                    .ReelsBySymbolIndexBelow;

                if (ReelsBySymbolIndexAbove != null)
                {
                    var ReelBySymbolIndexAbove = ((RichesDaikokuProgressiveSlotsModels.SpinResult) spinResult)
                        .PossibleSparkleNudge.First()
                        .ReelsBySymbolIndexAbove[i];

                    if (ReelBySymbolIndexAbove.Length > 0)
                    {
                        StartCoroutine(sr.NudgeDownToVisibleIndices(ReelBySymbolIndexAbove));
                    }
                }

                if (ReelsBySymbolIndexBelow != null)
                {
                    var ReelBySymbolIndexBelow =
                        ((RichesDaikokuProgressiveSlotsModels.SpinResult) spinResult)
                        .PossibleSparkleNudge.First()
                        .ReelsBySymbolIndexBelow[i];

                    if (ReelBySymbolIndexBelow.Length > 0)
                    {
                        StartCoroutine(sr.NudgeUpToVisibleIndices(ReelBySymbolIndexBelow));
                    }
                }
            }
        }

        if (sparkle.Any())
        {
            SoundManager.GetInstance().PlaySoundEffect(ConfigManager.Config.GetBundleForGame("RichesDaikokuProgressive"), SoundList.Daikoku_Reveal, 0.5f);
            // The background track fades down while the reveal plays.
            StartCoroutine(SoundManager.GetInstance().FadeSoundEffect(SoundList.Daikoku_BgmFg, 0, 1));
            for (var i = 0; i < slotReels.Length; i++)
            {
                SlotReel sr = this.slotReels[i];

                // Only reels with a remap entry get the full-reel animation, set to the entry's
                // first value.
                if (sparkle.First().ElementAt(i).Count() > 0)
                {
                    sr.SetFullReelAnimationActive(true, String.Empty);
                    sr.FullReelAnimationGO.GetComponent<SlotSymbolController>().SetSymbol(
                        sparkle.First().ElementAt(i)[0], 0);
                }
            }

            yield return StartCoroutine(WaitForReelSpinCompletion());

            yield return new WaitForSeconds(1.3f);

            for (var i = 0; i < slotReels.Length; i++)
            {
                // Entries whose first value is 11 keep their visible cells; other entries
                // overwrite every visible symbol on the reel with that value at position -2.
                if (sparkle.First().ElementAt(i).Count() > 0 && sparkle.First().ElementAt(i)[0] != 11)
                {
                    foreach (var vSymbol in SlotReels[i].getVisibleSymbols())
                    {
                        vSymbol.GetComponent<SlotSymbolController>().SetSymbol(
                            sparkle.First().ElementAt(i)[0], -2);
                    }
                }
            }

            yield return new WaitForSeconds(1.8f);
        }
    }

    public override void HandleBonusHighlights(ISpinResult spinResult)
    {
    }

    /// <summary>
    /// Resets the board after payline display. It stops coroutainer, ends the FX groups, hides
    /// full-reel animations, shows the visible symbols, and restores full alpha and the Idle state
    /// on every faded symbol before clearing the list.
    /// </summary>
    public override IEnumerator KillPaylineCycle()
    {
        // Stopped first so the FX-stop coroutines started next on the same coroutainer are not cut
        // off.
        coroutainer.StopAllCoroutines();

        coroutainer.StartCoroutine(FxManager.Instance.StopFXGroup("WinCelebrations"));
        coroutainer.StartCoroutine(FxManager.Instance.StopFXGroup("ReelsFX"));

        foreach (var slotReel in SlotReels)
        {
            slotReel.SetFullReelAnimationActive(false, String.Empty);

            foreach (var symbol in slotReel.getVisibleSymbols())
            {
                symbol.SetActive(true);
            }
        }

        foreach (var sym in symbolsFading)
        {
            // tk2d sprites and Unity sprite renderers use different alpha helpers; objects with
            // neither are left as they are.
            if (sym.GetComponent<tk2dSprite>() != null)
            {
                tk2dSpriteUtils.AlphaTo(sym.GetComponent<tk2dSprite>(), 1f);
            }
            else if (sym.GetComponent<SpriteRenderer>() != null)
            {
                UnitySpriteUtils.AlphaTo(sym.GetComponent<SpriteRenderer>(), 1f);
            }

            ;

            if (sym.GetComponent<Animator>() != null)
            {
                sym.GetComponent<Animator>().Play("Idle");
            }

            ;
        }

        symbolsFading.Clear();
        Base_SlotsSubView_KillPaylineCycle();

        yield return null;
    }

    /// <summary>
    /// cyclePayLines must be true before CyclePaylines starts, since its loop runs only while the
    /// flag is set.
    /// </summary>
    protected override IEnumerator SpinResultHelper(ISpinResult spinResult)
    {
        cyclePayLines = true;

        yield return StartCoroutine(CyclePaylines(spinResult as SlotModels.SpinResult));
    }

    /// <summary>
    /// Sparkle paylines are not cycled on a spin that won the progressive. The enumerator is stored
    /// so the kill path can stop it.
    /// </summary>
    public IEnumerator StartSparklePaylineCycle(ISpinResult spinResult)
    {
        if (!MetaControllers.GetInstance().ProgressiveController.progressiveWonOnSpin())
        {
            cyclePayLines = true;

            SparkleCyclePaylineIE = this.CycleSparklePaylines(spinResult as RichesDaikokuProgressiveSlotsModels.SpinResult);
            yield return StartCoroutine(SparkleCyclePaylineIE);
        }
    }

    /// <summary>
    /// Sets Skip, stops the FX groups and restores faded symbols to full alpha and Idle, then
    /// disables the spin button. Unlike KillPaylineCycle it leaves symbolsFading filled and
    /// coroutainer running.
    /// </summary>
    public void FastForward()
    {
        Skip = true;

        coroutainer.StartCoroutine(FxManager.Instance.StopFXGroup("WinCelebrations"));
        coroutainer.StartCoroutine(FxManager.Instance.StopFXGroup("ReelsFX"));

        foreach (GameObject vSymbol in symbolsFading)
        {

            if (vSymbol.GetComponent<tk2dSprite>() != null)
            {
                tk2dSpriteUtils.AlphaTo(vSymbol.GetComponent<tk2dSprite>(), 1f);
            }
            else if (vSymbol.GetComponent<SpriteRenderer>() != null)
            {
                UnitySpriteUtils.AlphaTo(vSymbol.GetComponent<SpriteRenderer>(), 1f);
            }

            ;

            if (vSymbol.GetComponent<Animator>() != null)
            {
                vSymbol.GetComponent<Animator>().Play("Idle");
            }

            ;
        }

        this.spinButton.SetButtonEnabled(false);
    }

    /// <summary>
    /// True when the symbol name at index contains CASTLE; index must be valid for
    /// symbolsAtIndexPosition.
    /// </summary>
    public bool
        IsBonus(int index)
    {
        string symbol = symbolsAtIndexPosition[index];
        if (symbol.Contains("CASTLE"))
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// For each triggered instant free-spins component, locks the popsicle, plays the scatter
    /// sequence, then shows the free-spin plaque with the awarded count before skip is enabled
    /// again.
    /// </summary>
    public override IEnumerator ShowBonusTriggeredAnims(ISpinResult spinResult)
    {
        foreach (var component in spinResult.BonusComponents)
        {
            if (component is InstantFreeSpinsSpinResult && ((SlotsBonusComponent)component).HasTriggered())
            {
                GetPopsicle().Lock();

                var fsComponent = (InstantFreeSpinsSpinResult) component;

                //show symbol animations
                cyclePayLines = true;
                yield return StartCoroutine(CycleBonusSymbols(spinResult));

                yield return coroutainer.StartCoroutine(ShowFSPlaque(fsComponent.FreeSpinsTriggerInstant.NumFreeSpins));

                EnableSkip();
            }
        }
    }

    /// <summary>
    /// Shows the free-spin dialog with the child of FreeSpinsText named after the awarded count, so
    /// 10 spins turns on a child named "10". The plaque hides after 2.4 seconds, and nothing is
    /// shown when Skip is set.
    /// </summary>
    public override IEnumerator ShowFSPlaque(int freeSpinsAwarded)
    {
        if (!Skip)
        {
            SoundManager.GetInstance().PlaySoundEffect("main", SoundList.garvetra_FeatureTrigger, 0.5f);
            FreeSpinsDialog.SetActive(true);
            FreeSpinsText.transform.Find(freeSpinsAwarded.ToString()).gameObject.SetActive(true);
            yield return new WaitForSeconds(2.4f);
            HideFSPlaque();
        }
    }

    /// <summary>
    /// Null checks let this run before BuildGameView has found the dialog, as SkipButtonPressed may
    /// call it at any time.
    /// </summary>
    public override void HideFSPlaque()
    {
        if (FreeSpinsText != null)
        {
            foreach (Transform child in FreeSpinsText.transform)
            {
                child.gameObject.SetActive(false);
            }
        }

        if (FreeSpinsDialog != null)
        {
            FreeSpinsDialog.SetActive(false);
        }
    }

    /// <summary>
    /// Clearing cyclePayLines ends both cycle loops at their next check; the stored enumerators are
    /// also stopped directly.
    /// </summary>
    public override void Base_SlotsSubView_KillPaylineCycle()
    {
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
