/*
 * Base types for reel anticipation effects. A validation strategy answers, per reel index, whether
 * a reel may anticipate. ValidateReelLockStrategy answers from the reel column lock model that it
 * reads through the game manager. AReelSetAnticipationStrategy carries the effect settings and
 * links to a validation strategy through ValidateAnticipationStrategy. Subclasses supply the
 * stop-delay timing, the showing and stopping of the effect, and the handling of string
 * parameters.
 */
using System.Collections.Generic;
using GameEngine2;
using UnityEngine;
using System;
using static GameEngine2.GameEvents;
using GameEngine2.ModelStrategies;

namespace GameEngine2.Strategies
{
    public abstract class AValidateReelAnticipationStrategy : AViewStrategy
    {
        public abstract bool Activate(int reelIndex);
    }

    public class ValidateReelLockStrategy : AValidateReelAnticipationStrategy
    {
        public ValidateReelLockStrategy() { }

        public override bool Activate(int reelIndex)
        {
            // The model is looked up again on each call, so the answer follows the current
            // component model.
            var reelLockModel = GE2GameManager.GetInstance().GameModel.ComponentModel.getModel<ReelColumnLockModelStrategy>();
            bool allowedToValidate = false;

            // When the model is missing or has no PossibleColumnLocks, the result stays false for
            // every reel.
            if (reelLockModel != null && reelLockModel.PossibleColumnLocks != null)
            {
                // A reel passes only when it is not an overlay reel; with overlay reels {1, 3},
                // reel 2 gives true and reel 3 gives false.
                allowedToValidate = !reelLockModel.GetOverlayReels().Contains(reelIndex);
            }
            return allowedToValidate;
        }
    }

    public abstract class AReelSetAnticipationStrategy : AViewStrategy
    {
        virtual public string SymbolName { get; set; }
        virtual public float MinimumAnticipationSymbolCount { get; set; }
        virtual public float MinimumTriggeringSymbolCount { get; set; }
        virtual public List<int> ValidIndices { get; set; }
        /// <summary>
        /// value for future anticipation delay
        /// </summary>
        virtual public float AnticipationDelay { get; set; }
        /// <summary>
        /// sets the timer for destroying the anticipation after we stopped it
        /// </summary>
        virtual public float AnticipationDestroyDelay { get; set; }
        virtual public string AnticipationBundleName { get; set; }
        virtual public List<string> AnticipationWinPathNames { get; set; }
        virtual public List<string> AnticipationLosePathNames { get; set; }
        virtual public string AnticipationSoundName { get; set; }
        virtual public float AnticipationEffectZ { get; set; }
        virtual public float AnticipationEffectY { get; set; }
        virtual public float AnticipationEffectYiPadOffset { get; set; }
        /// <summary>
        /// A validation strategy, such as ValidateReelLockStrategy, can be set here.
        /// </summary>
        virtual public AValidateReelAnticipationStrategy ValidateAnticipationStrategy { get; set; }

        public abstract float GetNextStopDelayTime(float baseDelay, AReelSetStrategy reelSet, int stopSpinReelOrderIndex);
        public abstract void ShowAnticipationEffect(ASlotReelStrategy slotReel, AReelSetStrategy reelSet, int stopSpinReelOrderIndex);
        public abstract void StopAnticipationEffect();
        public abstract void SetValidIndices(string[] parameters);
        public abstract void SetMinimumAnticipationSymbolCount(string[] parameters);
    }
}
