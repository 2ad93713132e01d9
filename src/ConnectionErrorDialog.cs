/*
 * Blocking dialog shown while the network is down. It listens to NetworkManager's error and
 * restore events from Awake until OnDestroy. OK disables the button, shows a checking message and
 * runs retryAction. A further error re-enables OK after the minimum check time has passed since
 * the retry, and a restore logs how long the outage lasted and dismisses the dialog.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using DorveRo.Analytics;
using DorveRo.Network;

public class ConnectionErrorDialog : Dialog
{

    /// <summary>
    /// Minimum seconds the checking message stays up before a failed retry is shown again.
    /// </summary>
    private const float MIN_CHECK_TIME = 1.0f;
    private float retryTime;
    private float connectionErrorTimer;

    public Action retryAction;

    protected override void Awake()
    {
        base.Awake();
        NetworkManager.Instance.OnNetworkError += OnNetworkError;
        NetworkManager.Instance.OnNetworkRestored += OnNetworkRestored;
        // Start of the outage, used for the duration sent when the network returns.
        connectionErrorTimer = Time.realtimeSinceStartup;
        DorveRo.Analytics.UniversalAnalyticsManager.Instance.LogEvent(ConfigManager.Analytics.GetCommonTrackingEvent(DorveRo.Analytics.TrackingCommon.Error_ConnectionErrorBegin));
    }

    private void OnNetworkRestored()
    {
        UniversalAnalyticsManager.Instance.LogEventWithParameters(ConfigManager.Analytics.GetCommonTrackingEvent(DorveRo.Analytics.TrackingCommon.Error_ConnectionErrorEnd), new Dictionary<string,string>()
        {
            {"v", AnalyticsConfig.GetAnalyticsTime(Time.realtimeSinceStartup - connectionErrorTimer)}
        });
        DialogManager.GetInstance().DismissDialog();
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        NetworkManager.Instance.OnNetworkError -= OnNetworkError;
        NetworkManager.Instance.OnNetworkRestored -= OnNetworkRestored;
    }

    private void OnNetworkError(Action dismissedCallback)
    {
        // check for nulls this game object can be destroyed at this point
        if (this.gameObject != null)
        {
            // A hidden dialog is reactivated first, because coroutines can only start on an active
            // object.
            if (!this.gameObject.activeSelf)
            {
                this.gameObject.SetActive(true);
            }
            // reset this dialog after a delay of 1 second
            StartCoroutine(coResetDialog());
        }
    }

    public override void OnOk()
    {
        // Taps are ignored while GUI input is disabled.
        if (GuiWidgetManager.GetInstance().IsInputEnabled())
        {
            okButtonComp.SetButtonEnabled(false);
            this.SetMessage(false, "Checking connection...");
            // Recorded so that an error arriving soon after the tap is held back. For example,
            // with a retry at 10.0 and an error at 10.3, OK returns at 11.0.
            retryTime = TimeManager.GetInstance().RealTime;

            if (retryAction != null) retryAction();
        }
    }

    private IEnumerator coResetDialog()
    {
        // Polls each frame on TimeManager's real time until MIN_CHECK_TIME has passed since the
        // last retry.
        while (TimeManager.GetInstance().RealTime - retryTime < MIN_CHECK_TIME)
            yield return null;
        okButtonComp.SetButtonEnabled(true);
        this.SetMessage(false, "Unable to connect to myGarvetra!\n\nCheck your internet connection,\nand tap OK.");
    }

}
