using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using Ninject;
using UnityEngine;
using DorveRo.Analytics;
using DorveRo.Network.Models;
using DorveRo.MyVegas.Mobile.Network.Models.Games.SlotsModels;
using Debug = UnityEngine.Debug;
using DorveRo.MyVegas.Mobile.Slots.Meta.Progressive;
using DorveRo.ZalvaRia.Mobile.Slots.Meta.Progressive;

public abstract class SlotsSubView : SubViewController
{
	protected const string PAYLINE_KEY = "payline";
	protected const string REEL_INDICIES_KEY = "reelIndicies";
	protected const string WIN_AMOUNT_KEY = "winAmount";
	public static Vector3 subviewToMainOffset = Vector3.zero;
	protected static int static_RESUME_AUTOSPIN_COUNT = 0;
	#region Constant variables
	protected const float PAYLINE_CYCLE_DISPLAY_TIME = 1f; //The time between cycling paylines
	protected const float PAYLINE_SHOW_ALL_DISPLAY_TIME = 1f; //The time between showing all paylines
	protected const float PAYLINE_FREESPIN_SHOW_ALL_DISPLAY_TIME = 0.5f; //The time between showing all paylines
	protected const float MPF_SCALE_INTERVAL = 4.5f;
	protected const float SUBVIEW_HUD_ITEM_DELAY_INTERVAL = 2f; //The time between showing Subview HUD items.
    protected const float REEL_SPACING = 328;
    protected const float REELS_X_OFFSET = -657;
    protected const float REELS_Y_OFFSET = 626;
	protected const float SPIN_BUTTON_HIDING_X = 160f;
	protected const float SPIN_BUTTON_HIDING_Y = -150f;
	protected const float SPIN_BUTTON_HIDING_Z = -150f;
	protected const float SPIN_BUTTON_VISIBLE_X = -138f;
	protected const float SPIN_BUTTON_VISIBLE_Y = 85f;
	protected const float SPIN_BUTTON_VISIBLE_Z = -150f;

	// The number of spins to wait before auto-selecting a new game for the user
	protected const int WRONG_GAME_SPIN_THRESHOLD = 5;

	// These need to be instance members since they may change by slot. Do not make static.
	protected string[] CommonSymbols = new string[] {"J", "Q", "K", "A", "TEN", "NINE"};
	#endregion
	#region Public Members
    public bool Retriggering;
    public SlotReel[] SlotReels
    {
        get {return slotReels;}
    }
    public SpinButton spinButton;
    public FxCoroutainer coroutainer;
    public bool StripButtonActive { get; private set; }
    public int GetNumberReels()
    {
        return NumReels();
    }
    public UnityEngine.GameObject mpf;
	public bool freeSpinBGCreated = false;		// Free Spin bg has been created? Can't do this while initial bg is on/initial bg is off
	public bool wasInFreeSpinMode = false;		// Used to track if we ever entered free spin mode
	public int freeSpinsCount = 0;
	public List<string> GenericLoopingMessages = new List<string>() { "Play {0} Lines. Press Spin to Play", "Bet MAX to Win More!" };
	public int NUMBER_OF_PAYLINES = 30;
	public ISpinResult mostRecentResult;

	public virtual float STOP_SPIN_PAUSE_TIME
	{
		get { return 0.4f; }
	}
	#endregion
	#region Protected members
	protected bool isDisplayingPopup = false;
	// the length of the arrays within here should be equal to the number of reels
	// each name in the array has a frequency based off of the length of the array and all instances of the 
	// name that exist in the arary. 
	// example below: the name "YouGotAMonkey" has a 1/20 chance of appearing on any given reel due to 
	// it existing once in an array of length 20  
	protected string[][] AvailableSymbolsPerReel;
    #region Game specific members
    public int SideWager;
	//majors per set. Not used by all slot games
	protected IList<string> majors;
	public bool Skip = false;							// Press skip button to immediately hide popups.
	public bool celebrationsPlaying = false;
	protected GameObject FreeSpinsDialog;
	protected GameObject FreeSpinsText;
	#endregion
	protected GameObject m_fiveOfAKindFXPrefab = null;
	protected float spinStartTime;
	protected Popsicle popsicle;
	public GameSidebarController sidebarController;
	public MetaSidebarController metaSideBarController;
	protected LoyaltyBarAccumulator loyaltyAccumulator;
	protected bool recoveringFreeSpinMode = false;
	protected bool blockingBonusInProgress = false;
	public bool cyclePayLines = false;
	public IEnumerator CyclePaylineIE = null;
	protected Material paylineMaterial = null;		// random if not defined
	public Color paylineColor = Color.white;
	// Set to 1 when a result has been prepended to allow the testing tool results to not clash
	protected int resultIndex;
	// the results for this spinresult are offset by resultIndex.
	// Need to account for this when recalculating new Paytables etc off the result
	public IGameModelsMetaData metaData;

	protected bool suppressionQueueDrained = false;
	protected int wrongGameSpinCounter = 0;

	public ISpinController CurrentSpinController;
	protected List<ISpinController> SpinControllers;
	public SpinCompleteHandler SpinCompleteHandler;

	protected Type payLineToUse;					//The type of payline to use, set by the game

	protected SlotReel[] slotReels;
	protected float gameViewXOffset;
	private bool transitioningToBonusGame;
	protected ScalingButton button;
	#endregion

    #region Abstract methods
    public abstract string GameName();
	protected abstract int NumReels ();
	public abstract float SymbolHeight();
	public abstract void OnSpinStart();
	public abstract void OnIndexedReelStopped(int index, List<string> symbols);
	public abstract void OnSpinComplete();
	protected abstract List<string> GetAdditionalGenericMessages();
	protected abstract void SetupAvailableSymbolsPerReel();
	public abstract void OnSpinStopped(int reelIndex, List<int> symbols, float delayTime);
	#endregion

	#region Virtual methods.
    protected virtual IEnumerator LoadReelStripJsonConfig()
    {
        JsonConfigManager jMan = JsonConfigManager.GetInstance();
        yield return jMan.StartCoroutine(jMan.CoLoadJsonConfig("Reelstrips", ConfigManager.Config.GetBundleForGame(this.GameID)));
        ReelStrips = new ReelStripContainer(jMan.GetDefinition("reeldata"), symbolsAtIndexPosition);
    }
	#endregion

	#region subview state values
	//some of these are probably duplicates of things that already exist somewhere and should be removed from here to reduce clutter
	//how wide a reel looks
	protected float reelSpacing = 328f;
	//the x value offset relative to the center of the reels, and the y value offset
	//it's better to overwrite these values in the sub view and set these explicitly
	protected float reelsXOffset = -657f;
	protected float reelsYOffset = 626f;

	protected List<IPayLine> payLines = new List<IPayLine>();

	protected string[] SingularSymbols = new string[0];
	protected List<int> SingularSymbolIndices = new List<int>();
	protected string[] MajorSymbols__Set0 = new string[0];
	protected List<int> MajorSymbol__Set0_Indices = new List<int>();
	protected string[] MajorSymbols__Set1 = new string[0];
	protected List<int> MajorSymbol__Set1_Indices = new List<int>();

	protected Dictionary<string, GameObject> CachedPrefab = new Dictionary<string, GameObject>();
    #endregion

    #region subview value methods
    protected List<UnityEngine.GameObject> animatedSymbols = new List<GameObject>();

    // When handling popsicle paylines, need to track faded symbols so we can fade them back in
    protected List<UnityEngine.GameObject> symbolsFading = new List<UnityEngine.GameObject>();

	/// <summary>
	/// All possible symbols found on each index
	/// </summary>
	protected IList<string> symbolsAtIndexPosition = new List<string>();
	public Vector3[][] SymbolPositions { get; protected set; }

	#endregion


	public void AssignReelStrips(ReelStripType rtype)
	{
		ReelStrips.LoadReelStripType(rtype);
		for (int i = 0; i < slotReels.Length; i++)
		{
			ReelStrip reelStrip = ReelStrips.GetStripByName("Reel" + i.ToString());
			slotReels[i].SetReelStrip(reelStrip);
			reelStrip.SetSingles(SingularSymbolIndices);
		}
	}

	/// <summary>
	/// Changes out the padding with singles instead.
	/// </summary>
	/// <param name="paddings"></param>
	/// <param name="comps"></param>
	/// <returns></returns>
	protected int[][] ReplacePaddingWithSingles(int[][] paddings, IEnumerable<int> comps)
	{
		// This builds a new jagged array, so the caller's padding arrays are left unchanged.
		int[][] replaced = new int[paddings.Length][];

		for (int i = 0; i < paddings.Length; i++)
		{
			replaced[i] = new int[paddings[i].Length];

			for (int j = 0; j < paddings[i].Length; j++)
			{
				// Padding symbols listed in comps are swapped for a random single. Each swap calls
				// Random.Range again, so the same padding value can come out as different singles.
				if (comps.Contains(paddings[i][j]))
				{
					// This needs at least one single index. With an empty SingularSymbolIndices,
					// Range(0, 0) returns 0 and the indexer throws.
					replaced[i][j] = SingularSymbolIndices[UnityEngine.Random.Range(0, SingularSymbolIndices.Count())];
				}
				else
				{
					replaced[i][j] = paddings[i][j];
				}
			}
		}

		return replaced;
	}

	/// <summary>
	/// Records the local positions of the visible symbols on each reel
	/// </summary>
	protected void MarkSymbolPositions()
	{
		SymbolPositions = new Vector3[GetNumberReels()][];
		for (int i = 0; i < GetNumberReels(); i++)
		{
			SymbolPositions[i] = new Vector3[getVisibleSymbolsPerReel()];
			for (int j = 0; j < getVisibleSymbolsPerReel(); j++)
			{
				SymbolPositions[i][j] = slotReels[i].getSymbolByLocation(j).transform.localPosition;
			}
		}
	}

