/// <summary>
/// Names of the subtype parameters sent with a tracking event.
/// </summary>
public static class TrackingParam
{
	public const string ST1 = "st1";
	public const string ST2 = "st2";
	public const string ST3 = "st3";
}
