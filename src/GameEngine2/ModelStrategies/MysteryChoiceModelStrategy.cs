/*
 * Copies the received MysteryChoice into processedMysteryChoice when processData runs, so the
 * processed value is always a new object rather than the input itself.
 */
using System.Collections.Generic;

namespace GameEngine2.ModelStrategies
{
	public class MysteryChoiceModelStrategy:AModelStrategy
	{
		public SingleMysteryModelStrategy processedMysteryChoice = new SingleMysteryModelStrategy();

        public MysteryChoiceModelStrategy() {
        }

        public SingleMysteryModelStrategy MysteryChoice { get; set; }

		/// <summary>
		/// The processed choice is reset on each call; a null MysteryChoice leaves it empty.
		/// </summary>
		public override void processData ()
		{	
			processedMysteryChoice = new SingleMysteryModelStrategy();
			SingleMysteryModelStrategy mysteryData = new SingleMysteryModelStrategy();
			
			if(MysteryChoice != null)
			{
				// Only the list reference is copied, so processedMysteryChoice shares the same
				// Multipliers list as MysteryChoice.
				mysteryData.Multipliers = MysteryChoice.Multipliers;
				mysteryData.FreeSpins = MysteryChoice.FreeSpins;
				processedMysteryChoice = mysteryData;
			}
		}
	}

	public class SingleMysteryModelStrategy
	{
		public SingleMysteryModelStrategy() {
		}

		/// <summary>
		/// Stays null unless assigned.
		/// </summary>
		public List<int> Multipliers {get; set;}
        /// <summary>
        /// Stays 0 unless assigned.
        /// </summary>
        public int FreeSpins { get; set; }
	}
}