	/// <summary>
	/// Finds the symbol indices of the singles and the major symbol sets
	/// </summary>
	/// <param name="slotsState"></param>
	protected void FindSymbolGroupIndices(State slotsState)
	{
		// Indices are collected only once per instance. Later calls only log the counts, even when
		// given a different state.
		if (SingularSymbolIndices.Count == 0)
		{
			for (int i = 0; i < slotsState.SymbolsAtIndexPosition.Count(); i++)
			{
				foreach (string s in SingularSymbols)
				{
					// Matching is case-insensitive, and a position is added at most once per group
					// because of the break. It can still be in several groups.
					if (s.Equals(slotsState.SymbolsAtIndexPosition[i], StringComparison.OrdinalIgnoreCase))
					{
						SingularSymbolIndices.Add(i);
						break;
					}
				}

				foreach (string s in MajorSymbols__Set0)
				{
					if (s.Equals(slotsState.SymbolsAtIndexPosition[i], StringComparison.OrdinalIgnoreCase))
					{
						MajorSymbol__Set0_Indices.Add(i);
						break;
					}
				}

				foreach (string s in MajorSymbols__Set1)
				{
					if (s.Equals(slotsState.SymbolsAtIndexPosition[i], StringComparison.OrdinalIgnoreCase))
					{
						MajorSymbol__Set1_Indices.Add(i);
						break;
					}
				}
			}
		}

		PSLog.Log(string.Format("Singles:{0} Major0:{1}, Major1:{2}", SingularSymbolIndices.Count, MajorSymbol__Set0_Indices.Count, MajorSymbol__Set1_Indices.Count));
	}
    protected virtual void ResetProgressiveSymbolLayer(GameObject slotReelObject)
    {
        SlotsProgressiveSubsymbol[] progSymbols = slotReelObject.GetComponentsInChildren<SlotsProgressiveSubsymbol>(true);
        for (int i = 0; i < progSymbols.Length; i++)
        {
            Util.SetLayerRecursively(progSymbols[i].gameObject, 15);
            progSymbols[i].transform.localPosition = progSymbols[i].transform.localPosition - Vector3.forward * 100f;
        }
    }
	/// <summary>
	/// Replaces the padding with singles and fills in the spins data in the middle
	/// </summary>
	/// <param name="state"></param>
	/// <returns></returns>
	public int[][] RepackReelSymbols(ref State state)
	{
		//Replace the padding values with singles
		int[][] reels = new int[slotReels.Length][];
		// The result is padding-before plus the spin rows plus padding-after, per reel.
		// Before-padding drops major set 1 and after-padding drops major set 0.
		if (state.SpinResultPaddingAfter != null && state.SpinResultPaddingBefore != null)
		{
			int[][] FillPaddingBefore = ReplacePaddingWithSingles(state.SpinResultPaddingBefore, MajorSymbol__Set1_Indices);
			int[][] FillPaddingAfter = ReplacePaddingWithSingles(state.SpinResultPaddingAfter, MajorSymbol__Set0_Indices);

			for (int i = 0; i < slotReels.Length; i++)
			{
				// Concat needs both padding arrays to have at least slotReels.Length rows.
				reels[i] = FillPaddingBefore[i].Concat(state.ReelsBySymbolIndex[i]).Concat(FillPaddingAfter[i]).ToArray();
			}
		}
		else
		{
			reels = state.ReelsBySymbolIndex;
			// Without padding, the spin rows are returned as they are, and reels start reading one
			// row in, which offsets them past the missing leading padding.
			Offset_ReelResultIndex = 1;
		}

		return reels;
	}

	/// <summary>
	/// Replaces the padding with singles and fills in the spins data in the middle
	/// </summary>
	/// <param name="spinResult"></param>
	/// <returns></returns>
	public int[][] RepackReelSymbols(ref ISpinResult spinResult)
	{
		// This cast throws for any ISpinResult that is not a SpinResult.
		SpinResult forged_Spin_Result = (SpinResult)spinResult;

		//Replace the padding values with singles
		int[][] reels = new int[slotReels.Length][];
		if (forged_Spin_Result.SpinResultPaddingAfter != null && forged_Spin_Result.SpinResultPaddingBefore != null)
		{
			int[][] FillPaddingBefore = ReplacePaddingWithSingles(forged_Spin_Result.SpinResultPaddingBefore, MajorSymbol__Set1_Indices);
			int[][] FillPaddingAfter = ReplacePaddingWithSingles(forged_Spin_Result.SpinResultPaddingAfter, MajorSymbol__Set0_Indices);
			for (int i = 0; i < slotReels.Length; i++)
			{
				reels[i] = FillPaddingBefore[i].Concat(forged_Spin_Result.ReelsBySymbolIndex[i]).Concat(FillPaddingAfter[i]).ToArray();
			}
		}
		else
		{
			reels = forged_Spin_Result.ReelsBySymbolIndex;
			Offset_ReelResultIndex = 1;
		}

		return reels;
	}

	/// <summary>
	/// Replaces the padding with singles and fills in the spins data in the middle
	/// </summary>
	/// <param name="reelsBySymbolIndex"></param>
	/// <param name="SpinResultPaddingBefore"></param>
	/// <param name="SpinResultPaddingAfter"></param>
	/// <returns></returns>
	public int[][] RepackReelSymbols(int[][] reelsBySymbolIndex, int[][] SpinResultPaddingBefore, int[][] SpinResultPaddingAfter)
	{
		//Replace the padding values with singles
		int[][] reels = new int[slotReels.Length][];

		if (SpinResultPaddingAfter != null && SpinResultPaddingBefore != null)
		{
			int[][] paddingBefore = ReplacePaddingWithSingles(SpinResultPaddingBefore, MajorSymbol__Set1_Indices);
			int[][] paddingAfter = ReplacePaddingWithSingles(SpinResultPaddingAfter, MajorSymbol__Set0_Indices);

			for (int i = 0; i < slotReels.Length; i++)
			{
				reels[i] = paddingBefore[i].Concat(reelsBySymbolIndex[i]).Concat(paddingAfter[i]).ToArray();
			}
		}
		else
		{
			reels = reelsBySymbolIndex;
			Offset_ReelResultIndex = 1;
		}

		return reels;
	}

	/// <summary>
	/// Replaces the padding with singles and fills in the spins data in the middle
	/// </summary>
	/// <param name="reelsBySymbolIndex"></param>
	/// <param name="state"></param>
	/// <returns></returns>
	public int[][] RepackReelSymbols(ref int[][] reelsBySymbolIndex, ref State state)
	{
		//Replace the padding values with singles
		int[][] reels = new int[slotReels.Length][];
		if (state.SpinResultPaddingAfter != null && state.SpinResultPaddingBefore != null)
		{
			int[][] paddingBefore = ReplacePaddingWithSingles(state.SpinResultPaddingBefore, MajorSymbol__Set1_Indices);
			int[][] paddingAfter = ReplacePaddingWithSingles(state.SpinResultPaddingAfter, MajorSymbol__Set0_Indices);
			for (int i = 0; i < slotReels.Length; i++)
			{
				// Unlike the other overloads, the middle rows come from the reelsBySymbolIndex
				// argument. The no-padding branch still falls back to state.ReelsBySymbolIndex.
				reels[i] = paddingBefore[i].Concat(reelsBySymbolIndex[i]).Concat(paddingAfter[i]).ToArray();
			}
		}
		else
		{
			reels = state.ReelsBySymbolIndex;
			Offset_ReelResultIndex = 1;
		}

		return reels;
	}

	#region SlotsSubViewPrepareView overrides
	/// <summary>
	/// This function should be lockable as a coroutine
	/// </summary>
	/// <returns></returns>
	public IEnumerator Base_SlotsSubView_PrepareView()
	{
		SetupAvailableSymbolsPerReel();

		// These subscriptions are removed in OnViewWillDisappear. Each PrepareView must be matched
		// by one disappear, or handlers run more than once.
		EventManager.LockView += OnLockView;
		EventManager.UnlockView += OnUnlockView;

		metaData = GameManager.GetInstance().GetMetaData();
		// The first generic message is a format string, and the payline count is filled in here.
		// After this it has no placeholder left, so formatting it again has no effect.
		GenericLoopingMessages[0] = string.Format(GenericLoopingMessages[0], metaData.GetPaylineDisplayConfig().totalPaylines);

		//Prepare states
        yield return StartCoroutine(SlotsMetaControllers.GetInstance().SlotsProgressiveController.PrepareProgressiveForView(this, "prefabs/Dialogs/Meta/ProgressivePlatform/ProgressiveSubsymbol"));

		yield return StartCoroutine(SlotsMetaControllers.GetInstance().AdventureController.PrepareAdventureForView(this));

		yield return StartCoroutine(SlotsMetaControllers.GetInstance().BingoCtrl.PrepareBingoControllerForSlotsGameView(GameID));
	}

	public override IEnumerator PrepareView ()
	{
		yield return StartCoroutine(Base_SlotsSubView_PrepareView());
	}

	/// <summary>
	/// Called when view is unlocked.
	/// </summary>
	protected virtual void OnUnlockView()
	{
	
	}
	/// <summary>
	/// Called when the popsicle is opened.
	/// </summary>
	public virtual void OnPopsicleOpened()
	{
		popsicle.SetMessage(GenericLoopingMessages[0]);
	}
	/// <summary>
	/// Called when view is locked.
	/// </summary>
	/// <param name="shouldLockBackButton">If set to <c>true</c> should lock back button.</param>
	protected virtual void OnLockView(bool shouldLockBackButton)
	{
	
	}
	#endregion

	protected void OnLoyaltyAccumulator(DorveRo.Network.Models.LoyaltyAccumulator accumulator, bool isLoyaltyAvailable)
	{
		if (loyaltyAccumulator)
		{
			StartCoroutine(loyaltyAccumulator.HandleLoyaltyAccumulation(accumulator, isLoyaltyAvailable));
		}
	}
	#region SlotsSubView PlayOpeningAnimation overrides
	public override void OnViewWillAppear()
	{
		// This is paired with the unsubscribe in OnViewWillDisappear, as are PopsicleOpened and
		// the lock events.
		EventManager.LoyaltyAccumulator += OnLoyaltyAccumulator;

		EventManager.PopsicleOpened += OnPopsicleOpened;
		popsicle.Lock();
		//if we are recovering a free spin, then disable the spin button during the opening animation
		//so that we cannot change the bet amount, or stop the automatic free spin mode that we are recovering in
		spinButton.SetButtonEnabled(!recoveringFreeSpinMode);

		TopNavController.instance.SetBackButtonOverride(delegate(object obj) { EventManager.OnTransitionToMenu("Games",true); }, null, Language.Get("MAIN_VIEW_BACK_BUTTON_BACK_LABEL"));
        AddProgressiveContainerToView();
	}

