/*
 * Shows an adventure's progress as a row of horizontally scrolling stage cards, each carrying node
 * markers, with a character roundel, stage text, progress bar and countdown above them. Awake
 * resolves child objects by fixed paths and wires the help buttons. SetUpDialog stores the
 * adventure and config, calls Apply to clone stage cards and nodes on the first build, fills the
 * texts, and picks at most one animation routine (node completion, stage completion, adventure
 * completion or introduction) into _animationCoroutine. OnAnimateInComplete starts that routine
 * only after the entrance animation, so SetUpDialog has to run before the dialog animates in.
 * Stage and node objects are always looked up by the names "Stage_{i}" and "Nodes/Node_{k}", so
 * those lookups depend on the names BuildStages and BuildNodes give.
 */
using System;
using System.Diagnostics;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Debug = UnityEngine.Debug;
using Object = UnityEngine.Object;

public class AdventureQuestProgressDialog : SliderDialog
{
   
    #region References
    /// <summary>
    /// Awake reassigns every one of these references from fixed child paths, so any value set in
    /// the inspector is replaced at runtime.
    /// </summary>
    [SerializeField] private Transform _cardsContainer;
    [SerializeField] private Transform _characterRoundel;
    [SerializeField] private ScalingButton _helpButton;
    [SerializeField] private ScalingButton _closeButton;
    [SerializeField] private ScalingButton _helpDialogCloseButton;
    [SerializeField] private tk2dTextMesh _adventureTimer;
	[SerializeField] private tk2dTextMesh _stageText;
	[SerializeField] private tk2dTextMesh _itemCountText;
	[SerializeField] private ProgressBarController _progressBar;
	#endregion

    #region  Runtime Properties
    /// <summary>
    /// Set by SetUpDialog. Most routines read it without a null check, so they must only run after
    /// setup.
    /// </summary>
    [HideInInspector] public AdventureQuest Adventure { get; protected set; }

    [HideInInspector] public AdventureQuestUIConfig UIConfig {get; protected set; }

    [HideInInspector] public GameObject CharacterRoundel {get; protected set; }

    /// <summary>
    /// Invoked by DisplayNodeCompletionEffect once a collection effect reports that it has
    /// finished.
    /// </summary>
    [HideInInspector] public Action CompletionEffectAction {get; protected set; }

    /// <summary>
    /// False after Awake and set true when UpdateCards receives the built cards.
    /// ProcessDialogObject builds stages and nodes only while it is false, so each instance builds
    /// them once.
    /// </summary>
    [HideInInspector] public bool HasBeenBuilt { get; protected set; }

    /// <summary>
    /// Stage the adventure is currently on, set by SetUpDialog. The animation routines read it, and
    /// OnSliderEndDrag uses it to stop swiping past the stage the player has reached.
    /// </summary>
    private int _stageIndex;
    /// <summary>
    /// Node index set by SetUpDialog. ShowNodeDialog uses it together with _stageIndex to pick the
    /// node the popup attaches to.
    /// </summary>
    public int NodeIndex;

	/// <summary>
	/// When true, SetUpDialog replays the adventure-complete sequence, but only when no credits are
	/// pending and the intro has already been seen.
	/// </summary>
	[HideInInspector] public bool ShowAdventureCompletion { get; protected set; }

	private GameObject _helpDialog;
	private GameObject _questProgressObject;
	#endregion

	/// <summary>
	/// Created by SetUpDialog but not started there. OnAnimateInComplete starts it, so at most one
	/// routine runs per setup.
	/// </summary>
	private IEnumerator _animationCoroutine;
	private bool _animatingCompletionRoutinesComplete;

	/// <summary>
	/// Paths relative to the dialog root that ProcessDialogObject looks up. The entry whose name
	/// contains "stage_0" becomes the prototype that is cloned for every other stage.
	/// </summary>
	private List<string> _movingParts = new List<string>
	{
		"Body/Cards/anchor/ui/Stage_0",
		"Body/CharacterContainer",
		"Body/QuestProgress",
	};

	/// <summary>
	/// Reached through the delegate BuildStages passes in, with the prototype card first and its
	/// clones after it. Storing the list in the base class's cards gives OnSliderEndDrag and
	/// ProcessDialogObject their card count, and it marks the dialog as built.
	/// </summary>
	public void UpdateCards(List<GameObject> newCards)
	{
		shouldCreateLeftRightButtons = false;
		cards = newCards;
		if (!HasBeenBuilt)
		{
			HasBeenBuilt = true;
		}
	}

	private const string DIALOG_NAME = "AdventureQuestProgressDialog";
	private const string ADVENTURE_AUDIO_PATH = "_meta/_adventurequest/adventure";
	private const float ADVENTURE_AUDIO_VOLUME = 0.5f;
	/// <summary>
	/// Keeps a single action; a second call replaces the first.
	/// </summary>
	public void RegisterCompletionAction(Action completionAction)
	{
		CompletionEffectAction = completionAction;
	}

	/// <summary>
	/// Must be called before SetUpDialog to affect which routine is chosen.
	/// </summary>
	public void OverrideShowCompletion(bool value)
	{
		ShowAdventureCompletion = value;
	}

	/// <summary>
	/// The mask, inset and button flags are all assigned before base.Awake is called at the end.
	/// </summary>
	protected override void Awake()
	{
		shouldCreateDialogMask = false;
		HasBeenBuilt = false;
		shouldCreateLeftRightButtons = false;
		maskInsetLeft = -50;
		maskInsetRight = -50;
		maskInsetTop = -15;
		maskInsetBottom = -15;
		// Sizes the slider's collider to the UI camera's screen extents so a drag started anywhere
		// on screen reaches the slider.
		slider.SetColliderSize(new Vector3(GameObject.Find("UICamera").GetComponent<tk2dCamera>().ScreenExtents.width, GameObject.Find("UICamera").GetComponent<tk2dCamera>().ScreenExtents.height,1));
		_questProgressObject = GameObjectUtils.GetChildGameObjectByName(this.gameObject, "Body/QuestProgress");
		_adventureTimer = GameObjectUtils.GetChildGameObjectByName(this.gameObject, "Body/QuestProgress/TimerAlertBanner/AlertCountText").GetComponent<tk2dTextMesh>();
		_stageText = GameObjectUtils.GetChildGameObjectByName(this.gameObject, "Body/QuestProgress/StageTextBackground/NP-stageDescription").GetComponent<tk2dTextMesh>();
		_progressBar = GameObjectUtils.GetChildGameObjectByName(this.gameObject, "Body/QuestProgress/ProgressBar").GetComponent<ProgressBarController>();
		_itemCountText = GameObjectUtils.GetChildGameObjectByName(this.gameObject, "Body/QuestProgress/ProgressBar/ProgressText/AmountText").GetComponent<tk2dTextMesh>();
		// Parent of the Stage_n cards. Moving its localPosition scrolls every card, and
		// GetStageContainer searches its children.
		_cardsContainer = this.transform.FindChild("Body/Cards/anchor/ui");
		_characterRoundel = GameObjectUtils.GetChildGameObjectByName(this.gameObject, "Body/CharacterContainer").transform;
		_helpDialog = GameObjectUtils.GetChildGameObjectByName(this.gameObject, "Body/HelpDialog-CustomUISprite");
		Transform helpButtonTransform = this.transform.FindChild("Body/HelpButton");
		_helpButton = helpButtonTransform != null ? helpButtonTransform.GetComponent<ScalingButton>() : null;
		// Subscribing here needs the help button to exist under Body/HelpButton.
		_helpButton.ButtonPressedEvent += GetHelp;
		Transform closeButtonTransform = this.transform.FindChild("Body/NP-closeButton");
		_closeButton = closeButtonTransform != null ? closeButtonTransform.GetComponent<ScalingButton>() : null;
		Transform helpDialogCloseButton = this.transform.FindChild("Body/HelpDialog-CustomUISprite/helpDialogCloseButton");
		_helpDialogCloseButton = helpDialogCloseButton != null ? helpDialogCloseButton.GetComponent<ScalingButton>() : null;
		_helpDialogCloseButton.ButtonPressedEvent += CloseHelpDialog;
		base.Awake();
	}

	/// <summary>
	/// Shows the help overlay and hides the close and help buttons, leaving the overlay's own close
	/// button as the way back. CloseHelpDialog undoes each step.
	/// </summary>
	private void GetHelp(BaseButton button)
	{
		SoundManager.GetInstance().PlaySoundEffect(bundleName: ADVENTURE_AUDIO_PATH,
		                                           effectPath: "Audio/Adventure_Open", volume: ADVENTURE_AUDIO_VOLUME);
		_helpDialog.SetActive(true);
		_closeButton.gameObject.SetActive(false);
		_helpButton.gameObject.SetActive(false);
	}

	private void CloseHelpDialog(BaseButton button)
	{
		SoundManager.GetInstance().PlaySoundEffect(bundleName: ADVENTURE_AUDIO_PATH,
		                                           effectPath: "Audio/Adventure_Close", volume: ADVENTURE_AUDIO_VOLUME);
		_helpDialog.SetActive(false);
		_closeButton.gameObject.SetActive(true);
		_helpButton.gameObject.SetActive(true);
	}
	#region PUBLIC_METHODS

