/*
 * Plays a nudge on every reel when a named nudge model offers one, then pauses and can request a
 * state change. Nudge looks up the model by NudgeModelName, plays SoundEffect, starts each reel's
 * own nudge with that same model name, waits for all of them, waits DelayAfterNudge seconds, and
 * then dispatches TransitionAfterNudge as a CHANGE_STATE event.
 */
using System.Collections;
using UnityEngine;
using GameEngine2.ModelStrategies;
using System.Collections.Generic;
using System.Linq;

namespace GameEngine2.Strategies
{
    public class GarvetraNudgeStrategy : AViewStrategy
    {
        protected string soundEffect;
        /// <summary>
        /// One name selects both the model checked here and the model each reel nudges from.
        /// </summary>
        protected string nudgeModelName = string.Empty;
        /// <summary>
        /// Seconds waited after the reels finish, one second by default.
        /// </summary>
        protected float delayAfterNudge = 1f;
        /// <summary>
        /// Empty leaves the state unchanged after a nudge.
        /// </summary>
        protected string transitionAfterNudge = string.Empty;

        protected void PlaySoundEffect(string soundName)
        {
            // An empty name dispatches no sound event.
            if (soundName != string.Empty)
            {
                SoundEventData soundEvent = new SoundEventData();
                soundEvent.Handler = SoundEventData.SoundEventHandler.PlaySoundEffect;
                soundEvent.SoundName = soundName;
                GE2GameManager.GetInstance().Events.DispatchEvent(GameEvents.CoreEvents.SOUND_EVENT, soundEvent);
            }
        }

        /// <summary>
        /// Must be assigned before a nudge is found, because its reels are iterated without a null
        /// check.
        /// </summary>
        public ReelSetStrategy ReelSet { get; set; }

        public string NudgeModelName
        {
            get { return nudgeModelName; }
            set { nudgeModelName = value; }
        }

        public string SoundEffect
        {
            get { return soundEffect; }
            set { soundEffect = value; }
        }

        public float DelayAfterNudge
        {
            get { return delayAfterNudge; }
            set { delayAfterNudge = value; }
        }

        public string TransitionAfterNudge 
        { 
            get { return transitionAfterNudge; } 
            set { transitionAfterNudge = value; } 
        }

        public IEnumerator Nudge()
        {
            NudgeModelStrategy nudgeModel = GE2GameManager.GetInstance().GameModel.ComponentModel.getModel<NudgeModelStrategy>(NudgeModelName);
            // A missing model or a null list ends the coroutine with no sound, delay or
            // transition.
            if (nudgeModel != null && nudgeModel.PossibleNudge != null)
            {
                // Goes ahead only if at least one reel has a non-empty nudge entry. Null entries
                // count as length 0.
                if (nudgeModel.PossibleNudge.Max(x => x != null ? x.Length : 0) > 0)
                {
                    PlaySoundEffect(soundEffect);

                    List<Coroutine> nudgeCoroutines = new List<Coroutine>();
                    foreach (ASlotReelStrategy SlotReel in ReelSet.SlotReelStrategies)
                    {
                        // Every reel is started before any is awaited, so all reels nudge at the
                        // same time.
                        nudgeCoroutines.Add(StartCoroutine(SlotReel.ReelSpinStrategy.Nudge(NudgeModelName)));
                    }

                    // Waiting on each coroutine in turn means the total wait equals the slowest
                    // reel.
                    foreach (Coroutine coroutine in nudgeCoroutines)
                    {
                        yield return coroutine;
                    }

                    // Zero or a negative delay skips the wait.
                    if (DelayAfterNudge > 0f)
                    {
                        yield return new WaitForSeconds(DelayAfterNudge);
                    }

                    if (!string.IsNullOrEmpty(TransitionAfterNudge))
                    {
                        // The state change comes only after every reel has finished and the delay
                        // has passed.
                        GE2GameManager.GetInstance().Events.DispatchEvent(GameEvents.CoreEvents.CHANGE_STATE, TransitionAfterNudge);
                    }
                }
            }
        }
    }
}
