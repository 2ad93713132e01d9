/*
 * Runs the screen for a five-reel slot game in which the last reel can copy its symbols onto other
 * reels. PrepareView builds the background first, then the reels, the spin button and the spin
 * controllers, in that order. During a spin, OnSpinStart resets the reels. StopSpin stops each
 * reel, giving destination reels the source reel's symbols, and OnSpinStopped plays the reel-stop
 * and scatter sounds. CopyPasteReels slides an extra reel across the board, and CyclePaylines,
 * ShowAllPaylineWin and CycleBonusSymbols fade the winning symbols. These methods share
 * symbolsFading, cyclePayLines, Skip and mostRecentResult, and the fades run on the coroutainer so
 * that KillPaylineCycle can stop them all at once.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using DorveRo.MyVegas.Mobile.Network.Models.Games;
using DorveRo.MyVegas.Mobile.Network.Models.Games.SlotsModels;
using DorveRo.MyVegas.Mobile.Network.Models.Games.Slots.Components.InstantFreeSpinsModel;
using DorveRo.ZalvaRia.Mobile.Network.Models.Games.Garvetra.WildAztecGameModels;
using DorveRo.MyVegas.Mobile.Network.Models.Games.Garvetra.WildAztecSlotsModels;
using State = DorveRo.MyVegas.Mobile.Network.Models.Games.SlotsModels.State;
using SpinResult = DorveRo.MyVegas.Mobile.Network.Models.Games.SlotsModels.SpinResult;
using WildAztecSpinResult = DorveRo.MyVegas.Mobile.Network.Models.Games.Garvetra.WildAztecSlotsModels.SpinResult;
using WildAztecMetaData = DorveRo.ZalvaRia.Mobile.Network.Models.Games.Garvetra.WildAztecGameModels.MetaData;
using PossibleScatterPayWin = DorveRo.MyVegas.Mobile.Network.Models.Games.Garvetra.WildAztecSlotsModels.PossibleScatterPayWin;
using PossibleCopyPasteFeature = DorveRo.MyVegas.Mobile.Network.Models.Games.Garvetra.WildAztecSlotsModels.PossibleCopyPasteFeature;

public class WildAztecSlotsSubView : SlotsSubView
{
	#region Constants
	/// <summary>
	/// Used both as the pause before the base opening animation and as the fade length for the
	/// loops StopSpin silences.
	/// </summary>
	private const float OPENING_ANIMATION_DELAY = 0.25f;
	// Slot constants
	private const int NUMBER_OF_REELS = 5;
	private const int SYMBOLS_PER_REEL = 5;
	/// <summary>
	/// Symbol height returned by SymbolHeight and passed to each reel when it is created.
	/// </summary>
	private const float SYMBOL_HEIGHT = 279f;
	/// <summary>
	/// Index of the fifth reel. Its frame stays visible when idle, the copy-paste reel sits over
	/// it, and its strip and symbols are what get copied onto destination reels.
	/// </summary>
	private const int SOURCE_REEL_INDEX = 4;
	#endregion Constants

	#region Variables
	/// <summary>
	/// Wild symbol names handed to the five-of-a-kind celebration in ShowAllPaylineWin.
	/// </summary>
	protected IList<string> wilds;

	/// <summary>
	/// Extra reel built at the source reel's position. HideCopyPasteReel parks it far to the right,
	/// and CopyPasteReels slides it left over each destination reel.
	/// </summary>
	public WildAztecSlotReel copyPasteReel;
	/// <summary>
	/// Set when PlayOpeningAnimation starts the waiting music; OnSpinStart fades that music out and
	/// clears this flag, so the fade runs only once.
	/// </summary>
	private bool BGMusicOn;
	/// <summary>
	/// Number of reels so far in the current spin that showed MASK or MANWITHMASK while the scatter
	/// sound was still possible; it picks which hit sound plays.
	/// </summary>
	private int bonusSymbolsFound;
	/// <summary>
	/// Cleared once too few reels remain to reach three scatter reels; stays false until reel 0
	/// stops in the next spin.
	/// </summary>
	private bool playBonusSymbolSound;
	#endregion Variables

	#region Initialization

	/// <summary>
	/// Extends the base bundle list with the main bundle, the shared game bundles and this game's
	/// own bundle.
	/// </summary>
	public override List<string> GetBundleDependencies()
	{
		List<string> dependencies = base.GetBundleDependencies();
		dependencies.AddRange(new List<string>()
		{
			"main",
			SlotsConfig.BUNDLE_COMMON_GARVETRA,
			SlotsConfig.BUNDLE_COMMON_SYMBOLS,
			ConfigManager.Config.GetBundleForGame("WildAztec")
		});
		return dependencies;
	}

	protected override void SetupAvailableSymbolsPerReel()
	{

		// Reels 0 to 3 can spin any of the 13 symbols, while reel 4, the copy source, only spins
		// MAN and MANWITHMASK.
		AvailableSymbolsPerReel = new string[][]
		{
			new string[] { "MAN", "STATUE", "STAFF", "NECKLACE", "KNIFE", "A", "K", "Q", "J", "TEN", "NINE", "MASK", "MANWITHMASK" },
            new string[] { "MAN", "STATUE", "STAFF", "NECKLACE", "KNIFE", "A", "K", "Q", "J", "TEN", "NINE", "MASK", "MANWITHMASK" },
            new string[] { "MAN", "STATUE", "STAFF", "NECKLACE", "KNIFE", "A", "K", "Q", "J", "TEN", "NINE", "MASK", "MANWITHMASK" },
            new string[] { "MAN", "STATUE", "STAFF", "NECKLACE", "KNIFE", "A", "K", "Q", "J", "TEN", "NINE", "MASK", "MANWITHMASK" },
            new string[] { "MAN", "MANWITHMASK" }
		};
		// The same two names serve as majors and wilds, and both go to the five-of-a-kind
		// celebration.
		majors = new List<string>() { "MAN", "MANWITHMASK" };
		wilds = new List<string>() {"MAN", "MANWITHMASK" };
		SingularSymbols = new string[] { "MAN", "STATUE", "STAFF", "NECKLACE", "KNIFE", "A", "K", "Q", "J", "TEN", "NINE", "MASK", "MANWITHMASK" };
	}

	public override string GameName()
	{
		return "WildAztec";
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
		// Skip is cleared so the new spin's highlighting is not cut short, and ResetReels undoes
		// any copy-paste strips from the previous spin.
		Skip = false;
		ResetReels();
        if (BGMusicOn)
        {
            StartCoroutine(FadeOutThenStopMusic(0, 0.45f));
            BGMusicOn = false;
        }
    }

    /// <summary>
    /// Callback each reel fires when it stops (see StopSpin). It plays an escalating hit when the
    /// reel shows a scatter symbol, and the normal reel-stop sound otherwise.
    /// </summary>
    public override void OnSpinStopped(int index, List<int> symbolIndicies, float delayTime)
    {
        // Turns the stopped reel's symbol indices into names through symbolsAtIndexPosition.
        List<string> symbolNames = symbolIndicies.Select(x => symbolsAtIndexPosition[x]).ToList();
        if (index == 0)
        {
            bonusSymbolsFound = 0;
            playBonusSymbolSound = true;
        }

        // Example with 5 reels: when reel 3 stops with no scatters found, 1 remaining + (0 + 1) =
        // 2 < 3, so the sound is turned off, since even this reel and the last one could only
        // reach two.
        int reelsRemaining = slotReels.Length - (index + 1);

        if (reelsRemaining + (bonusSymbolsFound + 1) < 3)
        {

            playBonusSymbolSound = false;
        }

        // A scatter reel that still counts plays only the hit sounds and returns early, so the
        // ordinary reel-stop sound is skipped for it.
        if (symbolNames.Contains("MASK") || symbolNames.Contains("MANWITHMASK"))
        {

            if (playBonusSymbolSound == true)
            {
                bonusSymbolsFound++;
                float distanceToCenter;

                // The reel's stop delay is passed on as the sound's delay, so each hit lines up
                // with its reel landing.
                distanceToCenter = delayTime;

                // The hit file name is built from the count, for example count 3 gives
                // WildAztec_CusScatterOrchHit03; from the third hit on, impact and bell layers are
                // added.
                switch (bonusSymbolsFound)
                {
                    case 1:
                        SoundManager.GetInstance().PlaySoundEffect(ConfigManager.Config.GetBundleForGame(GameID), "Audio/" + "WildAztec_CusScatterOrchHit0" + bonusSymbolsFound, 0.4f, distanceToCenter);
                        break;
                    case 2:
                        SoundManager.GetInstance().PlaySoundEffect(ConfigManager.Config.GetBundleForGame(GameID), "Audio/" + "WildAztec_CusScatterOrchHit0" + bonusSymbolsFound, 0.4f, distanceToCenter);
                        break;
                    case 3:
                        SoundManager.GetInstance().PlaySoundEffect(ConfigManager.Config.GetBundleForGame(GameID), "Audio/" + "WildAztec_CusScatterOrchHit0" + bonusSymbolsFound, 0.4f, distanceToCenter);
                        SoundManager.GetInstance().PlaySoundEffect(ConfigManager.Config.GetBundleForGame("WildAztec"), SoundList.WildAztec_BigHitImpact, 0.35f, distanceToCenter);
                        SoundManager.GetInstance().PlaySoundEffect(ConfigManager.Config.GetBundleForGame("WildAztec"), SoundList.WildAztec_1Bell, 0.35f, distanceToCenter);
                        break;

                    case 4:
                        SoundManager.GetInstance().PlaySoundEffect(ConfigManager.Config.GetBundleForGame(GameID), "Audio/" + "WildAztec_CusScatterOrchHit0" + bonusSymbolsFound, 0.4f, distanceToCenter);
                        SoundManager.GetInstance().PlaySoundEffect(ConfigManager.Config.GetBundleForGame("WildAztec"), SoundList.WildAztec_BigHitImpact, 0.45f, distanceToCenter);
                        SoundManager.GetInstance().PlaySoundEffect(ConfigManager.Config.GetBundleForGame("WildAztec"), SoundList.WildAztec_1Bell, 0.4f, distanceToCenter);
                        break;
                    case 5:
                        SoundManager.GetInstance().PlaySoundEffect(ConfigManager.Config.GetBundleForGame(GameID), "Audio/" + "WildAztec_CusScatterOrchHit0" + bonusSymbolsFound, 0.4f, distanceToCenter);
                        SoundManager.GetInstance().PlaySoundEffect(ConfigManager.Config.GetBundleForGame("WildAztec"), SoundList.WildAztec_BigHitImpact, 0.5f, distanceToCenter);
                        SoundManager.GetInstance().PlaySoundEffect(ConfigManager.Config.GetBundleForGame("WildAztec"), SoundList.WildAztec_3Bell, 0.635f, distanceToCenter);
                        SoundManager.GetInstance().PlaySoundEffect(ConfigManager.Config.GetBundleForGame("WildAztec"), SoundList.WildAztec_VideoReelStop, 0.4f, distanceToCenter);
                        SoundManager.GetInstance().PlaySoundEffect(ConfigManager.Config.GetBundleForGame("WildAztec"), SoundList.WildAztec_BigHitImpact, 0.5f, distanceToCenter);
                        break;
                }

                return;
            }
        }
        // Reached by reels without a scatter symbol and by scatter reels once playBonusSymbolSound
        // is false.
        SoundManager.GetInstance().PlaySoundEffect("main", SoundList.garvetra_ReelStop, 0.3f, delayTime, false, false);
    }

    protected override void preloadSoundFiles()
    {
        // This caches win sounds 01 to 24; numbers under 10 get a leading zero so the names match,
        // for example garvetra_Win_07.
        for (int i = 1; i < 25; i++)
        {
            // The ternary pads single digits: i = 7 gives "audio/garvetra_Win_07", while i = 12
            // gives "audio/garvetra_Win_12".
            SoundManager.GetInstance().CacheSoundEffect("main", "audio/garvetra_Win_" + (i < 10 ? "0" : string.Empty) + i);
        }
        SoundManager.GetInstance().CacheSoundEffect("main", SoundList.garvetra_ReelStop);
        SoundManager.GetInstance().CacheSoundEffect("main", SoundList.garvetra_hitP1);
        SoundManager.GetInstance().CacheSoundEffect("main", SoundList.garvetra_hitP2);
    }

    public override void OnSpinComplete()
	{
	}

	/// <summary>
	/// Extra rotating messages that the base view shows in the message area.
	/// </summary>
	protected override List<string> GetAdditionalGenericMessages()
	{
		return new List<string>
		{
			"3 or more MASK trigger the Feature",
			"Play 30 Lines. Press Spin to Play",
			"Bet MAX to Win More!"
		};
	}

    /// <summary>
    /// The order matters: BuildMPF must run before BuildGameView, because the reels and
    /// FreeSpinsDialog hang off mpf. The spin button must exist before InitializeSpinControllers
    /// writes free-spin text to it.
    /// </summary>
    public override IEnumerator PrepareView()
    {
        // Reel x positions are reelsXOffset + index * reelSpacing: reel 0 at -701, reel 2 at -9,
        // reel 4 at 683.
        reelSpacing = 346f;
        reelsXOffset = -701f;

        // Bet lines that GetSpinCost adds to the paylines when pricing a spin.
        SideWager = 15; // default value to start

        // The saved slots state seeds the initial view and later picks which spin controller is
        // active.
        WildAztecMetaData metaData = (WildAztecMetaData)GameManager.GetInstance().GetMetaData();

        SetInitialState(metaData.SlotsState);

        yield return StartCoroutine(Base_SlotsSubView_PrepareView());

        yield return StartCoroutine(LoadReelStripJsonConfig());

        yield return StartCoroutine(BuildMPF());

        // Set just before BuildGameView, which passes it to the reels as their vertical offset.
        reelsYOffset = 35;

        yield return StartCoroutine(BuildGameView(mpf.transform, reelsXOffset, reelsYOffset, reelSpacing));

        yield return StartCoroutine(CreateSpinButton("main", "Prefabs/Widgets/SpinButton"));

        InitializeSpinControllers((State)metaData.SlotsState);
        ActivateSpinControllers();

        SetInitialMPFScale();

        InitializationHasCompleted();
    }

    /// <summary>
    /// Builds both controllers every time and starts on the normal one. If the first free-spin
    /// state still has spins left, it switches to the free-spin controller and shows the remaining
    /// count on the button.
    /// </summary>
    public override void InitializeSpinControllers(State slotsState)
    {
        SpinControllers = new List<ISpinController>();

        WildAztecSlotsSpinController normalSpinController = AddSpinController<WildAztecSlotsSpinController>(slotsState);
        WildAztecFreeSpinController freeSpinController = AddSpinController<WildAztecFreeSpinController>(slotsState);

        CurrentSpinController = normalSpinController;

        if (slotsState.FreeSpinState != null && slotsState.FreeSpinState.Length > 0 && slotsState.FreeSpinState[0].NumRemainingFreeSpins > 0)
        {
            CurrentSpinController = freeSpinController;
            spinButton.SetTypeText("FREE");
            spinButton.SetSpinText("SPINS");
            spinButton.SetAmount(slotsState.FreeSpinState[0].NumRemainingFreeSpins);
        }

        // The handler is added as a component on this object and given this view before it becomes
        // SpinCompleteHandler.
        WildAztecSpinCompleteHandler spinCompleteHandler = gameObject.AddComponent<WildAztecSpinCompleteHandler>();
        spinCompleteHandler.Initialize(this);

        SpinCompleteHandler = spinCompleteHandler;
    }

    public override IEnumerator PlayOpeningAnimation()
    {
        yield return StartCoroutine(AnimateMPFToProperScale());

        // Waiting music only starts for a SlotsSpinController, so a view that resumes into free
        // spins opens without it.
        if (CurrentSpinController is SlotsSpinController)
        {
            SoundManager.GetInstance().SwitchMusic(ConfigManager.Config.GetBundleForGame("WildAztec"), SoundList.WildAztec_Waiting, 0.30f, 0, 0, true);
            BGMusicOn = true;
        }
        yield return new WaitForSeconds(OPENING_ANIMATION_DELAY);
        yield return StartCoroutine(Base_SlotsSubView_PlayOpeningAnimation());
    }

    public override long GetSpinCost()
    {
        // Cost = wager per line × (NUMBER_OF_PAYLINES + SideWager); for example, 10 per line with
        // 30 paylines and SideWager 15 gives 300 + 150 = 450.
        return popsicle.GetWagerPerLine() * NUMBER_OF_PAYLINES + popsicle.GetWagerPerLine() * SideWager;
    }

    public override void ShowPaytable()
    {
        // Opens the paytable dialog from this game's bundle; the callback does nothing with the
        // dialog.
        DialogManager.GetInstance().ShowDialogInAssetBundle(ConfigManager.Config.GetBundleForGame(GameID), "prefabs/Paytable/PaytableDialog", (d) =>
        {
        });
    }

    public override IEnumerator PlayClosingAnimation()
    {
        // The controller is cast by mode so that its own coroutines stop before the FX groups are
        // torn down.
        if (!(CurrentSpinController.IsFreeSpinMode()))
        {
            (CurrentSpinController as WildAztecSlotsSpinController).StopAllCoroutines();
        }
        else
        {
            (CurrentSpinController as WildAztecFreeSpinController).StopAllCoroutines();
        }
        
        yield return coroutainer.StartCoroutine(FxManager.Instance.StopFXGroup("WinCelebrations"));
        yield return coroutainer.StartCoroutine(FxManager.Instance.StopFXGroup("ReelsFX"));
        // Also ends fades, payline drawing and bonus-symbol cycling, which all run on the
        // coroutainer.
        coroutainer.StopAllCoroutines();

        yield return null;

        yield return Base_SubViewController_PlayClosingAnimation();
        // Music stops only after the base closing animation has finished.
        SoundManager.GetInstance().StopMusic();
    }

    #endregion Initialization

    #region MPF
    /// <summary>
    /// Loads the background prefab and anchors it at the middle center. It then adds the
    /// FxCoroutainer that hosts every symbol fade and payline drawing, so it must run before any
    /// win display.
    /// </summary>
    protected IEnumerator BuildMPF()
    {
        yield return AssetBundleManager.GetAssetFromBundle<GameObject>(ConfigManager.Config.GetBundleForGame(GameID), "prefabs/Slots/MPF/WildAztecSlotsBG", (prefab) =>
        {
            mpf = InstantiateAndAnchorPrefab(prefab, NinePointAnchor.Location.MiddleCenter, new Vector3(0, 0, -10));
            viewObjects.Add(mpf);
            coroutainer = mpf.AddComponent<FxCoroutainer>();
        }, bypassLoadQueue: true);
    }
    #endregion MPF

    #region Reels
    /// <summary>
    /// Builds the base view, then switches to free-spin art when the saved state still has free
    /// spins. It also looks up the plaque, creates the loyalty bar and loads the five-of-a-kind
    /// effect prefab.
    /// </summary>
    protected override IEnumerator BuildGameView(Transform subViewRenderPlaneParent, float xOffset, float yOffset, float reelXSpacing = -657f, List<float> specificReelYOffsets = null)
    {
        yield return StartCoroutine(Base_SlotsSubView_BuildGameView(subViewRenderPlaneParent, xOffset, yOffset, reelSpacing));

        // Reads the view's metaData field, not the local variable from PrepareView.
        var state = (State)metaData.GetState("SlotsState");
        if (state.FreeSpinState != null && state.FreeSpinState.Length > 0 && state.FreeSpinState[0].NumRemainingFreeSpins > 0)
        {
            // While free spins are being resumed, the popsicle is hidden and the board shows its
            // free-spin art.
            popsicle.gameObject.SetActive(false);
            ToggleFreeSpins(true);
        }
        // ShowFSPlaque and HideFSPlaque depend on this child of the background.
        FreeSpinsDialog = mpf.transform.Find("FreeSpinsDialog").gameObject;

        yield return StartCoroutine(AccumulatorFactory.CreateLoyaltyAccumulator(sidebarController, (accumulator) =>
        {
            loyaltyAccumulator = accumulator.GetComponent<LoyaltyBarAccumulator>();
            loyaltyAccumulator.Setup(PlayerProgressManager.GetInstance().loyaltyAccumulatorBalance, PlayerProgressManager.GetInstance().loyaltyIsAvailable);
        }));
        payLineToUse = typeof(WildAztecPayLine);
        yield return AssetBundleManager.GetAssetFromBundle<GameObject>(SlotsConfig.BUNDLE_COMMON_GARVETRA, "FX/FiveOfAKindEffect", (prefab) =>
        {
            // Kept for ShowAllPaylineWin, which passes it to the five-of-a-kind celebration.
            m_fiveOfAKindFXPrefab = prefab;
        });
    }
    // Used to draw lines in Game setup
    public override void generatePayline(IPayLine target, int payline)
    {
        // Hands the payline builder this game's visible rows per reel, the payline material and
        // fixed drawing values.
        target.BuildPayLine(-18f, payline, getVisibleSymbolsPerReel(), 1000, paylineMaterial, 2000, -30);
    }
    /// <summary>
    /// Builds a holder object with an inactive copy of every common symbol at 0.9 scale and passes
    /// it to each reel as its symbol template. It then creates the five reels and the copy-paste
    /// reel, and finally destroys the holder.
    /// </summary>
    protected override IEnumerator BuildSlotReels(int numberOfReels, float xOffset, float yOffset, State slotsState, string slotSymbolPrefab = "prefabs/Slots/Reels/SlotSymbol", int[][] recoveredReelsBySymbolIndex = null, float reelXSpacing = -657f, List<float> specificReelYOffsets = null)
    {
        GameObject symbolPrefab = null;
        yield return AssetBundleManager.GetAssetFromBundle<GameObject>(ConfigManager.Config.GetBundleForGame(GameID), slotSymbolPrefab, (name) =>
        {
            symbolPrefab = GameObject.Instantiate(name);
            name.transform.position = name.transform.position + new Vector3(0, 0, 500f);
        });

        foreach (string symbol in CommonSymbols)
        {
            yield return AssetBundleManager.GetAssetFromBundle<GameObject>(SlotsConfig.BUNDLE_COMMON_SYMBOLS, symbol, (prefab) =>
            {
                GameObject symbolObj = GameObject.Instantiate(prefab);
                
                symbolObj.name = prefab.name;
                symbolObj.transform.parent = symbolPrefab.transform;
                symbolObj.transform.localPosition = new Vector3(0, 0, 0);
                symbolObj.transform.localScale = new Vector3(.9f, .9f, .9f);
                symbolObj.SetActive(false);
            });
        }

        // Symbols that stay drawn in front of the reel frame when they land.
        List<string> LargeSymbols = new List<string>();
        LargeSymbols.Add("MAN");
        LargeSymbols.Add("MASK");
        LargeSymbols.Add("MANWITHMASK");

        FindSymbolGroupIndices(slotsState);

        int[][] reelSymbols;

        // Recovered symbol indices take priority over the symbols stored in the state when both
        // are present.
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
            GameObject reelGO = new GameObject("SlotReel-" + reelIndex);
            reelGO.transform.parent = viewAnchors.middleCenter.transform;
            // Each reel sits at xOffset plus its index times reelSpacing, at height yOffset.
            reelGO.transform.localPosition = new Vector3(xOffset + (reelIndex * reelSpacing), yOffset, 0);
            WildAztecSlotReel reel = reelGO.AddComponent<WildAztecSlotReel>();
            // Gives each reel the same starting read position in the result column, so it matches
            // the copy-paste reel.
            reel.SetReelStripReadIndexStart(Offset_ReelResultIndex);

            slotReels[reelIndex] = reel;

            List<string> symbols = new List<string>(symbolsAtIndexPosition);
            ReelStrip reel_strip = ReelStrips.GetStripByName("Reel" + reelIndex);
            // Tells the strip which symbols are singular before the reel reads it.
            reel_strip.SetSingles(SingularSymbolIndices);

            reel.CreateReel(this, symbolPrefab, symbols, getVisibleSymbolsPerReel(), reelIndex, SymbolHeight(), AvailableSymbolsPerReel[reelIndex], reelSymbols[reelIndex], reel_strip, yOffset, 256f, 300f);
            reel.SetSymbolsThatFinishInFrontOfReels(LargeSymbols);
			// The frame's z is -30 - (numberOfReels - reelIndex): -35 for reel 0 up to -31 for
			// reel 4.
			yield return StartCoroutine(reel.CreateFrame(ConfigManager.Config.GetBundleForGame(GameID), "prefabs/Slots/Reels/StaticBonusFrame", new Vector3(0, 576f, -30 + -(numberOfReels - reelIndex))));

			viewObjects.Add(reelGO);
        }

        (slotReels[SOURCE_REEL_INDEX] as WildAztecSlotReel).ShowFrame(WildAztecSlotReel.Frame.Idle);

        // The copy-paste reel reuses the source reel's index, strip, symbol set and result column,
        // so it always looks like the source reel. It gets the BonusFrame prefab at z -35.
        GameObject copyPasteReelGO = new GameObject("CopyPasteReel");
        copyPasteReelGO.transform.parent = viewAnchors.middleCenter.transform;
        copyPasteReelGO.transform.localPosition = slotReels[SOURCE_REEL_INDEX].transform.localPosition;
        copyPasteReel = copyPasteReelGO.AddComponent<WildAztecSlotReel>();
        copyPasteReel.SetReelStripReadIndexStart(Offset_ReelResultIndex);
        copyPasteReel.CreateReel(this, symbolPrefab, new List<string>(symbolsAtIndexPosition), getVisibleSymbolsPerReel(), SOURCE_REEL_INDEX, SymbolHeight(), AvailableSymbolsPerReel[SOURCE_REEL_INDEX], reelSymbols[SOURCE_REEL_INDEX], ReelStrips.GetStripByName("Reel" + SOURCE_REEL_INDEX), yOffset, 256f, 300f);
        copyPasteReel.SetSymbolsThatFinishInFrontOfReels(LargeSymbols);
		yield return StartCoroutine(copyPasteReel.CreateFrame(ConfigManager.Config.GetBundleForGame(GameID), "prefabs/Slots/Reels/BonusFrame", new Vector3(0, 576f, -35f)));

        viewObjects.Add(copyPasteReelGO);

        copyPasteReel.ShowFrame(WildAztecSlotReel.Frame.Idle);

        // Moves it off screen until CopyPasteReels brings it back.
        HideCopyPasteReel();

        // Safe only after every CreateReel call above has used the holder.
        GameObject.Destroy(symbolPrefab);
    }

    /// <summary>
    /// Registers the winnings as a chip claim and plays the win celebration. While it plays,
    /// celebrationsPlaying is true, which CyclePaylines reads to keep wrapping.
    /// </summary>
    protected override IEnumerator AllPaylineLevelCelebration(string level, long totalWinnings)
    {
        int claimID = ChipMeter.instance.AddClaim(totalWinnings);
        GarvetraWinCelebrations celeb;
        // The celebration is flagged as automatic during free spins or auto spins.
        celeb = new GarvetraWinCelebrations(level, totalWinnings, CurrentSpinController.IsFreeSpinMode() || CurrentSpinController.IsAutoSpinMode(), claimID: claimID);
        celeb.winDialogPrefab = mpf.transform.Find("WinDialogue").gameObject;
        celebrationsPlaying = true;
        yield return FxManager.Instance.SpawnFX(celeb, "WinCelebrations");
        celebrationsPlaying = false;
        // A claim ID of int.MinValue gets a display refresh instead of a claim.
        if (claimID == int.MinValue)
        {
            EventManager.OnUpdateChipDisplay();
        }
        else
        {
            EventManager.OnClaimChips(claimID);
        }

        // An auto spin that continues sets Skip, which ends the payline display for that spin.
        if (CurrentSpinController.IsAutoSpinMode() && !CurrentSpinController.WillExitAutoSpinMode())
        {
            Skip = true;
        }
    }

    /// <summary>
    /// True when any bonus component is a free-spins result that has triggered.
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
    /// Plays the five-of-a-kind effect, then fades the winning symbols of every payline once.
    /// Without a copy-paste feature the effect gets the default source reel and no destination
    /// reels.
    /// </summary>
    public override IEnumerator ShowAllPaylineWin(ISpinResult spinResult)
    {
        PossibleCopyPasteFeature possibleCopyPasteFeature = (mostRecentResult as WildAztecSpinResult).PossibleCopyPasteFeature;
        int[] destinationReelIndices = possibleCopyPasteFeature != null ? possibleCopyPasteFeature.DestinationReelIndices : null;
        int sourceReelIndex = possibleCopyPasteFeature != null ? possibleCopyPasteFeature.SourceReelIndex : SOURCE_REEL_INDEX;
        IManagedFx fx = new WildAztecFiveOfAKindCelebration(mostRecentResult.PLW, mostRecentResult.ReelsBySymbolIndex, m_fiveOfAKindFXPrefab, majors, symbolsAtIndexPosition, slotReels, wilds, sourceReelIndex, destinationReelIndices);
        yield return FxManager.Instance.SpawnFX(fx, "ReelsFX");

        // PLW is a flat list of triples: payline index, payout, reel mask.
        for (int plwIndex = 0; plwIndex < spinResult.PLW.Length && !Skip; plwIndex += 3)
        {
            int paylineIndex = (int)spinResult.PLW[plwIndex];
            int mask = (int)spinResult.PLW[plwIndex + 2];

            List<int> payLineYValues = GameManager.GetInstance().GetMetaData().GetSlotPaylines()[paylineIndex];
            // Symbols are faded only while this result is still the newest one; otherwise the
            // reels may already be showing another spin.
            if (mostRecentResult == spinResult)
            {
                for (int i = 0; i < payLineYValues.Count; i++)
                {
                    // Bit i of the mask marks reel i as winning. For mask 7 (00111), reels 0, 1
                    // and 2 fade: 7 becomes 3, then 1, then 0. Subtracting 1 before halving simply
                    // drops the low bit.
                    if (mask % 2 == 1 && slotReels[i].getSymbolByLocation(payLineYValues[i]) != null)
                    {
                        GameObject symbolObj = SlotReels[i].getSymbolByLocation(payLineYValues[i]).GetComponent<SlotSymbolController>().GetActiveSymbol();
                        symbolsFading.Add(symbolObj);
                        coroutainer.StartCoroutine(FadeSymbol(symbolObj));
                        mask--;
                    }
                    mask = mask / 2;
                }
            }
        }

        // A skipped display also skips the win flyoff and its 2.5 second wait.
        if (Skip)
        {
            yield break;
        }

        // The flyoff runs on its own while this coroutine waits a fixed 2.5 seconds.
        StartCoroutine(ShowWinFlyoff(spinResult.TotalPayout));
        yield return new WaitForSeconds(2.5f);
    }

    /// <summary>
    /// While cyclePayLines is set and Skip is not, this re-fades the symbols of the first scatter
    /// win once a second. ShowBonusTriggeredAnims starts it on the coroutainer, so KillPaylineCycle
    /// stops it.
    /// </summary>
    public IEnumerator CycleBonusSymbols(ISpinResult spinResult)
    {
        CalculateOffset(spinResult);
        PossibleScatterPayWin[] possibleScatterPayWins = (spinResult as WildAztecSpinResult).PossibleScatterPayWin;
        GameObject[] bonusSymbols = null;
        if (possibleScatterPayWins != null)
        {
            bonusSymbols = GetBonusSymbolsFromOutcome((spinResult as WildAztecSpinResult).PossibleScatterPayWin[0]);
        }

        while (cyclePayLines && !Skip)
        {
            foreach (var bsym in bonusSymbols)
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

            yield return new WaitForSeconds(1.0f);
        }
    }

    /// <summary>
    /// Each entry of ReelRowsContributing is a [reel, row] pair, and it is turned into that reel's
    /// symbol object at that row.
    /// </summary>
    private GameObject[] GetBonusSymbolsFromOutcome(PossibleScatterPayWin possibleScatterPayWin)
    {
        List<GameObject> symbols = new List<GameObject>();
        foreach (int[] reelSymIndex in possibleScatterPayWin.ReelRowsContributing)
        {
            symbols.Add(slotReels[reelSymIndex[0]].getSymbolByLocation(reelSymIndex[1]));
        }
        return symbols.ToArray();
    }

    /// <summary>
    /// Loops over the wins for display. When a scatter win exists it shows a scatter message first,
    /// then steps through payline triples, fading their symbols and drawing each line for two
    /// seconds.
    /// </summary>
    protected override IEnumerator CyclePaylines(SpinResult spinResult)
    {
        bool loopedOnce = false;
        PossibleScatterPayWin[] possibleScatterWin = (spinResult as WildAztecSpinResult).PossibleScatterPayWin;
        // Nothing is shown for a losing spin or for a result that a newer spin has replaced.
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
            // With payline wins, the scatter message shows only once before cycling moves on.
            // Without them, cycling ends after this pass, once no celebration is playing.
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
                // Each pass through the scatter message waits one second before the next.
                yield return new WaitForSeconds(1f);
            }
            else
            {
                // Reads the next triple: payline index, its payout and its reel mask.
                int paylineIndex = (int)spinResult.PLW[plwIndex];
                long paylinePayout = spinResult.PLW[plwIndex + 1];
                int mask = (int)spinResult.PLW[plwIndex + 2];
                List<List<int>> slotsPaylines = GameManager.GetInstance().GetMetaData().GetSlotPaylines();
                // A payline missing from the metadata is skipped with no drawing and no wait, but
                // the index still advances below.
                if (slotsPaylines != null && slotsPaylines[paylineIndex] != null)
                {
                    List<int> payLineYValues = slotsPaylines[paylineIndex];
                    if (mostRecentResult == spinResult)
                    {
                        for (int i = 0; i < payLineYValues.Count; i++)
                        {
                            if (mask % 2 == 1)
                            {
                                // Same mask walk as in ShowAllPaylineWin, one bit per reel from
                                // reel 0.
                                GameObject symbolObj = SlotReels[i].getSymbolByLocation(payLineYValues[i]).GetComponent<SlotSymbolController>().GetActiveSymbol();
                                symbolsFading.Add(symbolObj);
                                coroutainer.StartCoroutine(FadeSymbol(symbolObj));
                                mask--;
                            }
                            mask = mask / 2;
                        }
                        yield return coroutainer.StartCoroutine(DrawPayline(spinResult.TotalPayout, paylineIndex, paylinePayout, mask, spinResult));
                    }

                    yield return new WaitForSeconds(2f);
                }

                if (mostRecentResult == spinResult)
                {
                    // Advancing by 3 moves to the next triple. loopedOnce latches once the index
                    // has passed the end of PLW.
                    HidePayline(paylineIndex);
                    plwIndex += 3;
                    if (!loopedOnce)
                    {
                        loopedOnce = plwIndex >= spinResult.PLW.Length;
                    }

                    // Wraps back to the first payline forever during a celebration, or in manual
                    // play with no scatter win. Otherwise cycling stops after one full pass.
                    // Example: PLW length 6 gives 0, 3, 6, and 6 % 6 = 0 in manual play.
                    if ((possibleScatterWin == null || (possibleScatterWin != null && !possibleScatterWin.Any()))
                        && (!CurrentSpinController.IsFreeSpinMode() && (!CurrentSpinController.IsAutoSpinMode() || CurrentSpinController.WillExitAutoSpinMode()))
                        || celebrationsPlaying)
                    {
                        plwIndex %= spinResult.PLW.Length;
                    }
                    else if (loopedOnce)
                    {
                        cyclePayLines = false;
                    }
                }
            }
        }
    }

    #endregion Reels

    #region Symbols

    public override void OnIndexedReelStopped(int index, List<string> symbols)
    {
    }

    /// <summary>
    /// Rows are flipped with 2 - x (row 0 becomes 2, row 2 becomes 0) before being compared with
    /// symbolIndex at this reel; only the lowest mask bit is checked.
    /// </summary>
    private bool BonusSymbolInPayline(int index, int payLineIndex, int mask, int symbolIndex)
    {
        List<int> paylineSymbols = GameManager.GetInstance().GetMetaData().GetSlotPaylines()[payLineIndex];
        paylineSymbols = paylineSymbols.Select(x => 2 - x).ToList();
        if (paylineSymbols[index] == symbolIndex && mask % 2 == 1)
        {
            return true;
        }
        return false;
    }

    public override void HandleBonusHighlights(ISpinResult spinResult)
    {
    }

    /// <summary>
    /// Stops every coroutine on the coroutainer, then starts the FX-group stops again on it. It
    /// puts each faded symbol back to full alpha and its Idle animation before clearing the list.
    /// </summary>
    public override IEnumerator KillPaylineCycle()
    {
        coroutainer.StopAllCoroutines();
        coroutainer.StartCoroutine(FxManager.Instance.StopFXGroup("WinCelebrations"));
        coroutainer.StartCoroutine(FxManager.Instance.StopFXGroup("ReelsFX"));

        foreach (GameObject sym in symbolsFading)
        {
            // Both tk2d sprites and Unity sprite renderers are restored; an Animator, when there
            // is one, goes back to Idle.
            if (sym.GetComponent<tk2dSprite>() != null)
            {
                tk2dSpriteUtils.AlphaTo(sym.GetComponent<tk2dSprite>(), 1.0f);
            }
            else if (sym.GetComponent<SpriteRenderer>() != null)
            {
                UnitySpriteUtils.AlphaTo(sym.GetComponent<SpriteRenderer>(), 1.0f);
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

    #endregion Symbols

    #region Spin/Stop

    /// <summary>
    /// Stops the reels one after another, spaced by VariableReelStopTime. Any destination reel of a
    /// copy-paste feature gets the source reel's column, so it lands already showing the copied
    /// symbols.
    /// </summary>
    public override IEnumerator StopSpin(int[][] reelsBySymbolIndex, ISpinResult spinResult)
    {
        RepackReelSymbols(ref spinResult);

        PossibleCopyPasteFeature possibleCopyPasteFeature = (spinResult as WildAztecSpinResult).PossibleCopyPasteFeature;

        for (int i = 0; i < slotReels.Length; i++)
        {
            SlotReel reel = slotReels[i];
            int[] visibleSymbols = reelsBySymbolIndex[i];
            if (possibleCopyPasteFeature != null && possibleCopyPasteFeature.DestinationReelIndices.Contains(i))
            {
                visibleSymbols = reelsBySymbolIndex[possibleCopyPasteFeature.SourceReelIndex];
            }
            // Reel stops are started without waiting; each reel calls OnSpinStopped when it lands.
            StartCoroutine(reel.StopSpin(visibleSymbols, OnSpinStopped));
            SendStopAlert(i, reelsBySymbolIndex);
            if (i == SOURCE_REEL_INDEX)
            {
                // The hidden copy-paste reel stops on the same symbols as the source reel. Its
                // empty callback keeps it out of the scatter count and the stop sounds.
                StartCoroutine(copyPasteReel.StopSpin(visibleSymbols, (index, symbolIndicies, delayTime) => { return; }));
            }
            yield return new WaitForSeconds(CurrentSpinController.VariableReelStopTime);
        }

        // The rhythm loop and sweep started by CopyPasteReels fade out together, and both are
        // awaited.
        Coroutine fadeOutRhythmLoop = StartCoroutine(FadeOutThenStopSoundEffect(SoundList.WildAztec_RhythmLoop, 0, OPENING_ANIMATION_DELAY));
        Coroutine fadeOutSweep = StartCoroutine(FadeOutThenStopSoundEffect(SoundList.WildAztec_Sweep, 0, OPENING_ANIMATION_DELAY));
        yield return fadeOutRhythmLoop;
        yield return fadeOutSweep;
    }

    public List<GameObject> GetViewObjects()
	{
		return viewObjects;
	}

	protected override IEnumerator SpinResultHelper(ISpinResult spinResult)
	{
		// CyclePaylines only loops while this flag is set, so it must be raised first.
		cyclePayLines = true;
		yield return StartCoroutine(CyclePaylines(spinResult as SpinResult));
	}

	protected void ResetReels()
	{
		// Reassigns strips for the current mode and restores each reel's own symbol set, undoing
		// any copy-paste from the last spin. All frames are hidden except the source reel's idle
		// frame.
		AssignReelStrips(CurrentSpinController.IsFreeSpinMode() ? ReelStripType.FREESPIN_REELS : ReelStripType.MPF_REELS);
		for (int i = 0; i < slotReels.Length; i++)
		{
			WildAztecSlotReel reel = slotReels[i] as WildAztecSlotReel;
			reel.SetAvailableSpinningSymbols(AvailableSymbolsPerReel[i]);
			reel.HideFrame();
		}

		(slotReels[SOURCE_REEL_INDEX] as WildAztecSlotReel).ShowFrame(WildAztecSlotReel.Frame.Idle);
		
	}

	protected void HideCopyPasteReel()
	{
		// The reel is hidden by moving it 10000 units right of the source reel rather than by
		// deactivating it.
		copyPasteReel.transform.localPosition = slotReels[SOURCE_REEL_INDEX].transform.localPosition + new Vector3(10000, 0, 0);
	}

	/// <summary>
	/// Does nothing unless the result lists at least one destination reel. It brings the copy-paste
	/// reel in front of the source reel, plays the trigger sounds, then slides the reel left to
	/// each destination in turn.
	/// </summary>
	public IEnumerator CopyPasteReels(ISpinResult result, bool isFreeGame)
	{
		WildAztecSpinResult spinResult = result as WildAztecSpinResult;
		if (spinResult == null || spinResult.PossibleCopyPasteFeature == null || spinResult.PossibleCopyPasteFeature.DestinationReelIndices == null || spinResult.PossibleCopyPasteFeature.DestinationReelIndices.Length == 0)
		{
			yield break;
		}
		

		// Starts at 1 and is raised before each paste, so the first destination plays the count-2
		// sounds.
		int copyPasteCount = 1;
		copyPasteReel.ShowFrame(WildAztecSlotReel.Frame.CopyPaste);
		// A z of -75 draws the copy-paste reel in front of the reel frames.
		copyPasteReel.transform.localPosition = slotReels[SOURCE_REEL_INDEX].transform.localPosition + new Vector3(0, 0, -75);

        SoundManager.GetInstance().PlaySoundEffect(ConfigManager.Config.GetBundleForGame("WildAztec"), SoundList.WildAztec_RhythmLoop, 0.275f, 0f);
        SoundManager.GetInstance().PlaySoundEffect(ConfigManager.Config.GetBundleForGame("WildAztec"), SoundList.WildAztec_Flame, 0.45f, 0f, false);
        if (isFreeGame)
        {
            SoundManager.GetInstance().PlaySoundEffect(ConfigManager.Config.GetBundleForGame("WildAztec"), SoundList.WildAztec_Lightning, 0.5f, 0f, false);
        }
        SoundManager.GetInstance().PlaySoundEffect(ConfigManager.Config.GetBundleForGame("WildAztec"), SoundList.WildAztec_PasteHi02, 0.325f, 0f, false);
        SoundManager.GetInstance().PlaySoundEffect(ConfigManager.Config.GetBundleForGame("WildAztec"), SoundList.WildAztec_PasteLo02, 0.125f, 0f, false);
        SoundManager.GetInstance().PlaySoundEffect(ConfigManager.Config.GetBundleForGame("WildAztec"), SoundList.WildAztec_Paste, 0.3f, 0f, false);
        SoundManager.GetInstance().PlaySoundEffect(ConfigManager.Config.GetBundleForGame("WildAztec"), SoundList.WildAztec_Sweep, 0.1f, 0f, false);
        SoundManager.GetInstance().PlaySoundEffect(ConfigManager.Config.GetBundleForGame("WildAztec"), SoundList.WildAztec_TriggerCopyPaste, 0.3f, 0f);
        SoundManager.GetInstance().PlaySoundEffect(ConfigManager.Config.GetBundleForGame("WildAztec"), SoundList.WildAztec_AddPaste, 0.35f, 0f);
        SoundManager.GetInstance().PlaySoundEffect(ConfigManager.Config.GetBundleForGame("WildAztec"), SoundList.WildAztec_AddPaste_VO, 0.4f, 0f);

        // Gives the trigger sounds time to play before the slide begins.
        yield return new WaitForSeconds(0.725f);

        (slotReels[SOURCE_REEL_INDEX] as WildAztecSlotReel).ShowFrame(WildAztecSlotReel.Frame.CopyPaste);

        int[] reels = spinResult.PossibleCopyPasteFeature.DestinationReelIndices;

        foreach (int reelIndex in reels)
		{
            copyPasteCount++;
            ReelStrip reel_strip = ReelStrips.GetStripByName("Reel" + SOURCE_REEL_INDEX);

            WildAztecSlotReel reel = slotReels[reelIndex] as WildAztecSlotReel;
			// Slides left at 825 units per second, and Mathf.Max stops exactly on the target. From
			// reel 4 (x 683) to reel 2 (x -9) that is 692 units, about 0.84 s. A destination to
			// the right of the current x is reached at once, with no slide.
			while (copyPasteReel.transform.localPosition.x > reel.transform.localPosition.x)
			{
				// Using canvas local coordinate system, so slide from right to left
				copyPasteReel.transform.localPosition = new Vector3(Mathf.Max(copyPasteReel.transform.localPosition.x + (-825f * Time.deltaTime), reel.transform.localPosition.x), copyPasteReel.transform.localPosition.y, copyPasteReel.transform.localPosition.z);
				yield return null;
			}            
            // The destination reel takes the source strip and the source symbol set; ResetReels
            // restores its own on the next spin.
            reel.SetReelStrip(reel_strip);
            reel.SetAvailableSpinningSymbols(AvailableSymbolsPerReel[SOURCE_REEL_INDEX]);
            reel_strip.SetSingles(SingularSymbolIndices);
            reel.ShowFrame(WildAztecSlotReel.Frame.CopyPaste);

            // Lifts the copy-paste reel 40 units and shrinks it to 0.93 over 0.1 s, then the later
            // call reverses this, because each call measures y from where the reel is at that
            // moment.
            yield return StartCoroutine(AnimateScaleAndYPosition(copyPasteReel.transform, 1f, 0.93f, 40f));

            // Picks louder paste layers as more reels are copied; the fifth count adds the trigger
            // sound.
            switch (copyPasteCount)
            {
                case 2:
                    SoundManager.GetInstance().PlaySoundEffect(ConfigManager.Config.GetBundleForGame("WildAztec"), SoundList.WildAztec_PasteHi02, 0.325f, 0f, false);
                    SoundManager.GetInstance().PlaySoundEffect(ConfigManager.Config.GetBundleForGame("WildAztec"), SoundList.WildAztec_PasteLo02, 0.125f, 0f, false);
                    SoundManager.GetInstance().PlaySoundEffect(ConfigManager.Config.GetBundleForGame("WildAztec"), SoundList.WildAztec_Sweep, 0.1f, 0f, false);
                    break;
                case 3:
                case 4:
                    SoundManager.GetInstance().PlaySoundEffect(ConfigManager.Config.GetBundleForGame("WildAztec"), SoundList.WildAztec_PasteHi04, 0.325f, 0f, false);
                    SoundManager.GetInstance().PlaySoundEffect(ConfigManager.Config.GetBundleForGame("WildAztec"), SoundList.WildAztec_PasteLo04, 0.125f, 0f, false);
                    SoundManager.GetInstance().PlaySoundEffect(ConfigManager.Config.GetBundleForGame("WildAztec"), SoundList.WildAztec_Sweep, 0.1f, 0f, false);
                    break;
                case 5:
                    SoundManager.GetInstance().PlaySoundEffect(ConfigManager.Config.GetBundleForGame("WildAztec"), SoundList.WildAztec_PasteHi05, 0.325f, 0f, false);
                    SoundManager.GetInstance().PlaySoundEffect(ConfigManager.Config.GetBundleForGame("WildAztec"), SoundList.WildAztec_PasteLo05, 0.125f, 0f, false);
                    SoundManager.GetInstance().PlaySoundEffect(ConfigManager.Config.GetBundleForGame("WildAztec"), SoundList.WildAztec_TriggerCopyPaste, 0.3f, 0f);
                    break;
            }
            SoundManager.GetInstance().PlaySoundEffect(ConfigManager.Config.GetBundleForGame("WildAztec"), SoundList.WildAztec_BuzzBuzz, 0.2f, 0f);
            SoundManager.GetInstance().PlaySoundEffect(ConfigManager.Config.GetBundleForGame("WildAztec"), SoundList.WildAztec_Paste, 0.3f, 0f, false);
            SoundManager.GetInstance().PlaySoundEffect(ConfigManager.Config.GetBundleForGame("WildAztec"), SoundList.WildAztec_AddPaste, 0.35f, 0f);
            SoundManager.GetInstance().PlaySoundEffect(ConfigManager.Config.GetBundleForGame("WildAztec"), SoundList.WildAztec_AddPaste_VO, 0.4f, 0f);

            yield return StartCoroutine(AnimateScaleAndYPosition(copyPasteReel.transform, 0.93f, 1f, -40f));
        }
        // After the last paste, the reel slides off toward x = -1600, and its frame goes back to
        // idle.
        Vector3 copyReelDestination = new Vector3(-1600, copyPasteReel.transform.localPosition.y, copyPasteReel.transform.localPosition.z);
        while (copyPasteReel.transform.localPosition.x > copyReelDestination.x)
        {
            // Using canvas local coordinate system, so slide from right to left
            copyPasteReel.transform.localPosition = new Vector3(Mathf.Max(copyPasteReel.transform.localPosition.x + (-825f * Time.deltaTime)), copyPasteReel.transform.localPosition.y, copyPasteReel.transform.localPosition.z);
            yield return null;
        }
        copyPasteReel.ShowFrame(WildAztecSlotReel.Frame.Idle);
    }

    public bool IsBonus(int index)
    {
        // Uses substring checks on the symbol name at this index.
        string symbolname = symbolsAtIndexPosition[index];
        if (symbolname.Contains("MAN") || symbolname.Contains("MANWITHMASK"))
		{
			return true;
		}
		return false;
	}


	public override void PlayBonusGame(SlotsBonusComponent bonusGame)
	{
	}

	public override void ToggleFreeSpins(bool freeSpins)
	{
		// Switches between the Normal and FreeSpins children of the background, and sets the
		// free-spin frame on every reel, including the copy-paste reel.
		mpf.transform.Find("Normal").gameObject.SetActive(!freeSpins);
		mpf.transform.Find("FreeSpins").gameObject.SetActive(freeSpins);

        foreach (WildAztecSlotReel reel in slotReels)
        {
            reel.ToggleFreeFrame(freeSpins);
        }

        copyPasteReel.ToggleFreeFrame(freeSpins);
    }

	/// <summary>
	/// For each triggered free-spins component, it locks the popsicle and starts scatter cycling on
	/// the coroutainer without waiting. It waits for the plaque, then enables skipping.
	/// </summary>
	public override IEnumerator ShowBonusTriggeredAnims(ISpinResult spinResult)
	{
		foreach (var component in spinResult.BonusComponents)
		{
			if (component is InstantFreeSpinsSpinResult && ((SlotsBonusComponent)component).HasTriggered())
			{
				GetPopsicle().Lock();
				InstantFreeSpinsSpinResult fsComponent = component as InstantFreeSpinsSpinResult;
				cyclePayLines = true;
				coroutainer.StartCoroutine(CycleBonusSymbols(spinResult));
				yield return StartCoroutine(ShowFSPlaque(fsComponent.FreeSpinsTriggerInstant.NumFreeSpins));
				EnableSkip();
			}
		}
	}

	public override IEnumerator ShowFSPlaque(int freeSpinsAwarded)
	{
		SoundManager.GetInstance().PlaySoundEffect("main", SoundList.garvetra_FeatureTrigger, 0.5f);
		FreeSpinsDialog.SetActive(true);
		// The plaque shows the child named after the award, for example "10" for ten free spins.
		FreeSpinsDialog.transform.Find(freeSpinsAwarded.ToString()).gameObject.SetActive(true);
		yield return new WaitForSeconds(4f);
		HideFSPlaque();
	}

	/// <summary>
	/// Hides every plaque child whose name parses to a nonzero number, then the dialog. Children
	/// with other names keep their own active state.
	/// </summary>
	public override void HideFSPlaque()
	{
        if (FreeSpinsDialog != null)
        {
            foreach (Transform child in FreeSpinsDialog.transform)
            {
                int n = 0;
                int.TryParse(child.gameObject.name, out n);
                if (n != 0)
                {
                    child.gameObject.SetActive(false);
                }
            }
            FreeSpinsDialog.SetActive(false);
        }
    }
    
    private IEnumerator FadeOutThenStopSoundEffect(SoundList soundName, float amount, float length)
    {
        // Waits for the sound manager's fade to finish before stopping the sound.
        yield return SoundManager.GetInstance().FadeSoundEffect(soundName, amount, length);
        SoundManager.GetInstance().StopSoundEffect(soundName);
    }

    /// <summary>
    /// Waits the fade length plus one frame before stopping the music.
    /// </summary>
    private IEnumerator FadeOutThenStopMusic(float amount, float length)
    {
        SoundManager.GetInstance().FadeMusic(amount, length);
        yield return new WaitForSeconds(length);
        yield return null;
        SoundManager.GetInstance().StopMusic();
    }


    //Animate scale to target scale
    private IEnumerator AnimateScaleAndYPosition(Transform tr, float initialScale, float targetScale, float yDelta, float duration = 0.1f)
    {
        // t = elapsed / duration, clamped to 0–1. With the default 0.1 s at 60 frames per second,
        // the animation takes about six frames. The y offset is added to the y captured at the
        // start.
        float t = 0;
        float time = 0f;
        float y = tr.localPosition.y;
        while (t < 1f)
        {
            time += Time.deltaTime;
            t = Mathf.Clamp01(time / duration);
            tr.localScale = Vector3.one * Mathf.Lerp(initialScale, targetScale, t);
            tr.localPosition = new Vector3(tr.localPosition.x, y + Mathf.Lerp(0, yDelta, t), tr.localPosition.z);
            yield return null;
        }
    }

    #endregion Spin/Stop
}
