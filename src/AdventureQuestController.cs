using System;
using System.Collections.Generic;
using System.Collections;
using System.Diagnostics;
using System.Linq;
using GameEngine2;
using UnityEngine;
using DorveRo;
using DorveRo.CacheDataManager;
using DorveRo.Network.Models;

/// <summary>
/// Owns the current adventure, the accumulator it spawns and the GE1 spin and exit subscriptions;
/// Dispose destroys the accumulator and drops those subscriptions.
/// </summary>
public class AdventureQuestController:IDisposable {

	private const string ACCUMULATOR_PATH = "prefabs/Dialogs/Meta/Adventure/AdventureAccumulator";
	private const string POPUP_PATH = "prefabs/Dialogs/Meta/Adventure/PopupMessage";

	public event WagerChangedCallback OnWagerChanged;

	public delegate void WagerChangedCallback(bool isAboveMinimum);

	public bool HasInitialized { get; protected set; }
	public bool IsInReliableState{ get; protected set;  }

	private AdventureQuest _currentAdventure = null;
	public AdventureQuest CurrentAdventure {
		get { return _currentAdventure; }
		set { _currentAdventure = value; }
	}

	public AdventureQuestAccumulator AdventureAccumulator { get; protected set;}
	public TimeSpan ServerTimeDelta { get; private set; } 
	public TimeSpan ServerDeltaTimeAtStart { get; private set; }

	private System.Action<GameObject> _onPrefabLoaded = null;

	private bool _progressDialogCalledFor = false;
	private long? _numberOfPaylines = null;
	private int sideWager = 1;

	/// <summary>
	/// Write-once until cleared: later sets are ignored while a value is held, and only Dispose or
	/// leaving a GE1 machine resets it to null.
	/// </summary>
	public long? NumberOfPayLines {
		get { return _numberOfPaylines; }
		set { 
			if (!_numberOfPaylines.HasValue)
			{
				_numberOfPaylines = value;
			}
		}
	}

	//our side wager for house games
	public int SideWager {
		get { return sideWager; }
		set { sideWager = value;}
	}
		
	/// <summary>
	/// Computed on every read from the saved bet index and the line-bet unlocks, so it reflects the
	/// bet at the moment of the call.
	/// </summary>
	public long CurrentBet {
		get {return GetCurrentBet();}
		set { }
	}

	public int CurrentMinimumBet {
		get { return GetCurrentMinimumBet();}
	}

	public float AutoDismissDuration {
		get{ return GetAutoDismissDuration();}
	}

	public bool IsInViableBet {
		get { return IsCurrentBetViable();}
	}
		
	public AdventureQuestController() 
	{
		ServerDeltaTimeAtStart = TimeSpan.Zero;
		HasInitialized = false;
		IsInReliableState = true;
		_progressDialogCalledFor = false;

		if (MetaControllers.GetInstance() != null) {
			MetaControllers.GetInstance().gameObject.AddComponent<AdventureCelebration>();
		}
	}

	public void Dispose()
	{
		_currentAdventure = null;

		if (AdventureAccumulator != null) {
			UnityEngine.Object.Destroy (AdventureAccumulator.gameObject);
		}
		AdventureAccumulator = null;

		RegisterGE1Events(false);
		_numberOfPaylines = null;
		_onPrefabLoaded = null;
	}

	/// <summary>
	/// Delta is server minus local UTC; adding it to local UTC gives server time. A server ahead by
	/// 5 minutes gives +5 minutes.
	/// </summary>
	public void SetServerTime(DateTime serverTime)
	{
		DateTime clientTime = DateTime.UtcNow; //local time
        ServerTimeDelta = serverTime - clientTime;
	}

	/// <summary>
	/// Adds the masterData time to the server's time delta, in acommodation for the difference in MasterData's
	/// start time config and the CurrentAmdDateTime at load of MasterData.
	/// </summary>
	/// <param name="delta">Delta.</param>
	public void SetStartTimeDelta(TimeSpan delta)
	{
		ServerDeltaTimeAtStart = ServerTimeDelta.Add(delta);
	}