	/// <summary>
	/// Prepares the dialog for one adventure. It builds cards and nodes through Apply, fills the
	/// header, stage, progress and timer displays, then decides from the adventure's state which
	/// routine should play once the dialog has animated in.
	/// </summary>
	public void SetUpDialog(AdventureQuest adventure, AdventureQuestUIConfig config)
	{
		// Stops every sound effect, including loops left over from an earlier opening.
		// SetStageEffects or PlayAdventureComplete starts the stage music again.
		SoundManager.GetInstance().StopAllSoundEffects();
		Adventure = adventure;
		UIConfig = config;
		// Distance between neighbouring cards. Card n sits at x = -n * CARD_OFFSET inside the
		// container.
		CARD_OFFSET = UIConfig.ScrollConfig.CardOffset;
		// In the complete state the last stage and its last node are used. Example: 3 stages with
		// 5 nodes in the last one gives stage 2, node 4.
		int? stageIndex = adventure.AdventureProgress.IsInCompleteState ? UIConfig.StageConfigs.Length - 1 : adventure.AdventureProgress.CurrentStageIndex;
		int? nodeIndex = adventure.AdventureProgress.IsInCompleteState
			? UIConfig.StageConfigs[UIConfig.StageConfigs.Length - 1].NodeConfigs.NodePositions.Count - 1
			: adventure.AdventureProgress.CurrentNodeIndex;
		Apply(UIConfig, stageIndex: stageIndex, nodeIndex: nodeIndex, cardOffset: CARD_OFFSET);
		_helpDialog.SetActive(false);
		// Null indexes fall back to 0 for the stored values.
		_stageIndex = stageIndex.HasValue ? stageIndex.Value : 0;
		NodeIndex = nodeIndex.HasValue ? nodeIndex.Value : 0;

		// Card shown first, whose effects and completed nodes are prepared. The branches below
		// move it when a routine needs to start from an earlier card.
		var initialIndex = _stageIndex;
		UpdateFormattedAdventureTimer(SlotsMetaControllers.GetInstance().AdventureController.CurrentAdventureTimeLeftString());
		UpdateHeaderText();
		UpdateStageText();
		UpdateProgressText();
		SetProgressBar();
		// Set when the adventure-complete sequence will run. That sequence animates every node
		// itself, so the static completed nodes and stage effects are skipped.
		var completionPending = false;
		// A non-null CreditsToCollect means a node, stage or the whole adventure has just been
		// finished and a reward is waiting to be shown.
		if (Adventure.CreditsToCollect != null)
		{
			var nodeIndexIsValidAndGreaterThanZero = nodeIndex != null && nodeIndex.Value > 0;
			var adventureIsComplete = Adventure.IsComplete;
			// The roundel, progress panel and buttons stay hidden while the routine plays. The
			// routines bring them back with ShowUI or by enabling the buttons.
			HideUI();
			// A node past the first one is current and the adventure is not done, so a node inside
			// the current stage was just finished.
			if (nodeIndexIsValidAndGreaterThanZero && !adventureIsComplete)
			{
				// Both branches start the node-completion sequence of the node actually finished: the
				// reported node progress's, or the one before the current node when a later spin has
				// already moved the reported progress on to the current node.
				if (Adventure.NodeProgress.NodeIndex < nodeIndex.Value)
				{
					Trace.TraceInformation("NodeIndex is nullable and Greater Than Adventure.NodeProgres.NodeIndex");
					Trace.TraceInformation("NodeIndex {0} Adventure.NodeProgres.NodeIndex {1}", nodeIndex.Value, Adventure.NodeProgress.NodeIndex);
					// Example: nodeIndex 3 with reported node progress 2 gives a completion on
					// node 2 and a trail to node 3.
					nodeIndex = Adventure.NodeProgress.NodeIndex;
					_animationCoroutine = PlayNodeCompletion(nodeIndex);
				}
				else
				{
                    Trace.TraceInformation("NodeIndex is nullable and less than or equal to Adventure.NodeProgres.NodeIndex");
                    Trace.TraceInformation("NodeIndex {0} Adventure.NodeProgres.NodeIndex {1}", nodeIndex.Value, Adventure.NodeProgress.NodeIndex);
				    // Example: nodeIndex 3 with reported node progress 3 gives a completion on
				    // node 2 and a trail to node 3.
				    _animationCoroutine = PlayNodeCompletion(nodeIndex - 1);
				}
			}
			else if ((nodeIndexIsValidAndGreaterThanZero && adventureIsComplete) || (!nodeIndexIsValidAndGreaterThanZero && adventureIsComplete))
			{
				_animationCoroutine = PlayAdventureComplete();
				// The completion routine scrolls through every stage from the first, so the view
				// starts on card 0.
				initialIndex = 0;
				completionPending = true;
			}
			else
			{
				// The current node is null or 0 and the adventure is not done, so a stage was just
				// finished. The view starts one card back so the routine can scroll forward.
				// Example: stage 2, node 0 starts on card 1.
				_animationCoroutine = PlayStageCompletion();
				initialIndex--;
			}
		}
		else if (Adventure.HasSeenIntroDialog == false)
		{
			Trace.TraceWarning("Trying to watch intro...");
			Adventure.SetSeenIntro(true);
			_animationCoroutine = PlayIntroduction();
		}
		else if(ShowAdventureCompletion)
		{
			// Replay of the completion sequence without rewards or tracking.
			_animationCoroutine = PlayAdventureComplete(true);
            initialIndex = 0;
			completionPending = true;
		}
		// Places the cards instantly, with no scroll animation.
		SnapToCardPosition(initialIndex, UIConfig);
		AnchorUIElements();
		if(!completionPending)
		{
			SetStageEffects(initialIndex);
			SetUpCompletedNodes(initialIndex);
		}
		// With no routine pending, the current node is made active now. The routines that need it
		// do this themselves when they finish.
		if (_animationCoroutine == null && !Adventure.IsComplete)
		{
			SetActiveTargetNode(initialIndex);
		}
		// Buttons stay hidden until the pending routine finishes and turns them back on.
		if (_animationCoroutine != null)
		{
			_helpButton.gameObject.SetActive(false);
			_closeButton.gameObject.SetActive(false);
		}
	}
	#endregion

	/// <summary>
	/// Takes a new offset only when one is given and it differs from the current one, then scrolls
	/// with animation to the stage's card.
	/// </summary>
	public void UpdateCardPosition(int stageIndex, float? offset)
	{
		if (offset != null && CARD_OFFSET != offset.Value)
		{
			CARD_OFFSET = offset.Value;
		}
		NewPageActive(stageIndex);
	}

	/// <summary>
	/// Sets the card container's position at once. Example: offset 1000 and stage 2 give x = -2000.
	/// The second branch covers calls made before UIConfig is stored, using the passed config and
	/// finding the container by path.
	/// </summary>
	public void SnapToCardPosition(int stageIndex, AdventureQuestUIConfig config = null)
	{
		if (UIConfig != null && UIConfig.ScrollConfig != null && _cardsContainer != null)
		{
			var newPosition = new Vector3(stageIndex * (-CARD_OFFSET), 0, 0);
			_cardsContainer.localPosition = newPosition;
		}
		else if (config != null && config.ScrollConfig != null )
		{
			var cards = this.transform.FindChild("Body/Cards/anchor/ui");
			var newPosition = new Vector3(stageIndex * (-config.ScrollConfig.CardOffset), 0, 0);
			cards.localPosition = newPosition;
        }
	}

	/// <summary>
	/// Plays "CompleteLoop" on every node of all earlier stages and on the nodes before currentNode
	/// in this stage. With credits pending the just-finished node is left out, because the routine
	/// animates it. Example: CurrentNodeIndex 3 with credits loops nodes 0 and 1 and leaves node 2.
	/// A complete adventure loops all nodes, and an explicit nodeIndex overrides both cases.
	/// </summary>
	private void SetUpCompletedNodes(int stageIndex, int? nodeIndex = null)
	{
		if (UIConfig != null && _cardsContainer != null && Adventure != null)
		{
			var stageConfig = UIConfig.StageConfigs[stageIndex];
			var adventureProgress = Adventure.AdventureProgress;
			var isStageComplete = Adventure.CreditsToCollect != null;
			var currentNode = isStageComplete ? adventureProgress.CurrentNodeIndex - 1 : adventureProgress.CurrentNodeIndex;
			if (Adventure.IsComplete)
			{
				currentNode = stageConfig.NodeConfigs.NodePositions.Count;
			}
			currentNode = nodeIndex != null ? nodeIndex.Value : currentNode;
			var stageContainer = GetStageContainer(stageIndex);
			//First update all the previously finished stage markers
			if (stageIndex > 0)
			{
				for (int i = stageIndex - 1; i >= 0; i--)
				{
					var finishedStageContainer = GetStageContainer(i);
					for (int k = 0; k < UIConfig.StageConfigs[i].NodeConfigs.NodePositions.Count; k++)
					{
						var nodeObj = GetNode(finishedStageContainer, k);
						Animator anim = nodeObj.GetComponent<Animator>();
						if (anim != null)
						{
							anim.Play("CompleteLoop");
						}
					}
				}
			}
			// Covers nodes 0 through currentNode - 1. A node count equal to the stage's node count
			// marks the whole stage.
			for (int i = 0; i < currentNode; i++)
			{
				var node = GetNode(stageContainer, i);
				Animator anim = node.GetComponent<Animator>();
				if (anim != null)
				{
					anim.Play("CompleteLoop");
				}
			}
		}
	}

