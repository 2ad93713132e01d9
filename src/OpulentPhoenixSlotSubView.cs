/*
 * Builds and runs the view for a five-reel slot game: it declares the asset bundles and symbol
 * sets, builds the background, reels, one topper per reel and the spin controllers in PrepareView,
 * then reacts to reel stops, wins and the free-spin phoenix feature. Each topper's Animator state
 * on layer 0 (Active, Schwing, Animation or Extended) is the record of whether that reel carries a
 * phoenix, which IsPhoenixActive reads back. OnSpinStart, ToggleFreeSpins, ActivatePhoenix and
 * PlayPhoenixBurst write that state. Reel-stop handling counts SUN symbols across the stops of one
 * spin to choose escalating scatter sounds. Win display fades symbols on winning paylines or
 * scatter positions while cyclePayLines is set and Skip is clear; most of these effects run on
 * coroutainer, so stopping it cancels them together.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using DorveRo.ZalvaRia.Mobile.Network.Models.Games.Garvetra.OpulentPhoenixGameModels;
using DorveRo.MyVegas.Mobile.Network.Models.Games.Garvetra.OpulentPhoenixSlotsModels;
using DorveRo.MyVegas.Mobile.Network.Models.Games.Slots.Components.InstantFreeSpinsModel;
using State = DorveRo.MyVegas.Mobile.Network.Models.Games.SlotsModels.State;
using SpinResult = DorveRo.MyVegas.Mobile.Network.Models.Games.SlotsModels.SpinResult;
using OpulentPhoenixSlotsModels = DorveRo.MyVegas.Mobile.Network.Models.Games.Garvetra.OpulentPhoenixSlotsModels;

public class OpulentPhoenixSlotSubView : SlotsSubView
{
    /// <summary>
    /// Pause between scaling mpf to size and the base opening animation in PlayOpeningAnimation.
    /// </summary>
    private const float OPENING_ANIMATION_DELAY = 0.25f;

    /// <summary>
    /// Returned by NumReels; SYMBOL_HEIGHT is returned by SymbolHeight and passed into every reel's
    /// CreateReel call.
    /// </summary>
    private const int NUMBER_OF_REELS = 5;
    private const int SYMBOLS_PER_REEL = 5;
    private const float SYMBOL_HEIGHT = 287f;

    /// <summary>
    /// One topper per reel, filled in BuildSlotReels at the reel's index. Layer 0 of its Animator
    /// holds the phoenix state, and layer 1 holds the sparkle (ShowSparkle/HideSparkle), so sparkle
    /// changes never alter what IsPhoenixActive sees.
    /// </summary>
    public GameObject[] toppers;

    /// <summary>
    /// Number of reels with a SUN counted so far in the current stop sequence. It is reset when
    /// reel 0 stops and also picks the scatter sound suffix, so the first counted reel plays the 1
    /// file, the second the 2 file, and so on.
    /// </summary>
    private int bonusSymbolsFound;
    /// <summary>
    /// Cleared once the remaining reels can no longer bring the SUN count to three. It stays false
    /// for the rest of the spin and is only set again when reel 0 of the next spin stops.
    /// </summary>
    private bool playBonusSymbolSound;

    /// <summary>
    /// Appends this game's four bundles to whatever the base list holds.
    /// </summary>
    public override List<string> GetBundleDependencies()
    {
        var bundles = base.GetBundleDependencies();
        bundles.AddRange(new List<string>()
          {
            "main",
            SlotsConfig.BUNDLE_COMMON_GARVETRA,
            SlotsConfig.BUNDLE_COMMON_SYMBOLS,
            ConfigManager.Config.GetBundleForGame("OpulentPhoenix")
          }
        );
        return bundles;
    }

    protected override void SetupAvailableSymbolsPerReel()
    {
        // All five reels offer the same 19 symbol names: seven phoenix variants, five picture
        // symbols, six card ranks and SUN.
        AvailableSymbolsPerReel = new string[][]
        {
        new string[] {
            "PHOENIX_0",
            "PHOENIX_1",
            "PHOENIX_2",
            "PHOENIX_3",
            "PHOENIX_4",
            "PHOENIX_5",
            "PHOENIX_6",
            "WOMAN",
            "DRAGON",
            "VASE",
            "FAN",
            "HAIRPIN",
            "A",
            "K",
            "Q",
            "J",
            "TEN",
            "NINE",
            "SUN"
        },
        new string[] {
            "PHOENIX_0",
            "PHOENIX_1",
            "PHOENIX_2",
            "PHOENIX_3",
            "PHOENIX_4",
            "PHOENIX_5",
            "PHOENIX_6",
            "WOMAN",
            "DRAGON",
            "VASE",
            "FAN",
            "HAIRPIN",
            "A",
            "K",
            "Q",
            "J",
            "TEN",
            "NINE",
            "SUN"
        },
        new string[] {
            "PHOENIX_0",
            "PHOENIX_1",
            "PHOENIX_2",
            "PHOENIX_3",
            "PHOENIX_4",
            "PHOENIX_5",
            "PHOENIX_6",
            "WOMAN",
            "DRAGON",
            "VASE",
            "FAN",
            "HAIRPIN",
            "A",
            "K",
            "Q",
            "J",
            "TEN",
            "NINE",
            "SUN"
        },
        new string[] {
            "PHOENIX_0",
            "PHOENIX_1",
            "PHOENIX_2",
            "PHOENIX_3",
            "PHOENIX_4",
            "PHOENIX_5",
            "PHOENIX_6",
            "WOMAN",
            "DRAGON",
            "VASE",
            "FAN",
            "HAIRPIN",
            "A",
            "K",
            "Q",
            "J",
            "TEN",
            "NINE",
            "SUN"
        },
        new string[] {
            "PHOENIX_0",
            "PHOENIX_1",
            "PHOENIX_2",
            "PHOENIX_3",
            "PHOENIX_4",
            "PHOENIX_5",
            "PHOENIX_6",
            "WOMAN",
            "DRAGON",
            "VASE",
            "FAN",
            "HAIRPIN",
            "A",
            "K",
            "Q",
            "J",
            "TEN",
            "NINE",
            "SUN"
        }
        };
        // The seven phoenix names; ShowAllPaylineWin passes this list twice into the
        // five-of-a-kind celebration.
        majors = new List<string>()
            {
            "PHOENIX_0",
            "PHOENIX_1",
            "PHOENIX_2",
            "PHOENIX_3",
            "PHOENIX_4",
            "PHOENIX_5",
            "PHOENIX_6",
            };

        // Every symbol name is listed here; BuildSlotReels hands SingularSymbolIndices to each
        // reel strip through SetSingles.
        SingularSymbols = new string[]
        {
        "PHOENIX_0",
        "PHOENIX_1",
        "PHOENIX_2",
        "PHOENIX_3",
        "PHOENIX_4",
        "PHOENIX_5",
        "PHOENIX_6",
        "WOMAN",
        "DRAGON",
        "VASE",
        "FAN",
        "HAIRPIN",
        "A",
        "K",
        "Q",
        "J",
        "TEN",
        "NINE",
        "SUN"
        };
    }

    public override string GameName()
    {
        return "OpulentPhoenix";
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
        // Clearing Skip lets this spin's win display run, since AllPaylineLevelCelebration may
        // have set it on the previous spin.
        Skip = false;

        // during free spins the phoenixes stay active across consecutive spins,
        // so only their sparkle is hidden here.
        if (CurrentSpinController.IsFreeSpinMode())
        {
            HidePhoenixSparkle();
        }
        else
        {
            // clean this up when free spins are over so we don't start with it on
            DeactivatePhoenix();
        }

        // Clears the replacement set by AssignTransformSymbolReplacement for the previous result,
        // so it is not carried into this spin.
        foreach (OpulentPhoenixSlotReel reel in slotReels)
        {
            reel.ClearTransformSymbolReplacement();
        }
    }

    public override void OnSpinStopped(int index, List<int> symbolIndicies, float delayTime)
    {
        // Converts the stopped reel's symbol indices into names so the SUN test below can match by
        // name.
        var symbolsNamedInFrame = symbolIndicies.Select(x => symbolsAtIndexPosition[x]).ToList();
        // Reel 0 stopping marks the start of a new sequence, so the SUN count and the sound flag
        // start over.
        if (index == 0)
        {
            bonusSymbolsFound = 0;
            playBonusSymbolSound = true;
        }

        // The current reel is counted as a possible SUN before it is checked. For example, when
        // reel index 3 stops with no SUN found yet, reelsLeft is 1 and 1 + (0 + 1) = 2 < 3, so
        // three SUNs are out of reach and the sound is dropped. At index 2 with none found, 2 + 1
        // = 3, so it stays on.
        var reelsLeft = slotReels.Length - (index + 1);
        if (reelsLeft + (bonusSymbolsFound + 1) < 3)
        {
            playBonusSymbolSound = false;
        }

        // In free spins, a reel whose topper is active waits for its final symbols and then may
        // show the sparkle.
        if (CurrentSpinController.IsFreeSpinMode() && IsPhoenixActive(toppers[index]))
        {
            coroutainer.StartCoroutine(TryShowPhoenixSparkle(index));
        }

        // A reel counts once however many SUNs it shows. Reels that show SUN after the flag was
        // cleared fall through to the plain stop sound.
        if (symbolsNamedInFrame.Contains("SUN") && playBonusSymbolSound)
        {
            bonusSymbolsFound++;
            SoundManager.GetInstance().PlaySoundEffect("main", "audio/garvetra_ScatterOrchHit0" + bonusSymbolsFound, 0.5f, delayTime);

            // The third SUN outside free spins starts the Schwing animations 0.05 s after this
            // reel's stop delay.
            if (!CurrentSpinController.IsFreeSpinMode() && bonusSymbolsFound >= 3)
            {
                coroutainer.StartCoroutine(PlayPhoenixSchwing(index, delayTime + 0.05f));
            }
        }
        else
        {
            SoundManager.GetInstance().PlaySoundEffect("main", SoundList.garvetra_ReelStop, 0.3f, delayTime, false, false);
        }
    }

    protected override void preloadSoundFiles()
    {
        // Caches 24 win sounds with a two-digit suffix: i = 1 to 9 gets a leading "0" ("_01" to
        // "_09"), and 10 to 24 are used as they are.
        for (var i = 1; i < 25; i++)
        {
            SoundManager.GetInstance().CacheSoundEffect("main", "audio/garvetra_Win_" + (i <= 9 ? "0" : string.Empty) + i, null);
        }
        SoundManager.GetInstance().CacheSoundEffect("main", SoundList.garvetra_ReelStop, null);
        SoundManager.GetInstance().CacheSoundEffect("main", SoundList.garvetra_hitP1, null);
        SoundManager.GetInstance().CacheSoundEffect("main", SoundList.garvetra_hitP2, null);
    }

    public override void OnSpinComplete()
    {

    }


	/// <summary>
	/// Game-specific lines added to the base generic message rotation.
	/// </summary>
	protected override List<string> GetAdditionalGenericMessages()
	{
		var messages = new List<string>() { "3 or more SUN trigger the Feature",
            "Play 30 Lines. Press Spin to Play",
            "Bet MAX to Win More!"
        };

		return messages;
	}

    public override IEnumerator PrepareView()
    {
        // Reel spacing and x offset must be set before the base preparation and BuildGameView,
        // which lay the reels out from them.
        reelSpacing = 356f;
        reelsXOffset = -713;

        var metaData = (MetaData)GameManager.GetInstance().GetMetaData();
        SetInitialState(metaData.SlotsState);

        // "INNER" is appended before the base preparation and reel building. BuildSlotReels later
        // looks it up by name as each reel's transform symbol.
        symbolsAtIndexPosition.Add("INNER");

        // Order matters from here: BuildMPF creates mpf and coroutainer, which BuildGameView
        // parents to and uses. The spin button must exist before InitializeSpinControllers, which
        // may write free-spin text on it.
        yield return StartCoroutine(Base_SlotsSubView_PrepareView());

        yield return StartCoroutine(LoadReelStripJsonConfig());
        yield return StartCoroutine(BuildMPF());

        reelsYOffset = -59f;

        yield return StartCoroutine(BuildGameView(mpf.transform, reelsXOffset, reelsYOffset, reelSpacing, null));

        yield return StartCoroutine(CreateSpinButton("main", "Prefabs/Widgets/SpinButton"));

        InitializeSpinControllers(metaData.SlotsState);

        ActivateSpinControllers();

        SetInitialMPFScale();

        InitializationHasCompleted();
    }
    /// <summary>
    /// Creates both controllers on every load. The normal controller is current unless the saved
    /// state resumes free spins.
    /// </summary>
    public override void InitializeSpinControllers(
      State slotsState)
    {
        SpinControllers = new List<ISpinController>();
        var normalSpinController = AddSpinController<OpulentPhoenixSlotSpinController>(slotsState);
        var freeSpinController = AddSpinController<OpulentPhoenixFreeSpinController>(slotsState);
        CurrentSpinController = normalSpinController;

        // A FreeSpinState with spins remaining on load means a session resumed mid free spins, so
        // it starts on the free-spin controller and the button shows the remaining count.
        if (slotsState.FreeSpinState != null && slotsState.FreeSpinState.Length != 0 && slotsState.FreeSpinState[0].NumRemainingFreeSpins > 0)
        {
            CurrentSpinController = freeSpinController;
            spinButton.SetTypeText("FREE");
            spinButton.SetSpinText("SPINS");
            spinButton.SetAmount(slotsState.FreeSpinState[0].NumRemainingFreeSpins);
        }
        // The completion handler is added as a component on this view's GameObject and initialized
        // with this view before being stored.
        var spinCompleteHandler = gameObject.AddComponent<OpulentPhoenixSpinCompleteHandler>();
        spinCompleteHandler.Initialize(this);
        SpinCompleteHandler = spinCompleteHandler;
    }

    public override IEnumerator PlayOpeningAnimation()
    {
        // Scales mpf first, waits OPENING_ANIMATION_DELAY, and only then runs the base opening
        // animation.
        yield return StartCoroutine(AnimateMPFToProperScale());
        yield return new WaitForSeconds(OPENING_ANIMATION_DELAY);
        yield return StartCoroutine(Base_SlotsSubView_PlayOpeningAnimation());
    }

    public override long GetSpinCost()
    {
        // The cost is the per-line wager times NUMBER_OF_PAYLINES; for example, a per-line wager
        // of 10 costs 10 × NUMBER_OF_PAYLINES.
        return popsicle.GetWagerPerLine() * NUMBER_OF_PAYLINES;
    }

    public override void ShowPaytable()
    {
        // Loads the paytable prefab from this game's bundle with an empty callback and shows it
        // immediately rather than queued.
        DialogManager.GetInstance().ShowDialogInAssetBundle(
                ConfigManager.Config.GetBundleForGame(GameID), 
                "prefabs/Paytable/PaytableDialog",
            d => { },
            DialogManager.DialogTagEnum.None,
            queued: false
        );
    }

    public override IEnumerator PlayClosingAnimation()
    {
        // Stops coroutines on whichever controller is current, chosen by IsFreeSpinMode.
        if (!CurrentSpinController.IsFreeSpinMode())
        {
            (CurrentSpinController as OpulentPhoenixSlotSpinController).StopAllCoroutines();
        }
        else
        {
            (CurrentSpinController as OpulentPhoenixFreeSpinController).StopAllCoroutines();
        }

        // Both FX groups are stopped through coroutainer and awaited before coroutainer itself is
        // stopped. Stopping it first would cut these stop routines short.
        yield return coroutainer.StartCoroutine(FxManager.Instance.StopFXGroup("WinCelebrations"));
        yield return coroutainer.StartCoroutine(FxManager.Instance.StopFXGroup("ReelsFX"));

        coroutainer.StopAllCoroutines();
        yield return null;

        // Music is stopped only after the base closing animation finishes.
        yield return Base_SubViewController_PlayClosingAnimation();
        SoundManager.GetInstance().StopMusic();
    }

    protected IEnumerator BuildMPF()
    {
        // Instantiates the background anchored at middle center, records it in viewObjects and
        // adds the FxCoroutainer to it. coroutainer has no value until this callback runs.
        yield return AssetBundleManager.GetAssetFromBundle<GameObject>(
            ConfigManager.Config.GetBundleForGame(GameID),
            "prefabs/Slots/MPF/OpulentPhoenixSlotsBG",
            delegate (GameObject prefab)
            {
                mpf = InstantiateAndAnchorPrefab(prefab, NinePointAnchor.Location.MiddleCenter, new Vector3(0, 0, 0));
                viewObjects.Add(mpf);
                coroutainer = mpf.AddComponent<FxCoroutainer>();
            }
        );
    }

    protected override IEnumerator BuildGameView(
        Transform subViewRenderPlaneParent,
        float xOffset,
        float yOffset,
        float reelXSpacing = -657f,
        List<float> specificReelYOffsets = null)
    {
        // The base build receives the reelSpacing field set in PrepareView rather than the
        // reelXSpacing parameter.
        yield return StartCoroutine(Base_SlotsSubView_BuildGameView(subViewRenderPlaneParent, xOffset, yOffset, reelSpacing));

        // Reads the saved state by key and casts it to the game-specific State, which carries
        // PhoenixFeature.
        var slotsState = (DorveRo.ZalvaRia.Mobile.Network.Models.Games.Garvetra.OpulentPhoenixSlotsModels.State)metaData.GetState("SlotsState");

        if (slotsState.PhoenixFeature != null)
        {
            // Restores each topper to Active or Inactive from the saved feature; this needs
            // toppers already filled by BuildSlotReels.
            yield return ActivatePhoenix(slotsState.PhoenixFeature);
        }

        // A resumed free-spin session hides popsicle and switches the background to its free-spin
        // look.
        if (slotsState.FreeSpinState != null && slotsState.FreeSpinState.Length > 0 && slotsState.FreeSpinState[0].NumRemainingFreeSpins > 0)
        {
            popsicle.gameObject.SetActive(false);
            ToggleFreeSpins(true);
        }

        //Set Free Spin Dialog
        FreeSpinsDialog = mpf.transform.Find("FreeSpinsDialog").gameObject;

        // The loyalty accumulator is created in the sidebar and set up from the player's current
        // balance and availability.
        yield return StartCoroutine(AccumulatorFactory.CreateLoyaltyAccumulator(sidebarController, delegate (GameObject accumulator) {
            loyaltyAccumulator = accumulator.GetComponent<LoyaltyBarAccumulator>();
            loyaltyAccumulator.Setup(PlayerProgressManager.GetInstance().loyaltyAccumulatorBalance, PlayerProgressManager.GetInstance().loyaltyIsAvailable);
        }, addToSidebar: true));

        payLineToUse = typeof(OpulentPhoenixPayLine);

        // The five-of-a-kind prefab is kept persistent, and a missing asset is not logged.
        yield return AssetBundleManager.GetAssetFromBundle<GameObject>(
            ConfigManager.Config.GetBundleForGame(GameID),
            "prefabs/Effects/FiveOfAKindEffect",
            prefab => m_fiveOfAKindFXPrefab = prefab,
            forceBundleLoad: false,
            logMissingAssetError: false,
            persistent: true
        );
    }

	public override void generatePayline(IPayLine target, int payline)
    {
		// Forwards fixed layout values and the visible symbols per reel to BuildPayLine for the
		// given payline number.
		target.BuildPayLine(-111f, payline, getVisibleSymbolsPerReel(), 1000f, null, 2000f, -30f);
    }

    protected override IEnumerator BuildSlotReels(
        int numberOfReels,
        float xOffset,
        float yOffset,
        State slotsState,
        string slotSymbolPrefab = "prefabs/Slots/Reels/SlotSymbol",
        int[][] recoveredReelsBySymbolIndex = null,
        float reelXSpacing = -657f,
        List<float> specificReelYOffsets = null)
    {
        // One template symbol object is built with every common symbol as an inactive child scaled
        // to 0.9261. Each reel is created from this template, and the template is destroyed once
        // all reels exist.
        GameObject symbolPrefab = null;
        yield return AssetBundleManager.GetAssetFromBundle<GameObject>(
            ConfigManager.Config.GetBundleForGame(GameID),
            slotSymbolPrefab, delegate (GameObject go)
            {
                symbolPrefab = (GameObject)UnityEngine.Object.Instantiate(go);
                go.transform.position += new Vector3(0, 0, 500);
            }
        );

        foreach (var symbol in CommonSymbols)
        {
            yield return AssetBundleManager.GetAssetFromBundle<GameObject>(
                SlotsConfig.BUNDLE_COMMON_SYMBOLS,
                symbol,
                delegate (GameObject prefab) {
                    var symbolObject = (GameObject)UnityEngine.Object.Instantiate(prefab);
                    symbolObject.name = prefab.name;
                    symbolObject.transform.parent = symbolPrefab.transform;
                    symbolObject.transform.localPosition = new Vector3(0, 0, 0);
                    symbolObject.transform.localScale = new Vector3(0.9261f, 0.9261f, 0.9261f);
                    symbolObject.SetActive(false);
                }
            );
        }

        // SUN is the only symbol the reels are told to finish in front of the reels.
        List<string> LargeSymbols = new List<string>();
        LargeSymbols.Add("SUN");

        FindSymbolGroupIndices(slotsState);

        int[][] reelSymbols;
        // A recovered reel layout is repacked together with the state; otherwise the reels are
        // packed from the state alone.
        if (recoveredReelsBySymbolIndex != null)
        {
            reelSymbols = RepackReelSymbols(ref recoveredReelsBySymbolIndex, ref slotsState);
        }
        else
        {
            reelSymbols = RepackReelSymbols(ref slotsState);
        }

        // Holds one topper per reel, filled by the asset callbacks in the loop below.
        toppers = new GameObject[slotReels.Length];
        int reelIndex = 0;
        
        while (reelIndex < numberOfReels)
        {
            var swGo = new GameObject("SlotReel-" + reelIndex);
                swGo.transform.parent = viewAnchors.middleCenter.transform;
                // x = xOffset + reelIndex × reelSpacing; with the values from PrepareView (-713
                // and 356), reel 0 sits at -713, reel 2 at -1 and reel 4 at 711. z moves by -1 per
                // reel.
                swGo.transform.localPosition = new Vector3(xOffset + reelIndex * reelSpacing, yOffset, -reelIndex);
            var sr = swGo.AddComponent<OpulentPhoenixSlotReel>();
            sr.SetReelStripReadIndexStart(Offset_ReelResultIndex);
            slotReels[reelIndex] = sr;
            // Each reel gets its own copy of the name list rather than sharing
            // symbolsAtIndexPosition.
            List<string> symbols = new List<string>(symbolsAtIndexPosition);
            var reel_strip = ReelStrips.GetStripByName("Reel" + reelIndex);
            reel_strip.SetSingles(SingularSymbolIndices);
            sr.CreateReel(this, symbolPrefab, symbols, getVisibleSymbolsPerReel(), reelIndex, SymbolHeight(), AvailableSymbolsPerReel[reelIndex], reelSymbols[reelIndex], reel_strip, yOffset, 280f, 292f);
            sr.SetSymbolsThatFinishInFrontOfReels(LargeSymbols);
            // INNER is the symbol that transforms, WOMAN is the fallback replacement, and the
            // seven phoenix indices act as wilds.
            sr.SetTransformSymbol(symbolsAtIndexPosition.IndexOf("INNER"));
            sr.SetDefaultTransformSymbol(symbolsAtIndexPosition.IndexOf("WOMAN"));
            sr.SetWildSymbols(new List<int>()
            {
                symbolsAtIndexPosition.IndexOf("PHOENIX_0"),
                symbolsAtIndexPosition.IndexOf("PHOENIX_1"),
                symbolsAtIndexPosition.IndexOf("PHOENIX_2"),
                symbolsAtIndexPosition.IndexOf("PHOENIX_3"),
                symbolsAtIndexPosition.IndexOf("PHOENIX_4"),
                symbolsAtIndexPosition.IndexOf("PHOENIX_5"),
                symbolsAtIndexPosition.IndexOf("PHOENIX_6"),
            });
            viewObjects.Add(swGo);

            // Each reel gets a topper parented to it, placed 1002 units up and at z -50 in the
            // reel's local space.
            yield return AssetBundleManager.GetAssetFromBundle<GameObject>(
                ConfigManager.Config.GetBundleForGame(GameID),
                "prefabs/Slots/Reels/PhoenixTopper",
                delegate (GameObject prefab)
                {
                    var topper = (GameObject)UnityEngine.Object.Instantiate(prefab);
                    topper.transform.parent = swGo.transform;
                    topper.transform.localPosition = new Vector3(0, 1002, -50);
                    toppers[reelIndex] = topper;
                }
            );

            reelIndex++;
        }
        // The template is only needed while reels are created from it.
        Destroy(symbolPrefab);
    }

    /// <summary>
    /// Registers the winnings as a chip claim and plays the celebration in the WinCelebrations FX
    /// group. celebrationsPlaying stays true while it runs, and CyclePaylines reads that flag.
    /// </summary>
    protected override IEnumerator AllPaylineLevelCelebration(string level, long totalWinnings)
    {
        int claimID = ChipMeter.instance.AddClaim(totalWinnings);
        var celeb = new GarvetraWinCelebrations(level, totalWinnings, (CurrentSpinController.IsFreeSpinMode() || CurrentSpinController.IsAutoSpinMode()), claimID, true);
        celeb.winDialogPrefab = mpf.transform.Find("WinDialogue").gameObject;
        celebrationsPlaying = true;
        yield return FxManager.Instance.SpawnFX(celeb, "WinCelebrations");
        celebrationsPlaying = false;

        // A claim id of int.MinValue is handled by refreshing the chip display instead of
        // claiming.
        if (claimID == int.MinValue)
        {
            EventManager.OnUpdateChipDisplay(true, true);
        }
        else
        {
            EventManager.OnClaimChips(claimID);
        }

        // While auto spin continues, Skip ends payline cycling so it does not hold up the next
        // spin.
        if (CurrentSpinController.IsAutoSpinMode() && !CurrentSpinController.WillExitAutoSpinMode())
        {
            Skip = true;
        }
    }

    /// <summary>
    /// True when any bonus component is a triggered instant free-spins result; this is the same
    /// test ShowBonusTriggeredAnims uses.
    /// </summary>
    public bool isBonusTriggered(ISpinResult spinResult)
    {
        foreach (ISlotsModelComponent iSlotsModelComponent in spinResult.BonusComponents)
        {
            if (iSlotsModelComponent is InstantFreeSpinsSpinResult && ((SlotsBonusComponent)iSlotsModelComponent).HasTriggered())
            {
                return true;
            }
        }
        return false;
    }

    public override IEnumerator ShowAllPaylineWin(ISpinResult spinResult)
    {
        // The five-of-a-kind effect is spawned without waiting, so it plays alongside the symbol
        // fades below.
        var fx = new OpulentPhoenixFiveOfAKindCelebration(
            mostRecentResult.PLW,
            mostRecentResult.ReelsBySymbolIndex,
            m_fiveOfAKindFXPrefab,
            majors,
            symbolsAtIndexPosition,
            slotReels,
            majors
            );
        FxManager.Instance.SpawnFX(fx, "ReelsFX");

        FadeTallSymbol(spinResult);
        // PLW is a flat array of triples (payline index, payout, reel mask), hence the step of 3.
        // Bit i of the mask marks reel i: a mask of 5 (binary 101) fades reels 0 and 2, and a mask
        // of 7 fades reels 0 to 2.
        for (int plwIndex = 0; plwIndex < spinResult.PLW.Length && !Skip; plwIndex+=3)
        {
            int payLineIndex = (int)spinResult.PLW[plwIndex];
            int mask = (int)spinResult.PLW[plwIndex + 2];
            List<int> payLineYValues = GameManager.GetInstance().GetMetaData().GetSlotPaylines()[payLineIndex];
            // Fades happen only while this result is still the most recent one, so a newer spin's
            // symbols are not faded.
            if (mostRecentResult == spinResult)
            {
                for (int i = 0; i < payLineYValues.Count; i++)
                {
                    if (mask % 2 == 1 && slotReels[i].getSymbolByLocation(payLineYValues[i]) != null)
                    {
                        GameObject symbolObj = slotReels[i].getSymbolByLocation(payLineYValues[i]).GetComponent<SlotSymbolController>().GetActiveSymbol();
                        symbolsFading.Add(symbolObj);
                        coroutainer.StartCoroutine(FadeSymbol(symbolObj));
                    }
                    mask = mask / 2;
                }
            }
        }

        // A skip ends the routine without the flyoff or the 2.5 s hold.
        if (Skip)
        {
            yield break;
        }

        StartCoroutine(ShowWinFlyoff(spinResult.TotalPayout));
        yield return new WaitForSeconds(2.5f); 
    }

    /// <summary>
    /// Fades the symbols that make up the first possible scatter win, repeating every second while
    /// cyclePayLines is set and Skip is clear.
    /// </summary>
    public IEnumerator CycleBonusSymbols(ISpinResult spinResult)
    {
        CalculateOffset(spinResult);
        PossibleScatterPayWin[] possibleScatterPayWins = ((OpulentPhoenixSlotsModels.SpinResult)spinResult).PossibleScatterPayWin;
        GameObject[] bonusSymbols = null;
        if (possibleScatterPayWins != null)
        {
            bonusSymbols = GetBonusSymbolsFromOutcome(((OpulentPhoenixSlotsModels.SpinResult)spinResult).PossibleScatterPayWin[0]);
        }

        while (cyclePayLines && !Skip)
        {
            foreach (GameObject bsym in bonusSymbols)
            {
                if (Skip)
                {
                    yield break; // skip if the spin was skipped somehow
                }

                if (mostRecentResult == spinResult)
                {
                    GameObject symObj = bsym.GetComponent<SlotSymbolController>().GetActiveSymbol();
                    symbolsFading.Add(symObj);
                    coroutainer.StartCoroutine(FadeSymbol(symObj));
                }
            }
            yield return new WaitForSeconds(1);
        }
    }
    
    private GameObject[] GetBonusSymbolsFromOutcome(PossibleScatterPayWin possibleScatterPayWin)
    {
        var result = new List<GameObject>();
        // Each entry is a [reel, row] pair; for example, {2, 1} picks the symbol at row 1 of reel
        // 2.
        foreach (int[] index in possibleScatterPayWin.ReelRowsContributing)
        {
            result.Add(slotReels[index[0]].getSymbolByLocation(index[1]));
        }
        return result.ToArray();
    }

    /// <summary>
    /// Cycles payline highlights for a result and ends early for a zero payout, a result that is no
    /// longer the most recent, or a blocking bonus.
    /// </summary>
    protected override IEnumerator CyclePaylines(SpinResult spinResult)
    {
        bool loopedOnce = false;

        PossibleScatterPayWin[] possibleScatterWin = ((OpulentPhoenixSlotsModels.SpinResult)spinResult).PossibleScatterPayWin;

        // if potential win is 0 or we've moved to another spin result, don't cycle paylines
        if (spinResult.TotalPayout == 0 || mostRecentResult != spinResult)
        {
            yield break;
        }

        if (blockingBonusInProgress)
        {
            yield break;
        }

        FadeTallSymbol(spinResult);

        int plwIndex = 0;

        bool showBonusSymbols = true;
        while (cyclePayLines && !Skip)
        {
            // Scatter phase. When there are also payline wins, the scatter message is shown for
            // one second and then paylines take over. When there are none, it repeats each second
            // until celebrations finish, then clears cyclePayLines and the loop exits.
            if (possibleScatterWin != null && possibleScatterWin.Length > 0 && showBonusSymbols)
            {
                if (spinResult.PLW.Length > 0)
                {
                    showBonusSymbols = false;
                }
                else if (!celebrationsPlaying)
                {
                    cyclePayLines = false;
                }

                if (!popsicle.IsOpen())
                {
                    popsicle.SetMessage("Win: " + Util.formatNumber(spinResult.TotalPayout) + "   Scatter Pays " + Util.formatNumber(possibleScatterWin[0].Chips));
                }

                yield return new WaitForSeconds(1);
                continue;
            }

            // Reads the current triple. plwIndex always sits on a triple boundary because it only
            // moves in steps of 3 or wraps by modulo.
            int paylineIndex = (int)spinResult.PLW[plwIndex + 0];
            long paylinePayout = spinResult.PLW[plwIndex + 1];
            int mask = (int)spinResult.PLW[plwIndex + 2];
            int paylineMask = mask;

            var slotsPaylines = GameManager.GetInstance().GetMetaData().GetSlotPaylines();

            // Symbols and the payline are drawn only for a payline that exists in the metadata.
            // The 2 s pause still applies when the result has gone stale.
            if (slotsPaylines != null && slotsPaylines[paylineIndex] != null)
            {
                List<int> payLineYValues = slotsPaylines[paylineIndex];
                if (mostRecentResult == spinResult)
                {
                    for (int i = 0; i < payLineYValues.Count; i++)
                    {
                        // Subtracting 1 before halving only clears the low bit that integer
                        // division already drops; the mask reaches zero after the loop, so
                        // DrawPayline receives the unshifted copy.
                        if (mask % 2 == 1)
                        {
                            GameObject symbolObj = SlotReels[i].getSymbolByLocation(payLineYValues[i]).GetComponent<SlotSymbolController>().GetActiveSymbol();
                            symbolsFading.Add(symbolObj);
                            coroutainer.StartCoroutine(FadeSymbol(symbolObj));
                            mask--;
                        }
                        mask = mask / 2;
                    }
                    yield return coroutainer.StartCoroutine(DrawPayline(spinResult.TotalPayout, paylineIndex, paylinePayout, paylineMask, spinResult));
                }
                yield return new WaitForSeconds(2f);
            }

            if (mostRecentResult == spinResult)
            {
                HidePayline(paylineIndex);

                plwIndex += 3;

                // loopedOnce turns true the first time plwIndex passes the end of PLW.
                if (!loopedOnce)
                {
                    loopedOnce = plwIndex >= spinResult.PLW.Length;
                }

                // The cycle wraps forever when there is no scatter win, no free spins and no
                // continuing auto spin, or while celebrations play; otherwise it stops after one
                // full pass. For example, with PLW holding two triples, plwIndex reaches 6: in
                // manual play 6 % 6 wraps to 0, while in free spins cyclePayLines is cleared.
                if (((possibleScatterWin == null ||
                    possibleScatterWin != null && !possibleScatterWin.Any()) &&
                    !CurrentSpinController.IsFreeSpinMode() &&
                    (!CurrentSpinController.IsAutoSpinMode() || CurrentSpinController.WillExitAutoSpinMode())) ||
                   celebrationsPlaying)
                {
                    plwIndex %= spinResult.PLW.Length;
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

    public override void OnIndexedReelStopped(int index, List<string> symbols)
    {

    }

    public override void HandleBonusHighlights(ISpinResult spinResult)
    {
    }

    public override IEnumerator KillPaylineCycle()
    {
        // Stopping coroutainer first halts fades and cycles running on it; the FX stop routines
        // are started on it afterwards so they are not cut off.
        coroutainer.StopAllCoroutines();
        coroutainer.StartCoroutine(FxManager.Instance.StopFXGroup("WinCelebrations"));
        coroutainer.StartCoroutine(FxManager.Instance.StopFXGroup("ReelsFX"));

        // Each faded symbol gets full alpha back through tk2d or SpriteRenderer, and its Idle
        // animation if it has an Animator, before the list is emptied.
        foreach (var sym in symbolsFading)
        {
            var tk2d = sym.GetComponent<tk2dSprite>();
            var unitys = sym.GetComponent<SpriteRenderer>();
            if (tk2d != null)
            {
                tk2dSpriteUtils.AlphaTo(tk2d, 1f);
            }
            else if (unitys != null)
            {
                UnitySpriteUtils.AlphaTo(unitys, 1f);
            }

            if (sym.GetComponent<Animator>() != null)
            {
                sym.GetComponent<Animator>().Play("Idle");
            }
        }
        symbolsFading.Clear();

        Base_SlotsSubView_KillPaylineCycle();
        yield return null;
    }

    /// <summary>
    /// Stops reels one at a time, VariableReelStopTime apart, and hands each reel its aux info and
    /// OnSpinStopped as the stop callback. These run on this view rather than coroutainer, so
    /// KillPaylineCycle does not halt them.
    /// </summary>
    public override IEnumerator StopSpin(int[][] reelsBySymbolIndex, ISpinResult spinResult)
    {
        // from unpacking result
        RepackReelSymbols(ref spinResult);
        var result = ((OpulentPhoenixSlotsModels.SpinResult)spinResult);

        for (var i = 0; i < slotReels.Length; ++i)
        {
            var sr = (OpulentPhoenixSlotReel)slotReels[i];
            var visibleSymbols = reelsBySymbolIndex[i];
            var auxInfo = result.ReelsBySymbolAuxInfo[i];
            StartCoroutine(sr.StopSpin(visibleSymbols, auxInfo, OnSpinStopped));
            SendStopAlert(i, reelsBySymbolIndex);
            yield return new WaitForSeconds(CurrentSpinController.VariableReelStopTime);
        }
    }

    public List<GameObject> GetViewObjects()
    {
        return viewObjects;
    }

    protected override IEnumerator SpinResultHelper(ISpinResult spinResult)
    {
        // CyclePaylines loops only while cyclePayLines is true, so it is set before the cycle
        // starts.
        cyclePayLines = true;
        yield return StartCoroutine(CyclePaylines((SpinResult)spinResult));
    }

    /// <summary>
    /// Gives every reel its transform replacement for this result. IsFreeSpinMode is checked first,
    /// so PhoenixFeature is only read in free spins. PhoenixEnables is indexed by reel there, so it
    /// needs an entry for each reel.
    /// </summary>
    public void AssignTransformSymbolReplacement(ISpinResult spinResult)
    {
        var phoenixFeature = ((OpulentPhoenixSlotsModels.SpinResult)spinResult).PhoenixFeature;
        for (int i = 0; i < slotReels.Length; i++)
        {
            var slotReel = (OpulentPhoenixSlotReel)slotReels[i];
            if (CurrentSpinController.IsFreeSpinMode() && phoenixFeature.PhoenixEnables[i])
            {
                // use the crazy order to place PHOENIX_6 on top
                // so the next symbol set will be visible below
                slotReel.SetTransformSymbolReplacement(
                    new int[]
                    {
                        symbolsAtIndexPosition.IndexOf("PHOENIX_6"),
                        symbolsAtIndexPosition.IndexOf("PHOENIX_5"),
                        symbolsAtIndexPosition.IndexOf("PHOENIX_4"),
                        symbolsAtIndexPosition.IndexOf("PHOENIX_3"),
                        symbolsAtIndexPosition.IndexOf("PHOENIX_2"),
                        symbolsAtIndexPosition.IndexOf("PHOENIX_1"),
                        symbolsAtIndexPosition.IndexOf("PHOENIX_0"),
                    });
            }
            else
            {
                // Reels without an enabled phoenix, and every reel outside free spins, use the
                // result's TransformSymbolTargetIndex.
                slotReel.SetTransformSymbolReplacement(((OpulentPhoenixSlotsModels.SpinResult)spinResult).TransformSymbolTargetIndex);
            }
        }
    }

    /// <summary>
    /// Takes the feature from a spin result and applies it to the toppers.
    /// </summary>
    public IEnumerator ActivatePhoenix(ISpinResult spinResult)
    {
        PhoenixFeature phoenixFeature = ((OpulentPhoenixSlotsModels.SpinResult)spinResult).PhoenixFeature;
        yield return ActivatePhoenix(phoenixFeature);
    }

    /// <summary>
    /// Sets each topper to Active or Inactive from PhoenixEnables[i], then yields one frame so
    /// callers can yield on it. It needs an entry for every topper.
    /// </summary>
    private IEnumerator ActivatePhoenix(PhoenixFeature phoenixFeature)
    {
        for (int i = 0; i < toppers.Length; i++)
        {
            Animator animator = toppers[i].GetComponent<Animator>();

            if (phoenixFeature.PhoenixEnables[i])
            {
                animator.Play("Active");
            }
            else
            {
                animator.Play("Inactive");
            }
        }

        yield return null;
    }

    /// <summary>
    /// Sets every topper to Inactive regardless of its current state.
    /// </summary>
    private void DeactivatePhoenix()
    {
        for (int i = 0; i < toppers.Length; i++)
        {
            Animator animator = toppers[i].GetComponent<Animator>();
            animator.Play("Inactive");
        }
    }

    /// <summary>
    /// Active toppers replay Active, which also turns Schwing, Animation or Extended back into
    /// Active. The rest are hidden in free spins and made inactive otherwise; leaving free spins
    /// also hides the sparkle.
    /// </summary>
    private void TogglePhoenix(bool freeSpins)
    {
        for (int i = 0; i < toppers.Length; i++)
        {
            Animator animator = toppers[i].GetComponent<Animator>();
            if (IsPhoenixActive(toppers[i]))
            {
                animator.Play("Active");
            }
            else
            {
                animator.Play(freeSpins ? "Hidden" : "Inactive");
            }
        }

        if (!freeSpins)
        {
            HidePhoenixSparkle();
        }
    }

    /// <summary>
    /// On each reel with an active topper, this sorts the visible symbols by yPosition and groups
    /// consecutive runs whose Frame child is active. For example, frames active at positions 0, 1
    /// and 3 give the groups [0, 1] and [3]. Each group then gets a transition effect and becomes
    /// consecutive phoenix symbols.
    /// </summary>
    public IEnumerator PlayPhoenixBurst()
    {
        int phoenix0 = symbolsAtIndexPosition.IndexOf("PHOENIX_0");

        List<List<List<GameObject>>> reelSymbolLists = new List<List<List<GameObject>>>();
        for (int i = 0; i < toppers.Length; i++)
        {
            if (IsPhoenixActive(toppers[i]))
            {
                var slotReel = (OpulentPhoenixSlotReel)slotReels[i];
                var visibleSymbols = slotReel.getVisibleSymbols().OrderBy(x => x.GetComponent<SlotSymbolController>().yPosition).ToList();
                var symbolLists = new List<List<GameObject>>();
                for (int j = 0; j < visibleSymbols.Count; j++)
                {
                    List<GameObject> symbols = null;
                    for (int k = j; k < visibleSymbols.Count; k++)
                    {
                        if (!visibleSymbols[k].transform.Find("Frame").gameObject.activeSelf)
                        {
                            break;
                        }
                        if (symbols == null)
                        {
                            symbols = new List<GameObject>();
                        }
                        symbols.Add(visibleSymbols[k]);
                        // Moving j to the last symbol of the run makes the outer loop resume after
                        // the run.
                        j = k;
                    }
                    if (symbols != null)
                    {
                        symbolLists.Add(symbols);
                    }
                }
                reelSymbolLists.Add(symbolLists);
            }
        }

        // along with the animator "Animation" state, trigger
        // the dropping transition reveals
        // trigger the activation of the sparkle animations
        // over the top phoenix(es)
        yield return null;

        for (int i = 0; i < toppers.Length; i++)
        {
            if (IsPhoenixActive(toppers[i]))
            {
                Animator animator = toppers[i].GetComponent<Animator>();
                animator.Play("Animation");
            }
        }

        SoundManager.GetInstance().PlaySoundEffect(ConfigManager.Config.GetBundleForGame("OpulentPhoenix"), SoundList.OpulentPhoenix_LSLoopBirdStart, 0.35f);
        SoundManager.GetInstance().PlaySoundEffect(ConfigManager.Config.GetBundleForGame("OpulentPhoenix"), SoundList.OpulentPhoenix_Flame, 0.35f);

        List<GameObject> phoenixTransitions = new List<GameObject>();
        for (int i = 0; i < reelSymbolLists.Count; i++)
        {
            var symbolLists = reelSymbolLists[i];
            if (symbolLists.Count == 0)
            {
                continue;
            }

            foreach (var symbols in symbolLists)
            {
                if (symbols.Count == 0)
                {
                    continue;
                }

                // The effect sits on the middle symbol: index Count / 2, so a group of 3 uses
                // index 1 and a group of 2 also uses index 1.
                GameObject symbol = symbols[symbols.Count / 2];
                GameObject phoenixTransition = symbol.transform.Find("PhoenixTransition").gameObject;
                phoenixTransition.SetActive(true);

                // The height follows the group's share of the reel; with 5 visible symbols, a
                // group of 3 gives 3 / 5 × 1.029 ≈ 0.617.
                float scale = (float)symbols.Count / (float)getVisibleSymbolsPerReel() * 1.029f;
                phoenixTransition.transform.localScale = new Vector3(1.029f, scale, 1);

                // the inside symbols appear at the 0.83 mark so let's sync scaling in the middle
                // of the two phoenixTransition animations
                Vector3 position = phoenixTransition.transform.position;
                // Centers the effect vertically halfway between the first and last symbol of the
                // group.
                position.y = Mathf.Lerp(symbols[0].transform.position.y, symbols[symbols.Count - 1].transform.position.y, 0.5f);
                phoenixTransition.transform.position = position;

                phoenixTransition.GetComponent<Animator>().Play("PhoenixTransition");
                phoenixTransitions.Add(phoenixTransition);
            }
        }

        // no symbols to burst, so skip this
        if (phoenixTransitions.Count == 0)
        {
            yield break;
        }

        SoundManager.GetInstance().PlaySoundEffect(ConfigManager.Config.GetBundleForGame("OpulentPhoenix"), SoundList.OpulentPhoenix_FireBall, 0.35f);

        // the fire movement takes 1.8 seconds
        // the "transition animation takes 1.0 seconds"
        // so for some reason, we wait a little over halfway
        // to show the inner symbols
        yield return new WaitForSeconds(0.85f);

        for (int i = 0; i < reelSymbolLists.Count; i++)
        {
            var symbolLists = reelSymbolLists[i];
            if (symbolLists.Count == 0)
            {
                continue;
            }

            foreach (var symbols in symbolLists)
            {
                // Symbols are assigned PHOENIX_0, PHOENIX_1 and so on in ascending yPosition
                // order. phoenix0 + offset relies on the phoenix names sitting at consecutive
                // indices in symbolsAtIndexPosition.
                int offset = 0;
                foreach (var symbol in symbols)
                {
                    SlotSymbolController sc = symbol.GetComponent<SlotSymbolController>();
                    sc.SetSymbol(phoenix0 + offset, sc.yPosition, i, reelNotStopping: false);
                    offset++;
                }
            }
        }

        yield return null;

        // set the proper frames after they've been changed
        foreach (OpulentPhoenixSlotReel slotReel in slotReels)
        {
            // Runs a frame after the symbol swap so the frames reflect the new phoenix symbols.
            slotReel.UpdateSymbolFrames();
        }

        yield return null;

        // hide the phoenix transition objects. Wait times might need adjusting
        // for retina.
        StartCoroutine(
            DisableGameObjects(phoenixTransitions, 1.5f)
        );
    }

    /// <summary>
    /// After the delay, waits until every reel up to reelIndex has settled, then restarts Schwing
    /// from the beginning on active toppers and on SUN symbols in those reels.
    /// </summary>
    private IEnumerator PlayPhoenixSchwing(int reelIndex, float delay)
    {
        yield return new WaitForSeconds(delay);

        for (int i = 0; i <= reelIndex; i++)
        {
            yield return WaitTilFinalSymbolsAreSet(slotReels[i]);
        }

        foreach (GameObject topper in toppers)
        {
            if (IsPhoenixActive(topper))
            {
                topper.GetComponent<Animator>().Play("Schwing", 0, 0f);
            }
        }

        for (int i = 0; i <= reelIndex; i++)
        {
            foreach (var slotSymbol in slotReels[i].getVisibleSymbols())
            {
                GameObject symbol = slotSymbol.GetComponent<SlotSymbolController>().GetActiveSymbol();
                if (symbol.name.Contains("SUN"))
                {
                    symbol.GetComponent<Animator>().Play("Schwing", 0, 0f);
                }
            }
        }
    }

    /// <summary>
    /// Plays the sparkle on layer 1 of the reel's topper when any framed phoenix symbol is visible
    /// on that reel after it settles.
    /// </summary>
    private IEnumerator TryShowPhoenixSparkle(int reelIndex)
    {
        yield return WaitTilFinalSymbolsAreSet(slotReels[reelIndex]);

        foreach (var slotSymbol in slotReels[reelIndex].getVisibleSymbols())
        {
            GameObject symbol = slotSymbol.GetComponent<SlotSymbolController>().GetActiveSymbol();
            if (symbol.name.Contains("PHOENIX") && slotSymbol.transform.Find("Frame").gameObject.activeSelf)
            {
                toppers[reelIndex].GetComponent<Animator>().Play("ShowSparkle", 1);
            }
        }
    }

    private void HidePhoenixSparkle()
    {
        foreach (var topper in toppers)
        {
            // Uses layer 1, so the layer 0 phoenix state that IsPhoenixActive reads is left alone.
            topper.GetComponent<Animator>().Play("HideSparkle", 1);
        }
    }

    /// <summary>
    /// Reads the layer 0 current state and treats the four phoenix-carrying states as active;
    /// Hidden and Inactive count as not active.
    /// </summary>
    private bool IsPhoenixActive(GameObject topper)
    {
        Animator animator = topper.GetComponent<Animator>();
        var hash = animator.GetCurrentAnimatorStateInfo(0).shortNameHash;
        return
            hash == Animator.StringToHash("Active") ||
            hash == Animator.StringToHash("Schwing") ||
            hash == Animator.StringToHash("Animation") ||
            hash == Animator.StringToHash("Extended");
    }

    public bool IsBonus(int index)
    {
        // Any symbol name containing "SUN" counts as the bonus symbol.
        string symbolName = symbolsAtIndexPosition[index];

        if (symbolName.Contains("SUN"))
        {
            return true;
        }
        return false;
    }

    public override void PlayBonusGame(SlotsBonusComponent bonusGame)
    {
        // Does nothing here; free-spin trigger visuals come through ShowBonusTriggeredAnims.
        return;
    }

    public override void ToggleFreeSpins(bool freeSpins)
    {
        // Swaps the Normal and FreeSpins children of mpf.
        mpf.transform.Find("Normal").gameObject.SetActive(!freeSpins);
        mpf.transform.Find("FreeSpins").gameObject.SetActive(freeSpins);

        // Toppers are toggled when leaving free spins, when there is no controller yet (as during
        // BuildGameView at load), or when the current controller is not in free-spin mode.
        // Entering free spins with the free-spin controller already current leaves them as they
        // are.
        if (!freeSpins || CurrentSpinController == null || !CurrentSpinController.IsFreeSpinMode())
        {
            TogglePhoenix(freeSpins);
        }
    }

    public override IEnumerator ShowBonusTriggeredAnims(ISpinResult spinResult)
    {
        // For each triggered instant free-spins component, this locks popsicle, enables cycling,
        // starts the scatter cycle on coroutainer, shows the plaque for the awarded count and then
        // enables skipping.
        foreach (ISlotsModelComponent iSlotsModelComponent in spinResult.BonusComponents)
        {
            if (iSlotsModelComponent is InstantFreeSpinsSpinResult && ((SlotsBonusComponent)iSlotsModelComponent).HasTriggered())
            {
                GetPopsicle().Lock();
                InstantFreeSpinsSpinResult fsComponent = (InstantFreeSpinsSpinResult)iSlotsModelComponent;
                cyclePayLines = true;
                FadeTallSymbol(spinResult);

                // trigger the start of the scatter wins right before the last reel symbol hits
                yield return new WaitForSeconds(0.366f);

                // allow the paylines to continually cycle
                coroutainer.StartCoroutine(CycleBonusSymbols(spinResult));

                yield return (StartCoroutine(ShowFSPlaque(fsComponent.FreeSpinsTriggerInstant.NumFreeSpins)));
                EnableSkip();
            }
        }
    }

    /// <summary>
    /// Shows the dialog's child named after the award, for example child "10" for 10 spins, so that
    /// child must exist. The dialog stays up for 3 s before HideFSPlaque.
    /// </summary>
    public override IEnumerator ShowFSPlaque(int freeSpinsAwarded)
    {
        SoundManager.GetInstance().PlaySoundEffect("main", SoundList.garvetra_FeatureTrigger, 0.5f);
        FreeSpinsDialog.SetActive(true);
        FreeSpinsDialog.transform.Find(freeSpinsAwarded.ToString()).gameObject.SetActive(true);
        yield return new WaitForSeconds(3f);
        HideFSPlaque();
    }

    public override void HideFSPlaque()
    {
        if (FreeSpinsDialog != null)
        {
            // Only children whose names parse to a non-zero integer are turned off; any other
            // child, including one named "0", keeps its active state.
            foreach (Transform child in FreeSpinsDialog.transform)
            {
                int result = 0;
                Int32.TryParse(child.gameObject.name, out result);

                if (result != 0)
                {
                    child.gameObject.SetActive(false);
                }
            }
            FreeSpinsDialog.SetActive(false);
        }
    }

    /// <summary>
    /// Polls once per frame until the number of controllers with yPosition above -1 equals the
    /// visible symbols per reel.
    /// </summary>
    IEnumerator WaitTilFinalSymbolsAreSet(SlotReel reel)
    {
        while (true)
        {
            int visibleSymbolCount = 0;
            foreach (var sc in reel.symbolControllers)
            {
                visibleSymbolCount += sc.yPosition > -1 ? 1 : 0;
            }

            if (visibleSymbolCount == getVisibleSymbolsPerReel())
            {
                break;
            }
            yield return null;
        }
    }

    /// <summary>
    /// Deactivates the given objects together after the delay; PlayPhoenixBurst uses it to remove
    /// its transition effects after 1.5 s.
    /// </summary>
    private IEnumerator DisableGameObjects(List<GameObject> objects, float delay)
    {
        yield return new WaitForSeconds(delay);

        foreach (GameObject obj in objects)
        {
            obj.SetActive(false);
        }
    }
}