	/// <summary>
	/// Starts the adventure time "back there", before million_fold!
	/// </summary>
	/// <param name="startup">Startup.</param>
	public void StartAdventureTime(AdventureStartupDTO startup)
	{
		if (startup != null && startup.PossibleAdventureState != null
		   && HasInitialized == false)
		{
			AdventureStateDTO stateDTO = startup.PossibleAdventureState;
			_currentAdventure = new AdventureQuest(stateDTO);
			HasInitialized = true;
		}
	}

	public void UpdateAdventure(AdventureCommonDTO state)
	{
		bool isGE1 = isGE1Game();

		if (_currentAdventure != null && state != null)
		{
			if (state.PossibleNodeProgress != null)
				_currentAdventure.UpdateAdventureProgress(state.PossibleNodeProgress);

			if (state.PossibleCollect != null)
				_currentAdventure.CollectProgress(state.PossibleCollect);

			// GE1 creates a weird situation
			if (_currentAdventure.CreditsToCollect.HasValue && isGE1)
			{
				Trace.TraceInformation("Trigger Completion Dialog");
			}
		}
	}				

	/// <summary>
	/// Plays the node complete effect.
	/// </summary>
	public void PlayNodeCompleteEffect()
	{		
		if (CurrentAdventure.CreditsToCollect.HasValue)
		{						
			// Convert.ToInt32 throws OverflowException if the staged credits exceed int range.
			var credits = System.Convert.ToInt32(_currentAdventure.ConsumeStagedCredits());

			AdventureCelebration celebration = MetaControllers.GetInstance().gameObject.GetComponent<AdventureCelebration>();
			AdventureCelebrationType type = AdventureCelebrationType.StandardChipDoober;

			if (AdventureAccumulator != null) {
				celebration.StartCelebrationEffect (type, credits, AdventureAccumulator.transform.position);
			}
		}

		Trace.TraceInformation ("Completion Dialog closed");
		// Now reset the created adventure accumulator
		if (AdventureAccumulator != null) {
			AdventureAccumulator.ResetAdventureAccumulator ();
		}

		// Cleared so the accumulator bar counts trigger intervals again from zero for the next
		// node.
		CurrentAdventure.previousAmountTriggered = 0;

		int currentMinBet = CurrentMinimumBet;
		int currentBet = System.Convert.ToInt32(CurrentBet);

		bool isJackpotGoal = CurrentAdventure.IsJackpotGoal;

		// A jackpot goal with no progressive game has a minimum of -1, and the extra test keeps
		// that case from showing the message.
		bool displayMessage = (!CurrentAdventure.IsComplete) && ((!isJackpotGoal && currentBet < currentMinBet)
			|| (isJackpotGoal && currentBet < currentMinBet && currentMinBet > -1));

		if (displayMessage) {
			TriggerMinimumWagerMessage ();
		}
	}

	public void SendClaimToMainView(long chipAmount)
	{
		//we need to add a claim to the chip meter so it doesnt add in here
		ChipMeter.instance.AddClaim(chipAmount);
		TopNavController.instance.ResetMeters ();
	}

	public void RegisterPrefabLoaded(System.Action<GameObject> prefabLoadedCallback)
	{
		_onPrefabLoaded = prefabLoadedCallback;
	}

