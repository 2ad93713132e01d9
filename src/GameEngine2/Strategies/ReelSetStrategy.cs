/*
 * Drives a set of reels through setup, intro, staggered spin start, staged stop and direct result
 * display. The result comes from the SpinModelStrategy found by SpinModelName as symbol indices
 * per reel, and reel strip symbol names are turned into indices through
 * SpinMetaDataModelStrategy.SymbolsAtIndexPosition. StartSpin records the start time and clears
 * slamStop. StopSpin then waits out MinimumStopSpinDelay, stops reels in StopSpinReelOrder with
 * gaps, and counts completions through ReelStoppedCompleteCallback before dispatching END_SPIN.
 * ForceSlamStop only sets a flag, which the frame-by-frame waits in StopSpin poll to cut short.
 * Landing and stop sound sub-strategies whose names are in IgnoredSubStrategyNames are skipped.
 */
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Diagnostics;
using GameEngine2;
using GameEngine2.ModelStrategies;
using static GameEngine2.GameEvents;
using UnityEngine;

namespace GameEngine2.Strategies
{
    /// <summary>
    /// ReelSetStrategy is the main outcome engine strategy for slot and slot-like (bonus game) engines.
    /// It is responsible for spinning, stopping, and displaying symbols on a set of reels in a slot game.
    /// It provides a common interface for interacting with a set of reels.
    /// </summary>
    public class ReelSetStrategy : AReelSetStrategy
    {
        /// <summary>
        /// Time.time at the last StartSpin. StopSpin subtracts it so MinimumStopSpinDelay is
        /// measured from spin start: with a 2s minimum and StopSpin called 0.5s after the start,
        /// the first reel waits 1.5s.
        /// </summary>
        protected float startSpinTime = 0f;

        /// <summary>
        /// Set by ForceSlamStop and cleared only by StartSpin. While set, StopSpin's waits end on
        /// the next frame, stop gaps become zero and ShowAnticipationEffect does nothing.
        /// </summary>
        protected bool slamStop = false;
        /// <summary>
        /// Key passed to ReelStrips.GetStrip for every strip lookup; ChangeActiveReelStrip replaces
        /// it.
        /// </summary>
        protected string activeReelStrip = "Reels";

        public bool SlamStopped { get { return slamStop; } }
        public string ActiveReel { get { return activeReelStrip; } set { activeReelStrip = value; } }
        /// <summary>
        /// Per-reel copy of the result, filled by Init. DisplayOutcome and StopSpin use a local of
        /// the same name taken straight from the model, not this field.
        /// </summary>
        private List<List<int>> reelsBySymbolIndex = null;
        /// <summary>
        /// Counted up by ReelStoppedCompleteCallback; StopSpin waits until it reaches
        /// StopSpinReelOrder.Count before dispatching END_SPIN, so a reel whose callback
        /// never fires holds the spin open.
        /// </summary>
        protected int numReelsStopped = 0;

        #region Properties

        /// <summary>
        /// Indexed by reel index; the order lists, padding arrays and result rows all address reels
        /// through this list.
        /// </summary>
        protected List<ASlotReelStrategy> slotReelStrategies;
        public override List<ASlotReelStrategy> SlotReelStrategies { get { return slotReelStrategies; } set { slotReelStrategies = value; } }

        protected List<AReelStopSoundStrategy> reelStopSoundStrategies = new List<AReelStopSoundStrategy>();
        public override List<AReelStopSoundStrategy> ReelStopSoundStrategies { get { return reelStopSoundStrategies; } set { reelStopSoundStrategies = value; } }

        protected List<AReelLandingStrategy> reelLandingStrategies = new List<AReelLandingStrategy>();
        public override List<AReelLandingStrategy> ReelLandingStrategies { get { return reelLandingStrategies; } set { reelLandingStrategies = value; } }

        protected List<AReelSetAnticipationStrategy> reelSetAnticipationStrategies = new List<AReelSetAnticipationStrategy>();
        public override List<AReelSetAnticipationStrategy> ReelSetAnticipationStrategies { get { return reelSetAnticipationStrategies; } set { reelSetAnticipationStrategies = value; } }

        protected List<ASlotReelHighlightStrategy> slotReelHighlightStrategies = new List<ASlotReelHighlightStrategy>();
        public override List<ASlotReelHighlightStrategy> SlotReelHighlightStrategies { get { return slotReelHighlightStrategies; } set { slotReelHighlightStrategies = value; } }

        /// <summary>
        /// Minimum padding symbols per reel placed before the result. GetSpinResultPaddingBefore
        /// reads entry i for every reel, so the list needs at least one entry per reel in
        /// SlotReelStrategies.
        /// </summary>
        protected List<int> spinResultPaddingBeforeCount = new List<int>() { 1, 1, 1, 1, 1 };
        public override List<int> SpinResultPaddingBeforeCount { get { return spinResultPaddingBeforeCount; } set { spinResultPaddingBeforeCount = value; } }

