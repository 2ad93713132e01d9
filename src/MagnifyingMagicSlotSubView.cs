/*
 * Configures and runs one five-reel slot game on top of SlotsSubView: it declares the game's asset
 * bundles and symbol tables, builds the background (the "mpf" object), the reels and the spin
 * controllers, and then drives what happens around each spin. During a spin, StopSpin stops the
 * reels one by one and calls OnSpinStopped for each reel, which plays the reel-stop, wild and
 * scatter sounds. After a spin, ShowAllPaylineWin, CyclePaylines and ShowBonusTriggeredAnims
 * highlight wins by fading symbols, which are recorded in symbolsFading and WildSymbolsFading.
 * KillPaylineCycle restores those symbols to full alpha and clears both lists. Most of this work
 * runs as coroutines on coroutainer, an FxCoroutainer attached to the mpf, so it can be stopped as
 * a group. PrepareView must run BuildMPF before BuildGameView, because BuildGameView looks up
 * children of the mpf.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using DorveRo.MyVegas.Mobile.Network.Models.Games.Garvetra;
using MagnifyingMagicGameModels = DorveRo.MyVegas.Mobile.Network.Models.Games.Garvetra.MagnifyingMagicGameModels;
using MagnifyingMagicSlotsModels = DorveRo.MyVegas.Mobile.Network.Models.Games.Garvetra.MagnifyingMagicSlotsModels;

/// <summary>
/// Game-specific subview; base-class hooks are overridden here, and spin state such as Skip,
/// cyclePayLines and mostRecentResult is inherited and shared with the spin controllers.
/// </summary>
public class MagnifyingMagicSlotSubView : SlotsSubView
{
    /// <summary>
    /// Pause in seconds between scaling the mpf into place and running the base opening animation.
    /// </summary>
    private const float OPENING_ANIMATION_DELAY = 0.25f;
    /// <summary>
    /// Returned by NumReels; PrepareView supplies exactly this many per-reel Y offsets, and
    /// BuildSlotReels indexes that list by reel number.
    /// </summary>
    private const int NUMBER_OF_REELS = 5;
    /// <summary>
    /// Matches the thirteen symbol names listed for each reel in SetupAvailableSymbolsPerReel.
    /// </summary>
    private const int SYMBOLS_PER_REEL = 13;
    private const float SYMBOL_HEIGHT = 235f;

    /// <summary>
    /// Symbol objects whose name contains WOMAN that ShowAllPaylineWin faded. They are kept apart
    /// from the base symbolsFading list. CyclePaylines resets them to full alpha when it ends, but
    /// only KillPaylineCycle empties the list.
    /// </summary>
    protected List<GameObject> WildSymbolsFading = new List<GameObject>();

    /// <summary>
    /// Scatter counter for the current spin; OnSpinStopped resets it on reel 0 and uses it as the
    /// numeric suffix of the next orchestra-hit clip.
    /// </summary>
    private int bonusSymbolsFound;
    /// <summary>
    /// Gate for the DOVE sound; OnSpinStopped turns it off on reels 3 and 4 when too few DOVEs
    /// landed earlier.
    /// </summary>
    private bool playBonusSymbolSound;

    /// <summary>
    /// Extends the base bundle list with the shared main, Garvetra and symbol bundles plus this
    /// game's own bundle, so all of them are available before the view is built.
    /// </summary>
    public override List<string> GetBundleDependencies()
    {
        List<string> bundleDependencies = base.GetBundleDependencies();
        bundleDependencies.AddRange(new List<string>
        {
            "main",
            SlotsConfig.BUNDLE_COMMON_GARVETRA,
            SlotsConfig.BUNDLE_COMMON_SYMBOLS,
            ConfigManager.Config.GetBundleForGame("MagnifyingMagic")
        });
        return bundleDependencies;
    }

    /// <summary>
    /// Fills three tables. Every reel gets the same thirteen symbols. majors holds WOMAN and its
    /// four full-length parts, and is later passed to the five-of-a-kind celebration.
    /// SingularSymbols repeats the thirteen base names.
    /// </summary>
    protected override void SetupAvailableSymbolsPerReel()
    {
        AvailableSymbolsPerReel = new string[][]
            {
                new string[] { "NINE", "TEN", "J", "Q", "K", "A", "WOMAN", "POCKETWATCH", "WANDANDGLOVES", "BOOK", "LOCKANDKEY", "BOTTLE", "DOVE" },
                new string[] { "NINE", "TEN", "J", "Q", "K", "A", "WOMAN", "POCKETWATCH", "WANDANDGLOVES", "BOOK", "LOCKANDKEY", "BOTTLE", "DOVE" },
                new string[] { "NINE", "TEN", "J", "Q", "K", "A", "WOMAN", "POCKETWATCH", "WANDANDGLOVES", "BOOK", "LOCKANDKEY", "BOTTLE", "DOVE" },
                new string[] { "NINE", "TEN", "J", "Q", "K", "A", "WOMAN", "POCKETWATCH", "WANDANDGLOVES", "BOOK", "LOCKANDKEY", "BOTTLE", "DOVE" },
                new string[] { "NINE", "TEN", "J", "Q", "K", "A", "WOMAN", "POCKETWATCH", "WANDANDGLOVES", "BOOK", "LOCKANDKEY", "BOTTLE", "DOVE" }
            };

        this.majors = new List<string>
            {
                "WOMAN",
                "WOMANFULLLENGTH_0",
                "WOMANFULLLENGTH_1",
                "WOMANFULLLENGTH_2",
                "WOMANFULLLENGTH_3"
            };

        SingularSymbols = new string[]
            {
                "NINE",
                "TEN",
                "J",
                "Q",
                "K",
                "A",
                "WOMAN",
                "POCKETWATCH",
                "WANDANDGLOVES",
                "BOOK",
                "LOCKANDKEY",
                "BOTTLE",
                "DOVE"
            };
    }

    public override string GameName()
    {
        return "MagnifyingMagic";
    }

    protected override int NumReels()
    {
        return NUMBER_OF_REELS;
    }

    /// <summary>
    /// This value is passed to each SlotReel as the symbol height in BuildSlotReels.
    /// </summary>
    public override float SymbolHeight()
    {
        return 185f;
    }

    /// <summary>
    /// Clears Skip at the start of every spin, because ShowAllPaylineWin, CyclePaylines and
    /// ShowFSPlaque all stop early while it is true; a skip from the previous spin would otherwise
    /// suppress this spin's display.
    /// </summary>
    public override void OnSpinStart()
    {
        this.Skip = false;
    }

    /// <summary>
    /// Per-reel stop callback that StopSpin hands to each SlotReel. It converts the stopped symbol
    /// indices into names and plays at most three sounds with the reel's delay: the wild stop, the
    /// scatter hit and the plain reel stop.
    /// </summary>
    public override void OnSpinStopped(int index, List<int> symbolIndicies, float delayTime)
    {
        IEnumerable<string> symbols = Enumerable.Select<int, string>(symbolIndicies, x => symbolsAtIndexPosition[x]);
        bool foundWild = false;

        // Reel 0 resets the scatter sequence for a new spin. The counter starts at 1 because it is
        // both the count of DOVEs heard so far plus one and the suffix of the next orchestra-hit
        // clip, so the first DOVE plays "garvetra_ScatterOrchHit01".
        if (index == 0)
        {
            bonusSymbolsFound = 1;
            playBonusSymbolSound = true;
        }

        // Trace of the gate: with no DOVE on reels 0–2 the counter is still 1, so a DOVE on reel 3
        // or 4 is silent. With one DOVE before reel 4 the counter is 2, so reel 4 is silent. With
        // DOVEs on reels 1 and 2 the counter reaches 3, so reels 3 and 4 still play "…Hit03" and
        // "…Hit04".
        if (index == 3 && bonusSymbolsFound == 1)
        {
            playBonusSymbolSound = false;
        }

        if (index == 4 && bonusSymbolsFound <= 2)
        {
            playBonusSymbolSound = false;
        }

        // True only when every stopped symbol on this reel has an underscore in its name, for
        // example a reel filled by the WOMANFULLLENGTH parts. Enumerable.All also returns true for
        // an empty list.
        Func<bool> f = () => Enumerable.All(symbols, s => s.Contains("_"));

        foundWild = f();

        if (foundWild)
        {
            SoundManager.GetInstance().PlaySoundEffect(ConfigManager.Config.GetBundleForGame("MagnifyingMagic"), SoundList.Magnifying_TriggerStop, 0.5f, delayTime, false, true, null, null);
        }

        // Contains here tests for an exact name, so only a symbol named exactly DOVE counts; the
        // counter advances only when the sound actually plays.
        if (Enumerable.Contains(symbols, "DOVE") && playBonusSymbolSound)
        {
            SoundManager.GetInstance().PlaySoundEffect("main", "audio/garvetra_ScatterOrchHit0" + bonusSymbolsFound, 0.5f, delayTime, false, true, null, null);
            bonusSymbolsFound += 1;
        }

        // The plain reel-stop sound plays for every reel, whatever else played.
        SoundManager.GetInstance().PlaySoundEffect("main", SoundList.garvetra_ReelStop, 0.3f, delayTime, false, false, null, null);
    }

    protected override void preloadSoundFiles()
    {
        // Caches win clips 1 to 24 as "garvetra_Win_01" through "garvetra_Win_24". Single digits are
        // zero-padded to match that naming.
        for (int i = 1; i < 25; i++)
        {
            // Each clip is cached from the main bundle with a null callback, so nothing waits for
            // the loads to finish.
            SoundManager.GetInstance().CacheSoundEffect("main", "audio/garvetra_Win_" + (i < 10 ? "0" : string.Empty) + i, null);
        }

        // Caches the reel-stop sound that OnSpinStopped plays on every reel, plus two hit clips.
        SoundManager.GetInstance().CacheSoundEffect("main", SoundList.garvetra_ReelStop, null);
        SoundManager.GetInstance().CacheSoundEffect("main", SoundList.garvetra_hitP1, null);
        SoundManager.GetInstance().CacheSoundEffect("main", SoundList.garvetra_hitP2, null);
    }

    public override void OnSpinComplete()
    {
    }

    /// <summary>
    /// Extra lines for the base generic message rotation, added to what the base class supplies.
    /// </summary>
    protected override List<string> GetAdditionalGenericMessages()
    {
        return new List<string>
        {
            "3 or more DOVE wins trigger the Feature",
            "Play 100 Lines. Press Spin to Play",
            "Bet MAX to Win More!"
        };
    }

    /// <summary>
    /// Order matters here. Restoring state and the symbol tables comes first. The meta controllers
    /// and reel-strip config load one after another. BuildMPF creates mpf and coroutainer.
    /// BuildGameView then parents the reels under mpf. The spin button is created before
    /// InitializeSpinControllers, which may write to it.
    /// </summary>
    public override IEnumerator PrepareView()
    {
        MagnifyingMagicGameModels.MetaData meta_data = ((MagnifyingMagicGameModels.MetaData)(GameManager.GetInstance().GetMetaData()));
        // Restores the saved slots state from the game metadata before anything is built.
        this.SetInitialState(meta_data.SlotsState);

        this.NUMBER_OF_PAYLINES = 50;
        this.SetupAvailableSymbolsPerReel();

        // Hooks the view lock/unlock events to this instance's handlers.
        EventManager.LockView += new EventManager.LockViewHandler(this.OnLockView);
        EventManager.UnlockView += new EventManager.UnlockViewHandler(this.OnUnlockView);

        this.metaData = GameManager.GetInstance().GetMetaData();

        yield return StartCoroutine(SlotsMetaControllers.GetInstance().SlotsProgressiveController.PrepareProgressiveForView(this, "prefabs/Dialogs/Meta/ProgressivePlatform/ProgressiveSubsymbol"));
        yield return StartCoroutine(SlotsMetaControllers.GetInstance().AdventureController.PrepareAdventureForView(this));
        yield return StartCoroutine(SlotsMetaControllers.GetInstance().BingoCtrl.PrepareBingoControllerForSlotsGameView(GameID));
        yield return StartCoroutine(LoadReelStripJsonConfig());

        // Starts with an empty list of generic looping messages.
        GenericLoopingMessages = new List<string>();

        yield return StartCoroutine(BuildMPF());
        // Per-reel Y offsets: the outer reels 0 and 4 sit at +20 and the three middle reels at
        // −170, 190 units lower. BuildSlotReels adds the offset for reel i to yOffset.
        List<float> MagnifyingMagicReelYOffsets = new List<float>();
        MagnifyingMagicReelYOffsets.Add(20);
        MagnifyingMagicReelYOffsets.Add(-170);
        MagnifyingMagicReelYOffsets.Add(-170);
        MagnifyingMagicReelYOffsets.Add(-170);
        MagnifyingMagicReelYOffsets.Add(20);
        yield return StartCoroutine(BuildGameView(mpf.transform, this.reelsXOffset - 30, this.reelsYOffset, 400f, MagnifyingMagicReelYOffsets));
        yield return StartCoroutine(CreateSpinButton("main", "Prefabs/Widgets/SpinButton"));
        // Must follow CreateSpinButton, because when free spins are resumed
        // InitializeSpinControllers writes the type text, spin text and amount onto spinButton.
        this.InitializeSpinControllers(meta_data.SlotsState);

        this.ActivateSpinControllers();
        this.SetInitialMPFScale();

        // Sets the initial banner message; the same text also appears in the generic message list.
        this.popsicle.SetMessage("3 or more DOVE wins trigger the Feature");

        InitializationHasCompleted();
    }

    /// <summary>
    /// A fixed 50 lines times the wager per line; for example 20 per line costs 1000.
    /// </summary>
    public override long GetSpinCost()
    {
        return popsicle.GetWagerPerLine() * 50;
    }

    /// <summary>
    /// Rebuilds the controller list with one regular-spin and one free-spin controller. The regular
    /// controller is current unless the saved state still has free spins left, so a session resumed
    /// mid-feature continues in free-spin mode. Finally, a spin-complete handler component is added
    /// to this gameObject.
    /// </summary>
    public override void InitializeSpinControllers(DorveRo.MyVegas.Mobile.Network.Models.Games.SlotsModels.State slotsState)
    {
        this.SpinControllers = new List<ISpinController>();
        MagnifyingMagicSlotsSpinController regular_mode_ctrlr = AddSpinController<MagnifyingMagicSlotsSpinController>(slotsState);
        MagnifyingMagicFreeSpinController free_mode_ctrlr = AddSpinController<MagnifyingMagicFreeSpinController>(slotsState);

        CurrentSpinController = regular_mode_ctrlr;

        // Each check guards the next: a null array, an empty array, or zero remaining spins all
        // keep regular mode.
        if (slotsState.FreeSpinState != null && slotsState.FreeSpinState.Length != 0 && slotsState.FreeSpinState[0].NumRemainingFreeSpins > 0)
        {
            CurrentSpinController = free_mode_ctrlr;
            spinButton.SetTypeText("FREE");
            spinButton.SetSpinText("SPINS");
            // The button shows "FREE" / "SPINS" with the remaining count, for example 7.
            spinButton.SetAmount(slotsState.FreeSpinState[0].NumRemainingFreeSpins);
        }

        MagnifyingMagicSpinCompleteHandler handler = gameObject.AddComponent<MagnifyingMagicSpinCompleteHandler>();
        handler.Initialize(this);
        this.SpinCompleteHandler = handler;
    }

    /// <summary>
    /// Scales the mpf into place, waits OPENING_ANIMATION_DELAY, then runs the base opening
    /// animation.
    /// </summary>
    public override IEnumerator PlayOpeningAnimation()
    {
        yield return StartCoroutine(AnimateMPFToProperScale());
        yield return new WaitForSeconds(OPENING_ANIMATION_DELAY);
        yield return StartCoroutine(Base_SlotsSubView_PlayOpeningAnimation());
    }

    public override void ShowPaytable()
    {
        // Opens the paytable prefab from this game's bundle; the close callback does nothing.
        DialogManager.GetInstance().ShowDialogInAssetBundle(ConfigManager.Config.GetBundleForGame(GameID), "prefabs/Paytable/PaytableDialog", delegate(Dialog d)
        {
            return;
        }, DialogManager.DialogTagEnum.None, null, false);
    }

    /// <summary>
    /// Ends the current presentation at once: Skip stops the payline loops, and the chip display is
    /// refreshed only if the result paid. In regular mode the spin-complete event is raised before
    /// the skip choreography starts; in free-spin mode only the choreography runs. KillPaylineCycle
    /// then restores faded symbols.
    /// </summary>
    public override void SkipButtonPressed()
    {
        this.DisableSkip();
        this.Skip = true;

        if (this.mostRecentResult.TotalPayout > 0)
        {
            EventManager.OnUpdateChipDisplay(true, true);
        }

        HideFSPlaque();

        if (CurrentSpinController.IsFreeSpinMode())
        {
            StartCoroutine(CurrentSpinController.SkipCoreography());
        }
        else
        {
            SlotsEventManager.OnSpinComplete(false);

            StartCoroutine(CurrentSpinController.SkipCoreography());
        }

        StartCoroutine(KillPaylineCycle());
    }

    public override IEnumerator PlayClosingAnimation()
    {
        // The cast must match the controller's concrete type, which the free-spin check picks;
        // both stop every coroutine running on that controller.
        if (!CurrentSpinController.IsFreeSpinMode())
        {
            ((MagnifyingMagicSlotsSpinController)CurrentSpinController).StopAllCoroutines();
        }
        else
        {
            ((MagnifyingMagicFreeSpinController)CurrentSpinController).StopAllCoroutines();
        }

        /* Stopping fx from slot */
        yield return coroutainer.StartCoroutine(FxManager.Instance.StopFXGroup("WinCelebrations"));
        yield return coroutainer.StartCoroutine(FxManager.Instance.StopFXGroup("ReelsFX"));

        // Runs after both FX groups have finished stopping, so any fades or payline draws still on
        // coroutainer are ended too.
        coroutainer.StopAllCoroutines();

        yield return null;
        // Hands off to the base view's closing animation once this view's effects are stopped.
        yield return Base_SubViewController_PlayClosingAnimation();
    }

    /// <summary>
    /// Loads the background prefab, anchors it at the centre at z −50, and registers it in
    /// viewObjects. It also attaches the FxCoroutainer that the rest of this class uses to run
    /// effect coroutines apart from the view's own.
    /// </summary>
    protected IEnumerator BuildMPF()
    {
        yield return AssetBundleManager.GetAssetFromBundle<GameObject>(
            ConfigManager.Config.GetBundleForGame(GameID),
            "prefabs/Slots/MPF/MagnifyingMagicSlotsBG",
            delegate (GameObject prefab)
            {
                this.mpf = InstantiateAndAnchorPrefab(prefab, NinePointAnchor.Location.MiddleCenter, new Vector3(0f, 0f, -50f));
                this.viewObjects.Add(this.mpf);
                this.coroutainer = this.mpf.AddComponent<FxCoroutainer>();
            }
            , false, false, false, true);
    }

    /// <summary>
    /// Runs the base build, then wires this game's extras. Note that the base call receives
    /// this.reelSpacing, not the reelXSpacing argument.
    /// </summary>
    protected override IEnumerator BuildGameView(Transform subViewRenderPlaneParent, float xOffset, float yOffset, float reelXSpacing = -657f, List<float> specificReelYOffsets = null)
    {
        yield return StartCoroutine(Base_SlotsSubView_BuildGameView(subViewRenderPlaneParent, xOffset, yOffset, this.reelSpacing, specificReelYOffsets));

        DorveRo.MyVegas.Mobile.Network.Models.Games.SlotsModels.State slotsState = ((DorveRo.MyVegas.Mobile.Network.Models.Games.SlotsModels.State)metaData.GetState("SlotsState"));

        // When the restored state has free spins left, the popsicle banner is hidden and the view
        // switches to free-spin presentation straight away.
        if (slotsState.FreeSpinState != null && slotsState.FreeSpinState.Length > 0 && slotsState.FreeSpinState[0].NumRemainingFreeSpins > 0)
        {
            this.popsicle.gameObject.SetActive(false);
            this.ToggleFreeSpins(true);
        }

        // The mpf prefab must contain FreeSpinsDialog with a DialogAnchor/FreeSpinsNum child; if
        // Find returns null, reading .gameObject throws.
        this.FreeSpinsDialog = this.mpf.transform.Find("FreeSpinsDialog").gameObject;
        this.FreeSpinsText = this.FreeSpinsDialog.transform.Find("DialogAnchor/FreeSpinsNum").gameObject;

        // Creates the loyalty accumulator in the sidebar and seeds it with the player's current
        // balance and availability.
        yield return StartCoroutine(AccumulatorFactory.CreateLoyaltyAccumulator(
            this.sidebarController,
            delegate(GameObject accumulator)
            {
                this.loyaltyAccumulator = accumulator.GetComponent<LoyaltyBarAccumulator>();
                this.loyaltyAccumulator.Setup(PlayerProgressManager.GetInstance().loyaltyAccumulatorBalance, PlayerProgressManager.GetInstance().loyaltyIsAvailable);
            }
        , true));

        // Tells the base class which payline component type to create.
        this.payLineToUse = typeof(MagnifyingMagicPayline);

        // Caches the five-of-a-kind effect prefab that ShowAllPaylineWin passes to its
        // celebration.
        yield return AssetBundleManager.GetAssetFromBundle<GameObject>(SlotsConfig.BUNDLE_COMMON_GARVETRA, "FX/FiveOfAKindEffect", delegate(GameObject prefab) { this.m_fiveOfAKindFXPrefab = prefab; }, false, false, false, true);

    }

    protected override IEnumerator BuildSlotReels(int numberOfReels, float xOffset, float yOffset, DorveRo.MyVegas.Mobile.Network.Models.Games.SlotsModels.State slotsState,
        string slotSymbolPrefab = "prefabs/Slots/Reels/SlotSymbol", int[][] recoveredReelsBySymbolIndex = null, float reelXSpacing = -657f, List<float> specificReelYOffsets = null)
    {

        // Sets the spacing used for reel positions below; reel i sits 346 units to the right of
        // reel i−1.
        this.reelSpacing = 346f;

        // A further 15-unit shift left, on top of the −30 applied in PrepareView.
        xOffset -= 15;

        GameObject symbolPrefab = null;

        // The loaded prefab is instantiated once as a template for every reel and destroyed after
        // the loop.
        yield return AssetBundleManager.GetAssetFromBundle<GameObject>(ConfigManager.Config.GetBundleForGame(GameID), slotSymbolPrefab,
            delegate (GameObject go)
            {
                symbolPrefab = (GameObject)UnityEngine.Object.Instantiate(go);
            }, false, false, false, true);

        // Symbols that SlotReel is told to finish in front of the reels: the WOMAN parts, as in
        // majors, plus DOVE.
        List<string> LargeSymbols = new List<string>();
        LargeSymbols.Add("WOMAN");
        LargeSymbols.Add("WOMANFULLLENGTH_0");
        LargeSymbols.Add("WOMANFULLLENGTH_1");
        LargeSymbols.Add("WOMANFULLLENGTH_2");
        LargeSymbols.Add("WOMANFULLLENGTH_3");
        LargeSymbols.Add("DOVE");

        FindSymbolGroupIndices(slotsState);

        int[][] reelSymbols;

        // Recovered reels, when given, are repacked together with the state; otherwise only the
        // state is used.
        if (recoveredReelsBySymbolIndex != null)
        {
            reelSymbols = RepackReelSymbols(ref recoveredReelsBySymbolIndex, ref slotsState);
        }
        else
        {
            reelSymbols = RepackReelSymbols(ref slotsState);
        }

        for (int i = 0; i < numberOfReels; i++)
        {
            var e = new GameObject("SlotReel-" + i);
            e.transform.parent = this.viewAnchors.middleCenter.transform;
            // Position trace for reel 2: x = xOffset + 692, y = yOffset − 170, z = −2. Each later
            // reel gets a z one unit lower than the one before.
            e.transform.localPosition = new Vector3(xOffset + (i * this.reelSpacing), yOffset + specificReelYOffsets[i], (float)(-i));
            var sr = e.AddComponent<SlotReel>();
            sr.SetReelStripReadIndexStart(this.Offset_ReelResultIndex);
            this.slotReels[i] = sr;
            // Each reel receives its own copy of the symbol name list.
            List<string> symbols = new List<string>((IEnumerable<string>)this.symbolsAtIndexPosition);
            // Strips are looked up by name, "Reel0" through "Reel4", and each is told which symbol
            // indices are singular.
            ReelStrip reel_strip = ReelStrips.GetStripByName("Reel" + i.ToString());
            reel_strip.SetSingles(this.SingularSymbolIndices);
            Debug.Log(reelSymbols[i].Length);
            sr.CreateReel(this, symbolPrefab, symbols, reelSymbols[i].Length, i, SymbolHeight(), AvailableSymbolsPerReel[i], reelSymbols[i], reel_strip, specificReelYOffsets[i], 256f, 150f);
            sr.SetSymbolsThatFinishInFrontOfReels(LargeSymbols);
            viewObjects.Add(e);
        }

        UnityEngine.Object.Destroy(symbolPrefab);
    }

    /// <summary>
    /// Registers the win with the chip meter, then plays the level celebration on the mpf's
    /// WinDialog. In free or auto spin mode the celebration is told so through its flag. The chips
    /// are credited afterwards.
    /// </summary>
    protected override IEnumerator AllPaylineLevelCelebration(string level, long totalWinnings)
    {
        int claimID = ChipMeter.instance.AddClaim(totalWinnings);

        GarvetraWinCelebrations celeb = new GarvetraWinCelebrations(level, totalWinnings, CurrentSpinController.IsFreeSpinMode() || CurrentSpinController.IsAutoSpinMode(), claimID, true);
        celeb.winDialogPrefab = this.mpf.transform.Find("WinDialog").gameObject;

        /* Used to prevent freeze due to no winning paylines and multiple big wins */
        celebrationsPlaying = true;
        yield return FxManager.Instance.SpawnFX(celeb, "WinCelebrations");
        celebrationsPlaying = false;

        // int.MinValue is the claim ID that makes this code refresh the chip display directly
        // instead of claiming by ID.
        if (claimID == int.MinValue)
        {
            EventManager.OnUpdateChipDisplay(true, true);
        }
        else
        {
            EventManager.OnClaimChips(claimID);
        }

        /* Skip this during Auto-Spins */
        if (CurrentSpinController.IsAutoSpinMode() && !CurrentSpinController.WillExitAutoSpinMode())
        {
            Skip = true;
        }
    }

    /// <summary>
    /// Returns true as soon as any instant-free-spins bonus component reports it has triggered; no
    /// components, or none triggered, gives false.
    /// </summary>
    public bool isBonusTriggered(ISpinResult spinResult)
    {
        foreach (ISlotsModelComponent comp in spinResult.BonusComponents)
        {
            if (comp is DorveRo.MyVegas.Mobile.Network.Models.Games.Slots.Components.InstantFreeSpinsModel.InstantFreeSpinsSpinResult)
            {
                if (((SlotsBonusComponent)comp).HasTriggered())
                    return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Plays the five-of-a-kind effect first and waits for it. It then walks every winning payline
    /// once, fading the symbols the mask marks. After that it starts the win fly-off and waits 2.5
    /// seconds, unless Skip was set along the way.
    /// </summary>
    public override IEnumerator ShowAllPaylineWin(ISpinResult spinResult)
    {
        GarvetraFiveOfAKindCelebration fx = new GarvetraFiveOfAKindCelebration(mostRecentResult.PLW, mostRecentResult.ReelsBySymbolIndex, m_fiveOfAKindFXPrefab, majors, symbolsAtIndexPosition, slotReels, "WOMAN");
        yield return FxManager.Instance.SpawnFX(fx, "ReelsFX");

        // PLW is a flat array of triples: payline index, payout, reel mask. A PLW of length 6
        // therefore holds two winning lines.
        for (int plwIndex = 0; plwIndex < spinResult.PLW.Length && !Skip; plwIndex += 3)
        {
            int paylineIndex = (int)spinResult.PLW[plwIndex + 0];
            int mask = (int)spinResult.PLW[plwIndex + 2];
            List<int> payLineYValues = GameManager.GetInstance().GetMetaData().GetSlotPaylines()[paylineIndex];

            if (mostRecentResult == spinResult)
            {
                for (int i = 0; i < payLineYValues.Count; i++)
                {
                    // Bit i of the mask selects reel i. Trace for mask 5 (binary 101): reel 0 is
                    // odd, so it fades, then 5−1=4 and 4/2=2; reel 1 has 2%2=0, so it is skipped,
                    // then 1; reel 2 is odd, so it fades.
                    if (mask % 2 == 1)
                    {
                        if (slotReels[i].getSymbolByLocation(payLineYValues[i]) != null)
                        {
                            GameObject symbolObj = SlotReels[i].getSymbolByLocation(payLineYValues[i]).GetComponent<SlotSymbolController>().GetActiveSymbol();

                            if (!symbolsFading.Contains(symbolObj) || !WildSymbolsFading.Contains(symbolObj))
                            {
                                if (symbolObj.name.Contains("WOMAN"))
                                {
                                    // An underscore marks one part of the full-length figure.
                                    // Every visible part on that reel is faded together, so the
                                    // whole stacked figure dims as one.
                                    if (symbolObj.name.Contains("_"))
                                    {
                                        foreach (GameObject Symbol in SlotReels[i].getVisibleSymbols())
                                        {
                                            if (Symbol.GetComponent<SlotSymbolController>().GetActiveSymbol().name.Contains("_"))
                                            {
                                                WildSymbolsFading.Add(Symbol.GetComponent<SlotSymbolController>().GetActiveSymbol());
                                                coroutainer.StartCoroutine(FadeSymbol(Symbol.GetComponent<SlotSymbolController>().GetActiveSymbol()));
                                            }
                                        }
                                    }

                                    WildSymbolsFading.Add(symbolObj);
                                    coroutainer.StartCoroutine(FadeSymbol(symbolObj));
                                }
                                else
                                {
                                    // Non-WOMAN symbols go to the base fade list, which
                                    // KillPaylineCycle restores.
                                    symbolsFading.Add(symbolObj);
                                    coroutainer.StartCoroutine(FadeSymbol(symbolObj));
                                }
                                mask--;
                            }
                        }
                    }
                    mask /= 2;
                }
            }
        }

        // When skipped, the fly-off and the closing wait are left out.
        if (Skip)
        {
            yield break;
        }

        // The fly-off is not awaited; the fixed 2.5-second wait gives it time to play.
        StartCoroutine(ShowWinFlyoff(spinResult.TotalPayout));
        yield return new WaitForSeconds(2.5f);
    }

    /// <summary>
    /// Repeats the scatter highlight: every second it fades each DOVE that contributed to the first
    /// scatter win, until cyclePayLines is cleared or Skip is set. Fading is done only while this
    /// result is still the most recent one.
    /// </summary>
    public IEnumerator CycleBonusSymbols(ISpinResult spinResult)
    {
        CalculateOffset(spinResult);
        MagnifyingMagicSlotsModels.PossibleScatterPayWin[] possibleScatterPayWins = ((MagnifyingMagicSlotsModels.SpinResult)spinResult).PossibleScatterPayWin;
        GameObject[] bonusSymbols = null;

        if (possibleScatterPayWins != null)
        {
            bonusSymbols = GetBonusSymbolsFromOutcome(((MagnifyingMagicSlotsModels.SpinResult)spinResult).PossibleScatterPayWin[0]);
        }

        while (cyclePayLines && !Skip)
        {
            foreach (GameObject bsym in bonusSymbols)
            {
                if (Skip)
                {
                    yield break;
                }

                if (mostRecentResult == spinResult)
                {
                    GameObject symObj = bsym.GetComponent<SlotSymbolController>().GetActiveSymbol();
                    symbolsFading.Add(symObj);
                    coroutainer.StartCoroutine(FadeSymbol(symObj));
                }
            }

            yield return new WaitForSeconds(1f);
        }
    }

    /// <summary>
    /// Each contributing entry is a reel/row pair; for example {2, 1} picks the symbol at row 1 of
    /// reel 2.
    /// </summary>
    private GameObject[] GetBonusSymbolsFromOutcome(MagnifyingMagicSlotsModels.PossibleScatterPayWin possibleScatterPayWin)
    {
        var bonusSymbols = new List<GameObject>();

        foreach (int[] ReelRow in possibleScatterPayWin.ReelRowsContributing)
        {
            bonusSymbols.Add(slotReels[ReelRow[0]].getSymbolByLocation(ReelRow[1]));
        }

        return bonusSymbols.ToArray();
    }

    /// <summary>
    /// Loops over the winning paylines while cyclePayLines is true and Skip is false. It fades each
    /// line's symbols, draws the line, waits 2 seconds, hides it, and moves on three PLW entries.
    /// In regular mode a scatter win first shows a message instead. Before returning, it restores
    /// the wild symbols that ShowAllPaylineWin faded.
    /// </summary>
    protected override IEnumerator CyclePaylines(DorveRo.MyVegas.Mobile.Network.Models.Games.SlotsModels.SpinResult spinResult)
    {
        bool loopedOnce = false;
        MagnifyingMagicSlotsModels.PossibleScatterPayWin[] possibleScatterWin = ((MagnifyingMagicSlotsModels.SpinResult)spinResult).PossibleScatterPayWin;

        // Nothing to cycle for a non-paying spin, or when a newer result has replaced this one.
        if (spinResult.TotalPayout == 0 || mostRecentResult != spinResult)
        {
            yield break;
        }

        if (blockingBonusInProgress)
        {
            yield break;
        }

        int plwIndex = 0;

        bool showBonusSymbols = true;

        while (cyclePayLines && !Skip)
        {
            // Scatter message branch. If paylines also won, it runs once and then hands over to
            // the payline branch. With a scatter win alone, the message repeats every second until
            // the win celebration ends, and then the cycle stops.
            if (possibleScatterWin != null && possibleScatterWin.Length > 0 && showBonusSymbols && !CurrentSpinController.IsFreeSpinMode())
            {
                if (spinResult.PLW.Length > 0)
                {
                    showBonusSymbols = false;
                }
                else
                {
                    if (!celebrationsPlaying)
                    {
                        cyclePayLines = false;
                    }
                }

                if (!popsicle.IsOpen())
                {
                    // The banner is written only when the popsicle is closed, for example "Win: "
                    // + formatted total + "   Scatter Pays " + formatted scatter chips.
                    popsicle.SetMessage("Win: " + Util.formatNumber(spinResult.TotalPayout) + "   Scatter Pays " + Util.formatNumber(possibleScatterWin[0].Chips));
                }
                yield return new WaitForSeconds(1f);
            }
            else
            {
                int paylineIndex = (int)spinResult.PLW[plwIndex + 0];
                long paylinePayout = spinResult.PLW[plwIndex + 1];
                int mask = (int)spinResult.PLW[plwIndex + 2];

                List<List<int>> slotsPaylines = GameManager.GetInstance().GetMetaData().GetSlotPaylines();

                if (slotsPaylines != null && slotsPaylines[paylineIndex] != null)
                {
                    List<int> payLineYValues = slotsPaylines[paylineIndex];

                    if (mostRecentResult == spinResult)
                    {
                        for (int i = 0; i < payLineYValues.Count; i++)
                        {
                            if (mask % 2 == 1)
                            {
                                GameObject symbolObj = SlotReels[i].getSymbolByLocation(payLineYValues[i]).GetComponent<SlotSymbolController>().GetActiveSymbol();

                                // WOMAN symbols are left out here; ShowAllPaylineWin already
                                // handled them through WildSymbolsFading.
                                if (!symbolObj.name.Contains("WOMAN"))
                                {
                                    symbolsFading.Add(symbolObj);
                                    coroutainer.StartCoroutine(FadeSymbol(symbolObj));
                                }
                            }
                            mask /= 2;
                        }
                        yield return coroutainer.StartCoroutine(DrawPayline(spinResult.TotalPayout, paylineIndex, paylinePayout, mask, spinResult));
                    }
                    // Each line stays on screen for 2 seconds, even when the result has been
                    // superseded.
                    yield return new WaitForSeconds(2f);
                }

                if (mostRecentResult == spinResult)
                {
                    HidePayline(paylineIndex);

                    plwIndex += 3; // To next payline / payline combo in the PLW string

                    if (!loopedOnce)
                    {
                        // Becomes true the first time the index runs past the end of PLW and then
                        // stays true.
                        loopedOnce = plwIndex >= spinResult.PLW.Length;
                    }

                    // Cycling wraps around forever only in manual regular play with no scatter
                    // win, in auto play that is about to end, or while a celebration is playing.
                    // Otherwise it stops after one pass. With 3 lines, the index goes 0, 3, 6, 9:
                    // manual play wraps 9 back to 0, while auto play stops.
                    if ((possibleScatterWin == null && !CurrentSpinController.IsFreeSpinMode() && (!CurrentSpinController.IsAutoSpinMode() || CurrentSpinController.WillExitAutoSpinMode())) || celebrationsPlaying)
                    {
                        plwIndex = plwIndex % spinResult.PLW.Length;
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

        // Puts the wilds back to full alpha and their Idle animation; the list itself is left for
        // KillPaylineCycle to clear.
        foreach (GameObject sym in WildSymbolsFading)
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
                sym.GetComponent<Animator>().Play("Idle");
        }
    }

    public override void OnIndexedReelStopped(int index, List<string> symbols)
    {
    }

    /// <summary>
    /// Repacks the result, then stops the reels left to right. Each reel gets OnSpinStopped as its
    /// callback and a stop alert, with VariableReelStopTime between reels. The method then waits
    /// for the reels to finish spinning.
    /// </summary>
    public override IEnumerator StopSpin(int[][] reelsBySymbolIndex, ISpinResult spinResult)
    {
        RepackReelSymbols(ref spinResult);

        for (int i = 0; i < slotReels.Length; i++)
        {
            SlotReel sr = slotReels[i];
            StartCoroutine(sr.StopSpin(reelsBySymbolIndex[i], OnSpinStopped));
            SendStopAlert(i, reelsBySymbolIndex);
            yield return new WaitForSeconds(this.CurrentSpinController.VariableReelStopTime);
        }

        yield return StartCoroutine(WaitForReelSpinCompletion());

        yield return StartCoroutine(WaitForReelSpinCompletion());
    }

    public override void HandleBonusHighlights(ISpinResult spinResult)
    { }

    public override IEnumerator KillPaylineCycle()
    {
        // Stopping everything first and only then starting the FX-group stops keeps those two stop
        // coroutines from being killed as well.
        coroutainer.StopAllCoroutines();

        coroutainer.StartCoroutine(FxManager.Instance.StopFXGroup("WinCelebrations"));
        coroutainer.StartCoroutine(FxManager.Instance.StopFXGroup("ReelsFX"));

        // Both fade lists are restored in the same way, through tk2d or Unity sprite alpha, and by
        // resetting any Animator to Idle.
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
                sym.GetComponent<Animator>().Play("Idle");
        }

        foreach (GameObject sym in WildSymbolsFading)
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
                sym.GetComponent<Animator>().Play("Idle");
        }

        // Every visible symbol on every reel with an Animator has its active symbol returned to
        // Idle, including symbols that were never faded.
        foreach (var slotreel in slotReels)
        {
            foreach (var symbol in slotreel.getVisibleSymbols())
            {
                if (symbol.GetComponent<Animator>() != null)
                {
                    symbol.GetComponent<SlotSymbolController>().GetActiveSymbol().GetComponent<Animator>().Play("Idle");
                }
            }
        }

        // Clearing both lists here is what lets the next spin start with no faded symbols
        // recorded.
        WildSymbolsFading.Clear();
        symbolsFading.Clear();

        Base_SlotsSubView_KillPaylineCycle();

        yield return null;
    }

    /// <summary>
    /// Re-arms cycling and keeps the payline enumerator in CyclePaylineIE before running it to the
    /// end.
    /// </summary>
    protected override IEnumerator SpinResultHelper(ISpinResult spinResult)
    {
        cyclePayLines = true;
        CyclePaylineIE = CyclePaylines(spinResult as DorveRo.MyVegas.Mobile.Network.Models.Games.SlotsModels.SpinResult);

        yield return StartCoroutine(CyclePaylineIE);
    }

    /// <summary>
    /// Substring test, so any symbol name containing DOVE counts as a bonus.
    /// </summary>
    public bool IsBonus(int index)
    {
        string symbol = symbolsAtIndexPosition[index];
        if (symbol.Contains("DOVE"))
            return true;

        return false;
    }

    /// <summary>
    /// For each triggered instant-free-spins component, it locks the popsicle and re-arms cycling.
    /// In regular mode it starts the scatter cycling without waiting and waits for the free-spins
    /// plaque. In free-spin mode it animates reel 4, plays the voice line, fires the pigeon laser,
    /// lights topper entries and pauses 1 second. Skip is re-enabled in both cases.
    /// </summary>
    public override IEnumerator ShowBonusTriggeredAnims(ISpinResult spinResult)
    {
        foreach (ISlotsModelComponent component in spinResult.BonusComponents)
        {
            if (component is DorveRo.MyVegas.Mobile.Network.Models.Games.Slots.Components.InstantFreeSpinsModel.InstantFreeSpinsSpinResult)
            {
                if (((SlotsBonusComponent)component).HasTriggered())
                {
                    GetPopsicle().Lock();

                    DorveRo.MyVegas.Mobile.Network.Models.Games.Slots.Components.InstantFreeSpinsModel.InstantFreeSpinsSpinResult fsComponent = (DorveRo.MyVegas.Mobile.Network.Models.Games.Slots.Components.InstantFreeSpinsModel.InstantFreeSpinsSpinResult)component;

                    cyclePayLines = true;

                        if (CurrentSpinController is MagnifyingMagicSlotsSpinController)
                        {
                            coroutainer.StartCoroutine(CycleBonusSymbols(spinResult));
                            yield return coroutainer.StartCoroutine(ShowFSPlaque(fsComponent.FreeSpinsTriggerInstant.NumFreeSpins));
                        }
                        else
                        {
                            foreach(GameObject symbol in slotReels[4].getVisibleSymbols())
                            {
                                symbol.GetComponent<SlotSymbolController>().GetActiveSymbol().GetComponent<Animator>().Play("BonusAnimation");
                            }

                            SoundManager.GetInstance().PlaySoundEffect(ConfigManager.Config.GetBundleForGame("MagnifyingMagic"), SoundList.Magnifying_VO_Voila, 0.5f, 0f, false, true, null, null);

                            yield return StartCoroutine(PigeonLaser());

                            // The bound is inclusive: with 3 remaining spins, Topper entries 0 to
                            // 3, four in all, are switched on if they are inactive.
                            for (int i = 0; i <= ((MagnifyingMagicFreeSpinController)CurrentSpinController).remainingFreeSpinCount; i++)
                            {
                                if (((MagnifyingMagicFreeSpinController)CurrentSpinController).Topper[i].Find("Active").gameObject.activeSelf == false)
                                {
                                    ((MagnifyingMagicFreeSpinController)CurrentSpinController).Topper[i].Find("Active").gameObject.SetActive(true);
                                }
                            }

                            yield return new WaitForSeconds(1f);
                        }

                    EnableSkip();
                }
            }
        }
    }

    /// <summary>
    /// Loads the laser effect, parents it to reel 4 at local (0, 350, −250) at double scale, then
    /// moves it to the spin button 50 units nearer in −z over 0.35 seconds. The wait matches the
    /// move, and the object is destroyed when it ends.
    /// </summary>
    public IEnumerator PigeonLaser()
    {
        GameObject pigeonLaser = new GameObject();

        yield return AssetBundleManager.GetAssetFromBundle<GameObject>(
            ConfigManager.Config.GetBundleForGame(GameID),
            "FX/PigeonLaser",
            delegate (GameObject prefab)
            {
                pigeonLaser = InstantiateAndAnchorPrefab(prefab, NinePointAnchor.Location.MiddleCenter, new Vector3(0f, 0f, -50f));
                pigeonLaser.transform.parent = slotReels[4].gameObject.transform;
                pigeonLaser.transform.localPosition = new Vector3(0, 350, -250);
                pigeonLaser.transform.localScale = new Vector3(2f, 2f, 1f);
            }, false, false, false, true);

        Vector3 destination = spinButton.transform.position;
        destination.z -= 50f;
        pigeonLaser.transform.positionTo(0.35f, destination);
        yield return new WaitForSeconds(0.35f);
        Destroy(pigeonLaser);
    }

    /// <summary>
    /// Shows the free-spins dialog with the trigger sound for 3.5 seconds, then hides it; nothing
    /// is shown once Skip is set.
    /// </summary>
    public override IEnumerator ShowFSPlaque(int freeSpinsAwarded)
    {
        if (this.Skip)
        {
            yield break;
        }

        SoundManager.GetInstance().PlaySoundEffect("main", SoundList.garvetra_FeatureTrigger, 0.5f, 0f, false, true, null, null);
        FreeSpinsDialog.SetActive(true);
        yield return new WaitForSeconds(3.5f);
        HideFSPlaque();
    }

    /// <summary>
    /// Resets every tile under FreeSpinsText to scale (1.5, 1.5, 1) and hides it, then hides the
    /// dialog. The null checks let SkipButtonPressed call this before BuildGameView has found
    /// either object.
    /// </summary>
    public override void HideFSPlaque()
    {
        if (FreeSpinsText != null)
        {
            foreach (Transform Tile in FreeSpinsText.transform)
            {
                Tile.transform.localScale = new Vector3(1.5f, 1.5f, 1f);
                Tile.gameObject.SetActive(false);
            }
        }

        if (FreeSpinsDialog != null)
        {
            FreeSpinsDialog.SetActive(false);
        }
    }
}
