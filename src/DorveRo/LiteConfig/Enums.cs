/*
 * Defines the availability states of a configured item and the targets a call to action can point
 * to.
 */
namespace DorveRo.LiteConfig
{
	public enum Availability
	{
		Available,
		New,
		ComingSoon,
		Featured,
		Hidden,
		Scheduled
	}
	
	public enum CallToActionId
	{
		Dismiss,
		Game,
		Journey,
		Rewards,
		Store,
		Link
	}
}
