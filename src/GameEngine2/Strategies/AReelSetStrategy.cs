/*
 * Declares the abstract contract for a set of slot reels: the per-reel strategy lists, the timing
 * and ordering settings, and the coroutine and callback members that a concrete reel set
 * implements for intro, spin start, spin stop, outcome display and anticipation. No behavior lives
 * here. The other strategies in this document read its lists, such as SlotReelStrategies for the
 * reel count and StopSpinReelOrder to map stop positions to reels.
 */
using System.Collections.Generic;
using GameEngine2;
using UnityEngine;
using System.Collections;

namespace GameEngine2.Strategies
{
    public abstract class AReelSetStrategy : AViewStrategy
    {
        /// <summary>
        /// Indexed by reel index. The paytable layout sizes its grid from this count and from each
        /// reel's ReelBySymbolIndex length, and the pan strategy divides by Count - 1.
        /// </summary>
        virtual public List<ASlotReelStrategy> SlotReelStrategies { get; set; }

        virtual public List<AReelStopSoundStrategy> ReelStopSoundStrategies { get; set; }

        virtual public List<AReelLandingStrategy> ReelLandingStrategies { get; set; }

        virtual public List<AReelSetAnticipationStrategy> ReelSetAnticipationStrategies { get; set; }

        virtual public List<ASlotReelHighlightStrategy> SlotReelHighlightStrategies { get; set; }

        virtual public List<int> SpinResultPaddingBeforeCount { get; set; }

        virtual public List<int> SpinResultPaddingAfterCount { get; set; }

        virtual public float IntroStartDelay { get; set; }

        virtual public List<float> IntroStartReelsDelays { get; set; }

        virtual public List<int> IntroStartReelOrder { get; set; }

        virtual public float MinimumStopSpinDelay { get; set; }
        
        virtual public List<float> StartSpinDelays { get; set; }

        virtual public List<int> StartSpinReelOrder { get; set; }

        virtual public List<float> StopSpinDelays { get; set; }

        /// <summary>
        /// The entry at stop position i is an index into SlotReelStrategies. The anticipation
        /// strategy walks positions 0 through the current one and finds each reel through this
        /// list, so every entry must be a valid reel index.
        /// </summary>
        virtual public List<int> StopSpinReelOrder { get; set; }

        virtual public List<string> ReelStopSoundNames { get; set; }

        virtual public float ReelIndexVolume { get; set; }
        
        virtual public float PlayReelStopSoundDelay { get; set; }

        virtual public string SpinModelName { get; set; }

        public abstract IEnumerator Init();

        public abstract IEnumerator DisplayOutcome();

        public abstract void Reset();

        public abstract IEnumerator StartSpin();

        public abstract float GetNextStartDelayTime(float baseDelay, int nextReelIndex);

        public abstract IEnumerator StopSpin();      

        public abstract void ReelStoppedCompleteCallback(ASlotReelStrategy slotReel);

        public abstract float GetNextStopDelayTime(float baseDelay, int stopSpinReelOrderIndex);

        public abstract void ShowAnticipationEffect(int stopSpinReelOrderIndex);

        public abstract void ShowReelHighlight(ASlotReelStrategy slotReel);

        public abstract void StopAnticipationEffect();

        public abstract void ForceSlamStop();

        public abstract void PositionForIntro();
        public abstract IEnumerator PlayIntro();

        public abstract IEnumerator Fade(string[] parameters);
        
        public abstract void ChangeActiveReelStrip(string[] newActiveStrip);
    }
}
