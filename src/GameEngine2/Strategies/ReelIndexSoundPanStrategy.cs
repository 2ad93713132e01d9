/*
 * Pans stereo sound toward each reel as it stops. Once Init registers for REEL_STOPPING and
 * panning is turned on, each stopping reel dispatches a PanStereo sound event whose value runs
 * from -1 at the first reel to 1 at the last. Stopping the reel at FinalReelIndex schedules a
 * return to center after a delay. OnDestroy unregisters this object's events unless the
 * application is quitting.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using static GameEngine2.GameEvents;

namespace GameEngine2.Strategies
{
    public abstract class AReelIndexSoundPanStrategy : AViewStrategy
    {
        virtual public AReelSetStrategy ReelSetStrategy { get; set; }
        virtual public int FinalReelIndex { get; set; }
        virtual public float DelayAfterFinalReelStop { get; set; }
        public abstract void Init();
        public abstract void TurnPanningOn();
        public abstract void TurnPanningOff();
    }

    public class ReelIndexSoundPanStrategy : AReelIndexSoundPanStrategy
    {
        /// <summary>
        /// Off by default, so stop events are ignored until TurnPanningOn.
        /// </summary>
        private bool panningEnabled = false;

        protected AReelSetStrategy reelSetStrategy;
        protected int finalReelIndex = 4;
        protected float delayAfterFinalReelStop = 0.5f;

        public ReelIndexSoundPanStrategy()
        {

        }

        override public void Init()
        {
            GE2GameManager.GetInstance().Events.RegisterEvent(CoreEvents.REEL_STOPPING, Handle_REEL_STOPPING);
        }

        public void OnDestroy()
        {
            if (!GE2GameManager.isApplicationQuitting)
            {
                GE2GameManager.GetInstance().Events.UnRegisterAll(this);
            }
        }

        /// <summary>
        /// After the delay, dispatches a pan of 0 to recenter the sound.
        /// </summary>
        protected IEnumerator ResetPanAfterDelay()
        {
            yield return new WaitForSeconds(DelayAfterFinalReelStop);
            SoundEventData soundEventData = new SoundEventData();
            soundEventData.Handler = SoundEventData.SoundEventHandler.PanStereo;
            soundEventData.PanValue = 0.0f;
            GE2GameManager.GetInstance().Events.DispatchEvent(CoreEvents.SOUND_EVENT, soundEventData);
        }
        protected void Handle_REEL_STOPPING(object eventData)
        {
            if (!panningEnabled)
                return;

            // Payloads that are not slot reels are ignored, as are all events while no reel set is
            // assigned.
            ASlotReelStrategy slotReel = eventData as ASlotReelStrategy;

            if (slotReel != null && ReelSetStrategy != null)
            {
                int reelStopIndex = slotReel.ReelIndex;

                // Maps reel index to the range -1..1. With 5 reels, reel 0 gives -1, reel 2 gives
                // 0 and reel 4 gives 1.
                float panValue = (-0.5f + (float)reelStopIndex / (float)(ReelSetStrategy.SlotReelStrategies.Count - 1)) * 2.0f;

                SoundEventData soundEventData = new SoundEventData();
                soundEventData.Handler = SoundEventData.SoundEventHandler.PanStereo;
                soundEventData.PanValue = panValue;
                GE2GameManager.GetInstance().Events.DispatchEvent(CoreEvents.SOUND_EVENT, soundEventData);

                // Compared against the reel's ReelIndex, not its stop order position.
                if (reelStopIndex == FinalReelIndex)
                {
                    StartCoroutine(ResetPanAfterDelay());
                }
            }
        }

        override public AReelSetStrategy ReelSetStrategy
        {
            get { return reelSetStrategy; }
            set { reelSetStrategy = value; }
        }

        override public int FinalReelIndex
        {
            get { return finalReelIndex; }
            set { finalReelIndex = value; }
        }

        override public float DelayAfterFinalReelStop
        {
            get { return delayAfterFinalReelStop; }
            set { delayAfterFinalReelStop = value; }
        }

        override public void TurnPanningOn()
        {
            panningEnabled = true;
        }

        override public void TurnPanningOff()
        {
            panningEnabled = false;
        }
    }
}