        /// <summary>
        /// Minimum padding symbols per reel placed after the result; it needs one entry per reel,
        /// as for the before counts.
        /// </summary>
        protected List<int> spinResultPaddingAfterCount = new List<int>() { 2, 2, 2, 2, 2 };
        public override List<int> SpinResultPaddingAfterCount { get { return spinResultPaddingAfterCount; } set { spinResultPaddingAfterCount = value; } }

        protected float introStartDelay = 0.25f;
        public override float IntroStartDelay { get { return introStartDelay; } set { introStartDelay = value; } }

        /// <summary>
        /// Gap after the i-th intro reel start. When the list is shorter than the order, the first
        /// entry is reused, so {0.1} gives 0.1s between every pair.
        /// </summary>
        protected List<float> introStartReelsDelays = new List<float>() { 0.1f };
        public override List<float> IntroStartReelsDelays { get { return introStartReelsDelays; } set { introStartReelsDelays = value; } }

        protected List<int> introStartReelOrder = new List<int>() { 0, 1, 2, 3, 4 };
        public override List<int> IntroStartReelOrder { get { return introStartReelOrder; } set { introStartReelOrder = value; } }

        /// <summary>
        /// Gaps between reel starts, with the same fallback to entry 0. The list must not be empty
        /// when more than one reel is started.
        /// </summary>
        protected List<float> startSpinDelays = new List<float>() { 0.0f };
        public override List<float> StartSpinDelays { get { return startSpinDelays; } set { startSpinDelays = value; } }

        /// <summary>
        /// Minimum time from StartSpin to the first reel stop; 0 lets reels stop as soon as
        /// StopSpin runs.
        /// </summary>
        protected float minimumStopSpinDelay = 0f;
        public override float MinimumStopSpinDelay { get { return minimumStopSpinDelay; } set { minimumStopSpinDelay = value; } }

        /// <summary>
        /// Position in this list is start order; the value is the reel index.
        /// </summary>
        protected List<int> startSpinReelOrder = new List<int>() { 0, 1, 2, 3, 4 };
        public override List<int> StartSpinReelOrder { get { return startSpinReelOrder; } set { startSpinReelOrder = value; } }

        /// <summary>
        /// Base gap after the i-th reel stop. Anticipation strategies may lengthen it but never
        /// shorten it, and a slam stop makes it zero.
        /// </summary>
        protected List<float> stopSpinDelays = new List<float>() { 0.2f };
        public override List<float> StopSpinDelays { get { return stopSpinDelays; } set { stopSpinDelays = value; } }

        /// <summary>
        /// Position in this list is stop order; the value is the reel index. StopSpin waits for one
        /// completion callback per entry.
        /// </summary>
        protected List<int> stopSpinReelOrder = new List<int>() { 0, 1, 2, 3, 4 };
        public override List<int> StopSpinReelOrder { get { return stopSpinReelOrder; } set { stopSpinReelOrder = value; } }

        /// <summary>
        /// Fallback sounds, one picked at random when no stop sound strategy returned a name for
        /// the reel.
        /// </summary>
        protected List<string> reelStopSoundNames = new List<string>();
        public override List<string> ReelStopSoundNames { get { return reelStopSoundNames; } set { reelStopSoundNames = value; } }

        protected float reelIndexVolume = 0.5f;
        public override float ReelIndexVolume { get { return reelIndexVolume; } set { reelIndexVolume = value; } }

        /// <summary>
        /// Seconds PlayReelStopSound waits after a reel is told to stop before choosing its sound.
        /// </summary>
        protected float playReelStopSoundDelay = 0f;
        public override float PlayReelStopSoundDelay { get { return playReelStopSoundDelay; } set { playReelStopSoundDelay = value; } }

        protected string spinModelName = string.Empty;
        public override string SpinModelName { get { return spinModelName; } set { spinModelName = value; } }

        /// <summary>
        /// Compared with each landing and stop sound sub-strategy's name; a match skips that
        /// strategy.
        /// </summary>
        private List<string> ignoredSubStrategyNames = new List<string>();
        public List<string> IgnoredSubStrategyNames { get { return ignoredSubStrategyNames; } set { ignoredSubStrategyNames = value; } }


        #endregion Properties

        #region DisplayResult

