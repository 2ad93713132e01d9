/// <summary>
/// The store dialog for buying credits; its bundle types tell which balances a validated purchase
/// adds to.
/// </summary>
public class BuyCreditsDialog : Dialog
{
	public enum BundleType
	{
		COINS,
		COINS_ROOMS,
		ROOMS
	}
}
