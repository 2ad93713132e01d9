using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DorveRo.Network;

namespace DorveRo.MyVegas.Mobile.Meta.Progressive
{
	
	/// <summary>
	/// Holds per-game jackpot data keyed by game id, the current bet level and the queued local and
	/// remote wins. An empty currentGameId means no progressive game is active.
	/// </summary>
	public class ProgressiveController : MonoBehaviour
	{
		public bool														isEnabled;
		protected Models.ProgressiveDataModel							parsedProgressiveData;
		protected string												previousGameId = string.Empty;
		protected string												currentGameId; //Current GameId 
		protected List<int>												symbolIndices;
		private ProgressiveContainerController							ProgressiveContainer;
		protected int 													numLines = 30;
		protected int 													symbolSize = 300;
		protected float 												symbolSizeWidth = 1.0f;
		protected List<long>											betLevels;
		protected int													currentBetLevel;
		protected bool													hasSpun;
		protected bool													isSpinning;
		protected bool													firstEntry;

		//PROGRESSIVE COUNT UP VARIABLES
		protected decimal												cachedBalance;
		protected decimal												cachedProgressiveValue;
		/// <summary>
		/// Lower and upper clamps for the shown amount, as fractions of the real balance. With a
		/// balance of 1,000,000 the shown value stays between 800,000 and 1,050,000.
		/// </summary>
		protected decimal												BoundLowerPercentage = .8m;
		protected decimal												BoundHigherPercentage = 1.05m;
		/// <summary>
		/// Fraction of the remaining gap closed per second. At 60 fps with a gap of 100,000, each
		/// frame adds about 100,000 * 0.0167 * 0.027, roughly 45.
		/// </summary>
		protected decimal												CounterChangeRate = .027m; //Higher this is, the faster it will get to the correct value. Don't put it too high or it'll snap still.

		//PROGRESSIVE WIN CELEBRATION
		public bool														shouldShowProgressiveSymbols;
		protected List<long>											WinEventValues;
		protected List<RemoteWinData>									RemoteWinEvents;
		public class RemoteWinData
		{
			public long?	facebookId;
			public long		Amount;
			
			public RemoteWinData(long? fbid, long amt)
			{
				facebookId = fbid;
				Amount = amt;
			}
		}
		protected bool													didWinProgressive;
		
		//LEVEL VARIABLES
		public ProgressiveLevelData										progressiveLevelData;

		//GAME DATA
		public ProgressiveGameData										progressiveGameData;

		//Keeps track of which gameplay view we are in, if any.
		public SlotsSubView												CurrentSlotsSubView;

		#region Controller Setup methods

		/// <summary>
		/// Must run before any other method, because the lists it creates are used without null
		/// checks elsewhere.
		/// </summary>
		public virtual void SetupProgressiveController()
		{
			parsedProgressiveData = new Models.ProgressiveDataModel();
			parsedProgressiveData.GameJackpots = new Dictionary<string, Models.ProgressiveDataModelElement> ();
			betLevels = new List<long>();
			symbolIndices = new List<int>();
			WinEventValues = new List<long>();
			RemoteWinEvents = new List<RemoteWinData>();
			currentGameId = string.Empty;
		}
		
		/// <summary>
		/// Games with no jackpot entry clear all progressive state, so getProgressiveActiveOnGame
		/// returns false for them.
		/// </summary>
		public virtual void SetupControllerForGame (string gameId, int numberOfPaylines, int symbolSize, float symbolWidthMult = 1)
		{
			SpinButtonBase.COLOR_NORMAL = new Color (Util.col (126), Util.col (255), Util.col (0));

			if (getGameHasProgressive (gameId)) {
				//Set GameId to gameId
				currentGameId = gameId;

				//Set # Pay lines based on game
				numLines = numberOfPaylines;

				//Set Symbol size in case we need it later
				this.symbolSize = symbolSize;

				//Reset Progressive values
				hasSpun = false;

				//Grab the progressive current value for count up
				if(parsedProgressiveData != null 
				   && parsedProgressiveData.GameJackpots != null 
				   && parsedProgressiveData.GameJackpots.ContainsKey(currentGameId))
				{
					// cachedBalance is the count-up target and cachedProgressiveValue is the
					// counter. Both start from the stored values so the count does not begin from
					// zero.
					cachedBalance = parsedProgressiveData.GameJackpots[currentGameId].Balance;
					cachedProgressiveValue = parsedProgressiveData.GameJackpots[currentGameId].DisplayedBalance;
				}
				
				// Any game change clears previousGameId. Re-entering the same game leaves it as it
				// is.
				if (previousGameId != gameId) {
					previousGameId = string.Empty;
				}
			} else {
				hasSpun = false;
				currentGameId = string.Empty;
				previousGameId = string.Empty;
				didWinProgressive = false;
			}
		}
		
