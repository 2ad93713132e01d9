/*
 * Plays a landing animation on visible symbols of a configured name once per spin, after that
 * reel's stop sound has been triggered. StartSpin clears a per-reel done flag. DoSpinEnding then
 * plays the animation on the first call that finds the stop-sound flag set. The flag makes any
 * later DoSpinEnding calls in the same spin do nothing.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using static GameEngine2.GameEvents;

namespace GameEngine2.Strategies
{
	public class ReelStopSoundSymbolLandingAnimationStrategy : AReelSpinSubStrategy
	{
		protected string symbolName;
		protected string animatorObjectName;
		protected string animationName;
		/// <summary>
		/// Keyed by the reel's spin strategy, so one instance can serve several reels.
		/// </summary>
		protected Dictionary<AReelSpinStrategy, bool> processedReels = new Dictionary<AReelSpinStrategy, bool> ();

		public ReelStopSoundSymbolLandingAnimationStrategy()
		{
		}
		
		#region Overridden Methods
		
		public override void Init(AReelSpinStrategy baseStrategy)
		{
		}
		
		private void PlayLandingAnimationIfPossible(AReelSpinStrategy baseStrategy)
		{
			if(processedReels.ContainsKey (baseStrategy) && processedReels[baseStrategy])
			{
				return;
			}

			// No flag is set here, so a later DoSpinEnding in the same spin can still play once
			// the sound has been triggered.
			if(!baseStrategy.SlotReelStrategy.ReelStopSoundTriggered)
			{
				return;
			}
			
			// The flag is set before the loop, so a spin with no matching symbol is still counted
			// as done.
			processedReels[baseStrategy] = true;
			
			List<ASlotSymbolStrategy> visibleSymbolList = baseStrategy.SlotReelStrategy.VisibleSymbols();
			
			foreach(ASlotSymbolStrategy symbol in visibleSymbolList)
			{
				if(symbol.CurrentSymbolName != SymbolName)
				{
					continue;
				}
				
				// By default the Animator on the symbol's own object is used.
				Animator animator = symbol.SymbolDictionary[symbol.CurrentSymbolName].GetComponent<Animator>();

				// When a child name is set, the child's Animator replaces the default only if that
				// child is active in the hierarchy. Otherwise nothing plays for this symbol.
				if(!string.IsNullOrEmpty(AnimatorObjectName))
				{
					Transform animatorTransform = symbol.SymbolDictionary[symbol.CurrentSymbolName].transform.Find(AnimatorObjectName);

					if(animatorTransform != null && animatorTransform.gameObject.activeInHierarchy)
					{
						animator = animatorTransform.gameObject.GetComponent<Animator>();
					}
					else
					{
						animator = null;
					}
				}

				if(animator != null)
				{
					animator.Play (AnimationName);
				}
			}
		}
		
		private void Reset(AReelSpinStrategy baseStrategy)
		{
			processedReels[baseStrategy] = false;
		}
		#endregion
		
		#region Properties
		public string SymbolName
		{
			get
			{
				return symbolName;
			}
			set
			{
				symbolName = value;
			}
		}
		public string AnimatorObjectName
		{
			get
			{
				return animatorObjectName;
			}
			set
			{
				animatorObjectName = value;
			}
		}
		
		public string AnimationName
		{
			get
			{
				return animationName;
			}
			set
			{
				animationName = value;
			}
		}
		#endregion
		
		#region Public Methods

		public override IEnumerator StartSpin(AReelSpinStrategy baseStrategy)
		{
			Reset(baseStrategy);		
			yield return null;
		}
		public override IEnumerator DoSpinEnding(AReelSpinStrategy baseStrategy)
		{
			PlayLandingAnimationIfPossible(baseStrategy);
			yield return null;
		}
		#endregion
	}
}
