/*
 * Chooses a reel-stop sound by stepping through an ordered list of sound configurations as reels
 * stop. Each stopping reel is checked against only the current configuration. A match returns that
 * configuration's sound, marks the reel and moves on to the next configuration. Reset rewinds to
 * the first configuration.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GameEngine2;
using GameEngine2.Strategies;

namespace GameEngine2.Strategies
{
	public class ReelStopSoundStrategy : AReelStopSoundStrategy
	{

		protected List<ReelStopSoundConfiguration> soundConfigurations;
		protected int currentSoundConfigurationsIndex;
		protected string symbolName = string.Empty;
		protected List<string> symbolNames = new List<string>();

		public ReelStopSoundStrategy ()
		{
		}

		public override string SymbolName {
			get {
				return symbolName;
			}
			set {
				symbolName = value;
			}
		}
		
		public List<string> SymbolNames {
			get {
				return symbolNames;
			}
			set {
				symbolNames = value;
			}
		}

		public override List<ReelStopSoundConfiguration> SoundConfigurations {
			get {
				return soundConfigurations;
			}
			set {
				soundConfigurations = value;
			}
		}

		public override int CurrentSoundConfigurationsIndex {
			get {
				return currentSoundConfigurationsIndex;
			}
			set {
				currentSoundConfigurationsIndex = value;
			}
		}

		public override string FindReelStopSoundName (ASlotReelStrategy slotReel)
		{
			string soundName = string.Empty;
			int reelSpinIndex = slotReel.StopSpinReelOrderIndex;

			// Once every configuration has matched, for example index 3 with 3 configurations, no
			// further sound is returned until Reset.
			if (CurrentSoundConfigurationsIndex > SoundConfigurations.Count - 1)
			{
				return soundName;
			}

			ReelStopSoundConfiguration soundConfig = SoundConfigurations[CurrentSoundConfigurationsIndex];

			// A reel whose stop-order position is not listed in the current configuration gets no
			// sound, and the index does not advance.
			if (soundConfig == null || !soundConfig.ValidIndices.Contains(reelSpinIndex))
			{
				return soundName;
			}

			// Matches if the reel shows enough of SymbolName alone, or enough of all SymbolNames
			// combined. For example, a minimum of 3 with SymbolNames counting 2 and 1 sums to 3
			// and matches.
			if (slotReel.SymbolCount(SymbolName) >= soundConfig.MinimumSymbolCount || SymbolNames.Select(x => slotReel.SymbolCount(x)).Sum() >= soundConfig.MinimumSymbolCount)
			{
				soundName = soundConfig.SoundName;
				// Advancing here means the next stopping reel is tested against the following
				// configuration.
				CurrentSoundConfigurationsIndex++;
				slotReel.ReelStopSoundTriggered = true;
				
				if (!string.IsNullOrEmpty(soundConfig.FireCustomEvent))
				{
					// The optional event carries the reel's index.
					GameEngine2.GE2GameManager.GetInstance().Events.DispatchEvent(soundConfig.FireCustomEvent, slotReel.ReelIndex);
				}
			}

			return soundName;
		}

		public override void Reset ()
		{
			CurrentSoundConfigurationsIndex = 0;
		}
	}
}