	public override void OnViewDidAppear()
	{
		EventManager.OnLockView(true);
	}

	protected virtual void preloadSoundFiles()
	{

	}

	/// <summary>
	/// Base case for PlayOpeningAnimation. This sets the state of the subview based on
	/// the prior state given by the server. This should always be overriden by a subclass in the
	/// case that board animation, etc. needs to be done at the start of the view.
	/// </summary>
	/// <returns></returns>
	public IEnumerator Base_SlotsSubView_PlayOpeningAnimation()
	{
        popsicle.SetMessage("Bet Max To Win More!");

		// Waiting for a frame so the PopsicleOpened event that was fired in OnViewWillAppear() propogates.
		yield return null;

		PopupMenuManager.GetInstance().ShowPopupMenu();

		// Make sure all sounds we need are in memory.
		preloadSoundFiles();

		AnimateReelsIntoPlace();

        State state = (State)metaData.GetState("SlotsState");
        if (state != null && state.LastSpinResult != null)
        {
            yield return StartCoroutine(CurrentSpinController.SpinResultHelper(state.LastSpinResult));
        }

        // The 0.6 and 0.4 fractions split one tuned HUD delay around the reels-down sound, so the
        // total wait stays the same.
        yield return new WaitForSeconds(ConfigManager.Config.MasterAnimationTuner(SUBVIEW_HUD_ITEM_DELAY_INTERVAL) * 0.6f);

        if (state != null && state.LastSpinResult != null)
        {
            SoundManager.GetInstance().PlaySoundEffect("main", SoundList.SFX_reels_down_transition, 0.9f);
        }

        yield return new WaitForSeconds(ConfigManager.Config.MasterAnimationTuner(SUBVIEW_HUD_ITEM_DELAY_INTERVAL) * 0.4f);

		popsicle.RestoreBetline();
		yield return StartCoroutine(ShowSubViewHUDItems());

		yield return StartCoroutine(CurrentSpinController.PlayOpeningAnimation());

		yield return new WaitForSeconds(0.5f);

		// Display any balance updates that come from the server.
		yield return DrainSuppressionQueue();

		// Analytics log for game opens
		UniversalAnalyticsManager.Instance.LogEventWithParameters(ConfigManager.Analytics.GetCommonTrackingEvent(TrackingCommon.Game_Loaded), new Dictionary<string, string>{ { "st2", GameName() } });
		yield return StartCoroutine(base.Base_SubViewController_PlayOpeningAnimation());
	}

	public override IEnumerator PlayOpeningAnimation ()
	{
		yield return StartCoroutine(Base_SlotsSubView_PlayOpeningAnimation());
	}
	#endregion

	#region SlotsSubView DestroyView overrides
	public override void OnViewWillDisappear()
	{
		TopNavController.instance.CancelBackButtonOverride();

		//remove bindings
		EventManager.LockView -= OnLockView;
		EventManager.UnlockView -= OnUnlockView;
		EventManager.LoyaltyAccumulator -= OnLoyaltyAccumulator;
		EventManager.PopsicleOpened -= OnPopsicleOpened;

		if(null!=loyaltyAccumulator)
		{
			loyaltyAccumulator.CloseTray();
		}

		base.OnViewWillDisappear();
	}

	/// <summary>
	/// Destroys the view.
	/// </summary>
	public override void DestroyView()
	{
		EventManager.OnShowMetaMeters();
		SlotsMetaControllers.GetInstance().BingoCtrl.PrepareBingoControllerForLeavingSlotsGameView(destroyAccum: true);
		DestroyViewObjects();

		// Clearing out all effects on view leave, to preserve a clean state and then clearing audio 
		EffectsManager.GetInstance<SlotsEffectsManager>().ClearAllEffects();
		SoundManager.GetInstance().StopAllLoopingSoundEffects();
		SoundManager.GetInstance().ClearCache();

		base.DestroyView();

		// Game exit is reported only when leaving for somewhere other than a bonus game, which
		// PlayBonusGame flags.
		if (!transitioningToBonusGame)
		{
			EventManager.OnGameExit(GameName());
		}
	}
	#endregion

	public override bool IsMainViewHUDItemVisible(MainViewHUDItem.Type type)
	{
        bool isVisible = true;

        return isVisible;
	}
    #region Begin GenerateView methods
    protected void SetInitialState(State slotsState)
	{
		// use the SymbolsAtIndexPosition provided by the server if available otherwise use the default list
		if (slotsState.SymbolsAtIndexPosition.Count > 0)
		{
			symbolsAtIndexPosition = slotsState.SymbolsAtIndexPosition;
		}

		//If we have any FreeSpins recovery information, choose to recover
		if (slotsState.FreeSpinState != null && slotsState.FreeSpinState.Length > 0)
		{
			recoveringFreeSpinMode = true;
		}

		if (slotsState.SuperFreeSpinState != null && slotsState.SuperFreeSpinState.Length > 0)
		{
			recoveringFreeSpinMode = true;
		}

		if (slotsState.LastSpinResult is SpinResult)
		{
			CalculateOffset(slotsState.LastSpinResult as SpinResult);
		}

	}

	/// <summary>
	/// BuildsSlotReel using the ReelsBySymbolIndex from the Server. 
	/// Optionally can define xOffset and yOffset for if you want to build your view a specific distance away from centered.
	/// </summary>
	/// <returns>The slot reels.</returns>
	/// <param name="numberOfReels">Number of reels.</param>
	/// <param name="xOffset">X offset.</param>
	/// <param name="yOffset">Y offset.</param>
	/// <param name="slotsState">Slots state.</param>
	protected virtual IEnumerator BuildSlotReels(int numberOfReels, float xOffset, float yOffset, State slotsState, string slotSymbolPrefab= "prefabs/Slots/Reels/SlotSymbol", int[][] recoveredReelsBySymbolIndex = null, float reelXSpacing = REELS_X_OFFSET, List<float> specificReelYOffsets = null)
    {
		GameObject symbolPrefab = null;
        yield return AssetBundleManager.GetAssetFromBundle<GameObject>(ConfigManager.Config.GetBundleForGame(this.GameID), slotSymbolPrefab, (GameObject go) => 
		{ symbolPrefab = GameObject.Instantiate(go) as GameObject; });

		foreach(string symbol in CommonSymbols)
		{
			yield return AssetBundleManager.GetAssetFromBundle<GameObject>(SlotsConfig.BUNDLE_COMMON_SYMBOLS, symbol, (GameObject prefab)=> 
            {				
				GameObject _sym = GameObject.Instantiate(prefab) as GameObject;
				_sym.name = prefab.name;
				// Common symbols are parented inactive under the template, so every reel built
				// from it carries them.
				_sym.transform.parent = symbolPrefab.transform;
				_sym.transform.localPosition = new Vector3(0,0,0);	
				_sym.transform.localScale = new Vector3(1, 1, 1);	
				_sym.SetActive(false);
			});
		}

		for(int reelIndex=0;reelIndex<numberOfReels;reelIndex++)
		{			
			GameObject swGo = new GameObject("SlotReel-" + reelIndex.ToString());
			swGo.transform.parent = viewAnchors.middleCenter.transform;
			if(specificReelYOffsets != null)
			{
				// Each reel sits reelXSpacing further along x. For example, with xOffset -657 and
				// spacing 328, reel 2 is at -1. The optional per-reel y list must cover every reel
				// index.
				swGo.transform.localPosition = new Vector3(xOffset + (reelIndex * reelXSpacing), yOffset + specificReelYOffsets[reelIndex], 0);
			}
			else
			{
				swGo.transform.localPosition = new Vector3(xOffset + (reelIndex * reelXSpacing), yOffset, 0);
			}

			SlotReel sr = swGo.AddComponent<SlotReel>();
			// The read offset has to be set before CreateReel, so the reel starts reading at the
			// right row of the strip.
			sr.SetReelStripReadIndexStart(Offset_ReelResultIndex);
			slotReels[reelIndex] = sr;
            if (recoveredReelsBySymbolIndex != null)
            {
                sr.CreateReel(this, symbolPrefab, (List<string>)symbolsAtIndexPosition, getVisibleSymbolsPerReel(), reelIndex, this.SymbolHeight(), AvailableSymbolsPerReel[reelIndex], recoveredReelsBySymbolIndex[reelIndex], null);
            }
            else
            {
                sr.CreateReel(this, symbolPrefab, (List<string>)symbolsAtIndexPosition, getVisibleSymbolsPerReel(), reelIndex, this.SymbolHeight(), AvailableSymbolsPerReel[reelIndex], slotsState.ReelsBySymbolIndex[reelIndex], null);
            }
			viewObjects.Add(swGo);
		}

		// The template instance only supplied clones for the reels, so it is destroyed once every
		// reel is built.
		GameObject.Destroy(symbolPrefab);
	}

	public virtual void InitializeSpinControllers(State slotsState)
	{
		
	}

	public void ActivateSpinControllers()
	{
		foreach (ISpinController controller in SpinControllers)
		{
			controller.Activate();
		}

		SpinCompleteHandler.Activate();
	}

	public T AddSpinController<T>(State slotsState) where T : MonoBehaviour, ISpinController
	{
		T controller = gameObject.AddComponent<T>();
		controller.Initialize(this, slotsState);

		SpinControllers.Add(controller);

		return controller;
	}