		public virtual void SetupControllerForMenu()
		{
			hasSpun = false;
			currentGameId = string.Empty;
			previousGameId = string.Empty;
			didWinProgressive = false;

			firstEntry = true;
			SpinButtonBase.COLOR_NORMAL = new Color (Util.col (126), Util.col (255), Util.col (0));
		}
		
		//Container
		public virtual ProgressiveContainerController getProgressiveContainer()
		{
			return ProgressiveContainer;
		}

		public virtual GameObject getProgressiveContainerGameObject()
		{
			ProgressiveContainerController containerController = getProgressiveContainer();

			if (containerController != null)
			{
				return containerController.gameObject;
			}

			return null;
		}

		//Container
		public virtual void setProgressiveContainer(ProgressiveContainerController value)
		{
			ProgressiveContainer = value;
		}
		#endregion
		
		#region Data and Query Methods
		
		//Get the progressive value given a game id
		public virtual long getProgressiveValue(string GameId)
		{
			if (isEnabled)
			{
				if( parsedProgressiveData != null
				    && parsedProgressiveData.GameJackpots != null 
				    && parsedProgressiveData.GameJackpots.ContainsKey(GameId) )
				{
					return (long)parsedProgressiveData.GameJackpots[GameId].DisplayedBalance;
				}
				else 
				{
					PSLog.LogWarning("Progressive for GameId:" + GameId + " Could not be found (Attempt to retrieve progressive value)");
					return 0;
				}
			}
			else
			{
				return 0;
			}
		}
		
		//Get the progressive value given a game id
		public virtual long getProgressiveActualValue(string GameId)
		{
			if (isEnabled)
			{
				if( parsedProgressiveData != null
				    && parsedProgressiveData.GameJackpots != null 
				    && parsedProgressiveData.GameJackpots.ContainsKey(GameId) )
				{
					return parsedProgressiveData.GameJackpots[GameId].Balance;
				}
				else 
				{
					PSLog.LogWarning("Progressive for GameId:" + GameId + " Could not be found (Attempt to retrieve progressive value)");
					return 0;
				}
			}
			else
			{
				return 0;
			}
		}
		
		//Get the progressive value for the current game id
		public virtual long getCurrentProgressiveValue()
		{
			// Returns the animated display value, not the real balance. 0 means disabled or
			// unknown.
			if (isEnabled
			    && parsedProgressiveData != null 
			    && parsedProgressiveData.GameJackpots != null 
			    && parsedProgressiveData.GameJackpots.ContainsKey(currentGameId) )
			{
				return (long)parsedProgressiveData.GameJackpots[currentGameId].DisplayedBalance;
			}
			else 
			{
				return 0;
			}
		}
		
		//Gets the maximum progressive amount for all the game
		public virtual string getMaximumProgressiveValue()
		{
			if( isEnabled
			   && parsedProgressiveData != null
			   && parsedProgressiveData.GameJackpots != null )
			{
				long maxJackpotBalance = 0L;
				string maxJackpotGameId = string.Empty;
				// Games with a balance of 0 or less are never chosen. If every game is like that,
				// the result is an empty string.
				foreach(KeyValuePair<string, Models.ProgressiveDataModelElement> jackpot in parsedProgressiveData.GameJackpots)
				{
					//Finds the max progressive game, essetntially
					if (jackpot.Value.Balance > maxJackpotBalance)
					{
						maxJackpotBalance = ((object)jackpot.Value.Balance).AsLong();
						maxJackpotGameId = jackpot.Key;
					}
				}
				
				return maxJackpotGameId;
			}
			else
			{
				return string.Empty;
			}
		}
		
		//Get the progressive disabled flag for a give game Id
		public virtual bool getProgressiveDisabled(string GameId)
		{
			if (isEnabled)
			{
				if( parsedProgressiveData != null
				    && parsedProgressiveData.GameJackpots != null 
				    && parsedProgressiveData.GameJackpots.ContainsKey(GameId) )
				{
					return parsedProgressiveData.GameJackpots[GameId].Disabled;
				}
				else 
				{
					PSLog.LogWarning("Progressive for GameId:" + GameId + " Could not be found (Attempt to deterime if disabled)");
					// An unknown game counts as disabled, so callers fail closed.
					return true;
				}
			}
			else
			{
				return true;
			}
		}
		
