/*
 * Pairs the active journey id with the progress of its current challenge.
 */
namespace DorveRo.Network.Models.Challenges
{
	public class JourneyAndChallengeProgress
	{
		public JourneyId ActiveJourney { get; set; }
		public ChallengeProgress ChallengeProgress { get; set; }
	}
}