        /// <summary>
        /// Puts the current result straight onto each reel without spinning. If the model or its
        /// ReelsBySymbolIndex is missing, nothing changes. The loop runs over the result's rows, so
        /// the result must not have more reels than SlotReelStrategies.
        /// </summary>
        public override IEnumerator DisplayOutcome()
        {
            GameModel model = GE2GameManager.GetInstance().GameModel;
            SpinModelStrategy spinModel = model.ComponentModel.getModel<SpinModelStrategy>(SpinModelName, string.Empty, true);
            if (spinModel != null)
            {
                if (spinModel.ReelsBySymbolIndex != null)
                {
                    int[][] reelsBySymbolIndex = spinModel.ReelsBySymbolIndex;
                    int[][] spinResultPaddingBefore = GetSpinResultPaddingBefore(activeReelStrip);
                    int[][] spinResultPaddingAfter = GetSpinResultPaddingAfter(activeReelStrip);

                    for (int i = 0; i < reelsBySymbolIndex.Length; i++)
                    {
                        int[] reelBySymbolIndex = reelsBySymbolIndex[i];
                        int[] reelPaddingBefore = spinResultPaddingBefore[i];
                        int[] reelPaddingAfter = spinResultPaddingAfter[i];
                        ASlotReelStrategy slotReel = SlotReelStrategies[i];
                        slotReel.DisplayOutcome(reelBySymbolIndex, reelPaddingBefore, reelPaddingAfter);
                    }
                }
            }
            yield return null;
        }

        #endregion DisplayResult

        #region Interface

        /// <summary>
        /// Registers transform symbols in the symbol table, caches the result, converts each reel's
        /// strip names to indices and initialises every reel. Landing strategies then run once per
        /// reel, so the starting display is treated as landed.
        /// </summary>
        override public IEnumerator Init()
        {
            GameModel gameModel = GE2GameManager.GetInstance().GameModel;
            SpinMetaDataModelStrategy spinMetaDataModel = gameModel.ComponentModel.getModel<SpinMetaDataModelStrategy>(string.Empty);
            SpinModelStrategy spinModel = gameModel.ComponentModel.getModel<SpinModelStrategy>(SpinModelName);
            string[] transformSymbolNames = GE2GameManager.GetInstance().getCurrentStage().MetaData.TransformSymbolName;
            if (transformSymbolNames != null)
            {
                // Names are only appended, so existing symbol indices keep their positions. Null,
                // empty and already-present names are skipped.
                foreach (string transformSymbolName in transformSymbolNames)
                {
                    if (transformSymbolName != null && transformSymbolName != string.Empty)
                    {
                        if (!spinMetaDataModel.SymbolsAtIndexPosition.Contains(transformSymbolName))
                        {
                            spinMetaDataModel.SymbolsAtIndexPosition.Add(transformSymbolName);
                        }
                    }
                }
            }
            IList<string> symbolNames = spinMetaDataModel.SymbolsAtIndexPosition;
            // One list of symbol names per reel for the active strip.
            List<List<string>> reelStrips = GE2GameManager.GetInstance().getCurrentStage().MetaData.ReelStrips.GetStrip(activeReelStrip);
            if (spinModel != null)
            {
                if (spinModel.ReelsBySymbolIndex != null)
                {
                    // The first Init sizes the cache to one row per reel; later calls overwrite
                    // rows from the model.
                    if (reelsBySymbolIndex == null)
                    {
                        reelsBySymbolIndex = new List<List<int>>();
                        for (int i = 0; i < SlotReelStrategies.Count; i++)
                        {
                            reelsBySymbolIndex.Add(new List<int>());
                        }

                        for (int i = 0; i < SlotReelStrategies.Count; i++)
                        {
                            // Reels that have a matching row in the model's result get a copy of
                            // that row.
                            if (i < spinModel.ReelsBySymbolIndex.Count())
                            {
                                List<int> tmp = spinModel.ReelsBySymbolIndex[i].ToList();
                                if (i < reelsBySymbolIndex.Count())
                                {
                                    reelsBySymbolIndex[i] = tmp;
                                }
                            }
                            else
                            {
                                List<int> tmp = spinModel.ReelsBySymbolIndex[i % spinModel.ReelsBySymbolIndex.Count()].ToList();
                            }
                        }
                    }
                    else
                    {
                        // Only rows up to the model's reel count are refreshed; the cache must
                        // already have that many rows.
                        for (int i = 0; i < spinModel.ReelsBySymbolIndex.Count(); i++)
                        {
                            reelsBySymbolIndex[i] = spinModel.ReelsBySymbolIndex[i].ToList();
                        }
                    }
                }
            }
            int[][] spinResultPaddingBefore = GetSpinResultPaddingBefore(activeReelStrip);
            int[][] spinResultPaddingAfter = GetSpinResultPaddingAfter(activeReelStrip);
            if (reelsBySymbolIndex != null)
            {
                for (int i = 0; i < SlotReelStrategies.Count; i++)
                {
                    // Wraps by the model's reel count. With 3 result rows and 5 reels, reel 3 uses
                    // row 0 and reel 4 uses row 1.
                    int[] reelBySymbolIndex = reelsBySymbolIndex[i % spinModel.ReelsBySymbolIndex.Count()].ToArray();
                    int[] reelPaddingBefore = null;
                    int[] reelPaddingAfter = null;
                    // Missing padding rows are passed to the reel as null.
                    if (i < spinResultPaddingBefore.Length)
                    {
                        reelPaddingBefore = spinResultPaddingBefore[i];
                    }

                    if (i < spinResultPaddingAfter.Length)
                    {
                        reelPaddingAfter = spinResultPaddingAfter[i];
                    }
                    // If there are fewer strips than reels, an error is logged and the remaining
                    // reels are left uninitialised.
                    if (i >= reelStrips.Count)
                    {
                        System.Diagnostics.Trace.TraceError("Incorrect index for Reels");
                        break;
                    }
                    List<string> reelStripSymbolNames = reelStrips[i];
                    // A strip name absent from the symbol table maps to -1, because IndexOf
                    // returns -1.
                    List<int> reelStrip = reelStripSymbolNames.Select(symbolName => symbolNames.IndexOf(symbolName)).ToList();
                    if (i < SlotReelStrategies.Count)
                    {
                        ASlotReelStrategy slotReel = SlotReelStrategies[i];
                        slotReel.Init(i, reelBySymbolIndex, reelPaddingBefore, reelPaddingAfter, reelStrip);
                        foreach (AReelLandingStrategy landingStrategy in ReelLandingStrategies)
                        {
                            if (IgnoredSubStrategyNames.Contains(landingStrategy.name))
                            {
                                continue;
                            }
                            landingStrategy.OnLand(slotReel);
                        }
                    }
                }
            }
            yield return null;
        }