	/// <summary>
	/// Jackpot goals are compared against the progressive minimum. On a game without a progressive
	/// the bet counts as not viable, but no popup is shown. Subscribers always hear the result.
	/// </summary>
	public void TriggerMinimumWagerMessage()
	{
		bool displayMessage = false;

		string goalType = _currentAdventure.NodeProgress.GoalType.ToLowerInvariant();

		bool IsProgressiveGoal = goalType.Contains("jackpot");

		bool HasValidProgressiveGame = SlotsMetaControllers.GetInstance().SlotsProgressiveController.getGameHasProgressive(ViewManager.GetInstance().CurrentGame);

		if (IsProgressiveGoal)
		{
			if (HasValidProgressiveGame)
			{
				int currentProgBet = (int)SlotsMetaControllers.GetInstance().SlotsProgressiveController.getCurrentProgressiveMinBet();				

				displayMessage = System.Convert.ToInt32(CurrentBet) < currentProgBet;
			}
			else
			{
				displayMessage = true;
			}
		}
		else
		{			
			displayMessage = System.Convert.ToInt32(CurrentBet) < CurrentMinimumBet;
		}

		if (displayMessage)
		{
			if (IsProgressiveGoal && HasValidProgressiveGame)
			{
				DisplayAccumulatorPopup(_onPrefabLoaded);
			}
			else if (!IsProgressiveGoal)
			{
				DisplayAccumulatorPopup(_onPrefabLoaded);
			}

		}
		if (OnWagerChanged != null )
		{
			OnWagerChanged(!displayMessage);
		}
	}

	/// <summary>
	/// Runs the coroutine to completion on the spot with no frame yields; anything the asset loader
	/// returns to wait on is not awaited.
	/// </summary>
	public void DisplayAccumulatorPopup(System.Action<GameObject> prefabLoaded)
	{
		IEnumerator enumerator = DisplayAccumulatorPopupMessage(prefabLoaded);
		while (enumerator.MoveNext()) { } 
	}
							
	/// <summary>
	/// gets the time remaining for the current adventure
	/// </summary>
	/// <returns>TimeSpan</returns>
	public TimeSpan CurrentAdventureTimeLeft()
	{
		if (_currentAdventure != null)
		{
			// Measured in server time, using the delta captured at start, so a wrong local clock
			// does not shift the countdown.
			return _currentAdventure.EndDate - DateTime.UtcNow.Add(ServerDeltaTimeAtStart);
		}

		return new TimeSpan();
	}

	/// <summary>
	/// Returns the current time left, formatted appropriately, in string form.
	/// </summary>
	/// <returns>The adventure time left string.</returns>
	public string CurrentAdventureTimeLeftString()
	{
		TimeSpan timeLeft = CurrentAdventureTimeLeft();

		string timeString = string.Empty;

		if (timeLeft.Days > 1)
		{
			timeString += timeLeft.Days + " DAYS";
		}
		else if (timeLeft.Days == 1) 
		{ 
			timeString += timeLeft.Days + " DAY";
		}
		else if (timeLeft.Days == 0)
		{
			// Return hours, less than a day left
			if (timeLeft.Hours == 0)
			{
				// Return minutes, less than an hour
				if (timeLeft.Minutes == 0)
				{
					// Return seconds, less than a minute
					timeString += string.Format ("{0} SECONDS", timeLeft.Seconds.ToString ());
				}
				else
				{
					string suffix = "MINUTES";
					if (timeLeft.Minutes == 1)
					{
						suffix = "MINUTE";
					}
					timeString += string.Format ("{0} {1}", timeLeft.Minutes.ToString (), suffix);
				}					
			}
			else
			{
				string suffix = "HOURS";
				if (timeLeft.Hours == 1)
				{
					suffix = "HOUR";
				}
				timeString += string.Format ("{0} {1}", timeLeft.Hours.ToString (), suffix);
			}
		}	

		return timeString;

	}

