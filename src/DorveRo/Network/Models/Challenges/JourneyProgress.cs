/*
 * Holds a named journey's progress as current and maximum counts for bronze, silver and gold stars
 * and for unlocked nodes.
 */
using System;

namespace DorveRo.Network.Models.Challenges
{
	public class JourneyProgress
	{
		public string Journey { get; set; }

		public Progress BronzeStars { get; set; }
		public Progress SilverStars { get; set; }
		public Progress GoldStars { get; set; }
		public Progress NodesUnlocked { get; set; }

		public class Progress
		{
			public int Current { get; set; }
			public int Max { get; set; }
		}
	}
}
