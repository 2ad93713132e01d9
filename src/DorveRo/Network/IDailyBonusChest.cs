/*
 * A daily bonus chest result built on the common model contract: award type and value, whether it
 * is a previous result, and when the next chest is due.
 */
namespace DorveRo.Network
{
	public interface IDailyBonusChest : IModelWithCommon
	{
		bool isPreviousResult { get; }
		
		System.DateTime nextBonusChestAt { get; }
		
		AwardType AType { get; }
		
		int value { get; }
		
		void applyCommon();
	}
}
