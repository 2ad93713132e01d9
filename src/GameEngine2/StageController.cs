/*
 * Drives the game's stages through the global event bus. Once both the model and the view report
 * ready it enters the stage named Entry, and later CHANGE_STAGE events move to other stages. A
 * stage change runs as a chain of events in a fixed order: an optional transition is loaded, its
 * enter-complete event triggers UNLOAD_VIEW_ASSETS, and that step's completion event triggers
 * LOAD_VIEW_ASSETS. Separately, the parse methods resolve the loaded GameConfiguration: they copy
 * inherited strategies and sound lists from parent stages and inline the lines that run commands
 * point to, tracking progress in each StageConfig's parsingStage. Initialize must run and
 * GameConfiguration must be set before any of this works.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using UnityEngine;

namespace GameEngine2
{
    /// <summary>
    /// Stage Controller -
    /// This class serves the purpose to update the View and Model through events.
    /// </summary>
    public class StageController : AController
    {        
        /// <summary>
        /// Set by the MODEL_READY and VIEW_READY handlers; InitilizeStage enters the first stage
        /// only when both are true, so the two events may arrive in either order.
        /// </summary>
        private bool modelReady = false;
        private bool viewReady = false;

        /// <summary>
        /// Stage names used as keys into GameConfiguration; ChangeStage moves the current name into
        /// PreviousStage before replacing it, and GetCurrentStage and GetPreviousStage resolve them
        /// to StageConfig objects.
        /// </summary>
        protected string CurrentStage;
        protected string PreviousStage;
        protected string CurrentTransition;
        /// <summary>
        /// Decided in ChangeStage and sent with both UNLOAD_VIEW_ASSETS and LOAD_VIEW_ASSETS, so
        /// both steps of one stage change see the same value.
        /// </summary>
        protected bool ShouldUnloadAssets;
        /// <summary>
        /// True when ChangeStage received a non-empty transition name; it decides whether the
        /// change waits for the transition view or goes straight to the unload step.
        /// </summary>
        protected bool ShouldShowTransition;
        /// <summary>
        /// Set by ChangeStage and cleared by ProcessChangeState, so UNLOAD_VIEW_ASSETS is
        /// dispatched once per stage change even if the enter-complete event fires more than once.
        /// </summary>
        protected bool isStageTransitionInProcess = false;
        
        public string CurrentState { get; private set; }
        public GameConfiguration GameConfiguration { get; set; }

        public StageController()
        {
        }

        private void Handle_ON_DESTROY(object eventData)
        {
            Destroy();
        }
        
        /// <summary>
        /// Last step of a stage change: the view has finished unloading, so loading of the new
        /// stage's assets is requested.
        /// </summary>
        private void Handle_UNLOAD_VIEW_ASSETS_COMPLETE(object eventData)
        {
            CompleteChangeState();
        }

        private void Handle_MODEL_READY(object eventData)
        {
            modelReady = true;
            InitilizeStage();
        }
         
        private void Handle_VIEW_READY(object eventData) {
            viewReady = true;
            InitilizeStage();
        }

        /// <summary>
        /// Handle the event to change the stage - invoked by a helper method in StageManager
        /// </summary>
        /// <param name="eventData"></param>
        private void Handle_CHANGE_STAGE(object eventData)
        {
            // The payload must be a string array holding the stage name and then an optional
            // transition name; for example {"Shop", "Fade"} changes to Shop with the Fade
            // transition, while {"Shop"} changes without one.
            if (eventData is String[])
            {
                String[] eventDataStrings = eventData as String[];
                String stage = string.Empty;
                String transition = string.Empty;
				if (eventDataStrings.Length > 0) {
					stage = eventDataStrings[0];
				}
				if (eventDataStrings.Length > 1){					
					 transition = eventDataStrings[1];
				}
                // An empty array or an empty first element leaves the stage unchanged without
                // logging; changes requested through this event always ask for asset unloading,
                // which ChangeStage may then turn off after its bundle check.
                if (stage != string.Empty)
                {
                    ChangeStage(stage, transition, true);
                }
            }
            else
            {
                Trace.TraceError("Event CHANGE_STAGE Requires eventData in the form of a string[]");
            }
        }
    
        /// <summary>
        /// Handle the enter complete State passed from view controller
        /// </summary>
        /// <param name="eventData"></param>
        private void Handle_TRANSITION_STATE_ENTER_COMPLETE(object eventData)
        {            
            // The transition now covers the screen, so the stage change that was held continues
            // with the unload step.
            ProcessChangeState();
        }

        /// <summary>
        /// Handle the leave complete state passed from the view controller
        /// </summary>
        /// <param name="eventData"></param>
        private void Handle_TRANSITION_STATE_LEAVE_COMPLETE(object eventData)
        {
            // Once the transition has finished leaving, its own assets are released; this is
            // separate from the view asset chain.
            GE2GameManager.GetInstance().Events.DispatchEvent(GameEvents.CoreEvents.UNLOAD_TRANSITION_ASSETS);
        }

        /// <summary>
        /// Subscribes every handler the stage change chain depends on; until this runs, no READY or
        /// CHANGE_STAGE event reaches this controller.
        /// </summary>
        public void Initialize()
        {
            Trace.TraceInformation("STAGE CONTROLLER : INITIALIZE");

            GE2GameManager.GetInstance().Events.RegisterEvent(GameEvents.CoreEvents.ON_DESTROY, Handle_ON_DESTROY); 
            GE2GameManager.GetInstance().Events.RegisterEvent(GameEvents.CoreEvents.CHANGE_STAGE, Handle_CHANGE_STAGE);
            GE2GameManager.GetInstance().Events.RegisterEvent(GameEvents.CoreEvents.MODEL_READY, Handle_MODEL_READY);
            GE2GameManager.GetInstance().Events.RegisterEvent(GameEvents.CoreEvents.TRANSITION_STATE_ENTER_COMPLETE, Handle_TRANSITION_STATE_ENTER_COMPLETE);
            GE2GameManager.GetInstance().Events.RegisterEvent(GameEvents.CoreEvents.TRANSITION_STATE_LEAVE_COMPLETE, Handle_TRANSITION_STATE_LEAVE_COMPLETE);
            GE2GameManager.GetInstance().Events.RegisterEvent(GameEvents.CoreEvents.UNLOAD_VIEW_ASSETS_COMPLETE, Handle_UNLOAD_VIEW_ASSETS_COMPLETE);
            GE2GameManager.GetInstance().Events.RegisterEvent(GameEvents.CoreEvents.VIEW_READY, Handle_VIEW_READY);
        }
        
        /// <summary>
        /// Set the Current State - informative, to confirm our state
		/// Should only be called via events to simulate strategy selection.
        /// </summary>
        /// <param name="state"></param>
        public void SetState(string state)
        {
            CurrentState = state;
        }

        /// <summary>
        /// This can be called when stages are dynamically added. It does process
        /// inherited stages that have not already been processed.
        /// </summary>
        public void parseInheritedStages()
        {
            // Each stage goes through inheritance resolution before its run commands are expanded;
            // the parsingStage guards inside both methods make a stage that was already handled,
            // for example as the parent of an earlier stage, fall through without being parsed
            // again.
            foreach (KeyValuePair<string, StageConfig> keyValPair in GameConfiguration.Stages) {
                parseSingleInheritedStage(keyValPair.Value);
                parseSingleStageRunCommands(keyValPair.Value, GameConfiguration.Stages);
            }
        }

        /// <summary>
        /// Resolve Stage Inheritance Tree
        /// </summary>
        /// <param name="stage"></param>
        public void parseSingleInheritedStage(StageConfig stage)
        {            
            // Only stages that have parents and have not started inheritance are processed;
            // marking eParsingInheritance first means a cycle of InheritStages that leads back
            // here is not entered a second time.
            if (stage != null && stage.parsingStage < StageConfig.ParsingStage.eParsingInheritance && stage.InheritStages != null && stage.InheritStages.Count > 0) {
                stage.parsingStage = StageConfig.ParsingStage.eParsingInheritance;
                foreach (string inheritStageName in stage.InheritStages)
                {                    
                    // Unknown parent names are skipped silently. A parent that is not yet complete
                    // is fully resolved first, including its own parents and run commands, so what
                    // it passes down is already expanded.
                    if (GameConfiguration.Stages.ContainsKey(inheritStageName))
                    {
                        StageConfig parentStage = GameConfiguration.Stages[inheritStageName];
                        
                        if (parentStage.parsingStage != StageConfig.ParsingStage.eParsingComplete)
                        {
                            parseSingleInheritedStage(parentStage);
                            parseSingleStageRunCommands(parentStage, GameConfiguration.Stages);
                        }
                        // Called with the parent first, so the parent's sound list entries are
                        // added to this stage only under keys the stage does not have yet, and the
                        // stage's own sounds win.
                        parseSingleStageMetaData(parentStage, stage);
                        // The parent is marked complete after copying, replacing the metadata
                        // state that the call above left, so later passes skip it.
                        parentStage.parsingStage = StageConfig.ParsingStage.eParsingComplete;

                        if (parentStage.Strategies != null)
                        {
                            if (stage.Strategies == null)
                            {
                                stage.Strategies = new Dictionary<string, StrategyConfig>();
                            }
                            // Strategy entries merge the same way: a key the child already defines
                            // keeps the child's StrategyConfig, and with several parents the first
                            // listed parent that defines a key supplies it.
                            foreach (KeyValuePair<string, StrategyConfig> keyValPair in parentStage.Strategies)
                            {
                                if (!stage.Strategies.ContainsKey(keyValPair.Key))
                                {
                                    stage.Strategies.Add(keyValPair.Key, keyValPair.Value);
                                }
                            }
                        }
                    }
                }
            }
            // Every call leaves the stage at least at eParsingInheritanceComplete, including
            // stages with no parents, so the guard above stops any later call from doing more
            // work.
            if (stage.parsingStage < StageConfig.ParsingStage.eParsingInheritanceComplete) {
                stage.parsingStage = StageConfig.ParsingStage.eParsingInheritanceComplete;
            }
        }

        /// <summary>
        /// Copies the SoundList entries of the first argument into the second argument's metadata,
        /// creating the second's MetaData and SoundList when they are missing and skipping keys it
        /// already has; each list is added as the same object, not copied. For example, first
        /// {"click": [a]} and second {"click": [b]} leave the second with [b].
        /// </summary>
        public void parseSingleStageMetaData(StageConfig stage, StageConfig parentStage)
        {
            if (stage != null && stage.parsingStage != StageConfig.ParsingStage.eParsingMetaData) {
                stage.parsingStage = StageConfig.ParsingStage.eParsingMetaData;
                //Parse Stage Metadata - this flows inheritance across stages
                //Before we do any other item specific inheritance
                if (stage.MetaData != null && stage.MetaData.SoundList != null) {
                    if (parentStage.MetaData == null) {
                        parentStage.MetaData = new StageMetaDataConfig();
                    }
                    if (parentStage.MetaData.SoundList == null) {
                        parentStage.MetaData.SoundList = new Dictionary<string, List<string>>();
                    }
                    foreach (KeyValuePair<string, List<string>> keyValPair in stage.MetaData.SoundList) {
                        if (!parentStage.MetaData.SoundList.ContainsKey(keyValPair.Key)) {
                            parentStage.MetaData.SoundList.Add(keyValPair.Key, keyValPair.Value);
                        }
                    }
                }
            }
            //If already parsed the metadata it will fall thru, either way we set it to complete
            stage.parsingStage = StageConfig.ParsingStage.eParsingMetaDataComplete;
        }

        /// <summary>
        /// Resolve RunCommands and embed cutscene within the state
        /// </summary>
        /// <param name="parsedConfigs"></param>
        public void parseSingleStageRunCommands(StageConfig stage, Dictionary<string, StageConfig> parsedConfigs)
        {
            // Marking the stage eParsingRunCommands before expanding stops a run command that
            // points back into this stage, directly or through other stages, from re-entering the
            // expansion; a stage already expanded is not expanded again.
            if (stage != null && stage.parsingStage < StageConfig.ParsingStage.eParsingRunCommands) {
                stage.parsingStage = StageConfig.ParsingStage.eParsingRunCommands;
                //Parse States and Resolve Cutscenes
                if (stage.States != null) {
                    // The state's key is passed as StateName, so a run command without a sequence
                    // name inlines the state of the same name in the target stage.
                    foreach (KeyValuePair<string, StateConfig> keyValPair in stage.States) {
                        if (keyValPair.Value.EnterSequence != null && keyValPair.Value.EnterSequence.Count > 0) {
                            keyValPair.Value.EnterSequence = ParseRunCommandsSingleState(keyValPair.Value.EnterSequence, keyValPair.Key, parsedConfigs, stage);
                        }
                        if (keyValPair.Value.LeaveSequence != null && keyValPair.Value.LeaveSequence.Count > 0) {
                            keyValPair.Value.LeaveSequence = ParseRunCommandsSingleState(keyValPair.Value.LeaveSequence, keyValPair.Key, parsedConfigs, stage);
                        }
                    }
                }

                if (stage.ExternalSequences != null && stage.ExternalSequences.Count > 0) {

                    // Results are collected first and written back after the loop, so the
                    // dictionary is not modified while it is being enumerated.
                    Dictionary<string, List<string>> parsedExternalSequences = new Dictionary<string, List<string>>();
                    foreach (KeyValuePair<string, List<string>> extSeq in stage.ExternalSequences) {
                        parsedExternalSequences.Add(extSeq.Key, ParseRunCommandsSingleState(extSeq.Value, extSeq.Key, parsedConfigs, stage));
                    }
                    foreach (KeyValuePair<string, List<string>> extSeq in parsedExternalSequences) {
                        stage.ExternalSequences[extSeq.Key] = extSeq.Value;
                    }
                }
            }            
            // Set whether or not the guard allowed expansion, so every stage that reaches this
            // method ends up marked complete.
            stage.parsingStage = StageConfig.ParsingStage.eParsingComplete;
        }

        /// <summary>
        /// Replaces each run command in a sequence with the lines it refers to, inserting them
        /// after the command and appending the inserted count to the command line. For example,
        /// "run Intro Fade" with a three-line Fade becomes "run Intro Fade 3" followed by those
        /// three lines. Commands that cannot be resolved are logged through OutputError and left in
        /// place.
        /// </summary>
        protected List<string> ParseRunCommandsSingleState(List<string> stateInternalList, string StateName, Dictionary<string, StageConfig> parsedConfigs, StageConfig currentStage)
        {
            // This is the same list object the caller passed, so the insertions below change the
            // caller's sequence directly.
            List<string> returnList = stateInternalList;
            int iter = 0;
            // The first pass only records each run command with its original index, because a
            // List<T> enumerator throws if the list is modified while the foreach runs.
            Dictionary<string[], int> commandLines = new Dictionary<string[], int>();
            foreach (string line in returnList) {
                string[] words = line.Split(' ');
                // A run line of exactly four words is treated as already expanded, since expansion
                // turns "run Stage Sequence" into four words by appending the count. Split(' ')
                // turns a double space into an empty word, and that empty word counts too.
                if (words.Length > 0 && words[0].ToLower() == "run" && words.Length != 4) {
                    commandLines.Add(words, iter);
                }
                iter++;
            }
            // Indices were taken before any insertion, so each expansion shifts later commands
            // down by the number of lines it inserted, and skippedItems accumulates that shift.
            // For example, with commands at 1 and 3, a first expansion of 2 lines moves the second
            // command to 3 + 2 = 5.
            int skippedItems = 0;
            foreach (KeyValuePair<string[], int> keyVal in commandLines) {
                string stageName = string.Empty;
                string sequenceName = string.Empty;
                if (keyVal.Key.Count() > 1) {
                    stageName = keyVal.Key[1];
                }
                if (keyVal.Key.Count() > 2) {
                    sequenceName = keyVal.Key[2];
                }

                if (stageName != string.Empty) {
                    StageConfig getStageConfig = null;
                    if (parsedConfigs.TryGetValue(stageName, out getStageConfig)) {
                        // A different target stage that is not complete is resolved first, so
                        // nested run commands inside the lines about to be copied are already
                        // expanded; the current stage is excluded so its own expansion is not
                        // re-entered.
                        if (getStageConfig != currentStage && getStageConfig.parsingStage != StageConfig.ParsingStage.eParsingComplete) {
                            parseSingleInheritedStage(getStageConfig);
                            parseSingleStageRunCommands(getStageConfig, parsedConfigs);
                        }
                        // With a sequence name, the target's ExternalSequences are searched first;
                        // if the name is not there, the name is ignored and the target's state
                        // matching StateName supplies its EnterSequence instead.
                        if (sequenceName != string.Empty) {
                            List<string> getInternalSequence = null;
                            if (getStageConfig.ExternalSequences != null && getStageConfig.ExternalSequences.TryGetValue(sequenceName, out getInternalSequence)) {
                                // Appending the count marks the line as expanded and records how
                                // many of the following lines belong to it.
                                returnList[keyVal.Value + skippedItems] = returnList[keyVal.Value + skippedItems] + " " + getInternalSequence.Count;
                                // InsertRange copies the elements of the target sequence, so later
                                // changes to that list do not alter this one.
                                returnList.InsertRange(keyVal.Value + skippedItems + 1, getInternalSequence);
                                skippedItems += getInternalSequence.Count;
                            }
                            else if (getStageConfig.States != null) {
                                StateConfig getState = null;
                                if (getStageConfig.States.TryGetValue(StateName, out getState)) {
                                    // If the matching state has no EnterSequence, the command is
                                    // left as it is and nothing is logged.
                                    if (getState.EnterSequence != null) {
                                        getInternalSequence = getState.EnterSequence;
                                        returnList[keyVal.Value + skippedItems] = returnList[keyVal.Value + skippedItems] + " " + getInternalSequence.Count;
                                        returnList.InsertRange(keyVal.Value + skippedItems + 1, getInternalSequence);
                                        skippedItems += getInternalSequence.Count;
                                    }
                                }
                                else {
                                    // Failure branches like this one only log: the command line
                                    // stays unexpanded and skippedItems is unchanged, so the
                                    // offsets for later commands stay correct.
                                    returnList = OutputError("Attempting To Parse Run Command at [" + StateName + "] line:" + (keyVal.Value) + " -- No State By name found when sequenceName: [" + sequenceName + "] could not be found", returnList, keyVal.Value + skippedItems);
                                }
                            }
                            else {
                                returnList = OutputError("Attempting To Parse Run Command at [" + StateName + "] line:" + (keyVal.Value) + " -- No States Found in stage when sequenceName: [" + sequenceName + "] could not be found", returnList, keyVal.Value + skippedItems);
                            }
                        }
                        else if (getStageConfig.States != null && getStageConfig.States.Count > 0) {
                            //No sequence provided - default to the default enter sequence
                            StateConfig getState = null;
                            List<string> getInternalSequence = null;
                            // Without a sequence name only the state named like the one being
                            // parsed is used; for example, while parsing state Idle, "run Shared"
                            // inlines the EnterSequence of Shared's Idle state.
                            if (getStageConfig.States.TryGetValue(StateName, out getState)) {
                                if (getState.EnterSequence != null) {
                                    getInternalSequence = getState.EnterSequence;
                                    returnList[keyVal.Value + skippedItems] = returnList[keyVal.Value + skippedItems] + " " + getInternalSequence.Count;
                                    returnList.InsertRange(keyVal.Value + skippedItems + 1, getInternalSequence);
                                    skippedItems += getInternalSequence.Count;
                                }
                                else {
                                    returnList = OutputError("Attempting To Parse Run Command at [" + StateName + "] line:" + (keyVal.Value) + " --  No EnterSequence Found in state", returnList, keyVal.Value + skippedItems);
                                }
                            }
                            else {
                                returnList = OutputError("Attempting To Parse Run Command at [" + StateName + "] line:" + (keyVal.Value) + " --  No State By Name Found in stage", returnList, keyVal.Value + skippedItems);
                            }
                        }
                        else {
                            returnList = OutputError("Attempting To Parse Run Command at [" + StateName + "] line:" + (keyVal.Value) + " -- No States Found in stage", returnList, keyVal.Value + skippedItems);
                        }
                    }
                    else {
                        returnList = OutputError("Attempting To Parse Run Command at [" + StateName + "] line:" + (keyVal.Value) + " -- StageName :" + stageName + " could not be found", returnList, keyVal.Value + skippedItems);
                    }
                }
                else {
                    // A bare "run" with no stage name only logs.
                    returnList = OutputError("Attempting To Parse Run Command at line:" + (keyVal.Value) + " -- No State found", returnList, keyVal.Value + skippedItems);
                }
            }
            return returnList;
        }

        /// <summary>
        /// Logs the message and hands the list back unchanged, so callers can assign its result
        /// without altering the sequence.
        /// </summary>
        public List<string> OutputError(string error, List<string> returnList, int index)
        {
            Trace.TraceError(error);
            return returnList;
        }

        /// <summary>
        /// Runs on each READY event; it enters Entry without a transition and without unloading,
        /// since no earlier stage view exists yet.
        /// </summary>
        public void InitilizeStage()
        {
            if (modelReady && viewReady)
            {
                ChangeStage("Entry", string.Empty, false);
            }
        }

        /// <summary>
        /// PreviousStage becomes the stage being left, and the bundle check below reads it through
        /// GetPreviousStage.
        /// </summary>
        public void ChangeStage(string stage, string transition, bool shouldUnloadAssets)
        {
            PreviousStage = CurrentStage;
            CurrentStage = stage;
            ShouldUnloadAssets = shouldUnloadAssets;
            ShouldShowTransition = transition != string.Empty;
            CurrentTransition = transition;

            // Check to see if we really need to unload. We might not need to if the bundle and prefab to load are the same.
            if(ShouldUnloadAssets) {
                if( GetPreviousStage() != null && GetPreviousStage().MetaData != null && GetCurrentStage() != null && GetCurrentStage().MetaData != null) {
                    string prevBundle = GetPreviousStage().MetaData.BundleToLoad;
                    string prevPrefab = GetPreviousStage().MetaData.PrefabToLoad;
                    string currentBundle = GetCurrentStage().MetaData.BundleToLoad;
                    string currentPrefab = GetCurrentStage().MetaData.PrefabToLoad;

                    // Unloading is skipped only when both the bundle and the prefab match; for
                    // example, going from A/Main to A/Main gives false, while A/Main to A/Shop
                    // gives true. Two null names also count as equal here.
                    ShouldUnloadAssets = !( prevBundle == currentBundle && prevPrefab == currentPrefab );
                } else {
                    // View controller will handle this check later. But this allows us to not attempt to
                    // touch an invalid previous StageConfig.
                    shouldUnloadAssets = false;
                }
            }
            // Set before InitiateChangeStage so that ProcessChangeState goes ahead whether it is
            // reached directly or later through the transition event.
            isStageTransitionInProcess = true;
            InitiateChangeStage();
        }

        protected void InitiateChangeStage()
        {
            //Show the transition if we are passed an actual transition.
            if (ShouldShowTransition) {
                // With a transition, the chain pauses here until TRANSITION_STATE_ENTER_COMPLETE
                // calls ProcessChangeState.
                GE2GameManager.GetInstance().Events.DispatchEvent(GameEvents.CoreEvents.LOAD_TRANSITION_ASSETS);
            }
            else {
                ProcessChangeState();
            }
        }
                
        protected void ProcessChangeState()
        {
            if (isStageTransitionInProcess) {
                // Pass in our calculation of whether we actually need to unload assets or not.
                GE2GameManager.GetInstance().Events.DispatchEvent(GameEvents.CoreEvents.UNLOAD_VIEW_ASSETS, ShouldUnloadAssets);
                
                isStageTransitionInProcess = false;
            }
            
        }

        protected void CompleteChangeState()
        {
            GE2GameManager.GetInstance().Events.DispatchEvent(GameEvents.CoreEvents.LOAD_VIEW_ASSETS, ShouldUnloadAssets);
        }

        public GameConfiguration getGameConfiguration()
        {
            return GameConfiguration;
        }
        /// <summary>
        /// Returns null and logs which of GameConfiguration or CurrentStage is missing;
        /// CurrentStage is null until the first ChangeStage.
        /// </summary>
        public StageConfig GetCurrentStage()
        {
            if (this.GameConfiguration != null && CurrentStage != null) {
                return GameConfiguration.GetStage(CurrentStage);
            }
            else {
                if (this.GameConfiguration == null) {
                    Trace.TraceError("GameConfiguration is returning null - explore situation");
                }
                else {
                    Trace.TraceError("CurrentStage is returning null, this should not happen");
                }
            }
            return null;
        }


        /// <summary>
        /// Returns the stage prior to this one
        /// </summary>
        /// <returns></returns>
        public StageConfig GetPreviousStage()
        {
            // Null until the second stage change, because the first change, made from
            // InitilizeStage, stores a null PreviousStage.
            if (PreviousStage != null) {
                return GameConfiguration.GetStage(PreviousStage);
            }
            return null;
        }

        public StageConfig GetCurrentTranstition()
        {
            // Transition names resolve through GetTransition, a lookup separate from stages, yet
            // the result is still a StageConfig; an empty name means no transition.
            if (CurrentTransition != null && CurrentTransition != string.Empty) {
                return GameConfiguration.GetTransition(CurrentTransition);
            }
            return null;
        }

        public override void Destroy() {
            // Removes every handler this controller registered in Initialize, except while the
            // application is quitting.
            if (!GE2GameManager.isApplicationQuitting) {
                GE2GameManager.GetInstance().Events.UnRegisterAll(this);
            }
        }
    }
}