	/// <summary>
	/// if there is an adventure, gets the art resources needed, and sets base value to trigger accumulator if needed
	/// </summary>
	/// <returns>The adventure for view.</returns>
	/// <param name="view">View.</param>
	public IEnumerator PrepareAdventureForView(SubViewController view)
	{
		if (_currentAdventure != null && !_currentAdventure.IsComplete)
		{
			if (view == null || this == null)
			{
				Trace.TraceWarning(string.Format("AdventureQuestController -- went away during PrepareQuestForView, so aborting."));
				yield break;
			}

			//we need to load the asset bundle
			if (!AssetBundleManager.DoesBundleExist(_currentAdventure.GetAssetBundleName()))
			{
				Trace.TraceWarning("There is a problem with ADVENTURE ID {0}", _currentAdventure.GetAssetBundleName());
				yield break;
			}

			yield return view.StartCoroutine(_currentAdventure.LoadAssetsForView(view));


			//we do this here sothe sprites are loaded
			int amountBeforeTriggering = System.Convert.ToInt32(CurrentAdventure.NodeProgress.GoalTarget * CurrentAdventure.UIConfig.TriggerAccumulatorBarFrequency);
			// If amountBeforeTriggering is 0 or less, no intervals are counted and the loop below
			// is skipped.
			float numberOfIntervals = amountBeforeTriggering > 0 ? (float)CurrentAdventure.NodeProgress.GoalTarget /(float) amountBeforeTriggering : 0f;

			//since the node controls the frame rate, we will get how many times to show the bar (based off points!)
			CurrentAdventure.previousAmountTriggered = 0;
			for (int i = 0; i < numberOfIntervals; i++)
			{
				int amountToCompare = i*amountBeforeTriggering;
				if (System.Convert.ToInt32(CurrentAdventure.NodeProgress.GoalAccrued) >= amountToCompare)
				{
					CurrentAdventure.previousAmountTriggered = i;
				}
			}
		}
		else
		{
			Trace.TraceInformation("NO ACTIVE ADVENTURE, BREAKING OUT");
			yield break;
		}
	}

	/// <summary>
	/// Creates an AdventureAccumulator, kicks off the MasterData & Adventure progress saving process,
	/// checks for triggers
	/// </summary>
	/// <returns>The adventure accumulator.</returns>
	/// <param name="view">View.</param>
	public IEnumerator CreateAdventureAccumulator(SlotsSubView view)
	{
		// Does nothing once the adventure has expired or the controller has left its reliable
		// state.
		if (this == null || _currentAdventure == null || !IsInReliableState || CurrentAdventureTimeLeft ().TotalSeconds <= 0)
		{
			yield break;
		}
			
		if (isGE1Game() &&  !CurrentAdventure.IsComplete)
		{
			// Only GE1 games rely on spin and exit events; they are dropped again when the player
			// leaves the machine.
			RegisterGE1Events(true);
		}
			
			//This is where you create the accumulator
			AssetBundleManager.AssetLoadedCallback<GameObject> assetLoaded = delegate(GameObject prefab)
			{
				HandleAccumulatorLoaded(prefab, view);
			};

			yield return AssetBundleManager.GetAssetFromBundle<GameObject>("main", ACCUMULATOR_PATH, assetLoaded, false, false, false, true);
	}

	/// <summary>
	/// Kickstarts either the ge1 or ge2 adventure triggering mechanism.
	/// </summary>
	public IEnumerator HandleGameResults()
	{		
		// Waits one frame so the accumulator and node progress reflect this spin before they are
		// compared.
		yield return null;
		if (this == null || AdventureAccumulator == null || _currentAdventure == null || !IsInReliableState )
		{
			yield break;
		}
			
		bool isGE1 = isGE1Game();

		int currentAccumulation = AdventureAccumulator.CurrentAccumulation;

		int progressAccumulated = System.Convert.ToInt32(_currentAdventure.NodeProgress.GoalAccrued);

		//this will keep us from deducting on reload
		if (isGE1 && progressAccumulated > currentAccumulation 
			&& _currentAdventure.HasAccumlationToDisplay(currentAccumulation) && IsInViableBet)
		{
			// Only the positive difference is passed on, so the bar never moves backward after a
			// reload.
			int accumulatedProgress = progressAccumulated - currentAccumulation;

			AdventureAccumulator.SetAccumulation(accumulatedProgress);
		}
	}
			
