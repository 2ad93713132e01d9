// Stand-in for the Supersonic (ironSource) rewarded-video SDK. There is no ad network: initRewardedVideo
// succeeds on the next frame and reports a video available; showRewardedVideo "plays" a video of one second
// (opened, started, ended, rewarded with the default placement, closed) and the next one is available again.
// The SDK's callbacks reach the game through SupersonicEvents' static events, as the native side's would.
using System;
using VendorStandIns;

public class Supersonic
{
    private static Supersonic agent;
    private bool rewardedVideoReady;
    private bool playing;

    private Supersonic() { }

    public static Supersonic Agent
    {
        get
        {
            if (agent == null)
                agent = new Supersonic();
            return agent;
        }
    }

    public void start()
    {
        VendorLog.Write("Supersonic", "start");
    }

    public void initRewardedVideo(string appKey, string userId)
    {
        VendorLog.Write("Supersonic", "initRewardedVideo app=" + appKey + " user=" + userId);
        VendorDispatcher.Post(() =>
        {
            rewardedVideoReady = true;
            SupersonicEvents.Raise(SupersonicEvents.onRewardedVideoInitSuccessEvent);
            SupersonicEvents.RaiseAvailability(true);
        });
    }

    public void showRewardedVideo()
    {
        if (!rewardedVideoReady || playing)
        {
            VendorLog.Write("Supersonic", "showRewardedVideo: no video available");
            return;
        }
        playing = true;
        VendorLog.Record("Supersonic", "rewarded video shown");
        VendorDispatcher.Post(() =>
        {
            SupersonicEvents.RaiseAvailability(false);
            SupersonicEvents.Raise(SupersonicEvents.onRewardedVideoAdOpenedEvent);
            SupersonicEvents.Raise(SupersonicEvents.onVideoStartEvent);
        });
        VendorDispatcher.Post(() =>
        {
            SupersonicEvents.Raise(SupersonicEvents.onVideoEndEvent);
            if (SupersonicEvents.onRewardedVideoAdRewardedEvent != null)
                SupersonicEvents.onRewardedVideoAdRewardedEvent(new SupersonicPlacement("DefaultRewardedVideo", "Virtual Item", 1));
            SupersonicEvents.Raise(SupersonicEvents.onRewardedVideoAdClosedEvent);
            playing = false;
            SupersonicEvents.RaiseAvailability(true);
        }, 1f);
    }
}

/// <summary>The SDK's event component; its static events carry the SDK's callbacks.</summary>
public class SupersonicEvents : UnityEngine.MonoBehaviour
{
    public static Action onRewardedVideoInitSuccessEvent;
    public static Action<SupersonicError> onRewardedVideoInitFailEvent;
    public static Action onRewardedVideoAdOpenedEvent;
    public static Action<SupersonicPlacement> onRewardedVideoAdRewardedEvent;
    public static Action onRewardedVideoAdClosedEvent;
    public static Action<bool> onVideoAvailabilityChangedEvent;
    public static Action onVideoStartEvent;
    public static Action onVideoEndEvent;

    internal static void Raise(Action handler)
    {
        if (handler != null)
            handler();
    }

    internal static void RaiseAvailability(bool available)
    {
        if (onVideoAvailabilityChangedEvent != null)
            onVideoAvailabilityChangedEvent(available);
    }
}

public class SupersonicError
{
    private readonly int code;
    private readonly string description;

    public SupersonicError(int errorCode, string errorDescription)
    {
        code = errorCode;
        description = errorDescription;
    }

    public int getErrorCode() { return code; }
    public int getCode() { return code; }
    public string getDescription() { return description; }

    public override string ToString()
    {
        return code + " : " + description;
    }
}

/// <summary>
/// This stub has no getters, so a reward handler can read the placement name, reward name and
/// amount only through ToString. The SDK's placement offers getPlacementName, getRewardName and
/// getRewardAmount.
/// </summary>
public class SupersonicPlacement
{
    private readonly string placementName;
    private readonly string rewardName;
    private readonly int rewardAmount;

    public SupersonicPlacement(string placementName, string rewardName, int rewardAmount)
    {
        this.placementName = placementName;
        this.rewardName = rewardName;
        this.rewardAmount = rewardAmount;
    }

    public override string ToString()
    {
        return placementName + " : " + rewardName + " : " + rewardAmount;
    }
}