	/// <summary>
	/// Plays "Active" on the target node. When the config makes nodes clickable, it also adds a
	/// BoxCollider sized to the first active child sprite's bounds and a BaseButton that opens the
	/// remaining-percent popup. Each call adds new components to that node.
	/// </summary>
	private void SetActiveTargetNode(int stageIndex, int? nodeIndex = null)
	{
		if (UIConfig != null && _cardsContainer != null && Adventure != null)
		{
			var adventureProgress = Adventure.AdventureProgress;
			// Defaults to the progress's current node when no index is given.
			var currentNodeIndex = nodeIndex == null ? adventureProgress.CurrentNodeIndex : nodeIndex.Value;
			var stageContainer = GetStageContainer(stageIndex);
			var node = GetNode(stageContainer, currentNodeIndex);
			var anim = node.GetComponent<Animator>();
			if (anim != null)
			{
				anim.Play("Active");
			}
			if (UIConfig.ClickableNode)
			{
				var spriteRenderer = node.transform.GetComponentInChildren<SpriteRenderer>(false);
				if (spriteRenderer)
				{
					var collider = node.AddComponent<BoxCollider>();
					collider.size = new Vector3(spriteRenderer.bounds.size.x, spriteRenderer.bounds.size.y, 1);
				}
				var buttonComponent = node.AddComponent<BaseButton>();
				buttonComponent.ButtonPressedEvent += OnNodeButtonPressed;
			}
		}
	}

	/// <summary>
	/// The button stays disabled until ShowNodeDialog re-enables it, so repeated taps cannot stack
	/// popups.
	/// </summary>
	public void OnNodeButtonPressed(BaseButton button)
	{
		button.SetButtonEnabled(false);
		this.StartCoroutine(ShowNodeDialog(button));
	}
	
	/// <summary>
	/// Attaches a popup above the node at _stageIndex/NodeIndex, not necessarily the pressed one.
	/// It shows the share of the current goal still remaining for five real-time seconds, then
	/// destroys the popup. In the complete state it only waits a frame before re-enabling the
	/// button.
	/// </summary>
	public IEnumerator ShowNodeDialog(BaseButton button)
	{
		var progress = Adventure.AdventureProgress;
		if (!progress.IsInCompleteState)
		{
			var nodePopupObject = Instantiate(Adventure.NodePopupRoundel) as GameObject;
			nodePopupObject.transform.SetParent(GetNode(GetStageContainer(_stageIndex), NodeIndex).transform);
			if (nodePopupObject != null)
			{
				nodePopupObject.transform.localPosition = new Vector3(0, 240, -1);
				// Example: 375 accrued of 1000 gives 62.5, shown as "62.5% Remaining". A small
				// positive remainder such as 0.05 is raised to 0.1 so it does not display as 0%.
				// Any overshoot past the target becomes 0.
				float percentRemaining = 100f - ((float)progress.CurrentNodeProgress.GoalAccrued
				                                  / (float)progress.CurrentNodeProgress.GoalTarget) * 100f;
				if (percentRemaining <= 0.1 && percentRemaining > 0)
				{
					percentRemaining = 0.1f;
				}
				else if (percentRemaining <= 0)
				{
					percentRemaining = 0f;

				}
				var amount = string.Format("{0:0.#}", percentRemaining);
				amount = amount + "%";
				var popupText = amount + " Remaining";

				var text = nodePopupObject.transform.FindChild("Dialog/dialogText").GetComponent<tk2dTextMesh>();
				tk2dTextMeshUtils.SetText(text, popupText);

			}
			// Real-time wait, so it is unaffected by Time.timeScale.
			yield return new WaitForSecondsRealtime(5);
			Object.Destroy(nodePopupObject);
		}
		else
		{
			yield return null;
		}
		button.SetButtonEnabled(true);
	}
	
	/// <summary>
	/// For an index inside the configured stages, this adds an ambient effect under the stage named
	/// "&lt;stage&gt;_Effects", using the config prefab first and the adventure's default second.
	/// It also starts looping stage music. ClearEffectsInStage finds the effect by that exact name.
	/// An index of -1 or past the last stage does nothing.
	/// </summary>
	private void SetStageEffects(int stageIndex)
	{
		if (stageIndex > -1 && UIConfig != null && stageIndex < UIConfig.StageConfigs.Length)
		{
			var stageContainer = GetStageContainer(stageIndex);
			if (stageContainer != null)
			{
				if (UIConfig.DialogEffectPrefab.go != null)
				{
					var effectsId = string.Format("{0}_Effects", stageContainer.name);
					var ambientEffect = Instantiate(UIConfig.DialogEffectPrefab.go) as GameObject;
					ambientEffect.transform.SetParent(stageContainer.transform,false);
					ambientEffect.name = effectsId;
				}
				else if (Adventure.DefaultAmbientFX != null)
				{
					var effectsId = string.Format("{0}_Effects", stageContainer.name);
					var ambientEffect = Instantiate(Adventure.DefaultAmbientFX) as GameObject;
					ambientEffect.transform.SetParent(stageContainer.transform, false);
					ambientEffect.name = effectsId;
				}
			}
			if (UIConfig.StageAudio != null)
			{
				// Looped. coAnimateOut stops it by clip, or by the name DefaultAdventure_MusicLoop
				// for the bundled default.
				SoundManager.GetInstance().PlaySoundEffect(clip: UIConfig.StageAudio, volume: ADVENTURE_AUDIO_VOLUME, loop: true);
			}
			else
			{
				SoundManager.GetInstance().PlaySoundEffect(bundleName: ADVENTURE_AUDIO_PATH,
				                                           effectPath: "Defaults/Audio/DefaultAdventure_MusicLoop", volume: ADVENTURE_AUDIO_VOLUME, loop: true);
			}
		}
	}
	#region INTERNAL_METHODS
	private void SetDialog(AdventureQuestCharacterRoundel roundel, string dialog)
	{
		roundel.SetText(dialog);
	}

	/// <summary>
	/// Scrolls the container with animation to -page * CARD_OFFSET over the config's scroll
	/// duration.
	/// </summary>
	protected override void NewPageActive(int pageNumber)
	{
		if (_cardsContainer != null)
		{
			var newPosition = new Vector3(pageNumber * (-CARD_OFFSET), 0, 0);
			this.StartCoroutine(ScrollToPosition(_cardsContainer, newPosition, UIConfig.ScrollConfig.ScrollDuration));
		}
	}

	/// <summary>
	/// Lerps from the current position toward the target. Each frame it advances elapsed time by
	/// Time.fixedDeltaTime, not by that frame's real time, so the loop always runs about duration /
	/// fixedDeltaTime frames. Example: 0.5 with 0.02 runs 25 frames. A zero duration snaps at once.
	/// </summary>
	private IEnumerator ScrollToPosition(Transform scroller, Vector3 newPosition, float duration)
	{
		var elapsedtime = 0f;
		Vector3 startPosition = scroller.localPosition;
		while (elapsedtime < duration)
		{
			float step = elapsedtime/duration;
			scroller.localPosition = Vector3.Lerp(startPosition, newPosition, step);
			elapsedtime += Time.fixedDeltaTime;
			yield return null;
		} 
		// The last lerp step is below 1, so the position is set exactly at the end.
		if (scroller.localPosition != newPosition)
		{
			scroller.localPosition = newPosition;
		}
		yield return null;
	}

	/// <summary>
	/// Updates the adventure timer.
	/// Will show special message when timer has expired (adventure over)
	/// </summary>
	private void UpdateFormattedAdventureTimer(string timeLeft)
	{
		// Shows "ENDS IN: <time>" unless the remaining time is zero or negative.
		var adventureTimer = string.Format("ENDS IN: {0}", timeLeft);
		if (SlotsMetaControllers.GetInstance().AdventureController.CurrentAdventureTimeLeft().TotalSeconds <= 0)
		{
			adventureTimer = "ADVENTURE FINISHED";
		}
		else if(SlotsMetaControllers.GetInstance().AdventureController == null || SlotsMetaControllers.GetInstance().AdventureController.CurrentAdventure == null)
		{
			adventureTimer = "ADVENTURE EXPIRED";
		}

		tk2dTextMeshUtils.SetText(_adventureTimer,  adventureTimer);
	}

	/// <summary>
	/// Builds the goal sentence, or "ADVENTURE COMPLETE", into a newly instantiated character
	/// roundel. It keeps that roundel in CharacterRoundel so HideUI and ShowUI can toggle it.
	/// </summary>
	private void UpdateHeaderText()
	{
		var adventureProgress = Adventure.AdventureProgress;
		var chapterGoalType = Adventure.IsComplete ? string.Empty : adventureProgress.CurrentNodeProgress.GoalType;
		var goalTarget = Adventure.IsComplete ? 0 : adventureProgress.CurrentNodeProgress.GoalTarget;
		var minimumBet = Adventure.IsComplete ? 0 : adventureProgress.CurrentNodeProgress.MinimumWager;
		var nodeText = Adventure.IsComplete ? "ADVENTURE COMPLETE" : GetHeaderString(chapterGoalType, goalTarget, minimumBet);
		var roundel = CreateCharacterRoundel(UIConfig.DialogLogoAndText);
		SetDialog(roundel, nodeText);
		CharacterRoundel = roundel.gameObject;
	}

