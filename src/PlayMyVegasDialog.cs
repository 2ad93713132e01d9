/*
 * Awake finds the Body/urlButton child, subscribes its press handler and logs a cross-promo view.
 * Pressing the button logs a click, returns the game home, opens an external link and dismisses
 * all dialogs. Closing logs a close event before the base close. All three events send the same
 * two tracking parameters.
 */
using DorveRo.Analytics;
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Cross-promotion dialog that links out to the sister game.
/// </summary>
public class PlayMyVegasDialog : Dialog
{
    /// <summary>
    /// Set only in Awake when the child is found; the press handler is its only subscriber.
    /// </summary>
    private ScalingButton urlButton;

    protected override void Awake()
    {
        base.Awake();
        // transform.Find returns null when the child is missing, and .gameObject then throws
        // before the null check runs.
        GameObject urlButtonGo = transform.Find("Body/urlButton").gameObject;
        if (urlButtonGo != null)
        {
            urlButton = urlButtonGo.GetComponent<ScalingButton>();
            urlButton.ButtonPressedEvent += OnUrlButtonPressed;
        }
        UniversalAnalyticsManager.Instance.LogEventWithParameters(ConfigManager.GetAnalytics<SlotsAnalyticsConfig>().GetCommonTrackingEvent(TrackingCommon.CrossPromo_View), new Dictionary<string, string>
            {
                { TrackingParam.ST1, "More Games" },
                { TrackingParam.ST2, "MyVegasSlots" }
            });
    }

    void OnUrlButtonPressed(BaseButton button)
    {
        UniversalAnalyticsManager.Instance.LogEventWithParameters(ConfigManager.GetAnalytics<SlotsAnalyticsConfig>().GetCommonTrackingEvent(TrackingCommon.CrossPromo_Click), new Dictionary<string, string>
            {
                { TrackingParam.ST1, "More Games" },
                { TrackingParam.ST2, "MyVegasSlots" }
            });

        // The game returns home before the external link opens.
        EventManager.OnTransitionToHome();

        string releaseUrl = string.Empty;
        string installerName = string.Empty;
        try
        {
            installerName = "GooglePlay";
            releaseUrl = "https://app.adjust.com/TRACKER_TOKEN?campaign=mks?adgroup=lobbycard?creative=0";
        }
        catch
        {
            PSLog.LogError("Could not get" + installerName + "URL for blackjack promo");
        }

        // The link opens before the dialogs are dismissed, after the return home has been
        // triggered.
        Application.OpenURL(releaseUrl);
        DialogManager.GetInstance().DismissAllDialogs();
    }

    /// <summary>
    /// This override takes the pressed button; it logs the close event and then calls the base
    /// close that takes a bool.
    /// </summary>
    public override void OnClose(BaseButton button)
    {
        UniversalAnalyticsManager.Instance.LogEventWithParameters(ConfigManager.GetAnalytics<SlotsAnalyticsConfig>().GetCommonTrackingEvent(TrackingCommon.CrossPromo_Close), new Dictionary<string, string>
            {
                { TrackingParam.ST1, "More Games" },
                { TrackingParam.ST2, "MyVegasSlots" }
            });

        // Passing false means the close is not forced while input is disabled.
        base.OnClose(false);
    }
}
