using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using DorveRo.Analytics;
using DorveRo.Network.Models;
using GameEngine2;
using static GameEngine2.GameEvents;
using GameEngine2.Strategies;
using DorveRo.Analytics;

public class BingoController : MonoBehaviour{

	//Set up the Delegate type that takes a function or set of functions.
	public delegate void GameResetHandler();

	//Set up the GameReset event that can take the GameResetHandler delegate.
	public event GameResetHandler GameReset = delegate { };

	//set up the config object
   public BingoConfig Config;

	//set up the Asset Config to pull art
   public BingoAssetConfig AssetConfig;

	//set up the progress class
   public BingoCardProgress Progress;

	//set up the hopper. hopper holds all balls
   public BingoBallHopper Hopper;

	//set up the server for internet play
   public IBingoServer Server;

	//set up the object that contains all the accumulator functions
   public BingoAccumulator Accumulator;

	//set up the reel controller functions
	public BingoReelController ReelController;

	//set up a ref to the slots game that the accumulator is in.
	public SlotsSubView currentView;

	//set up a ref to the currently viewed slots game name
	public string currentActiveGame = string.Empty;

	//set up default values
	public int betLevelIndex = -1;
	public bool AutoSpinModeSet = false;
	protected string configPath = "Bingo/BingoConfig";
	public bool GameEngine2ModeActive = false;
    protected bool ShowBingoPromoDialog = true;

	protected void ResetConfig(){
		// This loads from Resources, unlike StartBingoController, which loads the config from the
		// "main" asset bundle.
		Config = Instantiate (Resources.Load (configPath)) as BingoConfig;
	}

	protected void SetAutoSpinMode(bool active){
		AutoSpinModeSet = active;
	}

	protected void SessionStarted(){
		ShowBingoPromoDialog = true;
	}

	/// <summary>
	/// This only logs analytics. A spin is reported only while bingo is active in the current view,
	/// and it counts as an auto spin when autospin is running.
	/// </summary>
	protected void SpinBICalls ()
	{
		//only say a bingo spin happened when one is active
		if (IsBingoActiveInCurrentView ()) {
			bool normalSpin = true;
			long cost = 0;
			if(currentView != null){
				cost = currentView.GetSpinCost();
				if(currentView.CurrentSpinController.IsAutoSpinMode()){
					normalSpin = false;
				}
			} else {
				// This is the game engine 2 path with no classic view. Cost is the bet at the
				// saved index times the cost to play, e.g. a bet of 100 with 25 gives 2500.
				int betIndex = PlayerPrefs.GetInt ("LastBet", 0);
				long betValue = GE2GameManager.GetInstance ().getBetAtIndex (betIndex);
				int linesPlayed = WagerController.GetCostToPlay ();
				cost = betValue * linesPlayed;

				// Any remaining auto spins mark this spin as an auto spin.
				if(GE2GameManager.GetInstance().GameModel.writableModel.GetTypedElement<int>("AutoSpinsRemaining", 0) > 0){
					normalSpin = false;
				}
			}



			if (normalSpin) {
				DorveRo.Analytics.Singleton<UniversalAnalyticsManager>.Instance.LogEventWithParameters (ConfigManager.Analytics.GetCommonTrackingEvent(TrackingCommon.Bingo_SpinManual), new Dictionary<string, string> () {
					{ "st2", currentActiveGame }, 
					{ "v", cost.ToString () }
				});
			} else {
				DorveRo.Analytics.Singleton<UniversalAnalyticsManager>.Instance.LogEventWithParameters (ConfigManager.Analytics.GetCommonTrackingEvent(TrackingCommon.Bingo_SpinAuto), new Dictionary<string, string> () {
					{ "st2", currentActiveGame }, 
					{ "v", cost.ToString () }
				});
			}
		}

	}

