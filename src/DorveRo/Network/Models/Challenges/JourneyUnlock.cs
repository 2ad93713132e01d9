/*
 * Holds a journey's name, lock and unlock dates, required level and unlocked flag.
 */
using System;

namespace DorveRo.Network.Models.Challenges
{
	public class JourneyUnlock
	{
		public DateTime LockDate { get; set; }
		public DateTime UnlockDate { get; set; }
		public int UnlockLevel { get; set; }
		public bool Unlocked { get; set; }
		public String Name { get; set; }
	}
}