	private void RegisterGE1Events(bool register)
	{
		if (register)
		{
			SlotsEventManager.SpinComplete += SpinFinished;
			EventManager.GameExit += LeftSlotMachine;
		}
		else
		{
			SlotsEventManager.SpinComplete -= SpinFinished;
			EventManager.GameExit -= LeftSlotMachine;
		}
	}

	private void SpinFinished(bool isFreeSpin)
	{
		if (_currentAdventure.CreditsToCollect.HasValue && !_progressDialogCalledFor)
		{
			// The flag is raised and lowered around a synchronous call, so it only blocks re-entry
			// during ShowCompletionDialog itself.
			_progressDialogCalledFor = true;

			System.Action act = () => 
			{
				PlayNodeCompleteEffect ();					
			};

			_currentAdventure.ShowCompletionDialog(act, DialogManager.GetInstance().shouldAutoDismissDialogs);

			//we need to ensure our variable is reset to false
			_progressDialogCalledFor = false;
		}
	}

	private void LeftSlotMachine(string gameName)
	{			
		RegisterGE1Events(false);
		_numberOfPaylines = null;
	}

	private void HandleAccumulatorLoaded(GameObject accumulatorPrefab, SlotsSubView view)
	{
		AdventureAccumulator = view.InstantiateAndAnchorPrefab( accumulatorPrefab, 
			NinePointAnchor.Location.MiddleCenter, 
			new Vector3 (0, 0, -150)
		).GetComponent<AdventureQuestAccumulator>();

		AdventureAccumulator.InitWithAdventure(_currentAdventure);
	}

	private long GetCurrentBet()
	{
		if (isGE1Game())
		{
			IUnlockablesUnlockable<long> lineBetUnlocks = GameManager.GetInstance().GetLineBetUnlocks();
			// The saved bet index must be valid for the unlock list, or the indexer throws.
			int numLines = PlayerPrefs.GetInt("LastBet", 0);

			// Falls back to 30 paylines until NumberOfPayLines has been set.
			long numberOfPaylines = (_numberOfPaylines.HasValue) ? _numberOfPaylines.Value : 30L;

			// Total bet is the line bet times paylines plus side wager. For example, 100 × (30 +
			// 1) = 3100.
			long totalBet = lineBetUnlocks.Values[numLines]* (numberOfPaylines + sideWager);

			return totalBet;
		}
		else
		{
			GE2GameManager gameMgr = GE2GameManager.GetInstance();
			if ( gameMgr != null)
			{
				long numberOfPaylines = gameMgr.GameModel.GameConfiguration.GameData.NumberOfPaylines;
				int sideWagerValue = gameMgr.GameModel.GameConfiguration.GameData.SideWager;
				int numLines = PlayerPrefs.GetInt("LastBet", 0);
				List<MetaInfoUnlock> lines = gameMgr.GetLineBetUnlocks();
				long totalBet = lines[numLines].value* (numberOfPaylines + sideWagerValue);

				return totalBet;
			}

			else
				return 0;

		}
	}

	/// <summary>
	/// Returns -1 for a jackpot goal on a game with no progressive. Callers treat that value as
	/// "never viable".
	/// </summary>
	private int GetCurrentMinimumBet()
	{
		int minWager = 0;

		if (CurrentAdventure.AdventureProgress.CurrentNodeProgress != null)
		{
			minWager = CurrentAdventure.AdventureProgress.CurrentNodeProgress.MinimumWager;
		}

		bool hasProg = SlotsMetaControllers.GetInstance().SlotsProgressiveController.getGameHasProgressive(ViewManager.GetInstance().CurrentGame);

		if (CurrentAdventure.IsJackpotGoal && !hasProg)
		{
			minWager = -1; //no minimum
		}
		else if (CurrentAdventure.IsJackpotGoal && hasProg)
		{				
			minWager = (int)SlotsMetaControllers.GetInstance().SlotsProgressiveController.getCurrentProgressiveMinBet();
		}

		return minWager;
	}

