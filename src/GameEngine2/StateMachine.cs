/*
 * Runs states one at a time: a transition is queued in NextState, and processNextState exits the
 * previous state before entering the new one, waiting for each state's sequences. Event-driven
 * changes are accepted only while no state is queued, and isProcessingState keeps a second
 * processing loop from starting. A state queued during processing is picked up once the current
 * one finishes. AddState must be called for every state before Init.
 */
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using UnityEngine;

namespace GameEngine2
{
public class StateMachine : MonoBehaviour
{
	public State PreviousState;
	public State CurrentState;
	public State NextState;
		
	public string Name = string.Empty;
	
	public string InitialState = "InitState";
	
	protected bool isProcessingState = false;
	protected Dictionary<string, State> states = new Dictionary<string, State>();
	
	public void Init()
	{
		if (!states.ContainsKey(InitialState))
		{
			Trace.TraceError("Intial state [" + InitialState + "] does not exist");
		}

		NextState = states[InitialState];
		StartCoroutine(processNextState());
	}
	
	public void AddState(string stateName, StateConfig config, Dictionary<string, SequenceViewModel> sequences)
	{
		if (states.ContainsKey(stateName))
		{
			Trace.TraceError("StateMachine already contains state: [" + stateName + "]");
			return;
		}
		 
		State newState = gameObject.AddComponent<State>();
		newState.Init(stateName, config, sequences);
		states.Add(stateName, newState);
	}
	
	public IEnumerator ChangeStateOnEvent(string eventName)
	{
		// An event that arrives while NextState is still set is dropped without a message.
		if (NextState == null)
		{
			string newState = CurrentState.HasEventTransition(eventName);
			
			if (newState == null)
			{
				Trace.TraceError("State [" + CurrentState.StateName + "] does not contains a transition for event [" + eventName + "]");
				yield break;
			}
			
			if (!states.ContainsKey(newState))
			{
				Trace.TraceError("State [" + newState + "] does not exist");
				yield break;
			}
			
			NextState = states[newState];
			
			if (!isProcessingState)
			{
				StartCoroutine(processNextState());
			}
		}
	}
	
	public IEnumerator processNextState()
	{
		if (NextState != null)
		{
			isProcessingState = true;
			// NextState is cleared up front, so ChangeStateOnEvent can queue the following state
			// while this exit and enter run.
			PreviousState = CurrentState;
			CurrentState = NextState;
			NextState = null;
			
			if (PreviousState != null)
			{
				yield return StartCoroutine(PreviousState.OnExit());
			}
			
			yield return StartCoroutine(CurrentState.OnEnter());
			isProcessingState = false;
			
			
			if (NextState != null)
			{
				StartCoroutine(processNextState());
			}
		}
	}
}
}
