/*
 * Holds the client-side state of one adventure quest: progress built from a server state DTO, node
 * and stage updates, credits waiting to be collected, and the Unity assets and dialogs that show
 * it. The state constructor, or InitializeFromAdventureState, creates an AdventureQuestProgress
 * and subscribes to its events. Later DTOs pass through UpdateAdventure into that object, and its
 * events update NodeProgress, IsComplete and CreditsToCollect here. LoadAssetsForView has to
 * finish before the dialogs can show, because both dialog methods return early while UIConfig is
 * null. Whether the intro was seen is kept in player prefs against the adventure id, and Dispose
 * detaches the event handlers.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using UnityEngine;
using Newtonsoft.Json;
using DorveRo.DI.Utils;
using DorveRo.Network.Models;

public class AdventureQuest : IDisposable
{
	/// <summary>
	/// These texts also appear as literals in the methods below, for example the prefs key in
	/// InitializeFromAdventureState and SetSeenIntro, so a change here alone does not change that
	/// behaviour.
	/// </summary>
	private const string ADVENTURE_KEY = "ACTIVE ADVENTURE";

	private const string ADVENTURE_BUNDLE_NAME = "_meta/_adventurequest/adventure";

	private const string DIALOG_PATH = "prefabs/Dialogs/Meta/Adventure/AdventureQuestProgressDialog";

	private const string CHARACTER_ROUNDEL = "prefabs/Dialogs/Meta/Adventure/BaseCharacterRoundel";

	private const string NODE_POPUP = "Prefabs/NodePopup";

	private const string COLLECTION_CELEBRATION = "Prefabs/Effects/NodeAward";

	private const string ADVENTURE_COMPLETE = "Prefabs/Effects/EndCelibration";

	private const string NODE_PATHS = "Paths/";

	private Action<bool> onAssetsPrepared;

	private Action _onProgressDialogClosedCallback;

	private Action _onProgressDialogCollectCallback;

	private IPlayerPrefsAdapter _prefs;

	private AdventureAnalyticsTracker _tracker;

	/// <summary>
	/// Per instance, so a quest reports ready only after its own assets have loaded.
	/// Nothing shown here resets it.
	/// </summary>
	private bool _assetsAreReadyForView;

	/// <summary>
	/// Highest accumulator milestone index already shown for the current node.
	/// HasAccumlationToDisplay reads and raises it, and nothing shown here lowers it.
	/// </summary>
	public int previousAmountTriggered;

	/// <summary>
	/// Read through AdventureProgress, which the parameterless constructor leaves unset.
	/// </summary>
	public int StageCount
	{
		get
		{
			return AdventureProgress.TotalStages;
		}
	}

	public int NodesInStage
	{
		get
		{
			return AdventureProgress.TotalNodesInCurrentStage;
		}
	}

	public bool IsRepeatable { get; protected set; }

	public bool IsComplete { get; protected set; }

	public string AdventureId { get; protected set; }

	public DateTime EndDate { get; protected set; }

	public AdventureQuestProgress AdventureProgress { get; protected set; }

	public AdventureNodeProgress NodeProgress { get; protected set; }

	public AdventureQuestUIConfig UIConfig { get; protected set; }

	public Action StoredProgressDialogClosedCallback
	{
		get
		{
			return _onProgressDialogClosedCallback;
		}
	}

	public GameObject CharacterRoundel { get; protected set; }

	public GameObject NodePopupRoundel { get; protected set; }

	public GameObject NodeCollectionEffect { get; protected set; }

	public GameObject AdventureCompleteEffect { get; protected set; }

	public GameObject NodeObject { get; protected set; }

	public GameObject TrailEffectPrefab { get; protected set; }

	public GameObject DefaultAmbientFX { get; protected set; }

	public long? CreditsToCollect { get; protected set; }

	public bool HasSeenIntroDialog { get; protected set; }

	public AdventureAnalyticsTracker Tracker
	{
		get
		{
			return _tracker;
		}
	}

	/// <summary>
	/// With no NodeProgress the goal stays empty and this is false; otherwise any goal type
	/// containing "jackpot" in any letter case counts.
	/// </summary>
	public bool IsJackpotGoal
	{
		get
		{
		    var goal = string.Empty;
			if (NodeProgress != null)
			{
				goal = NodeProgress.GoalType.ToLowerInvariant();
			}
			return goal.Contains("jackpot");
		}
	}

	public virtual bool AssetsReadyForView
	{
		get
		{
			return _assetsAreReadyForView;
		}
	}

	public virtual bool Downloaded
	{
		get
		{
			// The bundle name depends on AdventureId, so this answers for this quest's own bundle,
			// or for the template bundle when the id is empty.
			return AssetBundleManager.IsBundleCached(GetAssetBundleName());
		}
	}

	public AdventureQuest()
	{
		_prefs = new PlayerPrefsAdapter();
		IsComplete = false;
		_tracker = new AdventureAnalyticsTracker();
	}

	/// <summary>
	/// IsComplete is copied before initialization, and _tracker is assigned after it, so an
	/// override of InitializeFromAdventureState sees Tracker as null.
	/// </summary>
	public AdventureQuest(AdventureStateDTO state)
	{
		_prefs = new PlayerPrefsAdapter();
		IsComplete = state.Complete;
		InitializeFromAdventureState(state);
		_tracker = new AdventureAnalyticsTracker();
	}

	public virtual void InitializeFromAdventureState(AdventureStateDTO state)
	{
		SetProgressFromAdventureState(state);
		AdventureId = state.Id;
		EndDate = state.EndDateTime;
		// Cached from the progress object so that OnNodeAdvanced can compare against the previous
		// node state.
		NodeProgress = AdventureProgress.CurrentNodeProgress;
		HasSeenIntroDialog = (_prefs.KeyExists("ACTIVE ADVENTURE") && _prefs.GetString("ACTIVE ADVENTURE").ToLowerInvariant() == AdventureId.ToLowerInvariant());
		// The intro counts as seen when prefs hold this id in any letter case, or when play has
		// already moved on: some goal accrued or a stage past the first.
		if (!HasSeenIntroDialog && ((NodeProgress != null && NodeProgress.GoalAccrued > 0L) || (AdventureProgress != null && AdventureProgress.CurrentStageIndex > 0)))
		{
			HasSeenIntroDialog = true;
		}
	}

	public virtual void UpdateAdventureProgress(AdventureNodeProgressDTO progress)
	{
		AdventureProgress.UpdateNodeProgress(progress);
	}

	public virtual void UpdateAdventure(AdventureCommonDTO common)
	{
		// Node progress is applied before the collect event when a DTO carries both.
		if (common.PossibleNodeProgress != null)
		{
			UpdateAdventureProgress(common.PossibleNodeProgress);
		}
		if (common.PossibleCollect != null)
		{
			CollectProgress(common.PossibleCollect);
		}
	}

	public virtual void CollectProgress(AdventureCollectDTO collectionEvent)
	{
		AdventureProgress.UpdateAdventureProgress(collectionEvent);
	}

	protected virtual void SetProgressFromAdventureState(AdventureStateDTO state)
	{
		// Handlers are subscribed only when the progress object is created; later states update it
		// in place, so each handler stays attached once.
		if (AdventureProgress == null)
		{
			AdventureProgress = new AdventureQuestProgress(this, state);
			AdventureProgress.OnCreditsCollected += OnCreditsCollected;
			AdventureProgress.OnNodeComplete += OnNodeComplete;
			AdventureProgress.OnStageComplete += OnStageComplete;
			AdventureProgress.OnAdventureComplete += OnAdventureComplete;
			AdventureProgress.OnNodeAdvanced += OnNodeAdvanced;
		}
		else
		{
			AdventureProgress.UpdateAdventureState(state);
		}
	}

	private void OnNodeAdvanced(AdventureNodeProgress progress)
	{
		// Only a change in accrued goal counts. The accumulator check runs against the old
		// NodeProgress and with no caller value, so it neither raises previousAmountTriggered nor
		// does more than trace. Both branches only log.
		if (progress.GoalAccrued != NodeProgress.GoalAccrued)
		{
			if (HasAccumlationToDisplay())
			{
				Trace.TraceInformation("SHOW PROGRESS IN THE ACCUMULATOR");
			}
			else if (progress.GoalAccrued == progress.GoalTarget)
			{
				Trace.TraceInformation("SHOW PROGRESS IN THE ACCUMULATOR");
			}
			NodeProgress = progress;
		}
	}

	private void OnAdventureComplete()
	{
		if (!IsComplete)
		{
			IsComplete = true;
		}
	}

	private void OnStageComplete()
	{
		Trace.TraceInformation("STAGE COMPLETE");
	}

	private void OnNodeComplete()
	{
		Trace.TraceInformation("NODE COMPLETE");
	}

	private void OnCreditsCollected(long collectedCredits)
	{
		// A later collect event overwrites any amount not yet consumed.
		CreditsToCollect = collectedCredits;
	}

	/// <summary>
	/// Call only while CreditsToCollect has a value, since reading Value of an empty long? throws
	/// InvalidOperationException; the staged amount is cleared once read.
	/// </summary>
	public long ConsumeStagedCredits()
	{
		long value = CreditsToCollect.Value;
		CreditsToCollect = null;
		Trace.TraceInformation("Credits Consumed");
		return value;
	}

	public void Dispose()
	{
		// Detaches the same five handlers that SetProgressFromAdventureState attached, so the
		// progress object no longer calls back into this quest.
		if (AdventureProgress != null)
		{
			AdventureProgress.OnCreditsCollected -= OnCreditsCollected;
			AdventureProgress.OnNodeComplete -= OnNodeComplete;
			AdventureProgress.OnStageComplete -= OnStageComplete;
			AdventureProgress.OnAdventureComplete -= OnAdventureComplete;
			AdventureProgress.OnNodeAdvanced -= OnNodeAdvanced;
		}
	}

	public virtual string GetAdventureAssetBundleName()
	{
		return "_meta/_adventurequest/adventure";
	}

	public virtual string GetAssetBundleName()
	{
		// The id is lower-cased for the bundle path, so an id of "Spring" gives "_quests/spring".
		string text = (!string.IsNullOrEmpty(AdventureId)) ? AdventureId : "adventure-template";
		return "_quests/" + text.ToLower();
	}

	public bool IsLargeWinGoal(string goal)
	{
		bool result = false;
		// The match ignores case; only these six spellings of the 5x and 10x win goals return
		// true.
		switch (goal.ToLowerInvariant())
		{
		case "get10xwins":
		case "10xwins":
		case "x10wins":
		case "get5xwins":
		case "5xwins":
		case "x5wins":
			result = true;
			break;
		}
		return result;
	}

	private bool CheckForAssets()
	{
		// Only these four assets decide readiness; the other prefabs loaded in LoadAssetsForView
		// may be null while the view is marked ready.
		if (UIConfig != null && CharacterRoundel != null && NodeCollectionEffect != null && AdventureCompleteEffect != null)
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// Each load is yielded before the next starts, so assets arrive one at a time. The UI config
	/// comes from this quest's own bundle, the character roundel from "main", and everything else
	/// from the shared adventure bundle. The view argument is not read.
	/// </summary>
	public virtual IEnumerator LoadAssetsForView(SubViewController view)
	{
		string specificBundle = GetAssetBundleName();
		string configAsset = "questUIConfig";
		Coroutine<AdventureQuestUIConfig> configLoaded = AssetBundleManager.GetAssetFromBundle<AdventureQuestUIConfig>(specificBundle, configAsset);
		yield return configLoaded.coroutine;
		UIConfig = configLoaded.Value;
		Coroutine<GameObject> configNodeObjectLoaded = AssetBundleManager.GetAssetFromBundle<GameObject>("_meta/_adventurequest/adventure", "Prefabs/Effects/NodeStates");
		yield return configNodeObjectLoaded.coroutine;
		NodeObject = configNodeObjectLoaded.Value;
		Coroutine<GameObject> configTrailEffectPrefabLoaded = AssetBundleManager.GetAssetFromBundle<GameObject>("_meta/_adventurequest/adventure", "Prefabs/Effects/Path");
		yield return configTrailEffectPrefabLoaded.coroutine;
		TrailEffectPrefab = configTrailEffectPrefabLoaded.Value;
		Coroutine<GameObject> defaultAmbientFXPrefabLoaded = AssetBundleManager.GetAssetFromBundle<GameObject>("_meta/_adventurequest/adventure", "Defaults/Effects/DefaultAmbientFX");
		yield return defaultAmbientFXPrefabLoaded.coroutine;
		DefaultAmbientFX = defaultAmbientFXPrefabLoaded.Value;
		Coroutine<GameObject> configBaseRoundelLoaded = AssetBundleManager.GetAssetFromBundle<GameObject>("main", "prefabs/Dialogs/Meta/Adventure/BaseCharacterRoundel");
		yield return configBaseRoundelLoaded.coroutine;
		CharacterRoundel = configBaseRoundelLoaded.Value;
		Coroutine<GameObject> nodePopupLoaded = AssetBundleManager.GetAssetFromBundle<GameObject>("_meta/_adventurequest/adventure", "Prefabs/NodePopup");
		yield return nodePopupLoaded.coroutine;
		NodePopupRoundel = nodePopupLoaded.Value;
		Coroutine<GameObject> nodeCollectionLoaded = AssetBundleManager.GetAssetFromBundle<GameObject>("_meta/_adventurequest/adventure", "Prefabs/Effects/NodeAward");
		yield return nodeCollectionLoaded.coroutine;
		NodeCollectionEffect = nodeCollectionLoaded.Value;
		Coroutine<GameObject> adventureCompleteLoaded = AssetBundleManager.GetAssetFromBundle<GameObject>("_meta/_adventurequest/adventure", "Prefabs/Effects/EndCelibration");
		yield return adventureCompleteLoaded.coroutine;
		AdventureCompleteEffect = adventureCompleteLoaded.Value;
		SoundManager.GetInstance().CacheSoundEffect("_meta/_adventurequest/adventure", "Audio/Adventure_Open");
		SoundManager.GetInstance().CacheSoundEffect("_meta/_adventurequest/adventure", "Audio/Adventure_Close");
		SoundManager.GetInstance().CacheSoundEffect("_meta/_adventurequest/adventure", "Audio/Adventure_FullSequence");
		SoundManager.GetInstance().CacheSoundEffect("_meta/_adventurequest/adventure", "Audio/Adventure_IncompleteToActive");
		SoundManager.GetInstance().CacheSoundEffect("_meta/_adventurequest/adventure", "Audio/Adventure_CompleteNodes_end");
		SoundManager.GetInstance().CacheSoundEffect("_meta/_adventurequest/adventure", "Audio/Adventure_Lastnode_winRise");
		SoundManager.GetInstance().CacheSoundEffect("_meta/_adventurequest/adventure", "Audio/Adventure_PanelTransition");
		SoundManager.GetInstance().CacheSoundEffect("_meta/_adventurequest/adventure", "Defaults/Audio/DefaultAdventure_MusicLoop");
		SoundManager.GetInstance().CacheSoundEffect("_meta/_adventurequest/adventure", "Defaults/Audio/DefaultAdventure_CelebrationLoop");
		// Each stage names a JSON path file holding a list of Vector3. When the file loads, its
		// points replace that stage's node layout. A missing file leaves the stage's existing
		// layout as it is.
		foreach (AdventureQuestUIStageConfig stageConfig in UIConfig.StageConfigs)
		{
			Coroutine<TextAsset> loadedPath = AssetBundleManager.GetAssetFromBundle<TextAsset>("_meta/_adventurequest/adventure", "Paths/" + stageConfig.NodePath + ".json");
			yield return loadedPath.coroutine;
			if (loadedPath.Value != null)
			{
				List<Vector3> posVector = new List<Vector3>();
				posVector = JsonConvert.DeserializeObject<List<Vector3>>(loadedPath.Value.text);
				List<CustomUIPosition> positions = new List<CustomUIPosition>();
				foreach (Vector3 pos in posVector)
				{
					positions.Add(new CustomUIPosition(pos));
				}
				stageConfig.NodeConfigs = new AdventureQuestUINodeConfig(positions);
			}
		}
		// The ready flag is set only when the load succeeds; on failure an error is logged and
		// AssetsReadyForView stays false.
		if (CheckForAssets())
		{
			PSLog.LogWarning("ADVENTURE ASSETS READY");
			_assetsAreReadyForView = true;
		}
		else
		{
			PSLog.LogError("ADVENTURE FATAL FAILURE");
		}
	}

	public virtual void ShowIntroductionDialog()
	{
		ShowProgressDialog();
	}

	/// <summary>
	/// With no UIConfig this returns without showing anything and without calling onClose.
	/// </summary>
	public virtual void ShowProgressDialog(Action onClose = null, bool checkForAutoDismiss = false)
	{
		if (!(UIConfig != null) || !(UIConfig is AdventureQuestUIConfig))
		{
			return;
		}
		// The view stays locked from here until the dialog has loaded and its callback unlocks it.
		EventManager.OnLockView(true);
		string path = "prefabs/Dialogs/Meta/Adventure/AdventureQuestProgressDialog";
		// The dismiss handler first checks the suppressed event queue and turns input back on if
		// needed, then runs the caller's onClose.
		Action dismissedCallback = delegate
		{
			GlobalEventManager.GetInstance().CheckSupressQueue();
			if (!GuiWidgetManager.GetInstance().IsInputEnabled())
			{
				GuiWidgetManager.GetInstance().EnableInput(true);
			}
			if (onClose != null)
			{
				onClose();
			}
		};
		// Stored so that StoredProgressDialogClosedCallback can hand the same dismiss handler to
		// others.
		_onProgressDialogClosedCallback = dismissedCallback;
		DialogManager.GetInstance().ShowDialogInAssetBundle("main", path, delegate(Dialog dialog)
		{
			EventManager.OnUnlockView();
			AdventureQuestProgressDialog adventureQuestProgressDialog = (AdventureQuestProgressDialog)dialog;
			adventureQuestProgressDialog.SetUpDialog(this, UIConfig);
			adventureQuestProgressDialog.SetDismissedCallback(dismissedCallback);
			if (checkForAutoDismiss)
			{
				AdventureQuestController adventureController = SlotsMetaControllers.GetInstance().AdventureController;
				// Started on the dialog's own MonoBehaviour, so Unity stops the coroutine when the
				// dialog object is destroyed.
				adventureQuestProgressDialog.StartCoroutine(adventureController.AutoDismissDialog(this));
			}
		});
	}

	public virtual void ShowAdventureComplete(Action onClose = null, Action onOpen = null)
	{
		if (!(UIConfig != null) || !(UIConfig is AdventureQuestUIConfig))
		{
			return;
		}
		string bundleName = "_meta/_adventurequest/adventure";
		string path = "prefabs/Dialogs/Meta/Adventure/AdventureQuestProgressDialog";
		Action dismissedCallback = delegate
		{
			GlobalEventManager.GetInstance().CheckSupressQueue();
			if (!GuiWidgetManager.GetInstance().IsInputEnabled())
			{
				GuiWidgetManager.GetInstance().EnableInput(true);
			}
			if (onClose != null)
			{
				onClose();
			}
		};
		_onProgressDialogClosedCallback = dismissedCallback;
		// Unlike ShowProgressDialog, this loads the dialog from the adventure bundle and does not
		// lock the view. Completion mode is forced before SetUpDialog runs.
		DialogManager.GetInstance().ShowDialogInAssetBundle(bundleName, path, delegate(Dialog dialog)
		{
			AdventureQuestProgressDialog adventureQuestProgressDialog = (AdventureQuestProgressDialog)dialog;
			adventureQuestProgressDialog.OverrideShowCompletion(true);
			adventureQuestProgressDialog.SetUpDialog(this, UIConfig);
			adventureQuestProgressDialog.SetDismissedCallback(dismissedCallback);
		});
	}

	public virtual void ShowCompletionDialog(Action onClose = null, bool checkForAutoDismiss = false)
	{
		ShowProgressDialog(onClose, checkForAutoDismiss);
	}

	public virtual void SetSeenIntro(bool value)
	{
		if (value)
		{
			// Storing the id makes the next InitializeFromAdventureState report the intro as seen;
			// clearing the key undoes that for every adventure.
			_prefs.SetString("ACTIVE ADVENTURE", AdventureId);
		}
		else
		{
			_prefs.DeleteKey("ACTIVE ADVENTURE");
		}
		HasSeenIntroDialog = value;
	}

	/// <summary>
	/// Decides whether the accumulator bar should show for the current node. A value of -1 means
	/// the caller passes no last-seen amount: the check still runs, but no milestone is stored and
	/// the fallback returns false.
	/// </summary>
	public virtual bool HasAccumlationToDisplay(int currentAccumulation = -1)
	{
		if (IsComplete || UIConfig == null)
		{
			return false;
		}
		int goalTarget = Convert.ToInt32(NodeProgress.GoalTarget);
		// Milestone step: target 20 with frequency 0.25 gives a step of 5. Convert.ToInt32 rounds
		// to even, so target 6 with 0.25 (1.5) gives 2. A step of 0 skips the milestone loop.
		int milestoneStep = Convert.ToInt32((float)goalTarget * UIConfig.TriggerAccumulatorBarFrequency);
		int goalAccrued = Convert.ToInt32(NodeProgress.GoalAccrued);
		// The same accrued amount as the caller last saw means nothing new to show.
		if (currentAccumulation != -1 && currentAccumulation == goalAccrued)
		{
			return false;
		}
		// Targets below 5, or a step of 0, skip milestones; the bar shows whenever the accrued
		// total has grown past the caller's last value.
		if (NodeProgress.GoalTarget >= 5 && milestoneStep > 0)
		{
			float milestoneCount = (float)goalTarget / (float)milestoneStep;
			int milestoneIndex = 0;
			// Finds the highest milestone whose threshold lies below the accrued amount. With
			// target 20, step 5 and accrued 12, thresholds 0, 5 and 10 pass, so the index becomes
			// 2.
			for (int i = 0; (float)i < milestoneCount; i++)
			{
				int threshold = i * milestoneStep;
				if (currentAccumulation != -1 && goalAccrued > threshold)
				{
					milestoneIndex = i;
				}
			}
			// If the highest passed milestone was already shown, aim at the next one. With accrued
			// 12, step 5 and previousAmountTriggered 2, milestoneIndex becomes 3 and the milestone is 15, so
			// nothing shows yet.
			if (previousAmountTriggered >= milestoneIndex)
			{
				milestoneIndex++;
			}
			int milestoneThreshold = milestoneStep * milestoneIndex;
			Trace.TraceInformation("CURRENT MILESTONE {0}", milestoneThreshold);
			bool reachedMilestone = currentAccumulation != -1 && goalAccrued >= milestoneThreshold;
			Trace.TraceInformation("SHOULD PROBABLY ACCUMULATE ? {0}", reachedMilestone);
			// Shows only when a higher milestone than last time is reached and something has
			// accrued; storing milestoneIndex below stops the same milestone from firing twice.
			bool shouldAccumulate = goalAccrued > 0 && goalAccrued >= milestoneThreshold && milestoneIndex > previousAmountTriggered;
			if (shouldAccumulate && currentAccumulation != -1)
			{
				previousAmountTriggered = milestoneIndex;
			}
			Trace.TraceInformation("TARGET {0} AMOUNT {1} ACCRUED {2} SHOULD ACCUMULATE ? {3}", goalTarget, milestoneStep, goalAccrued, shouldAccumulate);
			return shouldAccumulate;
		}
		// Fallback for small targets: with target 4, a last-seen value of 1 and accrued 3, the bar
		// shows.
		return currentAccumulation != -1 && currentAccumulation < goalAccrued;
	}
}
