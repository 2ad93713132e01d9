/*
 * Holds one challenge's state as plain settable properties: zone, localization keys, stars,
 * awards, skip and activation flags, and the goals for the current star.
 */
using System.Collections.Generic;

namespace DorveRo.Network.Models.Challenges
{
	public class ChallengeProgress
	{
		public int ChallengeId { get; set; }
		public int Zone { get; set; }
		public string ZoneLocKey { get; set; }
		public int CompletedStars { get; set; }
		public string ChallengeTitleLocKey { get; set; }
		public string ZoneChallengeIndex { get; set; }
		public string GoalRelationship { get; set; }
		public int ChipAward { get; set; }
		public int LoyaltyAward { get; set; }
		public string SkipIap { get; set; }
		public bool Skippable { get; set; }
		public bool PlayerCanActivate { get; set; }

		public int CurrentGoalsForStar { get; set; }
		/// <summary>
		/// No list is created by default, so this stays null until it is assigned.
		/// </summary>
		public List<GoalProgress> CurrentGoals { get; set; }
	}
}
