/*
 * Chooses a reel stop sound by walking an ordered list of configurations. When a reel stops at one
 * of the current configuration's listed stop positions and shows enough of the configured symbols,
 * it gets that configuration's sound and the index moves to the next configuration. Configurations
 * therefore fire in sequence across stopping reels until Reset returns to the first.
 */
using System.Collections.Generic;
using UnityEngine;

namespace GameEngine2.Strategies
{
    public abstract class AReelStopSoundStrategy : AViewStrategy
    {
        virtual public string SymbolName { get; set; }
        virtual public List<ReelStopSoundConfiguration> SoundConfigurations { get; set; }
        virtual public int CurrentSoundConfigurationsIndex { get; set; }

        public abstract string FindReelStopSoundName(ASlotReelStrategy slotReel);
        public abstract void Reset();
    }

    public class MultiSymbolReelStopSoundStrategy : AReelStopSoundStrategy
    {
        protected List<ReelStopSoundConfiguration> soundConfigurations;

        protected int currentSoundConfigurationsIndex = 0;
        protected List<string> symbolNames = new List<string>();

        public MultiSymbolReelStopSoundStrategy()
        {

        }

        public List<string> SymbolNames
        {
            get { return symbolNames; }
            set { symbolNames = value; }
        }

        override public List<ReelStopSoundConfiguration> SoundConfigurations
        {
            get { return soundConfigurations; }
            set { soundConfigurations = value; }
        }

        override public int CurrentSoundConfigurationsIndex
        {
            get { return currentSoundConfigurationsIndex; }
            set { currentSoundConfigurationsIndex = value; }
        }

        /// <summary>
        /// Returns an empty string when no sound applies.
        /// </summary>
        override public string FindReelStopSoundName(ASlotReelStrategy slotReel)
        {
            string returnSoundName = string.Empty;
            int reelStopIndex = slotReel.StopSpinReelOrderIndex;

            // Past the last configuration, no sound plays. With 3 configurations, index 3 returns
            // empty, and an empty list returns empty for any index of zero or more.
            if (CurrentSoundConfigurationsIndex > SoundConfigurations.Count - 1)
                return returnSoundName;

            ReelStopSoundConfiguration reelStopConfig = SoundConfigurations[CurrentSoundConfigurationsIndex];

            // A null configuration or a stop position not in ValidIndices gives no sound and
            // leaves the index unchanged, so the same configuration is tried on the next reel.
            if (reelStopConfig == null || !reelStopConfig.ValidIndices.Contains(reelStopIndex))
                return returnSoundName;

                int symbolCount = 0;
                // Sums across all names. If one name appears once on this reel and another twice,
                // the count is 3.
                foreach (string symbolName in SymbolNames)
                {       
                    symbolCount += slotReel.SymbolCount(symbolName);
                }

            if (symbolCount >= reelStopConfig.MinimumSymbolCount)
            {
                returnSoundName = reelStopConfig.SoundName;
                // Advances the index so the next stopping reel is checked against the next
                // configuration, flags this reel, and dispatches the optional custom event with
                // the reel index.
                CurrentSoundConfigurationsIndex++;
                slotReel.ReelStopSoundTriggered = true;

                if (!System.String.IsNullOrEmpty(reelStopConfig.FireCustomEvent))
                {
                    GameEngine2.GE2GameManager.GetInstance().Events.DispatchEvent(reelStopConfig.FireCustomEvent, slotReel.ReelIndex);
                }
            }

            return returnSoundName;
        }

        override public void Reset()
        {
            CurrentSoundConfigurationsIndex = 0;
        }
    }
}