		//Grab the minimum bet for a given progressive
		public virtual long getProgressiveMinBet(string GameId)
		{
			if (isEnabled)
			{
				if( parsedProgressiveData != null
				    && parsedProgressiveData.GameJackpots != null 
				    && parsedProgressiveData.GameJackpots.ContainsKey(GameId) )
				{
					// This is the total bet across all lines. A min line bet of 100 with 30 lines
					// gives 3,000. numLines is whatever the last game set up.
					return parsedProgressiveData.GameJackpots[GameId].MinLineBet * numLines;
				}
				else 
				{
					PSLog.LogWarning("Progressive for GameId:" + GameId + " Could not be found (Attempt to retrieve progressive value)");
					return 0;
				}
			}
			else
			{
				return 0;
			}
		}

		//Grab the unlock bet level for a given progressive and the current game
		public virtual int getProgressiveUnlockLevel(string GameId)
		{
			if (isEnabled
			    && parsedProgressiveData != null
			    && parsedProgressiveData.GameJackpots != null 
			    && parsedProgressiveData.GameJackpots.ContainsKey(GameId) )
			{
				long minBet = parsedProgressiveData.GameJackpots[GameId].MinLineBet;
				
				IUnlockablesUnlockable<long> unlocks = GameManager.GetInstance().GetLineBetUnlocks();
				
				// Takes the first unlock whose value reaches the minimum. This assumes the unlock
				// list is sorted by ascending level. int.MaxValue means it can never be reached.
				for(int i = 0; i < unlocks.LevelsUnlocked.Count; i++)
				{
					long reward = unlocks.Values[i];
					int unlockLvl = unlocks.LevelsUnlocked[i];

					if (reward >= minBet)
					{
						return unlockLvl;
					}
				}
				
				return int.MaxValue;
			}
			else
			{
				return int.MaxValue;
			}
		}
		
		//Grab the progressive data for the current game id
		public Models.ProgressiveDataModelElement GetProgressiveDataModelElementForCurrentGame()
		{
			if (isEnabled
			    && parsedProgressiveData != null 
			    && parsedProgressiveData.GameJackpots != null 
			    && parsedProgressiveData.GameJackpots.ContainsKey(currentGameId) )
			{
				return parsedProgressiveData.GameJackpots[currentGameId];
			}

			return null;
		}
		
		//Grab the min bet for the current game id
		public virtual long getCurrentProgressiveMinBet()
		{
			if (isEnabled
			    && parsedProgressiveData != null 
			    && parsedProgressiveData.GameJackpots != null 
			    && parsedProgressiveData.GameJackpots.ContainsKey(currentGameId) )
			{
				return parsedProgressiveData.GameJackpots[currentGameId].MinLineBet * numLines;
			}
			else
			{
				return 0;
			}
		}
		
		//Determine if the current game or another game has a specific id
		public virtual bool getGameHasProgressive(string GameId = null)
		{
			// When no id is passed, this only checks that currentGameId is not null. An empty id
			// still returns true, and isEnabled is not consulted.
			if (GameId == null) {
				GameId = currentGameId; 

				if (GameId == null)
				{
					return false;
				}

				return true;
			}
			
			if (isEnabled)
			{
				if( parsedProgressiveData != null
				    && parsedProgressiveData.GameJackpots != null 
				    && parsedProgressiveData.GameJackpots.ContainsKey(GameId))
				{
					return true;
				}
				else
				{
					return false;
				}
			}
			else
			{
				return false;
			}
		}
		
		public decimal getProgressiveCachedValue()
		{
			return cachedProgressiveValue;
		}
		
		public long GetCurrentBetPerLine()
		{
			// Throws if currentBetLevel is outside betLevels. Use GetBetPerLineForBetLevel when
			// the level may be out of range.
			return betLevels[currentBetLevel];
		}
		
		public long GetCurrentBetAmount()
		{
			return (betLevels[currentBetLevel] * numLines);
		}

		//Gets current bet level, be careful using this one because it isn't the only progresive bet level for this game (bets definitely can be higher than progressive levels)
		public int GetCurrentBetLevel()
		{
			return currentBetLevel;
		}