	//creates a bingo controller inside a slot machine scene
	public static BingoController CreateBingoController(GameObject parent)
	{
		GameObject bC = GameObjectUtils.GetChildGameObjectByName (parent, "BingoController");
		BingoController bObj = null;
		// An existing child named "BingoController" is reused only if it carries the component.
		// Otherwise a new child with the same name is created beside it.
		if (bC != null) {
			bObj = bC.GetComponent<BingoController> ();
			if (bObj == null) {
				bObj = GameObjectUtils.CreateChildObjectWithComponent<BingoCheatController> (parent, "BingoController");
			}
		} else {
			bObj = GameObjectUtils.CreateChildObjectWithComponent<BingoCheatController> (parent, "BingoController");
		}
			
		// Loading is asynchronous. Config stays null until the bundle callback runs, so
		// IsBingoEventActive reports false until then.
		bObj.StartBingoController ();
		return bObj;

	}
    public bool IsBingoEventActive
    {
        get {
            if (Config != null)
            {
                return Config.BingoActive;
            }
            else
            {
                return false;
            }
        }
    }

	/// <summary>
	/// With the fake server, bingo stays on and a new local game starts instead.
	/// </summary>
	public void StartupInfoShowsNoBingoEvent(){
		//no information from the server, so bingo is turned off
		if (!Config.UseFakeBingoServer) {
			Config.BingoActive = false;
		} else {
			InitializeNewGame ();
		}
	}

	//this is called when the game is initializing and is handling the connection from the popsicle
	public void SetBetLevelIndexHandler(int index){
		SetBetLevelIndex (index);
	}

	//sets the bet level, and shows the bingo control if the bet level is higher than the required level.
	public void SetBetLevelIndex(int index, bool playSound = true){
		// Repeating the current index does nothing, so the accumulator is told only when the level
		// changes.
		if (betLevelIndex != index) {
			betLevelIndex = index;
			// Indexes below MinBetLevel, including -1 after leaving a game, switch the bingo bet
			// state off.
			if (betLevelIndex < Config.MinBetLevel) {
				if (Accumulator != null) {
					Accumulator.BingoBetLevel (false, playSound);
				}

			} else {
				if (Accumulator != null) {
					Accumulator.BingoBetLevel (true, playSound);
				}

			}

		}

	}

	public bool ShouldShowAccumulatorBetMesage()
	{
		if (currentView == null)
			return false;
		return !currentView.CurrentSpinController.IsFreeSpinMode();
	}
		
	public void UpdateBingoState(){
		if (Accumulator != null) {
			Accumulator.UpdateAccumulatorState ();
		}
	}

	public bool IsBingoActiveInCurrentView(){
		// All three must hold: a game is open, the event is on, and an accumulator exists.
		return (currentActiveGame != string.Empty && IsBingoEventActive && Accumulator != null);
	}

	public bool IsBingoEventActiveForGame(string gameName){
		bool isInGameList = false;
		foreach (string gameID in Config.ActiveGameIDs) {
			// Game IDs are compared without regard to case.
			if (gameID.ToLower () == gameName.ToLower ()) {
				isInGameList = true;
				break;
			}
		}
		// Being listed is not enough; the event must also be on and not past its end time.
		return IsBingoEventActive && isInGameList && !IsBingoEventOver ();
	}

	public void StartBingoController(){
        AssetBundleManager.GetAssetFromBundle("main", "prefabs/Meta/Bingo/BingoConfig", delegate(BingoConfig prefab)
        {
            Config = Instantiate(prefab);

            if (Config.UseFakeBingoServer)
            {
                Server = new BingoFakeServer(this);
                // Generate a test card to give a deterministic set of hits
                BingoCard card = BingoCard.GenerateTestCard();
                // Only a full card of 25 entries from the config replaces the generated test card.
                if (Config.BingoTestCard.Count == 25)
                {
                    // use the test card from the config when it holds a full card
                    card = new BingoCard(Config.BingoTestCard);
                }
                Progress = new BingoCardProgress(card);
                if (Config.BallListToTest.Count > 0)
                {
                    Hopper = new BingoBallHopper(this, Config.BallListToTest);
                }
                else
                {
                    Hopper = new BingoBallHopper(this);
                }
            }
            else
            {
                Hopper = new BingoBallHopper(this);
                Server = new BingoServer(this);
            }
            ReelController = new BingoReelController(this);
            // These subscriptions are made each time the config loads, so starting the controller
            // twice registers the handlers twice.
            SlotsEventManager.AutoSpinSet += SetAutoSpinMode;
            EventManager.BetIndexSet += SetBetLevelIndexHandler; 
            EventManager.AccountAuthenticated += SessionStarted;
        } );

	}