        /// <summary>
        /// Resets every reel and then redraws the current result in a coroutine, so the reels show
        /// the last outcome again.
        /// </summary>
        public override void Reset()
        {
            foreach (ASlotReelStrategy slotReel in SlotReelStrategies)
            {
                slotReel.Reset();
            }
            StartCoroutine(DisplayOutcome());
        }

        /// <summary>
        /// Starts reels in StartSpinReelOrder and waits only for the gaps between starts, not for
        /// the reel coroutines themselves. Landing strategies are reset before BEGIN_SPIN, and stop
        /// sound strategies are reset after the last reel has started.
        /// </summary>
        override public IEnumerator StartSpin()
        {
            slamStop = false;
            startSpinTime = Time.time;
            foreach (AReelLandingStrategy landingStrategy in ReelLandingStrategies)
            {
                landingStrategy.Reset();
            }
            GE2GameManager.GetInstance().Events.DispatchEvent(ArtEvent.BEGIN_SPIN);
            for (int i = 0; i < StartSpinReelOrder.Count; i++)
            {
                int slotReelIndex = StartSpinReelOrder[i];
                GE2GameManager.GetInstance().Events.DispatchEvent(ArtEvent.REEL_STARTED, slotReelIndex);
                ASlotReelStrategy slotReel = SlotReelStrategies[slotReelIndex];
                StartCoroutine(slotReel.StartSpin());
                // No wait follows the last reel. A zero delay skips the wait entirely, so the
                // default {0.0} starts every reel in the same frame.
                if (i < StartSpinReelOrder.Count - 1)
                {
                    int nextReelIndex = StartSpinReelOrder[i + 1];
                    float baseDelayTime = StartSpinDelays[0];
                    if (StartSpinDelays.Count > i)
                    {
                        baseDelayTime = StartSpinDelays[i];
                    }
                    // The hook receives the reel index of the next reel, not its position in the
                    // order.
                    float delayTime = GetNextStartDelayTime(baseDelayTime, nextReelIndex);
                    if (delayTime > 0f)
                    {
                        yield return new WaitForSeconds(delayTime);
                    }
                }
            }

            foreach (AReelStopSoundStrategy reelStopSoundStrategy in ReelStopSoundStrategies)
            {
                reelStopSoundStrategy.Reset();
            }

            yield return null;
        }

