/*
 * Shows a low-funds dialog with two ways out: moving to the MegaLuckyMachine view, or closing and
 * opening the store. Awake wires the button handlers and logs that the dialog was shown, also to
 * Leanplum when it is enabled. Start plays an opening sound, and animating out plays a closing
 * one. OnClose logs a close event before the base dialog closes.
 */
using System.Collections;
using System.Collections.Generic;
using DorveRo.Analytics;
using DorveRo.Segmentation;
using UnityEngine;
using Object = UnityEngine.Object;

public class InsufficientFundsMLMDialog : Dialog
{
    [SerializeField]
    private ScalingButton goToMLMButton;

    [SerializeField]
    private ScalingButton goToStoreButton;

    protected override void Awake()
    {
        base.Awake();

        // There is no null check here, so goToMLMButton must be assigned or Awake throws before
        // the analytics below are logged.
        goToMLMButton.ButtonPressedEvent += OnViewMLMButtonPressed;
        // The store button is optional; without it, the dialog offers only the MegaLuckyMachine
        // route.
        if (null != goToStoreButton)
        {
            goToStoreButton.ButtonPressedEvent += OnViewStoreButtonPressed;
        }

        UniversalAnalyticsManager.Instance.LogEventWithParameters(ConfigManager.Analytics.GetCommonTrackingEvent(TrackingCommon.LowFunds_MLMChips),
            new Dictionary<string, string>
            {
                {Trackables.Parameters.Store3, GameManagerBase.GetInstance().GetGameName()}
            });

        if (SlotsConfig.LEANPLUM_ENABLED)
        {
            LeanplumManager.Instance.Track(LeanplumEventId.LowFunds_MLMChips, new Dictionary<string, object>() {
                { "game", GameManagerBase.GetInstance().GetGameName() }
            });
        }
    }

    protected override void Start()
    {
        SoundManager.GetInstance().PlaySoundEffect("main", SoundList.SFX_HUD_XP_meter_click_open, .5f);
        base.Start();
    }

    private void OnViewMLMButtonPressed(BaseButton button)
    {
        // Disabling the button first keeps repeated taps from logging the click and starting the
        // transition more than once.
        button.SetButtonEnabled(false);

        // Analytics.
        UniversalAnalyticsManager.Instance.LogEventWithParameters(ConfigManager.Analytics.GetCommonTrackingEvent(TrackingCommon.LowFunds_MLMClick),
            new Dictionary<string, string>
            {
                {Trackables.Parameters.Store3, GameManagerBase.GetInstance().GetGameName()}
            });

        ShowMLMView();
    }

    private void OnViewStoreButtonPressed(BaseButton button)
    {
        button.SetButtonEnabled(false);
        // Set before the dismissed callback is registered, because that callback passes this value
        // as the store view source.
        AnalyticsConfig.LastStoreViewSource = "InsufficientFundsMLMDialog";

        // Analytics.
        UniversalAnalyticsManager.Instance.LogEventWithParameters(ConfigManager.Analytics.GetCommonTrackingEvent(TrackingCommon.LowFunds_MLMGoToStore),
            new Dictionary<string, string>
            {
                {Trackables.Parameters.Store3, GameManagerBase.GetInstance().GetGameName()}
            });

        // The store is opened from the dismissed callback rather than directly, so it follows this
        // dialog's close.
        SetDismissedCallback(delegate
        {
            ChipMeter.DisplayStoreDialog(AnalyticsConfig.LastStoreViewSource);
        });
        OnClose();
    }

    private void ShowMLMView()
    {
        EventManager.OnTransitionToMegaLuckyMachine("MegaLuckyMachine", ViewTransition.Type.MEGALUCKYMACHINE);
    }

    /// <summary>
    /// The store button ends here too, so that path logs both its go-to-store event and this close
    /// event.
    /// </summary>
    public override void OnClose(bool forceIfInputDisabled = false)
    {
        // Analytics.
        UniversalAnalyticsManager.Instance.LogEventWithParameters(ConfigManager.Analytics.GetCommonTrackingEvent(TrackingCommon.LowFunds_MLMClose),
            new Dictionary<string, string>
            {
                {Trackables.Parameters.Store3, GameManagerBase.GetInstance().GetGameName()}
            });
        base.OnClose(forceIfInputDisabled);
    }

    protected override IEnumerator coAnimateOut()
    {
        SoundManager.GetInstance().PlaySoundEffect("main", SoundList.SFX_message_click_vanish_generic_V2_flourish, .5f);
        // Yielding on the base coroutine makes this one finish only after the base out-animation
        // does.
        yield return StartCoroutine(base.coAnimateOut());
    }
}