	public void ResetGame()
	{
		Hopper.ResetHopper ();
		if (Config.UseFakeBingoServer) {
			Progress = new BingoCardProgress (BingoCard.GenerateTestCard ());
			if (Accumulator != null) {
				Accumulator.UpdateAccumulatorState ();
			}
			SetBetLevelIndex (betLevelIndex, false);
			GameReset ();
		} else {
			//get the new progress from this call...
			Server.InitializeNewGame (delegate() { 
				if (Accumulator != null) {
					Accumulator.UpdateAccumulatorState ();
				}
				SetBetLevelIndex (betLevelIndex, false);
				GameReset ();
			});
		}
	}

	public void FinishBingoPlayFlow(){
		// A loss is shown and logged only when the hopper can be released and the config allows
		// losing.
		if (Hopper.CanReleaseHopper () && Config.PlayersCanLose) {
			Dialog dialog = DialogManager.GetInstance ().ShowDialog (AssetConfig.BingoProgressDialog, DialogManager.DialogTagEnum.None);
			BingoProgressDialog progDialog = dialog as BingoProgressDialog;
			progDialog.SetupProgressDialog (this, false);
			DorveRo.Analytics.Singleton<UniversalAnalyticsManager>.Instance.LogEvent(ConfigManager.Analytics.GetCommonTrackingEvent(TrackingCommon.Bingo_ResultLose));
		}
	}

	public void ShowBingoProgressDialog()
	{
		Dialog dialog = DialogManager.GetInstance ().ShowDialog (AssetConfig.BingoProgressDialog, DialogManager.DialogTagEnum.None);
		BingoProgressDialog progDialog = dialog as BingoProgressDialog;
		progDialog.SetupProgressDialog (this, false);
	}

    public void ShowBingoAvailableDialog()
    {
        if (!IsBingoEventOver() && ShowBingoPromoDialog)
        {
            if (Config.PromoSetting.ToLower().Equals("single"))
            {
                // Single mode always promotes the first active game ID, so the list must not be
                // empty.
                AssetBundleManager.GetAssetFromBundle(ConfigManager.Config.GetBundleForGameCard(Config.ActiveGameIDs[0]), "slotsgamecarddata", delegate (SlotsGameCardData cardData)
                {
                    // The bundle arrives later, so the dialog is shown only if the Games subview
                    // is still loaded by then.
                    if (ViewManager.GetInstance().GetViewController().IsSubViewCurrentlyLoaded("Games"))
                    {
                        Dialog dialog = DialogManager.GetInstance().ShowDialog(Config.BingoPromoDialog, DialogManager.DialogTagEnum.None);
                        BingoAvailableDialog availableDialog = dialog as BingoAvailableDialog;
                        GameObject bgSprite = new GameObject();
                        SpriteRenderer bgRender= bgSprite.AddComponent<SpriteRenderer>();
                        bgRender.sprite = cardData.foregroundTexture;
                        bgSprite = new GameObject();
                        SpriteRenderer logoRender = bgSprite.AddComponent<SpriteRenderer>();
                        logoRender.sprite = cardData.LogoTexture;
                        availableDialog.SetupDialog(Config.ActiveGameIDs[0], bgRender, logoRender, cardData);
                        availableDialog.SetOnCloseButtonPressedEvent(delegate (BaseButton button)
                        {
                            // Closing the dialog hides the promo until SessionStarted sets the
                            // flag again on the next authentication.
                            ShowBingoPromoDialog = false;
                            DorveRo.Analytics.Singleton<UniversalAnalyticsManager>.Instance.LogEventWithParameters(ConfigManager.Analytics.GetCommonTrackingEvent(TrackingCommon.Bingo_PromoView),
                                new Dictionary<string, string>
                                {
                                { "st2", "Games_Blocker_Bingo_" + Config.ActiveGameIDs[0]}
                                },
                                new Dictionary<string, string> { {"Bingo_Blocker", "close"} });
                        });
                    }
                }, true, false, true, true);
            }
            else if (Config.PromoSetting.ToLower().Equals("all"))
            {
                Dialog dialog = DialogManager.GetInstance().ShowDialog(Config.BingoPromoDialog, DialogManager.DialogTagEnum.None);
                BingoAvailableDialog availableDialog = dialog as BingoAvailableDialog;
                availableDialog.SetupDialogForAll();
                availableDialog.SetOnCloseButtonPressedEvent(delegate (BaseButton button)
                {
                    ShowBingoPromoDialog = false;
                    DorveRo.Analytics.Singleton<UniversalAnalyticsManager>.Instance.LogEventWithParameters(ConfigManager.Analytics.GetCommonTrackingEvent(TrackingCommon.Bingo_PromoView),
                                new Dictionary<string, string>
                                {
                                { "st2", "Games_Blocker_Bingo_" + Config.ActiveGameIDs[0]}
                                },
                                new Dictionary<string, string> { { "Bingo_Blocker_All", "close" } });
                });
            }
        }
    }

