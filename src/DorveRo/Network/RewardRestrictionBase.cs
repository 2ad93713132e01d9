/*
 * Abstract contract for a partner reward restriction: a partner name, two display texts and a
 * free-slot check.
 */
namespace DorveRo.Network
{
	public abstract class RewardRestrictionBase
	{
		public abstract string PartnerName { get; protected set; }

		public abstract string GetPartnerPurchaseLimitationText();

		public abstract string GetPartnerRestrictionWarningText();

		public abstract bool IsRewardSlotAvaliable();
	}
}
