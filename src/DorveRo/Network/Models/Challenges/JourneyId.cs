/*
 * Journey identifiers. None is -1, so the named journeys start at zero.
 */
namespace DorveRo.Network.Models.Challenges
{
	public enum JourneyId
	{
		None = -1,
		MyStrip = 0,
		Downtown = 1,
		ShaqJourney = 2
	}
}
