/*
 * Shows a timed offer dialog and logs analytics when it opens and closes, each time with the time
 * left read from the DoubleMLMController singleton. Awake logs the view event, attaches a
 * TimerText that will call TimerExpired, runs the base dialog setup, and starts on the active
 * view. Close and OK each rebuild the same tracking parameters and log the close event before
 * passing control to the base dialog. Unassigned inspector objects are skipped with a warning
 * instead of throwing.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using DorveRo.Network;
using DorveRo.Analytics;

/// <summary>
/// Limited-time double reward blocker. It logs view and close analytics with the time remaining and
/// flips from the active view to the inactive one when the timer ends.
/// </summary>
public class DoubleMLMDialog : Dialog
{
	/// <summary>
	/// Inspector references; any of the three may be left empty, and each use is guarded by
	/// ValidateGameObject.
	/// </summary>
	public GameObject timerTextObject;
	public GameObject activeObject;
	public GameObject inActiveObject;

    /// <summary>
    /// Stays null when timerTextObject is unassigned; then no timer exists and TimerExpired is
    /// never wired up.
    /// </summary>
    private TimerText timer = null;

	protected override void Awake()
	{
        var analytics = DorveRo.Analytics.Singleton<UniversalAnalyticsManager>.Instance;
        var ev = ConfigManager.GetAnalytics<SlotsAnalyticsConfig>().GetSlotsTrackingEvent(TrackingSlots.MarketingBlocker_View);
        var parameters = new Dictionary<string, string>()
        {
            { "st1", "Marketing Blocker" },
            { "st2", "LevelUpDoubleMLM" }
        };

        // Rebuilds the remaining time from its parts, so anything under a second is dropped. Hours
        // are written as the total, e.g. 1 day 2 hours becomes "26:MM:SS".
        var timeRemaining = new TimeSpan(DorveRo.Network.Singleton<DoubleMLMController>.Instance.GetTimeRemaining().Days,
           DorveRo.Network.Singleton<DoubleMLMController>.Instance.GetTimeRemaining().Hours,
            DorveRo.Network.Singleton<DoubleMLMController>.Instance.GetTimeRemaining().Minutes,
            DorveRo.Network.Singleton<DoubleMLMController>.Instance.GetTimeRemaining().Seconds);

        // With 2 days, 3 hours, 5 minutes and 9 seconds left, this gives "51:05:09".
        var jsonParameters = new Dictionary<string, string>()
        {
            { "DoubleMLMEndDateTime", string.Format("{0:00}:{1:00}:{2:00}", (int)timeRemaining.TotalHours, timeRemaining.Minutes, timeRemaining.Seconds) }
        };

        analytics.LogEventWithParameters(ev, parameters, jsonParameters);

        // The timer must be created before base.Awake runs.
        if (ValidateGameObject(timerTextObject))
		{
			// A new TimerText is added on every Awake, so the countdown comes from this component
			// and not from one set up in the scene.
			timer = timerTextObject.AddComponent<TimerText>();
            // TimerExpired is passed as the callback here, and that callback is the only path that
            // switches the dialog to its inactive view.
            timer.Initialize(DorveRo.Network.Singleton<DoubleMLMController>.Instance.GetTimeRemaining(), TimerExpired);
            timer.SetTimer(DorveRo.Network.Singleton<DoubleMLMController>.Instance.GetTimeRemaining());
		}

		base.Awake();

		// The active view is shown even if no time is left, since the only switch happens when the
		// timer calls back.
		if (ValidateGameObject(activeObject))
		{
			activeObject.SetActive (true);
		}

		if (ValidateGameObject( inActiveObject))
		{
			inActiveObject.SetActive (false);
		}
	}

	private void TimerExpired()
	{
		// Both objects must be assigned. With && short-circuiting, a missing inActiveObject logs
		// one warning and activeObject is not checked, so neither view changes.
		if (ValidateGameObject(inActiveObject) && ValidateGameObject(activeObject))
		{
			activeObject.SetActive (false);
			inActiveObject.SetActive (true);

        }
	}

	/// <summary>
	/// Logs a trace warning for an unassigned object, so a missing inspector link shows up at
	/// runtime without an exception.
	/// </summary>
	private bool ValidateGameObject(GameObject go)
	{
		if (null == go)
		{
			System.Diagnostics.Trace.TraceWarning ("GameObject Is Not Assigned!  Invalid Script Initialization");
		}

		return null != go;
	}

    public override void OnClose(BaseButton button)
    {
        var analytics = DorveRo.Analytics.Singleton<UniversalAnalyticsManager>.Instance;
        var ev = ConfigManager.GetAnalytics<SlotsAnalyticsConfig>().GetSlotsTrackingEvent(TrackingSlots.MarketingBlocker_Close);
        var parameters = new Dictionary<string, string>()
        {
            { "st1", "Marketing Blocker" },
            { "st2", "LevelUpDoubleMLM" }
        };

        // Builds the same "HH:MM:SS" value as Awake, from a new reading of the remaining time.
        var timeRemaining = new TimeSpan(DorveRo.Network.Singleton<DoubleMLMController>.Instance.GetTimeRemaining().Days,
           DorveRo.Network.Singleton<DoubleMLMController>.Instance.GetTimeRemaining().Hours,
            DorveRo.Network.Singleton<DoubleMLMController>.Instance.GetTimeRemaining().Minutes,
            DorveRo.Network.Singleton<DoubleMLMController>.Instance.GetTimeRemaining().Seconds);

        var jsonParameters = new Dictionary<string, string>()
        {
            { "DoubleMLMEndDateTime", string.Format("{0:00}:{1:00}:{2:00}", (int)timeRemaining.TotalHours, timeRemaining.Minutes, timeRemaining.Seconds) }
        };

        analytics.LogEventWithParameters(ev, parameters, jsonParameters);

        // The close is handed to the base dialog only after the event has been logged.
        base.OnClose(false);
    }

    /// <summary>
    /// OK logs the same Close event as the close button.
    /// </summary>
    public override void OnOk(BaseButton button)
    {
        var analytics = DorveRo.Analytics.Singleton<UniversalAnalyticsManager>.Instance;
        var ev = ConfigManager.GetAnalytics<SlotsAnalyticsConfig>().GetSlotsTrackingEvent(TrackingSlots.MarketingBlocker_Close);
        var parameters = new Dictionary<string, string>()
        {
            { "st1", "Marketing Blocker" },
            { "st2", "LevelUpDoubleMLM" }
        };

        var timeRemaining = new TimeSpan(DorveRo.Network.Singleton<DoubleMLMController>.Instance.GetTimeRemaining().Days,
           DorveRo.Network.Singleton<DoubleMLMController>.Instance.GetTimeRemaining().Hours,
            DorveRo.Network.Singleton<DoubleMLMController>.Instance.GetTimeRemaining().Minutes,
            DorveRo.Network.Singleton<DoubleMLMController>.Instance.GetTimeRemaining().Seconds);

        var jsonParameters = new Dictionary<string, string>()
        {
            { "DoubleMLMEndDateTime", string.Format("{0:00}:{1:00}:{2:00}", (int)timeRemaining.TotalHours, timeRemaining.Minutes, timeRemaining.Seconds) }
        };

        analytics.LogEventWithParameters(ev, parameters, jsonParameters);

        // The button argument is not passed on; the base OnOk takes no parameters here.
        base.OnOk();
    }
}