	public void ShowBingoHelpDialog()
	{
		Dialog dialog = DialogManager.GetInstance().ShowDialog(AssetConfig.BingoProgressDialog, DialogManager.DialogTagEnum.None);
		BingoProgressDialog progDialog = dialog as BingoProgressDialog;
		progDialog.SetupProgressDialog(this, true);

	}

	/// <summary>
	/// regardless of whether or not the accumulator exists, create or destroy it as necessary.
	/// </summary>
	/// <returns>The bingo accumulator.</returns>
	public IEnumerator CreateBingoAccumulator(SlotsSubView view)
	{
		//if bingo active for game, then create the accumulator
		if(IsBingoEventActiveForGame(view.GameID))
		{
			//set the current view to know what we've loaded.
			currentView = view;

			GameObject prefab = AssetConfig.BingoAccumulator;
			Accumulator = view.InstantiateAndAnchorPrefab(prefab, NinePointAnchor.Location.MiddleCenter, new Vector3(0f,0f,-150f)).GetComponent<BingoAccumulator>();
			Accumulator.SetupBingoAccumulator(this);

			EventManager.UnlockViewHandler unlockHandler = null;
			// The handler is declared as null first so the lambda can remove itself. It runs on
			// the first view unlock only.
			unlockHandler = () => {
				// A missing key reads as 0, so the help dialog is shown once per install and the
				// flag is stored before showing it.
				if (PlayerPrefs.GetInt ("BINGO_HELP_FTUE") == 0) {
					PlayerPrefs.SetInt ("BINGO_HELP_FTUE", 1);
					// Invoke resolves the method by its name after a 2 second delay, so renaming
					// ShowBingoHelpDialog breaks this silently.
					Invoke ("ShowBingoHelpDialog", 2f);
				} else if (Hopper.CanReleaseHopper () && Config.PlayersCanLose) {
					Invoke("ShowBingoProgressDialog", 2f);
				}
				EventManager.UnlockView -= unlockHandler;
			};
			EventManager.UnlockView += unlockHandler;
			// This puts the accumulator in the classic view's side bar. The game engine 2 path
			// anchors it directly instead.
			view.metaSideBarController.AddSideItem<MetaHUDItem> (Accumulator.gameObject, "bingoAccum", null, false);
			Accumulator.viewInitComplete = true;
		}
		else
		{
			//else destroy it as it's for a different game.
			if (Accumulator != null) {
				Destroy (Accumulator.gameObject);
				Accumulator = null;
			}
		}

		// Nothing here waits, so the whole body runs in the first step of the coroutine.
		yield break;
	}