	/// <summary>
	/// Example: CurrentStageIndex 1 of 4 shows "STAGE 2 OF 4". In the complete state both numbers
	/// come from the config's stage count.
	/// </summary>
	private void UpdateStageText()
	{
		var adventureProgress = Adventure.AdventureProgress;
		var currentStageNumber = adventureProgress.IsInCompleteState ? UIConfig.StageConfigs.Length : adventureProgress.CurrentStageIndex + 1;
		var totalStages = adventureProgress.IsInCompleteState ? UIConfig.StageConfigs.Length : Adventure.AdventureProgress.TotalStages;
		var currentStageText = string.Format("STAGE {0} OF {1}", currentStageNumber, totalStages);
		tk2dTextMeshUtils.SetText(_stageText, currentStageText);
	}

	/// <summary>
	/// Combines verb, formatted target and object, and adds "BETTING &lt;bet&gt;+" when a minimum
	/// bet above zero exists. A target of zero leaves the number out.
	/// </summary>
	private string GetHeaderString(string goal, long target, int minimumBet)
	{
		var action = string.Empty;
		var obj = string.Empty;
		var targetString = string.Empty;
		var minimumBetString = string.Empty;

		var parsedGoal = ExtractVerbAndObjectFromGoalType(goal);
		action = parsedGoal.Key;
		obj = parsedGoal.Value;
		if (target > 0)
		{
			targetString = NumberUtil.formatNumberToCharacters(target,1,true,true);
		}
		if (minimumBet > 0)
		{
			minimumBetString = NumberUtil.formatNumberToCharacters(minimumBet, 1, true, true) + "+";
		}
		string result =
			string.IsNullOrEmpty(minimumBetString) ? string.Format("{0} {1} {2}", action, targetString, obj)
			: string.Format("{0} {1} {2} BETTING {3}", action, targetString, obj, minimumBetString);

		return result;
	}

	/// <summary>
	/// Maps a goal type, compared in lower case, to a verb and object. Several spellings map to the
	/// same label. Any other type becomes its upper-cased self with "TIMES", so "bonusgames" yields
	/// "BONUSGAMES" and "TIMES".
	/// </summary>
	private KeyValuePair<string, string> ExtractVerbAndObjectFromGoalType(string goalType)
	{
		var verbObject = new KeyValuePair<string,string>();
		switch (goalType.ToLowerInvariant())
		{
			case "dospins":
				verbObject = new KeyValuePair<string, string>("SPIN", "TIMES");
				break;
			case "wins":
				verbObject = new KeyValuePair<string, string>("GET", "WINS");
				break;
			case "get10xwins":
				verbObject = new KeyValuePair<string, string>("GET", "10X WINS");
				break;
			case "10xwins":
				verbObject = new KeyValuePair<string, string>("GET", "10X WINS");

				break;
			case "x10wins":
				verbObject = new KeyValuePair<string, string>("GET", "10X WINS");
				break;
			case "get5xwins":
				verbObject = new KeyValuePair<string, string>("GET", "5X WINS");

				break;
			case "5xwins":
				verbObject = new KeyValuePair<string, string>("GET", "5X WINS");

				break;
			case "x5wins":
				verbObject = new KeyValuePair<string, string>("GET", "5X WINS");
				break;
			case "winchips":
				verbObject = new KeyValuePair<string, string>("WIN", "CHIPS");
				break;
			case "earnxp":
				verbObject = new KeyValuePair<string, string>("EARN", "XP");
				break;
			case "earnlp":
				verbObject = new KeyValuePair<string, string>("EARN", "LP");
				break;
			case "jackpotframes":
				verbObject = new KeyValuePair<string, string>("COLLECT", "JACKPOT FRAMES");
				break;
			case "jackpot frames":
				verbObject = new KeyValuePair<string, string>("COLLECT", "JACKPOT FRAMES");
				break;
			default:
				verbObject = new KeyValuePair<string,string>(goalType.ToUpperInvariant(), "TIMES");
				break;
		}
		return verbObject;
	}

	/// <summary>
	/// Example: 9995 of 10000 gives 99.95, capped to 99.9 so it does not round up to a false
	/// "100%". Values of 100 or more show "100%", and a complete adventure shows no text.
	/// </summary>
	private void UpdateProgressText()
	{
		var adventureProgress = Adventure.AdventureProgress;
		if (!Adventure.IsComplete)
		{

			var rawValue = ((float) adventureProgress.CurrentNodeProgress.GoalAccrued/
			                (float) adventureProgress.CurrentNodeProgress.GoalTarget)*100;
			if (rawValue >= 99.9 && rawValue < 100)
			{
				rawValue = 99.9f;
			}
			else if (rawValue >= 100)
			{
				rawValue = 100f;
			}

			var amount = string.Format("{0:0.#}", rawValue);

			amount = amount + "%";
			tk2dTextMeshUtils.SetText(_itemCountText, amount);
		}
		else
		{
			tk2dTextMeshUtils.SetText(_itemCountText, string.Empty);
		}
	}

	/// <summary>
	/// Fills the bar with accrued / target, for example 250 of 1000 gives 0.25. The complete state
	/// fills it to 1, while a complete adventure sets it to 0.
	/// </summary>
	private void SetProgressBar()
	{
		double progress;
		if (!Adventure.IsComplete)
		{
			var adventureProgress = Adventure.AdventureProgress;
			var nodeProgress = adventureProgress.CurrentNodeProgress;
			progress = adventureProgress.IsInCompleteState
				? 1f
				: (double) nodeProgress.GoalAccrued/(double) nodeProgress.GoalTarget;
			Trace.TraceInformation("PROGRESS {0}", progress);
		}
		else
		{
			progress = 0f;
		}
		_progressBar.SetProgressMeter((float)progress);
	}

	/// <summary>
	/// Instantiates the adventure's roundel prefab under the character container, anchors it to the
	/// upper left of the current subview at a fixed offset, and configures it from the stage
	/// roundel config.
	/// </summary>
	private AdventureQuestCharacterRoundel CreateCharacterRoundel(StageRoundelUIConfig roundelConfig)
	{
		var slideBackgroundTransform = Instantiate(Adventure.CharacterRoundel) as GameObject;
		slideBackgroundTransform.transform.SetParent(_characterRoundel);
		if (slideBackgroundTransform != null)
		{
			ViewManager.GetInstance().GetViewController().GetSubview().viewAnchors.AnchorWithoutParenting(slideBackgroundTransform.gameObject, NinePointAnchor.Location.UpperLeft, new Vector3(725, 317, -458), false);
		}
		var progressDialog = slideBackgroundTransform.GetComponent<AdventureQuestCharacterRoundel>();
		progressDialog.SetUpRoundel(roundelConfig);
		return progressDialog;
	}

	/// <summary>
	/// Finds the card named "Stage_{i}" directly under the cards container, using the names
	/// BuildStages gives.
	/// </summary>
	private GameObject GetStageContainer(int stageIndex)
	{
		var containerName = string.Format("Stage_{0}", stageIndex);
		var result = _cardsContainer.FindChild(containerName);
		
		return result.gameObject;
	}

	/// <summary>
	/// Looks under the stage's Nodes child. A negative index maps to Node_0, so -1 returns the
	/// first node.
	/// </summary>
	private GameObject GetNode(GameObject stageContainer, int nodeIndex)
	{
		var nodeName = nodeIndex > -1 ? string.Format("Nodes/Node_{0}", nodeIndex) : string.Format("Nodes/Node_0");
		var result = stageContainer.transform.FindChild(nodeName);
		return result.gameObject;
	}

	/// <summary>
	/// Wraps the collection effect in a container at the node's origin and passes it the reward
	/// amount. The container is returned so the caller can destroy it as a whole. Without an effect
	/// prefab, it logs the node number taken from the parent's name suffix, such as 3 from
	/// "Node_3", and returns null.
	/// </summary>
	private GameObject CreateNodeCompleteCollectionEffect(Transform parentNode, long collectionAmount)
	{
		if (Adventure.NodeCollectionEffect != null)
		{
			var collectionSparklesContainer = new GameObject("Collection_Effects_Container");
			collectionSparklesContainer.transform.SetParent(parentNode);
			collectionSparklesContainer.transform.localScale = Vector3.one;
			collectionSparklesContainer.transform.localPosition = Vector3.zero;
			var result = Instantiate(Adventure.NodeCollectionEffect) as GameObject;
			result.transform.SetParent(collectionSparklesContainer.transform);
			result.transform.localScale = Vector3.one;
			result.transform.localPosition = Vector3.zero;
			var sparkleScript = result.GetComponent<AdventureCollection>();
			sparkleScript.SetAmount(collectionAmount);
			return collectionSparklesContainer;
		}
		var parentContainerNodeName = parentNode.name;
		var components = parentContainerNodeName.Split('_');
		var nodeIndex = System.Convert.ToInt32(components[components.Length - 1]);
		Trace.TraceWarning("NODE {0} Has no collection effect", nodeIndex);
		return null;
	}

	/// <summary>
	/// Returns null and logs an error when the container, config or trail prefab is missing.
	/// PlayNodeCompletion checks for null, and PlayIntroduction does not.
	/// </summary>
	private GameObject CreateNodeTrailEffect(Transform parentContainer)
	{
		GameObject result = null;
		if (parentContainer != null && UIConfig != null && Adventure.TrailEffectPrefab != null)
		{
			
			result = Instantiate(Adventure.TrailEffectPrefab) as GameObject;
			result.transform.SetParent(parentContainer);
			result.transform.localScale = Vector3.one;
			result.transform.localPosition = Vector3.zero;
			
		}
		else
		{
			PSLog.LogError("TrailEffect is null", true, false);
		}
		return result;
	}

