/*
 * Defines the contract for an accumulator view strategy. Subclasses supply four coroutine steps:
 * initialise, accumulate, close the tray and clear. Asset paths, colours, open and closed
 * placement offsets, closed-state scales, fill rate, total and transition time are exposed as
 * overridable properties. Returning IEnumerator lets callers run each step as a coroutine and wait
 * for it to finish.
 */
using System.Collections;
using UnityEngine;

namespace GameEngine2.Strategies
{
    public abstract class AAccumulatorStrategy : AViewStrategy
    {
        public abstract IEnumerator Init();

        public abstract IEnumerator Accumulate();

        public abstract IEnumerator CloseTray();

        public abstract IEnumerator Clear();

        public virtual string BundleName { get; set; }

        public virtual string HideBarSoundName { get; set; }

        public virtual string AccumulatorAssetPath { get; set; }

        public virtual string AccumulatorIconPath { get; set; }

        public virtual string AccumulatorEffectPath { get; set; }

        public virtual Color AccumulatorColor { get; set; }

        /// <summary>
        /// Open and closed offsets come in pairs, one for the meter and one for the description
        /// text.
        /// </summary>
        public virtual Vector3 OpenMeterPositionOffset { get; set; }

        public virtual Vector3 ClosedMeterPositionOffset { get; set; }

        public virtual Vector3 OpenDescriptionTextPositionOffset { get; set; }

        public virtual Vector3 ClosedDescriptionTextPositionOffset { get; set; }

        public virtual Vector3 ClosedBarScale { get; set; }

        public virtual Vector3 ClosedBarFillScale { get; set; }

        public virtual Vector3 ClosedBarCountFillScale { get; set; }

        public virtual Vector3 ClosedBarShadowScale { get; set; }

        public virtual Vector3 AccumulationIconOffSet { get; set; }

        public virtual float MeterFillRate { get; set; }

        public virtual int AccumulationTotal { get; set; }

        public virtual float TransitionTime { get; set; }

        public virtual AttachToAnchorStrategy AttachToAnchorStrategy { get; set; }
    }
}
