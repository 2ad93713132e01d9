/*
 * Turns the enter and leave sequence lists of a stage's states into SequenceViewModel objects
 * keyed by state name plus _enter or _leave. Init must first receive the strategy dictionary built
 * by the strategy controller. Every sequence line names a strategy that is looked up in that
 * dictionary and a public method that is found on the strategy by reflection. Lines that are
 * malformed, or that name an unknown strategy or method, are logged and dropped, so a sequence can
 * end up with fewer steps than lines.
 */
using UnityEngine;
using System.Collections.Generic;

namespace GameEngine2 {
	public class SequenceController : AController {
		protected Dictionary<string,Strategies.AViewStrategy> strategyDictionary;
		
		public SequenceController()
		{
				
		}
		
		public void Init(Dictionary<string,Strategies.AViewStrategy> strategyDictionary) {
			this.strategyDictionary = strategyDictionary;
		}
		
		/// <summary>
		/// A null stage is logged and produces an empty dictionary rather than an exception.
		/// </summary>
		public Dictionary<string,SequenceViewModel> ProcessSequences(StageConfig currentStage)
		{
			Dictionary<string,SequenceViewModel> sequenceDictionary = new Dictionary<string, SequenceViewModel>();
			Dictionary<string,List<string>> rawSequenceDictionary = new Dictionary<string, List<string>>();
			if (currentStage != null) {
				
				foreach(KeyValuePair<string,StateConfig> state in currentStage.States) {
					if(state.Value != null && state.Value.EnterSequence != null && state.Value.EnterSequence.Count > 0) {
						// Null or empty lists are skipped, so a state without an enter sequence
						// has no "_enter" key at all.
						rawSequenceDictionary.Add(state.Key + "_enter",state.Value.EnterSequence);	
					}
					if(state.Value != null && state.Value.LeaveSequence != null && state.Value.LeaveSequence.Count > 0) {
						rawSequenceDictionary.Add(state.Key + "_leave",state.Value.LeaveSequence);
					}
				}
				
				foreach(KeyValuePair<string,List<string>> sequence in rawSequenceDictionary) {
					string sequenceName = sequence.Key;
					List<string> sequenceString = sequence.Value;
					// A list whose lines all fail to parse still yields an empty SequenceViewModel
					// under its key.
					SequenceViewModel parsedSequence = ParseSequence(sequenceString);
					if(parsedSequence != null) {
						sequenceDictionary.Add(sequenceName,parsedSequence);
					}
				}
			}else{
				System.Diagnostics.Trace.TraceError("CurrentStage is null, are their any stages defined in your JSON?");
			}
			return sequenceDictionary;
		}
		
		protected SequenceViewModel ParseSequence(List<string> sequenceString)
		{
			SequenceViewModel sequenceViewModel = new SequenceViewModel();
			foreach(string sequenceElementString in sequenceString) {
				// Tokens are split on single spaces, so a double space produces an empty token.
				// For example, "wait Reels spin 3" gives eWait, strategy Reels, method spin and
				// parameters ["3"].
				string[] sequenceElementComponents = sequenceElementString.Split(' ');
				// At least two tokens are required. "call Reels" passes this check but fails the
				// method check further down.
				if (sequenceElementComponents.Length < 2) {
					System.Diagnostics.Trace.TraceError("Parsed Sequence Element has too few arguments: [" + sequenceElementString + "]");    
					continue;
				}
				int currentIndex = 0;
				EvaluationType evalType = EvaluationType.eCall;
				string evalString = sequenceElementComponents[currentIndex];
				switch(evalString.ToLower()) {
				// A line whose first word is "run" is skipped entirely.
				case "run":
					continue;
				case "call":
					evalType = EvaluationType.eCall;
					currentIndex++;
					break;
				case "wait":
					evalType = EvaluationType.eWait;
					currentIndex++;
					break;
				case "group":
					evalType = EvaluationType.eGroup;
					currentIndex++;
					break;
				// With no recognised verb, the type stays eCall and currentIndex stays 0. In that
				// case "Reels spin" is read as strategy Reels with method spin.
				default:
					break;
				}
				
				if(!strategyDictionary.ContainsKey(sequenceElementComponents[currentIndex])) {
					System.Diagnostics.Trace.TraceError("Strategy Refrenced by Sequence Does not exist: [" + sequenceElementString + "]");
					continue;
				}
				Strategies.AViewStrategy strategy = strategyDictionary[sequenceElementComponents[currentIndex]];
				if(strategy == null)  {
					System.Diagnostics.Trace.TraceError("Strategy Refrenced by Sequence is null: [" + sequenceElementString + "]");
					continue;
				}
				currentIndex++;
				
				// At this point the verb, if any, and the strategy have been consumed, so a method
				// token must remain.
				if(sequenceElementComponents.Length <= currentIndex) {
					System.Diagnostics.Trace.TraceError("Parsed Sequence Element has too few arguments: [" + sequenceElementString + "]");
					continue;
				}
				string methodName = sequenceElementComponents[currentIndex];
				// GetMethod finds public methods only, matching by exact name.
				System.Reflection.MethodInfo method = strategy.GetType().GetMethod(methodName);
				if(method == null) {
					System.Diagnostics.Trace.TraceError("Method Refrenced in Strategy does not exist on Strategy: [" + sequenceElementString + "]");
					continue;
				}
				currentIndex++;
				
				string[] methodParams = null;
				// methodParams stays null, not empty, when no tokens follow the method name.
				if(sequenceElementComponents.Length - currentIndex > 0) {
					methodParams = new string[sequenceElementComponents.Length - currentIndex];
					System.Array.Copy(sequenceElementComponents,currentIndex,methodParams,0,sequenceElementComponents.Length - currentIndex);
				}
				string deviceKey = string.Empty;
				
				SingleSequenceViewModel step = new SingleSequenceViewModel(evalType,strategy,method,methodParams,sequenceElementString,deviceKey);
				// A method that could not be bound has been logged and is left out, as a missing one is.
				if(step.cachedMethodInstance == null) {
					continue;
				}
				// Steps are appended in the same order as their lines in the configuration.
				sequenceViewModel.sequenceList.Add(step);
			}
			
			return sequenceViewModel;
		}
		
		/// <summary>
		/// This controller owns no resources, so there is nothing to release.
		/// </summary>
		public override void Destroy()
		{

		}
	}
}