	/// <summary>
	/// Same wrapping as the collection effect, placed at the origin of the given stage container.
	/// </summary>
	private GameObject CreateAdventureCompleteCelebration(Transform parentContainer)
	{
		if (parentContainer != null && Adventure.AdventureCompleteEffect != null)
		{
			var celebrationContainer = new GameObject("Completion_Container");
			celebrationContainer.transform.SetParent(parentContainer);
			celebrationContainer.transform.localScale = Vector3.one;
			celebrationContainer.transform.localPosition = Vector3.zero;
			var result = Instantiate(Adventure.AdventureCompleteEffect) as GameObject;
			result.transform.SetParent(celebrationContainer.transform);
			result.transform.localScale = Vector3.one;
			result.transform.localPosition = Vector3.zero;
			return celebrationContainer;
		}
		Trace.TraceWarning("There was a problem displaying the adventure completion effect");
		return null;
	}

	/// <summary>
	/// Moves the transform along a spline from start through one random midpoint to end. The GoKit
	/// tween runs independent of time scale, with cubic easing, once. The wait below counts down
	/// the duration in fixedDeltaTime steps because the tween runs on its own.
	/// </summary>
	private IEnumerator AnimateToActiveNode(Vector3 startPosition, Vector3 endPosition, Transform animator, float duration)
	{
		SoundManager.GetInstance().PlaySoundEffect(bundleName: ADVENTURE_AUDIO_PATH, 
		                                           effectPath: "Audio/Adventure_FullSequence", volume: ADVENTURE_AUDIO_VOLUME);
		animator.position = startPosition;
		var nodes = new List<Vector3>();
		nodes.Add(startPosition);
		var midPoints = GetMidpointsForCurve(startPosition, endPosition);
		nodes.AddRange(midPoints);
		nodes.Add(endPosition);
		GoSpline spline = new GoSpline(nodes);
		GoTweenConfig config = new GoTweenConfig();
		config = config.positionPath(spline, lookAtType: GoLookAtType.None);
		config.setUpdateType(GoUpdateType.TimeScaleIndependentUpdate);
		config.setEaseType(GoEaseType.CubicInOut);
		config.setIterations(1);
		GoTween tween = new GoTween(animator, duration, config);
		EffectsManager.GetInstance().ForceTweenPlay(tween);

		var playTime = duration;
		while (playTime > 0)
		{
			playTime -= Time.fixedDeltaTime;
			yield return null;
		}
		yield return null;
	}

	/// <summary>
	/// Builds one control point offset from the start by half of each absolute distance times a
	/// random multiplier. The longer axis gets 0.01–0.99 and the shorter gets 1.5–1.99 with a
	/// random sign, so the path bows sideways. Example: start (0,0), end (400,100) with multipliers
	/// 0.5 and -1.8 gives (100, -90). Equal distances use 0.01–1.49 on both axes with random signs.
	/// z always takes the end's z.
	/// </summary>
	private List<Vector3> GetMidpointsForCurve(Vector3 startPoint, Vector3 endPoint)
	{
		var result = new List<Vector3>();

		var xDistance = endPoint.x >= startPoint.x
			? endPoint.x - startPoint.x
			: startPoint.x - endPoint.x;

		var yDistance = endPoint.y >= startPoint.y
			? endPoint.y - startPoint.y
			: startPoint.y - endPoint.y;

		var zDistance = endPoint.z;
		var curve = new System.Random();
		var xMultiplier = 0f;
		var yMultiplier = 0f;
		var xCoinFlip = curve.Next(0, 100);
		var yCoinFlip = curve.Next(0, 100);
		if (xDistance > yDistance)
		{
			xMultiplier = (curve.Next(1, 100))/100f;
			yMultiplier = (curve.Next(150, 200))/100f;
			yMultiplier = yCoinFlip >= 50 ? yMultiplier : yMultiplier*-1;
		}
		else if (yDistance > xDistance)
		{
			xMultiplier = (curve.Next(150, 200))/100f;
			yMultiplier = (curve.Next(1, 100))/100f;
			xMultiplier = xCoinFlip >= 50 ? xMultiplier : xMultiplier*-1;
		}

		else
		{
			xMultiplier = (curve.Next(1, 150))/100f;
			yMultiplier = (curve.Next(1, 150))/100f;
			xMultiplier = xCoinFlip >= 50 ? xMultiplier : xMultiplier*-1;
			yMultiplier = yCoinFlip >= 50 ? yMultiplier : yMultiplier*-1;
		}

		var midpoint = new Vector3(startPoint.x + (xDistance/2)*xMultiplier,
		                           startPoint.y + (yDistance/2)*yMultiplier, zDistance);
		
		result.Add(midpoint);
		return result;
	}

	/// <summary>
	/// Removes the ambient effect SetStageEffects placed in that stage, if present.
	/// </summary>
	private void ClearEffectsInStage(int stageIndex)
	{
		var stageContainer = GetStageContainer(stageIndex);
		var ambientFXName = string.Format("{0}_Effects", stageContainer.name);

		var ambientFXTransform = stageContainer.transform.FindChild(ambientFXName);
		if (ambientFXTransform != null)
		{
			Object.Destroy(ambientFXTransform.gameObject);
		}
	}

	/// <summary>
	/// Each pair is (stage, node). Start and end sit at the bottom edge of each node's image, its
	/// centre y minus half its height. A negative start stage is read as stage 0.
	/// </summary>
	private IEnumerator ExecuteNodeTrailEffect(GameObject trailEffect, KeyValuePair<int, int> startNode,
	                                           KeyValuePair<int, int> endNode)
	{
		var startStage = startNode.Key > -1 ? GetStageContainer(startNode.Key) : GetStageContainer(0);
		var startNodeObject = GetNode(startStage, startNode.Value);
		var imageExtents = GameObjectUtils.GetChildGameObjectByName(startNodeObject, "Node/Image").GetComponent<SpriteRenderer>().bounds.extents;
		var startPosition = new Vector3(startNodeObject.transform.position.x,
		                                startNodeObject.transform.position.y - imageExtents.y,
		                                startNodeObject.transform.position.z);

		var endStage = startNode.Key != endNode.Key ? GetStageContainer(endNode.Key) : startStage;
		var endNodeObject = GetNode(endStage, endNode.Value);
		imageExtents = GameObjectUtils.GetChildGameObjectByName(endNodeObject, "Node/Image").GetComponent<SpriteRenderer>().bounds.extents;
		var endPosition = new Vector3(endNodeObject.transform.position.x,
									  endNodeObject.transform.position.y - imageExtents.y,
									  endNodeObject.transform.position.z);
		yield return this.StartCoroutine(AnimateToActiveNode(startPosition, endPosition, trailEffect.transform, UIConfig.NodeTrailEffectDuration));
		Trace.TraceInformation("ANIMATING COMPLETE");
		yield return null;

	}

	#region ANIMATION_ROUTINES
	/// <summary>
	/// Initial adventure introduction run when the users have just began an adventure.
	/// </summary>
	/// <param name="stageIndex"></param>
	/// <returns></returns>
	protected IEnumerator PlayIntroduction(int? stageIndex = null)
	{
		var stage = stageIndex ?? _stageIndex;
		if (stage > 0)
		{
			var stageContainer = GetStageContainer(stage);
			var nodeTrail = CreateNodeTrailEffect(stageContainer.transform);
			nodeTrail.name = "Node_Trail";
			var finalNodeIndex = stage > 0 ? UIConfig.StageConfigs[stage - 1].NodeConfigs.NodePositions.Count - 1 : 0;
			var start = new KeyValuePair<int, int>(stage - 1, finalNodeIndex);
			var end = new KeyValuePair<int, int>(_stageIndex, 0);
			yield return StartCoroutine(ExecuteNodeTrailEffect(nodeTrail, start, end));
			Object.Destroy(nodeTrail);
		}
		else
		{
			yield return new WaitForSecondsRealtime(1f);
			SoundManager.GetInstance().PlaySoundEffect(bundleName: ADVENTURE_AUDIO_PATH,
			                                           effectPath: "Audio/Adventure_IncompleteToActive", volume: ADVENTURE_AUDIO_VOLUME);
		}
		SetActiveTargetNode(_stageIndex, 0);
		var stageID = string.Format("{0}_Stage_{1}", Adventure.AdventureId, stage + 1);
		Adventure.Tracker.StageStarted(string.Empty, stageID, stage + 1, Adventure.AdventureId);
		ShowUI();
	}

	/// <summary>
	/// Expects when an adventure is first complete (i.e user just completed last node of the last stage)
	/// </summary>
	/// <param name="finalIndex"></param>
	/// <returns></returns>
	protected IEnumerator PlayAdventureCompleteEffect(int finalIndex)
	{
		var stageContainer = GetStageContainer(finalIndex);
		CreateAdventureCompleteCelebration(stageContainer.transform);
		var duration = UIConfig.AdventureCompletionDuration;
		while (duration > 0)
		{
			duration -= Time.fixedDeltaTime;
			yield return null;
		}
		_helpButton.gameObject.SetActive(true);
		_closeButton.gameObject.SetActive(true);
		yield return null;
	}

