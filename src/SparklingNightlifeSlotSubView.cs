/*
 * Drives a five-reel slot machine view whose first reel can be copied onto later reels.
 * PrepareView loads the bundles and symbol sets, builds the frame, the reels and a separate
 * copy-paste reel, then picks the base or free-spin controller from the saved state. When a spin
 * stops, StopSpin either stops the reels in order or, if the result lists destination reels, stops
 * reel 0 first. It then runs CopyPasteReels to slide the copy-paste reel over each destination and
 * paste reel 0's symbols there, and stops the rest. OnSpinStopped chooses between WOMAN hit sounds
 * and the plain stop sound using the shared playBonusSymbolSound flag. CyclePaylines,
 * ShowAllPaylineWin and CycleBonusSymbols read PLW as triples of payline, payout and reel mask to
 * flash winning symbols, and KillPaylineCycle restores every symbol recorded in symbolsFading.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using DorveRo.Analytics;
using DorveRo.MyVegas.Mobile.Network.Models.Games;
using DorveRo.MyVegas.Mobile.Network.Models.Games.Garvetra;
using DorveRo.MyVegas.Mobile.Network.Models.Games.Slots.Components.InstantFreeSpinsModel;
using SlotsModels = DorveRo.MyVegas.Mobile.Network.Models.Games.SlotsModels;
using SparklingNightlifeGameModels = DorveRo.MyVegas.Mobile.Network.Models.Games.Garvetra.SparklingNightlifeGameModels;
using SparklingNightlifeSlotsModels = DorveRo.MyVegas.Mobile.Network.Models.Games.Garvetra.SparklingNightlifeSlotsModels;

/// <summary>
/// All five entries of slotReels are created as SparklingNightlifeSlotReel in BuildSlotReels;
/// ResetReels, CopyPasteReels and the source reel casts in StopSpin depend on that.
/// </summary>
public class SparklingNightlifeSlotSubView : SlotsSubView
{
    // Name of this game.
    private const string GAME_NAME = "SparklingNightlife";

	 // Delay before the opening animation starts.
    private const float OPENING_ANIMATION_DELAY = 0.25f;

    // Number of reels for this game.
    private const int NUMBER_OF_REELS = 5;

    // Number of symbols per reel at a time.
    private const int SYMBOLS_PER_REEL = 5;

    // Height of one symbol for this game.
    private const float SYMBOL_HEIGHT = 278f;

    // Index of the reel that should be the source when copying.
    private const int SOURCE_REEL_INDEX = 0;

    /// <summary>
    /// Created in BuildGameView as a meta sidebar item; ToggleBalanceButton shows or hides it and
    /// ReturnToTheBalance disables it.
    /// </summary>
    public GameObject balanceOfFortuneButton;
    /// <summary>
    /// Set to true by ReturnToTheBalance; nothing in this class sets it back to false.
    /// </summary>
    public bool GoToTheBalance = false;
    /// <summary>
    /// Sidebar item added in BuildGameView; ShowRoundel, HideRoundel and IsRoundelVisible drive its
    /// Animator states Show, Hide and Hidden, and CycleBonusSymbols switches its SpinsAwarded
    /// children.
    /// </summary>
    public GameObject roundel;
	/// <summary>
	/// Extra reel built at reel 0's position from reel 0's strip; while idle it is parked 10000
	/// units to the right, and CopyPasteReels slides it across the destination reels.
	/// </summary>
	public SparklingNightlifeSlotReel copyPasteReel;
    private bool BGMusicOn = false;
	/// <summary>
	/// Carries the WOMAN sound chain from one reel stop to the next within a stop sequence: it is
	/// armed when reel 0 stops and cleared by OnSpinStopped as soon as a reel breaks the chain.
	/// </summary>
	private bool playBonusSymbolSound = false;
    /// <summary>
    /// True only while MoveCopyPasteReelOffScreen runs; StopSpin polls it so a new paste does not
    /// start while the copy reel is still sliding away.
    /// </summary>
    private bool isCopyPasteReelMoving = false;
    /// <summary>
    /// Latch for PlayBonusGame; this class only ever sets it to true, so a second bonus request on
    /// the same instance is ignored.
    /// </summary>
    private bool willGoIntoBonus = false;
    
    /// <summary>
    /// Appends this game's four bundles to the base list; the game bundle name comes from config
    /// keyed by GAME_NAME, and entries already present in the base list are not filtered out.
    /// </summary>
    public override List<string> GetBundleDependencies()
    {
        List<string> bundles = base.GetBundleDependencies();
        bundles.AddRange(new List<string>
        {
            "main",
            SlotsConfig.BUNDLE_COMMON_GARVETRA,
            SlotsConfig.BUNDLE_COMMON_SYMBOLS,
            ConfigManager.Config.GetBundleForGame(GAME_NAME)
        });
        
        return bundles;
    }
    
    protected override void SetupAvailableSymbolsPerReel()
	{
		// Every reel gets the same 14 symbol names in the same order, so any symbol can appear on
		// any reel.
		this.AvailableSymbolsPerReel = new string[][]
		{
		    new string[] {    
						    "DOLLAR",   
						    "GOLD",     
						    "ROULETTE", 
						    "DICE",    
						    "CARDS",   
							"A",          
	  						"K",        
	  						"Q",        
	  						"J",        
	  						"TEN",      
						    "NINE",     
						    "DIAMOND", 
						    "WOMAN",    
						    "INNER"  
				   },
			new string[] {    
		  				    "DOLLAR",   
						    "GOLD",     
						    "ROULETTE", 
						    "DICE",    
						    "CARDS",   
							"A",          
	  						"K",        
	  						"Q",        
	  						"J",        
	  						"TEN",      
						    "NINE",     
						    "DIAMOND", 
						    "WOMAN",    
						    "INNER"  
				    },
			new string[] {    
						    "DOLLAR",   
						    "GOLD",     
						    "ROULETTE", 
						    "DICE",    
						    "CARDS",   
							"A",          
	  						"K",        
	  						"Q",        
	  						"J",        
	  						"TEN",      
						    "NINE",     
						    "DIAMOND", 
						    "WOMAN",    
						    "INNER"  
				    },
			new string[] {    
						    "DOLLAR",   
						    "GOLD",     
						    "ROULETTE", 
						    "DICE",    
						    "CARDS",   
							"A",          
	  						"K",        
	  						"Q",        
	  						"J",        
	  						"TEN",      
						    "NINE",     
						    "DIAMOND", 
						    "WOMAN",    
						    "INNER"  
				    },
			new string[] {    
						    "DOLLAR",   
						    "GOLD",     
						    "ROULETTE", 
						    "DICE",    
						    "CARDS",   
							"A",          
	  						"K",        
	  						"Q",        
	  						"J",        
	  						"TEN",      
						    "NINE",     
						    "DIAMOND", 
						    "WOMAN",    
						    "INNER"  
				    }
		};
		
		// These six major symbols are handed to GarvetraFiveOfAKindCelebration in
		// ShowAllPaylineWin.
		this.majors = new List<string>
		{
						    "DOLLAR",   
						    "GOLD",     
						    "ROULETTE", 
						    "DICE",    
						    "CARDS",    
						    "DIAMOND"
		};
		
		// Lists the same 14 names as each reel list above.
		this.SingularSymbols = new string[]{"DOLLAR", "GOLD", "ROULETTE", "DICE", "CARDS","A","K","Q","J","TEN", "NINE","DIAMOND","WOMAN","INNER" };
	}
    
    public override string GameName()
    {
        return GAME_NAME;
    }

    protected override int NumReels()
    {
        return NUMBER_OF_REELS;
    }

    // WHAT:    Height of a single symbol in the reel
    // WHY:     Needs to be returned to properly create each reel in BuildSlotReels()
    public override float SymbolHeight()
    {
        return SYMBOL_HEIGHT;
    }

    // WHAT:    Called when the spin button is clicked
    // WHY:     Used to reset parameters and mark the beginning of the spin
    public override void OnSpinStart()
    {
        // Skip must be cleared here: AllPaylineLevelCelebration sets it during auto spins, and
        // CyclePaylines, ShowAllPaylineWin and CycleBonusSymbols stop while it is true.
        Skip = false;
        // Hides the frame on every reel, so source and copy-paste frames from the last spin are
        // gone before the reels move.
        ResetReels();

        if (this.BGMusicOn)
        {
            // Fades music to 0 over 0.45 s and then stops it, running alongside the spin rather
            // than holding it up.
            StartCoroutine(FadeOutThenStopMusic(0f, 0.45f));
            this.BGMusicOn = false;
        }
    }

    // WHAT:    Called by each reel when its animation completes.
    // WHY:     Plays the bonus symbol sound for reels that continue a bonus
    //          combination, otherwise the regular reel stop sound.
    public override void OnSpinStopped(int index, List<int> symbolIndices, float delayTime)
    {
    	SparklingNightlifeGameModels.MetaData gameMetaData = (SparklingNightlifeGameModels.MetaData) GameManager.GetInstance().GetMetaData();
		
		// If any part of the stored result is missing, no check can be made and the method returns
		// without playing even the reel stop sound.
		if (gameMetaData == null || 
						gameMetaData.SlotsState == null || 
						gameMetaData.SlotsState.LastSpinResult == null ||
						gameMetaData.SlotsState.LastSpinResult.PLW == null) 
		{
			return;
		}
   		SparklingNightlifeSlotsModels.SpinResult spinResult = (SparklingNightlifeSlotsModels.SpinResult) gameMetaData.SlotsState.LastSpinResult;
        
   		SparklingNightlifeSlotsModels.PossibleCopyPasteFeature possibleCopyPasteFeature = spinResult.PossibleCopyPasteFeature;
   		long[] plw = spinResult.PLW;
   		
		// Reel 0 stopping arms the chain; every later reel keeps it alive only if it also lands
		// WOMAN on a qualifying payline.
		if (index == SOURCE_REEL_INDEX)
		{
			playBonusSymbolSound = true;
		}
		

		// Index of WOMAN in the symbol numbering used by the result arrays; symbolIndices holds
		// the indices visible on the stopped reel.
		int bonusSymbolIndex = symbolsAtIndexPosition.IndexOf("WOMAN");

		if (symbolIndices.Contains(bonusSymbolIndex) && playBonusSymbolSound)
		{
			// figure out array of indicies for the copypaste, Check paylines.
			List<int> commonIndicies = new List<int> {index};

			// For a non-source reel, destination reels directly after it are checked in the same
			// call, since destination reels stop through CopyPasteReels with an empty callback and
			// never reach this method themselves.
			if (index != 0 && possibleCopyPasteFeature != null && possibleCopyPasteFeature.DestinationReelIndices.Any())
			{
				// Keeps only the unbroken run after index: with index 1 and destinations {2, 3,
				// 5}, TakeWhile accepts 2 (2-1-0=1) and 3 (3-1-1=1) but stops at 5 (5-1-2=2),
				// giving commonIndicies {1, 2, 3}.
				IEnumerable<int> sortedReels = possibleCopyPasteFeature.DestinationReelIndices
					.Where(x => x > index)
					.TakeWhile((y, i) => y - 1 - i == index);

				commonIndicies.AddRange(sortedReels);
			}

			List<List<int>> slotPayLines = gameMetaData.GetSlotPaylines();
			bool validComboReached = false;
			for (int j = 0; j < commonIndicies.Count; j++)
			{
				bool foundWoman = false;
				int commonIndex = commonIndicies[j];
				// Reel r maps to bit r of a PLW mask, so reel 2 gives mask 4 (binary 00100).
				int mask = 1 << commonIndex;
				//for symbol check, validate that the payline exists foreach common index.
				for (int paylineIndex = 0; paylineIndex < slotPayLines.Count; paylineIndex++)
				{
					// Reels 0 and 1 only need WOMAN at that reel's position on some payline; from
					// reel 2 on, the payline must also appear in PLW as a win whose mask covers
					// this reel.
					if (commonIndex >= SOURCE_REEL_INDEX + 2)
					{
						int payLineID = -1;
						int paylineMask = -1;
						// PLW is read in steps of three, with the payline number first and the
						// reel mask third.
						for (int i = 0; i < plw.Length; i += 3)
						{
							if ((int)plw[i] == paylineIndex)
							{
								payLineID = (int) plw[i];
								paylineMask = (int) plw[i+2];
								break;
							}
						}
						
						if (payLineID == -1 || paylineMask == -1)
						{
							continue;
						}

						// Example: a win on reels 0 to 2 has mask 7; for reel 3 the test mask is
						// 8, and 7 & 8 is 0, so this payline is skipped.
						if ((paylineMask & mask) != mask)
						{
							continue;
						}
					}

					// The payline's value for this reel is the row into FinalReelsBySymbolIndex;
					// the first payline with WOMAN at that row is enough.
					if (spinResult.FinalReelsBySymbolIndex[commonIndex][slotPayLines[paylineIndex][commonIndex]] == bonusSymbolIndex)
					{
						foundWoman = true;
						break;
					}
				}

				if (foundWoman)
				{
					// Chained reels are staggered by 0.1 s, so a stop on reel 1 followed by pasted
					// reels 2 and 3 plays hits at delayTime, +0.1 s and +0.2 s.
					PlayBonusSymbolSoundEffect(commonIndex, delayTime + j * 0.1f);
					validComboReached = true;
				}
				else
				{
					// The first reel in the run without a qualifying WOMAN ends the chain for the
					// rest of this stop sequence.
					this.playBonusSymbolSound = false;
					break;
				}
			}

			// A stop that played at least one hit skips the plain stop sound, even when a later
			// reel in the run broke the chain.
			if (validComboReached)
			{
				return;
			}
		}

		// Reached when the stopped reel shows no WOMAN, the chain was already broken, or no reel
		// in the run qualified.
		this.playBonusSymbolSound = false;
		SoundManager.GetInstance().PlaySoundEffect("main", SoundList.garvetra_ReelStop, 0.3f, delayTime, false);
    }
    /// <summary>
    /// Caches clips ahead of play: the shared win, stop and hit clips come from the main bundle and
    /// the paste variants from this game's bundle.
    /// </summary>
    protected override void preloadSoundFiles()
    {
    	//preload win sounds
    	for (int i = 1; i < 25; i++)
    	{
    		// Win clips 01 to 24 are cached, with a leading zero below 10, for example
    		// "garvetra_Win_07".
    		SoundManager.GetInstance().CacheSoundEffect("main", "audio/garvetra_Win_" + (i < 10 ? "0" : string.Empty) + i);
    	}
        SoundManager.GetInstance().CacheSoundEffect("main", SoundList.garvetra_ReelStop);
        SoundManager.GetInstance().CacheSoundEffect("main", SoundList.garvetra_hitP1);
        SoundManager.GetInstance().CacheSoundEffect("main", SoundList.garvetra_hitP2);

        SoundManager.GetInstance().CacheSoundEffect(ConfigManager.Config.GetBundleForGame(GAME_NAME), SoundList.SparklingNightlife_PasteHi02);
        SoundManager.GetInstance().CacheSoundEffect(ConfigManager.Config.GetBundleForGame(GAME_NAME), SoundList.SparklingNightlife_PasteLo02);
        SoundManager.GetInstance().CacheSoundEffect(ConfigManager.Config.GetBundleForGame(GAME_NAME), SoundList.SparklingNightlife_PasteHi04);
        SoundManager.GetInstance().CacheSoundEffect(ConfigManager.Config.GetBundleForGame(GAME_NAME), SoundList.SparklingNightlife_PasteLo04);


    }

    // WHAT:    Called every time a spin is completed.
    // WHY:     Nothing extra is needed for this game.
    public override void OnSpinComplete()
    {
    }

    // WHAT:    Tacks addtional generic messages onto the end of this list.
    // WHY:     Each of these will be displayed in-game every several seconds.
    protected override List<string> GetAdditionalGenericMessages()
    {
        return new List<string>
        {
            "3 or more WOMAN wins trigger the Feature",
            "Play 30 Lines. Press Spin to Play",
            "Bet MAX to Win More!"
        };
    }

    // WHAT:    Prepares the entire slot machine to spin.
    // WHY:     Called from the PreparableView class by every PreparableView when they are
    //          all being prepared and loaded, with a progress bar displayed.
    public override IEnumerator PrepareView()
    {
        // Spacing and X offset must be set before any reel is built; with 345 and -690 the five
        // reels sit at x = -690, -345, 0, 345 and 690, centred on 0.
        this.reelSpacing = 345f;
        this.reelsXOffset = -690f;

        // Grab metaData
        SparklingNightlifeGameModels.MetaData metaData = (SparklingNightlifeGameModels.MetaData)GameManager.GetInstance().GetMetaData();

        // Setup state
        this.SetInitialState(metaData.SlotsState);

        // Load basic prefabs and setup banners
        yield return StartCoroutine(this.Base_SlotsSubView_PrepareView());

        // Load reel strip config
        yield return StartCoroutine(this.LoadReelStripJsonConfig());

        // Load Machine Picture Frame
        yield return StartCoroutine(BuildMPF());

		// Set after the frame is built and before BuildGameView, which passes it on to every reel
		// and to the copy-paste reel.
		this.reelsYOffset = -31f;

        // Load the slot reels
        yield return StartCoroutine(this.BuildGameView(mpf.transform, this.reelsXOffset, this.reelsYOffset, this.reelSpacing));

        // Load the spin button
        yield return StartCoroutine(this.CreateSpinButton("main", "Prefabs/Widgets/SpinButton"));

        // Setup spinControllers
        this.InitializeSpinControllers(metaData.SlotsState);

        // Activate spinControllers
        this.ActivateSpinControllers();

        // Adjust MPF scale
        this.SetInitialMPFScale();

        // Do any miscellaneous component initialization once the game has loaded.
        this.InitializationHasCompleted();
    }

    public override void InitializeSpinControllers(DorveRo.MyVegas.Mobile.Network.Models.Games.SlotsModels.State slotsState)
    {
        // Both controllers are always registered and only CurrentSpinController changes, so free
        // spins resume when the saved state's first FreeSpinState still has spins left.
        this.SpinControllers = new List<ISpinController>();

        SparklingNightlifeSlotSpinController baseSpinController = this.AddSpinController<SparklingNightlifeSlotSpinController>(slotsState);
        SparklingNightlifeFreeSpinController freeSpinController = this.AddSpinController<SparklingNightlifeFreeSpinController>(slotsState);
        
        this.CurrentSpinController = baseSpinController;

        // Example: a saved state with 7 spins left starts on the free spin controller, and the
        // button reads FREE / SPINS / 7; this needs spinButton, so CreateSpinButton must run
        // first.
        if (slotsState.FreeSpinState != null && slotsState.FreeSpinState.Length > 0 && slotsState.FreeSpinState[0].NumRemainingFreeSpins > 0)
        {
            this.CurrentSpinController = freeSpinController;
            this.spinButton.SetTypeText("FREE");
            this.spinButton.SetSpinText("SPINS");
            this.spinButton.SetAmount(slotsState.FreeSpinState[0].NumRemainingFreeSpins);
        }

        // The handler is created last, bound to this view and stored in SpinCompleteHandler, which
        // CyclePaylines reads for willEnterBonusGame.
        SparklingNightlifeSpinCompleteHandler SpinCompleteHandler = this.gameObject.AddComponent<SparklingNightlifeSpinCompleteHandler>();
        SpinCompleteHandler.Initialize(this);
        this.SpinCompleteHandler = SpinCompleteHandler;
    }

    // WHAT:    Plays opening animations (bonus lines, etc)
    // WHY:     So they can be played when each view is transitioned into
    public override IEnumerator PlayOpeningAnimation()
    {
		// Play special machine picture frame animation
        yield return StartCoroutine(AnimateMPFToProperScale());

        //Add an transition delay:
        yield return new WaitForSeconds(OPENING_ANIMATION_DELAY);

        //Call base opening animation
        yield return StartCoroutine(this.Base_SlotsSubView_PlayOpeningAnimation());
    }

    public override long GetSpinCost()
	{
		// Total wager is the popsicle's per-line wager times the NUMBER_OF_PAYLINES constant.
		return this.popsicle.GetWagerPerLine() * NUMBER_OF_PAYLINES;
	}

    public override void ShowPaytable()
    {
        // Loads the paytable prefab from this game's bundle; the callback run on load does
        // nothing.
        DialogManager.GetInstance().ShowDialogInAssetBundle(ConfigManager.Config.GetBundleForGame(this.GameID), "prefabs/Paytable/PaytableDialog", delegate(Dialog d)
        {
        }, DialogManager.DialogTagEnum.None);
    }


    // WHAT:    Plays closing animations and resets game if necessary.
    // WHY:     So they can be played when each view is transitioned out of
    public override IEnumerator PlayClosingAnimation()
    {
        // StopAllCoroutines is called on whichever controller is current, cast by its mode, so
        // routines started on it end before the view closes.
        if (!CurrentSpinController.IsFreeSpinMode())
        {
            (CurrentSpinController as SparklingNightlifeSlotSpinController).StopAllCoroutines();
        } else
        {
            (CurrentSpinController as SparklingNightlifeFreeSpinController).StopAllCoroutines();
        }
        
        // Both FX stop routines run on coroutainer, so they are awaited first; stopping
        // coroutainer afterwards also ends any fades and payline draws still running on it.
        yield return coroutainer.StartCoroutine(FxManager.Instance.StopFXGroup("WinCelebrations"));
        yield return coroutainer.StartCoroutine(FxManager.Instance.StopFXGroup("ReelsFX"));
        this.coroutainer.StopAllCoroutines();
        yield return null;
        yield return this.Base_SubViewController_PlayClosingAnimation();
        
        // Music is stopped only after the base closing animation has finished.
        SoundManager.GetInstance().StopMusic();
    }
    

    // WHAT:    Builds the Machine Picture Frame for this game.
    // WHY:     Called from PrepareView().
    protected IEnumerator BuildMPF()
    {
        // The frame becomes the parent of the reels and dialogs, and coroutainer is added to it
        // here; fades, payline draws and FX stops later run on that component, so BuildMPF must
        // finish first.
        yield return AssetBundleManager.GetAssetFromBundle(ConfigManager.Config.GetBundleForGame(this.GameID), "prefabs/Slots/MPF/SparklingNightlifeSlotsBG", delegate (GameObject prefab)
        {
            this.mpf = this.InstantiateAndAnchorPrefab(prefab, NinePointAnchor.Location.MiddleCenter, new Vector3(0f, 0f, 0f));
            this.viewObjects.Add(this.mpf);
            this.coroutainer = this.mpf.AddComponent<FxCoroutainer>();
        });
    }

    // WHAT:    Builds the game view for this game.
    // WHY:     Called from PrepareView().
    protected override IEnumerator BuildGameView(Transform subViewRenderPlaneParent, float xOffset, float yOffset, float reelXSpacing = -657f, List<float> specificReelYOffsets = null)
    {
        // The reelXSpacing argument is not passed on; the base build always gets reelSpacing as
        // set in PrepareView.
        yield return StartCoroutine(this.Base_SlotsSubView_BuildGameView(subViewRenderPlaneParent, xOffset, yOffset, this.reelSpacing));
        
        //load free spins dialog
        SlotsModels.State slotsState = (SlotsModels.State) metaData.GetState("SlotsState");

        // When free spins are still pending on load, the wager control is hidden and the frame
        // switches to its free spin look.
        if (slotsState.FreeSpinState != null && slotsState.FreeSpinState.Length > 0 && slotsState.FreeSpinState[0].NumRemainingFreeSpins > 0)
        {
            popsicle.gameObject.SetActive(false);
            ToggleFreeSpins(true);
        }
        
        // FreeSpinsDialog must be a child named FreeSpinsDialog under the frame; ShowFSPlaque and
        // HideFSPlaque use this reference.
        FreeSpinsDialog = this.mpf.transform.Find("FreeSpinsDialog").gameObject;
        
        string bundle = ConfigManager.Config.GetBundleForGame(this.GameID);
        yield return AssetBundleManager.GetAssetFromBundle(bundle, "Prefabs/Slots/MPF/SparklingNightlifeGong", delegate (GameObject prefab)
		{
			this.roundel = this.sidebarController.AddSideItem(prefab, string.Empty, null);
			// Only the x of the roundel's visible position becomes 140; its current y and z are
			// kept.
			this.roundel.GetComponent<HUDItem>().visiblePosition = new Vector3(140f, this.roundel.transform.localPosition.y, this.roundel.transform.localPosition.z);
		},
		false, false, false);
		
        yield return StartCoroutine(AccumulatorFactory.CreateLoyaltyAccumulator(this.sidebarController, delegate (GameObject accumulator)
        {
            this.loyaltyAccumulator = accumulator.GetComponent<LoyaltyBarAccumulator>();
           	// The accumulator starts from the player's current loyalty balance and availability
           	// flag.
           	this.loyaltyAccumulator.Setup(PlayerProgressManager.GetInstance().loyaltyAccumulatorBalance, PlayerProgressManager.GetInstance().loyaltyIsAvailable);
		}));
		
        yield return AssetBundleManager.GetAssetFromBundle(ConfigManager.Config.GetBundleForGame(this.GameID), "prefabs/Slots/MPF/SparklingNightlifeBalanceButton", delegate (GameObject prefab)
        {
            // The balance button goes on the meta sidebar, and each of its three HUD positions is
            // moved one unit along +z so the shift stays the same in every state.
            this.balanceOfFortuneButton = this.metaSideBarController.AddSideItem(prefab, "CMBalanceButton", null, true, true);
            this.balanceOfFortuneButton.transform.localPosition += Vector3.forward;
            this.balanceOfFortuneButton.GetComponent<ScalingButton>().targetObject = this.gameObject;
            HUDItem sideButton = this.balanceOfFortuneButton.GetComponent<HUDItem>();
            sideButton.hidingPosition += Vector3.forward;
            sideButton.showingPosition += Vector3.forward;
            sideButton.visiblePosition += Vector3.forward;
            SparklingNightlifeSlotsModels.State gameState = ((SparklingNightlifeGameModels.MetaData) metaData).SlotsState;
            // The button is kept only when the first free spin state has at least 20 spins left;
            // with 19 or none it is removed from subViewHUDItems and deactivated until
            // ToggleBalanceButton(true) brings it back.
            if (gameState.FreeSpinState == null || gameState.FreeSpinState.Length < 1 || gameState.FreeSpinState[0].NumRemainingFreeSpins < 20)
            {
                if (this.subViewHUDItems.Contains(sideButton))
                {
                    this.subViewHUDItems.Remove(sideButton);
                    this.balanceOfFortuneButton.SetActive(false);
                }
            }
        }, false, false, false);

        //set up the paylines
        this.payLineToUse = typeof(SparklingNightlifePayLine);

        // The five-of-a-kind prefab is kept for the celebration started in ShowAllPaylineWin.
        yield return AssetBundleManager.GetAssetFromBundle(SlotsConfig.BUNDLE_COMMON_GARVETRA, "FX/FiveOfAKindEffect", delegate (GameObject prefab)
        {
            this.m_fiveOfAKindFXPrefab = prefab;
        });
    }

    public override void generatePayline(IPayLine target, int payline)
    {
        // Each payline is built against the visible symbol count per reel and this view's payline
        // material.
        target.BuildPayLine(-84f, payline, this.getVisibleSymbolsPerReel(),1000f,this.paylineMaterial ,2000f, -30f);
    }

    // WHAT:    Creates all of the slot reels in the view
    // WHY:     Called from BuildGameView()
    protected override IEnumerator BuildSlotReels(int numberOfReels, float xOffset, float yOffset, SlotsModels.State slotsState, string slotSymbolPrefab = "prefabs/Slots/Reels/SlotSymbol", int[][] recoveredReelsBySymbolIndex = null, float reelXSpacing = -657f, List<float> specificReelYOffsets = null)
    {
        // First, load the symbol prefab (This way, if we do any mutations,
        // we're only mutating one copy rather than creating more)
        GameObject symbolPrefab = null;

        // symbolPrefab is a scene copy of the bundle asset; the common symbols are parented under
        // it and it is passed to every reel and to the copy-paste reel, then destroyed at the end
        // of this method.
        yield return AssetBundleManager.GetAssetFromBundle(ConfigManager.Config.GetBundleForGame(this.GameID), slotSymbolPrefab, delegate (GameObject go)
        {
            symbolPrefab = (GameObject)UnityEngine.Object.Instantiate(go);
            go.transform.position += new Vector3(0f, 0f, 500f);

        });

		foreach (string symbol in CommonSymbols)
		{
			yield return AssetBundleManager.GetAssetFromBundle(SlotsConfig.BUNDLE_COMMON_SYMBOLS, symbol, delegate (GameObject prefab)
			{
			    // Each common symbol becomes an inactive child at 90% scale and keeps the prefab's
			    // own name rather than Unity's (Clone) suffix.
			    GameObject instance = (GameObject)UnityEngine.Object.Instantiate(prefab);
			    instance.name = prefab.name;
			    instance.transform.parent = symbolPrefab.transform;
			    instance.transform.localPosition = new Vector3(0,0,0);
				instance.transform.localScale = new Vector3(0.9f, 0.9f, 0.9f);
			    instance.SetActive(false);
			});
    	}
    	
    	// Symbols that finish in front of the reel frame; the list goes to every reel and to the
    	// copy-paste reel.
    	List<string> LargeSymbols = new List<string>();
    	LargeSymbols.Add("DIAMOND");
    	LargeSymbols.Add("WOMAN");
    	LargeSymbols.Add("DOLLAR");
        
        // Find the correct symbol group indices for this game
        this.FindSymbolGroupIndices(slotsState);
        
		// This cast with as expects this game's state type; the reel symbol arrays below are read
		// from it.
		SparklingNightlifeSlotsModels.State sparklingSlotsState = slotsState as SparklingNightlifeSlotsModels.State;
		
        int[][] reelSymbols = sparklingSlotsState.ReelsBySymbolIndex;

        // Prefer the reels by symbol index in FinalReelsBySymbolIndex instead if there is a value present.
        if (sparklingSlotsState.FinalReelsBySymbolIndex != null && sparklingSlotsState.FinalReelsBySymbolIndex.Any())
        {
            reelSymbols = sparklingSlotsState.FinalReelsBySymbolIndex;
        }
        
        // Create each reel object, initialize it, and put it in its place

        int reelIndex = 0;
        while (reelIndex < numberOfReels)
        {
            GameObject swGo = new GameObject("SlotReel-" + reelIndex);
            swGo.transform.parent = this.viewAnchors.middleCenter.transform;
            // Z example: with five reels, reel 0 sits at z -0.05 and reel 4 at -0.01, so each reel
            // has its own depth.
            swGo.transform.localPosition = new Vector3(xOffset + (reelIndex * reelSpacing), yOffset, (-(numberOfReels - reelIndex)) * 0.01f); // Add in a little Z offset so the reels stack properly
            SparklingNightlifeSlotReel sr = swGo.AddComponent<SparklingNightlifeSlotReel>();
            sr.SetReelStripReadIndexStart(this.Offset_ReelResultIndex);
            
            // Build the visible symbol controllers at their initial symbol position values
            this.slotReels[reelIndex] = sr;
            List<string> symbols = new List<string>(this.symbolsAtIndexPosition);

            // Strips are looked up by the names Reel0 to Reel4, so LoadReelStripJsonConfig must
            // have run before this.
            ReelStrip reel_strip = ReelStrips.GetStripByName("Reel" + reelIndex.ToString());
            reel_strip.SetSingles(this.SingularSymbolIndices);
			sr.CreateReel(this, symbolPrefab, symbols, this.getVisibleSymbolsPerReel(), reelIndex, this.SymbolHeight(), this.AvailableSymbolsPerReel[reelIndex], reelSymbols[reelIndex], reel_strip, yOffset, 275f, 286f);

			sr.SetSymbolsThatFinishInFrontOfReels(LargeSymbols);
			sr.PutSymbolsInFront();

            // Reel 0, the copy source, gets its own frame prefab; all other reels share the
            // regular frame.
            if (reelIndex == 0)
            {
                yield return StartCoroutine(sr.CreateFrame(ConfigManager.Config.GetBundleForGame(this.GameID), "prefabs/Slots/Reels/SourceFrame", new Vector3(0f, 576f, -10)));
            } else
            {
                yield return StartCoroutine(sr.CreateFrame(ConfigManager.Config.GetBundleForGame(this.GameID), "prefabs/Slots/Reels/Frame", new Vector3(0f, 576f, -10)));
            }

            this.viewObjects.Add(swGo);
            reelIndex++;
        }

        (slotReels[0] as SparklingNightlifeSlotReel).ShowFrame(SparklingNightlifeSlotReel.Frame.Idle);

        // The copy-paste reel is built like reel 0 and placed at reel 0's position, with its frame
        // further forward at z -80, then parked off screen until CopyPasteReels needs it.
        GameObject copyPasteReelGO = new GameObject("CopyPasteReel");
        copyPasteReelGO.transform.parent = this.viewAnchors.middleCenter.transform;
        copyPasteReelGO.transform.localPosition = slotReels[0].transform.localPosition;
        copyPasteReel = copyPasteReelGO.AddComponent<SparklingNightlifeSlotReel>();
        copyPasteReel.SetReelStripReadIndexStart(Offset_ReelResultIndex);
        copyPasteReel.CreateReel(this, symbolPrefab, new List<string>(this.symbolsAtIndexPosition), this.getVisibleSymbolsPerReel(), 0, this.SymbolHeight(), this.AvailableSymbolsPerReel[0], reelSymbols[0], ReelStrips.GetStripByName("Reel" + 0.ToString()), yOffset, 256, 300);
        copyPasteReel.SetSymbolsThatFinishInFrontOfReels(LargeSymbols);
		yield return StartCoroutine(copyPasteReel.CreateFrame(ConfigManager.Config.GetBundleForGame(this.GameID), "prefabs/Slots/Reels/CopyPasteFrame", new Vector3(0f, 576, -80f)));

        this.viewObjects.Add(copyPasteReelGO);
        copyPasteReel.ShowFrame(SparklingNightlifeSlotReel.Frame.Idle);
        HideCopyPasteReel();

        // Only the scene copy is destroyed; the reels were given it during creation above.
        UnityEngine.Object.Destroy(symbolPrefab);
    }
    // WHAT:    Function to be called when the player gets a high enough win to trigger a win celebration
    // WHY:     We don't want to block us from spinning, but we do want to trigger our MPF animation.
    protected override IEnumerator AllPaylineLevelCelebration(string level, long totalWinnings)
    {
    	// The chip claim is taken before the effect plays; a claim id of int.MinValue leads to a
    	// plain chip display refresh after the effect instead of a claim.
    	int claimID = ChipMeter.instance.AddClaim(totalWinnings);
        GarvetraWinCelebrations fxPrefab = new GarvetraWinCelebrations(level, totalWinnings, (this.CurrentSpinController.IsFreeSpinMode() || this.CurrentSpinController.IsAutoSpinMode()), claimID, playSFX: true);
        fxPrefab.winDialogPrefab = this.mpf.transform.Find("WinDialogue").gameObject;

        // celebrationsPlaying is read by CyclePaylines, which keeps wrapping paylines while it is
        // true.
        celebrationsPlaying = true;
        yield return FxManager.Instance.SpawnFX(fxPrefab, "WinCelebrations");
        celebrationsPlaying = false;
        
        if(claimID == int.MinValue)
        {
            EventManager.OnUpdateChipDisplay(true);
        }
        else
        {
            EventManager.OnClaimChips(claimID);
        }
        
        // During auto spin that is not about to end, Skip stops the payline loops so the next spin
        // is not held up.
        if (CurrentSpinController.IsAutoSpinMode() && !CurrentSpinController.WillExitAutoSpinMode())
        {
            Skip = true;
        }
        
    }

	/// <summary>
	/// Returns true on the first InstantFreeSpinsSpinResult component that reports HasTriggered,
	/// and false when there is none, including an empty component list.
	/// </summary>
	public bool isBonusTriggered(ISpinResult spinResult)
	{
		 foreach (var bonusComponent in spinResult.BonusComponents)
        {
            if (bonusComponent is InstantFreeSpinsSpinResult)
            {
                if (((SlotsBonusComponent) bonusComponent).HasTriggered())
                {
				    return true;
				}
            }
        }
		
		return false;
	}

    public override IEnumerator ShowAllPaylineWin(ISpinResult spinResult)
    {
        // The five-of-a-kind celebration runs first when the win multiple is at least 5, and it
        // reads mostRecentResult rather than the argument.
        if (CanTriggerFiveOfAKind(spinResult as SparklingNightlifeSlotsModels.SpinResult)) 
        {
            GarvetraFiveOfAKindCelebration fx = new GarvetraFiveOfAKindCelebration(mostRecentResult.PLW, (mostRecentResult as SparklingNightlifeSlotsModels.SpinResult).FinalReelsBySymbolIndex, m_fiveOfAKindFXPrefab, majors, symbolsAtIndexPosition, slotReels, "DIAMOND");
            yield return FxManager.Instance.SpawnFX(fx, "ReelsFX");
        }

        int plwIndex = 0;
        while (plwIndex < spinResult.PLW.Length && !Skip)
        {
            int paylineIndex = (int)spinResult.PLW[plwIndex];
            // Mask decoding walks the reels left to right: mask 11 (binary 01011) flashes reels 0,
            // 1 and 3, and subtracting 1 before halving drops the bit just read.
            int mask = (int)spinResult.PLW[plwIndex + 2];

            List<int> payLineYValues = GameManager.GetInstance().GetMetaData().GetSlotPaylines()[paylineIndex];

            // Make sure we don't cycle away

            if (mostRecentResult == spinResult)
            {
                for (int i = 0; i < payLineYValues.Count; i++)
                {
                    if (mask % 2 == 1 && slotReels[i].getSymbolByLocation(payLineYValues[i]) != null)
                    {
                        GameObject symbolObj = SlotReels[i].getSymbolByLocation(payLineYValues[i]).GetComponent<SlotSymbolController>().GetActiveSymbol();
                        this.symbolsFading.Add(symbolObj);
                        coroutainer.StartCoroutine(this.FadeSymbol(symbolObj));

                        mask--;
                    }

                    mask = mask / 2;
                }
            }

            plwIndex += 3;
        }

        // A skip ends the method before the win fly-off.
        if (Skip)
        {
            yield break;
        }

        // The fly-off is started without waiting on it, while a fixed 2.5 s wait holds the caller.
        StartCoroutine(this.ShowWinFlyoff(spinResult.TotalPayout));
        yield return new WaitForSeconds(2.5f);
    }

    public IEnumerator CycleBonusSymbols(ISpinResult spinResult)
    {
        // Each entry of PayLineIndexToNumFreeSpins pairs a payline with its free spin count; for
        // each entry, the WOMAN symbols from reel 0 rightward are flashed, the roundel shows the
        // count and the payline is drawn for 2 s.
        this.CalculateOffset(spinResult);
        int plwIndex = 0;

        // With no bonus components the method returns at once; otherwise the first component is
        // cast to InstantFreeSpinsSpinResult.
        if (mostRecentResult.BonusComponents.Count == 0)
            yield break;

        int[][] bonusPaylines = ((InstantFreeSpinsSpinResult) mostRecentResult.BonusComponents[0]).FreeSpinsTriggerInstant.PayLineIndexToNumFreeSpins;

        foreach (int[] paylines in bonusPaylines)
        {

            if (Skip)
            {
                this.symbolsFading.Clear();
                yield break;
            }

            int paylineIndex = paylines[0];

            int mask = (int)spinResult.PLW[plwIndex + 2];

            List<int> payLineYValues = GameManager.GetInstance().GetMetaData().GetSlotPaylines()[paylineIndex];

            // Make sure we don't cycle away
            if (mostRecentResult == spinResult)
            {
                for (int i = 0; i < payLineYValues.Count; i++)
                {
                    // Stops at the first reel without WOMAN, so only the leading run from reel 0
                    // flashes.
                    if (!IsBonus((spinResult as SparklingNightlifeSlotsModels.SpinResult).FinalReelsBySymbolIndex[i][payLineYValues[i]]))
                        break;

                    GameObject symbolObj = SlotReels[i].getSymbolByLocation(payLineYValues[i]).GetComponent<SlotSymbolController>().GetActiveSymbol();
                    this.symbolsFading.Add(symbolObj);
                    coroutainer.StartCoroutine(this.FadeSymbol(symbolObj));

                    mask--;
                }
                
                // Play the sounds and animation before drawing the payline, so the roundel is animated and in place
                // when the payline starts being drawn. 
                SoundManager.GetInstance().PlaySoundEffect(ConfigManager.Config.GetBundleForGame(this.GameID), SoundList.SparklingNightlife_KS550_GongB, 0.525f, 0.0f, false, true);
                // SpinsAwarded is turned off and on again, and all three count children are
                // cleared so only the matching one shows; counts other than 5, 10 and 15 show no
                // number.
                roundel.transform.Find("Roundel/SpinsAwarded").gameObject.SetActive(false);
                roundel.transform.Find("Roundel/SpinsAwarded").gameObject.SetActive(true);
                roundel.transform.Find("Roundel/SpinsAwarded/5").gameObject.SetActive(false);
                roundel.transform.Find("Roundel/SpinsAwarded/10").gameObject.SetActive(false);
                roundel.transform.Find("Roundel/SpinsAwarded/15").gameObject.SetActive(false);

                switch (paylines[1])
                {
                    case 5:
                        roundel.transform.Find("Roundel/SpinsAwarded/5").gameObject.SetActive(true);
                        break;
                    case 10:
                        roundel.transform.Find("Roundel/SpinsAwarded/10").gameObject.SetActive(true);
                        break;
                    case 15:
                        roundel.transform.Find("Roundel/SpinsAwarded/15").gameObject.SetActive(true);
                        break;
                }
                
                yield return coroutainer.StartCoroutine(DrawPayline(paylineIndex, mask, spinResult, true));
                
                yield return new WaitForSeconds(2.0f);
            }

					// The payline is hidden only while this result is still the most recent one.
					if (mostRecentResult == spinResult)
					{
						HidePayline(paylineIndex);
					}
         
        }
		
		// The last payline stays up 1 s longer before the fade list is cleared.
		yield return new WaitForSeconds(1.0f);
        this.symbolsFading.Clear();
    }

    protected override IEnumerator CyclePaylines(SlotsModels.SpinResult spinResult)
    {
        bool loopedOnce = false;
		// Nothing is cycled for a zero payout, a result that is no longer the most recent, or
		// while a blocking bonus runs.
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

            //Make sure this information even exists, then and only then initiate the payline
            List<List<int>> slotsPaylines = GameManager.GetInstance().GetMetaData().GetSlotPaylines();
            
            // A payline missing from the metadata is passed over without the 2 s wait.
            if (slotsPaylines != null && slotsPaylines[paylineIndex] != null)
            {
                List<int> payLineYValues = slotsPaylines[paylineIndex];
                
                // Make sure we don't cycle away
                if (mostRecentResult == spinResult)
                {
                    for (int i = 0; i < payLineYValues.Count; i++)
                    {
                        if (mask % 2 == 1)
                        {
                            GameObject symbolObj = SlotReels[i].getSymbolByLocation(payLineYValues[i]).GetComponent<SlotSymbolController>().GetActiveSymbol();
                            this.symbolsFading.Add(symbolObj);
                            coroutainer.StartCoroutine(this.FadeSymbol(symbolObj));

                            mask--;
                        }
                    
                        mask = mask / 2;
                    }

	                yield return coroutainer.StartCoroutine(DrawPayline(spinResult.TotalPayout, paylineIndex, paylinePayout, mask, spinResult));
                }
                                

                // Wait a bit
                yield return new WaitForSeconds(2f);
            }

            // Make sure we don't cycle away
            if (mostRecentResult == spinResult)
            {
                HidePayline(paylineIndex);
                plwIndex += 3;
                
                if (!loopedOnce)
                {
                    // loopedOnce becomes true the first time plwIndex reaches the end of PLW; for
                    // example, after three paylines with a PLW length of 9.
                    loopedOnce = plwIndex >= spinResult.PLW.Length;
                }
                
                // In plain base-game play (no bonus entry, no free spins, no continuing auto spin)
                // or while a celebration plays, the index wraps and cycling goes on; otherwise
                // cycling ends after one full pass by clearing cyclePayLines.
                if ((!this.SpinCompleteHandler.willEnterBonusGame && !CurrentSpinController.IsFreeSpinMode() && (!CurrentSpinController.IsAutoSpinMode() || CurrentSpinController.WillExitAutoSpinMode())) || celebrationsPlaying)
                {
                    plwIndex = plwIndex % spinResult.PLW.Length;
                }
                else if (loopedOnce)
                {
                    cyclePayLines = false;
                }
            }
        }
    }

    public IEnumerator ShowRoundel()
    {
        // The spin count is hidden first so the Show animation starts without a number; the 0.6 s
        // wait covers the animation.
        this.roundel.transform.Find("Roundel/SpinsAwarded").gameObject.SetActive(false);
        this.roundel.GetComponent<Animator>().Play("Show", 0, 0f);

        yield return new WaitForSeconds(0.6f);
    }

    public IEnumerator HideRoundel()
    {
     	// Returns at once when the roundel is already hiding or hidden, so a second call does not
     	// replay Hide.
     	if (!this.IsRoundelVisible())
        {
            yield break;
        }
        
        this.roundel.GetComponent<Animator>().Play("Hide", 0, 0f);
        
        yield return new WaitForSeconds(OPENING_ANIMATION_DELAY);
    }

    private bool IsRoundelVisible()
    {
        // Visible means the Animator's layer 0 is in neither the Hide nor the Hidden state.
        AnimatorStateInfo stateInfo = this.roundel.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0);

        return !stateInfo.IsName("Hide") && !stateInfo.IsName("Hidden");
    }

	public override void OnIndexedReelStopped(int index, List<string> symbols)
	{
        // Does nothing for this game; reel stop handling happens in OnSpinStopped.
        return;
    }
    


    private bool BonusSymbolInPayline(int index, int payLineIndex, int mask, int symbolIndex)
    {
        // Rows are mirrored with 2 - y, so payline row 0 compares as 2 and row 2 as 0; only the
        // mask's lowest bit is tested.
        List<int> payLineYValues = GameManager.GetInstance().GetMetaData().GetSlotPaylines()[payLineIndex];
        payLineYValues = payLineYValues.Select(x => 2-x).ToList();
                
        if (payLineYValues[index] == symbolIndex && mask % 2 == 1)
        {
			return true;
        }
        return false;
    }
    /// <summary>
    /// No bonus highlights are drawn by this override.
    /// </summary>
    public override void HandleBonusHighlights(ISpinResult spinResult)
    {
    }

    // WHAT:    Called when the view is cancelled. We stop all coroutines related to paylines and reel stopping.
    // WHY:     This function might not be suitible for every SubViewController. Currently we modify this for each SubViewController on a as needed basis.
    public override IEnumerator KillPaylineCycle()
    {
        // Stopping coroutainer first halts any FadeSymbol and payline routines in the middle of a
        // tween; each symbol they touched is then reset to alpha 1, the Idle animation and a
        // hidden ReelBG.
        this.coroutainer.StopAllCoroutines();
        this.coroutainer.StartCoroutine(FxManager.Instance.StopFXGroup("WinCelebrations"));
        this.coroutainer.StartCoroutine(FxManager.Instance.StopFXGroup("ReelsFX"));
		// The roundel hide runs on this view rather than on the coroutainer that was just stopped.
		StartCoroutine(this.HideRoundel());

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
            
            Transform reelBG = sym.transform.Find("ReelBG");
            if (reelBG != null)
            {
                UnitySpriteUtils.AlphaTo(reelBG.GetComponent<SpriteRenderer>(), 0f);
            }
      }

        this.symbolsFading.Clear();

        // Hide all paylines
        this.Base_SlotsSubView_KillPaylineCycle();
        yield return null;
    }

    protected override IEnumerator FadeSymbol(GameObject sym)
    {
        // Branches in priority order: an Animator plays its Animation state and returns at once;
        // otherwise a ReelBG child flashes on and off twice and ends hidden; otherwise the sprite
        // blinks out and back twice and ends at alpha 1. Each tween branch takes about 2 s (four
        // 0.35 s tweens plus 0.6 s of waits).
        Transform reelBG = sym.transform.Find("ReelBG");
            
        if (sym.GetComponent<Animator>() != null)
        {
            sym.GetComponent<Animator>().Play("Animation");
        }
        else if (reelBG != null)
        {
            SpriteRenderer cmpt = reelBG.GetComponent<SpriteRenderer>();
            yield return coroutainer.StartCoroutine(UnitySpriteUtils.AlphaTweenTo(cmpt, 1f, 0.35f));
            yield return new WaitForSeconds(0.1f);
            yield return coroutainer.StartCoroutine(UnitySpriteUtils.AlphaTweenTo(cmpt, 0f, 0.35f));
            yield return new WaitForSeconds(0.2f);
            yield return coroutainer.StartCoroutine(UnitySpriteUtils.AlphaTweenTo(cmpt, 1f, 0.35f));
            yield return new WaitForSeconds(0.1f);
            yield return coroutainer.StartCoroutine(UnitySpriteUtils.AlphaTweenTo(cmpt, 0f, 0.35f));
            yield return new WaitForSeconds(0.2f);
        }
        else if (sym.GetComponent<tk2dSprite>() != null)
        {
            tk2dSprite cmpt = sym.GetComponent<tk2dSprite>();
            yield return coroutainer.StartCoroutine(tk2dSpriteUtils.AlphaTweenTo(cmpt, 0f, 0.35f));
            yield return new WaitForSeconds(0.1f);
            yield return coroutainer.StartCoroutine(tk2dSpriteUtils.AlphaTweenTo(cmpt, 1f, 0.35f));
            yield return new WaitForSeconds(0.2f);
            yield return coroutainer.StartCoroutine(tk2dSpriteUtils.AlphaTweenTo(cmpt, 0f, 0.35f));
            yield return new WaitForSeconds(0.1f);
            yield return coroutainer.StartCoroutine(tk2dSpriteUtils.AlphaTweenTo(cmpt, 1f, 0.35f));
            yield return new WaitForSeconds(0.2f);
            
        }
        else if (sym.GetComponent<SpriteRenderer>() != null)
        {
            SpriteRenderer cmpt = sym.GetComponent<SpriteRenderer>();
            yield return coroutainer.StartCoroutine(UnitySpriteUtils.AlphaTweenTo(cmpt, 0f, 0.35f));
            yield return new WaitForSeconds(0.1f);
            yield return coroutainer.StartCoroutine(UnitySpriteUtils.AlphaTweenTo(cmpt, 1f, 0.35f));
            yield return new WaitForSeconds(0.2f);
            yield return coroutainer.StartCoroutine(UnitySpriteUtils.AlphaTweenTo(cmpt, 0f, 0.35f));
            yield return new WaitForSeconds(0.1f);
            yield return coroutainer.StartCoroutine(UnitySpriteUtils.AlphaTweenTo(cmpt, 1f, 0.35f));
            yield return new WaitForSeconds(0.2f);
            
        }
    }

    // WHAT:    Signals that this subview should stop spinning as soon as possible.
    // WHY:     Subviews can take a while to spin if we have added ensemble reel logic
    public override IEnumerator StopSpin(int[][] reelsBySymbolIndex, ISpinResult spinResult)
    {
        // spinResult is passed by ref, so the copy-paste data below is read after the repack.
        RepackReelSymbols(ref spinResult);
        SparklingNightlifeSlotsModels.PossibleCopyPasteFeature possibleCopyPasteFeature = (spinResult as SparklingNightlifeSlotsModels.SpinResult).PossibleCopyPasteFeature;
        if (possibleCopyPasteFeature != null && possibleCopyPasteFeature.DestinationReelIndices.Any())
        {
            // Waits for the copy reel from the previous paste to finish sliding off before this
            // spin's paste starts.
            while (IsCopyPasteReelMoving())
            {
                yield return null;
            }
            // The source reel stops alone with OnSpinStopped, which arms the WOMAN chain before
            // any pasted reel is checked.
            StartCoroutine((slotReels[SOURCE_REEL_INDEX] as SparklingNightlifeSlotReel).StopSpin(reelsBySymbolIndex[SOURCE_REEL_INDEX], OnSpinStopped, immediately: false, putSymbolsInFront: true, nonVisibleSymbolsShouldUseAdjacentSymbol: false));

            while (slotReels[SOURCE_REEL_INDEX].isSpinning)
            {
                yield return null;
            }

            // The copy reel snaps to the same symbols as reel 0 with an empty callback, so it
            // plays no stop sound of its own.
            yield return StartCoroutine(copyPasteReel.StopSpin(reelsBySymbolIndex[SOURCE_REEL_INDEX], (int index, List<int> visibleSymbolIndices, float delayTime) => {}, immediately: true, putSymbolsInFront: true, nonVisibleSymbolsShouldUseAdjacentSymbol: true));
				
			yield return StartCoroutine(CopyPasteReels(spinResult));
				
			// uncopiedReels counts reels that are neither source nor destination: with 5 reels and
			// 2 destinations it is 2, and the wind-down lasts 2.8 - 0.6 = 2.2 s; with 3
			// destinations it is 1 and 2.5 s; with 1 or 4 there is no wind-down.
			int uncopiedReels = slotReels.Length - 1 - possibleCopyPasteFeature.DestinationReelIndices.Length;
            // Play the wind down if we are copying 2 or 3 reels
			if (uncopiedReels > 0 && uncopiedReels <= 2)
			{
				SoundManager.GetInstance().PlaySoundEffect(ConfigManager.Config.GetBundleForGame(GAME_NAME), SoundList.SparklingNightlife_LongerSpin, 0.5f, 0.0f, false, true);
				yield return new WaitForSeconds(2.8f - (uncopiedReels * 0.3f));
			}
				
            // The remaining reels stop left to right, 0.3 s apart, each with OnSpinStopped.
            for (int i = 0; i < slotReels.Length; i++)
            {
                if (i == SOURCE_REEL_INDEX || possibleCopyPasteFeature.DestinationReelIndices.Contains(i))
                {
                    continue;
                }
                
                SlotReel sr = slotReels[i];
                StartCoroutine(sr.StopSpin(reelsBySymbolIndex[i], OnSpinStopped));
                SendStopAlert(i, reelsBySymbolIndex);
                yield return new WaitForSeconds(0.3f);
            }
        }
        else
        {
            for (int i = 0; i < slotReels.Length; i++)
            {
                SlotReel sr = slotReels[i];
                StartCoroutine(sr.StopSpin(reelsBySymbolIndex[i], OnSpinStopped));
                SendStopAlert(i, reelsBySymbolIndex);
                if (i == 0)
                {
                    // Without a paste, the parked copy reel is still stopped on reel 0's symbols
                    // so it matches reel 0 when it next appears.
                    StartCoroutine(copyPasteReel.StopSpin(reelsBySymbolIndex[i], (int index, List<int> symbolIndicies, float delayTime)=>{}));
                }

                yield return new WaitForSeconds(this.CurrentSpinController.VariableReelStopTime);
            }
        }

        // Both loops fade over 0.25 s at the same time; awaiting both keeps StopSpin running until
        // they have stopped.
        Coroutine fadeOutRhythmLoop = StartCoroutine(FadeOutThenStopSoundEffect (SoundList.SparklingNightlife_RhythmLoop, 0.0f, 0.25f));
        Coroutine fadeOutSweep = StartCoroutine(FadeOutThenStopSoundEffect (SoundList.SparklingNightlife_Sweep, 0.0f, 0.25f));
        yield return fadeOutRhythmLoop; 
        yield return fadeOutSweep;
        
    }
    public List<GameObject> GetViewObjects()
    {
        return viewObjects;
    }
    protected override IEnumerator SpinResultHelper(ISpinResult spinResult)
    {
        // cyclePayLines must be set before CyclePaylines starts, since that loop runs only while
        // it is true and clears it itself.
        cyclePayLines = true;
        yield return StartCoroutine(CyclePaylines(spinResult as SlotsModels.SpinResult)); 
    }

    protected void ResetReels()
    {
        ///reset stuff
        foreach (SparklingNightlifeSlotReel sr in slotReels) 
        {
            // The foreach casts each reel, which relies on every entry being a
            // SparklingNightlifeSlotReel.
            sr.HideFrame();
        }
    }

	protected void HideCopyPasteReel()
	{
		// Parks the copy reel 10000 units to the right of reel 0, keeping its y and z.
		copyPasteReel.transform.localPosition = this.slotReels[0].transform.localPosition + new Vector3(10000, 0, 0);
	}
		
    public IEnumerator CopyPasteReels(ISpinResult result)
    {
		SparklingNightlifeSlotsModels.SpinResult spinResult = (SparklingNightlifeSlotsModels.SpinResult) result;

		// Returns without any animation for a missing result or an empty destination list.
		if (spinResult == null || spinResult.PossibleCopyPasteFeature == null || spinResult.PossibleCopyPasteFeature.DestinationReelIndices == null || spinResult.PossibleCopyPasteFeature.DestinationReelIndices.Length == 0)
		{
			yield break;
		}

		// copyPasteCount counts the reels holding the source symbols, starting at 1 for reel 0,
		// and selects the paste sound set for each step.
		int copyPasteCount = 1;
		
	    copyPasteReel.ShowFrame(SparklingNightlifeSlotReel.Frame.CopyPaste);
	    
		// The copy reel moves onto reel 0 and 70 units toward -z so it sits over the real reels.
		copyPasteReel.transform.localPosition = slotReels[0].transform.localPosition + new Vector3(0f, 0f, -70f);
		
		foreach (var sc in this.copyPasteReel.symbolControllers)
		{
			// Only symbol controllers at row 0 or above are shown on the copy reel.
			sc.gameObject.SetActive(sc.yPosition >= 0);
		}
		
		SoundManager.GetInstance().PlaySoundEffect(ConfigManager.Config.GetBundleForGame(GAME_NAME), SoundList.SparklingNightlife_RhythmLoop, 0.375f, 0.0f, true, true);  //play Rhythym Loop at .375
		SoundManager.GetInstance().PlaySoundEffect(ConfigManager.Config.GetBundleForGame(GAME_NAME), SoundList.SparklingNightlife_PasteHi02, 0.325f, 0.0f, false, true);
        SoundManager.GetInstance().PlaySoundEffect(ConfigManager.Config.GetBundleForGame(GAME_NAME), SoundList.SparklingNightlife_PasteLo02, 0.125f, 0.0f, false, true);
	      
        SoundManager.GetInstance().PlaySoundEffect(ConfigManager.Config.GetBundleForGame(GAME_NAME), SoundList.SparklingNightlife_Paste, 0.3f, 0.0f, false, true);  //play Paste at 0.3
        SoundManager.GetInstance().PlaySoundEffect(ConfigManager.Config.GetBundleForGame(GAME_NAME), SoundList.SparklingNightlife_Sweep, 0.1f, 0.0f, false, true);  //play Sweep at 0.1
        SoundManager.GetInstance().PlaySoundEffect(ConfigManager.Config.GetBundleForGame(GAME_NAME), SoundList.SparklingNightlife_TriggerCopyPaste, 0.3f, 0.0f, false, true);
		

		// Pitch is changed after the clips start, so it applies to the sources now holding them.
		AdjustPitch(SoundManager.GetInstance().gameObject, SoundList.SparklingNightlife_PasteHi02, 0.90f);
	    AdjustPitch(SoundManager.GetInstance().gameObject, SoundList.SparklingNightlife_PasteLo02, 0.90f);

	    
        (slotReels[0] as SparklingNightlifeSlotReel).ShowFrame(SparklingNightlifeSlotReel.Frame.CopyPaste);
        (slotReels[0] as SparklingNightlifeSlotReel).PutSymbolsInFront();

        yield return new WaitForSeconds(0.55f);

        // With five reels this gives 4, the number of reels after the source that can receive a
        // paste.
        int totalPossibleReels = spinResult.ReelsBySymbolIndex.Length - 1; // -1 is to treat 1 as index 0 of reels.

        int[] reels = spinResult.PossibleCopyPasteFeature.DestinationReelIndices;

        for (int i = 0; i < reels.Length; i++)
        {
            int reelIndex = reels[i];
            copyPasteCount++;
            
            SparklingNightlifeSlotReel reel = (SparklingNightlifeSlotReel) slotReels[reelIndex];
            
		    while(copyPasteReel.transform.localPosition.x < reel.transform.localPosition.x)
		    {
		        // At 800 units per second, a neighbouring reel 345 units away is reached in about
		        // 0.43 s; Mathf.Min stops the copy reel exactly on the target's x.
		        copyPasteReel.transform.localPosition = new Vector3(Mathf.Min(copyPasteReel.transform.localPosition.x + (800f * Time.deltaTime), reel.transform.localPosition.x), copyPasteReel.transform.localPosition.y, copyPasteReel.transform.localPosition.z);
		        yield return null;
		    }
		    //paste reel symbols to destination reel
			yield return StartCoroutine(reel.StopSpin(result.ReelsBySymbolIndex[SOURCE_REEL_INDEX], (int x, List<int> y, float z)=>{}, immediately: true, putSymbolsInFront: true, nonVisibleSymbolsShouldUseAdjacentSymbol: true));

			// With destinations {1, 2, 4}, reels 1 and 2 match copyPasteCount - 1 (2 - 1 and 3 -
			// 1) but reel 4 gives 4 - 1 = 3, so only an unbroken run from reel 1 plays the hit,
			// and only when WOMAN appears anywhere in reel 0's result column.
			if (spinResult.ReelsBySymbolIndex[SOURCE_REEL_INDEX].Contains(symbolsAtIndexPosition.IndexOf("WOMAN")) && reelIndex == copyPasteCount-1)
			{
				PlayBonusSymbolSoundEffect(reelIndex, 0f);
		    }
		    
			//make reel symbols fullscale
			reel.ShowFrame(SparklingNightlifeSlotReel.Frame.CopyPaste);
			// Lifts the copy reel: scale 1 to 0.93 and y up by 40 over 0.05 s.
			yield return StartCoroutine(AnimateScaleAndYPosition(copyPasteReel.transform, 1f, 0.93f, 40, 0f, 0.05f));

		    // Sounds escalate with the number of reels holding the source symbols; at 5 (all
		    // reels) the sweep is cut and the trigger sound plays.
		    switch (copyPasteCount)
		    {
				case 2:
		    		SoundManager.GetInstance().PlaySoundEffect(ConfigManager.Config.GetBundleForGame(GAME_NAME), SoundList.SparklingNightlife_PasteHi02, 0.325f, 0.0f, false, true);
					SoundManager.GetInstance().PlaySoundEffect(ConfigManager.Config.GetBundleForGame(GAME_NAME), SoundList.SparklingNightlife_PasteLo02, 0.125f, 0.0f, false, true);
					SoundManager.GetInstance().PlaySoundEffect(ConfigManager.Config.GetBundleForGame(GAME_NAME), SoundList.SparklingNightlife_Sweep, 0.1f, 0.0f, false, true);
                    break;
		    	case 3:
		    		SoundManager.GetInstance().PlaySoundEffect(ConfigManager.Config.GetBundleForGame(GAME_NAME), SoundList.SparklingNightlife_PasteHi04, 0.325f, 0.0f, false, true);
					SoundManager.GetInstance().PlaySoundEffect(ConfigManager.Config.GetBundleForGame(GAME_NAME), SoundList.SparklingNightlife_PasteLo04, 0.125f, 0.0f, false, true);
					SoundManager.GetInstance().PlaySoundEffect(ConfigManager.Config.GetBundleForGame(GAME_NAME), SoundList.SparklingNightlife_Sweep, 0.1f, 0.0f, false, true);
					AdjustPitch(SoundManager.GetInstance().gameObject, SoundList.SparklingNightlife_PasteHi04, 0.95f);
	    			AdjustPitch(SoundManager.GetInstance().gameObject, SoundList.SparklingNightlife_PasteLo04, 0.95f);
                    break;
                case 4:
                    SoundManager.GetInstance().PlaySoundEffect(ConfigManager.Config.GetBundleForGame(GAME_NAME), SoundList.SparklingNightlife_PasteHi04, 0.325f, 0.0f, false, true);
                    SoundManager.GetInstance().PlaySoundEffect(ConfigManager.Config.GetBundleForGame(GAME_NAME), SoundList.SparklingNightlife_PasteLo04, 0.125f, 0.0f, false, true);
                    SoundManager.GetInstance().PlaySoundEffect(ConfigManager.Config.GetBundleForGame(GAME_NAME), SoundList.SparklingNightlife_Sweep, 0.1f, 0.0f, false, true);
                    break;
		    	case 5:
		    		SoundManager.GetInstance().PlaySoundEffect(ConfigManager.Config.GetBundleForGame(GAME_NAME), SoundList.SparklingNightlife_PasteHi05, 0.325f, 0.0f, false, true);
					SoundManager.GetInstance().PlaySoundEffect(ConfigManager.Config.GetBundleForGame(GAME_NAME), SoundList.SparklingNightlife_PasteLo05, 0.125f, 0.0f, false, true);
					SoundManager.GetInstance().PlaySoundEffect(ConfigManager.Config.GetBundleForGame(GAME_NAME), SoundList.SparklingNightlife_TriggerCopyPaste, 0.3f, 0.0f, false, true);
					SoundManager.GetInstance().StopSoundEffect(SoundList.SparklingNightlife_Sweep);
		    		break;
		    		
			}

	    	SoundManager.GetInstance().PlaySoundEffect(ConfigManager.Config.GetBundleForGame(GAME_NAME), SoundList.SparklingNightlife_Paste, 0.3f, 0.0f, false, true);
			SoundManager.GetInstance().PlaySoundEffect(ConfigManager.Config.GetBundleForGame(GAME_NAME), SoundList.SparklingNightlife_BuzzBuzz, 0.2f, 0.0f, false, true);
			
			List<IEnumerator> actions = new List<IEnumerator>();
			// Settles the copy reel back to scale 1 and its lower y after 0.13 s; on the last
			// destination it then slides off screen.
			actions.Add(AnimateScaleAndYPosition(copyPasteReel.transform, 0.93f, 1, -40, 0.13f, 0.05f));
			
			if (i >= reels.Length - 1)
			{
			    actions.Add(this.MoveCopyPasteReelOffScreen(800));
			}
			
			Coroutine coroutines = StartCoroutine(ExecuteCoroutines(actions));
			// Waits for the settle unless the last destination is the last reel and all four reels
			// after the source were copied; in that case the settle and slide-off finish while
			// StopSpin goes on.
			if (reelIndex < slotReels.Length - 1 || spinResult.PossibleCopyPasteFeature.DestinationReelIndices.Length < totalPossibleReels)
			{
				yield return coroutines;
			}
		}
	}

	private IEnumerator MoveCopyPasteReelOffScreen(float speed)
	{
	    // Slides right at speed units per second until x reaches 1600, past reel 4 at x 690, then
	    // shows the idle frame and clears the moving flag.
	    isCopyPasteReelMoving = true;
	    Vector3 copyReelDestination = new Vector3(1600, copyPasteReel.transform.localPosition.y, copyPasteReel.transform.localPosition.z);
        while(copyPasteReel.transform.localPosition.x < copyReelDestination.x)
        {
            copyPasteReel.transform.localPosition = new Vector3(Mathf.Min(copyPasteReel.transform.localPosition.x + (speed * Time.deltaTime)), copyPasteReel.transform.localPosition.y, copyPasteReel.transform.localPosition.z);
            yield return null;
        }
        copyPasteReel.ShowFrame(SparklingNightlifeSlotReel.Frame.Idle);
        isCopyPasteReelMoving = false;
	}
	
	private bool IsCopyPasteReelMoving()
	{
	    return isCopyPasteReelMoving;
	}

    private bool CanTriggerFiveOfAKind(SparklingNightlifeSlotsModels.SpinResult result)
    {
        // The WinMultiple threshold of 5 is a decimal comparison, so exactly 5.0 qualifies.
        return result.WinMultiple >= 5.0M;
    }
    
    public bool IsBonus(int index)
    {
        // Matches any symbol name containing WOMAN, not only an exact name.
        string symbol = symbolsAtIndexPosition[index];

        return symbol.Contains("WOMAN");
    }
    public override void PlayBonusGame(SlotsBonusComponent bonusGame)
    {
        if (willGoIntoBonus)
        {
            return;
        }

        willGoIntoBonus = true;
        // Auto spin is stopped and the spin label is moved before the bonus transition.
        CurrentSpinController.StopAutoSpin(true);
        spinButton.spinText.transform.localPosition = new Vector3(-8f,20f,-2f);
        
        var analyticsManager = Singleton<UniversalAnalyticsManager>.Instance;
        var bonusEvent = ConfigManager.Analytics.GetCommonTrackingEvent(TrackingCommon.Game_BonusEnter);
        // The analytics event tags the game name as st2 and the bonus as st3.
        var bonusProperties = new Dictionary<string, string> {
            { "st2", this.GameName() },
            { "st3", "BalanceOfFortune" }
        };
        analyticsManager.LogEventWithParameters(bonusEvent, bonusProperties);

        // The transition to the bonus view happens only after the server call calls back.
        DotNetMobileServer.GetInstance().SparklingNightlife_BalanceOfFortune_Set(delegate
        {
			EventManager.OnTransitionToBonusGame("SparklingNightlife_BalanceOfFortunes", metaData, ViewTransition.Type.BONUSGAME_IN);
        });
    }
    public void ReturnToTheBalance()
    {
        // Marks the balance request, disables and swaps the button's visuals, plays the press
        // sound and skips the current presentation.
        GoToTheBalance = true;
        this.balanceOfFortuneButton.GetComponent<ScalingButton>().ChangeState(BaseButton.ButtonStateEnum.Disabled);
        this.balanceOfFortuneButton.transform.Find("BalanceButtonActivated").gameObject.SetActive(true);
        this.balanceOfFortuneButton.transform.Find("BalanceButtonIdle").gameObject.SetActive(false);
        SoundManager.GetInstance().PlaySoundEffect("main", SoundList.garvetra_BalButtonPressed, 0.5f, 0.0f, false, true);
        ForceSkip();
    }

	// WHAT:		Toggle free spins mode.
	// WHY:			Called from PlayFreeSpinTrigger() and OnReturnFromFreeSpins().
	public override void ToggleFreeSpins(bool freeSpins)
	{
		// Swaps the frame's Normal and FreeSpins children, so exactly one is active.
		this.mpf.transform.Find("Normal").gameObject.SetActive(!freeSpins);
        this.mpf.transform.Find("FreeSpins").gameObject.SetActive(freeSpins);
	}
	
	
	public void ToggleBalanceButton(bool state)
	{
        // Showing re-adds the button to subViewHUDItems only when it is missing, so repeated calls
        // add no duplicates; hiding leaves the list unchanged.
        HUDItem sideButton = this.balanceOfFortuneButton.GetComponent<HUDItem>();
        if (state)
        {
            this.balanceOfFortuneButton.SetActive(true);
            this.metaSideBarController.ShowSideBarItem(true, sideButton.name);
            if (!this.subViewHUDItems.Contains(sideButton))
            {
                AddSubViewHUDItem(sideButton);
            }
        }
        else
        {
            this.metaSideBarController.ShowSideBarItem(false, sideButton.name);
            this.balanceOfFortuneButton.SetActive(false);
        }
	}


    public override IEnumerator ShowFSPlaque(int freeSpinsAwarded)
    {
        
        SoundManager.GetInstance().PlaySoundEffect("main", SoundList.garvetra_FeatureTrigger, 0.5f, 0.0f, false, true);
		StartCoroutine(this.HideRoundel());
        FreeSpinsDialog.SetActive(true);
        // Example: 15 gives two digits, so the Double animation plays, Tens shows child 1 and Ones
        // shows child 5, with paste sounds at 2.15 s and 2.4 s; counts of four or more digits only
        // show the dialog.
        string digits = freeSpinsAwarded.ToString();
        if(digits.Length == 1)
        {
            FreeSpinsDialog.GetComponent<Animator>().Play("Single");
            SetGameObjectNumber(FreeSpinsDialog.transform.Find("FreeSpinsBanner/FreeSpinsNum/Ones").gameObject, digits[0].ToString());
            SoundManager.GetInstance().PlaySoundEffect(ConfigManager.Config.GetBundleForGame(GameID), SoundList.SparklingNightlife_Paste, 0.3f, 2.15f, false, true);
        }
        if(digits.Length == 2)
        {
            FreeSpinsDialog.GetComponent<Animator>().Play("Double");
            SetGameObjectNumber(FreeSpinsDialog.transform.Find("FreeSpinsBanner/FreeSpinsNum/Tens").gameObject, digits[0].ToString());
            SoundManager.GetInstance().PlaySoundEffect(ConfigManager.Config.GetBundleForGame(GameID), SoundList.SparklingNightlife_Paste, 0.3f, 2.15f, false, true);
            SetGameObjectNumber(FreeSpinsDialog.transform.Find("FreeSpinsBanner/FreeSpinsNum/Ones").gameObject, digits[1].ToString());
            SoundManager.GetInstance().PlaySoundEffect(ConfigManager.Config.GetBundleForGame(GameID), SoundList.SparklingNightlife_Paste, 0.3f, 2.4f, false, true);
        }
        if(digits.Length == 3)
        {
            FreeSpinsDialog.GetComponent<Animator>().Play("Triple");
            SetGameObjectNumber(FreeSpinsDialog.transform.Find("FreeSpinsBanner/FreeSpinsNum/Hundreds").gameObject, digits[0].ToString());
            SoundManager.GetInstance().PlaySoundEffect(ConfigManager.Config.GetBundleForGame(GameID), SoundList.SparklingNightlife_Paste, 0.3f, 2.15f, false, true);
            SetGameObjectNumber(FreeSpinsDialog.transform.Find("FreeSpinsBanner/FreeSpinsNum/Tens").gameObject, digits[1].ToString());
            SoundManager.GetInstance().PlaySoundEffect(ConfigManager.Config.GetBundleForGame(GameID), SoundList.SparklingNightlife_Paste, 0.3f, 2.4f, false, true);
            SetGameObjectNumber(FreeSpinsDialog.transform.Find("FreeSpinsBanner/FreeSpinsNum/Ones").gameObject, digits[2].ToString());
            SoundManager.GetInstance().PlaySoundEffect(ConfigManager.Config.GetBundleForGame(GameID), SoundList.SparklingNightlife_Paste, 0.3f, 2.65f, false, true);
        }

        // The plaque stays up 4 s and is then hidden along with its sounds.
        yield return new WaitForSeconds(4f);
        HideFSPlaque();
    }

    public override void HideFSPlaque()
    {
        // The dialog is hidden only when it exists, but the paste, gong and feature trigger sounds
        // are stopped either way.
        if (FreeSpinsDialog != null)
        {
            FreeSpinsDialog.SetActive(false);
		}
		
		SoundManager.GetInstance().StopSoundEffect(SoundList.SparklingNightlife_Paste);
		SoundManager.GetInstance().StopSoundEffect(SoundList.SparklingNightlife_KS550_GongB);
        SoundManager.GetInstance().StopSoundEffect(SoundList.garvetra_FeatureTrigger);
    }
    private IEnumerator FadeOutThenStopSoundEffect(SoundList sound, float amount, float length)
    {
		// Finds a SoundManager AudioSource whose clip name equals the enum name; if none holds
		// such a clip, nothing is faded or stopped.
		string soundName = sound.ToString();
        AudioSource músic = SoundManager.GetInstance().GetComponents<AudioSource>().FirstOrDefault(x => x.clip != null && x.clip.name == soundName);
        if (músic == null)
        {
			yield break;
        }

        yield return SoundManager.GetInstance().FadeSoundEffect(soundName, amount, length);
        SoundManager.GetInstance().StopSoundEffect(soundName);
    }
    
    private IEnumerator FadeOutThenStopMusic(float amount, float length)
    {
        // FadeMusic is not awaited; the wait of length plus one frame covers it before the music
        // stops.
        SoundManager.GetInstance().FadeMusic(amount, length);
        yield return new WaitForSeconds(length);
        yield return null;
        SoundManager.GetInstance().StopMusic();
    }
    
    private IEnumerator AnimateScaleAndYPosition(Transform tr, float initialScale, float targetScale, float yDelta,
		                                         float delay, float duration)
    {
        if (delay > 0)
        {
            yield return new WaitForSeconds(delay);
        }
		
		// t = elapsed / duration, clamped to 1; for example, with duration 0.05 and yDelta 40,
		// after 0.025 s the scale is halfway and y is 20 above where it started.
		float t = 0;
        float time = 0;

        float y = tr.localPosition.y;
        while (t < 1)
        {
            time += Time.deltaTime;
            t = Mathf.Clamp01(time / duration);

            tr.localScale = Vector3.one * Mathf.Lerp(initialScale, targetScale, t);
            tr.localPosition = new Vector3(tr.localPosition.x, y + Mathf.Lerp(0f, yDelta, t), tr.localPosition.z);
            yield return null;
        }

    }
    
    private void PlayBonusSymbolSoundEffect(int reelIndex, float delay)
    {
    	// Clip names end in reel index + 1, so reel 2 plays Hit03; volume rises from 0.225 on reel
    	// 0 to 0.295 from reel 2 on, and indices outside 0 to 4 play nothing.
    	switch (reelIndex)
    	{
    	case 0:
    		SoundManager.GetInstance().PlaySoundEffect(ConfigManager.Config.GetBundleForGame(this.GameID), "Audio/SparklingNightlife_ScatterOrchHit0" + (reelIndex+1), 0.225f, delay, false, true);
    		break;
    	case 1:
			SoundManager.GetInstance().PlaySoundEffect(ConfigManager.Config.GetBundleForGame(this.GameID), "Audio/SparklingNightlife_ScatterOrchHit0" + (reelIndex+1), 0.265f, delay, false, true);
    		break;
    	case 2:
			SoundManager.GetInstance().PlaySoundEffect(ConfigManager.Config.GetBundleForGame(this.GameID), "Audio/SparklingNightlife_ScatterOrchHit0" + (reelIndex+1), 0.295f, delay, false, true);
    		break;
    	case 3:
    		SoundManager.GetInstance().PlaySoundEffect(ConfigManager.Config.GetBundleForGame(this.GameID), "Audio/SparklingNightlife_ScatterOrchHit0" + (reelIndex+1), 0.295f, delay, false, true);
    		break;
		case 4:
    		SoundManager.GetInstance().PlaySoundEffect(ConfigManager.Config.GetBundleForGame(this.GameID), "Audio/SparklingNightlife_ScatterOrchHit0" + (reelIndex+1), 0.295f, delay, false, true);
    		break;

    	}
    }
    
    private IEnumerator ExecuteCoroutines(List<IEnumerator> routines)
	{
	    // Runs the given routines one after another, each finishing before the next starts.
	    foreach (var r in routines)
	    {
	        yield return r;
	    }
	}

    private void SetGameObjectNumber(GameObject obj, string n)
    {
        // Every child is hidden first, so exactly one digit child shows; n must name an existing
        // child.
        for(int i = 0; i < obj.transform.childCount; i++)
        {
            obj.transform.GetChild(i).gameObject.SetActive(false);
        }

        obj.transform.Find(n).gameObject.SetActive(true);
    }

    private void AdjustPitch(GameObject audioGameObject, SoundList sound, float pitch)
    {
        // Components are searched in reverse order, so the last matching AudioSource on the object
        // gets the pitch.
        var audioSources = audioGameObject.GetComponents<AudioSource>().Reverse();
		AudioSource audioSource = audioSources.FirstOrDefault(x => x != null && x.clip != null && x.clip.name == sound.ToString());
		if (audioSource != null)
		{
            audioSource.pitch = pitch;
		}
    }
}