        /// <summary>
        /// Base hook that leaves the gap unchanged.
        /// </summary>
        public override float GetNextStartDelayTime(float baseDelay, int nextReelIndex)
        {
            return baseDelay;
        }
        /// <summary>
        /// Waits for the minimum spin time, then stops reels one by one in StopSpinReelOrder with
        /// gaps that anticipation may lengthen, and dispatches END_SPIN once every reel has
        /// reported its stop complete.
        /// </summary>
        override public IEnumerator StopSpin()
        {
            // Reset before any reel is stopped, so only this spin's callbacks count towards
            // END_SPIN.
            numReelsStopped = 0;
            // Re-arms the single random fallback stop sound allowed after a slam stop.
            SlamStopPlayReelStopOnce = true;
            GE2GameManager.GetInstance().Events.DispatchEvent(ArtEvent.MID_SPIN);
            GameModel model = GE2GameManager.GetInstance().GameModel;
            SpinModelStrategy spinModel = model.ComponentModel.getModel<SpinModelStrategy>(SpinModelName, string.Empty, true);
            // Without a model or result, the coroutine ends without stopping reels or dispatching
            // END_SPIN.
            if (spinModel != null)
            {
                if (spinModel.ReelsBySymbolIndex != null)
                {
                    int[][] reelsBySymbolIndex = spinModel.ReelsBySymbolIndex;

                    int[][] spinResultPaddingBefore = GetSpinResultPaddingBefore(activeReelStrip);
                    int[][] spinResultPaddingAfter = GetSpinResultPaddingAfter(activeReelStrip);

                    float currentTime = Time.time;
                    // Remaining minimum spin time, which is negative when it has already passed,
                    // so the loop is skipped. A slam stop before this point skips the wait.
                    float initialStopDelayTime = slamStop ? 0f : MinimumStopSpinDelay - (currentTime - startSpinTime);
                    float targetTime = currentTime + initialStopDelayTime;
                    // Yields one frame per pass. A slam stop sets the target to the last frame
                    // time, so the loop exits after the next time update.
                    while (currentTime < targetTime)
                    {
                        yield return null;
                        if (slamStop)
                        {
                            targetTime = currentTime;
                        }

                        currentTime = Time.time;
                    }

                    for (int i = 0; i < StopSpinReelOrder.Count; i++)
                    {
                        int slotReelIndex = StopSpinReelOrder[i];
                        // Result and padding rows are indexed by reel index, not by stop order
                        // position.
                        int[] reelBySymbolIndex = reelsBySymbolIndex[slotReelIndex];
                        int[] reelPaddingBefore = spinResultPaddingBefore[slotReelIndex];
                        int[] reelPaddingAfter = spinResultPaddingAfter[slotReelIndex];
                        ASlotReelStrategy slotReel = SlotReelStrategies[slotReelIndex];

                        // Stored so the completion callback can tell ShowAnticipationEffect which
                        // position in the stop order has landed.
                        slotReel.StopSpinReelOrderIndex = i;

                        // The stop and sound coroutines run on their own; completion is reported
                        // only through ReelStoppedCompleteCallback.
                        StartCoroutine(slotReel.StopSpin(reelBySymbolIndex, reelPaddingBefore, reelPaddingAfter, ReelStoppedCompleteCallback));
                        StartCoroutine(PlayReelStopSound(slotReel));

                        GE2GameManager.GetInstance().Events.DispatchEvent(ArtEvent.REEL_STOPPING, slotReel);
                        GE2GameManager.GetInstance().Events.DispatchEvent(CoreEvents.REEL_STOPPING, slotReel);

                        if (i < StopSpinReelOrder.Count - 1)
                        {
                            float baseDelayTime = StopSpinDelays[0];
                            if (StopSpinDelays.Count > i)
                            {
                                baseDelayTime = StopSpinDelays[i];
                            }
                            // The gap after the i-th reel, which the anticipation strategies get
                            // by stop order position i.
                            float delayTime = slamStop ? 0f : GetNextStopDelayTime(baseDelayTime, i);
                            currentTime = Time.time;
                            targetTime = currentTime + delayTime;
                            while (currentTime < targetTime)
                            {
                                yield return null;
                                if (slamStop)
                                {
                                    targetTime = currentTime;
                                    // Runs on every frame a slam stop is seen during a gap,
                                    // clearing any anticipation already showing.
                                    StopAnticipationEffect();
                                }
                                currentTime = Time.time;
                            }
                        }
                    }

                    // Every reel in StopSpinReelOrder must report back; one missing callback keeps
                    // END_SPIN from being sent.
                    while (numReelsStopped < StopSpinReelOrder.Count)
                    {
                        yield return null;
                    }
                    GE2GameManager.GetInstance().Events.DispatchEvent(ArtEvent.END_SPIN);
                    yield return null;
                }
            }
        }

        /// <summary>
        /// Per landed reel, this dispatches core and art REEL_STOPPED, highlights the reel, runs
        /// non-ignored landing strategies and may start anticipation on the next reel in order. The
        /// counter rises last, after all of this has run.
        /// </summary>
        override public void ReelStoppedCompleteCallback(ASlotReelStrategy slotReel)
        {
            GE2GameManager.GetInstance().Events.DispatchEvent(CoreEvents.REEL_STOPPED, slotReel);
            GE2GameManager.GetInstance().Events.DispatchEvent(ArtEvent.REEL_STOPPED, slotReel);

            ShowReelHighlight(slotReel);
            foreach (AReelLandingStrategy landingStrategy in ReelLandingStrategies)
            {
                if (IgnoredSubStrategyNames.Contains(landingStrategy.name))
                {
                    continue;
                }
                landingStrategy.OnLand(slotReel);
            }
            
            ShowAnticipationEffect(slotReel.StopSpinReelOrderIndex);
            ++numReelsStopped;
        }