	/// <summary>
	/// A node completion run when the dialog is opened with Adventure.CreditsToCollect != null
	/// Will update the display and paly a node trail animation ending with a node completion effect.
	/// </summary>
	/// <param name="nodeIndex"></param>
	/// <returns></returns>
	protected IEnumerator PlayNodeCompletion(int? nodeIndex = null)
	{
		// The node reported is always NodeProgress.NodeIndex + 1, whatever nodeIndex is passed.
		Adventure.Tracker.NodeCompleted(string.Empty, Adventure.NodeProgress.NodeIndex+1, 
		                                Adventure.CreditsToCollect.Value, Adventure.AdventureId);
		var targetNode = nodeIndex != null ? nodeIndex.Value : Adventure.NodeProgress.NodeIndex;
		
		yield return this.StartCoroutine(DisplayNodeCompletionEffect(_stageIndex, targetNode, true));
		var stageContainer = GetStageContainer(_stageIndex);
		var nodeTrail = stageContainer != null ? CreateNodeTrailEffect(stageContainer.transform) : null;
		if (nodeTrail != null)
		{
			nodeTrail.name = "Node_Trail";
			var start = new KeyValuePair<int, int>(_stageIndex, targetNode);
			var end = new KeyValuePair<int, int>(_stageIndex, targetNode + 1);
			yield return StartCoroutine(ExecuteNodeTrailEffect(nodeTrail, start, end));
			Object.Destroy(nodeTrail);
		}
		else
		{
			Trace.TraceWarning("Unable to create and play Node Trail Effect");
		}
		SetActiveTargetNode(_stageIndex, targetNode + 1);
		ShowUI();
	}

	/// <summary>
	/// Will play an effect in a specific stage, at a specific location.
	/// NO animation used, used when an animation would or has been play before, and this only 
	/// needs to show where the node effect pops up.
	/// </summary>
	/// <param name="stageIndex"></param>
	/// <param name="nodeIndex"></param>
	/// <param name="withCollection"></param>
	/// <returns></returns>
	protected IEnumerator DisplayNodeCompletionEffect(int? stageIndex = null, int? nodeIndex = null, bool withCollection = false)
	{
		var stage = !stageIndex.HasValue ? _stageIndex : stageIndex.Value;
		var node = !nodeIndex.HasValue ? Adventure.NodeProgress.NodeIndex : nodeIndex.Value;
		var stageContainer = GetStageContainer(stage);
		var nodeContainer = GetNode(stageContainer, node);
		Animator anim = nodeContainer.GetComponent<Animator>();
		if (anim != null)
		{
			anim.Play("Complete");
		}
		if (withCollection)
		{
			var canContinue = false;
			// The callback only sets a flag; the loop below polls that flag once per frame.
			Action<bool> onAnimationComplete = delegate(bool complete)
			                            {
				                            canContinue = complete;
			                            };
			var completionEffect = CreateNodeCompleteCollectionEffect(nodeContainer.transform, Adventure.CreditsToCollect.Value);
			var collectionScript = completionEffect.GetComponentInChildren<AdventureCollection>();
			collectionScript.RegisterAction(onAnimationComplete);
			while (!canContinue)
			{
				yield return null;
			}
			Object.Destroy(completionEffect);
			if (CompletionEffectAction != null)
			{
				CompletionEffectAction();
			}
			else
			{
				Trace.TraceWarning(" NO COMPLETION ACTION!!!!");
			}
		}
		yield return null;
	}

	/// <summary>
	/// Runs Node Completion for the final node of 
	/// the previous stage, along with a StageCompletion Effect.
	/// </summary>
	/// <returns></returns>
	protected IEnumerator PlayStageCompletion()
	{
		Adventure.Tracker.StageCompleted(string.Empty, _stageIndex,
         Adventure.CreditsToCollect.Value, Adventure.AdventureId);
		var previousStageIndex = _stageIndex - 1;
		var finalNodeIndex = UIConfig.StageConfigs[previousStageIndex].NodeConfigs.NodePositions.Count - 1;
		//Need to refresh the final frame of the animation
		SetUpCompletedNodes(previousStageIndex, UIConfig.StageConfigs[previousStageIndex].NodeConfigs.NodePositions.Count);
		yield return this.StartCoroutine(DisplayNodeCompletionEffect(previousStageIndex, finalNodeIndex, true));
		yield return this.StartCoroutine(DisplayStageCompleteEffect());
		yield return this.StartCoroutine(PlayIntroduction(_stageIndex));
	}

	/// <summary>
	/// Runs the Stage Completion for the previous stage
	/// as well as the Node Completion for the final node of that stage.
	/// Including the Adventure Completion effect as well.
	/// </summary>
    /// <param name="overridePlay"> Used when the adventure is played because the user opened it that way.</param>
	/// <returns></returns>
	protected IEnumerator PlayAdventureComplete(bool overridePlay = false)
	{
		if(UIConfig.StageAudio != null)
		{
			SoundManager.GetInstance().PlaySoundEffect(clip: UIConfig.StageAudio, volume: ADVENTURE_AUDIO_VOLUME, loop: true);
		}
		else
		{
			SoundManager.GetInstance().PlaySoundEffect(bundleName: ADVENTURE_AUDIO_PATH,
			                                           effectPath: "Defaults/Audio/DefaultAdventure_MusicLoop", volume: ADVENTURE_AUDIO_VOLUME, loop: true);
		}
		if (!overridePlay)
		{
			Adventure.Tracker.StageCompleted(string.Empty, _stageIndex + 1, 
			                                 Adventure.CreditsToCollect.Value, Adventure.AdventureId);
			var finalStageIndex = _stageIndex;
			for (int i = 0; i < finalStageIndex; i++)
			{
				yield return this.StartCoroutine(DisplayCompletedStage(i));
			}
			var finalNodeIndex = UIConfig.StageConfigs[finalStageIndex].NodeConfigs.NodePositions.Count - 1;
			// Passing the last node's index as the limit leaves that node out, so it gets its own
			// collection effect below.
			yield return this.StartCoroutine(DisplayCompletedNodesInStage(finalStageIndex, finalNodeIndex));

			// A SpeedScalar of zero or less falls back to 0.25, making this pause 2 × 0.25 = 0.5
			// seconds' worth of fixed steps.
			var displayScalar = UIConfig.SpeedScalar > 0 ? UIConfig.SpeedScalar : 0.25f;
			var displayDuration = 2f * displayScalar;

			while (displayDuration > 0)
			{
				displayDuration -= Time.fixedDeltaTime;
				yield return null;
			}
			SoundManager.GetInstance().PlaySoundEffect(bundleName: ADVENTURE_AUDIO_PATH,
			                                           effectPath: "Audio/Adventure_Lastnode_winRise", volume: ADVENTURE_AUDIO_VOLUME);
			yield return this.StartCoroutine(DisplayNodeCompletionEffect(finalStageIndex, finalNodeIndex, true));
			if(UIConfig.AdventureCompleteAudio != null)
			{
				SoundManager.GetInstance().PlaySoundEffect(clip: UIConfig.AdventureCompleteAudio, volume: ADVENTURE_AUDIO_VOLUME, loop: true);
			}
			else
			{
				SoundManager.GetInstance().PlaySoundEffect(bundleName: ADVENTURE_AUDIO_PATH,
				                                           effectPath: "Defaults/Audio/DefaultAdventure_CelebrationLoop", volume: ADVENTURE_AUDIO_VOLUME, loop: true);
			}
			yield return this.StartCoroutine(PlayAdventureCompleteEffect(finalStageIndex));
			_helpButton.gameObject.SetActive(true);
			_closeButton.gameObject.SetActive(true);
		}
		else
		{
			var finalStageIndex = UIConfig.StageConfigs.Length - 1;
			for (int i = 0; i < finalStageIndex; i++)
			{
				yield return this.StartCoroutine(DisplayCompletedStage(i));
			}
			var finalNodeIndex = UIConfig.StageConfigs[finalStageIndex].NodeConfigs.NodePositions.Count - 1;
			yield return this.StartCoroutine(DisplayCompletedNodesInStage(finalStageIndex, finalNodeIndex));
			var displayScalar = UIConfig.SpeedScalar > 0 ? UIConfig.SpeedScalar : 0.25f;
			var displayDuration = 2f * displayScalar;
			while (displayDuration > 0)
			{
				displayDuration -= Time.fixedDeltaTime;
				yield return null;
			}
			yield return this.StartCoroutine(DisplayNodeCompletionEffect(finalStageIndex, finalNodeIndex));
			yield return this.StartCoroutine(PlayAdventureCompleteEffect(finalStageIndex));
			_helpButton.gameObject.SetActive(true);
			_closeButton.gameObject.SetActive(true);
		}
	}

	/// <summary>
	/// Displays all the completed nodes in the stage then scrolls to the next stage.
	/// </summary>
	/// <param name="stageIndex"></param>
	/// <returns></returns>
	protected IEnumerator DisplayCompletedStage(int stageIndex)
	{
		var stageConfig = UIConfig.StageConfigs[stageIndex];
		var nodeLength = stageConfig.NodeConfigs.NodePositions.Count;
		yield return this.StartCoroutine(DisplayCompletedNodesInStage(stageIndex, nodeLength));
		var displayScalar = UIConfig.SpeedScalar > 0 ? UIConfig.SpeedScalar : 0.25f;
		var duration = UIConfig.StageCompletionDuration * displayScalar;
		while (duration > 0)
		{
			duration -= Time.fixedDeltaTime;
			yield return null;
		}
		var newPosition = new Vector3((stageIndex + 1)*(-CARD_OFFSET),0,0);
		ClearEffectsInStage(stageIndex);
		yield return this.StartCoroutine(ScrollToPosition(_cardsContainer, newPosition, UIConfig.ScrollConfig.ScrollDuration * displayScalar));
	}

