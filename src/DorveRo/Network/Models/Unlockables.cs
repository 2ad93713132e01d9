/*
 * Network-side unlock schedule where each Unlockable lists the levels that unlock something and,
 * at matching indexes, the values unlocked.
 */
namespace DorveRo.Network.Models
{
	using System.Collections.Generic;

	public class Unlockables
	{
		public Unlockables() { }

		public Unlockable<string> Games { get; set; }
		public Unlockable<int> Autospins { get; set; }
		public Unlockable<long> LineBets { get; set; }
		public int SuperLuckyMachineLevelUnlocked { get; set; }

		public class Unlockable<TValue>
		{
			public Unlockable() { }

			public List<int> LevelsUnlocked { get; set; }

			public List<TValue> Values { get; set; }
		}
	}
}
