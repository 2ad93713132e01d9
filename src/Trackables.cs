/// <summary>
/// Parameter names and values sent with tracking events.
/// </summary>
public static class Trackables
{
	public static class Parameters
	{
		public const string Store3 = TrackingParam.ST3;
	}

	public static class Values
	{
		public const string InsufficientFundsDialog = "insufficient_funds_dialog";
	}
}
