/*
 * Chooses the stop sound for each reel when several playfields stop in sequence. It counts the
 * reels that show SymbolName within the current playfield and steps through SoundConfigurations
 * each time a sound is triggered. The counter and the configuration index carry over between calls
 * and reset at the first reel of every playfield, so the calls must arrive in reel order.
 */
namespace GameEngine2.Strategies
{
	public class MultiSlotsReelStopSoundStrategy : ReelStopSoundStrategy
	{   
        protected int symbolCounter = 0;
        protected int audioTriggerAmount = 3;

		public MultiSlotsReelStopSoundStrategy()
		{
		}

        public int AudioTriggerAmount
        {
            get { return audioTriggerAmount; }
            set { audioTriggerAmount = value; }
        }

		public AMultiSlotsReelSetUtilityStrategy MultiSlotsReelSetUtilityStrategy { set; get; }

		public override string FindReelStopSoundName(ASlotReelStrategy slotReel)
        {
            string soundName = string.Empty;
			slotReel.ReelStopSoundTriggered = false;

			int reelStopIndex = slotReel.StopSpinReelOrderIndex;

			// A reel whose index is a multiple of the per-playfield reel count starts a playfield:
			// the state is reset, no sound plays, and that reel's own symbols are not counted.
			// With 5 reels per set, reels 0, 5, 10 and 15 reset.
			if (MultiSlotsReelSetUtilityStrategy != null && slotReel.ReelIndex % MultiSlotsReelSetUtilityStrategy.TotalReelsPerReelSet() == 0)
			{
				symbolCounter = 0;
				CurrentSoundConfigurationsIndex = 0;
				return soundName;
			}

			// The count from before this reel is the one compared below. With MinimumSymbolCount
			// 2, the sound plays on the third reel holding the symbol, provided its stop order is
			// a valid index.
			int earlierHits = symbolCounter;
			if (slotReel.SymbolCount(SymbolName) >= 1)
			{
				symbolCounter++;
			}

			if (CurrentSoundConfigurationsIndex > SoundConfigurations.Count - 1)
			{
				return soundName;
			}

			ReelStopSoundConfiguration config = SoundConfigurations[CurrentSoundConfigurationsIndex];
			if (MultiSlotsReelSetUtilityStrategy == null || config == null || !config.ValidIndices.Contains(reelStopIndex))
			{
				return soundName;
			}

			if (slotReel.SymbolCount(SymbolName) >= 1 && earlierHits >= config.MinimumSymbolCount)
			{
				// Advancing means the next configuration governs the later reels of this
				// playfield; once past the last one, no more sounds play until the next reset.
				CurrentSoundConfigurationsIndex++;
				soundName = config.SoundName;
			}			
			return soundName;
		}
	}
}
