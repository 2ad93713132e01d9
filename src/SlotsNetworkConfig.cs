/// <summary>
/// Chooses the server base URL for the slots build from a set of per-environment endpoints, each
/// remote one a host joined to the shared BASEPATH. ConfigureEndPoint reads the LocalNetworkConfig
/// settings and the device type, stores its choice in the inherited baseUrl and sets the matching
/// inherited using flag. It keeps an earlier choice unless a base URL setting is present.
/// </summary>
public class SlotsNetworkConfig : CommonNetworkConfig
{
	private static string BASEPATH = "/garvetra-slots/api/";
	protected override string PRODUCTION_ENDPOINT { get { return "https://slots.example" + BASEPATH; } }
	protected override string STAGE_ENDPOINT { get { return "https://stage-slots.example" + BASEPATH; } }
	protected override string QA_ENDPOINT { get { return "https://qa-slots.example" + BASEPATH; } }
	protected override string TRUNK_ENDPOINT { get { return "https://trunk-slots.example" + BASEPATH; } }
	protected override string DEV1_ENDPOINT { get { return "https://dev1.example/" + BASEPATH; } }
	protected override string DEV2_ENDPOINT { get { return "https://dev2.example/" + BASEPATH; } }
	protected override string DEV3_ENDPOINT { get { return "https://dev3.example/" + BASEPATH; } }
	protected override string DEV4_ENDPOINT { get { return "https://dev4.example/" + BASEPATH; } }
	protected override string DEV5_ENDPOINT { get { return "https://dev5.example/" + BASEPATH; } }
	/// <summary>
	/// With no base URL setting this falls back to the localhost API address, so the FORCE_LOCAL
	/// branches still get a usable URL.
	/// </summary>
	protected override string LOCAL_ENDPOINT { get { return string.IsNullOrEmpty(LocalNetworkConfig.BASE_URL) ? "http://localhost/mobile/api" : LocalNetworkConfig.BASE_URL; } }
	protected override string HOTFIX_ENDPOINT { get { return "https://hotfix-slots.example" + BASEPATH; } }

    protected override void ConfigureEndPoint()
    {
        // The base URL setting (LocalNetworkConfig.BASE_URL) picks the local endpoint, also after
        // another was chosen.
        if (!string.IsNullOrEmpty(LocalNetworkConfig.BASE_URL) && baseUrl != LOCAL_ENDPOINT)
        {
            // Clearing baseUrl here is what makes the selection block below run again.
            baseUrl = null;
        }
        // Runs only while no URL is set, so once chosen the endpoint does not change for the life
        // of this config unless the base URL setting changes.
        if (baseUrl == null)
        {
            usingProduction = true;
            // Production is the default, and each branch below overwrites baseUrl; the first match
            // wins, in the order base URL setting, FORCE_PROD, FORCE_STAGE, FORCE_QA, then the
            // local flags.
            baseUrl = PRODUCTION_ENDPOINT;

            if (!string.IsNullOrEmpty(LocalNetworkConfig.BASE_URL))
            {
                usingLocal = true;
                baseUrl = LOCAL_ENDPOINT;
            }
            else if (LocalNetworkConfig.FORCE_PROD)
            {
                usingProduction = true;
                baseUrl = PRODUCTION_ENDPOINT;
            }
            else if (LocalNetworkConfig.FORCE_STAGE)
            {
                usingStage = true;
                baseUrl = STAGE_ENDPOINT;
            }
			else if (LocalNetworkConfig.FORCE_QA)
			{
				usingQA = true;
				baseUrl = QA_ENDPOINT;
			}
            else if ((Device.IsRunningOnMobileDevice() && LocalNetworkConfig.FORCE_DEVICE_LOCAL)  ||
                     (!Device.IsRunningOnMobileDevice() && LocalNetworkConfig.FORCE_LOCAL))
            {
                // Reached on a mobile device only with FORCE_DEVICE_LOCAL, and elsewhere only with
                // FORCE_LOCAL. For example, a desktop run with only FORCE_LOCAL set and no base
                // URL gets the localhost fallback.
                usingLocal = true;
                baseUrl = LOCAL_ENDPOINT;
            }
            PSLog.Log("BASE SERVER URL: " + baseUrl);
        }
    }
}