	public T GetSpinController<T>() where T : ISpinController
	{
		foreach (ISpinController controller in SpinControllers)
		{
			if (controller is T)
			{
				return (T)controller;
			}
		}

		return default(T);
	}
    public SlotSubSymbolAllocator SubSymbolAllocator;
	/// <summary>
	/// Builds the remaining parts of the game based on the slots model
	/// </summary>
	protected IEnumerator Base_SlotsSubView_BuildGameView(Transform subViewRenderPlaneParent, float xOffset, float yOffset, float reelXSpacing = REELS_X_OFFSET, List<float> specificReelYOffsets = null)
    {
		AppendAdditionalGenericMessages();

		gameViewXOffset = xOffset;
		//Build the view
		int numberOfReels = NumReels();
		slotReels = new SlotReel[numberOfReels];
        State slotsState = (State)metaData.GetState("SlotsState");
		int[][] recoveredReelsBySymbolIndex = null;

		//if we have a state to recover, and it has a last spin result, read back from it to give us something good to read on the initial view
		if (slotsState != null && slotsState.LastSpinResult != null)
		{
			recoveredReelsBySymbolIndex = slotsState.LastSpinResult.ReelsBySymbolIndex;
		}

        // Build any persistent Slot Meta Category game objects (ex. Adventure accumulator, meta meters, progressive, etc.).
        yield return StartCoroutine(SlotsMetaControllers.GetInstance().SlotsProgressiveController.CreateProgressiveContainer(this, GameID));
        SetupProgressivesForGames();

        yield return StartCoroutine(BuildSlotReels(numberOfReels, xOffset, yOffset, slotsState, recoveredReelsBySymbolIndex: recoveredReelsBySymbolIndex, reelXSpacing: reelXSpacing, specificReelYOffsets: specificReelYOffsets));

        SubSymbolAllocator = gameObject.AddComponent<SlotSubSymbolAllocator>();
        List<IReelController> reelCtrls = new List<IReelController>();
        reelCtrls.Add(SlotsMetaControllers.GetInstance().SlotsProgressiveController);
        reelCtrls.Add(SlotsMetaControllers.GetInstance().BingoCtrl.ReelController);
        SubSymbolAllocator.SetupForGame(new List<SlotReel>(slotReels), reelCtrls);


        //popsicle
        yield return AssetBundleManager.GetAssetFromBundle<GameObject>("main", "prefabs/popsicle/Popsicle", (GameObject prefab) => 
		{ 
			GameObject go = InstantiateAndAnchorPrefab(prefab,NinePointAnchor.Location.LowerCenter, new Vector3(0, -130f, -300f)); 
			popsicle = go.GetComponentInChildren<Popsicle>();
            popsicle.parentView = this;
			viewObjects.Add(go);
			popsicle.SetGameName(GameID);
			MainViewHUDItem mainViewHUDItem = go.AddComponent<MainViewHUDItem>();
			mainViewHUDItem.type = MainViewHUDItem.Type.POPSICLE;
			mainViewHUDItem.hidingPosition = go.transform.localPosition;
			mainViewHUDItem.showingPosition = mainViewHUDItem.hidingPosition;
			mainViewHUDItem.visiblePosition = new Vector3(0.0f,130.0f,(float)-300.0);
			mainViewHUDItem.Hide(null);
			AddSubViewHUDItem(mainViewHUDItem);
		},false,false,false);


        sidebarController = gameObject.AddComponent<GameSidebarController>();
        sidebarController.Initialize(this, -355f);

        metaSideBarController = gameObject.AddComponent<MetaSidebarController>();
        metaSideBarController.Initialize(this, -355f, 275f);

        transform.parent = ViewManager.GetInstance().viewAnchor.transform;
		transform.localPosition = new Vector3(154f, yOffset, 0f);

        // Built before the adventure's wait, which ends the build early when the adventure's assets fail: the
        // bingo event's reel balls read the accumulator's view on every reel step.
        yield return StartCoroutine(SlotsMetaControllers.GetInstance().BingoCtrl.CreateBingoAccumulator(this));

        AdventureQuest currentAdventure = SlotsMetaControllers.GetInstance().AdventureController.CurrentAdventure;
        bool adventureExists = currentAdventure != null;

        if (adventureExists && !currentAdventure.IsComplete)
        {
            float elapsedTime = 0.0f;
            // This waits up to about 20 seconds, counted in fixed time steps per frame, for
            // adventure assets. If the controller becomes unreliable or time runs out, the rest of
            // the build (the adventure accumulator) is skipped.
            while (!currentAdventure.AssetsReadyForView)
            {
                Trace.TraceInformation("Waiting for the adventure assets");
                if (!SlotsMetaControllers.GetInstance().AdventureController.IsInReliableState || elapsedTime > 20)
                {
                    Trace.TraceWarning( "Adventure is in Unreliable state");
                    yield break;
                }
                elapsedTime += Time.fixedDeltaTime;
                yield return null;
            }

            if (!SlotsMetaControllers.GetInstance().AdventureController.IsInReliableState)
            {
                Trace.TraceWarning("Adventure is in Unreliable state");
                yield break;
            }

            yield return StartCoroutine(SlotsMetaControllers.GetInstance().AdventureController.CreateAdventureAccumulator(this));
            AddAdventureAccumulatorToView();

            Action onAnimateInComplete = delegate
            {
                AdventureQuestController advControl = SlotsMetaControllers.GetInstance().AdventureController;
                bool controllerIsCurrent = advControl != null;

                AdventureQuest currentAdventureInner = controllerIsCurrent ? advControl.CurrentAdventure : null;
                #region Adventure Introduction
                if (currentAdventureInner != null && !currentAdventureInner.HasSeenIntroDialog)
                {
                    // Only try to show the first time time bet dialog if we have more than 0 seconds remaining
                    if (SlotsMetaControllers.GetInstance().AdventureController.CurrentAdventureTimeLeft().TotalSeconds > 0)
                    {
                        currentAdventureInner.ShowIntroductionDialog();
                    }
                }
                #endregion

                // Update Accumulator color status based on current bet.
                // Set accumulator color tinting if we are at min bet.
                if (controllerIsCurrent && advControl.AdventureAccumulator != null)
                {
                    int minBet = advControl.CurrentMinimumBet;
                    int currentBetAmount = System.Convert.ToInt32(GetSpinCost());
                    bool jackpotGoal = advControl.CurrentAdventure.IsJackpotGoal;

                    // For jackpot goals, a minimum of -1 or lower turns off the below-minimum
                    // check. For other goals any bet under the minimum counts.
                    bool belowMinimumBet = (!currentAdventureInner.IsComplete && ((!jackpotGoal && currentBetAmount < minBet) || (jackpotGoal && currentBetAmount < minBet && minBet > -1)));
                    advControl.AdventureAccumulator.ToggleColorState(!belowMinimumBet);

                    if (belowMinimumBet)
                    {
                        advControl.DisplayAccumulatorPopup(HandlePopup);
                    }

                    // Make sure the adventure controller is aware of the minimum bet message settings
                    if (popsicle != null && !currentAdventureInner.IsComplete)
                    {
                        popsicle.OnWagerChanged += advControl.TriggerMinimumWagerMessage;
                        advControl.RegisterPrefabLoaded(HandlePopup);
                    }
                }

                GlobalEventManager.GetInstance().CheckSupressQueue();
            };

            // The adventure intro and min-bet UI are deferred through the suppression queue, and
            // the callback re-checks the queue when it finishes.
            GlobalEventManager.GetInstance().AddToSuppresionQueue(onAnimateInComplete, 500);
        }
	}

	private void HandlePopup(GameObject popupPrefab)
	{
		// Only one min-bet popup shows at a time. Requests while one is displayed are dropped, not
		// queued.
		if (!isDisplayingPopup)
		{
			isDisplayingPopup = true;

			var accumulatorObj = SlotsMetaControllers.GetInstance().AdventureController.AdventureAccumulator.gameObject;

			GameObject popup = Instantiate(popupPrefab) as GameObject;
			popup.transform.SetParent(accumulatorObj.transform);
			popup.transform.localPosition = Vector3.zero;

			StartCoroutine(DisplayPopupAlert(popup));
		}
	}

	private IEnumerator DisplayPopupAlert(GameObject popup)
	{
		var popupMessage = popup.GetComponent<AdventurePopupMessage>();

		popup.transform.localPosition = new Vector3(-335, -210, -200);
		yield return StartCoroutine(popupMessage.DisplayMessage("YOU NEED TO BET OVER THE MINIMUM TO CONTINUE YOUR ADVENTURE"));

		Destroy(popupMessage.gameObject);
		isDisplayingPopup = false;
		yield return null;
	}
    protected GameObject symbolPrefab;
    protected int Offset_ReelResultIndex = 0;

    protected IReelStripContainer ReelStrips;

    /// <summary>
    /// Builds the game view
    /// </summary>
    /// <param name="subViewRenderPlaneParent"></param>
    /// <param name="xOffset"></param>
    /// <param name="yOffset"></param>
    /// <returns></returns>
    protected virtual IEnumerator BuildGameView(Transform subViewRenderPlaneParent, float xOffset, float yOffset, float reelSpacing, List<float> specificReelYOffset = null)
    {
		yield return StartCoroutine(Base_SlotsSubView_BuildGameView(subViewRenderPlaneParent, xOffset, yOffset, reelSpacing, specificReelYOffset));
	}
    #endregion

    public virtual int getVisibleSymbolsPerReel()
	{
		return 3;
	}
    protected virtual IEnumerator CreateSpinButton(string bundle, string prefabPath)
    {
		yield return AssetBundleManager.GetAssetFromBundle<GameObject>(bundle, prefabPath, (GameObject prefab) =>
        {
			GameObject go = InstantiateAndAnchorPrefab(prefab, NinePointAnchor.Location.LowerRight, new Vector3(160, -150, -150));
			viewObjects.Add(go);
			spinButton = go.GetComponent<SpinButton>();
			if (spinButton == null)
			{
				spinButton = go.AddComponent<SpinButton>();
			}
            EffectsManager.GetInstance<SlotsEffectsManager>().AddGlowEffectToButton(go, "main", "prefabs/widgets/SpinButtonIdleEffect");

			SetNormalSpinButton();

			HUDItem spinHUDItem = go.AddComponent<HUDItem>();
			spinHUDItem.hidingPosition = go.transform.localPosition;
			spinHUDItem.showingPosition = spinHUDItem.hidingPosition;
			spinHUDItem.visiblePosition = new Vector3(-138, 85, -150f);
			spinHUDItem.Hide(null);
			AddSubViewHUDItem(spinHUDItem);

			ScalingButton sb = go.GetComponent<ScalingButton>();
			if (sb != null)
			{
				sb.viewCamera = CameraManager.GetInstance().ActiveCamera();
				sb.targetObject = gameObject;
				sb.messageName = "SpinButtonPressed";
			}

		});        
	}

	#region SpinButtonBehavior
	//If the spin button is in the state where it can skip the slot, then call the skip functionality
	public void ForceSkip()
	{
		if(spinButton.messageName == "SkipButtonPressed")
		{
			SkipButtonPressed();
		}
	}

