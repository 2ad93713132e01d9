/*
 * Sets the z depth of the slot symbols on a reel whose current symbol name equals SymbolName.
 * Depth is counted by list index from the top symbol's z, and symbols inside the outcome window
 * get an extra offset. Init records the top symbol's position and applies FinalZOffset once. Most
 * spin, nudge and intro phases reset matching symbols with a zero offset. DoEndingDelay runs a
 * two-stage coroutine that applies InitialZOffset and then FinalZOffset after configurable delays,
 * while EndNudge and BringSymbolsToFront apply the final offset at once. Running coroutines are
 * tracked per base strategy, so a new run or a spin start first stops the previous one for that
 * reel.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace GameEngine2.Strategies
{
    public class GarvetraAdjustSlotSymbolDepthStrategy : AReelSpinSubStrategy
    {
        #region attributes
        protected string symbolName;
        /// <summary>
        /// Only the z component is read, as the base depth each index steps away from; if Init
        /// finds no top symbol it keeps its default of zero.
        /// </summary>
        protected Vector3 topSlotSymbolPosition = new Vector3();     // initialized at the start (in Init) because we need to know what the top symbol position is before monkey with it
        /// <summary>
        /// With the default of -1, the symbol at index i sits i units below the top symbol's z
        /// before any offset is added.
        /// </summary>
        protected float zDelta = -1;     // in case a different value is needed later.
        
        protected float initialDelay;
        protected float initialZOffset;

        protected float finalDelay;
        protected float finalZOffset;

        /// <summary>
        /// Keyed by base strategy so each reel's bring-to-front run can be cancelled on its own; an
        /// entry is removed when it is stopped, not when its run finishes on its own.
        /// </summary>
        protected Dictionary<AReelSpinStrategy, IEnumerator> runningCoroutines = new Dictionary<AReelSpinStrategy, IEnumerator>();
        #endregion
        #region methods

        public override void Init(AReelSpinStrategy baseStrategy)
        {
            if (baseStrategy == null || baseStrategy.SlotReelStrategy == null || baseStrategy.SlotReelStrategy.SlotSymbolStrategies == null)
            {
                return;
            }

            // Index 0 is treated as the top of the reel, which is the same index-based stacking
            // that adjustSlotSymbolZValues uses.
            ASlotSymbolStrategy topSlotSymbol = baseStrategy.SlotReelStrategy.SlotSymbolStrategies[0];

            if (topSlotSymbol != null)
            {
                TopSlotSymbolPosition = topSlotSymbol.LocalPosition;
            }

            // Matching symbols in the outcome window start at their final, brought-forward depth.
            adjustSlotSymbolZValues(baseStrategy, FinalZOffset);
        }

        /// <summary>
        /// Stops any earlier run for the same reel, stores the new enumerator so
        /// StopBringToFrontCoroutine can cancel it, and then yields until that run completes.
        /// </summary>
        protected IEnumerator StartBringToFrontCoroutine(AReelSpinStrategy baseStrategy)
        {
            StopBringToFrontCoroutine(baseStrategy);

            IEnumerator coroutine = BringToFront(baseStrategy);
            runningCoroutines[baseStrategy] = coroutine;

            yield return StartCoroutine(coroutine);
        }

        protected void StopBringToFrontCoroutine(AReelSpinStrategy baseStrategy)
        {
            if (runningCoroutines.ContainsKey(baseStrategy))
            {
                if (runningCoroutines[baseStrategy] != null)
                {
                    StopCoroutine(runningCoroutines[baseStrategy]);
                }
                runningCoroutines.Remove(baseStrategy);
            }
        }

        /// <summary>
        /// A zero or negative delay skips its wait, so with both delays at 0 the initial and final
        /// offsets are applied in the same frame.
        /// </summary>
        protected IEnumerator BringToFront(AReelSpinStrategy baseStrategy)
        {
            if (InitialDelay > 0)
            {
                yield return new WaitForSeconds(InitialDelay);
            }

            adjustSlotSymbolZValues(baseStrategy, InitialZOffset);

            if (FinalDelay > 0)
            {
                yield return new WaitForSeconds(FinalDelay);
            }

            adjustSlotSymbolZValues(baseStrategy, FinalZOffset);
        }

        /// <summary>
        /// Symbols whose name does not match are left untouched. For example, take a top z of 0,
        /// ZDelta -1, five symbols, one before-outcome and one after-outcome symbol, and zOffset
        /// -5: a match at index 2 is in the window (1 ≤ 2 &lt; 4) and gets z = 0 - 2 - 5 = -7,
        /// while a match at index 0 gets z = 0.
        /// </summary>
        protected void adjustSlotSymbolZValues(AReelSpinStrategy baseStrategy, float zOffset = 0f)
        {
            if (baseStrategy == null || baseStrategy.SlotReelStrategy == null || baseStrategy.SlotReelStrategy.SlotSymbolStrategies == null)
            {
                return;
            }

            List<ASlotSymbolStrategy> slotSymbols = baseStrategy.SlotReelStrategy.SlotSymbolStrategies;

            for (int i = 0; i < slotSymbols.Count; i++)
            {
                ASlotSymbolStrategy slotSymbol = slotSymbols[i];
                if (slotSymbol != null && slotSymbol.CurrentSymbolName == SymbolName)
                {
                    float outcomeZOffset = 0f;
                    // The outcome window runs from BeforeOutcomeSymbolsCount up to but excluding
                    // Count - AfterOutcomeSymbolsCount; padding symbols outside it never get the
                    // offset.
                    if (i >= baseStrategy.SlotReelStrategy.BeforeOutcomeSymbolsCount && i < slotSymbols.Count - baseStrategy.SlotReelStrategy.AfterOutcomeSymbolsCount)
                    {
                        outcomeZOffset = zOffset;
                    }

                    Vector3 position = slotSymbol.LocalPosition;
                    // Only z is rewritten; x and y keep whatever the spin has set.
                    position.z = TopSlotSymbolPosition.z + (ZDelta * i) + outcomeZOffset;
                    slotSymbol.LocalPosition = position;
                }
            }
        }
        #endregion
        #region properties
        public string SymbolName { get { return symbolName; } set { symbolName = value; } }
        public Vector3 TopSlotSymbolPosition { get { return topSlotSymbolPosition; } set { topSlotSymbolPosition = value; } }
        public float ZDelta { get { return zDelta; } set { zDelta = value; } }

        public float InitialDelay { get { return initialDelay; } set { initialDelay = value; } }
        public float InitialZOffset { get { return initialZOffset; } set { initialZOffset = value; } }

        public float FinalDelay { get { return finalDelay; } set { finalDelay = value; } }
        public float FinalZOffset { get { return finalZOffset; } set { finalZOffset = value; } }
        #endregion

        /// <summary>
        /// Any pending delayed bring-to-front run is stopped first, so its offset cannot be applied
        /// while the reel spins.
        /// </summary>
        public override IEnumerator StartSpin(AReelSpinStrategy baseStrategy)
        {
            StopBringToFrontCoroutine(baseStrategy);
            adjustSlotSymbolZValues(baseStrategy, 0f);

            yield return null;
        }

        public override IEnumerator ContinueSpin(AReelSpinStrategy baseStrategy)
        {
            adjustSlotSymbolZValues(baseStrategy, 0f);

            yield return null;
        }

        public override IEnumerator StopSpin(AReelSpinStrategy baseStrategy, int[] reelBySymbolIndex, int[] reelPaddingBefore, int[] reelPaddingAfter)
        {
            adjustSlotSymbolZValues(baseStrategy, 0f);

            yield return null;
        }

        public override IEnumerator DoSpinBeginning(AReelSpinStrategy baseStrategy)
        {
            adjustSlotSymbolZValues(baseStrategy, 0f);

            yield return null;
        }

        public override IEnumerator DoSpinMiddle(AReelSpinStrategy baseStrategy)
        {
            adjustSlotSymbolZValues(baseStrategy, 0f);

            yield return null;
        }

        /// <summary>
        /// Depth is left as it is during the ending.
        /// </summary>
        public override IEnumerator DoSpinEnding(AReelSpinStrategy baseStrategy)
        {
            yield return null;
        }

        /// <summary>
        /// Yields until both stages of the bring-to-front run have finished.
        /// </summary>
        public override IEnumerator DoEndingDelay(AReelSpinStrategy baseStrategy)
        {
            yield return StartBringToFrontCoroutine(baseStrategy);
        }

        public override IEnumerator PlayIntro(AReelSpinStrategy baseStrategy)
        {
            adjustSlotSymbolZValues(baseStrategy, 0f);

            yield return null;
        }

        public override IEnumerator StartNudge(AReelSpinStrategy baseStrategy)
        {
            adjustSlotSymbolZValues(baseStrategy, 0f);

            yield return null;
        }

        public override IEnumerator DoNudge(AReelSpinStrategy baseStrategy, int nudgeAmount, float duration)
        {
            adjustSlotSymbolZValues(baseStrategy, 0f);

            yield return null;
        }

        public override IEnumerator EndNudge(AReelSpinStrategy baseStrategy)
        {
            // Applies the final offset at once with no delay, unlike the ending sequence.
            adjustSlotSymbolZValues(baseStrategy, FinalZOffset);

            yield return null;
        }

        /// <summary>
        /// Cancels a pending delayed run and jumps straight to the final offset without yielding.
        /// </summary>
        public void BringSymbolsToFront(AReelSpinStrategy baseStrategy)
        {
            StopBringToFrontCoroutine(baseStrategy);
            adjustSlotSymbolZValues(baseStrategy, FinalZOffset);
        }
    }
}
