using System;
using DorveRo.Network.Models;
using UnityEngine;

public class AdventureQuestProgress
{
		/// <summary>
		/// Holds stage and node indices taken from server DTOs and raises the node, stage,
		/// collection and completion events as they change.
		/// </summary>
		public delegate void OnNodeProgress(AdventureNodeProgress progress);

		/// <summary>
		/// Subscribe to the advancement event
		/// </summary>
		public event OnNodeProgress OnNodeAdvanced;

		public delegate void OnCompletion();

		/// <summary>
		/// Subscribe to the stage completion event
		/// </summary>
		public event OnCompletion OnStageComplete;

		/// <summary>
		/// Subscribe to the adventure completion event
		/// </summary>
		public event OnCompletion OnAdventureComplete;

		/// <summary>
		/// Subscribe to the node completion event
		/// </summary>
		public event OnCompletion OnNodeComplete;


		public delegate void OnCollection(long collectedCredits);

		/// <summary>
		/// Subscribe to the credit collection event
		/// </summary>
		public event OnCollection OnCreditsCollected;


		public AdventureQuest Adventure { get; protected set; }

		/// <summary>
		/// This holds progress information specific to one Player Node Progress encapsulates a single
		/// node in an adventure to be played through.
		/// </summary>
		/// <value>The state of the node.</value>
		public AdventureNodeProgress CurrentNodeProgress { get; protected set; }

		/// <summary>
		/// Tracks the current stage index of the Quest.
		/// </summary>
		/// <value>The index of the current stage.</value>
		public int CurrentStageIndex { get { return _stageIndex; } }

		/// <summary>
		/// Tracks the current node index of the Quest.
		/// </summary>
		/// <value>The index of the current node.</value>
		public int CurrentNodeIndex { get { return _nodeIndex; } }

		/// <summary>
		/// Tracks the total number of nodes in the current stage.
		/// </summary>
		/// <value>The total nodes in current stage.</value>
		public int TotalNodesInCurrentStage { get { return _totalNodesInCurrentStage; } }

		/// <summary>
		/// Tracks the total number of stages in the quest.
		/// </summary>
		/// <value>The total stages.</value>
		public int TotalStages { get { return _totalStages; } }

		private bool _isCheat = false;
		private int _stageIndex = 0;
		private int _nodeIndex = 0;
		private int _totalNodesInCurrentStage = 0;
		private int _totalStages = 0;

		/// <summary>
		/// This gets toggled by the dialog UI that describes the current quest stage
		/// </summary>
		/// <value><c>true</c> if has seen current stage intro; otherwise, <c>false</c>.</value>
		public bool HasSeenCurrentStageIntro { get; protected set; }


		/// <summary>
		/// A completed adventure is marked by setting all four counters to -1, not by a separate
		/// flag.
		/// </summary>
		public bool IsInCompleteState { 
			get { return _stageIndex == -1 && 
				_nodeIndex == -1 && 
				_totalNodesInCurrentStage == -1 && 
				_totalStages == -1; }
		}


		public AdventureQuestProgress(AdventureQuest adventure, AdventureStateDTO state)
		{
			this.Adventure = adventure;
			HasSeenCurrentStageIntro = false;
			InitializeWithProgress(state);
		}
			
		public void ToggleIntroSeen(bool value)
		{
			HasSeenCurrentStageIntro = value;
		}			
			

		private void InitializeWithProgress(AdventureStateDTO state)
		{
			
			if (state.PossibleStageState != null)
			{
				UpdateStageState(state.PossibleStageState);
                // An intro counts as seen once the node has any accrued progress, so it is not
                // shown again on reload.
                HasSeenCurrentStageIntro = CurrentNodeProgress.GoalAccrued > 0;
			}

			if (state.Complete)
			{
				_totalStages = -1;
				_totalNodesInCurrentStage = -1;
				_stageIndex = -1;
				_nodeIndex = -1;
				HasSeenCurrentStageIntro = true;
			}
		}

		public void UpdateAdventureState(AdventureStateDTO state)
		{
			// Stage state is applied on every update; the stage completion event is raised only
			// when something listens for it.
			if (state.PossibleStageState != null)
			{
				if ( _stageIndex != state.PossibleStageState.CurrentStageIndex && OnStageComplete != null)
				{
					OnStageComplete();
				}
				UpdateStageState(state.PossibleStageState);
			}

			if (state.Complete)
			{
				_totalStages = -1;
				_totalNodesInCurrentStage = -1;
				_stageIndex = -1;
				_nodeIndex = -1;
			}
		}

		public void UpdateStageState(AdventureStageStateDTO stageState)
		{			
			_totalStages = stageState.StageCount;
			_totalNodesInCurrentStage = stageState.StageNodeCount;
			_stageIndex = stageState.CurrentStageIndex;
			_nodeIndex = stageState.CurrentNodeIndex;
		
			CurrentNodeProgress = new AdventureNodeProgress(stageState.CurrentNodeState, _nodeIndex);	
		}

		public void UpdateNodeProgress(AdventureNodeProgressDTO nodeProgress)
		{	

			// The event fires only when the server flags completion and the accrued amount reaches
			// the target.
			if (nodeProgress.Complete && OnNodeComplete != null && nodeProgress.GoalAccrued >= nodeProgress.GoalTarget)
			{			
				OnNodeComplete();
			}

			// The new node progress is built from the previous one and the DTO, so
			// CurrentNodeProgress must already exist.
			CurrentNodeProgress = new AdventureNodeProgress(CurrentNodeProgress, nodeProgress);

			if (OnNodeAdvanced != null)
			{			
				OnNodeAdvanced(CurrentNodeProgress);
			}

		}

		public void UpdateAdventureProgress(AdventureCollectDTO progress)
		{
			if (progress.NewState != null)
			{				
				UpdateAdventureState(progress.NewState);
			}

			if (OnCreditsCollected != null && progress.CreditsCollected > 0)
			{
				OnCreditsCollected(progress.CreditsCollected);
			}
			else if (OnCreditsCollected != null && progress.CreditsCollected == 0 && _isCheat && progress.NewState != null)
			{
				OnCreditsCollected(100);
			}

			if (progress.AdventureComplete)
			{			
				if (OnAdventureComplete != null)
				{					
					OnAdventureComplete();
				}

			}
		}
} // End AdventureQuestProgress