	/// <summary>
	/// Plays a sound and "Complete" on nodes 0 through nodeLimit - 1, pausing between nodes but not
	/// after the last. Example: a limit of 3 gives two pauses.
	/// </summary>
	protected IEnumerator DisplayCompletedNodesInStage(int stageIndex, int nodeLimit)
	{
		for (int i = 0; i < nodeLimit; i++)
		{
			SoundManager.GetInstance().PlaySoundEffect(bundleName: ADVENTURE_AUDIO_PATH,
			                                           effectPath: "Audio/Adventure_CompleteNodes_end", volume: ADVENTURE_AUDIO_VOLUME);
			yield return this.StartCoroutine(DisplayNodeCompletionEffect(stageIndex, i));
			if (i < nodeLimit - 1)
			{
				var displayScalar = UIConfig.SpeedScalar > 0 ? UIConfig.SpeedScalar : 0.25f;
				var displayDuration = 2f * displayScalar;
				while (displayDuration > 0)
				{
					displayDuration -= Time.fixedDeltaTime;
					yield return null;
				}
			}
		}
	}

	/// <summary>
	/// Shows a stage complete effect between stages. 
	/// </summary>
	/// <returns></returns>
	protected IEnumerator DisplayStageCompleteEffect()
	{
		var duration = UIConfig.StageCompletionDuration;
		while (duration > 0)
		{
			duration -= Time.fixedDeltaTime;
			yield return null;
		}
		var newPosition = new Vector3((_stageIndex) * (-CARD_OFFSET), 0, 0);
		ClearEffectsInStage(_stageIndex - 1);
		SoundManager.GetInstance().PlaySoundEffect(bundleName: ADVENTURE_AUDIO_PATH,
		                                           effectPath: "Audio/Adventure_PanelTransition", volume: ADVENTURE_AUDIO_VOLUME);
		yield return this.StartCoroutine(ScrollToPosition(_cardsContainer, newPosition, UIConfig.ScrollConfig.ScrollDuration));
		SetStageEffects(_stageIndex);
		yield return null;
	}
	#endregion
	/// <summary>
	/// Anchors the UI elements.
	/// </summary>
	public void AnchorUIElements()
	{
		SubViewController subView = ViewManager.GetInstance().GetViewController().GetSubview();
		if (subView != null)
		{
			if (closeButton != null)
			{
				subView.viewAnchors.AnchorWithoutParenting(closeButton, NinePointAnchor.Location.LowerRight, new Vector3(-150, -110, -457), true);
			}

			GameObject helpButtonObj = _helpButton.gameObject;
			if (helpButtonObj != null)
			{
				subView.viewAnchors.AnchorWithoutParenting(helpButtonObj, NinePointAnchor.Location.LowerLeft, new Vector3(150, -110, helpButtonObj.transform.position.z), true);
			}

			GameObject progressTimerBanner = GameObjectUtils.GetChildGameObjectByName(this.gameObject, "Body/QuestProgress/TimerAlertBanner");
			if (progressTimerBanner != null)
			{
				subView.viewAnchors.AnchorWithoutParenting(progressTimerBanner, NinePointAnchor.Location.UpperRight, new Vector3(-220, 72, progressTimerBanner.transform.position.z), true);
			}

			GameObject progressBackground = GameObjectUtils.GetChildGameObjectByName(this.gameObject, "Body/QuestProgress/NP-backgroundBottom");
			if (progressBackground != null)
			{
				subView.viewAnchors.AnchorWithoutParenting(progressBackground, NinePointAnchor.Location.UpperCenter, new Vector3(0, 78, progressBackground.transform.position.z), true);
			}

            GameObject progressBar = GameObjectUtils.GetChildGameObjectByName(this.gameObject, "Body/QuestProgress/ProgressBar");
            if (progressBar != null)
            {
				subView.viewAnchors.AnchorWithoutParenting(progressBar, NinePointAnchor.Location.UpperCenter, new Vector3((-496), 79, progressBar.transform.position.z), true);
            }
            GameObject progressStagTextBackgroundgBg = GameObjectUtils.GetChildGameObjectByName(this.gameObject, "Body/QuestProgress/StageTextBackground");
			if (progressStagTextBackgroundgBg != null)
			{
				subView.viewAnchors.AnchorWithoutParenting(progressStagTextBackgroundgBg, NinePointAnchor.Location.UpperLeft, new Vector3(244, 72, progressStagTextBackgroundgBg.transform.position.z), true);
			}
        }
	}
	#endregion

	#region Overrides
	/// <summary>
	/// Only drags longer than the page threshold change the card. A drag to the right goes back; a
	/// drag to the left goes forward, but only while the current card is below _stageIndex.
	/// Example: with _stageIndex 1 on card 1, a left drag does nothing. The UI updates either way.
	/// </summary>
	protected override void OnSliderEndDrag(Slider slider, Vector2 dragOffset)
	{
		if (Mathf.Abs(dragOffset.x) > PAGE_DRAG_THRESHOLD)
		{
			if (dragOffset.x > 0 && cardIndex > 0 && _stageIndex >= cardIndex)
			{
				cardIndex--;
				NewPageActive(cardIndex);
				SoundManager.GetInstance().PlaySoundEffect(bundleName: ADVENTURE_AUDIO_PATH,
				                                           effectPath: "Audio/Adventure_PanelTransition", volume: ADVENTURE_AUDIO_VOLUME);
			}
			else if (dragOffset.x < 0 && cardIndex < cards.Count -1 && _stageIndex > cardIndex)
			{
				cardIndex++;
				NewPageActive(cardIndex);
				SoundManager.GetInstance().PlaySoundEffect(bundleName: ADVENTURE_AUDIO_PATH,
				                                           effectPath: "Audio/Adventure_PanelTransition", volume: ADVENTURE_AUDIO_VOLUME);
			}
		}
		UpdateUI();
	}

	#region OVERRIDE_ANIMATION
	/// <summary>
	/// Plays the open sound, then runs the slider dialog's own entrance animation.
	/// </summary>
	protected override IEnumerator coAnimateIn()
	{
		SoundManager.GetInstance().PlaySoundEffect(bundleName: ADVENTURE_AUDIO_PATH,
		                                           effectPath: "Audio/Adventure_Open", volume: ADVENTURE_AUDIO_VOLUME);
		yield return this.StartCoroutine(Base_SliderDialog_coAnimateIn());
	}

	/// <summary>
	/// Stops each music loop by its clip, or by the default loop's name when the config has no
	/// clip, then runs the base dialog exit animation.
	/// </summary>
	protected override IEnumerator coAnimateOut()
	{
		SoundManager.GetInstance().PlaySoundEffect(bundleName: ADVENTURE_AUDIO_PATH,
		                                           effectPath: "Audio/Adventure_Close", volume: ADVENTURE_AUDIO_VOLUME);
		if (UIConfig.StageAudio != null)
		{
			SoundManager.GetInstance().StopSoundEffect(UIConfig.StageAudio);
		}
		else
		{
			SoundManager.GetInstance().StopSoundEffect("DefaultAdventure_MusicLoop");
		}
		if(UIConfig.AdventureCompleteAudio != null)
		{
			SoundManager.GetInstance().StopSoundEffect(UIConfig.AdventureCompleteAudio);
		}
		else
		{
			SoundManager.GetInstance().StopSoundEffect("DefaultAdventure_CelebrationLoop");
		}
		yield return this.StartCoroutine(Base_Dialog_coAnimateOut());
	}

	/// <summary>
	/// Starts the routine chosen in SetUpDialog only once the dialog is fully on screen.
	/// </summary>
	public override void OnAnimateInComplete()
	{
		base.OnAnimateInComplete();
		if (_animationCoroutine != null)
		{
			this.StartCoroutine(_animationCoroutine);
		}
	}

	public override void OnAnimateOutComplete()
	{
		base.OnAnimateOutComplete();
	}

	#endregion

	#region ButtonHandlers
	/// <summary>
	/// Turns input back on if it is disabled and unlocks the view before closing. The base is told
	/// whether a button caused the close.
	/// </summary>
	public override void OnClose(BaseButton button)
	{
		if (!GuiWidgetManager.GetInstance().IsInputEnabled())
		{
			GuiWidgetManager.GetInstance().EnableInput(true);
		}
		EventManager.OnUnlockView();
		base.OnClose(button != null );
	}

	public override void OnOk(BaseButton button)
	{
		if (!GuiWidgetManager.GetInstance().IsInputEnabled())
		{
			GuiWidgetManager.GetInstance().EnableInput(true);
		}
		EventManager.OnUnlockView();
		base.OnOk(button);
	}
	#endregion
	#region ENGINE_METHODS
	/// <summary>
	/// Refreshes the countdown every frame once an adventure is set.
	/// </summary>
	protected override void Update()
	{
		if (Adventure != null)
		{
			UpdateFormattedAdventureTimer(SlotsMetaControllers.GetInstance().AdventureController.CurrentAdventureTimeLeftString());
		}
	}
	#endregion
	#endregion

