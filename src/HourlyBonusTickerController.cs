/*
 * Drives an hourly-bonus widget that shows a countdown with a chip stack sliding toward its
 * origin, or a collect button with a pinwheel effect once the bonus is ready. OnResetCollectButton
 * reads the seconds remaining from TimedBonusManager and either calls ReadyToAward or starts the
 * TickDown coroutine, which refreshes the readout each second and calls ReadyToAward when time
 * runs out. EnableCollect swaps the button, the not-ready button and the readout, and sets the
 * canAward flag that Update polls. OnCollect throttles taps, asks the server to collect, then
 * restarts the countdown and logs analytics on success, or restores the collect button on failure.
 */
using UnityEngine;

using System;
using System.Collections;
using System.Collections.Generic;

using DorveRo.Ads;
using DorveRo.Analytics;
using DorveRo.Network.Models;
using DorveRo.Segmentation;
using DorveRo.Social;

using Facebook.Unity;

public class HourlyBonusTickerController : MonoBehaviour
{
    public GameObject chipStack;
    public GameObject collectButton;
    public GameObject notReadyButton;
    
    protected GameObject timeReadout;
    protected tk2dTextMesh hoursText;
    protected tk2dTextMesh minutesText;
    protected tk2dTextMesh secondsText;

    protected float chipStackOriginY;
    protected GameObject pinwheelEffect;
    protected bool started = false;
    /// <summary>
    /// Backing field for the virtual canAward property, so subclasses can replace the storage while
    /// EnableCollect and CanAwardBonus keep working.
    /// </summary>
    protected bool _canAward = false;
    /// <summary>
    /// Denominator for the chip stack offset; the success callback in OnCollect replaces it with
    /// the minutes remaining at collect time.
    /// </summary>
    protected float maxCollectTimeInMinutes = 240f;
    /// <summary>
    /// Starts at -100 so the first OnCollect always passes the 8 second throttle, since Time.time
    /// minus -100 is at least 100.
    /// </summary>
    protected float lastCollectTime = -100f;

    protected virtual bool canAward {
        get { return _canAward; }
        set { _canAward = value; }
    }
    
    // Use this for initialization
    protected virtual void Start()
    {
        timeReadout = transform.FindChild("TimeReadout").gameObject;
        hoursText = timeReadout.transform.FindChild("HoursText").GetComponent<tk2dTextMesh>();
        minutesText = timeReadout.transform.FindChild("MinutesText").GetComponent<tk2dTextMesh>();
        secondsText = timeReadout.transform.FindChild("SecondsText").GetComponent<tk2dTextMesh>();

        // Captured before any ResetChipStacks call moves the stack; every offset in
        // GetChipPosition is measured from this value.
        chipStackOriginY = chipStack.transform.localPosition.y;
        
        // Login and logout also refresh the button; OnDestroy removes both handlers so the manager
        // does not call into a destroyed object.
        OnResetCollectButton();
        FacebookManager.Instance.OnLogin += OnResetCollectButton;
        FacebookManager.Instance.OnLogout += OnResetCollectButton;

        // OnEnable runs before Start on the first activation, so this flag keeps it from
        // refreshing before the text meshes are found.
        started = true;
    }

    private void OnDestroy()
    {
        FacebookManager.Instance.OnLogin -= OnResetCollectButton;
        FacebookManager.Instance.OnLogout -= OnResetCollectButton;
    }

    protected virtual void Update()
    {
        if (pinwheelEffect != null) {
            // Moves the effect and its children to layer 16 while it sits above world y 20 and to
            // layer 1 otherwise, checking first to avoid re-walking the hierarchy every frame.
            if (pinwheelEffect.transform.position.y > 20) {
                if (pinwheelEffect.layer != 16) {
                    CameraUtils.SetLayerRecursively(pinwheelEffect, 16);
                }
            } else {
                if (pinwheelEffect.layer != 1) {
                    CameraUtils.SetLayerRecursively(pinwheelEffect, 1);
                }
            }
        }
        
        // Check if TimedBonus has been canceled to allow the button to be clicked again
        if (CanAwardBonus())
        {
            EnableCollect(true);
        }
    }

    private void OnResetCollectButton()
    {
        OnResetCollectButton(true);
    }
    
    private void OnResetCollectButton(bool playRewardSound)
    {
        // Stops any running countdown so a refresh never leaves two TickDown loops; the string
        // form matches because TickDown is always started by name.
        StopCoroutine("TickDown");
        
        // Only a negative value counts as ready; exactly zero starts TickDown, whose loop is
        // skipped, so ReadyToAward is still reached on the next step.
        if (TimedBonusManager.GetInstance().SecondsToHourlyBonus() < 0)
        {
            ReadyToAward(playRewardSound);
        }
        else
        {
            EnableCollect(false);
            // A coroutine cannot start on an inactive object; OnEnable calls back here when the
            // widget is shown again.
            if (gameObject.activeSelf)
                StartCoroutine("TickDown");
        }
    }
        
