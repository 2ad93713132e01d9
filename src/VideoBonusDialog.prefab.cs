/*
 * Offers a rewarded video in exchange for chips. Start attaches the OK and cancel callbacks, logs
 * an impression, finds the reward text under RewardInfo and shows the ad manager's chip amount. OK
 * logs a yes and opens the rewarded ad only after the dialog is dismissed; cancel just logs a no.
 */
using System.Collections.Generic;
using UnityEngine;

public class VideoBonusDialog : Dialog 
{
	public GameObject RewardInfo;

	private tk2dTextMesh mRewardText;

	protected override void Start()
	{
		cancelCallback += Refuse2Watch;
		okCallback += OK2Watch;
		LogImpression();
		// SetChipValueText writes to mRewardText, so calling it from outside before Start runs
		// finds this field unassigned.
		mRewardText = RewardInfo.GetComponentInChildren<tk2dTextMesh>();
		SetChipValueText(DorveRo.Ads.Singleton<DorveRo.Ads.UniversalAdManager>.Instance.RewardingChipAmount);
	}

	public void SetChipValueText(int chipValue)
	{
		// Shows the separated chip amount on one line and the upper-cased currency name on the
		// next.
		tk2dTextMeshUtils.SetText(mRewardText, Language.FormatNumberWithSperators(chipValue) + "\n" + ConfigManager.Config.CURRENCY_NAME.ToUpper());
	}

	private void OK2Watch(Dialog dialog)
	{
		LogYes();
		// The ad opens in the dismissed callback, so it starts only after this dialog has closed.
		dialog.SetDismissedCallback(delegate
		{
			DorveRo.Ads.Singleton<DorveRo.Ads.UniversalAdManager>.Instance.OpenRewardedVideoAd();
		});
	}

	private void Refuse2Watch(Dialog dialog)
	{
		LogNo();
	}

	private void LogImpression()
	{
		// The impression is logged under the VideoAdBonus_Click event, with the active ad vendor's
		// name as "st3".
		DorveRo.Analytics.Singleton<DorveRo.Analytics.UniversalAnalyticsManager>.Instance.LogEventWithParameters(ConfigManager.Analytics.GetCommonTrackingEvent(DorveRo.Analytics.TrackingCommon.VideoAdBonus_Click), new Dictionary<string, string>
        {
            { 
                "st3",
                DorveRo.Ads.Singleton<DorveRo.Ads.UniversalAdManager>.Instance.ActiveVendorName
            }
        }, null);
	}

	private void LogYes()
	{
		DorveRo.Analytics.Singleton<DorveRo.Analytics.UniversalAnalyticsManager>.Instance.LogEventWithParameters(ConfigManager.Analytics.GetCommonTrackingEvent(DorveRo.Analytics.TrackingCommon.VideoAdBonus_WatchYes), new Dictionary<string, string>
        {
            { 
                "st3",
                DorveRo.Ads.Singleton<DorveRo.Ads.UniversalAdManager>.Instance.ActiveVendorName
            }
        }, null);
	}

	private void LogNo()
	{
		DorveRo.Analytics.Singleton<DorveRo.Analytics.UniversalAnalyticsManager>.Instance.LogEventWithParameters(ConfigManager.Analytics.GetCommonTrackingEvent(DorveRo.Analytics.TrackingCommon.VideoAdBonus_WatchNo), new Dictionary<string, string>
        {
            { 
                "st3",
                DorveRo.Ads.Singleton<DorveRo.Ads.UniversalAdManager>.Instance.ActiveVendorName
            }
        }, null);
	}
}