	// Event handler for change wager complete
	protected void Handle_CHANGE_WAGER_COMPLETE(object eventData) {
		// It is a better idea to use a GameEvent object rather than setting the type in the event data itself
		if (eventData.GetType() == typeof(int ))
		{
			int betIndex = (int)eventData;
			SetBetLevelIndex (betIndex);
		}
	}

	// Event handler for leave game
	protected void Handle_LEAVE_GAME(object eventData) {
		PrepareBingoControllerForLeavingSlotsGameView (false);
	}

	//listens for the accumulator to be shown by an anchoring strategy.
	public IEnumerator CreateBingoAccumulatorForGE2(AttachToAnchorStrategy strat)
	{
		//get the current game running, and it's game engine 2 status
		currentActiveGame = GE2GameManager.GetInstance ().GameName;
		GameEngine2ModeActive = true;

		// We are assuming here that these are a core events list
		GE2GameManager.GetInstance ().Events.RegisterEvent (CoreEvents.CHANGE_WAGER_COMPLETE, Handle_CHANGE_WAGER_COMPLETE);
		GE2GameManager.GetInstance ().Events.RegisterEvent (CoreEvents.LEAVE_GAME, Handle_LEAVE_GAME);
		// This waits for the preparation so AssetConfig is loaded before the accumulator prefab is
		// read below.
		yield return StartCoroutine (PrepareBingoControllerForSlotsGameView (currentActiveGame));

		//if bingo active for game, then create the accumulator
		if(IsBingoEventActiveForGame(currentActiveGame))
		{

			GameObject prefab = AssetConfig.BingoAccumulator;
			// Enum.Parse throws if AnchorLocation is not a NinePointAnchor.Location name.
			Accumulator = GameObjectUtilities.InstantiateAndAnchorGameObjectFromPrefab(prefab,(NinePointAnchor.Location)Enum.Parse(typeof(NinePointAnchor.Location), strat.AnchorLocation), strat.Offset).GetComponent<BingoAccumulator>();
			Accumulator.SetupBingoAccumulator(this);

			EventManager.UnlockViewHandler unlockHandler = null;
			unlockHandler = () => {
				if (PlayerPrefs.GetInt ("BINGO_HELP_FTUE") == 0) {
					PlayerPrefs.SetInt ("BINGO_HELP_FTUE", 1);
					Invoke ("ShowBingoHelpDialog", 2f);
				} else if (Hopper.CanReleaseHopper () && Config.PlayersCanLose) {
					Invoke("ShowBingoProgressDialog", 2f);
				}
				EventManager.UnlockView -= unlockHandler;
			};
			EventManager.UnlockView += unlockHandler;
		}
		else
		{
			//else destroy it as it's for a different game.
			if (Accumulator != null) {
				Destroy (Accumulator.gameObject);
				Accumulator = null;
			}
		}

		yield break;
	}

	/// <summary>
	/// Prepares the bingo controller for the slots game view. Starts downloading/downloads and loads asset config.
	/// </summary>
	/// <returns>The bingo controller for slots game view.</returns>
	/// <param name="gameID">Game I.</param>
	public IEnumerator PrepareBingoControllerForSlotsGameView(string gameID)
	{
		if (IsBingoEventActiveForGame (gameID)) {
			//set the current game, and tell the reel controller to handle reel 1
			currentActiveGame = gameID;
			ReelController.ReelControllerActive = true;

			// This starts a download only when the bundle is neither cached nor already
			// downloading.
			if (!IsBingoBundleDownloaded() && AssetBundleManager.IsBundleDownloading (GetAssetBundleName())) {
				PSLog.Log ("PrepareBingoControllerForSlotsGameView - Bingo not downloaded yet, but is currently downloading.");
			} else if (!IsBingoBundleDownloaded() && !AssetBundleManager.IsBundleDownloading (GetAssetBundleName())) {
				PSLog.Log ("PrepareBingoControllerForSlotsGameView - Bingo not downloaded yet, initiating download.");
				AssetBundleManager.StartBundleDownloadIfRequired (GetAssetBundleName(), loadAfterDownload: false, persistent: false, bypassQueue: false);
			}

			if (!IsBingoBundleDownloaded() && AssetBundleManager.IsBundleDownloading (GetAssetBundleName()) ) {
				// This polls one frame at a time until the bundle is cached.
				while (!IsBingoBundleDownloaded()) {
					yield return null;
				} 
				PSLog.Log ("PrepareBingoControllerForSlotsGameView - Bingo Asset Downloaded!");
			}

			yield return AssetBundleManager.GetAssetFromBundle<BingoAssetConfig>(GetAssetBundleName(), "BingoAssetConfig", delegate(BingoAssetConfig config)
			{
				// A null result keeps any AssetConfig loaded earlier.
				if (config != null) {
					AssetConfig = config;
				}
			}, true, false, true, true);
		}
	}

