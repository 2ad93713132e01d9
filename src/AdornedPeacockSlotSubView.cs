/*
 * Drives the view for a five-reel slot game: PrepareView loads asset bundles and builds the
 * background, reels, gong side item and balance button, then picks a normal or free-spin
 * controller from the saved slots state. The base class calls the spin hooks in this class. Reel
 * stops go to OnSpinStopped for sounds, and in free-spin mode StopSpin also starts nudge and
 * landing animations for reels that hold PEACOCK. Win display reads the PLW array in triples of
 * payline index, payout and reel bit mask. It fades winning symbols and draws paylines on the
 * coroutainer component, whose coroutines KillPaylineCycle and PlayClosingAnimation stop as a
 * group.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DorveRo.Analytics;
using DorveRo.MyVegas.Mobile.Network.Models.Games.Garvetra;
using AdornedPeacockSlotsModels = DorveRo.MyVegas.Mobile.Network.Models.Games.Garvetra.AdornedPeacockSlotsModels;

public class AdornedPeacockSlotSubView : SlotsSubView
{
	/// <summary>
	/// Pause in seconds between scaling the background up and the base opening animation in
	/// PlayOpeningAnimation.
	/// </summary>
	private const float OPENING_ANIMATION_DELAY = 0.25f;
	private const int NUMBER_OF_REELS = 5;
	private const int SYMBOLS_PER_REEL = 13;
	/// <summary>
	/// Returned by SymbolHeight and handed to each reel's CreateReel, so it sets the vertical
	/// spacing of symbols on a reel.
	/// </summary>
	private const float SYMBOL_HEIGHT = 278.0f;
	//	View objects.
	public GameObject			balanceOfFortuneButton;
	/// <summary>
	/// Set to true by ReturnToTheBalance when the balance button is pressed.
	/// </summary>
	public bool					GoToTheBalance = false;
	public GameObject			gong 				= null;
	/// <summary>
	/// The doober and its fly script are created by CreateDoober and released by CleanUpGongEffect,
	/// so both fields are shared between those coroutines.
	/// </summary>
	private GameObject			doober				= null;
	private GarvetraGongDooberFlyScript	flyScript	= null;
	/// <summary>
	/// True once the gong bar has finished scaling to full size; it is updated only at the end of
	/// scaleBar, after its one second wait.
	/// </summary>
	private bool				m_barOpen			= false;
	private bool 				m_barIsMoving		= false;
	/// <summary>
	/// Local positions of the bar text and edge in the open state, read once from the gong prefab;
	/// the closed state is computed as offsets from them.
	/// </summary>
	private Vector3				m_gongTextPosition;
	private Vector3				m_edgePosition;
	/// <summary>
	/// Raised while CleanUpGongEffect runs so that CycleBonusSymbols can wait for the doober to be
	/// gone before the next payline.
	/// </summary>
	private bool 				isCleaningUpGongEffect 	= false;
	/// <summary>
	/// Set on the first reel's stop and cleared whenever a plain reel-stop sound plays, so bonus
	/// sounds only continue across consecutive reels that qualify.
	/// </summary>
	private bool 				playBonusSymbolSound = false;
	/// <summary>
	/// Set on the first PlayBonusGame call so later calls return at once.
	/// </summary>
	private bool				willGoIntoBonus = false;

	/// <summary>
	/// Extends the base bundle list with the shared bundles for this game family, the common
	/// symbols bundle and this game's own bundle, so they are all present before PrepareView loads
	/// from them.
	/// </summary>
	public override List<string> GetBundleDependencies()
	{
		List<string> dependencies = base.GetBundleDependencies();
		dependencies.AddRange(new List<string>(){ "main", SlotsConfig.BUNDLE_COMMON_GARVETRA, SlotsConfig.BUNDLE_COMMON_SYMBOLS, ConfigManager.Config.GetBundleForGame("AdornedPeacock") });
		
		return dependencies;
	}

	protected override void SetupAvailableSymbolsPerReel()
	{
		// Each of the five reels may show the same twelve symbols; each inner array is indexed by
		// reel number in BuildSlotReels.
		AvailableSymbolsPerReel = new string[][]{ new string[] { "PEACOCK", "WOMAN", "ZITHER", "BLUELILY", "PEACHLILY", "A", "K", "Q", "J", "TEN", "NINE", "JEWEL" },
			new string[] { "PEACOCK", "WOMAN", "ZITHER", "BLUELILY", "PEACHLILY", "A", "K", "Q", "J", "TEN", "NINE", "JEWEL" },
			new string[] { "PEACOCK", "WOMAN", "ZITHER", "BLUELILY", "PEACHLILY", "A", "K", "Q", "J", "TEN", "NINE", "JEWEL" },
			new string[] { "PEACOCK", "WOMAN", "ZITHER", "BLUELILY", "PEACHLILY", "A", "K", "Q", "J", "TEN", "NINE", "JEWEL" },
			new string[] { "PEACOCK", "WOMAN", "ZITHER", "BLUELILY", "PEACHLILY", "A", "K", "Q", "J", "TEN", "NINE", "JEWEL" }
		};
		// These four symbols are handed to the five-of-a-kind celebration in ShowAllPaylineWin.
		majors = new List<string>(){ "WOMAN", "ZITHER", "BLUELILY", "PEACHLILY"};
		SingularSymbols = new string[] { "PEACOCK", "WOMAN", "ZITHER", "BLUELILY", "PEACHLILY", "A", "K", "Q", "J", "TEN", "NINE", "JEWEL" };
	}
	
	public override string GameName()
	{
		return "AdornedPeacock";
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
	/// Closes the gong bar if it was left open, then clears Skip so this spin's win display is not
	/// cut short by a skip from the previous one.
	/// </summary>
	public override void OnSpinStart()
	{
		if (m_barOpen)
		{
			GongDong();
		}
		Skip = false;
	}
	
	/// <summary>
	/// Called once per reel as it stops, with index as the reel number. A JEWEL on any reel, or a
	/// PEACOCK on reels 1 and up, plays a bonus hit sound. This only happens while
	/// playBonusSymbolSound is still set from reel 0. On reels 0 and 1 any such symbol qualifies.
	/// From reel 2 the symbol must lie on a winning payline. Otherwise a panned reel-stop sound
	/// plays and the flag clears, so no bonus sound follows on later reels of that spin.
	/// </summary>
	public override void OnSpinStopped(int index, List<int> symbolIndicies, float delayTime)
	{
		// Converts the reel's symbol indices to names through symbolsAtIndexPosition, so the
		// checks below can match names.
		List<string> symbols = symbolIndicies.Select(x => symbolsAtIndexPosition[x]).ToList();
		if (index == 0) // first reel
		{
			playBonusSymbolSound = true; 
		}

		// play sound if bonus symbol
		if (symbols.Contains("JEWEL") || (symbols.Contains("PEACOCK") && index > 0))
		{
			if (playBonusSymbolSound)
			{
				if (index > 1) 	// play sound if payline is formed
				{
					// From reel 2 on, a bonus sound needs a winning payline through that symbol,
					// so the last spin result is read from the game's metadata.
					var metaData = (DorveRo.MyVegas.Mobile.Network.Models.Games.Garvetra.AdornedPeacockGameModels.MetaData) GameManager.GetInstance().GetMetaData();
					// loop through all paylines
					for (int j = 0; j < metaData.SlotsState.LastSpinResult.PLW.Length; j += 3)
					{	
						int payLineIndex = (int)metaData.SlotsState.LastSpinResult.PLW[j];
						// An index above 29 logs an error and leaves the method without playing
						// any sound for this reel.
						if (payLineIndex > 29)
						{
							PSLog.LogError("Payline Index out of range.  Value: " + payLineIndex);
							return;
						}
						// Bit n of the mask marks reel n as part of the win. Halving it index
						// times moves this reel's bit into the lowest place. Example: index 2 and
						// mask 7 gives 7, 3, 1, which is odd, so reel 2 is in the win.
						int mask = (int)metaData.SlotsState.LastSpinResult.PLW[j + 2];

						// get value of mask for number of symbols of payline that'll win
						for (int i = 0; i < index; i++)
						{
							mask /= 2;
						}
						List<int> payLineYValues = metaData.GetSlotPaylines()[payLineIndex];

						// payline will go in reverse, so find number inverse to index
						payLineYValues =  payLineYValues.Select(x => 2-x).ToList();
						// for each symbol in payline
						for (int i = 0; i < symbols.Count; i++)
						{
							// check if symbol is part of payine
							if (BonusSymbolInPayline(index, payLineIndex, mask, i))
							{
								// play a sound based on the index of the payline
								SoundManager.GetInstance().PlaySoundEffect(
									"main", 
									"audio/garvetra_ScatterOrchHit0" + (index + 1),
									0.5f, 
									delayTime / Time.timeScale, 
									false, 
									true);	
								// go to the next reel (don't break to loop through diff paylines)
								return;
							}
							
						}
					}
				}
				else // play bonus symbol sound on any bonus symbol on reel 1 and 2
				{
					// The sound name ends in the reel number plus one, so reel 0 plays the clip
					// ending 01 and reel 1 the clip ending 02.
					SoundManager.GetInstance().PlaySoundEffect(
						"main", 
						"audio/garvetra_ScatterOrchHit0" + (index + 1),
						0.5f, 
						delayTime / Time.timeScale, 
						false, 
						true);	
					// Returning here skips the reel-stop sound and keeps playBonusSymbolSound set
					// for the next reel.
					return;
				}
			}
		}
		// move sound to the right according to reel index
		SoundManager.GetInstance().GetComponent<AudioSource>().panStereo = (-0.5f + ((float)index / 4)) * 2.0f;
		SoundManager.GetInstance().PlaySoundEffect(
			"main",
			SoundList.garvetra_ReelStop,
			0.3f,
			delayTime,
			false,
			false);
		// Clearing the flag here ends bonus hit sounds for the rest of this spin, because only
		// reel 0 sets it again.
		playBonusSymbolSound = false;
		return;
	}

	protected override void preloadSoundFiles ()
	{
		// Caches garvetra_Win_01 through garvetra_Win_24. Numbers below 10 get a leading zero to match
		// the file names.
		for (int i = 1; i <= 24; i++)
		{
			// Caching ahead of play means each win sound plays without first being loaded.
			SoundManager.GetInstance().CacheSoundEffect(
				"main",
				"audio/garvetra_Win_" + (i < 10 ? "0" : string.Empty) + i.ToString());
		}
		
		//	Load spin sound.
		SoundManager.GetInstance().CacheSoundEffect(
			"main",
			SoundList.garvetra_ReelStop);
		SoundManager.GetInstance().CacheSoundEffect(
			"main",
			SoundList.garvetra_hitP1);
		SoundManager.GetInstance().CacheSoundEffect(
			"main",
			SoundList.garvetra_hitP2);
	}

	public override void OnSpinComplete()
	{

	}
	
	/// <summary>
	/// Extra messages shown alongside the base class's generic messages.
	/// </summary>
	protected override List<string> GetAdditionalGenericMessages()
	{
		return new List<string>() { "3 or more JEWEL wins trigger the Feature", 
			"Play 30 Lines. Press Spin to Play", 
			"Bet MAX to Win More!" };
	}
	
	/// <summary>
	/// Builds the whole view in order. The initial state is set before the base preparation.
	/// BuildMPF must run before BuildGameView because the game view parents to mpf and needs the
	/// coroutainer component. The spin button must exist before InitializeSpinControllers, which
	/// may write free-spin text onto it.
	/// </summary>
	public override IEnumerator PrepareView()
	{
		reelSpacing		= 344.0f;
		reelsXOffset 	= -690.0f;

		//	Setup wager.
		SideWager		= 15;
		
		//	Grab meta data.
		var metaData = (DorveRo.MyVegas.Mobile.Network.Models.Games.Garvetra.AdornedPeacockGameModels.MetaData) GameManager.GetInstance().GetMetaData();
		
		// Set the initial state here.
		SetInitialState(metaData.SlotsState);
		
		//	Load in base assets needed for core functionality.
		yield return StartCoroutine(Base_SlotsSubView_PrepareView());
		
        yield return StartCoroutine(LoadReelStripJsonConfig());

		//	Load MPF.
		yield return StartCoroutine(BuildMPF());
		
		// Set after the base preparation and before BuildGameView, which receives it as the reels'
		// vertical offset.
		reelsYOffset	= -30.0f;
		//	Load game view.
		yield return StartCoroutine(BuildGameView(mpf.transform, reelsXOffset, reelsYOffset, reelSpacing));
		
		//	Load spin button.
		yield return StartCoroutine(CreateSpinButton("main", "Prefabs/Widgets/SpinButton"));
		
		InitializeSpinControllers(metaData.SlotsState);
		ActivateSpinControllers();
		
		SetInitialMPFScale();
		
		//	Indicate that initialization is done.
		InitializationHasCompleted();
	}


	/// <summary>
	/// Builds a fresh controller list holding one normal controller and one free-spin controller,
	/// both fed from the same saved state. The normal controller is current unless the state shows
	/// free spins still owed.
	/// </summary>
	public override void InitializeSpinControllers(DorveRo.MyVegas.Mobile.Network.Models.Games.SlotsModels.State slotsState)
	{
		SpinControllers = new List<ISpinController>();
		
		AdornedPeacockSlotsSpinController normalController 		= AddSpinController<AdornedPeacockSlotsSpinController>(slotsState);
		AdornedPeacockFreeSpinController freeSpinController		= AddSpinController<AdornedPeacockFreeSpinController>(slotsState);
		
		CurrentSpinController		= normalController;
		
		// A FreeSpinState with spins remaining on load resumes free-spin mode and shows the
		// remaining count on the button.
		if (slotsState.FreeSpinState != null && slotsState.FreeSpinState.Length > 0 && slotsState.FreeSpinState[0].NumRemainingFreeSpins > 0)
		{
			CurrentSpinController	= freeSpinController;
			spinButton.SetTypeText("FREE");
			spinButton.SetSpinText("SPINS");
			// Example: a saved state with 7 remaining free spins resumes in free-spin mode, and
			// the button reads FREE, SPINS and 7.
			spinButton.SetAmount(slotsState.FreeSpinState[0].NumRemainingFreeSpins);
		}
		
		// spin complete handler
		AdornedPeacockSpinCompleteHandler spinCompleteHandler = this.gameObject.AddComponent<AdornedPeacockSpinCompleteHandler>();
		spinCompleteHandler.Initialize(this);
		this.SpinCompleteHandler = spinCompleteHandler;
	}

	/// <summary>
	/// Scales the background into place, pauses OPENING_ANIMATION_DELAY seconds, then runs the base
	/// opening animation.
	/// </summary>
	public override IEnumerator PlayOpeningAnimation()
	{
		yield return StartCoroutine(AnimateMPFToProperScale());
		
		//	Pause a bit between opening animations.
		yield return new WaitForSeconds(OPENING_ANIMATION_DELAY);

		yield return StartCoroutine(Base_SlotsSubView_PlayOpeningAnimation());
	}


	public override long GetSpinCost()
	{
		// Example: at 100 per line the cost is 100 * NUMBER_OF_PAYLINES + 100 * 15, so the side
		// wager adds 1500.
		return popsicle.GetWagerPerLine() * NUMBER_OF_PAYLINES + popsicle.GetWagerPerLine() * SideWager;
	}
	
	public override void ShowPaytable()
	{
		// Loads the paytable dialog from this game's bundle; the callback does nothing after the
		// dialog opens.
		DialogManager.GetInstance().ShowDialogInAssetBundle(ConfigManager.Config.GetBundleForGame(GameID), "prefabs/Paytable/PaytableDialog", (dialog) => {
		});
	}
	
	/// <summary>
	/// Stops whichever controller is current, chosen by its free-spin mode, so no spin logic runs
	/// during teardown. It then waits for both FX groups to stop, halts the coroutainer's
	/// coroutines, waits one frame and hands over to the base closing animation.
	/// </summary>
	public override IEnumerator PlayClosingAnimation()
	{
		if (!CurrentSpinController.IsFreeSpinMode())
		{
			(CurrentSpinController as AdornedPeacockSlotsSpinController).StopAllCoroutines();
		}
		else
		{
			(CurrentSpinController as AdornedPeacockFreeSpinController).StopAllCoroutines();
		}
		//	Fire off free spin done if necessary.
		yield return coroutainer.StartCoroutine (FxManager.Instance.StopFXGroup ("WinCelebrations"));
		yield return coroutainer.StartCoroutine(FxManager.Instance.StopFXGroup ("ReelsFX"));
		coroutainer.StopAllCoroutines();
		yield return null;
		yield return Base_SubViewController_PlayClosingAnimation();
	}
	
	
	#region Internal Tasks
	
	//	Build all assets that move the MPF.
	protected IEnumerator BuildMPF()
	{
		// The background is anchored at the middle center of the view, listed in viewObjects, and
		// given the FxCoroutainer that later routines run their effects on.
		yield return AssetBundleManager.GetAssetFromBundle<GameObject>(ConfigManager.Config.GetBundleForGame(GameID), "prefabs/Slots/MPF/AdornedPeacockSlotsBG", (prefab) => {
			mpf				= InstantiateAndAnchorPrefab(prefab, NinePointAnchor.Location.MiddleCenter, new Vector3(0.0f, 0.0f, 0.0f));
			viewObjects.Add(mpf);
			coroutainer		= mpf.AddComponent<FxCoroutainer>();
		});
	}
	
	
	//	Build game view.
	protected override IEnumerator BuildGameView(Transform subViewRenderPlaneParent, float xOffset, float yOffset, float reelXSpacing = -657.0f, List<float> specificReelYOffsets = null)
	{
		// Builds the base game view, then adds this game's parts: the free-spin background on
		// resume, the free-spins dialog, the gong side item, the loyalty accumulator, the balance
		// button, the payline type and the five-of-a-kind effect.
		yield return StartCoroutine(Base_SlotsSubView_BuildGameView(subViewRenderPlaneParent, xOffset, yOffset, reelSpacing));

		var slotsState = (DorveRo.MyVegas.Mobile.Network.Models.Games.SlotsModels.State) metaData.GetState("SlotsState");
		if (slotsState.FreeSpinState != null && slotsState.FreeSpinState.Length > 0
		    && slotsState.FreeSpinState[0].NumRemainingFreeSpins > 0)
		{
			// On resume into free spins the object held in popsicle is hidden and the free-spins
			// background replaces the normal one.
			popsicle.gameObject.SetActive(false);
			ToggleFreeSpins(true);
		}
		
		FreeSpinsDialog = mpf.transform.Find("FreeSpinsDialog").gameObject;

		yield return AssetBundleManager.GetAssetFromBundle<GameObject>(ConfigManager.Config.GetBundleForGame(GameID), "Prefabs/Slots/MPF/AdornedPeacockGong", (prefab) => {
			gong = sidebarController.AddSideItem(prefab);
			// When shown, the gong sits at x = 150 while keeping its own y and z.
			gong.GetComponent<HUDItem>().visiblePosition = new Vector3(150, gong.transform.localPosition.y, gong.transform.localPosition.z);
			gong.transform.GetComponent<ScalingButton>().targetObject = gameObject;

			m_gongTextPosition = gong.transform.Find("Bar/Text").transform.localPosition;
			m_edgePosition = gong.transform.Find("Edge").transform.localPosition;	
			// Starts the gong bar in its closed pose with no effect or sound: zero width, text
			// moved 370 units left and the edge moved 498 units left of their open positions.
			StartCoroutine(scaleBar(new Vector3(0f, 0.1f, 0.1f), m_gongTextPosition-new Vector3(370, 0.0f, 0.0f), m_edgePosition-new Vector3(498, 0.0f, 0.0f), 0f, false));
		});

		yield return StartCoroutine(AccumulatorFactory.CreateLoyaltyAccumulator ( sidebarController, (accumulator) => {
			loyaltyAccumulator = accumulator.GetComponent<LoyaltyBarAccumulator>();
			loyaltyAccumulator.Setup (PlayerProgressManager.GetInstance().loyaltyAccumulatorBalance, PlayerProgressManager.GetInstance().loyaltyIsAvailable);
		}));
		
		// The button is placed one unit further along z in its local position and in each of its
		// hiding, showing and visible positions.
		yield return AssetBundleManager.GetAssetFromBundle<GameObject>(ConfigManager.Config.GetBundleForGame(GameID), "prefabs/Slots/MPF/AdornedPeacockBalanceButton", (prefab) => {           
			balanceOfFortuneButton		= metaSideBarController.AddSideItem(prefab, "AdornedPeacockBalanceButton", null, true);
			balanceOfFortuneButton.transform.localPosition += Vector3.forward;
			balanceOfFortuneButton.transform.GetComponent<ScalingButton>().targetObject = gameObject;
			HUDItem balanceHUDItem = balanceOfFortuneButton.GetComponent<HUDItem>();
			balanceHUDItem.hidingPosition += Vector3.forward;
			balanceHUDItem.showingPosition += Vector3.forward;
			balanceHUDItem.visiblePosition += Vector3.forward;

			//hack: start with balance button hidden first until you get 20 spins
			var slots = ((DorveRo.MyVegas.Mobile.Network.Models.Games.Garvetra.AdornedPeacockGameModels.MetaData)(metaData)).SlotsState;

			// Example: 19 remaining free spins, an empty array or no free-spin state hides the
			// button; 20 or more leaves it showing. It is only removed and deactivated if it was
			// listed in subViewHUDItems.
			if (slots.FreeSpinState == null || slots.FreeSpinState.Length < 1 || slots.FreeSpinState[0].NumRemainingFreeSpins < 20)
			{
				if (subViewHUDItems.Contains(balanceHUDItem)) {
					subViewHUDItems.Remove(balanceHUDItem);
					balanceOfFortuneButton.SetActive(false);
				}
			}
		});
		
		//	Assign payline to use.
		payLineToUse				= typeof(AdornedPeacockPayLine);
        
		yield return AssetBundleManager.GetAssetFromBundle<GameObject>(SlotsConfig.BUNDLE_COMMON_GARVETRA, "FX/FiveOfAKindEffect", (prefab) => {
			m_fiveOfAKindFXPrefab = prefab;
		});
	}

	/// <summary>
	/// Builds one template symbol from the game's prefab, with each common symbol added as an
	/// inactive child at 0.9 scale. It then creates every reel from that template and the reel
	/// strips, and destroys the template once all reels are built.
	/// </summary>
	protected override IEnumerator BuildSlotReels(int numberOfReels, float xOffset, float yOffset, DorveRo.MyVegas.Mobile.Network.Models.Games.SlotsModels.State slotsState, string slotSymbolPrefab = "prefabs/Slots/Reels/SlotSymbol", int[][] recoveredReelsBySymbolIndex = null, float reelXSpacing = -657.0f, List<float> specificReelYOffsets = null)
	{
		GameObject symbolPrefab = null;
		yield return AssetBundleManager.GetAssetFromBundle<GameObject>(ConfigManager.Config.GetBundleForGame(GameID), slotSymbolPrefab, (go) => {
			symbolPrefab = Instantiate(go) as GameObject;
			go.transform.position += new Vector3(0,0,500);
		});
		foreach(var symbol in CommonSymbols)
		{
			yield return AssetBundleManager.GetAssetFromBundle<GameObject>(SlotsConfig.BUNDLE_COMMON_SYMBOLS, symbol, (prefab) => {
				GameObject symbolObj = Instantiate(prefab) as GameObject; 
				symbolObj.name = prefab.name;
				symbolObj.transform.parent        = symbolPrefab.transform;
				symbolObj.transform.localPosition = new Vector3(0.0f, 0.0f, 1.0f);
				symbolObj.transform.localScale    = new Vector3(0.9f, 0.9f, 1.0f);
				symbolObj.SetActive(false);
			});
		}
		// Reels keep these three symbols drawn in front of the reels once they finish spinning.
		var LargeSymbols = new List<string>();
		LargeSymbols.Add("PEACOCK");
		LargeSymbols.Add("JEWEL");
		LargeSymbols.Add("WOMAN");
		FindSymbolGroupIndices(slotsState);
		int[][] reelSymbols;
		// A restored layout from recoveredReelsBySymbolIndex takes precedence over the one held in
		// the slots state.
		if (recoveredReelsBySymbolIndex != null)
		{
			reelSymbols = RepackReelSymbols(ref recoveredReelsBySymbolIndex, ref slotsState);
		}
		else
		{
			reelSymbols	= RepackReelSymbols (ref slotsState);
		}
		for (int reelIndex = 0; reelIndex < numberOfReels; reelIndex++)
		{
			GameObject reelObject        = new GameObject(string.Format("SlotReel-{0}", reelIndex));
			reelObject.transform.parent        = viewAnchors.middleCenter.transform;
			// Reels step right by reelSpacing and come one unit nearer in z per reel. With the
			// -690 offset and 344 spacing from PrepareView, reels 0, 2 and 4 sit at x -690, -2 and
			// 686.
			reelObject.transform.localPosition = new Vector3(xOffset + (reelIndex * reelSpacing), yOffset, -reelIndex);
         
			var slotReel = reelObject.AddComponent<AdornedPeacockSlotReel>();
			slotReel.SetReelStripReadIndexStart(Offset_ReelResultIndex);
			
			slotReels[reelIndex]       = slotReel;
            var symbols = new List<string>(symbolsAtIndexPosition); 
			// Strips are looked up by name, so the strip configuration must contain entries named
			// Reel0 through Reel4.
			var reel_strip 	= ReelStrips.GetStripByName("Reel" + reelIndex);
			reel_strip.SetSingles(SingularSymbolIndices);
			slotReel.CreateReel(this, symbolPrefab, symbols, getVisibleSymbolsPerReel(), reelIndex, SymbolHeight(), AvailableSymbolsPerReel[reelIndex], reelSymbols[reelIndex], reel_strip, yOffset, 275f, 286f);
			slotReel.SetSymbolsThatFinishInFrontOfReels(LargeSymbols);
			slotReel.PutSymbolsInFront();
			viewObjects.Add(reelObject);
		}

		Destroy(symbolPrefab);
	}


	/// <summary>
	/// Plays the free-spin trigger for each payline in the first bonus component. Starting at reel
	/// 0, it highlights symbols while they are bonus symbols and stops at the first one that is
	/// not. It then flies a doober from the gong, shows the spins-awarded label, draws the payline
	/// and waits for the gong cleanup before the next line. With no bonus components it ends at
	/// once.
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
		int[][] bonusPaylines = (mostRecentResult.BonusComponents[0] as DorveRo.MyVegas.Mobile.Network.Models.Games.Slots.Components.InstantFreeSpinsModel.InstantFreeSpinsSpinResult).FreeSpinsTriggerInstant.PayLineIndexToNumFreeSpins;
		
		foreach (int[] paylines in bonusPaylines)
		{	
			if (Skip)
			{
				symbolsFading.Clear();
				yield break;
			}
			// The first element of each entry is the payline index, which selects the row to read
			// on each reel.
			int paylineIndex = paylines[0];
			int mask = (int)spinResult.PLW[plwIndex + 2];
			var payLineYValues = GameManager.GetInstance().GetMetaData().GetSlotPaylines()[paylineIndex];
			if (mostRecentResult == spinResult) //	Check; could be leftover from autospin.
			{
				for (int i = 0; i < payLineYValues.Count; i++)
				{
					if (!IsBonus(((DorveRo.MyVegas.Mobile.Network.Models.Games.Garvetra.AdornedPeacockSlotsModels.SpinResult)spinResult).FinalReelsBySymbolIndex[i][payLineYValues[i]]))
					{
						break;
					}
					var symbolObj = SlotReels[i].getSymbolByLocation(payLineYValues[i]).GetComponent<SlotSymbolController>().GetActiveSymbol();
					// PEACOCK and JEWEL play their Bonus animation from the start and are not
					// faded.
					if (symbolObj.name == "PEACOCK" || symbolObj.name == "JEWEL")
					{
						symbolObj.GetComponent<Animator>().Play("Bonus", 0, 0.0f);
						symbolsFading.Add(symbolObj);
					}
					else
					{
						symbolsFading.Add(symbolObj);
						coroutainer.StartCoroutine(FadeSymbol(symbolObj));
					}
					mask--;
				}
				yield return coroutainer.StartCoroutine(CreateDoober());
				gong.transform.Find("SpinsAwarded").gameObject.SetActive(true);
				yield return coroutainer.StartCoroutine(DrawPayline(paylineIndex, mask, spinResult, true));
				yield return new WaitForSeconds(2.0f);
				gong.transform.Find("SpinsAwarded").gameObject.SetActive(false);
				Destroy(fx);
				// Keeps the next payline from starting until CleanUpGongEffect has destroyed the
				// doober.
				while (isCleaningUpGongEffect)
				{
					yield return null;
				}
			}
			if (mostRecentResult == spinResult) //	Check; could be leftover from autospin.
			{
				HidePayline(paylineIndex);
			}
		}
		yield return new WaitForSeconds(1.0f);
		symbolsFading.Clear();
	}
	
	/// <summary>
	/// Shows the win celebration for the given level and then pays out. It registers a claim with
	/// ChipMeter first, which yields a claim ID. When that ID is int.MinValue it refreshes the chip
	/// display instead of claiming chips. celebrationsPlaying is true for the whole celebration,
	/// and CyclePaylines keeps looping while it is set.
	/// </summary>
	protected override IEnumerator AllPaylineLevelCelebration(string level, long totalWinnings)
	{
		int claimID = ChipMeter.instance.AddClaim(totalWinnings);
		
		var celeb			= new GarvetraWinCelebrations(level, totalWinnings, CurrentSpinController.IsFreeSpinMode() || CurrentSpinController.IsAutoSpinMode(), claimID);
		celeb.winDialogPrefab = mpf.transform.Find("WinDialogue").gameObject;

		//	Wait for the celebration to be done.
		celebrationsPlaying	= true;
		yield return FxManager.Instance.SpawnFX(celeb, "WinCelebrations");
		celebrationsPlaying	= false;

		if (claimID == int.MinValue)
		{
			EventManager.OnUpdateChipDisplay(true, true);
		}
		else
		{
			EventManager.OnClaimChips(claimID);
		}

		// auto spin ends when celebration is done
		if (CurrentSpinController.IsAutoSpinMode() && !CurrentSpinController.WillExitAutoSpinMode())
		{
			// During auto spin, Skip stops the payline display once the celebration ends, unless
			// auto spin is about to stop.
			Skip = true;
		}
	}

	public override IEnumerator ShowAllPaylineWin(ISpinResult spinResult)
	{
		// Any result whose WinMultiple is 5 or more first plays the five-of-a-kind effect in the
		// ReelsFX group.
		if (CanTriggerFiveOfAKind(spinResult as AdornedPeacockSlotsModels.SpinResult))
		{
			var fiveOfAKindCelebration = new GarvetraFiveOfAKindCelebration(mostRecentResult.PLW, (spinResult as AdornedPeacockSlotsModels.SpinResult).FinalReelsBySymbolIndex, m_fiveOfAKindFXPrefab, majors, symbolsAtIndexPosition, slotReels, "PEACOCK");
			yield return FxManager.Instance.SpawnFX(fiveOfAKindCelebration, "ReelsFX");
		}


		//	Show all paylines.
		int plwIndex = 0;
		
		// Fades the winning symbols of every payline in one pass with no pause between lines, then
		// shows the win fly-off and waits 2.5 seconds. A Skip at any point ends the routine before
		// the fly-off.
		while (plwIndex < spinResult.PLW.Length && !Skip)
		{
			int paylineIndex		= (int)spinResult.PLW[plwIndex + 0];
			int mask				= (int)spinResult.PLW[plwIndex + 2];
			var payLineYValues	= GameManager.GetInstance().GetMetaData().GetSlotPaylines()[paylineIndex];
			if (mostRecentResult == spinResult) //	Check; could be leftover from autospin.
			{
				for (var i = 0; i < payLineYValues.Count; i++)
				{
					//	Skip if the symbol is not part of the payout.
					if ((mask % 2) == 1 && slotReels[i].getSymbolByLocation(payLineYValues[i]) != null)
					{
						var symbolObj			= SlotReels[i].getSymbolByLocation(payLineYValues[i]).GetComponent<SlotSymbolController>().GetActiveSymbol();
						// A symbol carrying a MayanChiefSlotSymbolController holds its own nested
						// active symbol, and that nested symbol is the one faded.
						if (symbolObj.GetComponent<MayanChiefSlotSymbolController>())
						{
							var hiddenSymbol = symbolObj.GetComponent<MayanChiefSlotSymbolController>().GetActiveSymbol();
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
					mask	= mask / 2;	//	shift to the right
					
				}
			}
			
			plwIndex				+= 3;
		}
		
		if (Skip)
		{
			yield break;
		}
		base.StartCoroutine(ShowWinFlyoff(spinResult.TotalPayout));
		yield return new WaitForSeconds(2.5f);
	}

	/// <summary>
	/// Shows winning paylines one at a time: fade the symbols, draw the line, wait 2 seconds, hide
	/// it. It does nothing for a zero payout, a result that is no longer the most recent, or while
	/// a blocking bonus is in progress. The loop runs until cyclePayLines turns false or Skip is
	/// set.
	/// </summary>
	protected override IEnumerator CyclePaylines(DorveRo.MyVegas.Mobile.Network.Models.Games.SlotsModels.SpinResult spinResult)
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

			int paylineIndex	= (int)spinResult.PLW[plwIndex + 0];
			var paylinePayout	= spinResult.PLW[plwIndex + 1];
			int mask			= (int)spinResult.PLW[plwIndex + 2];

			//	Get payline and play it out.
			List<List<int>> slotsPaylines = GameManager.GetInstance().GetMetaData().GetSlotPaylines();
			
			// Paylines missing from the metadata are skipped without drawing or the two second
			// pause.
			if (slotsPaylines != null && slotsPaylines[paylineIndex] != null)
			{
				var payLineYValues	= slotsPaylines[paylineIndex];
				if (mostRecentResult == spinResult) //	Check; could be leftover from autospin.
				{

					for (var i = 0; i < payLineYValues.Count; i++)
					{
						if (mask % 2 == 1) //	Skip if the symbol is not part of the payout.
						{
							
							var symbolObj = SlotReels[i].getSymbolByLocation(payLineYValues[i]).GetComponent<SlotSymbolController>().GetActiveSymbol();
							if (symbolObj.GetComponent<MayanChiefSlotSymbolController>())
							{
								var hiddenSymbol = symbolObj.GetComponent<MayanChiefSlotSymbolController>().GetActiveSymbol();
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
						mask	/= 2;
					}
					
					//	Start payline drawing, wait until finished.
					yield return coroutainer.StartCoroutine(DrawPayline(spinResult.TotalPayout, paylineIndex, paylinePayout, mask, spinResult));
				}
				//	Pause between showing paylines.
				yield return new WaitForSeconds(2.0f);
			}

			if (mostRecentResult == spinResult) // Check; could be leftover from autospin.
			{
				HidePayline(paylineIndex);

				// get next payline.
				plwIndex += 3;
				if (!loopedOnce)
				{
					loopedOnce = plwIndex >= spinResult.PLW.Length; // from my understanding this is used, the first time the payline cycle, to make sure we loop the whole PLW array. then you use 'cyclePayLines' on next pass
				}

				// cycle until the next spin in normal play, otherwise play the winning paylines once
				if ((!SpinCompleteHandler.willEnterBonusGame && !CurrentSpinController.IsFreeSpinMode() && (!CurrentSpinController.IsAutoSpinMode() || CurrentSpinController.WillExitAutoSpinMode())) || celebrationsPlaying)
				{
					// In plain play, or while a celebration runs, the index wraps so the lines
					// keep cycling. Example: a PLW of length 9 visits 0, 3 and 6, then 9 wraps to
					// 0.
					plwIndex %= spinResult.PLW.Length;
				}
				else	//	Only loop through the winning paylines once.
				if (loopedOnce)
				{
					// In free spins, auto spin or before a bonus, the cycle stops after one full
					// pass over the PLW array.
					cyclePayLines = false;
				}
			}
		}
	}

	/// <summary>
	/// Toggles the gong bar. When open it closes to zero width, with the text moved 370 and the
	/// edge 490 units left of their open positions and the text faded out. When closed it opens to
	/// full scale at the stored positions with the text shown. The gong effect plays in both
	/// directions.
	/// </summary>
	public void GongDong()
	{
		Vector3 scale;
		Vector3 textPos;
		Vector3 edgePos;
		float textAlpha;
		if (m_barOpen)
		{
			scale = new Vector3(0, 0.1f, 0.1f);
			textPos = new Vector3(m_gongTextPosition.x - 370f, m_gongTextPosition.y, m_gongTextPosition.z);
			edgePos = new Vector3(m_edgePosition.x - 490f, m_edgePosition.y, m_edgePosition.z);
			textAlpha = 0f;
		}
		else
		{
			scale = Vector3.one;
			textPos = m_gongTextPosition;
			edgePos = m_edgePosition;
			textAlpha = 1f;
		}
		StartCoroutine(scaleBar(scale, textPos, edgePos, textAlpha));
	}

	/// <summary>
	/// Calls made while the bar is moving return at once, and the gong button is disabled until the
	/// move ends. With playFX it first loads the gong effect, plays the gong sound and shakes the
	/// gong. Every part tweens over about 0.25 seconds. After a one second wait m_barOpen records
	/// whether the target scale was full size.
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
			yield return AssetBundleManager.GetAssetFromBundle<GameObject>(SlotsConfig.BUNDLE_COMMON_GARVETRA, "FX/GongEffect", (prefab) => {
				SoundManager.GetInstance().PlaySoundEffect(
					ConfigManager.Config.GetBundleForGame(GameID),
					SoundList.AdornedPeacock_L612_SE_Gong,
					0.55f);
				StartCoroutine(GongShakeFX(gong));
				gongFX = Instantiate(prefab) as GameObject;
				gongFX.transform.parent = gong.transform;
				gongFX.transform.localPosition = Vector3.zero;
			});
		}

		m_barIsMoving = true;
		float timeToTween = 0.25f;
		GameObject bar = gong.transform.Find("Bar").gameObject;
		GameObject text = bar.transform.Find("Text").gameObject;
		GameObject edge = gong.transform.Find("Edge").gameObject;

		Go.to(edge.transform, timeToTween, new GoTweenConfig().localPosition(edgePos));
		Go.to(edge.transform, timeToTween, new GoTweenConfig().vector3Prop("localScale", new Vector3(1f, scale.y, scale.z)));
		Go.to(bar.GetComponent<tk2dSlicedSprite>(), timeToTween, new GoTweenConfig().vector3Prop("scale", scale));
		// The fill frame tweens in 0.24 seconds when opening and 0.26 seconds when closing, while
		// the other parts take 0.25.
		Go.to(bar.transform.Find("FrameFill"), scale == Vector3.one ? 0.24f : 0.26f, new GoTweenConfig().vector3Prop("localScale",scale));
		Go.to(text.transform, timeToTween, new GoTweenConfig().localPosition(textPos));
		
		StartCoroutine(tk2dSpriteUtils.AlphaTweenTo(text.GetComponent<tk2dTextMesh>(), textAlpha, 0.025f, 0.15f));

		yield return new WaitForSeconds(1.0f);
		m_barOpen = scale == Vector3.one;
		m_barIsMoving = false;
		if (gongFX)
		{
			Destroy(gongFX);
		}

		gong.GetComponent<ScalingButton>().SetButtonEnabled(true);
	}

	IEnumerator GongShakeFX(GameObject target)
	{
		// Alternates scale over six 0.05 second steps: 1.06, 0.95, 1.04, 0.97, 1.02, 0.99. The
		// wobble dies away over 0.3 seconds before scale is reset to one.
		for (int i = 0; i < 6; i++)
		{
			Go.to(target.transform, 0.05f, new GoTweenConfig().scale(i % 2 == 0 ? 1.06f - (0.01f * i) : 0.94f + (0.01f * i)));
			yield return new WaitForSeconds(0.05f);
		}
		target.transform.localScale = Vector3.one;
		yield return null;
	}

	private IEnumerator CreateDoober()
	{
		GameObject gongFX = null;

		// Both prefabs load in one request. The doober is instantiated at a tenth of its size,
		// parented to the gong and tilted to 340 degrees, while the gong effect stays a prefab
		// that the fly script receives.
		yield return AssetBundleManager.GetAssetsFromBundle<GameObject>(SlotsConfig.BUNDLE_COMMON_GARVETRA, new List<string>(){"Prefabs/Slots/MPF/CMDoober", "FX/GongEffect"}, (prefabs) => {
			doober 		= ViewManager.GetInstance().GetViewController().GetSubview().InstantiateAndAnchorPrefab(prefabs[0], NinePointAnchor.Location.MiddleCenter);
			gongFX		= prefabs[1];
			doober.transform.localScale = new Vector3(0.1f, 0.1f, 0.1f);
			doober.transform.parent 	= gong.transform;
			doober.transform.rotation	= Quaternion.Euler(0.0f, 0.0f, 340.0f);
			flyScript	= doober.GetComponent<GarvetraGongDooberFlyScript>();

		});

		yield return coroutainer.StartCoroutine(StartDoober(doober, gongFX, flyScript));
	}

	/// <summary>
	/// Grows the doober to 1.5 scale over 0.1 seconds, then sends it off through its fly script
	/// with an offset of 120 units to the left. Cleanup starts on this component rather than the
	/// coroutainer, and the routine returns after one second.
	/// </summary>
	IEnumerator StartDoober(GameObject doober, GameObject gongFX, GarvetraGongDooberFlyScript flyScript)
	{
		Go.to(doober.transform, 0.1f, new GoTweenConfig().scale(1.5f));
		yield return new WaitForSeconds(0.1f);
		flyScript.InitParams(gong, Vector3.left * 120, gongFX);
		StartCoroutine(CleanUpGongEffect(true));
		yield return new WaitForSeconds(1.0f);
	}
	/// <summary>
	/// With playSound it waits one second, plays the gong sound, waits another second, then
	/// destroys the doober and cleans up its fly script. Without sound it cleans up at once. Both
	/// fields are nulled so a second cleanup does nothing.
	/// </summary>
	IEnumerator CleanUpGongEffect(bool playSound)
	{
		isCleaningUpGongEffect = true;
		if (playSound)
		{
			yield return new WaitForSeconds(1.0f);
			SoundManager.GetInstance().PlaySoundEffect(
				ConfigManager.Config.GetBundleForGame(GameID),
				SoundList.AdornedPeacock_L612_SE_Gong,
				0.55f);
			yield return new WaitForSeconds(1.0f);
		}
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
		isCleaningUpGongEffect = false;
	}


	public override void OnIndexedReelStopped(int index, List<string> symbols)
	{
	}

	/// <summary>
	/// Payline rows are flipped with 2 - x, so rows 0 and 2 swap and row 1 stays. The symbol counts
	/// only if the flipped row on this reel equals symbolIndex and the mask's lowest bit is set.
	/// Callers must already have shifted the mask so this reel's bit is lowest.
	/// </summary>
	private bool BonusSymbolInPayline(int index, int payLineIndex, int mask, int symbolIndex) {
		var payLineYValues = GameManager.GetInstance().GetMetaData().GetSlotPaylines()[payLineIndex];
		
		// payline will go in reverse, so find number inverse to index
		payLineYValues =  payLineYValues.Select(x => 2-x).ToList();
		
		if (payLineYValues[index] == symbolIndex && mask % 2 == 1)
		{
			return true;
		}
		return false;
	}


	
	public override void HandleBonusHighlights(ISpinResult spinResult)
	{
	}
	
	public override void generatePayline(IPayLine target, int payline)
	{
		target.BuildPayLine(-83.0f, payline, getVisibleSymbolsPerReel(), gameViewXOffset, paylineMaterial, 0.0f, -30.0f);
	}
	
	/// <summary>
	/// Stops all coroutainer effects, then cleans up the gong effect without sound. It stops both
	/// FX groups without waiting for them and hides the spins-awarded label. Every faded symbol
	/// returns to full alpha through whichever sprite component it has. The fade list is emptied
	/// before the base class ends its own cycle.
	/// </summary>
	public override IEnumerator KillPaylineCycle()
	{
		coroutainer.StopAllCoroutines();
		yield return StartCoroutine(CleanUpGongEffect(false));
		coroutainer.StartCoroutine(FxManager.Instance.StopFXGroup ("WinCelebrations"));
		coroutainer.StartCoroutine(FxManager.Instance.StopFXGroup ("ReelsFX"));

		gong.transform.Find ("SpinsAwarded").gameObject.SetActive (false);

		foreach(GameObject sym in symbolsFading)
		{
			if(sym.GetComponent<tk2dSprite>() != null)
			{
				tk2dSpriteUtils.AlphaTo(sym.GetComponent<tk2dSprite>(), 1);
			}
			else if(sym.GetComponent<SpriteRenderer>() != null)
			{
				UnitySpriteUtils.AlphaTo(sym.GetComponent<SpriteRenderer>(), 1);
			}
		}
		symbolsFading.Clear ();
		Base_SlotsSubView_KillPaylineCycle();
		yield return null;
	}

	/// <summary>
	/// Stops each reel in turn, waiting VariableReelStopTime between reels. Each reel's stop
	/// callback plays its stop sound with no delay. In free-spin mode a reel holding PEACOCK also
	/// starts a nudge, with the rows above or below taken from the first entry of PossibleNudge
	/// when one exists.
	/// </summary>
	public override IEnumerator StopSpin (int[][] reelsBySymbolIndex, ISpinResult spinResult)
	{
		RepackReelSymbols (ref spinResult);
		var result = spinResult as AdornedPeacockSlotsModels.SpinResult;

		var possibleNudge = (result.PossibleNudge != null && result.PossibleNudge.Any()) ? result.PossibleNudge[0] : null;
		var nudgeCoroutines = new List<Coroutine>();

		for (int i = 0; i < slotReels.Length; i++)
		{
			var sr = slotReels[i];
			StartCoroutine(sr.StopSpin(reelsBySymbolIndex[i], (index, symbolIndices, delayTime) => {
				OnSpinStopped(index, symbolIndices, 0);


				// on bonus game, symbol does not get nudged in wild reels
				Coroutine nudgeCoroutine = null;
				if (CurrentSpinController.IsFreeSpinMode() && result.FinalReelsBySymbolIndex[index].Contains(symbolsAtIndexPosition.IndexOf("PEACOCK")))
				{
					var nudgedUp = possibleNudge != null
						? possibleNudge.ReelsBySymbolIndexAbove[index]
						: null;

					var nudgedDown = possibleNudge != null
						? possibleNudge.ReelsBySymbolIndexBelow[index]
						: null;

					// Reels 0 and 1 always play the landing animation; later reels play it only if
					// some payline's mask includes that reel.
					bool playAnimation = true;
					if (index > 1)
					{
						// only play nudge animation if the appropriate reel has a winning wild
						playAnimation = HasWinningSymbolOnReel(index, spinResult);
					}
					Debug.Log("Play Landing Animation: " + playAnimation + " Index: " + index);

					// Counts the PEACOCK reels up to this one that are reel 0 or 1 or lie on a
					// win. isPayline ends true only if no such reel lies after this one. Example:
					// qualifying peacocks on reels 0, 1 and 2 with index 2 give a count of 3 and
					// isPayline true.
					int peacocksOnReelsBeforeNudge = 0;
					bool isPayline = false;
					for(int j = 0; j < slotReels.Length; j++)
					{
						bool reelHasWin = HasWinningSymbolOnReel(j, spinResult);	
						if (result.FinalReelsBySymbolIndex[j].Contains(symbolsAtIndexPosition.IndexOf("PEACOCK")))
						{
							// check if peacock is part of payline 
							// or if symbol is on wilds and reelsthat are not payline
							if(j > 1 && !reelHasWin)
							{
								// do nothing
							}
							else
							{
								if (j <= index)
								{
									peacocksOnReelsBeforeNudge++;
								}
								if (j == index)
								{
									isPayline = true;
								}
								else if (j > index)
								{
									isPayline = false;
								}	
							}
						}
					}

					// we should never have counted to more than 3
					if (result.WinMultiple >= 15.0m && isPayline)
					{
						// A WinMultiple of 15 or more raises the sound level to 4, which plays the
						// single nudge sound in PlayLandingAnimation.
						peacocksOnReelsBeforeNudge = 4;
					}

					nudgeCoroutine = StartCoroutine(TryNudgeReel(slotReels[index],
						nudgedUp,
						nudgedDown,
						delayTime,
						playAnimation,
						peacocksOnReelsBeforeNudge));
				}

				// Every callback adds one entry, null when no nudge ran, so the list's count tells
				// how many reels have reported their stop.
				nudgeCoroutines.Add(nudgeCoroutine);
			}));
			SendStopAlert(i, reelsBySymbolIndex);
			yield return new WaitForSeconds(CurrentSpinController.VariableReelStopTime);
		}

		if (CurrentSpinController.IsFreeSpinMode()
		    && result.FinalReelsBySymbolIndex.Where(x => x.Contains(symbolsAtIndexPosition.IndexOf("PEACOCK"))).Any())
		{
			// Make sure all of the reels are finished spinning. Necessary for short ms spin times
			while (nudgeCoroutines.Count < slotReels.Length)
			{
				yield return null;
			}

			// With no PLW entries at all, the routine pauses an extra second before waiting on the
			// nudges.
			if (!result.PLW.Any())
			{
				yield return new WaitForSeconds(1.0f);
			}
			foreach (var coroutine in nudgeCoroutines)
			{
				if (coroutine == null)
				{
					continue;
				}
				yield return coroutine;
			}
		}
	}

	/// <summary>
	/// Starts the landing animation at once, even while the reel is still spinning. After the reel
	/// stops it nudges down to the above rows or up to the below rows, whichever are given. It
	/// waits for the reel to stop again and finishes when the landing animation does.
	/// </summary>
	private IEnumerator TryNudgeReel(
		SlotReel reel,
		int[] reelsBySymbolIndexAbove,
		int[] reelsBySymbolIndexBelow,
		float delayTime,
		bool playLandingAnimation,
		int nudgeSoundLevel)
	{
		Coroutine landing = null;
		if (playLandingAnimation)
		{
			landing = StartCoroutine(PlayLandingAnimation(reel, nudgeSoundLevel));
		}

		while (reel.isSpinning)
		{
			yield return null;
		}

		if (reelsBySymbolIndexAbove != null && reelsBySymbolIndexAbove.Any())
		{
			StartCoroutine(reel.NudgeDownToVisibleIndices(reelsBySymbolIndexAbove));
		}

		if (reelsBySymbolIndexBelow != null && reelsBySymbolIndexBelow.Any())
		{
			StartCoroutine(reel.NudgeUpToVisibleIndices(reelsBySymbolIndexBelow));
		}

		while (reel.isSpinning)
		{
			yield return null;
		}

		yield return landing;
	}

	/// <summary>
	/// Levels 1 to 3 play a rising peacock sound with a bell layer at higher volume; level 4 plays
	/// one nudge sound, and any other level plays nothing. Every PEACOCK on the reel then has its
	/// Nudge animation scrubbed by normalized time over 0.483 seconds. Example: 0.2415 seconds in
	/// gives t = 0.5.
	/// </summary>
	private IEnumerator PlayLandingAnimation(SlotReel reel, int nudgeSoundLevel)
	{
		switch(nudgeSoundLevel)
		{
			case 1:
			{
				SoundManager.GetInstance().PlaySoundEffect(
					ConfigManager.Config.GetBundleForGame(GameID),
					SoundList.AdornedPeacock_L612_SE_Peacock01,
					0.125f);
				SoundManager.GetInstance().PlaySoundEffect(
					ConfigManager.Config.GetBundleForGame(GameID),
					SoundList.AdornedPeacock_L612_SE_PeacockSuzu,
					0.125f);
				break;
			}
			case 2:
			{
				SoundManager.GetInstance().PlaySoundEffect(
					ConfigManager.Config.GetBundleForGame(GameID),
					SoundList.AdornedPeacock_L612_SE_Peacock02,
					0.15f);
				SoundManager.GetInstance().PlaySoundEffect(
					ConfigManager.Config.GetBundleForGame(GameID),
					SoundList.AdornedPeacock_L612_SE_PeacockSuzu,
					0.15f);
				break;
			}
			case 3:
			{
				SoundManager.GetInstance().PlaySoundEffect(
					ConfigManager.Config.GetBundleForGame(GameID),
					SoundList.AdornedPeacock_L612_SE_Peacock03,
					0.25f);
				SoundManager.GetInstance().PlaySoundEffect(
					ConfigManager.Config.GetBundleForGame(GameID),
					SoundList.AdornedPeacock_L612_SE_PeacockSuzu,
					0.2f);
				break;
			}
			case 4:
			{
				SoundManager.GetInstance().PlaySoundEffect(
					ConfigManager.Config.GetBundleForGame(GameID),
					SoundList.AdornedPeacock_L612_SE_WildNudge04,
					0.625f);
				break;
			}
		}
		var startTime = Time.time;
		var t = 0.0f;
		while (t < 1.0f)
		{
			var deltaTime = Time.time - startTime;
			t = Mathf.Clamp01(deltaTime / 0.483f);
			foreach(var sc in reel.symbolControllers)
			{
				var symbol = sc.GetActiveSymbol();
				if (symbol.name == "PEACOCK")
				{
					var animator = symbol.GetComponent<Animator>();
					if (animator != null)
					{
						animator.Play("Nudge", 0, t);
					}
				}
			}
			yield return null;
		}
	}
	
	public List<GameObject> GetViewObjects()
	{
		return viewObjects;
	}
	
	/// <summary>
	/// Turns payline cycling on before CyclePaylines starts, since an earlier cycle may have left
	/// it off.
	/// </summary>
	protected override IEnumerator SpinResultHelper(ISpinResult spinResult)
	{
		cyclePayLines   = true;
		yield return StartCoroutine(CyclePaylines(spinResult as DorveRo.MyVegas.Mobile.Network.Models.Games.SlotsModels.SpinResult));
	}

	private bool CanTriggerFiveOfAKind(AdornedPeacockSlotsModels.SpinResult result)
	{
		return result.WinMultiple >= 5.0m;
	}

	/// <summary>
	/// Matches by substring on the symbol name at this index, so any name containing JEWEL or
	/// PEACOCK counts as a bonus symbol.
	/// </summary>
	public bool IsBonus(int index)
	{
		string symbol = symbolsAtIndexPosition[index];
		if (symbol.Contains("JEWEL") || symbol.Contains("PEACOCK"))
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Stops auto spin, moves the spin label and logs a bonus-enter event naming this game and the
	/// bonus. It then asks the server to set up the bonus and starts the transition in the server's
	/// callback.
	/// </summary>
	public override void PlayBonusGame(SlotsBonusComponent bonusGame)
	{
		if (willGoIntoBonus)
		{
			return;
		}
		willGoIntoBonus = true;

		CurrentSpinController.StopAutoSpin(true);

		spinButton.spinText.transform.localPosition = new Vector3(-8, 20f, -2f);

		DorveRo.Analytics.Singleton<UniversalAnalyticsManager>.Instance.LogEventWithParameters(
            ConfigManager.Analytics.GetCommonTrackingEvent(TrackingCommon.Game_BonusEnter),
            new Dictionary<string, string>
			{
				{ "st2", GameName() },
				{ "st3", "BalanceOfFortune" }
			});

		DotNetMobileServer.GetInstance().AdornedPeacock_BalanceOfFortune_Set(() => {
			EventManager.OnTransitionToBonusGame("AdornedPeacock_BalanceOfFortunes", metaData, ViewTransition.Type.BONUSGAME_IN);
		});
	}

	/// <summary>
	/// Marks the balance trip as requested, disables the button and swaps its idle art for the
	/// activated art. It then plays the press sound and forces a skip of whatever is showing.
	/// </summary>
	public void ReturnToTheBalance()
	{
		GoToTheBalance = true;
		balanceOfFortuneButton.GetComponent<ScalingButton>().ChangeState(BaseButton.ButtonStateEnum.Disabled, true, true);
		balanceOfFortuneButton.transform.Find("BalanceButtonActivated").gameObject.SetActive(true);
		balanceOfFortuneButton.transform.Find("BalanceButtonIdle").gameObject.SetActive(false);
		SoundManager.GetInstance().PlaySoundEffect(
			"main",
			SoundList.garvetra_BalButtonPressed,
			0.5f);
		ForceSkip();
	}
	
	/// <summary>
	/// Swaps the background between its Normal and FreeSpins children, so exactly one of them is
	/// active.
	/// </summary>
	public override void ToggleFreeSpins(bool freeSpins)
	{
		mpf.transform.Find("Normal").gameObject.SetActive(!freeSpins);
		mpf.transform.Find("FreeSpins").gameObject.SetActive(freeSpins);
	}
	/// <summary>
	/// Showing activates the button, shows its side bar item and adds it to subViewHUDItems if
	/// missing. Hiding deactivates it and hides the side item but leaves it in that list.
	/// </summary>
	public void ToggleBalanceButton(bool state)
	{
		HUDItem balanceHUDItem = balanceOfFortuneButton.GetComponent<HUDItem>();
		if (state)
		{
			balanceOfFortuneButton.SetActive(true);
			metaSideBarController.ShowSideBarItem(true, balanceHUDItem.name);
			if (!subViewHUDItems.Contains(balanceHUDItem))
			{
				AddSubViewHUDItem(balanceHUDItem);
			}
		}
		else
		{
			metaSideBarController.ShowSideBarItem(false, balanceHUDItem.name);
			balanceOfFortuneButton.SetActive(false);
		}
	}
	
	/// <summary>
	/// Picks the dialog animation and digit objects by the number of digits. It plays one FGtimes
	/// sound per digit, 0.25 seconds apart starting at 2.05. Example: 25 plays Double with Tens set
	/// to 2 and Ones set to 5, and sounds at 2.05 and 2.3. Four or more digits set no number. The
	/// dialog hides itself after 4 seconds.
	/// </summary>
	public override IEnumerator ShowFSPlaque(int freeSpinsAwarded)
	{
		SoundManager.GetInstance().PlaySoundEffect(
			"main",
			SoundList.garvetra_FeatureTrigger,
			0.5f);
		FreeSpinsDialog.SetActive(true);
		var digits = freeSpinsAwarded.ToString();
		
		if (digits.Length == 1)
		{
			FreeSpinsDialog.GetComponent<Animator>().Play("Single");
			SetGameObjectNumber(FreeSpinsDialog.transform.Find("FreeSpinsBanner/FreeSpinsNum/Ones").gameObject, digits[0].ToString());
			SoundManager.GetInstance().PlaySoundEffect(
				ConfigManager.Config.GetBundleForGame(GameID),
				SoundList.AdornedPeacock_L578_SE_FGtimes,
				0.635f,
				2.05f);
		}
		else if (digits.Length == 2)
		{
			FreeSpinsDialog.GetComponent<Animator>().Play("Double");
			SetGameObjectNumber(FreeSpinsDialog.transform.Find("FreeSpinsBanner/FreeSpinsNum/Tens").gameObject, digits[0].ToString());
			SetGameObjectNumber(FreeSpinsDialog.transform.Find("FreeSpinsBanner/FreeSpinsNum/Ones").gameObject, digits[1].ToString());
			SoundManager.GetInstance().PlaySoundEffect(
				ConfigManager.Config.GetBundleForGame(GameID),
				SoundList.AdornedPeacock_L578_SE_FGtimes,
				0.635f,
				2.05f);
			SoundManager.GetInstance().PlaySoundEffect(
				ConfigManager.Config.GetBundleForGame(GameID),
				SoundList.AdornedPeacock_L578_SE_FGtimes,
				0.635f,
				2.3f);
		}
		else if (digits.Length == 3)
		{
			FreeSpinsDialog.GetComponent<Animator>().Play("Triple");
			SetGameObjectNumber(FreeSpinsDialog.transform.Find("FreeSpinsBanner/FreeSpinsNum/Hundreds").gameObject, digits[0].ToString());
			SetGameObjectNumber(FreeSpinsDialog.transform.Find("FreeSpinsBanner/FreeSpinsNum/Tens").gameObject, digits[1].ToString());
			SetGameObjectNumber(FreeSpinsDialog.transform.Find("FreeSpinsBanner/FreeSpinsNum/Ones").gameObject, digits[2].ToString());
			SoundManager.GetInstance().PlaySoundEffect(
				ConfigManager.Config.GetBundleForGame(GameID),
				SoundList.AdornedPeacock_L578_SE_FGtimes,
				0.635f,
				2.05f);
			SoundManager.GetInstance().PlaySoundEffect(
				ConfigManager.Config.GetBundleForGame(GameID),
				SoundList.AdornedPeacock_L578_SE_FGtimes,
				0.635f,
				2.3f);
			SoundManager.GetInstance().PlaySoundEffect(
				ConfigManager.Config.GetBundleForGame(GameID),
				SoundList.AdornedPeacock_L578_SE_FGtimes,
				0.635f,
				2.55f);
		}
		
		yield return new WaitForSeconds(4f);
		HideFSPlaque();
	}
	
	/// <summary>
	/// Stops both the digit sound and the feature trigger sound so neither outlives the dialog.
	/// </summary>
	public override void HideFSPlaque()
	{
		if (FreeSpinsDialog != null)
		{
			FreeSpinsDialog.SetActive(false);
		}
		SoundManager.GetInstance().StopSoundEffect(SoundList.AdornedPeacock_L578_SE_FGtimes);
		//	Stop the feature trigger sound.
		SoundManager.GetInstance().StopSoundEffect(SoundList.garvetra_FeatureTrigger);
	}

	/// <summary>
	/// Turns off every child and then turns on the one named n. The object therefore needs a child
	/// named after each digit it can show.
	/// </summary>
	private void SetGameObjectNumber(GameObject obj, string n)
	{
		for(int i = 0; i < obj.transform.childCount; i++)
		{
			obj.transform.GetChild(i).gameObject.SetActive(false);
		}
		obj.transform.Find(n).gameObject.SetActive(true);
	}

	private bool HasWinningSymbolOnReel(int reelIndex, ISpinResult spinResult)
	{
		// Example: reel 2 gives a bit of 4. A mask of 7 contains it, so the result is true, while
		// masks of 3 on every line give false.
		var maskForReel = 1 << reelIndex;
		for (int i = 0; i < spinResult.PLW.Length; i+=3)
		{
			var mask = (int)spinResult.PLW[i + 2];
			if ((mask & maskForReel) == maskForReel)
			{
				return true;
			}
		}
		return false;
	}

	#endregion
}
