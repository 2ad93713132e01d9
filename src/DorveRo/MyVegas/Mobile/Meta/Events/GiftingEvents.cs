/*
 * String keys for gifting events. They are const, so any assembly that uses them compiles the
 * value in and must be rebuilt if a value changes.
 */
namespace DorveRo.MyVegas.Mobile.Meta.Events
{
	public class GiftingEvents
	{
		public const string giftEnabledFlag = "GiftingEnabledFlag";
		public const string giftingFlowStart = "GiftingFlowStart";
		public const string giftingFlowEnd = "GiftingFlowEnd";
		public const string sendGift = "SendGiftAppRequest";
		public const string receivedGift = "ReceivedGiftInbox";
		public const string sendGiftSuccess = "SendGiftSuccess";
		public const string sendGiftFailure = "SendGiftFailure";
		public const string sendDialogueInit = "SendDialogInit";
		public const string getFBAppRequests = "GetFBAppRequests";
	}
}
