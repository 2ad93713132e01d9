using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using UnityEngine;

namespace DorveRo.Ads
{
    /// <summary>
    /// Rewarded video ads: picks the vendor from the lite config, loads and opens its video, and
    /// collects the chips from the server once the player has watched it. A video is offered only
    /// while the server allows the player video ads, the video bonus timer has run out, no timed
    /// bonus is waiting, and the daily caps of the config are not reached.
    /// </summary>
    public class UniversalAdManager : Singleton<UniversalAdManager>
    {
        /// <summary>
        /// Raised with the chips awarded for a watched video.
        /// </summary>
        public event Action<int> OnChipsClaimed = delegate { };

        /// <summary>
        /// Raised when CanShowVideoAd changes.
        /// </summary>
        public event Action OnVideoAdStatusChanged = delegate { };

        private string appVersion;
        private IAdBonusServer adBonusServer;
        private VideoAdConfig config;
        private readonly List<IVideoAdHandler> handlers = new List<IVideoAdHandler>();
        private IVideoAdHandler activeHandler;

        private bool userCanHaveVideoAd;
        private bool videoAdAvailable;
        private bool videoAdAllowed = true;
        private bool claiming;
        private bool lastReadyStatus;

        private TimeSpan serverTimeDelta = TimeSpan.Zero;
        private DateTime countedDay = DateTime.MinValue;
        private int videosToday;
        private readonly Dictionary<string, int> videosTodayByVendor = new Dictionary<string, int>();

        /// <summary>
        /// Chips awarded for a video at the player's level.
        /// </summary>
        public int RewardingChipAmount { get; private set; }

        /// <summary>
        /// Name of the vendor whose video is offered; empty before one is picked.
        /// </summary>
        public string ActiveVendorName
        {
            get { return this.activeHandler != null ? this.activeHandler.Vendor : string.Empty; }
        }

        /// <summary>
        /// Set when the video bonus timer has run out; cleared once the bonus is collected.
        /// </summary>
        public bool VideoAdAvailable
        {
            get { return this.videoAdAvailable; }
            set
            {
                this.videoAdAvailable = value;
                this.RefreshVideoReadyStatus();
            }
        }

        /// <summary>
        /// Cleared while a timed bonus waits to be collected.
        /// </summary>
        public bool VideoAdAllowed
        {
            get { return this.videoAdAllowed; }
            set
            {
                this.videoAdAllowed = value;
                this.RefreshVideoReadyStatus();
            }
        }

        public void Initialize(string appVersion, IAdBonusServer adBonusServer)
        {
            this.appVersion = appVersion;
            this.adBonusServer = adBonusServer;

            if (this.handlers.Count == 0)
            {
                SupersonicHandler supersonic = (SupersonicHandler)Singleton<IVideoAdHandler, SupersonicHandler>.Instance;
                supersonic.Initialize();
                this.handlers.Add(supersonic);

                foreach (IVideoAdHandler handler in this.handlers)
                {
                    handler.VideoAdHasLoaded += this.OnVideoAdHasLoaded;
                }
            }

            this.PickVendor();
        }

        /// <summary>
        /// Takes the vendors and caps of the lite config.
        /// </summary>
        public void LoadConfigData(VideoAdConfig config)
        {
            this.config = config;
            this.PickVendor();
            this.RefreshVideoReadyStatus();
        }

        public void SetServerTime(DateTime serverTime)
        {
            this.serverTimeDelta = serverTime.ToUniversalTime() - DateTime.UtcNow;
        }

        public void SetUserCanHaveVideoAd(bool canHaveVideoAd)
        {
            this.userCanHaveVideoAd = canHaveVideoAd;
            this.RefreshVideoReadyStatus();
        }

        public void OnUserLevelUpdate(int level, int creditsAwardedForVideoBonus)
        {
            this.RewardingChipAmount = creditsAwardedForVideoBonus;
        }

        /// <summary>
        /// Leaving a game goes back to the lobby, where the video is offered: have one loaded.
        /// </summary>
        public void OnGameExitEvent(string gameName)
        {
            this.LoadVideoIfAllowed();
        }

        /// <summary>
        /// Lets video ads be offered again after the given seconds.
        /// </summary>
        public IEnumerator Check2AllowVideoAd(float delay)
        {
            yield return new WaitForSeconds(delay);
            this.VideoAdAllowed = true;
        }

