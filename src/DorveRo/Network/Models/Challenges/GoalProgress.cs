/*
 * Holds one goal of a challenge: completion flag, action id, target text, number and image, and a
 * decimal completion percentage.
 */
namespace DorveRo.Network.Models.Challenges
{
	public class GoalProgress
	{
		public bool Complete { get; set; }
		public string ActionId { get; set; }
		public string TargetTextLocKey { get; set; }
		public int TargetNum { get; set; }
		public string TargetImage { get; set; }
		public int TargetImageCount { get; set; }
		public decimal PercentComplete { get; set; }
	}
}