	private bool IsCurrentBetViable()
	{
		long bet = CurrentBet;
		int min = CurrentMinimumBet;

		// A negative minimum means the goal cannot be progressed in this game, so no bet
		// qualifies.
		if (min < 0)
		{
			return false;
		}

		return bet >= min;
	}

	private bool isGE1Game()
	{
		GameListController gameList = CachedDataManager.Instance.GetController<GameListController>();
		GameManager gameMgr = GameManager.GetInstance();

		bool isGE1 = false;

		if ( gameMgr != null &&	gameMgr != null && !String.IsNullOrEmpty(gameMgr.GetGameName()))
		{
			GameEngine2.GameEngineCommonConfig.GameEngineVersion engineVersion = gameList.getVersionByGameName(gameMgr.GetGameName());

			isGE1 = (engineVersion == GameEngine2.GameEngineCommonConfig.GameEngineVersion.Version1);					
		}			

		return isGE1;

	}

	private float GetAutoDismissDuration()
	{
		// Example: a duration of 2 gives (2 + 0.5) × 2.25 = 5.625, or (2 + 0.5) × 3.5 = 8.75 on
		// the final node of the stage.
		int currentStageIndex = CurrentAdventure.AdventureProgress != null ? CurrentAdventure.AdventureProgress.CurrentStageIndex : 0;

		int finalNodeIndex = CurrentAdventure.UIConfig.StageConfigs [currentStageIndex].NodeConfigs.NodePositions.Count - 1;

		float repeatDelay = CurrentAdventure.UIConfig.DialogAutoDismissDuration;
		float repeatRate = CurrentAdventure.UIConfig.DialogAutoDismissDuration * 0.25f;
		//repeat delay + repeat rate sum = time, this just keeps each session open for a bit longer

		float multiplier = 2.25f;

		//extend for the last node because of a UI rush issue!
		if (!CurrentAdventure.IsComplete && CurrentAdventure.NodeProgress != null && CurrentAdventure.NodeProgress.NodeIndex == finalNodeIndex)
		{
			multiplier = 3.5f;
		}

		float autoDismiss = (repeatDelay + repeatRate) * multiplier;

		return autoDismiss;
	}

	/// <summary>
	/// Auto dismisses dialog after a certain amount of time
	/// </summary>
	public IEnumerator AutoDismissDialog(AdventureQuest currentAdventure)
	{
		float elapsedTime = 0f;

		float duration = AutoDismissDuration;

		// The auto-dismiss countdown starts only after the staged credits are consumed.
		while (CurrentAdventure.CreditsToCollect.HasValue)
		{
			yield return null;		
		}
			
		// While we're not done, increment elapsed time and yield.
		while (elapsedTime < duration)
		{
			// Time is advanced by the fixed step once per frame, so the real duration depends on
			// frame rate.
			elapsedTime += Time.fixedDeltaTime;
			yield return null;
		}

		EventManager.OnAutoDismissDialog();

		yield break;
	}
		
	private IEnumerator DisplayAccumulatorPopupMessage(System.Action<GameObject> prefabLoaded)
	{
		AssetBundleManager.AssetLoadedCallback<GameObject> assetLoaded = 
			delegate(GameObject prefab)
		{
			//Whatever needs to be done when the prefab is loaded, 
			//mainly instantiating the parent background and ready message

			prefabLoaded(prefab);
		};

		yield return AssetBundleManager.GetAssetFromBundle<GameObject>("main", POPUP_PATH, assetLoaded, false, false, false, true);
	}

	private void CheckForAutoDismiss(AdventureQuest currentAdventure)
	{
		if (DialogManager.GetInstance().shouldAutoDismissDialogs == true)
		{
			IEnumerator autoDismiss = AutoDismissDialog(currentAdventure);

			while (autoDismiss.MoveNext()) { } 
		}
	}
} // End AdventureQuestController