        /// <summary>
        /// Has the active vendor load a video when one may be offered and none is loaded.
        /// </summary>
        public void LoadVideoIfAllowed()
        {
            if (this.activeHandler == null || !this.userCanHaveVideoAd || !this.videoAdAllowed || this.IsCapped())
            {
                return;
            }

            if (!this.activeHandler.VideoAdLoaded)
            {
                this.activeHandler.LoadVideoAd();
            }
        }

        public bool CanShowVideoAd()
        {
            return this.activeHandler != null
                && this.activeHandler.VideoAdLoaded
                && this.userCanHaveVideoAd
                && this.videoAdAvailable
                && this.videoAdAllowed
                && !this.claiming
                && !this.IsCapped();
        }

        public void OpenRewardedVideoAd()
        {
            if (this.activeHandler != null)
            {
                this.activeHandler.OpenRewardedVideoAd();
            }
        }

        /// <summary>
        /// The player has watched the video: collects the bonus from the server and counts the video
        /// against the caps.
        /// </summary>
        public void ClaimRewardChips()
        {
            if (this.adBonusServer == null || this.claiming)
            {
                return;
            }

            this.claiming = true;
            this.RefreshVideoReadyStatus();
            int chips = this.RewardingChipAmount;
            string vendor = this.ActiveVendorName;

            this.adBonusServer.VideoBonus_Collect(
                balances =>
                {
                    this.claiming = false;
                    this.CountVideo(vendor);
                    this.VideoAdAvailable = false;
                    this.OnChipsClaimed(chips);
                    this.PickVendor();
                },
                () =>
                {
                    this.claiming = false;
                    Trace.TraceWarning("UniversalAdManager: video bonus collect failed (vendor {0}, app {1})", vendor, this.appVersion);
                    this.RefreshVideoReadyStatus();
                });
        }

        /// <summary>
        /// Works out whether a video can be offered and tells the listeners when that changed.
        /// </summary>
        public void RefreshVideoReadyStatus()
        {
            bool ready = this.CanShowVideoAd();
            if (ready != this.lastReadyStatus)
            {
                this.lastReadyStatus = ready;
                this.OnVideoAdStatusChanged();
            }
        }

        private void OnVideoAdHasLoaded(bool loaded)
        {
            this.RefreshVideoReadyStatus();
        }

        /// <summary>
        /// The vendor with a handler here that is first by the config's priority and still under its
        /// cap today; without a config, the first handler.
        /// </summary>
        private void PickVendor()
        {
            if (this.handlers.Count == 0)
            {
                return;
            }

            this.activeHandler = this.handlers[0];
            if (this.config == null || this.config.Vendors == null)
            {
                return;
            }

            this.StartNewDayIfNeeded();
            foreach (VideoAdVendor vendor in this.config.Vendors.Where(v => v != null).OrderBy(v => v.Priority))
            {
                IVideoAdHandler handler = this.handlers.FirstOrDefault(
                    h => string.Equals(h.Vendor, vendor.Name, StringComparison.OrdinalIgnoreCase));
                int watched;
                this.videosTodayByVendor.TryGetValue(vendor.Name ?? string.Empty, out watched);
                if (handler != null && (vendor.Cap <= 0 || watched < vendor.Cap))
                {
                    this.activeHandler = handler;
                    return;
                }
            }
        }

        private DateTime ServerNow
        {
            get { return DateTime.UtcNow + this.serverTimeDelta; }
        }

        private void StartNewDayIfNeeded()
        {
            DateTime today = this.ServerNow.Date;
            if (today != this.countedDay)
            {
                this.countedDay = today;
                this.videosToday = 0;
                this.videosTodayByVendor.Clear();
            }
        }

        private void CountVideo(string vendor)
        {
            this.StartNewDayIfNeeded();
            this.videosToday++;
            int watched;
            this.videosTodayByVendor.TryGetValue(vendor, out watched);
            this.videosTodayByVendor[vendor] = watched + 1;
        }

        private bool IsCapped()
        {
            if (this.config == null)
            {
                return false;
            }

            this.StartNewDayIfNeeded();
            if (this.config.TotalDailyCap > 0 && this.videosToday >= this.config.TotalDailyCap)
            {
                return true;
            }

            VideoAdVendor vendor = this.config.Vendors == null ? null : this.config.Vendors.FirstOrDefault(
                v => v != null && string.Equals(v.Name, this.ActiveVendorName, StringComparison.OrdinalIgnoreCase));
            int watched;
            this.videosTodayByVendor.TryGetValue(this.ActiveVendorName, out watched);
            return vendor != null && vendor.Cap > 0 && watched >= vendor.Cap;
        }
    }
}