	/// <summary>
	/// cleanup once the play view has exited. Removes the bingo accumulator if neccessary.
	/// </summary>
	public void PrepareBingoControllerForLeavingSlotsGameView(bool destroyAccum = true)
	{
		//reset the currentGame name
		currentActiveGame = string.Empty;
		GameEngine2ModeActive = false;
		currentView = null;
		ReelController.ReelControllerActive = false;
		//destroy the accumulator if not done already
		if (Accumulator != null && destroyAccum) {
			Destroy (Accumulator.gameObject);
		}
		// The reference is cleared even when destroyAccum is false, as on the game engine 2 leave
		// event.
		Accumulator = null;
		//set the bet index.
		SetBetLevelIndex(-1, false);
		AutoSpinModeSet = false;

		// Unregister all events
		GE2GameManager.GetInstance ().Events.UnRegisterAll (this);
	}

	/// <summary>
	/// sets the bet level flag, based off what was the last bet set on the C# popsicle state machine
	/// </summary>
	public void SetCurrentGameBetIndexFromPopsicleState()
	{
		if(currentView != null)
		{
			SetBetLevelIndex (currentView.GetPopsicle ().GetCurrentBetLineIndex (), false);
		} else if (currentActiveGame != string.Empty) { // Most likely GE2
			SetBetLevelIndex (WagerController.GetWagerPerLineIndex(), false);
		}
	}

	//Adds to a tracked amount of how much was bet while bingo was active.
	public void AddQualifiedBet(long amount, string gameName)
	{
		// Only the fake server tracks qualified bets. Bets are counted only for the game currently
		// open.
		if (IsBingoEventActiveForGame (gameName) && currentActiveGame == gameName) {
			if (Config.UseFakeBingoServer) {
				((BingoFakeServer)Server).AddQualifiedBet (amount);
			}
		}
	}

	/// <summary>
	/// Gets the current total prize, as an INT!! This is for previewing purposes only. DO NOT USE INT TO DETERMINE PRIZE AWARDS.
	/// </summary>
	/// <returns>The current prize value.</returns>
	public int GetCurrentPrizeValue()
	{
		// This truncates toward zero, e.g. 1234.99 becomes 1234. Values outside the int range do
		// not survive the cast.
		return (int)Math.Truncate(Server.GetEstimatePrizeAmount ());
	}

	/// <summary>
	/// Gets the exact prize value. Decimal repressents a decimal number, and should be able to handle more than the bingo type allows.
	/// </summary>
	/// <returns>The exact prize value.</returns>
	public decimal GetExactPrizeValue()
	{
		return Server.GetEstimatePrizeAmount();
	}

	//a function that takes the result of a spin and alters the bingo state.
	public void SpinResult(BingoPerSpinState spinResult)
	{
		Server.UpdateBingoServerStateAfterSpin (spinResult);
		if (ReelController != null) {
			ReelController.ResetForSpin ();
		}
		if (currentActiveGame != string.Empty && IsBingoEventActiveForGame(currentActiveGame)) {
			int nextBingoBall = Server.GetNextBingoBall ();
			// -1 means the server has no ball for this spin, so the hopper and reel symbol stay
			// unchanged.
			if (nextBingoBall != -1) {
				Hopper.AddBall(nextBingoBall);
				ReelController.BingoBallSymbolShouldBeShown = true;
			}
			SpinBICalls();
		}
	}

