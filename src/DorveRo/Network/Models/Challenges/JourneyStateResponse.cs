/*
 * Holds a journey's challenges, the active challenge id and the total challenge count.
 */
using System.Collections.Generic;

namespace DorveRo.Network.Models.Challenges
{
	public class JourneyStateResponse
	{
		public List<ChallengeProgress> Challenges { get; set; }
		public int ActiveChallengeId { get; set; }
		public int ChallengeTotal { get; set; }
	}
}
