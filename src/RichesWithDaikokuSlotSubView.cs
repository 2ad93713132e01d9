/*
 * Runs a five-reel slot game's view. PrepareView loads the background (mpf) and the FxCoroutainer
 * component (coroutainer) from asset bundles, builds the reels and symbol prefabs, and picks a
 * normal or a free-spin spin controller from the recovered state. StopSpin stops the reels in
 * order, applies symbol remaps, and plays nudges. Public coroutines then show payline, sparkle,
 * scatter and bonus wins by fading winning symbols, drawing paylines and starting flyoffs. These
 * coroutines share the Skip flag, cyclePayLines, celebrationsPlaying, the symbolsFading list and
 * the coroutainer component. KillPaylineCycle and FastForward undo their effects, so PrepareView
 * must finish before any of them run.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DorveRo.MyVegas.Mobile.Network.Models.Games;
using DorveRo.MyVegas.Mobile.Network.Models.Games.Slots.Components.InstantFreeSpinsModel;
using DorveRo.MyVegas.Mobile.Network.Models.Games.Garvetra;
using UnityEngine;
using RichesWithDaikokuGameModels = DorveRo.MyVegas.Mobile.Network.Models.Games.Garvetra.RichesWithDaikokuGameModels;
using RichesWithDaikokuSlotsModels = DorveRo.MyVegas.Mobile.Network.Models.Games.Garvetra.RichesWithDaikokuSlotsModels;
using SlotsModels = DorveRo.MyVegas.Mobile.Network.Models.Games.SlotsModels;

public class RichesWithDaikokuSlotSubView : SlotsSubView {
    /// <summary>
    /// Cleared at every spin start. While it is true, CyclePaylines ends after one full pass over
    /// the lines instead of wrapping around.
    /// </summary>
    public bool                                 SparkleHappened        = false;

    // constants
    const float                                 OPENING_ANIMATION_DELAY = 0.25f;
    /// <summary>
    /// NumReels returns this value, and AvailableSymbolsPerReel has one row per reel, so both must
    /// change together.
    /// </summary>
    const int                                   NUMBER_OF_REELS         = 5;
    const int                                   SYMBOLS_PER_REEL        = 13;
    /// <summary>
    /// Returned by SymbolHeight and passed to CreateReel for every reel in BuildSlotReels.
    /// </summary>
    const float                                 SYMBOL_HEIGHT           = 280f;

    // controllers
    private IEnumerator                         SparkleCyclePaylineIE;

    // trigger counters
    private int                                 sparkleSymbolsFound     = 0;

    /// <summary>
    /// Populates a list of all required AssetBundle dependency names to play the Game.
    /// </summary>
    public override List<string> GetBundleDependencies() {
        // Starts from the base class list and appends "main", the two common bundles and this
        // game's own bundle, looked up by its name.
        List<string> dependencies = base.GetBundleDependencies();
        dependencies.AddRange(new List<string>(new string[] { "main", SlotsConfig.BUNDLE_COMMON_GARVETRA, SlotsConfig.BUNDLE_COMMON_SYMBOLS, ConfigManager.Config.GetBundleForGame("RichesWithDaikoku") }));
        return dependencies;
    }

    // abstract methods to be defined in created subclasses of SlotsSubView

    /// <summary>
    /// Sets up respective member variables for each reel's possible visible symbols
    /// and the complete list of available symbols explicit to THIS SlotStripSubView.
    /// </summary>
    protected override void SetupAvailableSymbolsPerReel() {
        // One row per reel, indexed by reel number. BuildSlotReels passes row i to reel i. All
        // five rows hold the same eleven names.
        AvailableSymbolsPerReel = new string[][] {
            new string[] { "NINE", "TEN", "J", "Q", "K", "A", "FAN", "GAVEL", "CAT", "TREASURE", "MAN" },
            new string[] { "NINE", "TEN", "J", "Q", "K", "A", "FAN", "GAVEL", "CAT", "TREASURE", "MAN" },
            new string[] { "NINE", "TEN", "J", "Q", "K", "A", "FAN", "GAVEL", "CAT", "TREASURE", "MAN" },
            new string[] { "NINE", "TEN", "J", "Q", "K", "A", "FAN", "GAVEL", "CAT", "TREASURE", "MAN" },
            new string[] { "NINE", "TEN", "J", "Q", "K", "A", "FAN", "GAVEL", "CAT", "TREASURE", "MAN" }
        };

        // These five symbols are passed as majors to the five-of-a-kind effect in
        // ShowAllPaylineWin and ShowAllSparklePaylineWin.
        majors = new List<string>{"FAN", "GAVEL", "CAT", "TREASURE", "MAN"};
        
        // Every symbol is listed here. BuildSlotReels hands SingularSymbolIndices to each reel
        // strip through SetSingles.
        SingularSymbols = new string[] {"NINE", "TEN", "J", "Q", "K", "A", "FAN", "GAVEL", "CAT", "TREASURE", "MAN"};
    }

    /// <summary>
    /// The Game's string name.
    /// Used in many configuration steps including naming prefabs, methods, messages, etc.
    /// </summary>
    public override string GameName() {
        // This literal name is also written out directly in several GetBundleForGame calls in this
        // class, so renaming the game means changing those calls as well.
        return "RichesWithDaikoku";
    }

    /// <summary>
    /// Number of reels for Game, to be used in all operations and loops.
    /// </summary>
    protected override int NumReels () {
        return NUMBER_OF_REELS;
    }

    /// <summary>
    /// Height in unity units of each symbol in the game board. For a generic 3x3 slot, the total
    /// height in units for the combined 3-row height on each reel (plus inner separator space) will be
    /// SymbolHeight() * 3.
    /// </summary>
    public override float SymbolHeight() {
        return SYMBOL_HEIGHT;
    }

    // event handler methods

    /// <summary>
    /// Describe what should be done when the spin starts.
    /// </summary>
    public override void OnSpinStart() {
        // Resetting Skip here keeps a skip from the last spin from cutting this spin's win cycles
        // short. Clearing SparkleHappened lets CyclePaylines loop again.
        Skip               = false;
        SparkleHappened    = false;
    }

    /// <summary>
    /// Detail game specific impact like spin stop sounds.
    /// </summary>
    public override void OnSpinStopped(int index, List<int> symbolIndicies, float delayTime) {
        // Turns the landed symbol indices into names through symbolsAtIndexPosition. An index
        // outside that list throws.
        List<string> symbolNames = symbolIndicies.Select(x => symbolsAtIndexPosition[x]).ToList();
        
        // Pans the reel sound by reel index. For example, (-0.5 + index/4) * 2 gives -1 for reel
        // 0, 0 for reel 2 and +1 for reel 4, so the formula assumes indices 0 to 4.
        SoundManager.GetInstance().GetComponent<AudioSource>().panStereo = (-0.5f + ((float)index / 4)) * 2;

        // StopSpin starts the reel stops in order from reel 0, so resetting the count on reel 0
        // limits it to the current spin.
        if (index == 0) {
            sparkleSymbolsFound = 0;
        }

        // won't sparkle
        bool sparkle = true;
        // A reel counts as sparkling only if every landed name is "INNER". The first other name
        // clears the flag. An empty index list leaves it true.
        foreach (string symbolName in symbolNames) {
            if (symbolName != "INNER") {
                sparkle = false;
                break;
            }
        }

        // won't sparkle
        if (index == 4 && sparkleSymbolsFound == 0) {
            sparkle = false;
        }

        if (sparkle) {
            // The running count becomes the suffix of the sound name. For example, the first
            // sparkling reel plays "...DASS01", the second "...DASS02" and the third "...DASS03".
            sparkleSymbolsFound++;

            // play sparkle sound
            SoundManager.GetInstance().PlaySoundEffect(ConfigManager.Config.GetBundleForGame("RichesWithDaikoku"), "Audio/Daikoku_L617MLA_SE_DASS0" + sparkleSymbolsFound, 0.3f);

            // play cymbal
            if (sparkleSymbolsFound > 2) {
                // The cymbal is layered on top from the third sparkling reel onward.
                SoundManager.GetInstance().PlaySoundEffect(ConfigManager.Config.GetBundleForGame("RichesWithDaikoku"), "Audio/Daikoku_AsiaCymbal", 0.3f);
            }
        }

        // The ordinary reel-stop sound plays for every reel, sparkling or not, after delayTime.
        SoundManager.GetInstance().PlaySoundEffect("main", SoundList.garvetra_ReelStop, 0.3f, delayTime, false, false);
    }

    /// <summary>
    /// Describes which sounds to preload in the cache for the subview.
    /// </summary>
    protected override void preloadSoundFiles() {
        // Caches win sounds 1 to 24 with two-digit names. For example, i = 7 gives
        // "audio/garvetra_Win_07" and i = 12 gives "audio/garvetra_Win_12".
        for (int i = 1; i < 25; i ++) {
            SoundManager.GetInstance().CacheSoundEffect("main", "audio/garvetra_Win_" + (i < 10 ? "0" : string.Empty) + i);
        }

        // Besides the win sounds, the reel-stop sound and both hit sounds are cached from the
        // "main" bundle so their first play does not have to load them.
        SoundManager.GetInstance().CacheSoundEffect("main", SoundList.garvetra_ReelStop);
        SoundManager.GetInstance().CacheSoundEffect("main", SoundList.garvetra_hitP1);
        SoundManager.GetInstance().CacheSoundEffect("main", SoundList.garvetra_hitP2);
    }

    /// <summary>
    /// What should be done when the spin is completed.
    /// </summary>
    public override void OnSpinComplete() {

    }

    protected override List<string> GetAdditionalGenericMessages() {
        // These messages join the generic rotation. The first one is also set directly on the
        // popsicle at the end of PrepareView.
        return new List<string> { "2 or more SHIP trigger the Feature", "Play 30 Lines. Press Spin to Play", "Bet MAX to Win More!" };
    }

    // method to construct the subview from a clean slate grid-like plane

    /// <summary>
    /// Instantiate game objects from the bundle and create the reels and all MPF layers.
    /// </summary>
    public override IEnumerator PrepareView(){
        // The cast requires this game's own metadata type. Any other type throws an
        // InvalidCastException before anything is built.
        var metaData = (RichesWithDaikokuGameModels.MetaData)GameManager.GetInstance().GetMetaData();
        SetInitialState(metaData.SlotsState);
        // Set to 45 lines here. GetSpinCost multiplies by the same literal 45, so the two must
        // stay equal.
        NUMBER_OF_PAYLINES = 45;


        // Opting for a little bit more redundancy to ensure consistent state
        // even if some knobs and switches are changed later in development.
        SetupAvailableSymbolsPerReel();

        // The lock and unlock handlers are attached before the long chain of coroutines, so events
        // raised during loading reach this view.
        EventManager.LockView     += OnLockView;
        EventManager.UnlockView   += OnUnlockView;
        // Stores the generic metadata in the base field. BuildGameView reads the "SlotsState"
        // entry from it.
        this.metaData              = GameManager.GetInstance().GetMetaData();

        // The progressive, adventure and bingo setups run one after another. Each yield waits for
        // the previous setup to finish before the next starts.
        yield return StartCoroutine(SlotsMetaControllers.GetInstance().SlotsProgressiveController.PrepareProgressiveForView(this, "prefabs/Dialogs/Meta/ProgressivePlatform/ProgressiveSubsymbol"));

        yield return StartCoroutine(SlotsMetaControllers.GetInstance().AdventureController.PrepareAdventureForView(this));

        // Need to prepare the BingoController before first spin
        yield return StartCoroutine(SlotsMetaControllers.GetInstance().BingoCtrl.PrepareBingoControllerForSlotsGameView(GameID));

        // load the game's reel strip data
        yield return StartCoroutine(LoadReelStripJsonConfig());

        // Starts with an empty looping-message list, so only the message set at the end of this
        // method is shown at first.
        GenericLoopingMessages = new List<string>();

        // instantiated prefabs from the bundle
        yield return StartCoroutine(BuildMPF());

        // One Y offset per reel, all 20 units. BuildSlotReels reads this list by reel index, so it
        // needs at least NUMBER_OF_REELS entries.
        List<float> RichesWithDaikokuReelYOffsets = new List<float>();
        RichesWithDaikokuReelYOffsets.Add(20);
        RichesWithDaikokuReelYOffsets.Add(20);
        RichesWithDaikokuReelYOffsets.Add(20);
        RichesWithDaikokuReelYOffsets.Add(20);
        RichesWithDaikokuReelYOffsets.Add(20);

        // if the slots view includes animations versus just the single MPF pass to game view
        yield return StartCoroutine(BuildGameView(mpf.transform, reelsXOffset - 50f, reelsYOffset, 350f, RichesWithDaikokuReelYOffsets));

        // call the Slots Meta Controller's method to create the spin button in the game view
        yield return StartCoroutine(CreateSpinButton("main", "Prefabs/Widgets/SpinButton"));

        // assign spin controllers and callbacks for the job
        InitializeSpinControllers(metaData.SlotsState);

        // Activation has to follow InitializeSpinControllers, which builds the SpinControllers
        // list that this call works on.
        ActivateSpinControllers();
        SetInitialMPFScale();

        popsicle.SetMessage("2 or more SHIP trigger the Feature");

        // Called last, after the reels, the spin button and the controllers all exist.
        InitializationHasCompleted();
    }

    public override long GetSpinCost()
    {
        // Cost is the wager per line times the 45 paylines. For example, 100 per line gives a spin
        // cost of 4,500.
        return popsicle.GetWagerPerLine() * 45;
    }

    /// <summary>
    /// Helper method to create spin controllers for the game and perform any setup needed.
    /// Subclasses of SlotsSubView can customize this by referencing the current SlotState object.
    /// </summary>
    public override void InitializeSpinControllers(DorveRo.MyVegas.Mobile.Network.Models.Games.SlotsModels.State slotsState) {
        // setup controllers
        SpinControllers = new List<ISpinController>();

        // Both controllers are added to SpinControllers. The normal controller is current unless
        // the recovered state still has free spins.
        var nsSpinCtrl      = AddSpinController<RichesWithDaikokuSlotsSpinController>(slotsState);
        var bgfsSpinCtrl    = AddSpinController<RichesWithDaikokuFreeSpinController>(slotsState);

        // modifications for state recovery into freespins
        this.CurrentSpinController = nsSpinCtrl;
        // A recovered state whose free-spin entry has spins remaining resumes in free spins. The
        // button then shows the remaining count from entry 0.
        if (slotsState.FreeSpinState != null && slotsState.FreeSpinState.Length > 0 && slotsState.FreeSpinState[0].NumRemainingFreeSpins > 0) {
            this.CurrentSpinController = bgfsSpinCtrl;
            spinButton.SetTypeText("FREE");
            spinButton.SetSpinText("SPINS");
            spinButton.SetAmount(slotsState.FreeSpinState[0].NumRemainingFreeSpins);
        }

        // The handler is added as a component and given this view. CyclePaylines casts
        // SpinCompleteHandler back to this type to call BonusTriggered.
        var spinCompleteHandler = gameObject.AddComponent<RichesWithDaikokuSpinCompleteHandler>();
        spinCompleteHandler.Initialize(this);
        this.SpinCompleteHandler = spinCompleteHandler;
    }

    /// <summary>
    /// Tween the game view window into its map position and play any opening animations and sounds.
    /// </summary>
    public override IEnumerator PlayOpeningAnimation() {
        // The MPF reaches its proper scale first. A short delay follows, and only then do the base
        // reel and symbol animations begin.
        yield return StartCoroutine(AnimateMPFToProperScale());

        // this will delay the opening animations for the Reels and Symbols we want
        yield return new WaitForSeconds(OPENING_ANIMATION_DELAY);

        yield return StartCoroutine(Base_SlotsSubView_PlayOpeningAnimation());
    }

    /// <summary>
    /// Trigger the paytable in the appropriate bundle using the DialogManager.
    /// </summary>
    public override void ShowPaytable()
    {
        // Opens the paytable prefab from this game's bundle. The callback is empty, so nothing
        // happens when the dialog is created.
        DialogManager.GetInstance().ShowDialogInAssetBundle(ConfigManager.Config.GetBundleForGame(GameID), "prefabs/Paytable/PaytableDialog", delegate (Dialog d) {
        }, DialogManager.DialogTagEnum.None);
    }

    /// <summary>
    /// Will be injected into MPF and passed to the ISpinControllers which will check this on each callback opportunity.
    /// </summary>
    public override void SkipButtonPressed() {
        // Skip is disabled first so it cannot fire twice. Setting Skip then makes every payline
        // and bonus loop here leave at its next check.
        DisableSkip();
        Skip = true;

        // previous rollup not ending because rollup event fires when state is switched from StateSpinBegin 
        if ((((RichesWithDaikokuSlotsModels.SpinResult)mostRecentResult).TotalPayout > 0
            || ((RichesWithDaikokuSlotsModels.SpinResult)mostRecentResult).SparklePLW.Any())) {
            // The chip display is refreshed when the last result paid anything or had sparkle
            // lines. The casts require mostRecentResult to be this game's result type.
            EventManager.OnUpdateChipDisplay(true, true);
        }

        HideFSPlaque();

        // Both modes start the controller's skip choreography. Only normal mode first raises
        // OnSpinComplete(false).
        if (CurrentSpinController.IsFreeSpinMode())
        {
            StartCoroutine(CurrentSpinController.SkipCoreography());
        }
        else
        {
            SlotsEventManager.OnSpinComplete(false);
            StartCoroutine(CurrentSpinController.SkipCoreography());
        }
        
        // Turns off the highlight effect under each reel's full-reel symbol. The lookup by path
        // needs that child to exist on every reel.
        foreach (var reel in slotReels) {
            reel.transform.Find("FullReelSymbol(Clone)/SymbolHighlightEffectCM").gameObject.SetActive(false);
        }

        // Runs as a coroutine, so faded symbols are restored and the cycles stopped after this
        // method returns.
        StartCoroutine(KillPaylineCycle());
    }

    /// <summary>
    /// Called after the spin controller tells the subview the session is complete/freespins were awarded.
    /// </summary>
    public override IEnumerator PlayClosingAnimation() {
        // The current mode decides which concrete controller type the cast expects before that
        // controller's coroutines are stopped.
        if (!(this.CurrentSpinController.IsFreeSpinMode())) {
            (this.CurrentSpinController as RichesWithDaikokuSlotsSpinController).StopAllCoroutines();
        } else {
            (this.CurrentSpinController as RichesWithDaikokuFreeSpinController).StopAllCoroutines();
        }

        // Both FX groups are stopped and awaited on coroutainer before it is stopped.
        yield return coroutainer.StartCoroutine(FxManager.Instance.StopFXGroup("WinCelebrations"));
        yield return coroutainer.StartCoroutine(FxManager.Instance.StopFXGroup("ReelsFX"));

        // Stopping coroutainer afterwards ends any fades and payline draws still running. The
        // one-frame yield lets that take effect before the base closing animation.
        coroutainer.StopAllCoroutines();
        yield return null;

        yield return Base_SubViewController_PlayClosingAnimation();
    }


    // [SUB VIEW OBJECTS AND CONSTRUCTION] -----------------------------------------------------------------------------------------------------------------------------------------------

	protected IEnumerator BuildMPF() {
        // The callback places the background at middle-center with z -50 and adds it to
        // viewObjects.
        yield return AssetBundleManager.GetAssetFromBundle(ConfigManager.Config.GetBundleForGame(GameID), "prefabs/Slots/MPF/RichesWithDaikokuSlotsBG", delegate (GameObject prefab) {
        	mpf = InstantiateAndAnchorPrefab(prefab, NinePointAnchor.Location.MiddleCenter, new Vector3(0f, 0f, -50f));
        	viewObjects.Add(mpf);

			// Fades, payline draws and FX stops all run on this component later on, so every
			// method that uses coroutainer needs BuildMPF to have run first.
			coroutainer = mpf.AddComponent<FxCoroutainer>();
        });
    }

    protected override IEnumerator BuildGameView (Transform subViewRenderPlaneParent, float xOffset, float yOffset, float reelXSpacing = -657.0f, List<float> specificReelYOffsets = null)
    {
        yield return StartCoroutine(Base_SlotsSubView_BuildGameView(subViewRenderPlaneParent, xOffset, yOffset, reelSpacing, specificReelYOffsets));
        // Uses the same recovery test as InitializeSpinControllers. With free spins remaining on
        // entry 0, the popsicle is hidden and the free-spin visuals are turned on.
        var slotsState = (SlotsModels.State)metaData.GetState("SlotsState");

        if (slotsState.FreeSpinState != null && slotsState.FreeSpinState.Length > 0 && slotsState.FreeSpinState[0].NumRemainingFreeSpins > 0) {
            popsicle.gameObject.SetActive(false);
            ToggleFreeSpins(true);
        }

        // Both objects are found by path under the MPF. ShowFSPlaque and HideFSPlaque work on
        // them.
        FreeSpinsDialog = mpf.transform.Find("FreeSpinsDialog").gameObject;
        FreeSpinsText = FreeSpinsDialog.transform.Find("DialogAnchor/FreeSpinsNum").gameObject;

        // The accumulator is set up with the player's current loyalty balance and availability as
        // soon as it is created.
        yield return StartCoroutine(AccumulatorFactory.CreateLoyaltyAccumulator(sidebarController, delegate (GameObject accumulator) {
            loyaltyAccumulator = accumulator.GetComponent<LoyaltyBarAccumulator>();
            loyaltyAccumulator.Setup(PlayerProgressManager.GetInstance().loyaltyAccumulatorBalance, PlayerProgressManager.GetInstance().loyaltyIsAvailable);
        }, true));

        // Sets the payline type used when paylines are drawn.
        payLineToUse = typeof(ChinaMysteryPayLine);

        // The five-of-a-kind prefab is stored for the RichesWithDaikokuFiveOfAKind effects created
        // in the win display methods.
        yield return AssetBundleManager.GetAssetFromBundle(SlotsConfig.BUNDLE_COMMON_GARVETRA, "FX/FiveOfAKindEffect", delegate (GameObject prefab) {
            m_fiveOfAKindFXPrefab = prefab;
        });
    }

    protected override IEnumerator BuildSlotReels (int numberOfReels, float xOffset, float yOffset, SlotsModels.State slotsState, string slotSymbolPrefab = "prefabs/Slots/Reels/SlotSymbol", int[][] recoveredReelsBySymbolIndex = null, float reelXSpacing = -657.0f, List<float> specificReelYOffsets = null)
    {
        // Fixes the spacing at 346 units. For example, with xOffset 0, reel 0 sits at x 15 and
        // reel 4 at x 15 + 4 × 346 = 1399.
        reelSpacing = 346.0f;
        GameObject symbolPrefab = null;

        // The template is a live instance. Symbol copies are parented under it, and it is
        // destroyed once every reel has been created from it.
        yield return AssetBundleManager.GetAssetFromBundle(ConfigManager.Config.GetBundleForGame(GameID), slotSymbolPrefab, delegate (GameObject go) {
            symbolPrefab = (GameObject)UnityEngine.Object.Instantiate(go);
        });

        // build generic symbols to pass into symbol controller
        foreach (string symbol in CommonSymbols) {
            // Each common symbol gets its own copy of the background prefab, which becomes that
            // symbol's child.
            GameObject bgTmp = null;

            yield return AssetBundleManager.GetAssetFromBundle(ConfigManager.Config.GetBundleForGame(GameID), "prefabs/Slots/Reels/BG", delegate (GameObject go) {
                bgTmp = (GameObject)UnityEngine.Object.Instantiate(go);
            });

            // The copy takes the prefab's name instead of Unity's "(Clone)" suffix. Checks by
            // name, such as comparing to "MAN", rely on the plain name.
            yield return AssetBundleManager.GetAssetFromBundle(SlotsConfig.BUNDLE_COMMON_SYMBOLS, symbol, delegate (GameObject prefab) {
                GameObject go    = (GameObject)UnityEngine.Object.Instantiate(prefab);
                go.name          = prefab.name;
                go.transform.parent         = symbolPrefab.transform;
                go.transform.localPosition  = new Vector3(0f, 0f, 0f);
                go.transform.localScale     = new Vector3(1f, 1f, 1f);
                go.SetActive(false);

                // The background becomes the symbol's child at z 1, placing it behind the symbol
                // sprite.
                bgTmp.transform.parent          = go.transform;
                bgTmp.transform.localPosition   = new Vector3(0f, 0f, 1f); // background moves behind the symbol sprite

                // create inner symbol
                GameObject inner    = (GameObject)UnityEngine.Object.Instantiate(go);
                // Instantiate copies the whole hierarchy, so the inner copy carries its own
                // background. It goes under the template's "INNER" child and stays hidden.
                inner.name = go.name;

                inner.transform.parent          = symbolPrefab.transform.Find("INNER");
                inner.transform.localPosition   = new Vector3(0f, 0f, 1f);
                inner.transform.localScale      = new Vector3(1f, 1f, 1f);
                inner.SetActive(false);
            });
        }

        // Symbol group indices are found before the layouts are repacked.
        FindSymbolGroupIndices(slotsState);

        int[][] reelSymbols;

        // A recovered layout is repacked when one is given. Otherwise the layout comes from the
        // slots state.
        if (recoveredReelsBySymbolIndex != null) {
            reelSymbols = RepackReelSymbols(ref recoveredReelsBySymbolIndex, ref slotsState);
        }
        else {
            reelSymbols = RepackReelSymbols(ref slotsState);
        }

        // MAN is the only symbol that finishes in front of the reels.
        // SetSymbolsThatFinishInFrontOfReels applies this to each reel.
        List<string> LargeSymbols = new List<string>(new string[] { "MAN" });

        // Each reel receives its own copy of symbolsAtIndexPosition.
        List<string> symbols        = new List<string>(symbolsAtIndexPosition);
        for (int reelIndex = 0; reelIndex < numberOfReels; reelIndex ++) {
            GameObject swGo			= new GameObject("SlotReel-" + reelIndex);
            swGo.transform.parent		= viewAnchors.middleCenter.transform;
            // X follows the spacing formula above. Y adds the offset for this reel, so
            // specificReelYOffsets must not be null.
            swGo.transform.localPosition		= new Vector3(xOffset + 15f + (reelIndex * reelSpacing), yOffset + specificReelYOffsets[reelIndex], 0f);

            SlotReel sr                     = swGo.AddComponent<RichesWithDaikokuSlotReel>();
            // Every reel starts reading its strip at Offset_ReelResultIndex.
            sr.SetReelStripReadIndexStart(Offset_ReelResultIndex);
            slotReels[reelIndex]            = sr;

            // Strips are looked up by the names "Reel0" to "Reel4", which the loaded strip config
            // must contain.
            ReelStrip reel_strip        = ReelStrips.GetStripByName("Reel" + (reelIndex.ToString()));
            reel_strip.SetSingles(SingularSymbolIndices);

            sr.CreateReel(this, symbolPrefab, symbols, reelSymbols[reelIndex].Length, reelIndex, SymbolHeight(), AvailableSymbolsPerReel[reelIndex], reelSymbols[reelIndex], reel_strip, specificReelYOffsets[reelIndex], 256f, 300f);
            // Each reel moves one unit further along -z than the one before, so reel 4 ends four
            // units from reel 0.
            sr.transform.position += new Vector3(0f, 0f, -reelIndex);

            foreach (var symbol in sr.symbolControllers) {
                // Every symbol's "INNER" child must carry a MayanChiefSlotSymbolController. It is
                // set up with the same symbol list and sizes as the reel.
                symbol.transform.Find("INNER").GetComponent<MayanChiefSlotSymbolController>().Initialize(symbols, 1, 256f, 300f);
            }

            sr.SetSymbolsThatFinishInFrontOfReels(LargeSymbols);
            viewObjects.Add(swGo);
        }

        // This second pass runs after all reels exist. It loads each reel's full-reel symbol, sets
        // up its controller and hides it.
        for (int i = 0; i < numberOfReels; i ++) {
            yield return StartCoroutine(slotReels[i].GetFullReelAnimation(ConfigManager.Config.GetBundleForGame(GameID), "FX/FullReelSymbol", 0, -50));
            slotReels[i].FullReelAnimationGO.GetComponent<SlotSymbolController>().Initialize(symbols, 1, 256f, 300f);
            // GetComponentInChildren checks the object itself first, so this call returns the
            // full-reel object's own Transform and deactivates that object.
            slotReels[i].FullReelAnimationGO.GetComponentInChildren<Transform>().gameObject.SetActive(false);
        }

        UnityEngine.Object.Destroy(symbolPrefab);
    }

    // CUSTOM POPSICLE CONTENT CYCLER METHODS WILL BE RESOLVED ON THE SPECIFIC SUBVIEW'S SIDE

    /// <summary>
    /// Service the win celebrations given awards.
    /// </summary>
    protected override IEnumerator AllPaylineLevelCelebration(string level, long totalWinnings) {

        // The claim ID decides at the end whether chips are claimed or the display is simply
        // refreshed.
        int claimID         = ChipMeter.instance.AddClaim(totalWinnings);

        bool playerFreeSpinOrAutoSpin = (CurrentSpinController.IsFreeSpinMode() || CurrentSpinController.IsAutoSpinMode()) ? true : false;
		GarvetraWinCelebrations celeb  = new GarvetraWinCelebrations(level, totalWinnings, playerFreeSpinOrAutoSpin, claimID, true);

        celeb.winDialogPrefab = mpf.transform.Find("WinDialog").gameObject;

		// celebrationsPlaying stays true while the celebration FX runs. Both cycle loops keep
		// wrapping while it is set.
		celebrationsPlaying = true;
        yield return FxManager.Instance.SpawnFX(celeb, "WinCelebrations");

        celebrationsPlaying = false;

		// A claim ID of int.MinValue leads to a plain refresh of the chip display. Any other ID
		// claims its chips.
		if (claimID == int.MinValue) {
			EventManager.OnUpdateChipDisplay(true, true);
		} else {
			EventManager.OnClaimChips(claimID);
		}

		// In auto-spin mode that keeps running, setting Skip cuts the rest of the win display
		// short.
		if (CurrentSpinController.IsAutoSpinMode() && CurrentSpinController.WillExitAutoSpinMode() == false)
		{
			Skip = true;
		}
    }

    /// <summary>
    /// Whether a free spins bonus was triggered in the SPIN.
    /// </summary>
    public bool isBonusTriggered(ISpinResult spinResult)
	{
		// Returns true at the first instant free-spins component that has triggered. An empty
		// component list returns false.
		foreach (ISlotsModelComponent component in spinResult.BonusComponents)
		{
			if (component is InstantFreeSpinsSpinResult && ((SlotsBonusComponent)component).HasTriggered())
			{
				return true;
			}
		}
		return false;
	}

    /// <summary>
    /// Show all pay paylines that were won in the SPIN.
    /// </summary>
    public override IEnumerator ShowAllPaylineWin(ISpinResult spinResult) {
        RichesWithDaikokuSlotsModels.SpinResult tmpSpinResult = spinResult as RichesWithDaikokuSlotsModels.SpinResult;

        // Arrays are references, so the remap below writes into the spin result's own layout.
        int[][] reelsBySymbolIndex  = tmpSpinResult.ReelsBySymbolIndex;
        // The remap works as a pair. Every cell equal to element 0 becomes element 1. For example,
        // {3, 7} turns each 3 into 7.
        if (spinResult.ReelsBySymbolIndex.Any() && tmpSpinResult.TransformSymbolRemaps.Any()) {
            for (int reelIndex = 0; reelIndex < reelsBySymbolIndex.Length; reelIndex ++) {
                for (int symbolIndex = 0; symbolIndex < reelsBySymbolIndex[reelIndex].Length; symbolIndex ++) {
                    if (reelsBySymbolIndex[reelIndex][symbolIndex] == tmpSpinResult.TransformSymbolRemaps[0]) {
                        reelsBySymbolIndex[reelIndex][symbolIndex] = tmpSpinResult.TransformSymbolRemaps[1];
                    }
                }
            }
        }

        // The effect receives mostRecentResult's line wins together with the remapped layout. It
        // is then polled every frame until the ReelsFX group stops.
        RichesWithDaikokuFiveOfAKind fx = new RichesWithDaikokuFiveOfAKind (mostRecentResult.PLW, reelsBySymbolIndex, m_fiveOfAKindFXPrefab, majors, symbolsAtIndexPosition, slotReels, "MAN");
        FxManager.Instance.SpawnFX(fx, "ReelsFX");

        while (FxManager.Instance.FXGroupIsRunning("ReelsFX")) {
            yield return null;
        }

        // Cleanup is started without waiting, so the line loop below begins right away.
        if (fx != null) {
            StartCoroutine(fx.CleanUp());
        }

        // PLW is a flat list of triples: payline index, payout and reel mask. The loop steps by
        // three and stops early once Skip is set.
        for (int plwIndex = 0; plwIndex < spinResult.PLW.Length && !Skip;) {
            int paylineIndex            = (int)(spinResult.PLW[plwIndex]);
            int mask                    = (int)(spinResult.PLW[plwIndex + 2]);

            List<int> payLineYValues    = GameManager.GetInstance().GetMetaData().GetSlotPaylines()[paylineIndex];
            if (mostRecentResult == spinResult) {
                for (int i = 0; i < payLineYValues.Count; i++) {
                    // The mask is read bit by bit, one per reel. For example, mask 11 (binary
                    // 1011) picks reels 0, 1 and 3: odd gives reel 0, then 5, then 2 (even), then
                    // 1.
                    if (mask % 2 == 1 && slotReels[i].getSymbolByLocation(payLineYValues[i])) {
                        GameObject symbolObj = slotReels[i].getSymbolByLocation(payLineYValues[i]).GetComponent<SlotSymbolController>().GetActiveSymbol();

                        // In free spins a winning MAN moves every visible symbol on its reel to z
                        // 0. The full-reel object is set to MAN and the secondary reel animation
                        // is switched on.
                        if (CurrentSpinController is RichesWithDaikokuFreeSpinController && symbolObj.name == "MAN") {
                            foreach (var visibleSymbol in slotReels[i].getVisibleSymbols()) {
                                Transform symbolTransform = visibleSymbol.GetComponent<SlotSymbolController>().transform;
                                symbolTransform.localPosition = new Vector3(symbolTransform.localPosition.x, symbolTransform.localPosition.y, 0f);
                            }

                            slotReels[i].FullReelAnimationGO.GetComponent<SlotSymbolController>().SetSymbol(symbolsAtIndexPosition.IndexOf("MAN"), 0);
                            (slotReels[i] as RichesWithDaikokuSlotReel).SetSecondarySunReelAnimationActive(true);
                        }

                        // For a layered symbol, its inner active symbol is faded instead of the
                        // wrapper. Every faded object goes into symbolsFading so it can be made
                        // visible again later.
                        if (symbolObj.GetComponent<MayanChiefSlotSymbolController>()) {
                            GameObject hiddenSymbol = symbolObj.GetComponent<MayanChiefSlotSymbolController>().GetActiveSymbol();
                            symbolsFading.Add(hiddenSymbol);
                            coroutainer.StartCoroutine (FadeSymbol (hiddenSymbol));
                        }
                        else {
                            symbolsFading.Add(symbolObj);
                            coroutainer.StartCoroutine (FadeSymbol (symbolObj));
                        }

                        mask --;
                    }

                    mask            /= 2;
                }
            }

            plwIndex += 3;
        }

        if (Skip) {
            yield break;
        }

        // Adds up the middle value of each triple. For example, PLW {2, 50, 31, 7, 20, 3} gives a
        // flyoff of 70.
        long normalPaylines = 0;
        for (int i = 0; i < spinResult.PLW.Length; i += 3) {
            normalPaylines += spinResult.PLW[i + 1];
        }

        // The flyoff is started without waiting. The 2.5 s wait holds the display.
        StartCoroutine(ShowWinFlyoff(normalPaylines));

        yield return new WaitForSeconds(2.5f);
    }

    public IEnumerator ShowAllSparklePaylineWin(RichesWithDaikokuSlotsModels.SpinResult spinResult) {
        // Like the normal remap, this writes straight into the result's layout array.
        int[][] sparkleReelsBySymbolIndex = spinResult.ReelsBySymbolIndex;
        // Only the first remap entry is used. It holds one list per reel, and a reel whose list is
        // not empty has every row set to that list's first index. The row count comes from reel 0.
        if (spinResult.PossibleSparkleTransformSymbolRemaps.Any()) {
            for (int reelIndex = 0; reelIndex < sparkleReelsBySymbolIndex.Count(); reelIndex ++) {
                if (spinResult.PossibleSparkleTransformSymbolRemaps.First().ElementAt(reelIndex).Count() > 0) {
                    for (int symbolIndex = 0; symbolIndex < sparkleReelsBySymbolIndex[0].Count(); symbolIndex ++) {
                        sparkleReelsBySymbolIndex[reelIndex][symbolIndex] = spinResult.PossibleSparkleTransformSymbolRemaps.First().ElementAt(reelIndex)[0];
                    }
                }
            }
        }

        // The effect gets the sparkle line wins and the sparkle layout instead of the normal ones.
        RichesWithDaikokuFiveOfAKind fx = new RichesWithDaikokuFiveOfAKind (spinResult.SparklePLW, sparkleReelsBySymbolIndex, m_fiveOfAKindFXPrefab, majors, symbolsAtIndexPosition, slotReels, "MAN");
        FxManager.Instance.SpawnFX(fx, "ReelsFX");

        while (FxManager.Instance.FXGroupIsRunning("ReelsFX")) {
            yield return null;
        }

        if (fx != null) {
            StartCoroutine(fx.CleanUp());
        }

        long[] PLW                  = spinResult.SparklePLW;
        for (int plwIndex = 0; plwIndex < PLW.Length && !Skip;) {
            int paylineIndex            = (int)(PLW[plwIndex]);
            int mask                    = (int)(PLW[plwIndex + 2]);

            List<int> payLineYValues    = GameManager.GetInstance().GetMetaData().GetSlotPaylines()[paylineIndex];
            if (mostRecentResult == spinResult) {
                for (int i = 0; i < payLineYValues.Count; i++) {
                    if (mask % 2 == 1) {
                        // While the full-reel object is shown, a MAN on it has its
                        // "SymbolTransition" child faded. Otherwise the symbol at the payline row
                        // is faded. Without the full-reel object, only the row symbol is checked.
                        if (slotReels[i].FullReelAnimationGO.activeInHierarchy) {
                            GameObject symbolObj = null;
                            if (slotReels[i].FullReelAnimationGO.GetComponent<SlotSymbolController>().GetActiveSymbol().name == "MAN") {
                                symbolObj = slotReels[i].FullReelAnimationGO.GetComponent<SlotSymbolController>().GetActiveSymbol().transform.Find("SymbolTransition").gameObject;
                                symbolsFading.Add(symbolObj);
                                coroutainer.StartCoroutine (FadeSymbol (symbolObj));
                            }
                            else if (slotReels[i].getSymbolByLocation(payLineYValues[i]) != null) {
                                symbolObj = slotReels[i].getSymbolByLocation(payLineYValues[i]).GetComponent<SlotSymbolController>().GetActiveSymbol();
                                if (symbolObj.GetComponent<MayanChiefSlotSymbolController>()) {
                                    GameObject hiddenSymbol = symbolObj.GetComponent<MayanChiefSlotSymbolController>().GetActiveSymbol();
                                    symbolsFading.Add(hiddenSymbol);
                                    coroutainer.StartCoroutine (FadeSymbol (hiddenSymbol));
                                }
                                else {
                                    symbolsFading.Add(symbolObj);
                                    coroutainer.StartCoroutine (FadeSymbol (symbolObj));
                                }
                            }
                        }
                        else if (slotReels[i].getSymbolByLocation(payLineYValues[i]) != null) {
                            GameObject symbolObj = slotReels[i].getSymbolByLocation(payLineYValues[i]).GetComponent<SlotSymbolController>().GetActiveSymbol();
                            if (symbolObj.GetComponent<MayanChiefSlotSymbolController>()) {
                                GameObject hiddenSymbol = symbolObj.GetComponent<MayanChiefSlotSymbolController>().GetActiveSymbol();
                                symbolsFading.Add(hiddenSymbol);
                                coroutainer.StartCoroutine (FadeSymbol (hiddenSymbol));
                            }
                            else {
                                symbolsFading.Add(symbolObj);
                                coroutainer.StartCoroutine (FadeSymbol (symbolObj));
                            }
                        }

                        mask --;
                    }

                    mask            /= 2;
                }
            }

            plwIndex += 3;
        }

        if (Skip) {
            yield break;
        }

        // The sparkle total adds the first scatter win's chips to the sparkle payouts (the normal
        // lines had their own flyoff).
        long normalPaylines = spinResult.PossibleScatterPayWin.Length > 0 ? spinResult.PossibleScatterPayWin[0].Chips : 0;
        // Adds each sparkle triple's payout to the scatter chips. For example, scatter 100 plus
        // sparkle payouts 40 and 60 gives a flyoff of 200.
        for (int i = 0; i < PLW.Length; i += 3) {
            normalPaylines += PLW[i + 1];
        }

        StartCoroutine(ShowWinFlyoff(normalPaylines));

        yield return new WaitForSeconds(2.5f);
    }

    protected void ChangeSparkleSymbol (SlotSymbolController ssc, int tsir) {
        // Works on the symbol's "INNER" controller. Its current index is cleared and its symbols
        // reset before it is set to tsir. StopSpin calls this for every controller when a remap
        // exists.
        ssc.transform.Find("INNER").GetComponent<MayanChiefSlotSymbolController>().currentSymbolIndex = -1;
        ssc.transform.Find("INNER").GetComponent<MayanChiefSlotSymbolController>().ResetSymbols();
        ssc.transform.Find("INNER").GetComponent<MayanChiefSlotSymbolController>().SetSymbol(tsir, 0);
    }

    /// <summary>
    /// Sequentially flash any applicable reels of scatter symbols for a second or two.
    /// </summary>
    public IEnumerator CycleBonusSymbols(ISpinResult spinResult) {
        
        // The offset is recalculated from this result before the scatter reels are looked up.
        CalculateOffset(spinResult);

        var possibleScatterPayWins  = (spinResult as RichesWithDaikokuSlotsModels.SpinResult).PossibleScatterPayWin;
        SlotReel[] bonusSymbols     = null;

        if (possibleScatterPayWins != null) {
            // Only the first scatter win decides which reels flash.
            bonusSymbols = GetBonusSymbolsFromOutcome((spinResult as RichesWithDaikokuSlotsModels.SpinResult).PossibleScatterPayWin[0]);
        }

        if (bonusSymbols != null) {
            // Each bonus reel flashes in turn for 0.25 s with a numbered hit sound: reel 0 plays
            // "...ScatterOrchHit01", reel 1 plays "...02", and so on.
            for (int i = 0; i < bonusSymbols.Count(); i++) {
                // if a skip event, hide and exit
                if (Skip) {
                    yield break;
                }

                if (mostRecentResult == spinResult) {
                    // show highlight on top of symbol
                    bonusSymbols[i].FullReelAnimationGO.transform.Find("SHIP/ShipHighlight").gameObject.SetActive(true);
                    SoundManager.GetInstance().PlaySoundEffect("main", "audio/garvetra_ScatterOrchHit0" + (i + 1), 0.5f);
                    yield return new WaitForSeconds(0.25f);
                    bonusSymbols[i].FullReelAnimationGO.transform.Find("SHIP/ShipHighlight").gameObject.SetActive(false);
                }
            }
        }

        yield return new WaitForSeconds(1f);

        // Every highlight is switched off again, including any flash that was skipped because the
        // result was no longer the latest.
        if (bonusSymbols != null) {
            for (int i = 0; i < bonusSymbols.Count(); i++) {
                bonusSymbols[i].FullReelAnimationGO.transform.Find("SHIP/ShipHighlight").gameObject.SetActive(false);
            }
        }

        // In a second pass, each ship's transition object is turned on and faded. It is added to
        // symbolsFading so that it can be restored later.
        if (bonusSymbols != null) {
            for (int i = 0; i < bonusSymbols.Count(); i++) {
                // if a skip event, hide and exit
                if (Skip) {
                    yield break;
                }

                if (mostRecentResult == spinResult) {
                    // turn on transition to result symbol
                    bonusSymbols[i].FullReelAnimationGO.transform.Find("SHIP/SymbolTransition").gameObject.SetActive(true);
                    symbolsFading.Add(bonusSymbols[i].FullReelAnimationGO.transform.Find("SHIP/SymbolTransition").gameObject);
                    coroutainer.StartCoroutine (FadeSymbol (bonusSymbols[i].FullReelAnimationGO.transform.Find("SHIP/SymbolTransition").gameObject));
                }
            }
        }
    }

    private SlotReel[] GetBonusSymbolsFromOutcome(RichesWithDaikokuSlotsModels.PossibleScatterPayWin possibleScatterPayWin) {
        List<SlotReel> reels    = new List<SlotReel>();

        // Steps through the contributing entries three at a time and uses the first value of each
        // stepped entry as the reel index. For example, six entries give the reels named in
        // entries 0 and 3.
        for (int reelIndex = 0; reelIndex < possibleScatterPayWin.ReelRowsContributing.Count(); reelIndex += 3) {
            reels.Add(SlotReels[possibleScatterPayWin.ReelRowsContributing[reelIndex][0]]);
        }

        return reels.ToArray();
    }

    /// <summary>
    /// At the end of the REEL land animation, show sparkle wins. This will switch on/off in a cycle during a SPIN and additionally stop at the BONUS state.
    /// </summary>
    protected virtual IEnumerator CycleSparklePaylines(RichesWithDaikokuSlotsModels.SpinResult spinResult) {
        bool loopedOnce                                                         = false;
        RichesWithDaikokuSlotsModels.PossibleScatterPayWin[] possibleScatterWin = spinResult.PossibleScatterPayWin;
        // Set on entry so the loop starts. Base_SlotsSubView_KillPaylineCycle clears it to end the
        // loop from outside.
        cyclePayLines                                                           = true;

        // Exits at once when there are no sparkle lines and no scatter win. The Any call needs
        // PossibleScatterPayWin to be non-null.
        if (spinResult.SparklePLW.Count() == 0 && !spinResult.PossibleScatterPayWin.Any()) {
            yield break;
        }

        if (blockingBonusInProgress) {
            yield break;
        }

        int plwIndex = 0;
        bool showBonusSymbols = true;

        while (cyclePayLines && !Skip) {
            // Shows the scatter message first. If sparkle lines exist, it is shown once before the
            // lines. Without them it repeats every second until celebrations stop, then the loop
            // ends.
            if (possibleScatterWin != null && possibleScatterWin.Length > 0 && showBonusSymbols) {
                if (spinResult.SparklePLW.Count() > 0) {
                    showBonusSymbols = false;
                }
                else if (this.celebrationsPlaying == false) {
                    cyclePayLines = false;
                }

                // simultaneous but persistent: display a STATIC info dialog
                if (!GetPopsicle().IsOpen())
                {
                    // The popsicle total is the base payout plus all sparkle payouts. For example,
                    // 100 + 40 + 60 = 200.
                    long Total = spinResult.TotalPayout;
                    for (int i = 0; i < spinResult.SparklePLW.Length; i += 3)
                    {
                        Total += spinResult.SparklePLW[i + 1];
                    }

                    popsicle.SetMessage("Win: " + Util.formatNumber(Total) + "   Scatter Pays " + Util.formatNumber(possibleScatterWin [0].Chips));
                }

                yield return new WaitForSeconds(1f);
            }
            else {
                // Reads the current sparkle triple: payline index, payout and reel mask.
                int paylineIndex            = (int)(spinResult.SparklePLW[plwIndex]);
                long paylinePayout          = spinResult.SparklePLW[plwIndex + 1];
                int mask                    = (int)(spinResult.SparklePLW[plwIndex + 2]);
                List<List<int>> slotsPaylines = GameManager.GetInstance().GetMetaData().GetSlotPaylines();

                // Only null lists are guarded against. A payline index outside the list still
                // throws.
                if (slotsPaylines != null && slotsPaylines[paylineIndex] != null) {
                    List<int> payLineYValues    = slotsPaylines[paylineIndex];
                    for (int i = 0; i < payLineYValues.Count; i++) {
                        if (mask % 2 == 1) {
                            if (slotReels[i].FullReelAnimationGO.activeInHierarchy) {
                                GameObject symbolObj    = null;
                                if (slotReels[i].FullReelAnimationGO.GetComponent<SlotSymbolController>().GetActiveSymbol().name == "MAN") {
                                    symbolObj = slotReels[i].FullReelAnimationGO.GetComponent<SlotSymbolController>().GetActiveSymbol().transform.Find("SymbolTransition").gameObject;
                                    symbolsFading.Add(symbolObj);
                                    coroutainer.StartCoroutine (FadeSymbol (symbolObj));
                                }
                                else if (slotReels[i].getSymbolByLocation(payLineYValues[i]) != null) {
                                    symbolObj   = slotReels[i].getSymbolByLocation(payLineYValues[i]).GetComponent<SlotSymbolController>().GetActiveSymbol();
                                    if (symbolObj.GetComponent<MayanChiefSlotSymbolController>()) {
                                        GameObject hiddenSymbol = symbolObj.GetComponent<MayanChiefSlotSymbolController>().GetActiveSymbol();
                                        symbolsFading.Add(hiddenSymbol);
                                        coroutainer.StartCoroutine (FadeSymbol (hiddenSymbol));
                                    }
                                    else {
                                        symbolsFading.Add(symbolObj);
                                        coroutainer.StartCoroutine (FadeSymbol (symbolObj));
                                    }
                                }
                            }
                            else if (slotReels[i].getSymbolByLocation(payLineYValues[i]) != null) {
                                GameObject symbolObj    = slotReels[i].getSymbolByLocation(payLineYValues[i]).GetComponent<SlotSymbolController>().GetActiveSymbol();
                                if (symbolObj.GetComponent<MayanChiefSlotSymbolController>()) {
                                    GameObject hiddenSymbol = symbolObj.GetComponent<MayanChiefSlotSymbolController>().GetActiveSymbol();
                                    symbolsFading.Add(hiddenSymbol);
                                    coroutainer.StartCoroutine (FadeSymbol (hiddenSymbol));
                                }
                                else {
                                    symbolsFading.Add(symbolObj);
                                    coroutainer.StartCoroutine (FadeSymbol (symbolObj));
                                }
                            }


                            mask --;
                        }

                        mask                    /= 2;
                    }

                    // calculate whole payout
                    long Total = spinResult.TotalPayout;
                    for (int i = 0; i < spinResult.SparklePLW.Length; i += 3)
                    {
                        Total += spinResult.SparklePLW[i + 1];
                    }

                    // Receives the winning reel mask as read from the result.
                    yield return coroutainer.StartCoroutine(DrawPayline(Total, paylineIndex, paylinePayout, (int)(spinResult.SparklePLW[plwIndex + 2]), spinResult));
                    // Each drawn line stays on screen for 2 s before it is hidden.
                    yield return new WaitForSeconds(2);
                }

                /// enable a new recipe animation to appear at the payline location
                /// in addition to updating winstate text with amounts
                if (mostRecentResult == spinResult) {
                    // Hiding the line and moving on only happen while this result is still the
                    // latest. A stale result leaves plwIndex unchanged.
                    HidePayline(paylineIndex);

                    // paylines loop mechanism
                    plwIndex += 3;

                    // 2nd way you can exit the loop (the first is a skip being invoked)
                    if (!loopedOnce) {
                        // Becomes true once the index passes the end, marking one full pass.
                        loopedOnce  = plwIndex >= spinResult.SparklePLW.Length;
                    }

                    // Wraps around with modulo while there is no scatter win, the game is not in
                    // free spins and auto-spin is off or ending, or while celebrations play. For
                    // example, 9 values wrap 9 to 0. Otherwise the loop stops after one pass.
                    if (possibleScatterWin == null && !(this.CurrentSpinController.IsFreeSpinMode()) && (!(this.CurrentSpinController.IsAutoSpinMode()) || this.CurrentSpinController.WillExitAutoSpinMode())
                        || celebrationsPlaying)
                    {
                        plwIndex %= spinResult.SparklePLW.Length;
                    }
                    else if (loopedOnce) { //if first loop is complete (we check for this on first iteration)
                        cyclePayLines               = false;
                    }
                }
            }
        }
    }

    protected override IEnumerator CyclePaylines(SlotsModels.SpinResult spinResult) {
        bool loopedOnce = false;

		// A result with no lines, or one that is no longer the latest, shows nothing.
		if (spinResult.PLW.Count () == 0 || mostRecentResult != spinResult)
		{
			yield break;
		}

		int plwIndex = 0;
		while (cyclePayLines && !Skip){
			int paylineIndex = (int)(spinResult.PLW[plwIndex]);
			long paylinePayout = spinResult.PLW[plwIndex + 1];
			int mask = (int)(spinResult.PLW[plwIndex + 2]);

			// The payline table is fetched again on every pass, and null entries are skipped.
			List<List<int>> slotsPaylines = GameManager.GetInstance().GetMetaData().GetSlotPaylines();
			if (slotsPaylines != null && slotsPaylines[paylineIndex] != null)
			{
				List<int> payLineYValues = slotsPaylines[paylineIndex];

                // apply fade to symbol overalying fullreel animation
                if (mostRecentResult == spinResult) {
					// Uses the same mask walk and fade logic as ShowAllPaylineWin.
					for (int i = 0; i < payLineYValues.Count; i++) {
						if (mask % 2 == 1 && slotReels[i].getSymbolByLocation(payLineYValues[i])) {
							GameObject symbolObj = slotReels[i].getSymbolByLocation(payLineYValues[i]).GetComponent<SlotSymbolController>().GetActiveSymbol();
                            if (symbolObj.GetComponent<MayanChiefSlotSymbolController>()) {
                                GameObject hiddenSymbol = symbolObj.GetComponent<MayanChiefSlotSymbolController>().GetActiveSymbol();
                                symbolsFading.Add(hiddenSymbol);
                                coroutainer.StartCoroutine (FadeSymbol (hiddenSymbol));
                            }
                            else {
                                symbolsFading.Add(symbolObj);
                                coroutainer.StartCoroutine (FadeSymbol (symbolObj));
                            }

							mask --;
						}

						mask /= 2;
					}

                    // The message shows the sum of all line payouts, not only the current line's
                    // payout.
                    long normalPaylines = 0;
                    for (int i = 0; i < spinResult.PLW.Length; i += 3)
                    {
                        normalPaylines += spinResult.PLW[i + 1];
                    }

                    popsicle.SetMessage("Win: " + Util.formatNumber(normalPaylines));

					// Waits for the current line to be drawn. The 2 s hold afterwards runs even
					// when the result has gone stale.
					yield return coroutainer.StartCoroutine(DrawPayline(normalPaylines, paylineIndex, paylinePayout, (int)(spinResult.PLW[plwIndex + 2]), spinResult));
                }

                yield return new WaitForSeconds(2);
            }

			/// enable a new recipe animation to appear at the payline location
			/// in addition to updating winstate text with amounts
			if (mostRecentResult == spinResult)
			{
				HidePayline(paylineIndex);

				plwIndex += 3;

				if (!loopedOnce)
				{
					loopedOnce = plwIndex >= spinResult.PLW.Length;
				}

				// Keeps wrapping only when no bonus triggered, no sparkle happened, the game is
				// not in free spins and auto-spin is off or ending, or while celebrations play.
				// Otherwise it stops after one pass.
				if (!((RichesWithDaikokuSpinCompleteHandler)this.SpinCompleteHandler).BonusTriggered(spinResult) && this.SparkleHappened == false && !(this.CurrentSpinController.IsFreeSpinMode()) && (!(this.CurrentSpinController.IsAutoSpinMode()) || this.CurrentSpinController.WillExitAutoSpinMode())
                    || celebrationsPlaying)
				{
					plwIndex %= spinResult.PLW.Length;
				}
				else if (loopedOnce) { //if first loop is complete (we check for this on first iteration)
                    cyclePayLines = false;
				}
			}
        }
    }

    /// <summary>
    /// At the end of the REEL land animation, some data below the symbol visible slots will partially nudge (require Nudge = true in json). 
    /// For things like re-usable trigger symbols and multipliers pop seen on Kangaroo Pambo or Planet Fortune. Implement that here.
    /// </summary>
    public override void OnIndexedReelStopped(int index, List<string> symbols) {

    }
    
    /// <summary>
    /// At the end of the REEL spin, let's see if we should tween the reel as a post-action event based on bonus or scatter criteria in the spinResult.
    /// (ie showing a HIDDEN IDOL symbol on the first reel position for something like Holy Cow or Secret Santa)
    /// </summary>
    public override IEnumerator StopSpin (int[][] reelsBySymbolIndex, ISpinResult spinResult) {
        var nudgeHappened   = false;

        // The result's symbols are repacked before any reel starts to stop.
        RepackReelSymbols(ref spinResult);

        // With a remap present, every symbol controller's inner layer is set to element 1 before
        // the reels stop.
        if ((spinResult as RichesWithDaikokuSlotsModels.SpinResult).TransformSymbolRemaps.Count() > 0) {
            int[] TSIR  = (spinResult as RichesWithDaikokuSlotsModels.SpinResult).TransformSymbolRemaps;
            foreach(var reel in slotReels) {
                foreach(var symbols in reel.symbolControllers) {
                    ChangeSparkleSymbol (symbols, TSIR[1]);
                }
            }
        }

        // Reels stop from left to right, waiting VariableReelStopTime after each one. For example,
        // at 0.2 s reel 4 starts stopping 0.8 s after reel 0.
        for (int i = 0; i < slotReels.Length; i ++) {
            RichesWithDaikokuSlotReel sr    = slotReels[i] as RichesWithDaikokuSlotReel;
            StartCoroutine(sr.StopSpin(reelsBySymbolIndex[i], OnSpinStopped));

            SendStopAlert(i, reelsBySymbolIndex);

            yield return new WaitForSeconds(CurrentSpinController.VariableReelStopTime);
        }

        // The nudge step waits until every reel has landed.
        yield return StartCoroutine(WaitForReelSpinCompletion());

        // Allows only one latch sound per spin, however many reels nudge.
        var playSound   = true;
        for (int i = 0; i < slotReels.Length; i ++) {
            SlotReel sr                     = slotReels[i];
            List<int> tmp                   = reelsBySymbolIndex[i].ToList();
            LinkedList<int> symbolQueue     = new LinkedList<int>();

            foreach(int reel in tmp) {
                symbolQueue.AddLast(reel);
            }

            // Only the first nudge entry is used. For each reel i, the "above" array nudges down
            // and the "below" array nudges up. An empty array means no nudge on that reel.
            if ((spinResult as RichesWithDaikokuSlotsModels.SpinResult).PossibleNudge.Count > 0) {
                var ReelsBySymbolIndexAbove = (spinResult as RichesWithDaikokuSlotsModels.SpinResult).PossibleNudge.First().ReelsBySymbolIndexAbove;
                var ReelsBySymbolIndexBelow = (spinResult as RichesWithDaikokuSlotsModels.SpinResult).PossibleNudge.First().ReelsBySymbolIndexBelow;

                if (ReelsBySymbolIndexAbove != null) {
                    int[]   ReelBySymbolIndexAbove   = (spinResult as RichesWithDaikokuSlotsModels.SpinResult).PossibleNudge.First().ReelsBySymbolIndexAbove[i];

                    if (ReelBySymbolIndexAbove.Length > 0) {
                        nudgeHappened = true;

                        if (playSound) {
                            SoundManager.GetInstance().PlaySoundEffect(ConfigManager.Config.GetBundleForGame("RichesWithDaikoku"), SoundList.Daikoku_latch, 0.3f);
                            playSound = false;
                        }

                        // Nudges run in parallel without waiting. The wait for spin completion
                        // below collects them.
                        StartCoroutine (sr.NudgeDownToVisibleIndices(ReelBySymbolIndexAbove));
                    }
                }

                if (ReelsBySymbolIndexBelow != null) {
                    int[]   ReelBySymbolIndexBelow              = (spinResult as RichesWithDaikokuSlotsModels.SpinResult).PossibleNudge.First().ReelsBySymbolIndexBelow[i];

                    if (ReelBySymbolIndexBelow.Length > 0) {
                        nudgeHappened = true;

                        if (playSound) {
                            SoundManager.GetInstance().PlaySoundEffect(ConfigManager.Config.GetBundleForGame("RichesWithDaikoku"), SoundList.Daikoku_latch, 0.3f);
                            playSound = false;
                        }

                        StartCoroutine (sr.NudgeUpToVisibleIndices(ReelBySymbolIndexBelow));
                    }
                }
            }
        }

        yield return StartCoroutine(WaitForReelSpinCompletion());

        // An extra second is held only when some reel nudged.
        if (nudgeHappened) {
            yield return new WaitForSeconds (1f);
        }
    }

    /// <summary>
    /// Do sparkle animation.
    /// </summary>
    public IEnumerator SparkleAnimation (ISpinResult spinResult) {
        var sparkle = (spinResult as RichesWithDaikokuSlotsModels.SpinResult).PossibleSparkleTransformSymbolRemaps;

        for (int i = 0; i < slotReels.Length; i ++) {
            SlotReel sr                     = slotReels[i];

            // Uses the same per-reel nudge pattern as StopSpin, but for sparkle nudges, without
            // the latch sound and without waiting before the reveal.
            if ((spinResult as RichesWithDaikokuSlotsModels.SpinResult).PossibleSparkleNudge.Count > 0) {
                var ReelsBySymbolIndexAbove = (spinResult as RichesWithDaikokuSlotsModels.SpinResult).PossibleSparkleNudge.First().ReelsBySymbolIndexAbove;
                var ReelsBySymbolIndexBelow = (spinResult as RichesWithDaikokuSlotsModels.SpinResult).PossibleSparkleNudge.First().ReelsBySymbolIndexBelow;

                if (ReelsBySymbolIndexAbove != null) {
                    int[]   ReelBySymbolIndexAbove   = (spinResult as RichesWithDaikokuSlotsModels.SpinResult).PossibleSparkleNudge.First().ReelsBySymbolIndexAbove[i];

                    if (ReelBySymbolIndexAbove.Length > 0) {
                        StartCoroutine (sr.NudgeDownToVisibleIndices(ReelBySymbolIndexAbove));
                    }
                }

                if (ReelsBySymbolIndexBelow != null) {
                    int[]   ReelBySymbolIndexBelow    = (spinResult as RichesWithDaikokuSlotsModels.SpinResult).PossibleSparkleNudge.First().ReelsBySymbolIndexBelow[i];

                    if (ReelBySymbolIndexBelow.Length > 0) {
                        StartCoroutine (sr.NudgeUpToVisibleIndices(ReelBySymbolIndexBelow));
                    }
                }
            }
        }

        // The reveal only runs when a sparkle remap exists. It plays the reveal sound and starts a
        // fade on the Daikoku_BgmFg sound.
        if (sparkle.Any()) {
            SoundManager.GetInstance().PlaySoundEffect(ConfigManager.Config.GetBundleForGame("RichesWithDaikoku"), SoundList.Daikoku_Reveal, 0.5f);
            StartCoroutine(SoundManager.GetInstance().FadeSoundEffect(SoundList.Daikoku_BgmFg, 0, 1));

            for (int reelIndex = 0; reelIndex < slotReels.Length; reelIndex ++) {
                SlotReel sr                 = slotReels[reelIndex];
                
                // Each reel with a non-empty remap list shows its full-reel object set to that
                // list's first index.
                if (sparkle.First().ElementAt(reelIndex).Count() > 0) {
                    sr.SetFullReelAnimationActive(true, string.Empty);
                    sr.FullReelAnimationGO.GetComponent<SlotSymbolController>().SetSymbol(sparkle.First().ElementAt(reelIndex)[0], 0);
                }
            }

            yield return StartCoroutine(WaitForReelSpinCompletion());

            yield return new WaitForSeconds (1.3f);

            for (int reelIndex = 0; reelIndex < slotReels.Length; reelIndex ++) {
                // After 1.3 s, the visible symbols on those reels are also set to the remapped
                // index at position -2, except when that index is 11.
                if (sparkle.First().ElementAt(reelIndex).Count() > 0 && (sparkle.First().ElementAt(reelIndex)[0] != 11)) {
                    foreach (var vSymbol in SlotReels[reelIndex].getVisibleSymbols()) {
                        vSymbol.GetComponent<SlotSymbolController>().SetSymbol(sparkle.First().ElementAt(reelIndex)[0], -2);
                    }
                }
            }

            // Holds the revealed reels for 1.8 s before the coroutine ends.
            yield return new WaitForSeconds (1.8f);
        }
    }

    /// <summary>
    /// Bonus highlights are not used by this game.
    /// </summary>
    public override void HandleBonusHighlights(ISpinResult spinResult) {
    }

    public override IEnumerator KillPaylineCycle()
    {
        // Stopping coroutainer first ends running fades so they cannot lower alpha again after it
        // is restored below. The FX stops are started afterwards so they survive that stop.
        coroutainer.StopAllCoroutines();
        coroutainer.StartCoroutine(FxManager.Instance.StopFXGroup("WinCelebrations"));
        coroutainer.StartCoroutine(FxManager.Instance.StopFXGroup("ReelsFX"));

        // Hides every full-reel object and shows each reel's visible symbols again.
        foreach (SlotReel slotReel in this.slotReels) {
            slotReel.SetFullReelAnimationActive(false, string.Empty);

            foreach (var symbol in slotReel.getVisibleSymbols()) {
                symbol.SetActive(true);
            }
        }

        // brighten any symbols
        foreach (var sym in symbolsFading) {
            // Restores full alpha through whichever sprite type the object has, and returns any
            // animator to its "Idle" state.
            if (sym.GetComponent<tk2dSprite>() != null) {
                tk2dSpriteUtils.AlphaTo(sym.GetComponent<tk2dSprite>(), 1);
            }
            else if (sym.GetComponent<SpriteRenderer>() != null) {
                UnitySpriteUtils.AlphaTo(sym.GetComponent<SpriteRenderer>(), 1);
            }

            if (sym.GetComponent<Animator>() != null) {
                sym.GetComponent<Animator>().Play("Idle");
            }
        }
        
        // Clearing the list after restoring keeps the next restore from touching objects from an
        // earlier spin.
        symbolsFading.Clear();

        // The base part stops both cycle coroutines and clears the payline drawings and effects.
        Base_SlotsSubView_KillPaylineCycle();

        yield return null;
    }

    protected override IEnumerator SpinResultHelper(ISpinResult spinResult)
    {
        // Must be set before the cycle starts, or CyclePaylines would skip its loop.
        cyclePayLines = true;
        yield return StartCoroutine(CyclePaylines(spinResult as SlotsModels.SpinResult));
    }

    public IEnumerator StartSparklePaylineCycle(ISpinResult spinResult)
    {
        DorveRo.MyVegas.Mobile.Meta.Progressive.ProgressiveController progController = MetaControllers.GetInstance().ProgressiveController;
        // The sparkle cycle is skipped entirely when a progressive was won on this spin.
        if(!progController.progressiveWonOnSpin()) {
            cyclePayLines = true;
            // The enumerator is stored so Base_SlotsSubView_KillPaylineCycle can stop this exact
            // coroutine.
            SparkleCyclePaylineIE = CycleSparklePaylines(spinResult as RichesWithDaikokuSlotsModels.SpinResult);
            yield return StartCoroutine(SparkleCyclePaylineIE);
        }
    }

    public void FastForward ()
    {
        // Unlike KillPaylineCycle, this restores faded symbols without stopping coroutainer or
        // clearing symbolsFading. It also disables the spin button.
        Skip = true;

        coroutainer.StartCoroutine(FxManager.Instance.StopFXGroup("WinCelebrations"));
        coroutainer.StartCoroutine(FxManager.Instance.StopFXGroup("ReelsFX"));

        // brighten any symbols
        foreach (var sym in symbolsFading) {
            if (sym.GetComponent<tk2dSprite>() != null) {
                tk2dSpriteUtils.AlphaTo(sym.GetComponent<tk2dSprite>(), 1);
            }
            else if (sym.GetComponent<SpriteRenderer>() != null) {
                UnitySpriteUtils.AlphaTo(sym.GetComponent<SpriteRenderer>(), 1);
            }

            if (sym.GetComponent<Animator>() != null) {
                sym.GetComponent<Animator>().Play("Idle");
            }
        }

        spinButton.SetButtonEnabled(false);
    }

    public bool IsBonus (int index) {
        // A substring match, so any symbol name that contains "CASTLE" counts.
        string symbol = symbolsAtIndexPosition[index];

        if (symbol.Contains("CASTLE")) {
            return true;
        }

        return false;
    }

    public override IEnumerator ShowBonusTriggeredAnims(ISpinResult spinResult)
	{
		// For each triggered instant free-spins component, this locks the popsicle, flashes the
		// scatter reels, shows the plaque with the awarded count and then enables skip.
		foreach (ISlotsModelComponent component in spinResult.BonusComponents)
		{
			if (component is InstantFreeSpinsSpinResult && ((SlotsBonusComponent)component).HasTriggered())
			{
                GetPopsicle().Lock();

				InstantFreeSpinsSpinResult fsComponent = (InstantFreeSpinsSpinResult)component;

                cyclePayLines           = true;

                yield return StartCoroutine(CycleBonusSymbols(spinResult));

                yield return coroutainer.StartCoroutine(ShowFSPlaque(fsComponent.FreeSpinsTriggerInstant.NumFreeSpins));

                EnableSkip();
			}
		}
    }

    public override IEnumerator ShowFSPlaque(int freeSpinsAwarded)
    {
        // A skip in progress suppresses the plaque and its sound.
        if (Skip)
        {
            yield break;
        }

        SoundManager.GetInstance().PlaySoundEffect("main", SoundList.garvetra_FeatureTrigger, 0.5f);
        
        // The count is shown by enabling the child named after the number. For example, 10 free
        // spins enables the child "10", which must exist.
        FreeSpinsDialog.SetActive(true);

        // Update free spins num
        FreeSpinsText.transform.Find(freeSpinsAwarded.ToString()).gameObject.SetActive(true);

        // The plaque stays up for 2.4 s, then HideFSPlaque clears it.
        yield return new WaitForSeconds(2.4f);

        HideFSPlaque();
    }

    public override void HideFSPlaque() {
        // Every number child is deactivated so the next plaque shows only its own count. The null
        // checks allow this call before BuildGameView has found the objects.
        if (FreeSpinsText != null) {
            foreach (Transform child in FreeSpinsText.transform) {
                child.gameObject.SetActive(false);
            }
        }

        if (FreeSpinsDialog != null) {
            FreeSpinsDialog.SetActive(false);
        }
    }

    public override void Base_SlotsSubView_KillPaylineCycle() {
        // Clearing the flag ends both cycle loops at their next check. The stored enumerators are
        // then also stopped directly.
        cyclePayLines = false;
        
        if (CyclePaylineIE != null) {
            StopCoroutine(CyclePaylineIE);
        }

        if (SparkleCyclePaylineIE != null) {
            StopCoroutine(SparkleCyclePaylineIE);
        }
        
        ClearPayLines();

        animatedSymbols.Clear();

        EffectsManager.GetInstance<SlotsEffectsManager>().PayLineEffectsCtrller.ClearEffects();
    }
}
