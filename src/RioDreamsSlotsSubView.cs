/*
 * Runs a five-reel slots view. It declares the symbol set, loads bundles and sounds, builds the
 * background, reels and spin controllers, and presents each spin result. PrepareView builds in a
 * fixed order, and BuildMPF creates mpf and coroutainer, which later fades, effect groups and
 * payline loops run on. StopSpin stops the reels left to right and calls OnSpinStopped for each
 * one; that method counts JEWEL symbols and all-_INNER reels across one spin to choose sounds.
 * After a spin, payline cycling fades the winning symbols in a loop controlled by cyclePayLines,
 * Skip, celebrationsPlaying and mostRecentResult. KillPaylineCycle stops that loop and restores
 * the faded symbols' alpha.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using InstantFreeSpinsSpinResult = DorveRo.MyVegas.Mobile.Network.Models.Games.Slots.Components.InstantFreeSpinsModel.InstantFreeSpinsSpinResult;
using RioDreamsGameModels = DorveRo.MyVegas.Mobile.Network.Models.Games.Garvetra.RioDreamsGameModels;
using RioDreamsSlotsModels = DorveRo.MyVegas.Mobile.Network.Models.Games.Garvetra.RioDreamsSlotsModels;
using SlotsModels = DorveRo.MyVegas.Mobile.Network.Models.Games.SlotsModels;

public class RioDreamsSlotsSubView : SlotsSubView
{
	#region MemberVariables

    /// <summary>
    /// One more than the number of JEWEL symbols seen on the reels stopped so far this spin.
    /// OnSpinStopped resets it to 1 when reel 0 stops, and the value picks the numbered scatter
    /// sound suffix.
    /// </summary>
    private int bonusSymbolsFound = 1;
    private const float OPENING_ANIMATION_DELAY = 0.25f;
    /// <summary>
    /// One more than the number of stopped reels this spin whose visible symbols were all _INNER
    /// names. It is reset to 1 on reel 0 and picks the numbered sound played on each such reel.
    /// </summary>
    private int WASSFound = 1;
    private const int NUMBER_OF_REELS = 5;
    private const int SYMBOLS_PER_REEL = 13;
    private const float SYMBOL_HEIGHT = 268f;
    
    /// <summary>
    /// Whether the JEWEL sound may still play this spin. OnSpinStopped turns it off once too few
    /// reels remain for the count to reach three.
    /// </summary>
    private bool playBonusSymbolSound;
  	
    #endregion

	// Need to create an override for when the game needs to load additional asset bundles
    public override List<string> GetBundleDependencies() {
        // Extends the base list instead of replacing it, so the base view's own bundles still load
        // alongside the shared symbol bundle and the game's bundle.
        List<string> list = base.GetBundleDependencies();
        list.AddRange(new[] {
            "main",
            SlotsConfig.BUNDLE_COMMON_GARVETRA,
            SlotsConfig.BUNDLE_COMMON_SYMBOLS,
			ConfigManager.Config.GetBundleForGame("RioDreams")			
        });
        return list;
    }

    protected override void SetupAvailableSymbolsPerReel()
    {
        // All five reels use the same 23 names: 6 plain high symbols including JEWEL, 11 _INNER
        // variants, then 6 card ranks. OnSpinStopped tells symbols apart by the _INNER suffix.
        AvailableSymbolsPerReel = new string[][]
        {
            new string[] //REEL_0
            {
			    "WOMAN",
                "HAT",
                "NECKLACE",               
                "DRUMS",
                "SHAKERS",
                "JEWEL", 
				"A_INNER",
                "K_INNER",
                "Q_INNER",
                "J_INNER",
                "TEN_INNER",
                "NINE_INNER",
                "WOMAN_INNER",
                "SHAKERS_INNER",
                "DRUMS_INNER",
                "NECKLACE_INNER",
                "HAT_INNER",
                "A",
                "K",             
                "Q",
                "J",
                "TEN",
                "NINE",           
					
            },
            new string[] //REEL_1
            {
                "WOMAN",
                "HAT",
                "NECKLACE",               
                "DRUMS",
                "SHAKERS",
                "JEWEL", 
				"A_INNER",
                "K_INNER",
                "Q_INNER",
                "J_INNER",
                "TEN_INNER",
                "NINE_INNER",
                "WOMAN_INNER",
                "SHAKERS_INNER",
                "DRUMS_INNER",
                "NECKLACE_INNER",
                "HAT_INNER",
                "A",
                "K",             
                "Q",
                "J",
                "TEN",
                "NINE",           
            },
            new string[] //REEL_2
            {
                "WOMAN",
                "HAT",
                "NECKLACE",               
                "DRUMS",
                "SHAKERS",
                "JEWEL", 
				"A_INNER",
                "K_INNER",
                "Q_INNER",
                "J_INNER",
                "TEN_INNER",
                "NINE_INNER",
                "WOMAN_INNER",
                "SHAKERS_INNER",
                "DRUMS_INNER",
                "NECKLACE_INNER",
                "HAT_INNER",
                "A",
                "K",             
                "Q",
                "J",
                "TEN",
                "NINE",           
            },
            new string[] //REEL_3
            {
                "WOMAN",
                "HAT",
                "NECKLACE",               
                "DRUMS",
                "SHAKERS",
                "JEWEL", 
				"A_INNER",
                "K_INNER",
                "Q_INNER",
                "J_INNER",
                "TEN_INNER",
                "NINE_INNER",
                "WOMAN_INNER",
                "SHAKERS_INNER",
                "DRUMS_INNER",
                "NECKLACE_INNER",
                "HAT_INNER",
                "A",
                "K",             
                "Q",
                "J",
                "TEN",
                "NINE",           
            },
            new string[] //REEL_4
            {
                "WOMAN",
                "HAT",
                "NECKLACE",               
                "DRUMS",
                "SHAKERS",
                "JEWEL", 
				"A_INNER",
                "K_INNER",
                "Q_INNER",
                "J_INNER",  
                "TEN_INNER",
                "NINE_INNER",
                "WOMAN_INNER",
                "SHAKERS_INNER",
                "DRUMS_INNER",
                "NECKLACE_INNER",
                "HAT_INNER",              
                "A",
                "K",             
                "Q",
                "J",
                "TEN",
                "NINE",
            }
        };

        majors = new List<string>();
        // Holds the 12 names without the _INNER suffix. BuildSlotReels resolves these into
        // SingularSymbolIndices and passes them to every reel strip through SetSingles.
        SingularSymbols = new[]{"WOMAN","HAT",
                "NECKLACE",               
                "DRUMS",
                "SHAKERS",
                "JEWEL", 
                "A",
                "K",
                "Q",
                "J",
                "TEN",
                "NINE"
            };
    }

    public override string GameName()
    {
        return "RioDreams";
    }

    protected override int NumReels()
    {
        return NUMBER_OF_REELS;
    }

    public override float SymbolHeight()
    {
        return SYMBOL_HEIGHT;
    }

    public override long GetSpinCost()
    {
        // Cost is the wager per line times the sum of NUMBER_OF_PAYLINES and SideWager. With the
        // SideWager of 15 set in PrepareView, a per-line wager of 100 adds 1,500 on top of the 100
        // × NUMBER_OF_PAYLINES charged for the paylines.
        return popsicle.GetWagerPerLine() * NUMBER_OF_PAYLINES + popsicle.GetWagerPerLine() * SideWager;
    }
    public override void OnSpinStart()
    {
        // Clears a skip left over from the previous spin; otherwise the payline and bonus loops
        // that check Skip would end at once on this spin.
        Skip = false;
    }

	// Override this method if you need to take custom action when each reel stops spinning
	public override void OnSpinStopped(int index, List<int> symbolIndicies, float delayTime) {
		// This is a lazy query, so it maps the stopped reel's symbol indices to names through
		// symbolsAtIndexPosition again each time it is enumerated, both in func and in the JEWEL
		// check.
		var test = symbolIndicies.Select(x => symbolsAtIndexPosition[x]);
		
		
		bool cascade = false;

        // Reel 0 is always the first reel to stop, because StopSpin stops reels in index order, so
        // its stop is where the per-spin counters restart.
        if(index == 0){
            bonusSymbolsFound = 1;
            WASSFound = 1;
            playBonusSymbolSound = true;
        }
        
        // On the fourth reel with no JEWEL seen yet, at most two more can appear, so the scatter
        // sound is switched off for the rest of the spin.
        if(index == 3 && bonusSymbolsFound == 1)
            playBonusSymbolSound = false;

        // On the last reel, sound stays on only if at least two JEWELs were already seen (counter
        // 3 or more), so one more could make the three needed for the feature.
        if(index == 4 && bonusSymbolsFound <= 2)
            playBonusSymbolSound = false;

		// Returns true only when every visible name on this reel contains "_INNER". A reel showing
		// HAT_INNER, A_INNER, K_INNER qualifies; one showing HAT_INNER, A, K_INNER does not.
		Func<bool> func = () => {
			foreach(var str in test){
				if(str.Contains("_INNER") == false){
					return(false);
				}
			}
			
			return(true);
		}; 
		
		cascade = func();

        // An all-_INNER last reel gets no sound when no earlier reel in this spin was all-_INNER.
        if(index == 4 && WASSFound == 1)
            cascade = false;


        // This is an exact-name match, so "JEWEL" counts and no other name does. The first JEWEL
        // plays suffix 2, the next suffix 3, and so on, each delayed by delayTime like the
        // reel-stop sound.
        if(test.Contains("JEWEL") && playBonusSymbolSound){
            SoundManager.GetInstance ().PlaySoundEffect ("main", "audio/garvetra_ScatterOrchHit0" + (bonusSymbolsFound + 1), 0.5f, delayTime, false, true);
            ++bonusSymbolsFound;
        }


		if(cascade){
           // The suffix is the count so far, so the first qualifying reel plays 1 and the second
           // plays 2. Unlike the other two sounds, this one plays with no delay.
           SoundManager.GetInstance ().PlaySoundEffect (ConfigManager.Config.GetBundleForGame("RioDreams"), "Audio/Rio_WASS0" + WASSFound, 0.5f, 0f, false, true);
            ++WASSFound;
		}
			
		// The reel-stop sound plays on every reel, whatever the two checks above decided.
		SoundManager.GetInstance().PlaySoundEffect ("main", SoundList.garvetra_ReelStop, 0.3f, delayTime, false, false);
	}

    protected override void preloadSoundFiles()
    {
        // Caches win sounds 01 to 24. Numbers under 10 get a leading zero, so 1 becomes
        // "garvetra_Win_01" and 12 stays "garvetra_Win_12".
        for(int x = 1; x < 25; ++x) {
            SoundManager.GetInstance ().CacheSoundEffect ("main", "audio/garvetra_Win_" + (x < 10 ? "0" : "") + x);
        }

        // These cached sounds are the ones played elsewhere by name through SoundList.
        SoundManager.GetInstance().CacheSoundEffect ("main", SoundList.garvetra_ReelStop);
        SoundManager.GetInstance ().CacheSoundEffect ("main", SoundList.garvetra_hitP1);
        SoundManager.GetInstance ().CacheSoundEffect ("main", SoundList.garvetra_hitP2);
    }

    public override void OnSpinComplete() {
    }

	protected override List<string> GetAdditionalGenericMessages() {
		return new List<string> {
			"3 or more JEWEL trigger the Feature", "Play 30 Lines. Press Spin to Play", "Bet MAX to Win More!"
		};
	}

	/// <summary>
	/// Start off the setup of the slots game.
	/// This should load additional assets and initialize
	/// all gameobjects that need to be shown.
	/// </summary>
	/// <returns></returns>
	public override IEnumerator PrepareView() {
        

		// With reels 360 apart starting at -720, BuildSlotReels places the five reels at x = -720,
		// -360, 0, 360, 720, centred on the anchor.
		reelSpacing = 360f;
		reelsXOffset = -720f;

        // GetSpinCost reads this to add 15 lines' worth of wager to every spin.
        SideWager = 15;
        
        var metaData = (RioDreamsGameModels.MetaData) GameManager.GetInstance().GetMetaData();
        
        // Applied before the base prepare step runs, so the later build steps can read the
        // restored state.
        SetInitialState(metaData.SlotsState);

		// Preload any common animations
		yield return StartCoroutine(Base_SlotsSubView_PrepareView());
		yield return StartCoroutine(LoadReelStripJsonConfig());        
        // Must come before BuildGameView, which parents the reels under mpf and looks up
        // FreeSpinsDialog inside it. Later coroutines also run on the coroutainer this step
        // attaches.
        yield return StartCoroutine(BuildMPF());
        
		// Class-specific Game Building
		reelsYOffset = -25f;

        yield return StartCoroutine(BuildGameView(mpf.transform, reelsXOffset, reelsYOffset,reelSpacing));


        // The spin button must exist before InitializeSpinControllers, which writes the remaining
        // free-spin count onto it when a free-spin session is resumed.
        yield return StartCoroutine(CreateSpinButton("main", "Prefabs/Widgets/SpinButton"));        
        
		InitializeSpinControllers(metaData.SlotsState);	
		// Next Parent Prepare View...		
		ActivateSpinControllers();		

        SetInitialMPFScale();
        
        // Runs last, once every view object, controller and scale setting is in place.
        InitializationHasCompleted();

	}

    override public void InitializeSpinControllers(SlotsModels.State slotsState) {
        // Rebuilds the list from scratch; both controllers are added, and only
        // CurrentSpinController decides which one drives the next spin.
        SpinControllers = new List<ISpinController>();

        RioDreamsSlotsSpinController normalSpin = AddSpinController<RioDreamsSlotsSpinController>(slotsState);
        RioDreamsFreeSpinController freeSpin = AddSpinController<RioDreamsFreeSpinController>(slotsState);

        CurrentSpinController = normalSpin;
        

		// A free-spin state with spins remaining resumes the game in free-spin mode. Only the
		// first entry's remaining count is shown.
		if (slotsState.FreeSpinState != null && slotsState.FreeSpinState.Length > 0 && slotsState.FreeSpinState[0].NumRemainingFreeSpins > 0){
			CurrentSpinController = freeSpin;
            
            spinButton.SetTypeText("FREE");
            spinButton.SetSpinText("SPINS");
            spinButton.SetAmount(slotsState.FreeSpinState[0].NumRemainingFreeSpins);
		}
		
		// The handler is added as a component on this view's GameObject and given this view before
		// it is assigned.
		RioDreamsSpinCompleteHandler spinCompleteHandler = gameObject.AddComponent<RioDreamsSpinCompleteHandler>();
		spinCompleteHandler.Initialize(this);
		SpinCompleteHandler = spinCompleteHandler;
    }


	/// <summary>
	/// Plays the opening animation for the game.
	/// </summary>
	/// <returns></returns>
	public override IEnumerator PlayOpeningAnimation() {
		// Scales mpf into place first, waits OPENING_ANIMATION_DELAY (0.25 s), and only then runs
		// the base opening animation.
		yield return StartCoroutine(AnimateMPFToProperScale());
		yield return new WaitForSeconds(OPENING_ANIMATION_DELAY);
        yield return StartCoroutine(Base_SlotsSubView_PlayOpeningAnimation());
    }
	
	public override void ShowPaytable() {
		DialogManager.GetInstance().ShowDialogInAssetBundle(ConfigManager.Config.GetBundleForGame(GameID), "prefabs/Paytable/PaytableDialog", delegate(Dialog d) {});
	}

	/// <summary>
	/// Optional animation when the game is about to be shut down.
	/// </summary>
	/// <returns></returns>
	public override IEnumerator PlayClosingAnimation() {
         // Casts to the concrete controller type that matches the mode so its StopAllCoroutines
         // stops the spin sequence it is running.
         if(!CurrentSpinController.IsFreeSpinMode())
         	((RioDreamsSlotsSpinController)CurrentSpinController).StopAllCoroutines();
         else
         	((RioDreamsFreeSpinController)CurrentSpinController).StopAllCoroutines();
        
        // Each effect group is stopped to completion through coroutainer before coroutainer's own
        // coroutines are cancelled two lines below; cancelling first would cut these stops short.
        yield return coroutainer.StartCoroutine(FxManager.Instance.StopFXGroup("WinCelebrations"));
        yield return coroutainer.StartCoroutine(FxManager.Instance.StopFXGroup("ReelsFX"));
        coroutainer.StopAllCoroutines();
        // Waits one frame after the stops before handing over to the base closing animation.
        yield return null;
        yield return Base_SubViewController_PlayClosingAnimation();
    }

	#region overriden Methods
    protected IEnumerator BuildMPF()
    {
        // The callback sets mpf and coroutainer, so neither exists until this coroutine has
        // finished.
        yield return AssetBundleManager.GetAssetFromBundle<GameObject>(ConfigManager.Config.GetBundleForGame(GameID), "prefabs/Slots/MPF/RioDreamsSlotsBG", delegate(GameObject prefab) {
            mpf = InstantiateAndAnchorPrefab(prefab, NinePointAnchor.Location.MiddleCenter, new Vector3(6f,-35f,-50f));
            viewObjects.Add(mpf);
            // Win fades, bonus cycles and payline drawing run on this component instead of the
            // view. That lets KillPaylineCycle cancel all of them with one StopAllCoroutines call
            // while leaving the view's own coroutines running.
            coroutainer = mpf.AddComponent<FxCoroutainer>();
        });
    }

	protected override IEnumerator BuildGameView(Transform subViewRenderPlaneParent, float xOffset, float yOffset, float reelXSpacing = -657f, List<float> specificReelYOffsets = null) {
		// Spacing comes from the reelSpacing field (360 from PrepareView), and BuildSlotReels
		// spaces the reels by that same field.
		yield return StartCoroutine(
			Base_SlotsSubView_BuildGameView(subViewRenderPlaneParent, xOffset, yOffset, reelSpacing)
		);
        
        var slotsState = (SlotsModels.State) metaData.GetState("SlotsState");
        
		// Same resume test as InitializeSpinControllers. When spins remain, popsicle's object is
		// hidden and free-spin mode is toggled on before the first spin.
		if(slotsState.FreeSpinState != null && slotsState.FreeSpinState.Length > 0 && slotsState.FreeSpinState[0].NumRemainingFreeSpins > 0)
		{
			popsicle.gameObject.SetActive(false);
			ToggleFreeSpins(true);
		}
		
        // Expects mpf's prefab to contain FreeSpinsDialog with a FreeSpinsNum child. ShowFSPlaque
        // and HideFSPlaque work on these two objects.
        FreeSpinsDialog = mpf.transform.Find("FreeSpinsDialog").gameObject;
		FreeSpinsText = FreeSpinsDialog.transform.Find("FreeSpinsNum").gameObject;
        
		yield return
            StartCoroutine(AccumulatorFactory.CreateLoyaltyAccumulator(sidebarController, delegate (GameObject accumulator) {
                loyaltyAccumulator = accumulator.GetComponent<LoyaltyBarAccumulator>();
                loyaltyAccumulator.Setup(PlayerProgressManager.GetInstance().loyaltyAccumulatorBalance, PlayerProgressManager.GetInstance().loyaltyIsAvailable);
            }));
		// Set after the awaited steps above, so it takes effect only once the view build has
		// finished.
		payLineToUse = typeof(RioDreamsPayLine);
	}

	/// <summary>
	/// Build the reels for this subview from the slotsState.
	/// </summary>
	/// <returns>The slot reels.</returns>
	/// <param name="numberOfReels">Number of reels that should be built.</param>
	/// <param name="xOffset">The x offset for the reels.</param>
	/// <param name="yOffset">The y offset for the reels.</param>
	/// <param name="slotsState">Slots state from the game server.</param>
	/// <param name="slotSymbolPrefab">Slot symbol prefab.</param>
	/// <param name="recoveredReelsBySymbolIndex">Optional parameter that holds an array of arrays of ints for momentary overrides.
	/// This is presently used by the RecoveryManager.</param>
	/// <param name="reelXSpacing">Reel X spacing.</param>
	/// <param name="specificReelYOffsets">Specific reel y offsets.</param>
	protected override IEnumerator BuildSlotReels(int numberOfReels, float xOffset, float yOffset, SlotsModels.State slotsState, string slotSymbolPrefab = "prefabs/Slots/Reels/SlotSymbol",
	int[][] recoveredReelsBySymbolIndex = null, float reelXSpacing = -657f, List<float> specificReelYOffsets = null) {
		GameObject symbolPrefab = null;
		
		yield return AssetBundleManager.GetAssetFromBundle<GameObject>(ConfigManager.Config.GetBundleForGame(GameID), slotSymbolPrefab, delegate(GameObject go) {
			// A scene copy of the loaded prefab serves as the template for every reel. The common
			// symbols get parented under it, and it is destroyed once all reels have been created.
			symbolPrefab = Instantiate(go) as GameObject;
			go.transform.position += new Vector3(0f, 0f, 500);
		});
		
		foreach(string symbol in CommonSymbols){
			yield return AssetBundleManager.GetAssetFromBundle<GameObject>(SlotsConfig.BUNDLE_COMMON_SYMBOLS, symbol, delegate(GameObject prefab) {
                GameObject clone = Instantiate(prefab) as GameObject;
                clone.name = prefab.name;
                // Each common symbol becomes an inactive child of the template at zero position
                // and unit scale, so every symbol built from the template carries a copy of each.
                clone.transform.parent = symbolPrefab.transform;
                clone.transform.localPosition = new Vector3(0f,0f,0f);
                clone.transform.localScale = new Vector3(1f,1f,1f);
                clone.SetActive(false);
            });
		}
		
		// Fills in the index lists used below, such as SingularSymbolIndices, from the slots
		// state. It must run before the reels are created.
		FindSymbolGroupIndices(slotsState);
		
		int[][] reelSymbols;
		if(recoveredReelsBySymbolIndex != null){
			reelSymbols = RepackReelSymbols(ref recoveredReelsBySymbolIndex, ref slotsState);
		}
		else{
			reelSymbols = RepackReelSymbols(ref slotsState);
        }
		
        // Each 0 in a column is renumbered in top-to-bottom order as 23, 24, 25…, restarting for
        // each column. For example, a column [5, 0, 7, 0] becomes [5, 23, 7, 24]. StopSpin applies
        // the same renumbering, so built and stopped reels stay consistent.
        for(int col = 0; col < reelSymbols.Length; ++col)
        {
            int WildCount = 0;
            for(int sym = 0; sym < reelSymbols[col].Length; ++sym)
            {
                if(reelSymbols[col][sym] == 0)
                {
                    reelSymbols[col][sym] = 23 + WildCount;
                    WildCount++; 
                }
            }
        }
        List<string> LargeSymbols = new List<string> ();
        // JEWEL is the only symbol passed to SetSymbolsThatFinishInFrontOfReels.
        LargeSymbols.Add("JEWEL");
		var symbols = new List<string>(symbolsAtIndexPosition);
		for ( int reelIndex = 0; reelIndex < numberOfReels; reelIndex++ )
		{	
			GameObject swObject = new GameObject("SlotReel-" + reelIndex);
			swObject.transform.parent = viewAnchors.middleCenter.transform;
			swObject.transform.localPosition = new Vector3(xOffset + reelIndex * reelSpacing, yOffset, 0f);
			SlotReel sr = swObject.AddComponent<SlotReel>();

            // The reel result index offset is set before CreateReel, which reads from the strip.
            sr.SetReelStripReadIndexStart(Offset_ReelResultIndex);
			
			slotReels[reelIndex] = sr;
			// Strips are looked up by the names "Reel0" through "Reel4", and each gets the
			// singular symbol indices before it builds its reel.
			ReelStrip reel_strip = ReelStrips.GetStripByName("Reel" + reelIndex.ToString());
			reel_strip.SetSingles(SingularSymbolIndices);
			// The symbol pitch passed in is SymbolHeight() + 25, which is 293.
			sr.CreateReel(this,symbolPrefab, symbols, getVisibleSymbolsPerReel(), reelIndex, SymbolHeight() + 25, AvailableSymbolsPerReel[reelIndex], reelSymbols[reelIndex], reel_strip, yOffset + 55f, 275f, 250f);
            sr.SetSymbolsThatFinishInFrontOfReels(LargeSymbols);
			viewObjects.Add(swObject);
		}
		
		
		Destroy(symbolPrefab);
    }

    /// <summary>
    /// Animates the offset if the credit symbols appear on the primary payline of the scene.
    /// </summary>
    public IEnumerator CycleBonusSymbols (ISpinResult spinResult) {
        // Runs while the bonus plaque is showing. Every second it fades the symbols named by the
        // first scatter outcome again, until cycling stops or Skip is set.
        CalculateOffset(spinResult);

        var bonusData = ((RioDreamsSlotsModels.SpinResult)spinResult).PossibleScatterPayWin;

        GameObject[] bonusSymbols = null;
        if (bonusData != null) {
            bonusSymbols = GetBonusSymbolsFromOutcome(((RioDreamsSlotsModels.SpinResult)spinResult).PossibleScatterPayWin[0]);
        }
        
        // cyclePayLines is set true by ShowBonusTriggeredAnims before this starts, and the loop
        // ends when SkipButtonPressed, KillPaylineCycle or the payline code clears it or sets
        // Skip.
        while (cyclePayLines && !Skip) {
            // Hide the bonus symbols
            foreach (GameObject bsym in bonusSymbols)
            { 
                // Skip is checked per symbol so a skip stops the fades mid-pass instead of
                // finishing the pass first.
                if(Skip){
                    yield break;
                }
                
                // A newer spin result replaces mostRecentResult, after which this older cycle
                // keeps waiting but stops fading symbols.
                if (mostRecentResult == spinResult)
                {
                    GameObject symObj = bsym.GetComponent<SlotSymbolController>().GetActiveSymbol();
                    // Every faded symbol is recorded in symbolsFading so KillPaylineCycle can put
                    // its alpha back to 1.
                    symbolsFading.Add(symObj);
                    coroutainer.StartCoroutine(FadeSymbol(symObj));
                }
            }
            yield return new WaitForSeconds(1);
        }
    }
	
	public override void SkipButtonPressed() {
		// Skip is raised before anything else so every running loop that checks it exits on its
		// next check.
		DisableSkip();
		
		Skip = true;
		
		// Only a paying result refreshes the chip display straight away.
		if(mostRecentResult.TotalPayout > 0) {
			EventManager.OnUpdateChipDisplay(true, true);
		}

        HideFSPlaque ();

        if(this.CurrentSpinController.IsFreeSpinMode()){
            StartCoroutine(this.CurrentSpinController.SkipCoreography());
        }
        else{
            // Outside free spins, the spin-complete event fires before the controller's skip step.
            // In free-spin mode the controller's skip step runs without that event.
            SlotsEventManager.OnSpinComplete(false);
            StartCoroutine(this.CurrentSpinController.SkipCoreography());
        }

        // Runs after the skip steps to cancel the fades and effects and restore faded symbols.
        StartCoroutine(this.KillPaylineCycle());
    }

    /// <summary>
    /// Return an array of the bonus symbols from a specific outcome.
    /// </summary>
    /// <returns>An array containing the bonus symbol GameObjects.</returns>
    /// <param name="possibleScatterPayWin">Possible scatter pay win - contains the reel/row indices of the credit symbols.</param>
    private GameObject[] GetBonusSymbolsFromOutcome (RioDreamsSlotsModels.PossibleScatterPayWin possibleScatterPayWin) {
        List<GameObject> bonusSymbols = new List<GameObject>();

        // Each pair is [reel, row]. For example, [2, 1] takes the symbol at row 1 of reel 2.
        foreach (int[] reelRowPair in possibleScatterPayWin.ReelRowsContributing) {
            bonusSymbols.Add(slotReels[reelRowPair[0]].getSymbolByLocation(reelRowPair[1]));
        }

        return bonusSymbols.ToArray();
    }

	protected override IEnumerator AllPaylineLevelCelebration(string level, long totalWinnings)
    {
        // The claim is opened before the celebration so the celebration can be tied to it by
        // claimID.
        int claimID = ChipMeter.instance.AddClaim(totalWinnings);
        GarvetraWinCelebrations celeb = new GarvetraWinCelebrations(level, totalWinnings, (CurrentSpinController.IsFreeSpinMode() || CurrentSpinController.IsAutoSpinMode()), claimID);
		celeb.winDialogPrefab = mpf.transform.Find("WinDialogue").gameObject;
        // CyclePaylines reads this flag to keep its loop running while the celebration plays.
        celebrationsPlaying = true;
        yield return FxManager.Instance.SpawnFX(celeb, "WinCelebrations");
        celebrationsPlaying = false;

        // Int32.MinValue is the claim ID that means no claim; the chip display is then refreshed
        // directly instead of through a claim.
        if (claimID == Int32.MinValue)
            EventManager.OnUpdateChipDisplay(true, true);
        else
            EventManager.OnClaimChips(claimID);
        
        // During an auto-spin run that will continue, Skip is set so payline cycling ends and the
        // run can move on.
        if (CurrentSpinController.IsAutoSpinMode() && !CurrentSpinController.WillExitAutoSpinMode())
            Skip = true;
    }

    public bool isBonusTriggered (ISpinResult spinResult) {
        foreach (ISlotsModelComponent component in spinResult.BonusComponents) {
            // The result counts as a bonus only when the component is an
            // InstantFreeSpinsSpinResult that reports it has triggered; any other component type
            // is ignored.
            if (component is InstantFreeSpinsSpinResult && ((SlotsBonusComponent) component).HasTriggered()) {
                return true;
            }
        }

        return false;
    }

    public override IEnumerator ShowAllPaylineWin(ISpinResult spinResult) {
        
        int plwIndex = 0;

        // Waits for all reels to stop before fading anything, so the symbols looked up by location
        // are final.
        yield return StartCoroutine(WaitForReelSpinCompletion());
        FadeTallSymbol(spinResult);
        while(plwIndex < spinResult.PLW.Length && !Skip) 
        {
            // PLW is a flat list of triples: payline index, payout, reel mask. For example, PLW =
            // [4, 500, 7, 9, 200, 3] holds two wins, read at offsets 0 and 3.
            int paylineIndex = (int)spinResult.PLW[plwIndex];
            int mask = (int)spinResult.PLW[plwIndex + 2];
            
            List<int> payLineYValues = GameManager.GetInstance().GetMetaData().GetSlotPaylines()[paylineIndex];

            if(mostRecentResult == spinResult)
            {
                for(int i = 0; i < payLineYValues.Count; ++i)
                {
                    // Bit i of mask marks reel i as part of the win. For mask 13 (01101), each odd
                    // mask triggers a fade, then one is subtracted and the mask is halved: 13→6,
                    // 6→3, 3→1, 1→0. Reels 0, 2 and 3 fade, and reels 1 and 4 do not.
                    if(mask % 2 == 1 && slotReels[i].getSymbolByLocation(payLineYValues[i])!= null) 
                    {
                        GameObject symbolObj = SlotReels[i].getSymbolByLocation(payLineYValues[i]).GetComponent<SlotSymbolController>().GetActiveSymbol();
                        // When the active symbol has a MayanChiefSlotSymbolController, the
                        // controller's own active symbol is faded instead of the outer object.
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
        
        
        // A skip cancels the flyoff and the 2.5 s hold that follows it.
        if(Skip)
		    yield break;
        StartCoroutine(ShowWinFlyoff(spinResult.TotalPayout));        
        yield return new WaitForSeconds(2.5f);
    

    }

    /// <summary>
    /// Cycles the paylines - all of them, or only the winning ones.
    /// </summary>
    /// <returns>IEnumerator for StartCoroutine.</returns>
    /// <param name="spinResult">Spin result.</param>
    protected override IEnumerator CyclePaylines (SlotsModels.SpinResult spinResult) {
        bool loopedOnce = false;

        // Instant bonus detection
        var bonusData = ((RioDreamsSlotsModels.SpinResult)spinResult).PossibleScatterPayWin;

        // Nothing is shown for a losing spin, or for a result that a newer spin has already
        // replaced.
        if (spinResult.TotalPayout == 0 || mostRecentResult != spinResult) {
            yield break;
        }

        if (blockingBonusInProgress) {
            yield break;
        }

        // The same fade step ShowAllPaylineWin runs, applied before the payline loop starts.
        FadeTallSymbol(spinResult);
		
        int plwIndex = 0;
        bool showBonusSymbols = true;

        // This loop animates all the paylines on a given spin - showing the wins and cycle through to the next one.
        while(cyclePayLines && !Skip) {

            // When scatter data exists, the first pass shows the scatter message. If payline wins
            // exist too, later passes move on to them. With no payline wins, the loop ends after
            // this one-second pass unless a celebration is still playing, in which case the
            // message is shown again every second until it stops.
            if (bonusData != null && bonusData.Length > 0 && showBonusSymbols) {
                if (spinResult.PLW.Length > 0) {
                    showBonusSymbols = false;
                }
                else if(!celebrationsPlaying){
                    cyclePayLines = false;
                }
                // The message is written only while popsicle reports it is not open.
                if (!popsicle.IsOpen()) {
                    popsicle.SetMessage("Win: " + Util.formatNumber(spinResult.TotalPayout) + "   Scatter Pays " + Util.formatNumber(bonusData[0].Chips));
                }
                yield return new WaitForSeconds(1);
            }
            else {
                int paylineIndex = (int)spinResult.PLW[plwIndex];
                long paylinePayout = spinResult.PLW[plwIndex + 1];
                int mask = (int)spinResult.PLW[plwIndex + 2];
                
                List<List<int>> slotsPaylines = GameManager.GetInstance().GetMetaData().GetSlotPaylines();

                // A payline missing from the metadata is passed over: nothing is drawn and there
                // is no two-second wait, but the index still advances below.
                if(slotsPaylines != null && slotsPaylines[paylineIndex] != null)
                {

                    List<int> payLineYValues = slotsPaylines[paylineIndex];

					if(mostRecentResult == spinResult)
					{
						for(int i = 0; i < payLineYValues.Count; ++i)
						{
							if(mask % 2 == 1)
							{
                                // Same mask decode as in ShowAllPaylineWin: the low bit decides
                                // whether reel i fades, then the mask is halved for the next reel.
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
                        yield return coroutainer.StartCoroutine(DrawPayline(spinResult.TotalPayout, paylineIndex, paylinePayout, mask, spinResult));
                    
                    }
                    yield return new WaitForSeconds(2f);
                }
                // The payline is hidden and the index advances only while this result is still
                // current; if a newer spin arrived, the loop repeats without moving on.
                if(mostRecentResult == spinResult)
                {
                    HidePayline(paylineIndex);
                    plwIndex+= 3;
                    
                    if (!loopedOnce) {
                        // loopedOnce turns true when the index passes the end. With PLW length 6,
                        // the index goes 0 → 3 → 6, and at 6 the first full pass is done.
                        loopedOnce = plwIndex >= spinResult.PLW.Length;
                    }

                    // Without scatter data, outside free spins and not in an auto-spin that
                    // continues, or while a celebration plays, the index wraps (6 % 6 = 0) and the
                    // wins keep cycling. Otherwise cycling stops after one full pass.
                    if ((bonusData == null && !CurrentSpinController.IsFreeSpinMode() && (!CurrentSpinController.IsAutoSpinMode() || CurrentSpinController.WillExitAutoSpinMode() )) || celebrationsPlaying) {
                        plwIndex %= spinResult.PLW.Length;
                    }
                    else if( loopedOnce )
					{
						cyclePayLines = false;
					}
				}
            }
        }
    }

    public override void OnIndexedReelStopped(int index, List<string> symbols) {}

    private bool BonusSymbolInPayline (int index, int payLineIndex, int mask, int symbolIndex) {
        List<int> payLine = GameManager.GetInstance().GetMetaData().GetSlotPaylines()[payLineIndex];
        // Rows are flipped with 2 − x, so 0 and 2 swap and 1 stays. For example, payline [0, 1, 2,
        // 1, 0] becomes [2, 1, 0, 1, 2] before comparing with symbolIndex.
        payLine = payLine.Select(x => 2 - x).ToList();

        // True only when the flipped row at reel index equals symbolIndex and the mask's low bit
        // is set. The caller must shift the mask so that bit belongs to this reel.
        if (payLine[index] == symbolIndex && mask % 2 == 1) {
            return true;
        }
        
        return false;
    }

    /// <summary>
    /// Handles bonus highlights during the cycle paylines loop. This is presently used to show the bonus symbols ("C" highlights)
    /// </summary>
    public override void HandleBonusHighlights(ISpinResult spinResult) {
    }

    public override IEnumerator KillPaylineCycle() {
        // Cancels the fades, bonus cycles and payline drawing running on coroutainer. The two
        // effect-group stops are started after this, so they are not cancelled with the rest.
        coroutainer.StopAllCoroutines();
        coroutainer.StartCoroutine(FxManager.Instance.StopFXGroup("WinCelebrations"));
        coroutainer.StartCoroutine(FxManager.Instance.StopFXGroup("ReelsFX"));

        // Restores full alpha on each symbol faded since the last call, through its tk2dSprite or
        // else its SpriteRenderer. A symbol with neither is left as it is.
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
        // Clearing the list keeps the next cycle from restoring symbols it did not fade.
        symbolsFading.Clear();
        Base_SlotsSubView_KillPaylineCycle();
        yield return null;
    }

    public override IEnumerator StopSpin (int[][] reelsBySymbolIndex, ISpinResult spinResult) {
        RepackReelSymbols(ref spinResult);

        // Zeros are renumbered exactly as in BuildSlotReels (23, 24, … per column), so the stopped
        // reels use the same indices that the reels were built with.
        for(int col = 0; col < reelsBySymbolIndex.Length; ++col)
        {
            int WildCount = 0;
            for(int sym = 0; sym < reelsBySymbolIndex[col].Length; ++sym)
            {
                if(reelsBySymbolIndex[col][sym] == 0)
                {
                    reelsBySymbolIndex[col][sym] = 23 + WildCount;
                    WildCount++; 
                }
            }
        }

        // Reels stop in order 0 to 4, spaced by the controller's VariableReelStopTime.
        // OnSpinStopped depends on this order to reset its counters on reel 0.
        for (int i = 0; i < slotReels.Length; ++i) {
            SlotReel sr = slotReels[i];
            StartCoroutine(sr.StopSpin(reelsBySymbolIndex[i], OnSpinStopped));
			// The alert is sent right after each reel's stop starts, with the full result grid.
			SendStopAlert(i, reelsBySymbolIndex);
            yield return new WaitForSeconds(CurrentSpinController.VariableReelStopTime);
        }
    }

    public override IEnumerator ShowBonusTriggeredAnims(ISpinResult spinResult) {
        foreach (ISlotsModelComponent component in spinResult.BonusComponents) {
            if (component is InstantFreeSpinsSpinResult && ((SlotsBonusComponent) component).HasTriggered()) {
                // popsicle is locked before the bonus symbols start cycling and the plaque shows.
                GetPopsicle().Lock();
                InstantFreeSpinsSpinResult fsComponent = (InstantFreeSpinsSpinResult)component;
                // Set before CycleBonusSymbols starts, because that loop runs only while
                // cyclePayLines is true.
                cyclePayLines = true;
                
                // The bonus-symbol fades run alongside the plaque, and skipping is enabled only
                // after the plaque has finished.
                coroutainer.StartCoroutine(CycleBonusSymbols(spinResult));
                yield return coroutainer.StartCoroutine(ShowFSPlaque(fsComponent.FreeSpinsTriggerInstant.NumFreeSpins));
                EnableSkip();
            }
        }
    }

    /// <summary>
    /// Shows the free spins-triggered plaque that displays the number of free spins won.
    /// </summary>
    public override IEnumerator ShowFSPlaque (int freeSpinsAwarded) {
        if(Skip)
            yield break;

        // Plays the trigger sound and shows the plaque. The number is shown by turning on the
        // FreeSpinsNum child named after the count, so an award of 10 needs a child named "10".
        // The plaque stays up 2.4 s and is then hidden.
        SoundManager.GetInstance().PlaySoundEffect("main", SoundList.garvetra_FeatureTrigger, 0.5f, 0f, false, true);
        FreeSpinsDialog.SetActive(true);
        FreeSpinsText.transform.Find(freeSpinsAwarded.ToString()).gameObject.SetActive(true);
        yield return new WaitForSeconds (2.4f);
        HideFSPlaque();
    }

    /// <summary>
    /// Hides the FS plaque if it is active.
    /// </summary>
    public override void HideFSPlaque () {
        // Turning off every number child, not just the last one shown, keeps a stale number from
        // showing on the next plaque. The null checks let this run before BuildGameView has found
        // the objects.
        if (FreeSpinsText != null) {
            foreach(Transform child in FreeSpinsText.transform) {
                child.gameObject.SetActive(false);
            }
        }
    
        if (FreeSpinsDialog != null) {
            FreeSpinsDialog.SetActive(false);
        }
    }

    public void ChangeDoors(SlotSymbolController ssc, int tsir)
    {
        // The index is cleared and the symbols reset before SetSymbol, so the new symbol tsir is
        // applied fresh; its Animator then plays "Intro".
        ssc.GetComponent<MayanChiefSlotSymbolController>().currentSymbolIndex = -1;
        ssc.GetComponent<MayanChiefSlotSymbolController>().ResetSymbols();
        ssc.GetComponent<MayanChiefSlotSymbolController>().SetSymbol(tsir,-2,-1);
        ssc.GetComponent<MayanChiefSlotSymbolController>().GetActiveSymbol().GetComponent<Animator>().Play("Intro");
    }
    
    public List<GameObject> GetViewObjects()
    {
        return(viewObjects);
    }

    protected override IEnumerator SpinResultHelper (ISpinResult spinResult) {
        // CyclePaylines loops only while cyclePayLines is true, so it is raised first.
        cyclePayLines = true;
        yield return StartCoroutine(CyclePaylines(spinResult as SlotsModels.SpinResult));
    }

	// Don't put this in the base - every game is going to have dramatically different results
	// Meaning for now, we might as well not cloud the base class for this functionality.
	public bool IsBonus(int index) {
		string sym = symbolsAtIndexPosition[index];
		// This is a substring match: any name containing RELIEF, MAN or DOOR counts. WOMAN and
		// WOMAN_INNER both contain "MAN", so they return true.
		if(sym.Contains("RELIEF") || sym.Contains("MAN") || sym.Contains("DOOR")) {
			return(true);
		}
		
		return(false);
	}
	#endregion
}