    /// <summary>
    /// This function is called when the spin button is clicked while the system is skippable.
    /// </summary>
    public virtual void SkipButtonPressed()
	{
		DisableSkip();
		this.Skip = true;

		// Payout is compared against zero so the chip display refreshes only for a paying spin
		// that skipping cut short.
		if(mostRecentResult.TotalPayout > 0L)
		{
			EventManager.OnUpdateChipDisplay();
		}

		HideFSPlaque();

		if(CurrentSpinController.IsFreeSpinMode())
		{
			StartCoroutine(CurrentSpinController.SkipCoreography());
		}
		else 
		{
			SlotsEventManager.OnSpinComplete(false);

			StartCoroutine(CurrentSpinController.SkipCoreography());

			if (SpinCompleteHandler.willEnterBonusGame)
			{
				SpinCompleteHandler.TransitionToSecondScreenBonusGame();
			}
		}

		StartCoroutine(KillPaylineCycle());
	}

    /// <summary>
    /// Enables the skip function on the spin button.
    /// </summary>
    public virtual void EnableSkip()
	{
        spinButton.messageName = "SkipButtonPressed";
        spinButton.SetTypeText(string.Empty);
        spinButton.SetSpinText("SKIP");
        spinButton.spinText.transform.localPosition = new Vector3(-8f, -20f, -2f);
        spinButton.amountText.text = string.Empty;
        spinButton.SetButtonEnabled(true);
	}

    /// <summary>
    /// Disables the skip function on the spin button.
    /// </summary>
    public virtual void DisableSkip()
	{
		spinButton.messageName = "SpinButtonPressed";
		if(CurrentSpinController.IsFreeSpinMode())
		{
			CurrentSpinController.DisableSpinButton();
			spinButton.SetButtonEnabledWithColor(false, SpinButtonBase.COLOR_FREESPIN);
		}
	}
	#endregion

	#region AddToSubViewRenderPlane
    /// <summary>
    /// Will be called by the subview rendering to put an adventure accumulator and boss meter in the game
    /// </summary>
    protected void AddAdventureAccumulatorToView()
    {
        AdventureQuestController advControl = SlotsMetaControllers.GetInstance().AdventureController;

        if (advControl.AdventureAccumulator == null || !advControl.IsInReliableState)
        {
            return;
        }

        GameObject accumulatorObj = advControl.AdventureAccumulator.gameObject;

        if (accumulatorObj == null)
        {
            return;
        }

        metaSideBarController.AddSideItem<MetaHUDItem>(accumulatorObj, "AdventureAccumulator", null, false);

        advControl.NumberOfPayLines = NUMBER_OF_PAYLINES;
        advControl.SideWager = SideWager;
    }

    protected void AddProgressiveContainerToView()
    {
        GameObject ProgressiveController = SlotsMetaControllers.GetInstance().SlotsProgressiveController.getProgressiveContainerGameObject();

        if (ProgressiveController == null)
        {
            return;
        }

        metaSideBarController.AddTopItem(ProgressiveController, "progressiveContainer", null, false, new Vector3(0f, -227f, -200f));

        if (ProgressiveController.GetComponent<DorveRo.ZalvaRia.Mobile.Slots.Meta.Progressive.SlotsProgressiveContainerController>() != null)
        {
            ProgressiveController.GetComponent<DorveRo.ZalvaRia.Mobile.Slots.Meta.Progressive.SlotsProgressiveContainerController>().setGameAssets(popsicle, spinButton, popsicle.plusBetButton.gameObject);
        }
    }

	protected void SetupProgressivesForGames()
	{
        SlotsMetaControllers.GetInstance().SlotsProgressiveController.SetupControllerForGame(GameID, NUMBER_OF_PAYLINES, (int)SymbolHeight(),1f);
	}
    #endregion

    #region SpinHandlers

    /// <summary>
    /// Sets the spin button state to the normal spin case.
    /// </summary>
    public void SetNormalSpinButton()
	{
		spinButton.SetTypeText(string.Empty);
		spinButton.SetSpinText("SPIN");
        spinButton.SetAmount(GetSpinCost());
	}

	/// <summary>
	/// Animate all the things about to get replaced as a result of a spin but have not been done yet.
	/// </summary>
	/// <returns>The spin triggered anims.</returns>
	/// <param name="spinResult">Spin result.</param>
	public virtual IEnumerator ShowBonusTriggeredAnims (ISpinResult spinResult)
	{
		yield return null;
	}

	public IEnumerator PulseSpinButton()
	{
		EffectsManager.GetInstance<SlotsEffectsManager>().PlayEffectWhenSpin(spinButton.gameObject);
        spinButton.SetColor(SpinButtonBase.COLOR_INACTIVE);
        yield return new WaitForSeconds(1.0f);
		if (!CurrentSpinController.WillExitAutoSpinMode())
		{
			spinButton.SetButtonEnabledWithColor(true, SpinButtonBase.COLOR_NORMAL);
		}
	}

	/// <summary>
	/// Show the paytable for the currentCategory
	/// </summary>
	public virtual void ShowPaytable()
	{
		// Show paytable for this game
		DialogManager.GetInstance().ShowDialogInAssetBundle("main", "prefabs/Paytable/PaytableDialog", delegate (Dialog d)
        {
			PaytableDialog pTableDialog = d.GetComponent<PaytableDialog>();
            pTableDialog.SetSpriteCollection(GameID, this);
		});
	}

	/// <summary>
	/// Returns the spin cost.
	/// </summary>
	/// <returns>The spin cost.</returns>
	public virtual long GetSpinCost()
	{
		// Cost is the per-line wager times the payline count. For example, 50 per line on 30 lines
		// costs 1500.
		return popsicle.GetWagerPerLine() * NUMBER_OF_PAYLINES;
	}

    public virtual bool HasChipsToSpin(bool waitOnPopsicle = false)
	{
		//Get Wager Cost
		long wagerCost = GetSpinCost();

        // The bet is lowered only if it is above minimum and the balance still covers a
        // minimum-bet spin across all paylines.
        bool shouldReduceBet = !popsicle.AtMinBet() && (PlayerProgressManager.GetInstance().creditsBalance >= (popsicle.GetMinimumBet() * NUMBER_OF_PAYLINES));

        return PlayerProgressManager.GetInstance().SpendCredits(ref popsicle.OnCloseCallback, wagerCost, shouldReduceBet, () => { popsicle.ReduceBet(NUMBER_OF_PAYLINES); }, waitOnPopsicle);
    }

	protected Coroutine DrainSuppressionQueue()
	{
		return StartCoroutine(DrainSuppressionQueueHelper());
	}


	protected IEnumerator DrainSuppressionQueueHelper()
	{
		// Save off the events temporarily to be processed later,
		// or else we'll get stuck in an infinite loop.
		EventManager.OnSuppressPopup(false);
		// This polls one frame at a time until every suppressed event has been handled.
		while (GlobalEventManager.GetInstance().SupressedEventsPending())
		{
			yield return null;
		}
	}

	public virtual IEnumerator ShowAllPaylineWin(ISpinResult spinResult)
	{
		GarvetraFiveOfAKindCelebration fx = new GarvetraFiveOfAKindCelebration(
			mostRecentResult.PLW,
			mostRecentResult.ReelsBySymbolIndex,
			m_fiveOfAKindFXPrefab,
			majors,
			symbolsAtIndexPosition,
			SlotReels,
			string.Empty);
		
		yield return FxManager.Instance.SpawnFX(fx, "ReelsFX");
        FadeTallSymbol(spinResult);
        int plwIndex = 0;
		while (plwIndex < spinResult.PLW.Length && !Skip)
		{
			int paylineIndex = (int)spinResult.PLW[plwIndex];
			// Each PLW entry spans three longs: payline index, that line's payout, then a bitmask
			// of the winning reels, so the loop steps by 3 and reads offsets +0 and +2.
			int mask = (int)spinResult.PLW[plwIndex + 2];
			List<int> payLineYValues = GameManager.GetInstance().GetMetaData().GetSlotPaylines()[paylineIndex];

			if (mostRecentResult == spinResult)
			{
				for (int i = 0; i < payLineYValues.Count; i++)
				{
					// The mask is read one bit per reel, lowest bit first. A mask of 7 (binary
					// 111) on a five-reel line marks reels 0, 1 and 2 as part of the win.
					if (mask % 2 == 1)
					{
						GameObject symbolObj = SlotReels[i].getSymbolByLocation(payLineYValues[i]).GetComponent<SlotSymbolController>().GetActiveSymbol();
						if (!symbolsFading.Contains(symbolObj))
						{
							symbolsFading.Add(symbolObj);
							coroutainer.StartCoroutine(FadeSymbol(symbolObj));
							// Subtracting the set bit before halving makes the halving exact and
							// drops the bit just read. After the loop the mask is zero.
							mask--;
						}
					}
                    // This shift runs for every reel, winning or not, so bit i always lines up
                    // with reel i.
                    mask /= 2;

				}
            }
            plwIndex += 3;
        }

		if (Skip)
		{
			yield break;
		}
        
        StartCoroutine(ShowWinFlyoff(spinResult.TotalPayout));
		yield return new WaitForSeconds(2.5f);
	}

