/*
 * Passes new slots config, network config and analytics config objects to the inherited Initialze
 * when the manager initializes.
 */
using UnityEngine;

public class SlotsConfigManager : ConfigManager
{
	protected override void Initialize()
	{
		PSLog.Log ("ConfigManager: Using SLOTS Configuration");
		Initialze(new SlotsConfig(), new SlotsNetworkConfig(), new SlotsAnalyticsConfig());
	}
}
