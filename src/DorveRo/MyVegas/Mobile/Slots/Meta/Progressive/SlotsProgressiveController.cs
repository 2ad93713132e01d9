/*
 * Slots-side progressive jackpot controller. It parses server jackpot lists into
 * parsedProgressiveData, keyed by normalised game id and updated through
 * SlotsProgressiveDataModelElement.setBalance. Spin results fill symbolIndices, which holds one
 * row per reel or -1 for none, and queue jackpot wins. The reels then use symbolIndices to claim
 * spots and place subsymbols. Subsymbols whose effect is shown during a spin are kept in
 * currentSpinSubsymbols and hidden when the next spin starts. The subsymbol prefab loads
 * asynchronously into slotsSymbol, which CreateSymbol needs.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using DorveRo.MyVegas.Mobile.Meta.Progressive;
using DorveRo.MyVegas.Mobile.Slots.Meta.Progressive.Models;
using DorveRo.Network.Models;
using DorveRo.Network;
using System.Linq;
using DorveRo.ZalvaRia.Mobile.Slots.Meta.Progressive;
namespace DorveRo.MyVegas.Mobile.Slots.Meta.Progressive {
	public class SlotsProgressiveController : ProgressiveController, IReelController {

		public GameObject slotsSymbol;
		protected List<tk2dTextMesh> updateTextMeshes;
		protected string ProgressiveSubSymbolPath = "prefabs/Dialogs/Meta/ProgressivePlatform/ProgressiveSubsymbol";
		protected int SymbolWidth = 300;
		protected int SymbolHeight = 300;

		public List<DorveRo.Network.Models.GameJackpot> progressiveData { get; protected set; }

		protected List<SlotsProgressiveSubsymbol> currentSpinSubsymbols;

		public Color symbolStartColor;
		public Color symbolEndColor;

		public static string fakeProgressive = string.Empty;

		public SlotsProgressiveController() {
			
		}

		/// <summary>
		/// Reuses a child named "SlotsProgressiveController" when it already carries the component,
		/// and in that case does not run setup again. Otherwise it adds a new child with the
		/// component and runs SetupProgressiveController, which creates the subsymbol list.
		/// </summary>
		public static SlotsProgressiveController CreateSlotsProgressiveController (GameObject parent) {
			GameObject obj = (GameObjectUtils.GetChildGameObjectByName(parent, "SlotsProgressiveController"));
			SlotsProgressiveController controller = null;
			if (obj != null) 
			{
				controller = obj.GetComponent<SlotsProgressiveController>();
				if (controller == null)
				{
					controller = GameObjectUtils.CreateChildObjectWithComponent<SlotsProgressiveController>(parent, "SlotsProgressiveController");
					controller.SetupProgressiveController();
				}
			}
			else 
			{
				controller = GameObjectUtils.CreateChildObjectWithComponent<SlotsProgressiveController>(parent, "SlotsProgressiveController");
				controller.SetupProgressiveController();
			}

			return controller;
		}

		public override void SetupProgressiveController () {
			base.SetupProgressiveController ();
			currentSpinSubsymbols = new List<SlotsProgressiveSubsymbol>();
			// The prefab load is started but not awaited, so slotsSymbol may still be unset when
			// this method returns.
			StartCoroutine(LoadProgressiveSymbol());
		}

		public override void setSpinStarted() {
			base.setSpinStarted();
			HideAllPreviousSymbolEffects();
		}

		/// <summary>
		/// Reads only the first Active entry. Each per-reel list adds its first row, or -1 when the
		/// list is empty. Only the first OnWin entry is queued.
		/// </summary>
		public override void setSpinResult(object[] progressiveObjects) {
			// symbolIndices is cleared before the base call and before parsing, so a result
			// without reel data leaves no stale spots.
			symbolIndices.Clear();
			base.setSpinResult(progressiveObjects);
			if (progressiveObjects.Length > 0) {
				IDictionary<string, object> progressiveData = progressiveObjects[0].AsObjectDictionary();
				if (progressiveData.ContainsKey("Active"))
				{
					object[] activeProgressives = progressiveData.GetEnumerable("Active").ToArray();
					if (activeProgressives.Length > 0)
					{
						IDictionary<string, object> activeProgressive = activeProgressives[0].AsObjectDictionary();
						if (activeProgressive.ContainsKey("PerReelRowNumbersContainingSymbols")) 
						{
							object[] array = activeProgressive.GetEnumerable("PerReelRowNumbersContainingSymbols").ToArray();
							foreach (var obj in array) {
								IList<object> symbols = obj.AsList();
								if (symbols.Count() > 0) {
									symbolIndices.Add(symbols[0].AsInt());
								} else {
									symbolIndices.Add(-1);
								}
							}
						}
						if (activeProgressive.ContainsKey("OnWin")) {
							object[] wins = activeProgressive.GetEnumerable("OnWin").ToArray();
							if (wins.Length > 0) {
								IDictionary<string, object> holder = wins[0].AsObjectDictionary();
								if (holder.ContainsKey("JackpotWinAmount")) {
									queueWinEvent(holder.GetDecimal("JackpotWinAmount").AsLong());
								}
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Like the array overload, this one clears symbolIndices first, but every OnWin entry
		/// with an amount is queued, not just the first.
		/// </summary>
		public override void setSpinResult(object progressiveObject) {
			symbolIndices.Clear();
			// Any other object type skips the base call and leaves symbolIndices empty.
			if (progressiveObject is GameEngine2.ModelStrategies.ProgressiveInternal) {
				base.setSpinResult (progressiveObject);
				var progressiveModel = (GameEngine2.ModelStrategies.ProgressiveInternal)progressiveObject;
				if (progressiveModel != null) {
					if (progressiveModel.Active != null && progressiveModel.Active.Length > 0) {
						foreach (var wheel in progressiveModel.Active[0].PerReelRowNumbersContainingSymbols) {
							if (wheel.Count() > 0) {
								symbolIndices.Add (wheel [0].AsInt ());
							} else {
								symbolIndices.Add (-1);
							}
						}
						foreach (var item in progressiveModel.Active[0].OnWin) {
							if (item.JackpotWinAmount != null) {
								queueWinEvent (item.JackpotWinAmount.Value);
							}
						}
					}
				}
			}
		}

		public IEnumerator LoadProgressiveSymbol () {
			// The callback stores the loaded prefab in slotsSymbol, which CreateSymbol
			// instantiates.
			yield return AssetBundleManager.GetAssetFromBundle<GameObject>("main", ProgressiveSubSymbolPath, delegate (GameObject prefab) {
				this.slotsSymbol = prefab;
			}, false, false, false, true);
		}

		/// <summary>
		/// The disabled flag is applied first, so jackpots are parsed only while enabled. The
		/// bounds and change rate are copied even when disabled. For example, a ClientChangeRate of
		/// 50 gives a CounterChangeRate of 5.
		/// </summary>
		public void setProgressiveData (DorveRo.Network.Models.JackpotInfo info, bool shouldClearWinEvents) {

			if (info != null) {
				this.shouldDisableFeature (info.Disabled);
				if (isEnabled) {
					processUnparsedProgressiveData (info.GameJackpots, shouldClearWinEvents);
				}
				this.BoundLowerPercentage = info.BoundLowPercent;
				this.BoundHigherPercentage = info.BoundHighPercent;
				
				this.CounterChangeRate = info.ClientChangeRate / 10;
			}
		}

		/// <summary>
		/// Stops when the feature is off, the game has no progressive, or the shared controller
		/// marks it disabled. Otherwise it loads the container prefab and instantiates it under the
		/// view.
		/// </summary>
		public override IEnumerator CreateProgressiveContainer (View view, string gameId, bool inGame=false) {
			if (!this.isEnabled) {
				yield break;
			}

			if (!this.getGameHasProgressive (gameId) || MetaControllers.GetInstance().ProgressiveController.getProgressiveDisabled(gameId)) {
				yield break;
			}

			SlotsProgressiveContainerController ctrl = null;

			yield return AssetBundleManager.GetAssetFromBundle<GameObject>("main", "prefabs/Dialogs/Meta/ProgressivePlatform/ProgressiveContainerNew", delegate (GameObject prefab) {
				ctrl = prefab.GetComponent<SlotsProgressiveContainerController> ();
			}, false, false, false, true);

			if (ctrl != null) {
				if (inGame) {
					this.betLevels = GameManager.GetInstance ().GetLineBetUnlocks ().Values;
					// inGame stays true only when the game differs from the previous call.
					// Entering the same game twice passes false the second time.
					inGame = (previousGameId != gameId);
					previousGameId = gameId;
				}
					
				GameObject parent = view.InstantiateAndAnchorPrefab (ctrl.gameObject, NinePointAnchor.Location.UpperCenter, new Vector3(0,-227,-180));
				// initilize runs on the instantiated copy, not on the prefab, and is awaited
				// before the container is registered.
				yield return StartCoroutine (parent.GetComponent<SlotsProgressiveContainerController> ().initilize (gameId, inGame));
				this.setProgressiveContainer(parent.GetComponent<SlotsProgressiveContainerController>());
			}
		}

		/// <summary>
		/// Needs slotsSymbol to be loaded. Both x and y scale are multiplied by symbolSizeWidth.
		/// Without progressiveGameData, both colours fall back to opaque black.
		/// </summary>
		public override GameObject CreateSymbol(GameObject BaseSymbol, float Width = 256f, float Height = 300f) {
			
			var symObj = (GameObject)GameObject.Instantiate (slotsSymbol);
			symObj.transform.parent = BaseSymbol.transform;
			symObj.transform.localPosition = new Vector3(0, 0, -10.0f);
			var cont = symObj.GetComponent<SlotsProgressiveSubsymbol>();
			if (cont != null) {
				cont.gameObject.transform.localScale = new Vector3 (cont.gameObject.transform.localScale.x * symbolSizeWidth, cont.gameObject.transform.localScale.y * symbolSizeWidth, cont.gameObject.transform.localScale.z);

				if (progressiveGameData != null) {
					symObj.GetComponent<SlotsProgressiveSubsymbol>().initilize(progressiveGameData.colorTop, progressiveGameData.colorBottom, Width, Height, progressiveLevelData);
				} else {
					symObj.GetComponent<SlotsProgressiveSubsymbol>().initilize(new Color(0,0,0,1), new Color(0,0,0,1), Width, Height, progressiveLevelData);				
				}
			}
			return symObj;
		}

		public void ShowSymbolEffect(GameObject symbol, int reelIndex) {
			var sub = symbol.GetComponent<SlotsProgressiveSubsymbol>();
			if (sub != null) {
				sub.showEffect(reelIndex, sub.gameObject.layer);
				// Recorded so that HideAllPreviousSymbolEffects can hide it when the next spin
				// starts.
				currentSpinSubsymbols.Add(sub);
			}
		}

		public void HideSymbolEffect(GameObject symbol) {
			if (symbol.GetComponent<SlotsProgressiveSubsymbol> () != null) {
				symbol.GetComponent<SlotsProgressiveSubsymbol> ().hideEffect ();
			}
		}

		public void handleEmptyReel(int reelIndex) {
		}

		public void HideAllPreviousSymbolEffects() {
			foreach (SlotsProgressiveSubsymbol current in currentSpinSubsymbols) {
				current.hideEffect();
			}
			currentSpinSubsymbols.Clear();
		}

		public void ShowAllSymbolEffects() {
			foreach (SlotsProgressiveSubsymbol current in currentSpinSubsymbols) {
				// A reel index of -1 is passed when effects are replayed after a win.
				current.showEffect(-1, current.gameObject.layer);
			}
		}

		public override IEnumerator PrepareProgressiveForView (SlotsSubView ctrl, string progressiveSymbolPath = "prefabs/Dialogs/Meta/ProgressivePlatform/ProgressiveSubsymbol") {
			this.CurrentSlotsSubView = ctrl;
			// The path is set before loading so that LoadProgressiveSymbol uses the new prefab.
			this.ProgressiveSubSymbolPath = progressiveSymbolPath;

			yield return StartCoroutine (LoadProgressiveSymbol());
		}

		public void setProgressiveData(List<DorveRo.Network.Models.GameJackpot> elements, bool shouldClearWinEvents) {
			if (isEnabled && elements != null) {
				processUnparsedProgressiveData(elements, shouldClearWinEvents);
			}
		}

		public override void handleWinEvent(long Amount) {
			base.handleWinEvent(Amount);
			ShowAllSymbolEffects();
		}

		/// <summary>
		/// Order matters: the models are updated first, then change processing runs, then listeners
		/// hear of the new jackpot values.
		/// </summary>
		protected void processUnparsedProgressiveData (List<DorveRo.Network.Models.GameJackpot> elements, bool shouldClearWinEvents) {
			this.parseIncomingProgressiveData (elements, shouldClearWinEvents);
			this.processProgressiveDataChanged ();
			EventManager.OnJackpotValueUpdated ();
		}

		public override void updateProgressiveData() {
			if (isEnabled) {
				DotNetMobileServer.GetInstance().ProgressiveGetState(string.Empty);
			}
		}

		/// <summary>
		/// Keeps the raw list and rewrites each GameId through parseClientNames. Existing models
		/// get setBalance, and win events are merged only when they are not being cleared. Entries
		/// without a model get a new one with cleared win events. Entries with a null id are
		/// skipped.
		/// </summary>
		protected void parseIncomingProgressiveData (List<GameJackpot> elements, bool shouldClearWinEvents) {
			this.progressiveData = elements;
			foreach (var element in elements) {
				if (element.GameId != null) {
					element.GameId = parseClientNames (element.GameId);
					if (this.parsedProgressiveData.GameJackpots.ContainsKey(element.GameId)) {
						if (this.parsedProgressiveData.GameJackpots [element.GameId] is SlotsProgressiveDataModelElement) {
							(this.parsedProgressiveData.GameJackpots [element.GameId] as SlotsProgressiveDataModelElement).setBalance (element, this.BoundLowerPercentage, shouldClearWinEvents);
							if (!shouldClearWinEvents) {
								this.parseIncomingProgressiveWinEvents (element, this.parsedProgressiveData.GameJackpots [element.GameId] as SlotsProgressiveDataModelElement);
							}
						} else {
							PSLog.Log ("Progressive data of incorrect type, expected type is SlotsProgressiveDataModelElement");
						}
					} else {
						var model = new SlotsProgressiveDataModelElement (element);
						model.setBalance (element, this.BoundLowerPercentage, true);
						this.parsedProgressiveData.GameJackpots.Add (element.GameId, model);
					}
				}
			}

			// Pseudo progressive
			string localTestProgressive = PlayerPrefs.GetString("FakeProgressive");
			if (localTestProgressive != null && localTestProgressive != string.Empty) {
				var fakeProg = new GameJackpot();
				fakeProg.GameId = localTestProgressive;
				fakeProg.Balance = 1000000;
				fakeProg.MinLineBet = 200;
				fakeProg.Disabled = false;
				fakeProg.WinEvents = new List<GameJackpotWinEvent>();

				if (this.parsedProgressiveData.GameJackpots.ContainsKey(localTestProgressive)) {
					(this.parsedProgressiveData.GameJackpots [fakeProg.GameId] as SlotsProgressiveDataModelElement).setBalance (fakeProg, this.BoundLowerPercentage, shouldClearWinEvents);
				} else {
					var model = new SlotsProgressiveDataModelElement (fakeProg);
					model.setBalance (fakeProg, this.BoundLowerPercentage, true);
					this.parsedProgressiveData.GameJackpots.Add (fakeProg.GameId, model);
				}
			}
		}

		/// <summary>
		/// Only acts for the current game, and compares only the first remote and first local win
		/// events. A different id or amount, or an empty local list, queues the remote win and
		/// inserts it at the front of the local list.
		/// </summary>
		protected void parseIncomingProgressiveWinEvents(GameJackpot element, SlotsProgressiveDataModelElement localElement) {
			bool replaceWithRemote = false;
			if (element.GameId == currentGameId) {
				element.GameId = parseClientNames(element.GameId);
				if (element.WinEvents.Count > 0 && element.WinEvents.Where (x => x != null).Any ()) {
					if (localElement.WinEvents.Count > 0) {
						if (element.WinEvents [0].FacebookAppScopedId != localElement.WinEvents [0].facebookId) {
							replaceWithRemote = true;
						}
						if (element.WinEvents [0].AmountWon > long.MaxValue) {
							element.WinEvents [0].AmountWon = long.MaxValue;
						}
						if (element.WinEvents [0].AmountWon.AsLong () != localElement.WinEvents [0].amountWon) {
							replaceWithRemote = true;
						}
					} else {
						replaceWithRemote = true;
					}
				}

				if (replaceWithRemote) {
					queueRemoteWinEvent (element.WinEvents [0].FacebookAppScopedId, element.WinEvents [0].AmountWon.AsLong ());
					var model = new DorveRo.MyVegas.Mobile.Meta.Progressive.Models.ProgressiveWinEventModel (element.WinEvents [0].FacebookAppScopedId, element.WinEvents [0].AmountWon.AsLong ());
					localElement.WinEvents.Insert (0, model);
				}
			}
		}

		/// <summary>
		/// Case-insensitive mapping of two ids to one fixed casing, for example "CHINAMYSTERY"
		/// becomes "Chinamystery". Any other id is returned unchanged.
		/// </summary>
		public string parseClientNames(string id) {
			switch(id.ToLower()) {
			case "chinamystery":
				return "Chinamystery";
			case "maskedballnights":
				return "Maskedballnights";
			default:
				return id;
			}
		}

		public bool IsReelControllerActiveForGame() {
			return this.getProgressiveActiveOnGame ();
		}

		public GameObject CreateSubSymbol(GameObject parent, float width, float height) {
			GameObject prog = null;
			if (this.getProgressiveActiveOnGame ()) {
				prog = this.CreateSymbol (parent, width, height);
			}
			return prog;
		}

		/// <summary>
		/// The position in symbolIndices is the reel and the value is the row. A spot is taken only
		/// if it is free, so a controller registered earlier keeps it and an error is logged.
		/// </summary>
		public List<List<IReelController>> AssignControllerToReelSpots(List<List<IReelController>> reelSpots) {
			if (!this.getProgressiveActiveOnGame () || !shouldShowProgressiveSymbols) {
				return reelSpots;
			}
			for (int reel = 0; reel < symbolIndices.Count; reel++) {
				int row = reel;
				int spot = symbolIndices [reel];
				if (spot >= 0) {
					if (reelSpots [row] [spot] != null) {
						PSLog.LogError ("Progressive IreelController tried to claim a spot thats already claimed.  Are we registering a different reelcontroller before progressives?");
					} else {
						reelSpots [row] [spot] = this;
					}
				}
			}
			return reelSpots;
		}

		public bool ShouldShowSymbolAtIndex(int reelIndex, int symbolIndex) {
			bool show = false;
			// True only when the reel index is in range and the stored row for that reel equals
			// symbolIndex.
			if (reelIndex>=0 && symbolIndices.Count > reelIndex && getProgressiveActiveOnGame() && shouldShowProgressiveSymbols && symbolIndices[reelIndex] == symbolIndex) {
				show = true;
			}
			return show;
		}

		/// <summary>
		/// Outside free-spin mode, with symbols shown, Random.Range(0, 25) returns 0 to 24, so a
		/// fake symbol appears about once in 25 calls.
		/// </summary>
		public bool ShouldShowFakeSymbol () {
			var isRespin = false;
			if (CurrentSlotsSubView != null && CurrentSlotsSubView.CurrentSpinController.IsFreeSpinMode ()) {
				isRespin = true;
			}
			if (this.getProgressiveActiveOnGame () && shouldShowProgressiveSymbols && !isRespin) {
				var rand = UnityEngine.Random.Range (0, 25);
				if (rand == 0) {
					return true;
				}
			}

			return false;
		
		}

		/// <summary>
		/// The subsymbol is moved vertically to yOffset and keeps its x and z. Only real reels,
		/// those with an index above -1, get an effect and are tracked.
		/// </summary>
		public void ShowSubSymbolAtIndex(GameObject subSymbol, int reelIndex, int symbolIndex, float yOffset) {
			if (getProgressiveActiveOnGame() && shouldShowProgressiveSymbols) {
				subSymbol.SetActive(true);
				// reelIndex is -1 for the temporary spinner symbol
				subSymbol.transform.localPosition = new Vector3(subSymbol.transform.localPosition.x, yOffset, subSymbol.transform.localPosition.z);
				if (reelIndex > -1) {
					ShowSymbolEffect(subSymbol, reelIndex);
				}
			}
		}

		public void HideSubSymbol(GameObject subSymbol) {
			// Hidden before its effect is stopped. It stays in currentSpinSubsymbols until the
			// next spin clears the list.
			subSymbol.SetActive(false);
			HideSymbolEffect(subSymbol);
		}

	}
}