    protected void FadeTallSymbol(ISpinResult spinResult)
	{
		long[] m_plw = spinResult.PLW;
		// One bitmask per reel records which rows have already been faded. A row shared by several
		// winning paylines then fades only once.
		int[] faded = new int[SlotReels.Length];
		for (int plwIndex = 0; plwIndex < m_plw.Length; plwIndex = plwIndex + 3)
		{
			int paylineIndex = (int)m_plw[plwIndex];
			int mask = (int)m_plw[plwIndex + 2];
            
            for (int i = 0; i < SlotReels.Length; i++)
            {
                // This uses a direct bit test rather than the shifting loop in ShowAllPaylineWin,
                // so the mask stays whole across reels.
                int currentval = 1 << i;
                if((mask & currentval) == currentval)
                {
                    List<int> payLineYValues = GameManager.GetInstance().GetMetaData().GetSlotPaylines()[paylineIndex];
                    int centerIndex = payLineYValues[i];

                    // This walks upward from the payline row to row 0, fading adjacent pieces of a
                    // tall symbol. It stops at the first row already faded, or at the first row
                    // whose active symbol name does not end in a digit.
                    for (int j = centerIndex; j >= 0; j--)
                    {
                        int check = 1 << j;
                        if (SlotReels[i].getSymbolByLocation(j) != null)
                        {
                            GameObject symbolObj = SlotReels[i].getSymbolByLocation(j).GetComponent<SlotSymbolController>().GetActiveSymbol();
                            int tempInt = 0;
                            // A trailing digit in the active symbol's name marks it as one segment
                            // of a tall symbol. Any other name ends the walk in this direction.
                            if ((faded[i] & check) == check || !int.TryParse(symbolObj.name.Substring(symbolObj.name.Length - 1, 1), out tempInt))
                            {
                                break;
                            }
                            symbolsFading.Add(symbolObj);
                            coroutainer.StartCoroutine(FadeSymbol(symbolObj));
                            faded[i] |= check;
                        }
                    }
                    
                    // This walks downward from just below the payline row to the last visible row,
                    // under the same stop rules as the upward walk.
                    for (int j = centerIndex + 1; j < getVisibleSymbolsPerReel(); j++)
                    {
                        int check = 1 << j;
                        GameObject symbolObj = SlotReels[i].getSymbolByLocation(j).GetComponent<SlotSymbolController>().GetActiveSymbol();
                        int tempInt = 0;
                        if ((faded[i] & check) == check || !int.TryParse(symbolObj.name.Substring(symbolObj.name.Length - 1, 1), out tempInt))
                        {
                            break;
                        }
                        symbolsFading.Add(symbolObj);
                        coroutainer.StartCoroutine(FadeSymbol(symbolObj));
                        faded[i] |= check;
                    }
                }
            }
		}
	}

	/// <summary>
	/// Base case for SpinResultHelper. Handles showing basic paylines for an all-in spin.
	/// If you want free spin or any other sort of functionality, you should override this
	/// with your own spin result handling.
	/// </summary>
	/// <returns></returns>
	protected virtual IEnumerator Base_SlotsSubView_SpinResultHelper(ISpinResult spinResult)
    {
		if (!SpinCompleteHandler.willEnterBonusGame)
		{
			if (CurrentSpinController.IsFreeSpinMode())
			{
				yield break;
			}

			cyclePayLines = true;

			CyclePaylineIE = CyclePaylines(spinResult as SpinResult);
			yield return StartCoroutine(CyclePaylineIE);
        }
	}

	protected virtual IEnumerator SpinResultHelper(ISpinResult spinResult)
    {
		yield return StartCoroutine(Base_SlotsSubView_SpinResultHelper(spinResult));
	}
    protected IEnumerator WaitForReelSpinCompletion()
    {
        bool allReelsStopped = false;
        // The check runs after a frame yield, so this waits at least one frame even if every reel
        // has already stopped.
        while (!allReelsStopped) //loops until all reels report stop
        {
            yield return null;
            allReelsStopped = true;
            for (int i = 0; i < slotReels.Length; i++)
            {
                SlotReel sr = slotReels[i];
                if (sr.isSpinning) //if it detects any reel is not yet stopped, it will keep trying again
                {
                    allReelsStopped = false;
                }
            }
        }
    }
    /// <summary>
    /// Stops the spin.
    /// </summary>
    /// <returns>The spin.</returns>
    /// <param name="reelsBySymbolIndex">Reels by symbol index.</param>
    public virtual IEnumerator StopSpin(int[][] reelsBySymbolIndex, ISpinResult spinResult)
	{
        // The returned repacked array is discarded. The call matters here only because it may set
        // Offset_ReelResultIndex.
        RepackReelSymbols(ref spinResult);
		for (int i = 0; i < slotReels.Length; i++)
		{
            SlotReel sr = slotReels[i];
			StartCoroutine(sr.StopSpin(reelsBySymbolIndex[i], OnSpinStopped));
            SendStopAlert(i, reelsBySymbolIndex);
			// Reels stop one at a time, with the spin controller's delay between each.
			// SendStopAlert runs per reel so the subclass hears each stop in order.
			yield return new WaitForSeconds(CurrentSpinController.VariableReelStopTime);
		}
	}

	public void SendStopAlert(int i, int[][] reelsBySymbolIndex)
	{
		// Send alert that reel has stopped, and also send the symbols on the reel. 
		// This allows popsicle message to sync up with the reels and to be able to deal with animations based off the reels.
		var symbol = reelsBySymbolIndex[i].Select(x => symbolsAtIndexPosition[x]).ToList();
		OnIndexedReelStopped(i, symbol);
	}

	protected virtual void SetInitialMPFScale()
	{
		viewAnchors.middleCenter.gameObject.transform.localScale = Vector3.one * 0.9f;
	}

	protected virtual IEnumerator AnimateMPFToProperScale()
	{
		viewAnchors.middleCenter.gameObject.gameObject.transform.scaleTo(ConfigManager.Config.MasterAnimationTuner(MPF_SCALE_INTERVAL), 1.0f).easeType = GoEaseType.CubicOut;
		yield return null;
	}

	protected virtual void AnimateReelsIntoPlace()
	{
		StartCoroutine(coAnimateReelsIntoPlace());
	}

	/// <summary>
	/// The default base case. Will skip the anticipation intro and show the reels in a straightforward manner.
	/// </summary>
	/// <returns></returns>
	protected virtual IEnumerator coAnimateReelsIntoPlace()
    {
		yield return null;
		foreach (SlotReel sr in slotReels)
		{
			sr.SkipIntro();
		}
	}
    protected virtual IEnumerator ShowWinFlyoff(long totalWinnings)
    {
        if (totalWinnings > 0)
        {
            // winAmount is the total payout expressed in multiples of the per-line wager. For
            // example, 6000 won at 20 per line gives 300.
            decimal winAmount = ((decimal)totalWinnings / (decimal)popsicle.GetWagerPerLine());
            State slotsState = (State)metaData.GetState("SlotsState");

            if (slotsState != null)
            {
                long largestValue = long.MaxValue;
                int largestValueIndex = -1;
                for (int i = 0; i < slotsState.celebrationThreshHolds.Length; i++)
                {
                    // Each threshold is a multiple of the whole wager; times the payline count it is
                    // on the same per-line scale as winAmount.
                    decimal comparisonValue = (decimal)slotsState.celebrationThreshHolds[i].threshHold * NUMBER_OF_PAYLINES;
                    // This picks the smallest threshold that still lies above winAmount.
                    if (winAmount < comparisonValue && comparisonValue < largestValue)
                    {
                        largestValueIndex = i;
                        largestValue = (long)Math.Floor(comparisonValue);
                    }
                }
                // When no threshold exceeds the win, the last entry of the array is used.
                if (largestValueIndex < 0)
                {
                    largestValueIndex = slotsState.celebrationThreshHolds.Length - 1;
                }
                yield return StartCoroutine(AllPaylineLevelCelebration(slotsState.celebrationThreshHolds[largestValueIndex].level, totalWinnings));
            }
        }
        else
        {
            yield return null;
        }
    }

    protected virtual IEnumerator AllPaylineLevelCelebration(string level, long totalWinnings)
	{
		// Only the four listed level names start a celebration. Any other level string finishes
		// without any effect.
		switch (level)
		{
			case "SMALL":
				yield return StartCoroutine(EffectsManager.GetInstance<SlotsEffectsManager>().coAllPaylineWinSmall(totalWinnings, ChipMeter.instance.AddClaim(totalWinnings)));
				break;
			case "MEDIUM":
				yield return StartCoroutine(EffectsManager.GetInstance<SlotsEffectsManager>().coAllPaylineWinMedium(totalWinnings, GameName(), CurrentSpinController.IsFreeSpinMode() || CurrentSpinController.IsAutoSpinMode(), ChipMeter.instance.AddClaim(totalWinnings)));
				break;
			case "HUGE":
				yield return StartCoroutine(EffectsManager.GetInstance<SlotsEffectsManager>().coAllPaylineWinHuge(totalWinnings, GameName(), CurrentSpinController.IsFreeSpinMode() || CurrentSpinController.IsAutoSpinMode(), ChipMeter.instance.AddClaim(totalWinnings)));
				break;
			case "EPIC":
				yield return StartCoroutine(EffectsManager.GetInstance<SlotsEffectsManager>().coAllPaylineWinEpic(totalWinnings, GameName(), CurrentSpinController.IsFreeSpinMode() || CurrentSpinController.IsAutoSpinMode(), ChipMeter.instance.AddClaim(totalWinnings)));
				break;
		}
	}