    private void OnEnable()
    {
        if (started)
            OnResetCollectButton(false);
    }

    protected virtual void ResetChipStacks(int minutes) {
        chipStack.transform.localPosition = GetChipPosition(minutes, 0);
    }

    private Vector3 GetChipPosition(int minutes, int stack) {
        if (stack == 1) minutes += 5;

        // Offset grows with remaining time: with a 240 minute maximum and 120 minutes left,
        // (int)(0.5 × 175) = 87 units below the origin. Stack 1 is treated as 5 minutes later.
        int diff = (int)(minutes / maxCollectTimeInMinutes * 175f);
        return new Vector3(chipStack.transform.localPosition.x, chipStackOriginY - diff, chipStack.transform.localPosition.z);
    }

    IEnumerator TickDown()
    {
        float timeleft = TimedBonusManager.GetInstance().SecondsToHourlyBonus();
        int timeLeftInMinutes = Mathf.Max(Mathf.FloorToInt(timeleft / 60f), 0);
        int minutes = Mathf.Max(Mathf.FloorToInt(timeleft / 60f) % 60, 0);

        ResetChipStacks(timeLeftInMinutes);
        
        while (timeleft > 0)
        {
            // Time is re-read from the manager every pass rather than decremented, so the display
            // never drifts from the manager's clock.
            timeleft = TimedBonusManager.GetInstance().SecondsToHourlyBonus();
            timeLeftInMinutes = Mathf.Max(Mathf.FloorToInt(timeleft / 60f), 0);
            
            int hours = Mathf.Max(Mathf.FloorToInt(timeleft / 3600), 0);
            minutes = Mathf.Max(Mathf.FloorToInt(timeleft / 60f) % 60, 0);
            // For 3725 seconds: hours 1, minutes 62 % 60 = 2, seconds 3725 − 3600 − 120 = 5, shown
            // as 01, 02, 05.
            int seconds = Mathf.Max(Mathf.FloorToInt(timeleft - (hours * 3600) - (minutes * 60)), 0);
            
            // Each tick moves the stack by a fraction of the remaining distance, Time.deltaTime ×
            // 10, rather than snapping it to the target.
            chipStack.transform.localPosition = Vector3.Lerp(chipStack.transform.localPosition, GetChipPosition(timeLeftInMinutes, 0), Time.deltaTime * 10);

            tk2dTextMeshUtils.SetText(hoursText, (hours < 10 ? "0" : string.Empty) + hours);
            tk2dTextMeshUtils.SetText(minutesText, (minutes < 10 ? "0" : string.Empty) + minutes);
            tk2dTextMeshUtils.SetText(secondsText, (seconds < 10 ? "0" : string.Empty) + seconds);
            
            yield return new WaitForSeconds(1f);
        }
        
        ReadyToAward(true);
    }
    
    protected virtual void EnableCollect(bool enable)
    {
        timeReadout.SetActive(!enable);
        
        // Updates the button's enabled state only while it is still active, before SetActive below
        // changes that.
        if (collectButton.gameObject.activeSelf)
            collectButton.GetComponent<ScalingButton>().SetButtonEnabled(enable);
        
        collectButton.SetActive(enable);
        notReadyButton.SetActive(!enable);

        canAward = enable;
    }
    
    public virtual void ReadyToAward(bool playRewardSound)
    {
        EnableCollect(true);

        if (pinwheelEffect == null) {
            // The effect is built once and reused; OnCollect destroys it and clears the reference
            // so the next ready state rebuilds it.
            pinwheelEffect = new GameObject("pinwheelEffect");
            pinwheelEffect.transform.parent = collectButton.transform;
            pinwheelEffect.transform.localPosition = Vector3.zero;

            EffectsManager.GetInstance().CreateAndAttachEffects("Bundles/main/prefabs/widgets/HourlyBonusEffect", pinwheelEffect, Vector3.zero);
        }
        
        if (playRewardSound)
        {
            SoundManager.GetInstance().PlaySoundEffect("main", SoundList.SFX_hourly_bonus_shimmer_loop);
        }

        // Disallow ad until timed bonus is collected
        UniversalAdManager.Instance.VideoAdAllowed = false;
    }

    public bool CanAwardBonus()
    {
        return canAward;
    }
    