	/// <summary>
	/// Always returns true; the work happens in ProcessDialogObject.
	/// </summary>
	public bool Apply(AdventureQuestUIConfig config, int? stageIndex = null, int? nodeIndex = null, float? cardOffset = null)
	{
		ProcessDialogObject(config, stageIndex, nodeIndex, cardOffset);
		return true;
	}

	/// <summary>
	/// Depth-first search that checks the root before its children and returns the first transform
	/// whose name contains the text. Because it matches substrings, a search for "Stage_1" also
	/// matches "Stage_10" if that one is reached first.
	/// </summary>
	public Transform findObjectOrSelf(Transform root, string obj)
	{
		if (root.name.Contains(obj))
		{
			return root.transform;
		}
		else
		{
			for (int i = 0, cCount = root.childCount ; i < cCount; i++)
			{
			  Transform result = findObjectOrSelf(root.GetChild(i), obj);
				if (result != null)
				{
					return result;
				}
			}
		}
		return null;
	}

	/// <summary>
	/// Finds the dialog root, collects the moving parts and the Stage_0 prototype. On the first
	/// build only, it clones the stages, creates the nodes and loads the help image. The card
	/// offset comes from the argument first, then the config, and otherwise stays 0 with an error
	/// logged.
	/// </summary>
	private void ProcessDialogObject(AdventureQuestUIConfig config, int? stageIndex = null, int? nodeIndex = null, float? cardOffset = null)
	{
		if (transform != null)
		{
			var dialog = findObjectOrSelf(transform, DIALOG_NAME);
			if (dialog != null)
			{
				var movingParts = new List<Transform>();
				GameObject stagePrototype = null;
				for (int i = 0; i < _movingParts.Count; i++)
				{
					var transformResult = dialog.Find(_movingParts[i]);
					if (transformResult != null)
					{
						movingParts.Add(transformResult);
						if(transformResult.name.ToLowerInvariant().Contains("stage_0"))
						{
							stagePrototype = transformResult.gameObject;
						}
					}
				}
				// The component on the found root, which is also where HasBeenBuilt and cards are
				// read and written.
				var progressDialog = dialog.GetComponent<AdventureQuestProgressDialog>();
				if (!progressDialog.HasBeenBuilt)
				{
					Action<List<GameObject>> updateCards = delegate(List<GameObject> cards)
					                                       {
						                                       progressDialog.UpdateCards(cards);
					                                       };
					float offset = 0;
					if(cardOffset != null)
					{
						offset = cardOffset.Value;
					}
					else if(config.ScrollConfig != null)
					{
						offset = config.ScrollConfig.CardOffset;
					}
					else
					{
						PSLog.LogError("Both cardOffset and ScrollConfig are null", true, false);
					}
					BuildStages(stagePrototype, updateCards, offset, config);
					BuildNodes(stagePrototype.transform.parent.gameObject, config);

					ProcessHelpDialog(dialog, config);
				}

				// cardIndex changes only for a stage within the built card count.
				if (stageIndex != null && stageIndex.Value < progressDialog.cards.Count)
				{
					progressDialog.cardIndex = stageIndex.Value;
				}
			}

		}
	}
	/// <summary>
	/// Hides the roundel, progress panel and both buttons while a routine plays.
	/// </summary>
	private void HideUI()
	{
		if (CharacterRoundel != null)
		{
			CharacterRoundel.SetActive(false);
		}
		_questProgressObject.SetActive(false);
		_helpButton.gameObject.SetActive(false);
		_closeButton.gameObject.SetActive(false);
	}

	/// <summary>
	/// Reverses HideUI at the end of the introduction and node completion routines.
	/// </summary>
	private void ShowUI()
	{
		if (CharacterRoundel != null)
		{
			CharacterRoundel.SetActive(true);
		}
		_questProgressObject.SetActive(true);
		_helpButton.gameObject.SetActive(true);
		_closeButton.gameObject.SetActive(true);
	}

	/// <summary>
	/// Clones the prototype once for each further configured stage, at world x plus offset * i. It
	/// names each clone from the prototype's prefix before the first underscore, so "Stage_0"
	/// yields "Stage_1", "Stage_2". Example: 3 stages, offset 1000 and prototype x 0 give clones at
	/// 1000 and 2000. Every card then gets its background art before the list is handed over.
	/// </summary>
	private void BuildStages(GameObject stagePrototype, Action<List<GameObject>> updateCards, float offset, AdventureQuestUIConfig config)
	{
		
		if (stagePrototype != null)
		{
			var cards = new List<GameObject>();
			cards.Add(stagePrototype);
			var stageContainerObject = stagePrototype.transform.parent.gameObject;
			
			var stagePrototypeName = stagePrototype.name;
			var prototypeNameIndex = stagePrototypeName.IndexOf ('_');
			var totalStages = config.StageConfigs.Length;
			for(int i = 1; i < totalStages; i++)
			{
				var newPosition = new Vector3(stagePrototype.transform.position.x + offset * i,
				                              stagePrototype.transform.position.y,
				                              stagePrototype.transform.position.z);
#pragma warning disable 0618
				var newStage = Instantiate(stagePrototype, newPosition, stagePrototype.transform.rotation) as GameObject;
#pragma warning restore 0618
				newStage.transform.SetParent(stageContainerObject.transform);
				newStage.name = stagePrototypeName.Substring(0, prototypeNameIndex) + string.Format("_{0}", i);
				cards.Add(newStage);
			}
			for (int i = 0; i < cards.Count; i++)
			{
				BuildBackgroundArt(cards[i], config);
			}

			if (updateCards != null)
			{
				updateCards(cards);
			}
		}
		
	}

	private void BuildBackgroundArt(GameObject stage, AdventureQuestUIConfig config)
    {
        if(stage != null)
        {
            // The config index comes from the number after the last underscore, so the names given
            // in BuildStages select each stage's config.
            var stageIndex = stage.name.Split('_');
            var index = System.Convert.ToInt32(stageIndex[stageIndex.Length - 1]);
            var stageConfig = config.StageConfigs[index];
        	AdventureQuestStageBuilder.ApplyStage(stage, stageConfig);
        }
    }

	/// <summary>
	/// Creates one node object per configured position inside each stage's Nodes child, at the
	/// configured local offset, named Node_k and on the container's layer. If the container's child
	/// count differs from the configured stage count, it builds no nodes.
	/// </summary>
	private void BuildNodes(GameObject stagesContainer, AdventureQuestUIConfig config)
	{
		var totalStages = stagesContainer.transform.childCount;
		if (totalStages != config.StageConfigs.Length)
		{
			Trace.TraceWarning("EXITING NODE BUILDING, STAGE COUNT MISMATCH BETWEEN CONFIG AND OBJECT");
			return;
		}
		for (int i = 0; i < totalStages; i++)
		{
			var stageConfig = config.StageConfigs[i];
			var stageName = string.Format("Stage_{0}", i);
			var stage = findObjectOrSelf(stagesContainer.transform, stageName);
			var nodesContainer = stage != null ? findObjectOrSelf(stage, "Nodes") : null;
			if (stage != null && nodesContainer != null)
			{
				for (int k = 0; k < stageConfig.NodeConfigs.NodePositions.Count; k++)
				{
					var nodeName = string.Format("Node_{0}", k);
					// Without an adventure or node prefab, nothing is created, and an error is
					// logged only in play mode.
					if(Adventure != null && Adventure.NodeObject != null){
						var spriteObject = Instantiate(Adventure.NodeObject) as GameObject;
						spriteObject.transform.SetParent(nodesContainer);
						spriteObject.layer = nodesContainer.gameObject.layer;
						spriteObject.transform.localPosition = stageConfig.NodeConfigs.NodePositions[k].Offset;
						spriteObject.name = nodeName;
					}
					else if(Application.isPlaying){
						PSLog.LogError("NodeObject is null", true, false);
					}
				
				}
			}
		}
	}

	/// <summary>
	/// Processes the help dialog.
	/// NOTE: Since the custom UI defines where and when the help
	/// image visuals is loaded, we have to manually load it.
	/// </summary>
	/// <param name="adventureQuestDialog">Adventure quest dialog.</param>
	/// <param name="config">Config.</param>
	private void ProcessHelpDialog(Transform adventureQuestDialog, AdventureQuestUIConfig config)
	{
		// Loads the configured help image into the help dialog through its
		// CustomUIObjectController, after resetting the image parent's scale to one.
		Transform helpSprite = adventureQuestDialog.FindChild("Body/HelpDialog-CustomUISprite/helpDialogImage");
		if (helpSprite != null && config.HelpDialogImage.Image.Image != null && helpSprite != null)
		{
			helpSprite.parent.localScale= Vector3.one;
			ProcessColorlessSprite(config.HelpDialogImage, helpSprite);
		}
	}

	/// <summary>
	/// Processes a colorless sprite that is defined in code
	/// and is loaded into another object on Awake. 
	/// </summary>
	/// <param name="sprite">Sprite.</param>
	/// <param name="targetContainer">Target container.</param>
	private void ProcessColorlessSprite(ColorlessSprite sprite, Transform targetContainer)
	{
		// Sets up the first CustomUIObjectController found under the container with the sprite
		// under the key "main".
		if (targetContainer != null && sprite != null)
		{
			var uiController =
				targetContainer.gameObject.GetComponentInChildren<CustomUIObjectController>();
			uiController.SetupController(sprite, "main");
		}
	}
}