	public void InitializeNewGame(System.Action callback = null)
	{
		Server.InitializeNewGame (callback);
	}

	//a function to call when bingo event ends or total pools moneys.
	public List<int> PlayBingo(out BingoCardProgress currentProgress){
		// This drains every ball in the hopper.
		List<int> balls = Hopper.GetNextXBalls(Hopper.GetHopperCount());
		// The snapshot is taken before marking, so the caller receives the card as it was before
		// these balls.
		currentProgress = new BingoCardProgress (Progress);

		foreach (int ball in balls) {
			Progress.MarkBallOnCard (ball);
		}

		return balls;
	}

	//is used outside this class to determine if it's safe to use strict Bingo Rules.
	public bool IsBingoEventOver(){
		// An inactive event counts as over. An active one is over once no time is left, including
		// a negative time.
		return !IsBingoEventActive || (IsBingoEventActive && Server.GetEventTimeLeft().TotalSeconds <= 0);
	}

	//string representation of the time left in the bingo event
	public string CurrentEventTimeLeftString()
	{
		TimeSpan timeLeft = Server.GetEventTimeLeft();
		string timeLeftString = string.Empty;
		// Only the largest unit is shown, e.g. 2 days 5 hours gives "2 DAYS", 1 hour 30 minutes
		// gives "1 HOUR", and 45 seconds gives "45 SECONDS". A negative day count gives an empty
		// string.
		if(timeLeft.Days > 1)
		{
			timeLeftString += timeLeft.Days + " DAYS";
		}else if (timeLeft.Days == 1)
		{
			timeLeftString += timeLeft.Days + " DAY";
		} else if (timeLeft.Days == 0) {
			if (timeLeft.Hours == 0) {
				if (timeLeft.Minutes == 0) {
					timeLeftString += string.Format ("{0} SECONDS", timeLeft.Seconds.ToString ());
				} else {
					string mins = "MINUTES";
					if (timeLeft.Minutes == 1) {
						mins = "MINUTE";
					}
					timeLeftString += string.Format ("{0} {1}", timeLeft.Minutes.ToString (), mins);
				}
			} else {
				string hours = "HOURS";
				if (timeLeft.Hours == 1) {
					hours = "HOUR";
				}
				timeLeftString += string.Format ("{0} {1}", timeLeft.Hours.ToString (), hours);
			}
		}
		return timeLeftString;
	}

	/// <summary>
	/// gets the name of thie bingo bundle
	/// </summary>
	/// <returns>The asset bundle name.</returns>
	public string GetAssetBundleName()
	{
		return "_games/bingo";
	}

	/// <summary>
	/// returns whether or not the bundle is cached already. (usually once the app has been opened once it will be cached.)
	/// </summary>
	/// <returns><c>true</c>, if bingo bundle downloaded was ised, <c>false</c> otherwise.</returns>
	private bool IsBingoBundleDownloaded()
	{
		return AssetBundleManager.IsBundleCached (GetAssetBundleName());
	}

	//start the reel controller to run the end of spin code.
	//code will be used to override classics end of spin for drum control
	public Coroutine StartReelControllerEndOfSpin(SlotsSpinController spinCtrl)
	{
		if (Accumulator == null)
			return null;

		// The coroutine runs on the accumulator, so it stops when the accumulator is destroyed.
		return Accumulator.StartCoroutine(ReelController.ProcessEndOfSpin(spinCtrl));
	}

	/// <summary>
	/// local helper method to check if in free game mode
	/// for game engine or classic
	/// </summary>
	public bool IsSlotInFreeGameMode()
	{
		// The classic view's spin controller decides when one is open.
		if(currentView != null && currentActiveGame != string.Empty)
		{
			return currentView.CurrentSpinController.IsFreeSpinMode();
		} else if (currentActiveGame != string.Empty) {
			// Otherwise the game engine 2 model decides: any nonzero free spin count means free
			// game mode.
			return !(GE2GameManager.GetInstance().GameModel.writableModel.GetTypedElement<int>("FreeSpinsRemaining",0) == 0);
		}
		return false;
	}
}