    public virtual void OnCollect() {
        // The button is disabled even when the tap is throttled below, so a quick second tap
        // leaves it disabled.
        collectButton.GetComponent<ScalingButton>().ChangeState(BaseButton.ButtonStateEnum.Disabled, true, true);

        float deltaTime = Time.time - lastCollectTime;
        if (deltaTime < 8f) {
            return;
        }
        lastCollectTime = Time.time;

        UnityEngine.Object.Destroy(pinwheelEffect);
        pinwheelEffect = null;

        // Cleared before the request so Update stops re-enabling the button while the server call
        // is pending.
        canAward = false;

        DotNetMobileServer.GetInstance().HourlyBonus_Collect
        (
            response =>
            {
                TriggerCommonDtoEvents.TriggerAllEvents(response.Common);

                EnableCollect(false);

                // Remaining time at collect becomes the maximum, so the stack starts a full 175
                // units below its origin and rises back as the timer runs down.
                maxCollectTimeInMinutes = Mathf.Max(Mathf.FloorToInt(TimedBonusManager.GetInstance().SecondsToHourlyBonus() / 60f), 0);
                StartCoroutine("TickDown");

                FB.LogAppEvent("HourlyBonus");

                // Chips and tokens are logged as separate events, each tagged by its currency and
                // amount, and only when that amount is positive.
                if (response.CreditsCollected > 0)
                {
                    UniversalAnalyticsManager.Instance.LogEventWithParameters(ConfigManager.Analytics.GetCommonTrackingEvent(TrackingCommon.HourlyBonus_Collect), new Dictionary<string, string>()
                    {
                        { "st3", "chips" },
                        { "v", response.CreditsCollected.ToString()}
                    }, null);

                    if (SlotsConfig.LEANPLUM_ENABLED)
                    {
                        // Track Leanplum amount of chips collected
                        LeanplumManager.Instance.Track(LeanplumEventId.HourlyBonus_Collect, new Dictionary<string, object>()
                        {
                            { "chips", response.CreditsCollected }
                        });
                    }
                }

                if (response.PremiumCollected > 0)
                {
                    UniversalAnalyticsManager.Instance.LogEventWithParameters(ConfigManager.Analytics.GetCommonTrackingEvent(TrackingCommon.HourlyBonus_Collect), new Dictionary<string, string>()
                    {
                        { "st3", "tokens" },
                        { "v", response.PremiumCollected.ToString()}
                    }, null);

                    if (SlotsConfig.LEANPLUM_ENABLED)
                    {
                        // Track Leanplum amount of tokens collected
                        LeanplumManager.Instance.Track(LeanplumEventId.HourlyBonus_Collect, new Dictionary<string, object>()
                        {
                            { "tokens", response.PremiumCollected }
                        });
                    }
                }

                // Tracking only runs on first time 
                if (PlayerPrefs.GetInt("FirstHourlyBonusCollected") == 0)
                {
                    // PlayerPrefs persists across sessions, so this event is logged once per
                    // installation.
                    PlayerPrefs.SetInt("FirstHourlyBonusCollected", 1);
                    PlayerPrefs.Save();

                    UniversalAnalyticsManager.Instance.LogEvent(ConfigManager.Analytics.GetCommonTrackingEvent(TrackingCommon.Adjust_FirstHourlyBonusCollect));
                }

                // The flag is true whenever tokens were collected and then picks which text to
                // show: 3 tokens shows the token text after 2 seconds, and 0 tokens shows the chip
                // text after 1 second.
                var didRatingDialogShow = false;
                if (response.PremiumCollected > 0)
                {
                    didRatingDialogShow = true;
                }

                // Add tokens particle effect
                EffectsManager.GetInstance().CreateHourlyTokenDoobers((int)response.PremiumCollected, collectButton.transform.position);

                if (!didRatingDialogShow)
                {
                    // Add chips text particle effect
                    var delay = 1f;
                    EffectsManager.GetInstance().ShowHourlyBonusChipText((int)response.CreditsCollected, true, delay);
                }
                else
                {
                    // Add tokens text particle effect
                    var delay = 2.0f;
                    EffectsManager.GetInstance().ShowHourlyBonusTokenText((int)response.PremiumCollected, true, delay);
                }
                
                // Both checks run as coroutines on this component after a 3 second delay, so they
                // stop if this object is destroyed.
                StartCoroutine(RatingManager.GetInstance().Check2ShowRatingDialog(RatingManager.WinningEnum.HourlyBonus, 3f));

                // Allow video ads again
                StartCoroutine(UniversalAdManager.Instance.Check2AllowVideoAd(3.0f));
            },
            () =>
            {
                PSLog.LogWarning("Server messaging failure to Collect HourlyBonus");
                // Restores the collect button so the player can retry after a failed request.
                EnableCollect(true);
            }
        );
    }
}
