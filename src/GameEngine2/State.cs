/*
 * A single state component that runs its enter and leave sequences through its own
 * SequenceProcessor and maps event names to target state names. Init must run before OnEnter or
 * OnExit, since it adds the processor and collects the sequences. Sequences are looked up under
 * StateName plus "_enter" or "_leave" in the parsed dictionary and run one after another.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using GameEngine2;

namespace GameEngine2
{
public class State : MonoBehaviour
{
	public string StateName;
	
	public enum Status
	{
		IDLE,
		PROCCESING
	}
	
	protected SequenceProcessor seqProcessor;
	
	protected StateConfig config;
	protected List<SequenceViewModel> enterSequences = new List<SequenceViewModel>();
	protected List<SequenceViewModel> exitSequences = new List<SequenceViewModel>();
	
	public void Init(string stateName, StateConfig stateConfig, Dictionary<string, SequenceViewModel> sequences)
	{
		StateName = stateName;
		config = stateConfig;
		
		seqProcessor = gameObject.AddComponent<SequenceProcessor>();
		
		// The config values are only tested for null; the lookup key is built from the state name.
		if (config.EnterSequence != null)
		{
			GetSequences(StateName + "_" + "enter", enterSequences, sequences);
		}
		
		if (config.LeaveSequence != null)
		{
			GetSequences(StateName + "_" + "leave", exitSequences, sequences);
		}
	}
	
	public IEnumerator OnEnter()
	{
		// Reports the state name to the stage controller before the enter sequences start.
		GE2GameManager.GetInstance().getGameController().getStageController().SetState(StateName);
		yield return StartCoroutine(RunSequences(enterSequences));
	}
	
	public IEnumerator OnExit()
	{
		yield return StartCoroutine(RunSequences(exitSequences));
	}
	
	public string HasEventTransition(string eventName)
	{
		if (config.Transition != null && config.Transition.ContainsKey(eventName))
		{
			return config.Transition[eventName];
		}
		return null;
	}
	
	private IEnumerator RunSequences(List<SequenceViewModel> sequences)
	{
		for (int i = 0; i < sequences.Count; i++)
		{
			yield return StartCoroutine (seqProcessor.coProcessSequence(sequences[i]));
		}
	}
	
	private void GetSequences(string configSequences, List<SequenceViewModel> sequenceModels, Dictionary<string, SequenceViewModel> sequences)
	{
		string names = configSequences;
		if (!sequences.ContainsKey(configSequences))
		{
			Trace.TraceError("There is no sequence for: [" + names + "]");
		}
		
		sequenceModels.Add(sequences[configSequences]);
	}
}
}
