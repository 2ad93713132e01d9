/// <summary>
/// Names of the interstitial ad managers, the keys of the INTERSTITIALS_MANAGER_WEIGHTS settings.
/// </summary>
public static class AdManager
{
	public const string CHARTBOOST_MANAGER_NAME = "Chartboost";
}
