/*
 * Supplies the per-phase hooks a reel spin strategy runs alongside its own animation. Every
 * virtual coroutine yields a single frame and does nothing else, so a subclass overrides only the
 * phases it cares about. ReelSpinStrategy starts each hook with StartCoroutine and does not wait
 * for it, so hooks run concurrently with the reel's own motion.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using GameEngine2.ModelStrategies;

namespace GameEngine2.Strategies
{
	public abstract class AReelSpinSubStrategy : AViewStrategy
	{
		/// <summary>
		/// Set once by Init, which ReelSpinStrategy.Init calls for every sub-strategy it collects;
		/// each hook also receives the same owner as a parameter.
		/// </summary>
		protected AReelSpinStrategy baseStrategy;

		protected AReelSpinSubStrategy ()
		{
		}

		public virtual void Init(AReelSpinStrategy baseStrategy)
		{
			this.baseStrategy = baseStrategy;
		}

		public virtual IEnumerator StartSpin(AReelSpinStrategy baseStrategy)
		{
			yield return null;
		}

		public virtual IEnumerator ContinueSpin(AReelSpinStrategy baseStrategy)
		{
			yield return null;
		}

        public virtual IEnumerator StopSpin(AReelSpinStrategy baseStrategy, int[] reelBySymbolIndex, int[] reelPaddingBefore, int[] reelPaddingAfter)
        {
            yield return null;
        }

        public virtual IEnumerator DoSpinBeginning(AReelSpinStrategy baseStrategy)
		{
			yield return null;
		}

		public virtual IEnumerator DoSpinMiddle(AReelSpinStrategy baseStrategy)
		{
			yield return null;
		}

		public virtual IEnumerator DoSpinEnding(AReelSpinStrategy baseStrategy)
		{
			yield return null;
		}

		public virtual IEnumerator DoEndingDelay(AReelSpinStrategy baseStrategy)
		{
			yield return null;
		}

		public virtual IEnumerator PlayIntro(AReelSpinStrategy baseStrategy)
		{
			yield return null;
		}

        public virtual IEnumerator StartNudge(AReelSpinStrategy baseStrategy)
        {
            yield return null;
        }

        /// <summary>
        /// ReelSpinStrategy calls this once per single-symbol nudge step, with nudgeAmount 1 (down)
        /// or -1 (up) and that step's share of the total nudge time.
        /// </summary>
        public virtual IEnumerator DoNudge(AReelSpinStrategy baseStrategy, int nudgeAmount, float duration)
		{
			yield return null;
		}

        public virtual IEnumerator EndNudge(AReelSpinStrategy baseStrategy)
        {
            yield return null;
        }
    }
}