		public long GetBetPerLineForBetLevel(int betLevel)
		{
			if (betLevel >= 0 && betLevel < betLevels.Count)
			{
				return betLevels[betLevel];
			}
			else
			{
				return 0;
			}
		}

		public long GetBetAmountForBetLevel(int betLevel)
		{
			if (betLevel >= 0 && betLevel < betLevels.Count)
			{
				return (betLevels[betLevel] * numLines);
			}
			else
			{
				return 0;
			}
		}
		
		//Checks to see if there is a progresive game and its not disabled
		public bool getProgressiveActiveOnGame()
		{
			return currentGameId != string.Empty && !getProgressiveDisabled(currentGameId);
		}
		
		//Allows for the disabling of the progressive (useful for tutorials)
		public void shouldDisableFeature(bool enable)
		{
			// The parameter means "disable", so true turns the feature off.
			isEnabled = !enable;
		}
		
		public void setCurrentBetLevel(int BetLevel, bool isBetMax)
		{
			// The container is only re-evaluated while a progressive game is active and a
			// container is attached.
			currentBetLevel = BetLevel;

			if (currentGameId != string.Empty && ProgressiveContainer != null)
			{
				ProgressiveContainer.setIsBetMaxEnabled(isBetMax);
				ProgressiveContainer.evaluateProgressiveState();
			}
		}
		#endregion
		
		#region Game logic Methods
		//Launches from Spin button
		public virtual void setSpinStarted()
		{
			if (currentGameId != string.Empty && ProgressiveContainer != null)
			{
				ProgressiveContainer.dismissAllWarningDialogs();
				ProgressiveContainer.hideWinCelebration();

				//Progressive Win celebration bookkeeping
				hasSpun = true;
				isSpinning = true;
				didWinProgressive = false;
			}

			// Runs even with no progressive game, so symbol state never carries over between
			// spins.
			symbolIndices.Clear();
		}
		
		//Parse result from server (assumes object is specific to game)
		public virtual void setSpinResult(object[] progressiveObjects)
		{
			//handle card game parsing
		}
		
		//Parse result from server (assumes object is specific to game)
		public virtual void setSpinResult(object progressiveObject)
		{
			//handle slot game parsing
		}
		
		//Gets the level the player is going to get this symbol on
		public int progressiveQualifyingLevel(string GameId)
		{
			int currentLevel = 0;
			// Counts the bet levels that meet the progressive minimum and do not exceed the
			// current bet. With levels {10,20,50}, 30 lines, a min bet of 600 and a current level
			// of 50, the result is 2.
			shouldShowProgressiveSymbols = false;
			
			// An out-of-range currentBetLevel yields 0 and hides the symbols instead of throwing.
			if (betLevels.Count > currentBetLevel)
			{	
				long amount = GetCurrentBetAmount();
				long minbet = getProgressiveMinBet(GameId);
				
				foreach(long value in betLevels)
				{
					if (value * numLines >= minbet && amount >= value * numLines)
					{
						++currentLevel;
						shouldShowProgressiveSymbols = true;	
					}
				}
			}
			
			return currentLevel;
		}
		
		//Gets the level the player is going to get this symbol on
		public bool progressiveIsQualified()
		{
			if (isEnabled && currentGameId != string.Empty)
			{
				// Goes through the shared MetaControllers instance, not this object. Those are the
				// same only if this controller is the registered one.
				int qLevel = MetaControllers.GetInstance().ProgressiveController.progressiveQualifyingLevel(currentGameId);
				
				if (qLevel >= 1)
					return true;
				else
					return false;
			}
			else
			{
				return false;
			}
		}
		
		//Determine if a player has enough bet on the last bet level to bet on next bet level, if so then symbols area more likely to be delt
		public bool progressiveCanIncreaseBetLevel()
		{
			// True only when the current bet is at the highest level.
			return (betLevels.Count == (currentBetLevel + 1));
		}

		public void queueWinEvent(long Amount)
		{
			WinEventValues.Add(Amount);
			// didWinProgressive stays set until the next spin start or a menu or game reset.
			didWinProgressive = true;
		}

		public void queueRemoteWinEvent(long? facebookId, long Amount)
		{
			RemoteWinEvents.Add(new RemoteWinData(facebookId, Amount));
		}