	public bool CheckBlockingBonusEvents(IList<ISlotsModelComponent> bonusComponents)
	{
		foreach (ISlotsModelComponent component in bonusComponents)
		{
			if (component is SlotsBonusComponent && ((SlotsBonusComponent)component).HasTriggered())
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Called after a Expanded or Selected Wild is fully revealed.
	/// </summary>
	/// <param name="symbolObj"> Symbol Game Object that contains the particles and material color chaged to be highlighted </param>
	public virtual void HandleExpandedWildHighlight(GameObject symbolObj)
	{

	}

	public virtual void HandleBonusHighlights(ISpinResult spinResult)
	{
		CalculateOffset(spinResult);
        for (int i = 0; i < 5; i++)
        {
            for (int j = 0; j < getVisibleSymbolsPerReel(); j++)
            {
                if (IsCardBonus(spinResult.ReelsBySymbolIndex[i][j]))
                {
					Vector3 offsetVector = subviewToMainOffset + Vector3.left * 5f + Vector3.down * 50.0f;
					GameObject symbolObj = SlotReels[i].getSymbolByLocation(j);
					EffectsManager.GetInstance<SlotsEffectsManager>().CreateWildParticleEffect(symbolObj.transform.position + offsetVector);
					EffectsManager.GetInstance<SlotsEffectsManager>().HighLightSymbol(symbolObj, i, j, paylineColor, GameID, string.Empty, false);
					EffectsManager.GetInstance<SlotsEffectsManager>().BounceTargetObject(symbolObj, Vector3.zero, 1.5f, 9, 5.0f);
                }
            }
        }
    }

    //Getting the symbol objects from reels that is used for bonus(during Free Spin Accumulation)
    public List<GameObject> getAccumulatorSymbolObj(ISpinResult result)
    {
        List<GameObject> bonusObjectList = new List<GameObject>();
        try
        {
            // The offset is worked out once, from the centre symbol of reel 2, row 1. The method
            // assumes at least five reels. Any failure is swallowed and gives a partial list.
            if (subviewToMainOffset == Vector3.zero)
            {
				GameObject center = SlotReels[2].getSymbolByLocation(1);
				GameObject dialogAnchor = ViewManager.GetInstance().GetDialogAnchor();
				if (dialogAnchor != null)
				{
					subviewToMainOffset = dialogAnchor.transform.position - center.transform.position;
				}
            }

            for (int i = 0; i < 5; i++)
            {
                for (int j = 0; j < getVisibleSymbolsPerReel(); j++)
                {
                    string symbol = symbolsAtIndexPosition[result.ReelsBySymbolIndex[i][j]];
                    if (symbol == "FreeSpinBonus")
                    {
                        bonusObjectList.Add(SlotReels[i].getSymbolByLocation(j));
                    }
                }
            }
        }
        catch
        {
        }
        
        return bonusObjectList;
    }

    protected void HandleFSAccumulationHighlights(ISpinResult spinResult)
	{
		CalculateOffset(spinResult);
		// Only the fourth reel, index 3, is checked for bonus symbols.
		int i = 3;
        for (int j = 0; j < getVisibleSymbolsPerReel(); j++)
        {
            if (IsCardBonus(spinResult.ReelsBySymbolIndex[i][j]))
            {
				Vector3 offsetVector = subviewToMainOffset + Vector3.left * 5f + Vector3.down * 50.0f;
				GameObject symbolObj = SlotReels[i].getSymbolByLocation(j);
				EffectsManager.GetInstance<SlotsEffectsManager>().CreateWildParticleEffect(symbolObj.transform.position + offsetVector);
				EffectsManager.GetInstance<SlotsEffectsManager>().HighLightSymbol(symbolObj, i, j, paylineColor, GameID, string.Empty, false);
				EffectsManager.GetInstance<SlotsEffectsManager>().BounceTargetObject(symbolObj, Vector3.zero, 1.5f, 9, 5.0f);
            }
        }
    }
    #endregion

    #region Payline stuff
    protected virtual IEnumerator CyclePaylines(SpinResult spinResult)
	{
		bool loopedOnce = false;

		// Cycling needs a paying spin that is still the latest result. A stale iterator that
		// resumes after a newer spin has arrived exits here.
		if((spinResult.TotalPayout == 0L) || (mostRecentResult != spinResult))
		{
			//No paylines to cycle through, don't do anything
			yield break;
		}

		// Don't cycle paylines while a blocking bonus is in progress
		if(blockingBonusInProgress)
		{
            yield break;
		}

		// Tall symbols fade once before the loop, so each pass around the paylines does not fade
		// them again.
		FadeTallSymbol(spinResult);
		int plwIndex = 0;
		while (cyclePayLines && !Skip)
		{
			int paylineIndex = (int)spinResult.PLW[plwIndex];
			long paylinePayout = spinResult.PLW[plwIndex + 1];
			int mask = (int)spinResult.PLW[plwIndex + 2];
			List<List<int>> slotsPaylines = GameManager.GetInstance().GetMetaData().GetSlotPaylines();
			// A missing payline table or entry skips drawing and the 2 second pause. The index
			// still advances below, as long as this result is still current.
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

                            symbolsFading.Add(symbolObj);
                            coroutainer.StartCoroutine(FadeSymbol(symbolObj));
                            mask--;
                        }
                        // After this loop the mask is zero, so DrawPayline receives 0 rather than
                        // the original reel mask.
                        mask /= 2;

                    }
                    yield return coroutainer.StartCoroutine(DrawPayline(spinResult.TotalPayout, paylineIndex, paylinePayout, mask, spinResult));
                }

                yield return new WaitForSeconds(2f);
			}

