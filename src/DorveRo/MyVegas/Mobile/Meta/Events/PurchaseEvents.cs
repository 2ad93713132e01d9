namespace DorveRo.MyVegas.Mobile.Meta.Events
{
	/// <summary>
	/// Event name keys for purchase flow notifications.
	/// </summary>
	public class PurchaseEvents 
	{
		public const string successDialogueConfirm = "PurchaseSuccessConfirm";	//a purchase success dialogue has been confirmed
	}
}