		public virtual void handleWinEvent(long Amount)
		{
			// With no container the win is dropped silently: no view lock, no celebration and no
			// analytics.
			if (getProgressiveContainer() != null)
			{
				//Apply Screen Blocker
				EventManager.OnLockView(true);
				
				//Play Win Animation
				getProgressiveContainer().showWinCelebration(Amount);
				getProgressiveContainer().onWinCelebrationStart();

				Analytics.UniversalAnalyticsManager.Instance.LogEventWithParameters(ConfigManager.Analytics.GetCommonTrackingEvent(Analytics.TrackingCommon.Progressive_Win), new Dictionary<string,string>() 
				                                                                    {
						{"st2",currentGameId},
						{"st3","ProgressiveJackpot"},
						{"n","chips_award"},
						{"v",Amount.ToString()}
					});

				if (SlotsConfig.LEANPLUM_ENABLED)
				{
					Segmentation.LeanplumManager.Instance.Track(Segmentation.LeanplumEventId.Progressive_Win, new Dictionary<string, object>()
					                                            {
						{"game", currentGameId},
						{"chips", Amount}
					});
				}
			}
		}

		public void handleWinCelebrationComplete()
		{
			// Throws if no container is set.
			getProgressiveContainer().onWinCelebrationComplete();
		}

		public void handleRemoteWinEvent(long? facebookId, long Amount)
		{
			if (getProgressiveContainer() != null)
			{
				getProgressiveContainer().playRemoteWinnerAnimation(facebookId, Amount);
			}
		}
		
		public void processSpinEnd()
		{
			if (this.parsedProgressiveData != null 
			    && parsedProgressiveData.GameJackpots != null 
			    && parsedProgressiveData.GameJackpots.ContainsKey(currentGameId))
			{
				//Need to update cached balance because it wont hit until the next LateUpdate()
				cachedBalance = parsedProgressiveData.GameJackpots[currentGameId].Balance;

				//Reset the displayed Balance if it excceds the balance (could happen when displayedbalance is forced to a higher value at low payouts)
				if (cachedProgressiveValue > cachedBalance)
				{
					cachedProgressiveValue = parsedProgressiveData.GameJackpots[currentGameId].DisplayedBalance;
				}
			}

			//Combine Progressive amounts
			if (WinEventValues.Count > 0)
			{
				// All local wins from the spin are summed into a single celebration. For example,
				// 500 + 1,500 becomes one 2,000 banner.
				long amount = 0;
				
				foreach(long value in WinEventValues)
				{
					amount += value;
				}
				
				WinEventValues.Clear();
				
				handleWinEvent(amount);
			}
			
			//Show celebration to other players if there was a "win"
			if (RemoteWinEvents.Count > 0)
			{
				// Only the first remote win is shown. The rest are discarded, and so is a first
				// win with an amount of 0 or less.
				if (RemoteWinEvents[0].Amount > 0)
				{
					handleRemoteWinEvent(RemoteWinEvents[0].facebookId, RemoteWinEvents[0].Amount);
				}
				
				RemoteWinEvents.Clear();
			}

			isSpinning = false;
		}
		#endregion
		
		#region Time and Spin query methods (for badges) !USE SPARINGLY!
		//Determine if a progressive win event happened
		public bool progressiveWonOnSpin()
		{
			return didWinProgressive;
		}
		
		//Determine if the game is still spinning and the state of the progressive win events
		public bool progressiveIsSpinning()
		{
			return isSpinning;
		}
		
		//A check to see if the game has been entered for the first time since the last game
		public bool consumeFirstEntry()
		{
			// Returns true once after each SetupControllerForMenu, then false until the next menu
			// setup.
			if (firstEntry)
			{
				firstEntry = false;
				return true;
			}
			else
			{
				return false;
			}
		}
		#endregion

		#region Progressive Array download and create Methods

		public IEnumerator LoadProgressiveData(ProgressiveGameData progressiveGame)
		{
			// The asset path depends on the game's JackpotLevelString. If the asset fails to load,
			// the previous level and game data are kept.
			Coroutine<ProgressiveLevelData> gameCor = AssetBundleManager.GetAssetFromBundle<ProgressiveLevelData>("_menus/_progressive/_progressivelevels/" + progressiveGame.JackpotLevelString, "progressiveleveldata", true, true, false, true);
			yield return gameCor.coroutine;

			if (gameCor.Value != null)
			{
				progressiveGame.setJackpotLevel(gameCor.Value);
				progressiveGameData = progressiveGame;
				progressiveLevelData = gameCor.Value;
			}

			yield return null;
		}