			// Make sure we haven't cleared yet.
			if (mostRecentResult == spinResult)
			{
                HidePayline(paylineIndex);
                plwIndex += 3;

				if (!loopedOnce)
				{
					// loopedOnce becomes true the first time the index reaches the end of PLW,
					// which is after every payline has been shown once.
					loopedOnce = plwIndex >= spinResult.PLW.Length;
				}

				// When idle (no bonus, free spins or ongoing auto-spin) or while celebrating, loop the paylines continuously.
				// Otherwise show each payline once.

				if ((!SpinCompleteHandler.willEnterBonusGame && !CurrentSpinController.IsFreeSpinMode() && (!CurrentSpinController.IsAutoSpinMode() || CurrentSpinController.WillExitAutoSpinMode())) || celebrationsPlaying)
				{
					// The modulo wraps the index back to 0 so display loops forever. For example,
					// with 3 paylines PLW has 9 entries, and index 9 becomes 0.
					plwIndex %= spinResult.PLW.Length;
				}
				else if (loopedOnce)
				{
					// Outside the idle case, the cycle ends after one full pass. Without this the
					// index would run past PLW and throw.
					cyclePayLines = false;
				}
			}
		}

	}
    //logic for free spins count and positions of the digits.
    protected virtual IEnumerator DisplaySpinsAwarded(int freeSpinsAwarded)
    {
        string numText = freeSpinsAwarded.ToString();
        int digits = numText.Length;
		// Digit positions depend on the count's length. Three-digit counts shift Tens and Ones
		// right so the Hundreds digit has room, and one-digit counts centre Ones.
		if (digits == 3)
		{
			GameObject text = FreeSpinsText.transform.Find("Tens").gameObject;
			text.transform.localPosition = new Vector3(-0f, 0, text.transform.localPosition.z);

			text = FreeSpinsText.transform.Find("Ones").gameObject;
			text.transform.localPosition = new Vector3(109f, 0, text.transform.localPosition.z);
		}
		else if (digits == 2)
		{
			GameObject text = FreeSpinsText.transform.Find("Tens").gameObject;
			text.transform.localPosition = new Vector3(-55f, 0, text.transform.localPosition.z);

			text = FreeSpinsText.transform.Find("Ones").gameObject;
			text.transform.localPosition = new Vector3(55f, 0, text.transform.localPosition.z);
		}
		else if (digits == 1)
		{
			GameObject text = FreeSpinsText.transform.Find("Ones").gameObject;
			text.transform.localPosition = new Vector3(0f, 0, text.transform.localPosition.z);
		}

        if (digits > 2)
		{
			// Digits are read from the right: digits-1 is the ones place, digits-2 tens, digits-3
			// hundreds. Counts over 999 show only their last three digits.
			yield return StartCoroutine(DisplayDigit("Hundreds", numText[digits - 3].ToString()));
		}

		if (digits > 1)
		{
			yield return StartCoroutine(DisplayDigit("Tens", numText[digits - 2].ToString()));
		}
	
		yield return StartCoroutine(DisplayDigit("Ones", numText[digits - 1].ToString()));
	}

	protected virtual IEnumerator DisplayDigit(string prefab, string value)
	{
		GameObject numText = FreeSpinsText.transform.Find(prefab).gameObject;
		numText.SetActive(true);
		// Alpha starts at zero here so the AlphaTo call below fades the digit in from invisible.
		numText.GetComponent<Renderer>().material.SetFloat("_Alpha", 0);
		numText.GetComponent<tk2dTextMesh>().text = value;
		numText.transform.scaleTo(0.5f, 1f);

		yield return StartCoroutine(AlphaTo(numText.GetComponent<tk2dTextMesh>(), 1f, 0.5f, 0f));
	}

	public virtual IEnumerator AlphaTo(tk2dTextMesh textMesh, float final, float duration, float delay = 0f)
	{
		if (delay > 0f)
		{
			yield return new WaitForSeconds(delay);
		}
		// The fade starts from the current alpha, not zero. If the duration is zero or less the
		// loop is skipped and the final alpha is set at once.
		float startAlpha = textMesh.color.a;

		float elapsedTime = 0f;
		while (elapsedTime < duration)
		{
			textMesh.color = new Color(textMesh.color.r, textMesh.color.g, textMesh.color.b, Mathf.Lerp(startAlpha, final, elapsedTime / duration));
			elapsedTime += Time.deltaTime;
			yield return null;
		}
		textMesh.color = new Color(textMesh.color.r, textMesh.color.g, textMesh.color.b, final);
	}

	public virtual IEnumerator AlphaTo(tk2dSprite textMesh, float final, float duration, float delay = 0f)
	{
		if (delay > 0f)
		{
			yield return new WaitForSeconds(delay);
		}
		float startAlpha = textMesh.color.a;

		float elapsedTime = 0f;
		while (elapsedTime < duration)
		{
			textMesh.color = new Color(textMesh.color.r, textMesh.color.g, textMesh.color.b, Mathf.Lerp(startAlpha, final, elapsedTime / duration));
			elapsedTime += Time.deltaTime;
			yield return null;
		}
		textMesh.color = new Color(textMesh.color.r, textMesh.color.g, textMesh.color.b, final);
	}

	public virtual IEnumerator ShowFSPlaque(int freeSpinsAwarded)
	{
		if (Skip)
		{
			yield break;
		}

		SoundManager.GetInstance().PlaySoundEffect("main", SoundList.garvetra_FeatureTrigger, 0.5f);

		FreeSpinsDialog.SetActive(true);
		FreeSpinsDialog.transform.localScale = Vector3.one * 0.01f;
		FreeSpinsDialog.transform.scaleTo(0.75f, 1f);

		yield return new WaitForSeconds(1f);

		yield return StartCoroutine(DisplaySpinsAwarded(freeSpinsAwarded));

		yield return new WaitForSeconds(1f);

		FreeSpinsDialog.transform.scaleTo(.4f, 0.01f);

		yield return new WaitForSeconds(.4f);

		HideFSPlaque();
	}

	public virtual void HideFSPlaque()
	{
		if (FreeSpinsText != null)
		{
			foreach (Transform digit in FreeSpinsText.transform)
			{
				digit.transform.localScale = new Vector3(1.5f, 1.5f, 1f);
				digit.gameObject.SetActive(false);
			}
		}
		if (FreeSpinsDialog != null)
		{
			FreeSpinsDialog.SetActive(false);
		}
	}

	protected virtual string FormatPaylinePopsicleText(long totalPayout, int payline, long amount)
	{
		return "Win: " + Util.formatNumber(totalPayout) + "   Line " + (payline + 1) + " Pays: " + Util.formatNumber(amount);
	}

	protected IEnumerator DrawPayline(long totalPayout, int payline, long amount, int mask, SpinResult spinResult)
	{
		if (!popsicle.IsOpen())
		{
			popsicle.SetMessage(FormatPaylinePopsicleText(totalPayout, payline, amount));
		}
		yield return StartCoroutine(DrawPayline(payline, mask, null, spinResult as ISpinResult, true, amount));
	}

	protected IEnumerator DrawPayline(int payline, int mask, ISpinResult result, bool showParticles = true, long paylineWin = 0)
	{
		yield return StartCoroutine(DrawPayline(payline, mask, null, result, showParticles, paylineWin));
	}

	protected virtual IEnumerator DrawPayline(int payline, int mask, string suit, ISpinResult result, bool showParticles = true, long paylineWin = 0)
	{
		// Paylines are drawn only while the reels are idle. Built payline objects are cached by id
		// and reused.
		if (!CurrentSpinController.IsSpinning())
		{
			//check if we already created the payline
			IPayLine positive = null;

			foreach (IPayLine cachedPL in payLines)
			{
				if (cachedPL.payLineId == payline)
				{
					positive = cachedPL;
					break;
				}
			}

			//if it hasnt been created, we will need to create it for use
			if (positive == null)
			{
				//make a payline object to append to the spin view and place correctly
				positive = gameObject.AddComponent(payLineToUse) as IPayLine;

				positive.symbolHeight = SymbolHeight();
				positive.symbolWidth = reelSpacing;

				generatePayline(positive, payline);
				positive.reelsBySymbolIndex = result.ReelsBySymbolIndex;
				payLines.Add(positive);
			}

			positive.ShowPayLine();
		}
		yield return null;
	}

	public virtual void generatePayline(IPayLine target, int payline)
	{
		target.BuildPayLine(-53f, payline, getVisibleSymbolsPerReel(), gameViewXOffset, paylineMaterial, 0, -30);
	}

    public virtual bool IsCardBonus(int index)
	{
		string type = symbolsAtIndexPosition[index];
		if (type.Contains("Bonus"))
		{
			return true;
		}

		return false;
	}

    //works out the offset between the middle of reels and "large center" where we show big item animations.
    public void CalculateOffset(ISpinResult result)
    {
        if (SlotReels != null)
        {
            try
            {
                GameObject center = SlotReels[2].getSymbolByLocation(1);
                GameObject dialogAnchor = ViewManager.GetInstance().GetDialogAnchor();
                if (dialogAnchor != null)
				{
					subviewToMainOffset = dialogAnchor.transform.position - center.transform.position;
				}                
				// z is forced to -3 even when there is no dialog anchor, and exceptions here are
				// ignored.
				subviewToMainOffset.z = -3.0f;
            }
            catch
            {
               
            }
           
        }
    }
    #endregion

    #region Paylines path and reset colours stuff

    protected void HidePayline(int payline)
    {
        foreach (IPayLine pl in payLines)
        {
            if (pl.payLineId == payline)
            {
                pl.HidePayLine();
                break;
            }
        }
    }

    public IEnumerator StartPaylineCycle(ISpinResult spinResult)
    {
		// Payline cycling is skipped when the progressive jackpot was won on this spin.
		if (!MetaControllers.GetInstance().ProgressiveController.progressiveWonOnSpin())
		{
			cyclePayLines = true;
			CyclePaylineIE = CyclePaylines(spinResult as SpinResult);
			yield return StartCoroutine(CyclePaylineIE);
		}
    }

    public virtual void Base_SlotsSubView_KillPaylineCycle()
    {
        cyclePayLines = false;
        if (CyclePaylineIE != null )
            StopCoroutine(CyclePaylineIE);
        ClearPayLines();

        animatedSymbols.Clear();
        EffectsManager.GetInstance<SlotsEffectsManager>().PayLineEffectsCtrller.ClearEffects();

    }
    
    public virtual IEnumerator KillPaylineCycle()
    {
        // Coroutines are stopped before alpha is restored, so a running fade cannot hide a symbol
        // again after it was reset.
        coroutainer.StopAllCoroutines();
        coroutainer.StartCoroutine(FxManager.Instance.StopFXGroup("WinCelebrations"));
        coroutainer.StartCoroutine(FxManager.Instance.StopFXGroup("ReelsFX"));
        foreach (GameObject sym in symbolsFading)
        {
            if (sym.GetComponent<tk2dSprite>() != null)
            {
                tk2dSpriteUtils.AlphaTo(sym.GetComponent<tk2dSprite>(), 1);
            }
            else if (sym.GetComponent<SpriteRenderer>() != null)
            {
                UnitySpriteUtils.AlphaTo(sym.GetComponent<SpriteRenderer>(), 1);
            }

            if (sym.GetComponent<Animator>() != null)
            {
                sym.GetComponent<Animator>().Play("Idle");
            }
        }
        // The faded list is cleared after restoring, so the next spin starts with no symbols
        // tracked.
        symbolsFading.Clear();
        Base_SlotsSubView_KillPaylineCycle();
        yield return null;
    }

    //Clears the paylines
    public void ClearPayLines()
    {
        foreach (IPayLine pl in payLines)
        {
            pl.ClearPayLine();
        }
        payLines.Clear();
    }
    #endregion

    public virtual void PlayBonusGame(SlotsBonusComponent bonusGame)
    {
		// Auto-spin stops as resumable before the transition, so it can continue after the bonus
		// game.
		CurrentSpinController.StopAutoSpin(preserve: true);
		transitioningToBonusGame = true;
		EventManager.OnTransitionToBonusGame(bonusGame.GetName(), bonusGame.GetData(), ViewTransition.Type.BONUSGAME_IN);
	}

	#region Loop idle messages
	private void AppendAdditionalGenericMessages()
	{
		// The extra messages are appended to the instance list. Calling this again adds
		// duplicates.
		GenericLoopingMessages.AddRange(GetAdditionalGenericMessages());
	}

	public void LoopIdleMessages()
	{
		// Any earlier loop is stopped first so two loops never write to the popsicle at once.
		StopLoopingMessages();
		LoopIdleMessagesIE = coLoopIdleMessages();
        StartCoroutine(LoopIdleMessagesIE);
	}

	private IEnumerator LoopIdleMessagesIE = null;

    /// <summary>
    /// Every 15 seconds, update the popsicle text.
    /// If popsicle is open, show the first generic message,
    /// otherwise show a random message
    /// </summary>
    /// <returns></returns>
    private IEnumerator coLoopIdleMessages()
	{
		// This starts at the 15 second threshold, so the first message shows on the first frame
		// rather than after a wait.
		float timeElapsed = 15f;
		bool reset = true;
		while(true)
		{
			//Reset?
            if (reset)
            {
				timeElapsed = 15f;
                reset = false;
            }
			
			//15 seconds have passed, show a message
			if (timeElapsed >= 15f && popsicle != null)
			{
				if (popsicle.IsOpen())
				{
					popsicle.SetMessage(GenericLoopingMessages[0]);
				}
				else
				{
					ShowRandomMessage();
				}

				// Subtracting 15 instead of resetting to zero keeps the leftover frame time, so
				// the period does not drift.
				timeElapsed -= 15f;
			}

			//Wait and add to the count
			yield return null;
			timeElapsed += Time.deltaTime;
		}
	}

	public void StopLoopingMessages()
	{
		if (LoopIdleMessagesIE != null)
		{
			StopCoroutine(LoopIdleMessagesIE);
		}
	}

	protected virtual void ShowRandomMessage()
	{
		// Any message can be chosen, including the same one twice in a row.
		string nextMessage = GenericLoopingMessages[UnityEngine.Random.Range(0, GenericLoopingMessages.Count)];
		popsicle.SetMessage(nextMessage);
	}
	#endregion

	protected virtual IEnumerator FadeSymbol(GameObject sym)
	{
		if (sym.GetComponent<Animator>() != null)
		{
			sym.GetComponent<Animator>().Play("Animation");
		}
		else if (sym.GetComponent<tk2dSprite>() != null)
		{
			tk2dSprite cmpt = sym.GetComponent<tk2dSprite>();
			yield return coroutainer.StartCoroutine(tk2dSpriteUtils.AlphaTweenTo(cmpt, 0, 0.35f));
			yield return new WaitForSeconds(0.1f);
			yield return coroutainer.StartCoroutine(tk2dSpriteUtils.AlphaTweenTo(cmpt, 1f, 0.35f));
			yield return new WaitForSeconds(0.2f);
			yield return coroutainer.StartCoroutine(tk2dSpriteUtils.AlphaTweenTo(cmpt, 0, 0.35f));
			yield return new WaitForSeconds(0.1f);
			yield return coroutainer.StartCoroutine(tk2dSpriteUtils.AlphaTweenTo(cmpt, 1f, 0.35f));
			yield return new WaitForSeconds(0.2f);
		}
		else if (sym.GetComponent<SpriteRenderer>() != null)
		{
			SpriteRenderer cmpt = sym.GetComponent<SpriteRenderer>();
			yield return coroutainer.StartCoroutine(UnitySpriteUtils.AlphaTweenTo(cmpt, 0, 0.35f));
			yield return new WaitForSeconds(0.1f);
			yield return coroutainer.StartCoroutine(UnitySpriteUtils.AlphaTweenTo(cmpt, 1f, 0.35f));
			yield return new WaitForSeconds(0.2f);
			yield return coroutainer.StartCoroutine(UnitySpriteUtils.AlphaTweenTo(cmpt, 0, 0.35f));
			yield return new WaitForSeconds(0.1f);
			yield return coroutainer.StartCoroutine(UnitySpriteUtils.AlphaTweenTo(cmpt, 1f, 0.35f));
			yield return new WaitForSeconds(0.2f);
		}
	}

	public virtual void ToggleFreeSpins(bool freeSpins)
	{
		// mpf must have children named Normal and FreeSpins, and exactly one is shown.
		mpf.transform.Find("Normal").gameObject.SetActive(!freeSpins);
		mpf.transform.Find("FreeSpins").gameObject.SetActive(freeSpins);
	}

	public void OpenPopsicle ()
	{
		if (!popsicle.IsOpen())
		{
			popsicle.OnPopPopsicle();
		}
	}

	public Popsicle GetPopsicle()
	{
		return popsicle;
	}

	public void Update()
	{
		base.Update();
	}

	public override string GetSubviewName()
	{
		return GameName();
	}
}