        /// <summary>
        /// True at each StopSpin. After a slam stop the first fallback sound still plays and clears
        /// this flag, so later fallback sounds in that spin are silent.
        /// </summary>
        bool SlamStopPlayReelStopOnce = true;
        /// <summary>
        /// After PlayReelStopSoundDelay, every non-ignored strategy that returns a non-empty name
        /// has its sound played, so more than one can sound. The random fallback is used only when
        /// none played.
        /// </summary>
        public IEnumerator PlayReelStopSound(ASlotReelStrategy slotReel)
        {
            slotReel.ReelStopSoundTriggered = false;
            yield return new WaitForSeconds(PlayReelStopSoundDelay);
            bool soundPlayed = false;
            SoundEventData eventData = new SoundEventData();
            foreach (AReelStopSoundStrategy reelStopSoundStrategy in ReelStopSoundStrategies)
            {
                if (IgnoredSubStrategyNames.Contains(reelStopSoundStrategy.name))
                {
                    continue;
                }
                string soundName = reelStopSoundStrategy.FindReelStopSoundName(slotReel);
                if (soundName != string.Empty)
                {
                    eventData.Handler = SoundEventData.SoundEventHandler.PlaySoundEffect;
                    eventData.SoundName = soundName;
                    eventData.Volume = ReelIndexVolume;
                    eventData.Replace = false;
                    GE2GameManager.GetInstance().Events.DispatchEvent(CoreEvents.SOUND_EVENT, eventData);
                    soundPlayed = true;
                }
            }
            
            if (ReelStopSoundNames.Count > 0 && !soundPlayed)
            {
                // The integer overload's upper bound is exclusive, so any fallback name can be
                // picked.
                int randomIndex = UnityEngine.Random.Range(0, ReelStopSoundNames.Count());
                eventData.Handler = SoundEventData.SoundEventHandler.PlaySoundEffect;
                eventData.SoundName = ReelStopSoundNames[randomIndex];
                eventData.Volume = ReelIndexVolume;
                eventData.Replace = false;
                if (SlamStopPlayReelStopOnce)
                {
                    GE2GameManager.GetInstance().Events.DispatchEvent(CoreEvents.SOUND_EVENT, eventData);
                }
                if (SlamStopped)
                {
                    SlamStopPlayReelStopOnce = false;
                }
            }
        }

        /// <summary>
        /// Every anticipation strategy gets the original baseDelay, and the largest answer wins,
        /// with baseDelay as the floor. For base 0.2 with strategy answers 1.5 and 0.1, the result
        /// is 1.5.
        /// </summary>
        public override float GetNextStopDelayTime(float baseDelay, int stopSpinReelOrderIndex)
        {
            float delayTime = baseDelay;
            foreach (AReelSetAnticipationStrategy reelSetAnticipationStrategy in ReelSetAnticipationStrategies)
            {
                float tmpDelayTime = delayTime;
                delayTime = reelSetAnticipationStrategy.GetNextStopDelayTime(baseDelay, this, stopSpinReelOrderIndex);
                if (tmpDelayTime > delayTime)
                {
                    delayTime = tmpDelayTime;
                }
            }
            return delayTime;
        }

        public override void ShowReelHighlight(ASlotReelStrategy slotReel)
        {
            foreach (ASlotReelHighlightStrategy slotReelHighlightStrategy in SlotReelHighlightStrategies)
            {
                slotReelHighlightStrategy.HighlightReel(slotReel);
            }
        }

        /// <summary>
        /// Starts from a zero duration and passes the running value to each strategy. A strategy
        /// whose answer differs from what it was given shows its effect on the reel that stops next
        /// in StopSpinReelOrder.
        /// </summary>
        public override void ShowAnticipationEffect(int stopSpinReelOrderIndex)
        {
            float duration = 0f;
            if(slamStop == true)
            {
                return;
            }
            foreach (AReelSetAnticipationStrategy reelSetAnticipationStrategy in ReelSetAnticipationStrategies)
            {
                float tmpDuration = duration;
                duration = reelSetAnticipationStrategy.GetNextStopDelayTime(duration, this, stopSpinReelOrderIndex);
                if (tmpDuration != duration)
                {
                    int slotReelIndex = StopSpinReelOrder[stopSpinReelOrderIndex + 1];
                    ASlotReelStrategy slotReel = SlotReelStrategies[slotReelIndex];
                    reelSetAnticipationStrategy.ShowAnticipationEffect(slotReel, this, stopSpinReelOrderIndex + 1);
                }
            }
        }

        /// <summary>
        /// Asks every anticipation strategy to end its effect, with no filtering by ignored names.
        /// </summary>
        public override void StopAnticipationEffect()
        {
            foreach (AReelSetAnticipationStrategy reelSetAnticipationStrategy in ReelSetAnticipationStrategies)
            {
                reelSetAnticipationStrategy.StopAnticipationEffect();
            }
        }