		public virtual IEnumerator CreateProgressiveContainer(View view, string gameId, bool inGame = false)
		{
			yield return null;
		}
		
		public virtual GameObject CreateSymbol(GameObject BaseSymbol, float Width = 256, float Height = 300)
		{
			return null;
		}

		public virtual IEnumerator PrepareProgressiveForView(SlotsSubView ctrl, string progressiveSymbolPath = "prefabs/Dialogs/Meta/ProgressivePlatform/ProgressiveSubsymbol")
		{
			CurrentSlotsSubView = ctrl;
			yield return null;
		}

		protected void Update()
		{
			//Simple Progressive Number Bounce
			if (parsedProgressiveData != null && parsedProgressiveData.GameJackpots != null)
			{
				foreach(KeyValuePair<string, Models.ProgressiveDataModelElement> entry in parsedProgressiveData.GameJackpots)
				{
					// In the menu (empty id) every jackpot animates. In a game only that game's
					// jackpot does.
					if (currentGameId == string.Empty || currentGameId == entry.Value.GameId)
					{
						entry.Value.DisplayedBalance = CalculateProgressiveBalanceIncrease(entry.Value.Balance, entry.Value.DisplayedBalance, 
					                                                                   BoundHigherPercentage, BoundLowerPercentage, CounterChangeRate);
					}
				}

				// The cached counter runs alongside the stored DisplayedBalance but is reset from
				// it only in SetupControllerForGame and processSpinEnd.
				if (!string.IsNullOrEmpty(currentGameId) && parsedProgressiveData != null && parsedProgressiveData.GameJackpots != null && parsedProgressiveData.GameJackpots.ContainsKey(currentGameId))
				{
					cachedProgressiveValue = CalculateProgressiveBalanceIncrease(cachedBalance, cachedProgressiveValue, 
					                                                             BoundHigherPercentage, BoundLowerPercentage, CounterChangeRate);
				}
			}

			//Progressive Data Event handled
			processProgressiveDataChanged();
		}

		protected decimal CalculateProgressiveBalanceIncrease(decimal balance, decimal displayedBalance, decimal boundHigherPercentage, decimal boundLowerPercentage, decimal counterChangeRate)
		{
			decimal upperLimitValue = balance * boundHigherPercentage;
			decimal lowerLimitValue = balance * boundLowerPercentage;
			// The step grows with the distance to the balance, so the count slows as it closes in
			// and never quite arrives. The clamps below keep it within range.
			decimal maxIncrease = (decimal)Time.unscaledDeltaTime * Math.Abs(balance - displayedBalance) * counterChangeRate;//Max speed change * deltaTime;
			decimal calculatedPotentialDisplayBalance = displayedBalance + maxIncrease;

			// Bounds are cut to whole units so the shown value stays integral at the edges.
			if (calculatedPotentialDisplayBalance > (decimal)(long)upperLimitValue)
			{
				calculatedPotentialDisplayBalance = (decimal)(long)upperLimitValue;
			}
			else if (calculatedPotentialDisplayBalance < (decimal)(long)lowerLimitValue)
			{
				calculatedPotentialDisplayBalance = (decimal)(long)lowerLimitValue;
			}

			return calculatedPotentialDisplayBalance;
		}

		protected void processProgressiveDataChanged()
		{
			//Progressive has been updated and we can react
		}

		#endregion
		
		#region Progressive container methods
		//Explicitly hides the container
		public void hideProgressiveContainer()
		{
			if (ProgressiveContainer != null)
			{
				ProgressiveContainer.hideContainer();
			}
		}

		//Explicitly show the container
		public void showProgressiveContainer()
		{
			if (ProgressiveContainer != null)
			{
				ProgressiveContainer.showContainer();
			}
		}
		
		//Hide elements of the progressive container ex: any lock / bet level dialogs up to the mark / blackout everything
		public void hideProgressiveContainerElements()
		{
			if (ProgressiveContainer != null)
			{
				StartCoroutine(ProgressiveContainer.fadeAllWarningDialogs());
			}
		}

		#endregion
		
		#region Diagnostic methods
		
		public virtual void updateProgressiveData()
		{
		}

		public IEnumerator loadFacebookUserInfoForId(Models.ProgressiveWinEventModel model, long? facebookId)
		{
			if (currentGameId == string.Empty)
			{
				model.hasBeenDisplayedToUser = true;
			}

			yield return null;
		}
		#endregion
	}
}
