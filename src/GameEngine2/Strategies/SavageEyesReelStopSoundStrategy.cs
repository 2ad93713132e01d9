/*
 * Picks the sound for a reel as it stops. FindReelStopSoundName looks for the configured symbol in
 * the reel's rows, with later reels limited to rows where a sandwich from the shared sandwich
 * model lies. On a match it returns the sound of the first configuration whose valid indices
 * include the reel's stop order index, and flags the reel as having triggered a sound; otherwise
 * it returns an empty string.
 */
using GameEngine2.ModelStrategies;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace GameEngine2.Strategies
{
	public class SavageEyesReelStopSoundStrategy : AReelStopSoundStrategy
	{
		#region Variables

		protected List<ReelStopSoundConfiguration> soundConfigurations;
		protected int currentSoundConfigurationsIndex;
		protected string symbolName = string.Empty;

		#endregion

		#region Get / Set

		public override string SymbolName { get { return this.symbolName; } set { this.symbolName = value; } }

		public override List<ReelStopSoundConfiguration> SoundConfigurations { get { return this.soundConfigurations; } set { this.soundConfigurations = value; } }

		public override int CurrentSoundConfigurationsIndex { get { return this.currentSoundConfigurationsIndex; } set { this.currentSoundConfigurationsIndex = value; } }

		#endregion

		#region Public Methods

		public override string FindReelStopSoundName(ASlotReelStrategy slotReel)
		{
			string returnValue = string.Empty;
			// The stop order index serves both as the key into ValidIndices and as the reel
			// position compared with sandwich ranges.
			int index = slotReel.StopSpinReelOrderIndex;

			SpinMetaDataModelStrategy spinMetaDataModelStrategy = GE2GameManager.GetInstance().GameModel.ComponentModel.getModel<SpinMetaDataModelStrategy>();
			SavageEyesSandwichModelStrategy sandwichModel = GE2GameManager.GetInstance().GameModel.ComponentModel.getModel<SavageEyesSandwichModelStrategy>();
			// Deferred Where query, run again on each Any call in the loop below; null when the
			// model or its array is missing.
			IEnumerable<SavageEyesSandwich> sandwichReels = sandwichModel != null && sandwichModel.Sandwiches != null ? sandwichModel.Sandwiches.Where(x => index >= x.OriginReel && index < x.OriginReel + x.Width) : null;
			bool ignore;

			for (int row = 0; row < slotReel.ReelBySymbolIndex.Length; row++)
			{
				// The first reel in stop order checks every row; later reels check only rows that
				// hold a sandwich.
				if (index > 0)
				{
					// With no sandwich covering this reel no row can qualify, so the loop ends and
					// the empty string is returned.
					if (sandwichReels == null || !sandwichReels.Any())
						break;

					ignore = true;
					if (sandwichReels.Where(x => x.OriginRow == row).Any())
						ignore = false;

					if (ignore)
						continue;
				}

				// A symbol's numeric id is its position in SymbolsAtIndexPosition, so the name is
				// turned into that id before it is compared with the row entry.
				if (slotReel.ReelBySymbolIndex[row] == spinMetaDataModelStrategy.SymbolsAtIndexPosition.IndexOf(this.SymbolName))
				{
					// Every matching row finds the same configuration, so later matches only
					// repeat the first result.
					ReelStopSoundConfiguration reelStopSoundConfiguration = this.SoundConfigurations.FirstOrDefault(x => x.ValidIndices.Contains(index));

					if (reelStopSoundConfiguration != null)
					{
						returnValue = reelStopSoundConfiguration.SoundName;
						slotReel.ReelStopSoundTriggered = true;
					}
				}
			}

			return returnValue;
		}

		public override void Reset()
		{
			// Only this index is reset; FindReelStopSoundName never reads it.
			this.CurrentSoundConfigurationsIndex = 0;
		}

		#endregion
	}
}