        /// <summary>
        /// Only raises the flag; StopSpin notices it at its next per-frame check.
        /// </summary>
        override public void ForceSlamStop()
        {
            slamStop = true;
        }

        /// <summary>
        /// Only reels listed in IntroStartReelOrder are positioned.
        /// </summary>
        override public void PositionForIntro()
        {
            for (int i = 0; i < IntroStartReelOrder.Count; i++)
            {
                int slotReelIndex = IntroStartReelOrder[i];
                ASlotReelStrategy slotReel = SlotReelStrategies[slotReelIndex];
                slotReel.PositionForIntro();
            }
        }

        /// <summary>
        /// Waits IntroStartDelay, then starts reel intros in order without waiting for them to
        /// finish. The extra frame yield after each reel spreads starts over frames even when the
        /// delays are zero.
        /// </summary>
        override public IEnumerator PlayIntro()
        {
            yield return new WaitForSeconds(IntroStartDelay);
            for (int i = 0; i < IntroStartReelOrder.Count; i++)
            {
                int slotReelIndex = IntroStartReelOrder[i];
                ASlotReelStrategy slotReel = SlotReelStrategies[slotReelIndex];
                StartCoroutine(slotReel.PlayIntro());
                if (i < IntroStartReelOrder.Count - 1)
                {
                    float delayTime = IntroStartReelsDelays[0];
                    if (IntroStartReelsDelays.Count > i)
                    {
                        delayTime = IntroStartReelsDelays[i];
                    }
                    if (delayTime > 0f)
                    {
                        yield return new WaitForSeconds(delayTime);
                    }
                }
                yield return null;
            }
        }

        /// <summary>
        /// First parameter, if present, is the fade duration in seconds, parsed with the invariant
        /// culture; every reel fades at once and this coroutine just waits that long.
        /// </summary>
        override public IEnumerator Fade(string[] parameters)
        {
            float duration = 0f;
            if (parameters.Length > 0)
            {
                duration = float.Parse(parameters[0], System.Globalization.CultureInfo.InvariantCulture);
            }
            foreach (ASlotReelStrategy slotReel in slotReelStrategies)
            {
                // Each reel receives the whole parameter array and fades alongside the others.
                StartCoroutine(slotReel.Fade(parameters));
            }
            yield return new WaitForSeconds(duration);
        }

        /// <summary>
        /// The first element names the new strip, and each reel's ReelStrip is rebuilt as symbol
        /// indices. A reel whose current strip position falls past the new strip's end gets a
        /// random position: index 35 on a 30-long strip becomes 0 to 29. If no symbol table is
        /// found, only the name changes.
        /// </summary>
        override public void ChangeActiveReelStrip(string[] newActiveStrip)
        {
            activeReelStrip = newActiveStrip[0];
            SpinMetaDataModelStrategy spinMetaDataModel = GE2GameManager.GetInstance().GameModel.ComponentModel.getModel<SpinMetaDataModelStrategy>(string.Empty, string.Empty, true);
            IList<string> symbolNames = null;
            if(spinMetaDataModel != null && spinMetaDataModel.SymbolsAtIndexPosition != null){
                symbolNames = spinMetaDataModel.SymbolsAtIndexPosition;
            }
            if (symbolNames != null)
            {
                int count = 0;
                foreach (ASlotReelStrategy slotReelStrategy in slotReelStrategies)
                {
                    List<List<string>> reelStrips = GE2GameManager.GetInstance().getCurrentStage().MetaData.ReelStrips.GetStrip(activeReelStrip);
                    // The strip list must have an entry for every reel, because it is indexed by
                    // the reel's position.
                    List<string> reelStripSymbolNames = reelStrips[count];
                    List<int> reelStrip = reelStripSymbolNames.Select(symbolName => symbolNames.IndexOf(symbolName)).ToList();
                    slotReelStrategy.ReelSpinStrategy.ReelStrip = reelStrip;
                    if (slotReelStrategy.ReelSpinStrategy.ReelStripIndex >= reelStrip.Count)
                    {
                        slotReelStrategy.ReelSpinStrategy.ReelStripIndex = UnityEngine.Random.Range(0, reelStrip.Count);
                    }
                    ++count;
                }
            }
        }
        #endregion

