/*
 * Connects this slot game to the shared progressive jackpot controller. It sets the controller up
 * for the game, loads jackpot data and the on-screen container, swaps between progressive and
 * normal spin button states, and builds progressive symbols for the reels. It also holds the spin
 * flow until a jackpot win is collected and celebrated. Init fetches the controller and drops it
 * when the progressive is not active, and most later methods then check for a null controller and
 * do nothing. LoadAssets registers the handlers that set the collect and celebration flags, which
 * ProcessSpinEnd and WaitForProgressiveComplete poll. Container objects are recorded so Clear can
 * destroy them.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DorveRo.MyVegas.Mobile.Slots.Meta.Progressive;
using DorveRo.ZalvaRia.Mobile.Slots.Meta.Progressive;
using GameEngine2;
using static GameEngine2.GameEvents;

namespace GameEngine2.Strategies
{
	public class ProgressiveAdapterStrategy : AProgressiveAdapterStrategy
	{
		/// <summary>
		/// protected reference to the ProgressiveController for this game.
		/// </summary>
		protected SlotsProgressiveController progressiveController;
		/// <summary>
		/// Set by the collect-pressed event and polled by ProcessSpinEnd, which clears it first.
		/// </summary>
		protected bool progressiveCollectButtonPressed;
		/// <summary>
		/// Set by the celebration-hidden event and polled by WaitForProgressiveComplete.
		/// </summary>
		protected bool progressiveWinCelebrationComplete;
		/// <summary>
		/// The last dictionary handed to the spin button strategy, compared by reference to detect
		/// a switch.
		/// </summary>
		protected Dictionary<string, ASpinButtonState> lastSpinButtonStatesDictionary;
		protected ReelSpinConfiguration reelSpinConfigurationData;
		protected ASpinButtonStrategy spinButtonStrategy;
		protected List<ASpinButtonState> progressiveSpinButtonStates;
		protected GameObject betUpButtonObject;
		protected string progressiveSymbolLayerName = "Default";
		protected float progressiveSymbolZDepth = -10.0f; //defaulting above the reels
		protected float progressiveSymbolWidth = 256.0f;
		protected float progressiveSymbolHeight = 300.0f;
		protected float progressiveSymbolScaleX = 1.0f;
		protected float progressiveSymbolScaleY = 1.0f;
		protected Dictionary<string, ASpinButtonState> progressiveSpinButtonStatesDictionary = 
			new Dictionary<string, ASpinButtonState>();

		protected Dictionary<string, ASpinButtonState> nonProgressiveSpinButtonStatesDictionary = new Dictionary<string, ASpinButtonState>();
		protected string progressiveSubSymbolPath = "prefabs/Dialogs/Meta/ProgressivePlatform/ProgressiveSubsymbol";

		/// <summary>
		/// Set once WaitAssetsLoad completes, so later calls skip the setup.
		/// </summary>
		protected bool progressiveInitialized;
		/// <summary>
		/// True once ShowUIControls has run; wager changes made before that are not passed to the
		/// controller.
		/// </summary>
		protected bool hasShownBanner = false;
		/// <summary>
		/// Container objects that Clear destroys.
		/// </summary>
		protected List<GameObject> objectsToClear = new List<GameObject>();

		public ProgressiveAdapterStrategy () {}

		#region Events
		/// <summary>
		/// Picks the progressive or the normal state dictionary according to qualification. Only
		/// when the choice differs, by reference, from the last one is the current state name
		/// applied again, so that it resolves to the state in the newly selected dictionary.
		/// </summary>
		protected void UpdateSpinButtonStatesDictionary()
		{	
			SpinButtonStrategy.SpinButtonStatesDictionary = ((ProgressiveIsQualified()) ? ProgressiveSpinButtonStatesDictionary : NonProgressiveSpinButtonStatesDictionary);
			if(lastSpinButtonStatesDictionary != SpinButtonStrategy.SpinButtonStatesDictionary)
			{
				lastSpinButtonStatesDictionary = SpinButtonStrategy.SpinButtonStatesDictionary;
				SpinButtonStrategy.SetSpinButtonState(new string[] { SpinButtonStrategy.CurrentSpinButtonState.StateName });
			}
		}

		protected void Handle_PROGRESSIVE_COLLECT_PRESSED(object eventData)
		{
			progressiveCollectButtonPressed = true;
		}

		protected void Handle_PROGRESSIVE_WIN_CELEBRATION_HIDDEN(object eventData)
		{
			progressiveWinCelebrationComplete = true;
		}

		/// <summary>
		/// The event data is used as the new wager index only when it is a boxed int. The
		/// controller hears the new bet level, and whether it equals the highest achieved valid
		/// index, only after the banner has been shown. The button dictionary is refreshed in every
		/// case while a controller exists.
		/// </summary>
		protected void Handle_CHANGE_WAGER_COMPLETE(object eventData)
		{
			if(progressiveController != null)
			{
				int newIndex = -1;
				if (eventData.GetType() == typeof(System.Int32))
				{
					newIndex = (int)eventData;
					if (hasShownBanner)
					{
						bool isHighestAchievedValidIndex = WagerController.GetHighestAchievedValidIndex() == newIndex;
		        		progressiveController.setCurrentBetLevel(newIndex, isHighestAchievedValidIndex);
					}
				}
				UpdateSpinButtonStatesDictionary();
			}
		}

  		protected void Handle_HIDDEN_UI_CONTROLS(object eventData)
		{
			progressiveController.hideProgressiveContainerElements();
		}

		#endregion

		#region Properties
		public override ReelSpinConfiguration ReelSpinConfigurationData
		{
			get { return reelSpinConfigurationData; }
			set { reelSpinConfigurationData = value; }
		}

		public override string ProgressiveSymbolLayerName
		{
			get { return progressiveSymbolLayerName; }
			set { progressiveSymbolLayerName = value; }
		}

		public override float ProgressiveSymbolZDepth
		{
			get { return progressiveSymbolZDepth; }
			set { progressiveSymbolZDepth = value; }
		}

		public override float ProgressiveSymbolWidth
		{
			get { return progressiveSymbolWidth; }
			set { progressiveSymbolWidth = value; }
		}

		public override float ProgressiveSymbolHeight
		{
			get { return progressiveSymbolHeight; }
			set { progressiveSymbolHeight = value; }
		}

		public override float ProgressiveSymbolScaleX
		{
			get { return progressiveSymbolScaleX; }
			set { progressiveSymbolScaleX = value; }
		}

		public override float ProgressiveSymbolScaleY
		{
			get { return progressiveSymbolScaleY; }
			set { progressiveSymbolScaleY = value; }
		}

		public override ASpinButtonStrategy SpinButtonStrategy
		{
			get { return spinButtonStrategy; }
			set { spinButtonStrategy = value; }
		}

		public override List<ASpinButtonState> ProgressiveSpinButtonStates
		{
			get { return progressiveSpinButtonStates; }
			set { progressiveSpinButtonStates = value; }
		}

		public override Dictionary<string, ASpinButtonState> ProgressiveSpinButtonStatesDictionary
		{
			get { return progressiveSpinButtonStatesDictionary; }
			set { progressiveSpinButtonStatesDictionary = value; }
		}

		public override Dictionary<string, ASpinButtonState> NonProgressiveSpinButtonStatesDictionary
		{
			get { return nonProgressiveSpinButtonStatesDictionary; }
			set { nonProgressiveSpinButtonStatesDictionary = value; }
		}

		public override GameObject BetUpButtonObject
		{
			get { return betUpButtonObject; }
			set { betUpButtonObject = value; }
		}

		public string ProgressiveSubSymbolPath
		{
			get {return progressiveSubSymbolPath;}
			set {progressiveSubSymbolPath = value;}
		}
		#endregion

		#region AViewStrategy implementation
		/// <summary>
		/// Setup uses the game's endpoint key, the total payline count and the symbol spacing
		/// truncated to int, or 0 without spin configuration data. If the controller reports the
		/// progressive inactive for this game, the reference is dropped and the adapter behaves as
		/// if no progressive exists.
		/// </summary>
		public override IEnumerator Init()
		{
			progressiveController = SlotsMetaControllers.GetInstance().SlotsProgressiveController;
			
			string basePathKey = GE2GameManager.GetInstance().GameModel.GameConfiguration.GameData.EndpointKey;
			int numberOfPaylines = WagerController.GetTotalLines();
			int symbolHeight = 0;
			if(ReelSpinConfigurationData != null) { symbolHeight = (int)ReelSpinConfigurationData.SymbolPositionDelta; }
			progressiveController.SetupControllerForGame(basePathKey, numberOfPaylines, symbolHeight, 1.0f);

			if(!GetProgressiveActiveOnGame())
			{
				progressiveController = null;
			}
			yield return null;
		}

		/// <summary>
		/// Unregistering is skipped while the application quits and when there is no controller,
		/// including when Init dropped it.
		/// </summary>
		public void OnDestroy()
		{
			if(progressiveController == null)
			{
				return;
			}
			if(!GE2GameManager.isApplicationQuitting)
			{
				GE2GameManager.GetInstance().Events.UnRegisterAll(this);
			}
		}

		public override IEnumerator LoadAssets()
		{
			if(progressiveController == null)
			{
				progressiveController = null;
				yield break;
			}
			
			bool shouldContinue = true;
			string basePathKey = GE2GameManager.GetInstance().GameModel.GameConfiguration.GameData.EndpointKey;
			yield return StartCoroutine(progressiveController.PrepareProgressiveForView(null, ProgressiveSubSymbolPath));

			// Progressive game data is loaded from a bundle named after the endpoint key. When it
			// has no jackpot level, the meta progressive controller is asked to load one. If there
			// is still none after that, no events are registered and no container is created.
			Coroutine<ProgressiveGameData> gameCor = AssetBundleManager.GetAssetFromBundle<ProgressiveGameData>("_menus/_progressive/" + basePathKey, 
				"progressivegamedata", true, true, false, true);
			yield return gameCor.coroutine;

			if(gameCor.Value != null && gameCor.Value.getJackpotLevel() == null)
			{
				yield return StartCoroutine(MetaControllers.GetInstance().ProgressiveController.LoadProgressiveData(gameCor.Value));
				if(gameCor.Value.getJackpotLevel() == null)
				{
					shouldContinue = false;
				}
			}

			if(shouldContinue)
			{
				GE2GameManager.GetInstance().Events.RegisterEvent(CoreEvents.CHANGE_WAGER_COMPLETE, Handle_CHANGE_WAGER_COMPLETE);
				GE2GameManager.GetInstance().Events.RegisterEvent(CoreEvents.PROGRESSIVE_WIN_CELEBRATION_HIDDEN, Handle_PROGRESSIVE_WIN_CELEBRATION_HIDDEN);
				GE2GameManager.GetInstance().Events.RegisterEvent(CoreEvents.PROGRESSIVE_COLLECT_PRESSED, Handle_PROGRESSIVE_COLLECT_PRESSED);
				GE2GameManager.GetInstance().Events.RegisterEvent(CoreEvents.HIDDEN_UI_CONTROLS, Handle_HIDDEN_UI_CONTROLS);

				// Progressive states go in first, and normal states then fill only the names not
				// yet taken, so a progressive state replaces the normal state of the same name.
				// Dictionary.Add throws on a repeated key, so names in ProgressiveSpinButtonStates
				// must be unique.
				foreach(ASpinButtonState state in ProgressiveSpinButtonStates) 
				{
					string name = state.StateName;
					ProgressiveSpinButtonStatesDictionary.Add(name, state);
					state.Init(SpinButtonStrategy);
				}

				foreach(ASpinButtonState state in SpinButtonStrategy.SpinButtonStates)
				{
					string name = state.StateName;
					if(!ProgressiveSpinButtonStatesDictionary.ContainsKey(name))
					{
						ProgressiveSpinButtonStatesDictionary.Add(name, state);
					}
				}
				// The normal dictionary is the spin button strategy's current one, captured before
				// any swap by UpdateSpinButtonStatesDictionary.
				NonProgressiveSpinButtonStatesDictionary = SpinButtonStrategy.SpinButtonStatesDictionary;
				yield return StartCoroutine(progressiveController.CreateProgressiveContainer(ViewManager.GetInstance().GetViewController().GetSubview(), basePathKey, true));
			}
		}

		public override IEnumerator WaitAssetsLoad()
		{
			if(progressiveController == null || progressiveInitialized) { yield return null; yield break; }
			
			// Polls for the controller's container for about five seconds of unscaled time. On
			// timeout it returns without setting progressiveInitialized, so a later call tries
			// again.
			float mTime = 5.0f;
			while(progressiveController.getProgressiveContainer() == null)
			{
				if(mTime < 0) { yield break; }
				mTime -= Time.unscaledDeltaTime;
				yield return null; 
			}
				
			GameObject progressiveContainerGameObject = progressiveController.getProgressiveContainerGameObject();
			{
				var progressiveContainerController = progressiveContainerGameObject.GetComponent<SlotsProgressiveContainerController>();
				if (progressiveContainerController != null)
				{
					// Hands over the bet-up button and records the win celebration, and below the
					// container itself, for Clear to destroy.
					progressiveContainerController.setGameAssets(null, null, BetUpButtonObject);
					objectsToClear.Add(progressiveContainerController.WinCelebrationInst.gameObject);
				}
			}

			objectsToClear.Add(progressiveContainerGameObject);
		
			// Tells listeners to prepare spin awards for the progressive wager type once the
			// container is ready.
			GE2GameManager.GetInstance().Events.DispatchEvent(CoreEvents.SETUP_FOR_SPIN_AWARD, GameEngine2.WagerController.eWagerType.Progressive);
			progressiveInitialized = true;
			
			yield return null;
		}
		
		/// <summary>
		/// With a controller, the UI controls are shown here, along with the spin award setup, only
		/// when consumeFirstEntry returns true. Without a controller they are always shown.
		/// </summary>
		public override IEnumerator ShowUIControls()
		{
			hasShownBanner = true;
			if(progressiveController != null)
			{
				if(progressiveController.consumeFirstEntry())
				{
					GE2GameManager.GetInstance().Events.DispatchEvent(CoreEvents.SETUP_FOR_SPIN_AWARD, GameEngine2.WagerController.eWagerType.Progressive);
					GE2GameManager.GetInstance().Events.DispatchEvent(CoreEvents.SHOW_UI_CONTROLS, null);
					yield return null;
				}
			}
			else
			{
				GE2GameManager.GetInstance().Events.DispatchEvent(CoreEvents.SHOW_UI_CONTROLS, null);
			}
		}
		#endregion

		#region Utility
		/// <summary>
		/// Builds the symbol through the controller at the configured width and height and moves it
		/// and its direct children, but not deeper descendants, to the named layer. It then places
		/// the symbol at the configured z depth with local x and y at zero and applies the x and y
		/// scale.
		/// </summary>
		public override GameObject CreateSymbol(GameObject slotSymbolObject)
		{
			GameObject progressiveSymbolObject = null;
			if(progressiveController != null)
			{
				progressiveSymbolObject = progressiveController.CreateSymbol(slotSymbolObject, ProgressiveSymbolWidth, ProgressiveSymbolHeight);
			}
			
			if (ProgressiveSymbolLayerName != string.Empty)
			{
				progressiveSymbolObject.layer = LayerMask.NameToLayer(ProgressiveSymbolLayerName);
				foreach (Transform child in progressiveSymbolObject.transform)
				{
					child.gameObject.layer = LayerMask.NameToLayer(ProgressiveSymbolLayerName);
				}
			}
			
			Vector3 zOffsetVector = new Vector3(0.0f, 0.0f, ProgressiveSymbolZDepth);
			progressiveSymbolObject.transform.localPosition = zOffsetVector;
			
			progressiveSymbolObject.transform.localScale = new Vector3(progressiveSymbolScaleX, progressiveSymbolScaleY, 1.0f);
			
			return progressiveSymbolObject;
		}

		public override bool GetProgressiveActiveOnGame()
		{
			bool active = false;
			if(progressiveController != null)
			{
				active = progressiveController.getProgressiveActiveOnGame();
			}
			return active;

		}
		
		
		public override bool  ProgressiveIsQualified()
		{
			bool qualified = false;
			if(progressiveController != null)
			{
				qualified = progressiveController.progressiveIsQualified();
			}
			
			return qualified;
		}
		
		/// <summary>
		/// A reelIndex of -1 asks whether a fake symbol should show, instead of asking about a reel
		/// position. Nothing shows unless the player qualifies for the progressive.
		/// </summary>
		public override bool ShouldShowSymbolAtIndex(int reelIndex, int columnIndex)
		{
			bool should = false;

			if(progressiveController == null || !ProgressiveIsQualified())
			{
				return false;
			}

			if(reelIndex == -1)
			{
				should = progressiveController.ShouldShowFakeSymbol();
			}
			else
			{
				should = progressiveController.ShouldShowSymbolAtIndex(reelIndex, columnIndex);
			}
			
			return should;
		}
		
		public override void ShowSymbolEffect(GameObject progressiveSymbolObject, int reelIndex)
		{
			if(progressiveController != null)
			{
				progressiveController.ShowSymbolEffect(progressiveSymbolObject, reelIndex);
			}
		}
		
		public override IEnumerator SetSpinStarted()
		{
			if(progressiveController != null)
			{
				progressiveController.setSpinStarted();
			}			
			yield return null;
		}
		
		
		/// <summary>
		/// Both flags are cleared before the controller processes the spin end, so an event from an
		/// earlier spin cannot satisfy the waits. On a jackpot win, remaining auto spins are set to
		/// 0 and the coroutine waits, with no timeout, for the collect button event.
		/// </summary>
		public override IEnumerator ProcessSpinEnd()
		{
			if(progressiveController == null)
			{
				yield break;
			}
			
			progressiveCollectButtonPressed = false;
			progressiveWinCelebrationComplete = false;
			progressiveController.processSpinEnd();

			if(ProgressiveWonOnSpin())
			{
				GE2GameManager.GetInstance().GameModel.writableModel.SetTypedElement<int>("AutoSpinsRemaining", 0);
				while(!progressiveCollectButtonPressed)
				{
					yield return null;
				}
			}
			yield return null;
		}
		
		/// <summary>
		/// Waits, with no timeout, for the win celebration to be hidden; it relies on
		/// ProcessSpinEnd having cleared the flag for this spin.
		/// </summary>
		public override IEnumerator WaitForProgressiveComplete()
		{
			if(progressiveController == null)
			{
				yield break;
			}
			if(ProgressiveWonOnSpin())
			{
				while(!progressiveWinCelebrationComplete)
				{
					yield return null;
				}
			}
			yield return null;
		}


		public override bool ProgressiveWonOnSpin()
		{
			if(progressiveController != null)
			{
				return progressiveController.progressiveWonOnSpin();
			}
			return false;
		}

		public override IEnumerator HideContainer()
		{
			if(progressiveController != null)
			{
				progressiveController.hideProgressiveContainer();
			}
			yield return null;
		}

		public override IEnumerator ShowContainer()
		{
			if(progressiveController != null)
			{
				progressiveController.showProgressiveContainer();
			}
			yield return null;
		}

		/// <summary>
		/// Destroys the recorded objects that still exist and starts a fresh list for the next
		/// setup.
		/// </summary>
		public override void Clear()
		{
			if(objectsToClear != null)
			{
				foreach (GameObject obj in objectsToClear)
				{
					if(obj!=null)
					{
						Destroy(obj);
					}
				}
				objectsToClear = new List<GameObject>();
			}
		}
		#endregion
	}
}
