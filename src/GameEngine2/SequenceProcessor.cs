using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace GameEngine2 {
	public class SequenceProcessor : MonoBehaviour
	{
		protected int ElementsToProcess;
		protected int ElementsProcessed;

		Dictionary<SingleSequenceViewModel, Coroutine> coRoutinesStarted = new Dictionary<SingleSequenceViewModel, Coroutine>();
		
		public void processSequence(SequenceViewModel sequence)
		{
			StartCoroutine(coProcessSequence(sequence));
		}
		
		/// <summary>
		/// Runs a sequence in order: eWait steps block until their coroutine ends, eCall steps run
		/// alongside, and the sequence ends only once every one of its own call steps has
		/// finished.
		/// </summary>
		public IEnumerator coProcessSequence(SequenceViewModel sequence)
		{
			//If any previous processing sequence has an unhandled error, we stop all processing of subsequent sequences.
			if (NetworkController.GetInstance().lastEventDidFail) yield break;
			
			if (ElementsProcessed >= ElementsToProcess)
			{
				//clear the dict so we don't keep items in memory that shouldnt
				coRoutinesStarted.Clear();
				ElementsToProcess = 0;
				ElementsProcessed = 0;
			}

			foreach (var sequenceElement in sequence.sequenceList)
			{
				sequenceElement.isStarted = false;
				sequenceElement.isCompleted = false;
			}

			int internalCount = 0;
			var pendingCalls = new List<SingleSequenceViewModel>();
			
			foreach (SingleSequenceViewModel sequenceElement in sequence.sequenceList)
			{
				//check if it failed before we started the next method
				if (NetworkController.GetInstance().lastEventDidFail) yield break;
				
				switch (sequenceElement.evaluationType)
				{
					case EvaluationType.eCall:
						var newCoroutine = sequenceElement.callMethod();
						if (newCoroutine != null)
						{
							// Listed here, so the final wait loop waits on this sequence's own
							// call steps, not on those of another sequence still running.
							pendingCalls.Add(sequenceElement);
							StartCoroutine(coAssureCoroutinesComplete(new KeyValuePair<SingleSequenceViewModel, Coroutine>(sequenceElement, newCoroutine)));
						}
						internalCount++;
						break;
					case EvaluationType.eWait:
						var waitCoroutine = sequenceElement.callMethod();
						if (waitCoroutine != null)
						{
							sequenceElement.isStarted = true;
							yield return waitCoroutine;
							sequenceElement.isCompleted = true;
						}
						else 
						{
							sequenceElement.isCompleted = true;
						}
						break;
				}
			}
			
			//handle waiting for any events that are not yielded.
			while (pendingCalls.Exists(e => !e.isCompleted))
			{
				//check if it failed before we started the next method
				if (NetworkController.GetInstance().lastEventDidFail) yield break;
				yield return null;
			}
			
			yield return null;
		}

		protected IEnumerator coAssureCoroutinesComplete(KeyValuePair<SingleSequenceViewModel, Coroutine> co)
		{
			ElementsToProcess++;
			co.Key.isStarted = true;

			yield return co.Value;
			co.Key.isCompleted = true;

			ElementsProcessed++;
		}
	}
	
}