        #region Helper Methods
        /// <summary>
        /// Takes the model's before-padding, grows it to the reel count, and tops up each reel to
        /// SpinResultPaddingBeforeCount[i] with random symbols from the active strip. Rows already
        /// as long or longer are kept as they are.
        /// </summary>
        public int[][] GetSpinResultPaddingBefore(string activeReelStrip)
        {
            SpinModelStrategy spinModel = GE2GameManager.GetInstance().GameModel.ComponentModel.getModel<SpinModelStrategy>(SpinModelName);
            SpinMetaDataModelStrategy spinMetaDataModel = GE2GameManager.GetInstance().GameModel.ComponentModel.getModel<SpinMetaDataModelStrategy>(string.Empty);
            int[][] spinResultPaddingBefore = spinModel.SpinResultPaddingBefore;
            if (spinResultPaddingBefore == null)
            {
                spinResultPaddingBefore = new int[SlotReelStrategies.Count][];
            }
            else if (spinResultPaddingBefore.Length < SlotReelStrategies.Count)
            {
                // Array.Resize keeps the existing rows and leaves the added rows null, which the
                // loop treats as empty.
                Array.Resize(ref spinResultPaddingBefore, SlotReelStrategies.Count);
            }
            List<List<string>> reelStrips = GE2GameManager.GetInstance().getCurrentStage().MetaData.ReelStrips.GetStrip(activeReelStrip);
            for (int i = 0; i < SlotReelStrategies.Count; i++)
            {
                List<string> reelStripSymbolNames = reelStrips[i];
                List<int> reelPaddingBefore;
                if(i < spinResultPaddingBefore.Length && spinResultPaddingBefore[i] != null)
                {
                    reelPaddingBefore = spinResultPaddingBefore[i].ToList();
                }else
                {
                    reelPaddingBefore = new List<int>();
                }
                for (int j = reelPaddingBefore.Count; j < SpinResultPaddingBeforeCount[i]; j++)
                {
                    int randomIndex = UnityEngine.Random.Range(0, reelStripSymbolNames.Count);
                    // Inserting at the front places generated symbols above any padding the model
                    // supplied. With a count of 1 and an empty row, one random strip symbol is
                    // produced.
                    reelPaddingBefore.Insert(0, spinMetaDataModel.SymbolsAtIndexPosition.IndexOf(reelStripSymbolNames[randomIndex]));
                }
                spinResultPaddingBefore[i] = reelPaddingBefore.ToArray();
            }
            return spinResultPaddingBefore;
        }

        /// <summary>
        /// Mirrors GetSpinResultPaddingBefore, but generated symbols are appended after the model's
        /// padding, up to SpinResultPaddingAfterCount[i].
        /// </summary>
        public int[][] GetSpinResultPaddingAfter(string activeReelStrip)
        {
            SpinModelStrategy spinModel = GE2GameManager.GetInstance().GameModel.ComponentModel.getModel<SpinModelStrategy>(SpinModelName);
            SpinMetaDataModelStrategy spinMetaDataModel = GE2GameManager.GetInstance().GameModel.ComponentModel.getModel<SpinMetaDataModelStrategy>(string.Empty);
            int[][] spinResultPaddingAfter = spinModel.SpinResultPaddingAfter;
            if (spinResultPaddingAfter == null)
            {
                spinResultPaddingAfter = new int[SlotReelStrategies.Count][];
            }
            else if (spinResultPaddingAfter.Length < SlotReelStrategies.Count)
            {
                Array.Resize(ref spinResultPaddingAfter, SlotReelStrategies.Count);
            }
            List<List<string>> reelStrips = GE2GameManager.GetInstance().getCurrentStage().MetaData.ReelStrips.GetStrip(activeReelStrip);
            for (int i = 0; i < SlotReelStrategies.Count; i++)
            {
                List<string> reelStripSymbolNames = reelStrips[i];
                List<int> reelPaddingAfter;
                if(i < spinResultPaddingAfter.Length && spinResultPaddingAfter[i] != null)
                {
                    reelPaddingAfter = spinResultPaddingAfter[i].ToList();
                }else
                {
                    reelPaddingAfter = new List<int>();
                }
            
                for (int j = reelPaddingAfter.Count; j < SpinResultPaddingAfterCount[i]; j++)
                {
                    int randomIndex = UnityEngine.Random.Range(0, reelStripSymbolNames.Count);
                    reelPaddingAfter.Add(spinMetaDataModel.SymbolsAtIndexPosition.IndexOf(reelStripSymbolNames[randomIndex]));
                }
                spinResultPaddingAfter[i] = reelPaddingAfter.ToArray();
            }
            return spinResultPaddingAfter;
        }

        /// <summary>
        /// Replaces the ignore list with the given names, duplicates included.
        /// </summary>
        public void SetIgnoredSubStrategies(string[] parameters)
        {
            IgnoredSubStrategyNames = new List<string>();
            foreach (string subStrategyAndOrReel in parameters)
            {
                IgnoredSubStrategyNames.Add(subStrategyAndOrReel);
            }
        }

        /// <summary>
        /// Empties the ignore list, so every landing and stop sound strategy runs again.
        /// </summary>
        public void ClearIgnoredSubStrategies()
        {
            IgnoredSubStrategyNames = new List<string>();
        }
        #endregion
    }
}
