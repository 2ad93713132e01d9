/*
 * Holds the ids of the newly active challenge and journey.
 */
namespace DorveRo.Network.Models.Challenges
{
	public class ActiveJourneyAndChallengeUpdateModel
	{
		public int NewChallengeId { get; set; }
		public JourneyId NewJourneyId { get; set; }
	}
}
