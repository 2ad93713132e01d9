/*
 * Server event payload carrying the ChallengeProgress of a completed challenge.
 */
using DorveRo.Network.Models.Challenges;

namespace DorveRo.Network.Models.ServerEvents
{
	public class ChallengeCompletedEvent
	{
		public ChallengeProgress ChallengeProgress{ get; set; }
	}
}
