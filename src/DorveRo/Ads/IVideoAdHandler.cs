/*
 * Contract for loading and opening rewarded video ads, reporting each load result through a bool
 * event and a loaded flag.
 */
using System;

namespace DorveRo.Ads
{
    public interface IVideoAdHandler
    {
        event Action<bool> VideoAdHasLoaded;
        String Vendor { get; }
        bool VideoAdLoaded { get; }
        void LoadVideoAd();
        void OpenRewardedVideoAd();
        void ToggleVideoAdLoaded();
    }
}
