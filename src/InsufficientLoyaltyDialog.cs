/*
 * Logs a low-loyalty tracking event and records this dialog as the store-view source when created;
 * confirming dismisses every open dialog before the base OK handling runs.
 */
using UnityEngine;
using System.Collections;//used for text control logic
using DorveRo.Analytics;

public class InsufficientLoyaltyDialog : Dialog
{
    #region protected

    protected override void Awake()
    {
        base.Awake();

        UniversalAnalyticsManager.Instance.LogEvent(ConfigManager.Analytics.GetCommonTrackingEvent(TrackingCommon.LowFunds_LP));

        AnalyticsConfig.LastStoreViewSource = "Low_Loyalty_Dialog";
    }

    public override void OnOk()
    {
        DialogManager.GetInstance().DismissAllDialogs();
        base.OnOk();
    }

    #endregion
}
