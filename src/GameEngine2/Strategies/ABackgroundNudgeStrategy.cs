/*
 * Declares the contract for a background nudge view strategy: settable evaluation type, wait time
 * and reel strategies, plus setup, a coroutine Play and cleanup hooks.
 */
namespace GameEngine2.Strategies {
	using System.Collections;
	using System.Collections.Generic;
	using UnityEngine;   
	
	public abstract class ABackgroundNudgeStrategy : AViewStrategy {
    	public virtual string EvalType {
			get;
			set;
		}
		
		public virtual float WaitTime {
			get;
			set;
		}
		
		public abstract List<ASlotReelStrategy> SlotReelStrategies {
			get;
			set;
		}
		
		public abstract void Init();
		public abstract IEnumerator Play();
		public abstract void CleanUp();
	} // ABackgroundNudgeStrategy
}
