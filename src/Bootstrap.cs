using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using Newtonsoft.Json;
using DorveRo.Network;
using DorveRo.Network.Models;
using DorveRo.MyVegas.Mobile.Network.Models;
using DorveRo.Kinesis;
using DorveRo.Analytics;
using DorveRo.Ads;
using DorveRo.Social;
using DorveRo.CacheDataManager;
using DorveRo.Helpshift;

using DorveRo.LiteConfig;
using DorveRo.Segmentation;
using DorveRo.NativeBridge;

public class Bootstrap : MonoBehaviour {
    private const String SERVER_TIME_DELTA = "SERVER_TIME_DELTA";
    private bool isStartupDone = false;
    public static Bootstrap Instance;
    private bool serverTimeReceived;
    private String _targetGameName;
    private SubViewController _targetSubView;

    private void Awake() {
        Instance = this;
        DebugTiming.stopwatch.Start();
    }

    private void Start() {
    
#if USE_HOCKEY_APP && !UNITY_EDITOR
        HockeyAppSettings.CreateHockeyAppInterface();
#endif

        DorveRo.Helpshift.Singleton<IHelpshift, HelpshiftManager>.CreateInstance();

        System.Diagnostics.Trace.Listeners.Add(new DorveRo.UnityTraceListener.UnityTracer() {
            OnTraceError = delegate(string message) 
            {
                PSLog.LogError(message);
            },
            OnTraceWarning = delegate(string message) 
            {
                PSLog.LogWarning(message);
            },
            OnTraceInformation = delegate(string message) 
            {
                PSLog.Log(message);
            },
            OnTraceCategory = delegate(string category, string message) 
            {
                if (category.StartsWith("analytics/"))
                {
                    try
                    {
                        CommonTrackingEvent trackingEvent = ConfigManager.Analytics.GetCommonTrackingEvent((TrackingCommon)Enum.Parse(typeof(TrackingCommon), category.Substring("analytics/".Length)));
                        DorveRo.Analytics.Singleton<UniversalAnalyticsManager>.Instance.LogEvent(trackingEvent, message);
                    }
                    catch (Exception)
                    {
                        PSLog.LogError("Attempting to Log a non-existant event! category: " + category);
                    }
                }
            }
        });

        UniversalAnalyticsManager universalAnalyticsManager = DorveRo.Analytics.Singleton<UniversalAnalyticsManager>.Instance;
        universalAnalyticsManager.Init(NativeBridgeManager.AppVersion(), true, 
            ConfigManager.Config.OTHERLEVELS_ENABLED, 
            ConfigManager.Config.KONTAGENT_ENABLED ? KontagentApiKey : null,
            ConfigManager.Config.ADJUST_ENABLED ? AdjustAppToken : null,
            ConfigManager.Config.AdjustTokens,
            delegate(System.Object obj) {
                return JSONWrapper.Serialize(obj, JSONWrapper.JSONLibrary.MiniJSON);
            });
        universalAnalyticsManager.Kontagent_SetParam("session_count", PlayerPrefs.GetInt("SessionCount").ToString());

        // Session and basic Kontagent params
        universalAnalyticsManager.Kontagent_SetParam("session_id", "none");
        universalAnalyticsManager.Kontagent_SetParam("mv_id", "none");
        universalAnalyticsManager.Kontagent_SetParam("fb_id", (DorveRo.Social.Singleton<IFacebookManager, FacebookManager>.Instance.CurrentUser != null && !string.IsNullOrEmpty(DorveRo.Social.Singleton<IFacebookManager, FacebookManager>.Instance.CurrentUser.UserId.ToString())) ? DorveRo.Social.Singleton<IFacebookManager, FacebookManager>.Instance.CurrentUser.UserId.ToString() : "none");
        universalAnalyticsManager.Kontagent_SetParam("ftue", PlayerPrefs.GetString("FTUE", "unknown"));

        universalAnalyticsManager.Kontagent_SetParam("app_version", NativeBridgeManager.AppVersion());
        universalAnalyticsManager.SetDebugParam("client_type", Device.IsRunningOnTablet() ? "tablet" : "phone");

        String appVersion = NativeBridgeManager.AppVersion() + "." +  NativeBridgeManager.AppBuildNumber();
        IKinesis kinesis = KinesisManager.Instance;
        kinesis.Initialize(ConfigManager.Config.CognitoIdentityPoolId, ConfigManager.Config.FirehoseDeliveryStreamId, ConfigManager.Config.CognitoRegion, ConfigManager.Config.FirehoseRegion, gameObject);
        kinesis.AddStaticParameter("app", "mykonami");
        kinesis.AddStaticParameter("clientVersion", appVersion);
        kinesis.AddStaticParameter("platform", AnalyticsPlatform);
        kinesis.AddStaticParameter("runtime", Application.platform.ToString());
        kinesis.AddStaticParameter("deviceType", SystemInfo.deviceType);
        kinesis.AddStaticParameter("deviceModel", SystemInfo.deviceModel);
        kinesis.AddStaticParameter("deviceId", SystemInfo.deviceUniqueIdentifier);
        kinesis.AddStaticParameter("environment", ConfigManager.Network.GetEnvironment());
        kinesis.AddStaticParameter("client_type", Device.IsRunningOnTablet() ? "tablet" : "phone");
        kinesis.AddDynamicParameter("facebookId", () => DorveRo.Social.Singleton<IFacebookManager, FacebookManager>.Instance.CurrentUser != null ? DorveRo.Social.Singleton<IFacebookManager, FacebookManager>.Instance.CurrentUser.UserId : 0L);
        kinesis.AddDynamicParameter("timestamp", () => (ulong)ServerTime.Subtract(new DateTime(1970, 1, 1)).TotalMilliseconds);
        kinesis.AddDynamicParameter("sessionCount", () => PlayerPrefs.GetInt("SessionCount", 0));

        StartCoroutine(KinesisManager.Instance.SendRecords(60));

        // wake up network layer just in case
        DotNetMobileServer.GetInstance();
        NetworkEventHandler.GetInstance();

        INetworkManager networkManager = DorveRo.Network.Singleton<INetworkManager, NetworkManager>.Instance;
        networkManager.OnGetServerTime += OnGetServerTime;
        networkManager.ClientVersion = appVersion;
        networkManager.RootUrl = ConfigManager.Network.GetBaseUrl();

        IAuthenticationProviderFactory factory = new FacebookAuthenticationProvider();

        AuthenticationProviderFactory.RegisterProvider(factory);

        if (AuthenticationUtils.IsDesktopPlatform)
        {
            Trace.TraceInformation("Race for the Event Register!");

            DorveRo.Social.Singleton<IFacebookManager, FacebookManager>.Instance.OnInitialized += () =>
            {
                Trace.TraceInformation("OnInitialized");
                DorveRo.Social.Singleton<IFacebookManager, FacebookManager>.Instance.OnLogin += Connect;
                DorveRo.Social.Singleton<IFacebookManager, FacebookManager>.Instance.Login();
            };
        }
        else
        {
            DorveRo.Social.Singleton<IFacebookManager, FacebookManager>.Instance.OnLogin += OnFacebookLogin;
            DorveRo.Social.Singleton<IFacebookManager, FacebookManager>.Instance.OnLogout += OnFacebookLogout;

            DorveRo.Social.Singleton<IFacebookManager, FacebookManager>.Instance.OnLoginStart += () =>
            {
                EventManager.OnShowWaitingAlert(true, "Connecting with Facebook", null);
            };

            DorveRo.Social.Singleton<IFacebookManager, FacebookManager>.Instance.OnLoginFailed += ShowFacebookError;

            DorveRo.Social.Singleton<IFacebookManager, FacebookManager>.Instance.OnLoginCancelled += () =>
            {
                EventManager.OnHideWaitingAlert();
            };

            IAuthenticationProviderFactory deviceFactory = new DeviceAuthenticatonProvider();

            AuthenticationProviderFactory.RegisterProvider(deviceFactory);

            Connect();
        }

        DorveRo.Social.Singleton<IFacebookManager, FacebookManager>.Instance.Initialize();
    }

    DateTime ServerTime {
        get { return DateTime.UtcNow + ServerTimeDelta; }
    }
    
    TimeSpan ServerTimeDelta {
        get { return TimeSpan.FromSeconds(PlayerPrefs.GetFloat(SERVER_TIME_DELTA)); }
        set { PlayerPrefs.SetFloat(SERVER_TIME_DELTA, (float)value.TotalSeconds); }
    }

    void OnGetServerTime(DateTime serverTime) {
        if (!serverTimeReceived) {
            ServerTimeDelta = serverTime.ToUniversalTime() - DateTime.UtcNow;
            serverTimeReceived = true;
            
        }

        DorveRo.Ads.Singleton<UniversalAdManager>.Instance.SetServerTime(serverTime);
        TimedBonusManager.GetInstance().SetServerTime(serverTime);

        if (SlotsMetaControllers.GetInstance().AdventureController != null)
        {
            System.Diagnostics.Trace.TraceInformation("SETTING SERVER TIME ON ADVENTURE CONTROLLER");
            SlotsMetaControllers.GetInstance().AdventureController.SetServerTime(serverTime);
        }
        else
        {
            System.Diagnostics.Trace.TraceInformation("SETTING SERVER TIME ON META CONTROLLER FOR ADVENTURE CONSUMPTION");
            SlotsMetaControllers.GetInstance().ServerTime = serverTime;
        }

        if (MetaControllers.GetInstance().ControllersInitialized && MetaControllers.GetInstance().BingoCtrl.Server != null)
        {
            MetaControllers.GetInstance().BingoCtrl.Server.SetServerDeltaTime(serverTime);
        }
        
    }

    private void OnApplicationFocus(bool focus) {
        if(!focus) {
            serverTimeReceived = false;
        }
    }

    private void OnStartupComplete(StartUpInfo startupInfo) {
        if (!isStartupDone) {
            InitializeOnce(startupInfo);
            isStartupDone = true;
        }
        EventManager.OnAccountAuthenticated();
        Initialize(startupInfo);
    }

    public void StartUp(Action onSuccess, Action onFail)
    {
        DorveRo.Network.Singleton<INetworkManager, NetworkManager>.Instance.StartUp<StartUpInfo>((startup) =>
        {
            onSuccess();
        }, onFail);
    }

    public void Reconnect(Action<StartUpInfo> onComplete = null) 
    {        
        Action<StartUpInfo> startupCallback = (si) => 
        {
            OnStartupComplete(si);

            if(onComplete != null) 
            {
                onComplete(si);
            }

            var topNavController = TopNavController.instance;
            if (topNavController) {
                topNavController.ResetMeters();
            }
        };
        
        INetworkManager networkManager = DorveRo.Network.Singleton<INetworkManager, NetworkManager>.Instance;
        networkManager.Connect<StartUpInfo>(DotNetMobileServer.GetInstance().InitializeDynamicEndpointControllers, startupCallback, ConnectionType.Reconnect);
    }
    
    private void Connect()
    {
        Trace.TraceInformation("CONNECT");
        DorveRo.Social.Singleton<IFacebookManager, FacebookManager>.Instance.OnLogin -= Connect;
        INetworkManager networkManager = DorveRo.Network.Singleton<INetworkManager, NetworkManager>.Instance;
        networkManager.Connect<StartUpInfo>(DotNetMobileServer.GetInstance().InitializeDynamicEndpointControllers, OnStartupComplete, ConnectionType.Connect);
    }

    private void InitializeOnce(StartUpInfo startupInfo) {
        if (SlotsConfig.LEANPLUM_ENABLED) {
            InitializeLeanplum(startupInfo);
        }
        
        SlotsTutorialManager.GetInstance();

        // pull down the manifest
        String assetRootUrl = startupInfo.AssetRootUrl.ToString();
        if(!assetRootUrl.EndsWith("/")) {
            assetRootUrl += "/";
        }
        String assetManifestUrl = startupInfo.AssetManifestUrl == null ? null : startupInfo.AssetManifestUrl.ToString();
        StartCoroutine(LoadAssetManifest(startupInfo, assetRootUrl, assetManifestUrl));

        String liteConfigVersionUrl = assetRootUrl + "myVEGAS_Garvetra_Mobile/manifest/version.txt";
        String liteConfigMetaUrl = assetRootUrl + "myVEGAS_Garvetra_Mobile/liteConfig/{0}/config.bin";
        String liteConfigContentUrl = assetRootUrl + "myVEGAS_Garvetra_Mobile/liteConfig/content/";

        LiteConfigAdapter.Instance.OnConfigInit += (datamodel) => OnConfigInit(datamodel, startupInfo.ExperienceMultiplierUntil, startupInfo);
        LiteConfigAdapter.Instance.Initialize(liteConfigVersionUrl, liteConfigMetaUrl, liteConfigContentUrl, TimeSpan.FromMinutes(5));

        DorveRo.Ads.Singleton<UniversalAdManager>.Instance.Initialize(NativeBridgeManager.AppVersion(), DotNetMobileServer.GetInstance());
        DorveRo.Ads.Singleton<UniversalAdManager>.Instance.OnChipsClaimed += delegate(int chips) 
        {
            EffectsManager.GetInstance().CreateBonusCelebration(chips, "YOU GOT", "CHIPS", "CONGRATULATIONS");
            // make it show up in top nav meter
            PlayerProgressManager.GetInstance().UpdateBalances(chips, 0, 0, 0);
        };

        EventManager.OnRefreshServerProducts();

        EventManager.OnLoyaltyAccumulator(startupInfo.Common.LoyaltyAccumulator, startupInfo.Common.IsLoyaltyAvailable);

        try {
            NotificationManager.GetInstance().Init();
        } catch (Exception e) {
            Trace.TraceError("Unable to initialize notifications: {0}", e);
        }
        
        // rest is done in OnConfigInit, which is asynchronous
        EventManager.UpdatedUserLevel += delegate(int level) 
        {
            DorveRo.Ads.Singleton<UniversalAdManager>.Instance.OnUserLevelUpdate(level, (int)PlayerProgressManager.GetInstance().levelInfo.CreditsAwardedForVideoBonus);
            DorveRo.Analytics.Singleton<UniversalAnalyticsManager>.Instance.SetCommonParam("l", PlayerProgressManager.GetInstance().currentLevel.ToString());
        };

        EventManager.GameExit += DorveRo.Ads.Singleton<UniversalAdManager>.Instance.OnGameExitEvent; // For Rate And Other Dialogs
        EventManager.SubViewLoaded += delegate(SubViewController subView) 
        {
            if (subView.GetSubviewName() == "Home")
                DorveRo.Ads.Singleton<UniversalAdManager>.Instance.LoadVideoIfAllowed();

            EventManager.OnViewChangeComplete();
        };
    }

    private void OnConfigInit(GarvetraDataModel datamodel, DateTime? experienceMultiplierUntil, StartUpInfo startupInfo) {
        // check min version
        if (Application.platform == RuntimePlatform.IPhonePlayer) {
            if(VersionUtility.IsUpgradeRequired(NativeBridgeManager.AppVersion(), datamodel.IOSMinVersion)) {
                NetworkEventHandler.GetInstance().ShowUpgradeRequired();
                return;
            }

            // set ad config
            LoadAdConfig(datamodel.IOSAdConfig);
        } else if (Application.platform == RuntimePlatform.Android) {
            if(VersionUtility.IsUpgradeRequired(NativeBridgeManager.AppVersion(), datamodel.AndroidMinVersion)) {
                NetworkEventHandler.GetInstance().ShowUpgradeRequired();
                return;
            }
            
            // set ad config
            LoadAdConfig(datamodel.AndroidAdConfig);
        } else {
            if(VersionUtility.IsUpgradeRequired(NativeBridgeManager.AppVersion(), datamodel.AndroidMinVersion)) {
                NetworkEventHandler.GetInstance().ShowUpgradeRequired();
                return;
            }
        }

        DorveRo.Network.Singleton<INetworkManager, NetworkManager>.Instance.LogLoadEvent("AppLoad_PromoAssets");

        // Load Local Notifications
        NotificationManager.GetInstance().InitWithConfig(datamodel);

        Trace.Write("start", "perf/Network/PromoManager");

        if (startupInfo.AdventureStartup != null)
        {
            SlotsMetaControllers metaControllerInstance = SlotsMetaControllers.GetInstance();
            metaControllerInstance.AdventureStartUp = startupInfo.AdventureStartup;
            if (metaControllerInstance.AdventureController != null)
            {
                if (!metaControllerInstance.AdventureController.HasInitialized)
                {
                    metaControllerInstance.AdventureController.StartAdventureTime(metaControllerInstance.AdventureStartUp);
                }
            }
        }

        TriggerCommonDtoEvents.TriggerAllEvents(startupInfo.Common);

        PromoManager promoManager = PromoManager.GetInstance();
        
        if(promoManager != null)
        {
            bool hasInitializedOnce = promoManager.HasInitializedOnce;
            Trace.TraceInformation("Has Initialized Once ?? {0}", hasInitializedOnce);
        }

        if(promoManager != null && promoManager.HasInitializedOnce)
        {
            try 
            {
                Trace.TraceInformation("Updating Promos");
                PromoManager.GetInstance().Init(datamodel, delegate() 
                {
                    Trace.Write("end", "perf/Network/PromoManager");
                    
                    if (AuthenticationUtils.ClientPlatform != PlatformType.FacebookDesktop)
                    {
                        RatingManager.GetInstance().InitWithConfig(datamodel);
                    }


                    CouponManager.GetInstance().InitWithConfig(datamodel);
                    
                    DorveRo.Network.Singleton<SinglePurchasePackController>.Instance.Setup(PlayerProgressManager.GetInstance().promos);

                    DorveRo.Network.Singleton<DoubleXPController>.Instance.Setup(PlayerProgressManager.GetInstance().promos, experienceMultiplierUntil);
                                
                    Func<bool> HasDoubleXP = () => { return DorveRo.Network.Singleton<DoubleXPController>.Instance.State == DoubleXPController.ActiveStates.Disabled; };
                    DorveRo.Network.Singleton<DoubleMLMController>.Instance.Setup(PlayerProgressManager.GetInstance().promos, HasDoubleXP);
                                
                    GameManager.GetInstance().SetupGameCards(PlayerProgressManager.GetInstance().promos, datamodel);

                    DorveRo.Network.Singleton<INetworkManager, NetworkManager>.Instance.LogLoadEvent("AppLoad_PromoData");

                    ViewManager.GetInstance().GetViewController().TransitionToHome();
                });
            }
            catch(Exception e) 
            {
                Trace.TraceError("Unable to update promo factories: {0}", e);
            }
        }
        else if (promoManager != null)
        {
            bool hasInitializedOnce = promoManager.HasInitializedOnce;
            Trace.TraceInformation("Has Initialized Once ?? {0}", hasInitializedOnce);
        }

        if(promoManager != null && !promoManager.HasInitializedOnce) {

            PromoManager.GetInstance().Init(datamodel, delegate() {
                Trace.Write("end", "perf/Network/PromoManager");
                
                if (AuthenticationUtils.ClientPlatform != PlatformType.FacebookDesktop)
                {
                    RatingManager.GetInstance().InitWithConfig(datamodel);
                }

                CouponManager.GetInstance().InitWithConfig(datamodel);
                
                DorveRo.Network.Singleton<SinglePurchasePackController>.Instance.Setup(PlayerProgressManager.GetInstance().promos);

                DorveRo.Network.Singleton<DoubleXPController>.Instance.Setup(PlayerProgressManager.GetInstance().promos, experienceMultiplierUntil);

                Func<bool> HasDoubleXP = () => { return DorveRo.Network.Singleton<DoubleXPController>.Instance.State == DoubleXPController.ActiveStates.Disabled; };
                DorveRo.Network.Singleton<DoubleMLMController>.Instance.Setup(PlayerProgressManager.GetInstance().promos, HasDoubleXP);

                GameManager.GetInstance().SetupGameCards(PlayerProgressManager.GetInstance().promos, datamodel);

                DorveRo.Network.Singleton<INetworkManager, NetworkManager>.Instance.LogLoadEvent("AppLoad_PromoData");

                ViewManager.GetInstance().GetViewController().TransitionToHome();
            });
        }
        else {
            Trace.TraceWarning("PromoManager null ?? {0}", promoManager == null);
        }
                
        try {
            ConfigManager.Config.LoadKeyValues(datamodel);
        } catch(Exception e) {
            Trace.TraceError("Failed to load key/value pairs from liteconfig data model: {0}", e);
        }
    }

    private void LoadAdConfig(DorveRo.LiteConfig.VideoAdConfig adConfig) {
        int length = adConfig.VendorsLength;
        global::VideoAdConfig config = new global::VideoAdConfig {
            TotalDailyCap = adConfig.TotalDailyCap,
            GraceWaitSecs = adConfig.GraceWaitSecs,
            Vendors = new global::VideoAdVendor[length]
        };

        try {
            for (int i = 0; i < length; i++) {
                DorveRo.LiteConfig.VideoAdVendor videoAdVendor = adConfig.GetVendors(i);
                config.Vendors[i] = new global::VideoAdVendor {
                    Name = videoAdVendor.Name,
                    Priority = videoAdVendor.Priority,
                    Weight = videoAdVendor.Weight,
                    Cap = videoAdVendor.Cap
                };
            }

            DorveRo.Ads.Singleton<UniversalAdManager>.Instance.LoadConfigData(config);
        } catch(Exception e) {
            Trace.TraceError("Unable to Initialize Video Ads: {0}", e);
        }
    }

    private IEnumerator LoadAssetManifest(StartUpInfo startupInfo, String assetRootUrl, String assetManifestUrl) {
        Trace.Write("start", "perf/AssetBundles/GetManifest");
        Trace.TraceInformation("Loading CDN bundle manifest: {0}", assetManifestUrl);
        WWW www = new WWW(assetManifestUrl);
        yield return www;
        Trace.Write("end", "perf/AssetBundles/GetManifest");
        // Lets do a disconnect immediately after making the call as we have no use for such long connection.
        // It might timeout because of the download of the Asset manifest
        UnityEngine.Network.Disconnect();

        // Now process the response
        if(www.error != null) {
            Trace.TraceError("Could not find AssetManifest at url[" + assetManifestUrl + "]: " + www.error);
            yield break;
        }

        Trace.Write("start", "perf/AssetBundles/DeserializeManifest");
        AssetManifest assetManifest = Deserialize<AssetManifest>(www.bytes);
        Trace.Write("end", "perf/AssetBundles/DeserializeManifest");

        Trace.Write("start", "perf/AssetBundles/InitDependencies");
        AssetBundleManager.GetInstance().UpdateAssetManifestFromCdn(assetRootUrl, assetManifest);
        // Update the remote load manager
        RemoteLoadManager.GetInstance().UpdateAssetManifestFromCdn(assetRootUrl, assetManifest);
        Trace.Write("end", "perf/AssetBundles/InitDependencies");
    }

    private static T Deserialize<T>(byte[] data) 
    {
        JsonReader reader = new JsonTextReader(new StreamReader(new MemoryStream(data), System.Text.Encoding.UTF8));
        var serializer = new JsonSerializer();

        return serializer.Deserialize<T>(reader);
    }

    private void Initialize(StartUpInfo startupInfo) {
        if (SlotsConfig.LEANPLUM_ENABLED) {
            InitializeLeanplum(startupInfo);
        }
        
        DorveRo.Ads.Singleton<UniversalAdManager>.Instance.SetUserCanHaveVideoAd(startupInfo.CanHaveVideoAd);
        
        // configure these all at once
        TimedBonusManager timedBonusManager = TimedBonusManager.GetInstance();
        timedBonusManager.SetDailyBonus(startupInfo.NextDailyBonusWheelAt);
        timedBonusManager.SetHourlyBonus(startupInfo.NextHourlyBonusCollectAt);
        timedBonusManager.SetVideoAdBonus(startupInfo.NextVideoBonusCollectAt);
        timedBonusManager.SetUnclaimedDailyBonus(startupInfo.HasUnclaimedDailyBonusResult);
        DorveRo.MyVegas.Mobile.Meta.Events.EventController.TriggerEvent(DorveRo.MyVegas.Mobile.Meta.Events.GiftingEvents.giftEnabledFlag, startupInfo.IsPurchaseGiftingEnabled);

        List<IPromo> promos = new List<IPromo>();
        
        foreach (DorveRo.MyVegas.Mobile.Network.Models.Promo promo in startupInfo.Promos) {
            promos.Add(
                new DorveRo.MyVegas.Mobile.Network.Models.Promo() {
                    Duration = promo.Duration,
                    Group = promo.Group,
                    Id = promo.Id,
                    Until = promo.Until
                }
            );
        }
        
        UniversalAnalyticsManager universalAnalyticsManager = DorveRo.Analytics.Singleton<UniversalAnalyticsManager>.Instance;
        
        universalAnalyticsManager.Kontagent_SetParam("session_id", startupInfo.SessionId);
        universalAnalyticsManager.Kontagent_SetParam("mv_id", startupInfo.AccountId);
        universalAnalyticsManager.Kontagent_SetParam("fb_id", (DorveRo.Social.Singleton<IFacebookManager, FacebookManager>.Instance.CurrentUser != null && !string.IsNullOrEmpty(DorveRo.Social.Singleton<IFacebookManager, FacebookManager>.Instance.CurrentUser.UserId.ToString())) ? DorveRo.Social.Singleton<IFacebookManager, FacebookManager>.Instance.CurrentUser.UserId.ToString() : "none");
        
        // iterate through the promos and set up the kontagent params
        foreach (DorveRo.MyVegas.Mobile.Network.Models.Promo promo in startupInfo.Promos) {
            universalAnalyticsManager.Kontagent_SetParam(promo.Id, promo.Group);
        }

        IKinesis kinesis = KinesisManager.Instance;
        foreach (DorveRo.MyVegas.Mobile.Network.Models.Promo promo in startupInfo.Promos) {
            String parameter = "exp" + promo.Id;
            kinesis.RemoveParameter(parameter);
            kinesis.AddStaticParameter(parameter, promo.Group);
        }
        
        kinesis.RemoveParameter("ipAddress");
        kinesis.AddStaticParameter("ipAddress", startupInfo.ClientIpAddress);
        
        PlayerProgressManager progressManager = PlayerProgressManager.GetInstance();
        progressManager.OnBalanceUpdate += this.SetBalancesForAnalytic;
        progressManager.Init(startupInfo.SessionId, startupInfo.AccountId, 
            startupInfo.AccountSupportCode, startupInfo.EconomyVersions == null ? 0 : startupInfo.EconomyVersions["InventoryVersion"],
            promos, startupInfo.RatingBonusCollected, startupInfo.LevelInfo, startupInfo.VipValue, startupInfo.MaximumLevel);

        SlotsMetaControllers.GetInstance().SlotsProgressiveController.setProgressiveData(startupInfo.Jackpots, true);
        
        progressManager.SetBalances(startupInfo.Common.Balances.Credits, startupInfo.Common.Balances.Loyalty, 
            startupInfo.Common.Balances.Experience, startupInfo.Common.Balances.Premium);
        PlayerProgressManager.GetInstance().UpdateUnlocks(startupInfo.Common.Unlocks);

        GameManager.GetInstance().SetUnlockables(startupInfo.Unlockables);

        EventManager.OnUpdatedUserLevel(startupInfo.LevelInfo.Level);

        DorveRo.Network.Models.LevelInfo levelInfo = startupInfo.LevelInfo;
        if (levelInfo != null)
        {
            EventManager.OnUpdatedUserLevel(levelInfo.Level);
        }
        
        if(startupInfo.IsBingoEventActive)
        {
            SlotsMetaControllers.GetInstance().BingoCtrl.Server.SetStartTimeDelta(System.TimeSpan.Zero);
            SlotsMetaControllers.GetInstance().BingoCtrl.InitializeNewGame(null);
        }
        else
        {
           SlotsMetaControllers.GetInstance().BingoCtrl.StartupInfoShowsNoBingoEvent(); 
        }

        if (SlotsMetaControllers.GetInstance().AdventureController != null)
        {
            SlotsMetaControllers.GetInstance().AdventureController.SetStartTimeDelta(System.TimeSpan.Zero);
        }
        
        // initialize the cached data
        DorveRo.CacheDataManager.Singleton<CachedDataManager, CachedDataManager>.Instance.Init(DataNetworkControllers, () => {});

        kinesis.RemoveParameter("userId");
        kinesis.AddDynamicParameter("userId", () => progressManager.accountSupportCode);
        kinesis.RemoveParameter("level");
        kinesis.AddDynamicParameter("level", () => progressManager.currentLevel);
        kinesis.RemoveParameter("sessionId");
        kinesis.AddDynamicParameter("sessionId", () => progressManager.sessionId);
        kinesis.RemoveParameter("credits");
        kinesis.AddDynamicParameter("credits", () => (ulong)progressManager.creditsBalance);
        kinesis.RemoveParameter("experience");
        kinesis.AddDynamicParameter("experience", () => (ulong)progressManager.experienceBalance);
        kinesis.RemoveParameter("loyalty");
        kinesis.AddDynamicParameter("loyalty", () => (ulong)progressManager.loyaltyBalance);
        kinesis.RemoveParameter("tokens");
        kinesis.AddDynamicParameter("tokens", () => (ulong)progressManager.tokenBalance);
    }

    private void InitializeLeanplum(StartUpInfo startupInfo)
    {
        if (SlotsConfig.LEANPLUM_ENABLED) {
            Dictionary<LeanplumManager.UserAttribute, System.Object> attributes = new Dictionary<LeanplumManager.UserAttribute, System.Object>();
            attributes.Add(LeanplumManager.UserAttribute.Level, (Int64)startupInfo.LevelInfo.Level);
            attributes.Add(LeanplumManager.UserAttribute.InitialChips, (Int64)startupInfo.Common.Balances.Credits);
            attributes.Add(LeanplumManager.UserAttribute.InitialLP, (Int64)startupInfo.Common.Balances.Loyalty);
            attributes.Add(LeanplumManager.UserAttribute.InitialTokens, (Int64)startupInfo.Common.Balances.Premium);

            DorveRo.Segmentation.Singleton<LeanplumManager>.Instance.Init(
                ConfigManager.Config.LEANPLUM_USE_PRODUCTION_VALUES,
                ConfigManager.Config.LEANPLUM_APP_ID,
                ConfigManager.Config.LEANPLUM_ACCESS_KEY,
                ConfigManager.Config.LEANPLUM_GCM_SENDER_ID,
                startupInfo.AccountSupportCode,
                attributes
            );

            DorveRo.Segmentation.Singleton<LeanplumManager>.Instance.LPBannerCallback = (data) => OnLPBannerUpdate(data);
            DorveRo.Segmentation.Singleton<LeanplumManager>.Instance.LPStoreCallback = (data) => OnLPStoreUpdate(data); // Fuzzy naming in lean plum
            DorveRo.Segmentation.Singleton<LeanplumManager>.Instance.LPCouponCallback = (data) => OnLPCouponRedeem(data);
            DorveRo.Segmentation.Singleton<LeanplumManager>.Instance.LPInstantMessageCallback = (data) => OnLPInstantMessage(data);
            DorveRo.Segmentation.Singleton<LeanplumManager>.Instance.LPSingleOfferCallback = (data) => OnSingleOffer(data);
            DorveRo.Segmentation.Singleton<LeanplumManager>.Instance.LPTriggerDialogCallback = (data) => OnLPGenericDialog(data);
            DorveRo.Segmentation.Singleton<LeanplumManager>.Instance.LPTriggerSPPCallback = (data) => OnLPSPP(data);
            DorveRo.Segmentation.Singleton<LeanplumManager>.Instance.LPTriggerSilentActionCallback = (data) => OnLPSilentAction(data);
            DorveRo.Segmentation.Singleton<LeanplumManager>.Instance.LPAskForPushCallback = (data) => OnLPAskForPush(data);
        }
    }

    private void OnLPBannerUpdate(LeanplumPromoBannerData data) {
        PromoManager promoManager = PromoManager.GetInstance();
        if (promoManager != null)
        {
        }
    }

    private void OnLPBlockerUpdate(LeanplumPromoBlockerData data) {
        PromoManager promoManager = PromoManager.GetInstance();
        if (promoManager != null)
        {
        }
    }

    private void OnLPStoreUpdate(LeanplumPromoStoreData data) {
        PromoManager promoManager = PromoManager.GetInstance();
        if (promoManager != null)
        {
        }
    }

    private void OnLPCouponRedeem(LeanplumCouponData data)
    {
        StartCoroutine(coRedeemCouponWhenOK(data));
    }

    private IEnumerator coRedeemCouponWhenOK(LeanplumCouponData data)
    {
        string attribution = data.attribution;
        string couponCode = data.couponCode;

        string currentView = ViewManager.GetInstance().GetTopViewName();
        if (currentView.ToLowerInvariant() == "home") {
            while (!HomeView.homeViewStartingSequenceFinished) {
                yield return new WaitForEndOfFrame();
            }
        }
        else {
            yield return new WaitForEndOfFrame();
        }
    
        CouponManager couponManager = CouponManager.GetInstance();
        
        while (couponManager == null) {
            yield return new WaitForEndOfFrame();
            couponManager = CouponManager.GetInstance();
        }

        couponManager.RedeempCoupon(couponCode, null, CouponManager.CouponSourceTyp.Other, data);
    }

    private void OnLPGenericDialog(LeanplumTriggerDialogData data)
    {
        StartCoroutine(coShowGenericDialog(data));
    }
        
    private IEnumerator coShowGenericDialog(LeanplumTriggerDialogData data)
    {
        string currentView = ViewManager.GetInstance().GetTopViewName();
        if (currentView.ToLowerInvariant() == "home") {
            while (!HomeView.homeViewStartingSequenceFinished) {
                yield return new WaitForEndOfFrame();
            }
        }
        else {
            yield return new WaitForEndOfFrame();
        }

        switch (data.dialogName.ToLower())
        {
            case "facebookbenefitsdialog":
                {
                    DialogManager.GetInstance().ShowDialogInAssetBundle("main", "prefabs/Dialogs/FacebookBenefitsDialog", null, DialogManager.DialogTagEnum.FacebookLogin);
                }
            break;

            case "ratedialog":
                {
                    DialogManager.GetInstance().ShowDialogInAssetBundle("main", "prefabs/Dialogs/RateDialog", null);
                }
            break;
        }
    }
    
    private void OnLPSPP(LeanplumSPPData data) 
    {
        StartCoroutine(coLPSPP(data));
    }

    private IEnumerator coLPSPP(LeanplumSPPData data)
    {
        string currentView = ViewManager.GetInstance().GetTopViewName();
        if (currentView.ToLowerInvariant() == "home") {
            while (!HomeView.homeViewStartingSequenceFinished) {
                yield return new WaitForEndOfFrame();
            }
        }
        else {
            yield return new WaitForEndOfFrame();
        }

        while (DorveRo.Network.Singleton<SinglePurchasePackController>.Instance.GetSinglePurchasePackProduct() == null)
        {
            yield return new WaitForEndOfFrame();
        }

        SPPOption sppOption = DorveRo.Network.Singleton<SinglePurchasePackController>.Instance.GetSinglePurchasePackProduct();
        if(!sppOption.Active) 
        {
            yield break;
        }

        DialogManager.GetInstance().ShowDialogInAssetBundle("store", "prefabs/dialogs/SinglePurchasePackDialog", (d) =>
        {
            SinglePurchasePackDialog sppDialog = d as SinglePurchasePackDialog;
            sppDialog.Initialize(sppOption.Product, "HomeView");

            sppDialog.SetBackgroundDataOrPath(data.backgroundImage);
            sppDialog.SetTitle(false, data.titleText);
            sppDialog.SetMessage(false, data.subtitleText, null);
            sppDialog.SetOkText(false, data.actionText);
        });
    }

    private void OnLPSilentAction(LeanplumSilentActionData data)
    {
        StartCoroutine(coLPSilentAction(data));   
    }

    private IEnumerator coLPSilentAction(LeanplumSilentActionData data)
    {
        string currentView = ViewManager.GetInstance().GetTopViewName();
        if (currentView.ToLowerInvariant() == "home") {
            while (!HomeView.homeViewStartingSequenceFinished) {
                yield return new WaitForEndOfFrame();
            }
        }
        else {
            yield return new WaitForEndOfFrame();
        }

        TriggerCommonAction(data.actionType, data.actionData);
    }

    private void OnSubViewLoaded(SubViewController subView)
    {
        _targetSubView = subView;
        EventManager.SubViewLoaded -= OnSubViewLoaded;
    }

    private void OnCardSlideInComplete()
    {
        if (null != _targetSubView && _targetSubView is GamesViewBase)
        {
            var targetView = _targetSubView as GamesViewBase;
            targetView.GoToPageByGameName(_targetGameName);
        }

        EventManager.CardSlideInComplete -= OnCardSlideInComplete;
    }

    private void TriggerCommonAction(string actionType, string actionData) 
    {
        actionType = actionType.ToLower();
        switch (actionType)
        {
            case "game":
            {
                EventManager.SubViewLoaded += OnSubViewLoaded;
                
                //Once card has slid in, change to that game
                EventManager.CardSlideInComplete += OnCardSlideInComplete;
                _targetGameName = actionData;

                //Go to view
                EventManager.OnTransitionToMenu("Games", false);
            }
            break;
            case "rewards":
            {
                EventManager.OnTransitionToMenu("Rewards", false);
            }
            break;
            case "store":
            {
                ChipMeter.DisplayStoreDialog("Home_Card");
            }
            break;
            case "download":
            {
                Application.OpenURL(actionData);
            }
            break;
            case "facebookconnect":
            {
                DorveRo.Social.Singleton<IFacebookManager, FacebookManager>.Instance.Login();
            }
            break;
            case "facebooklike":
            {
                string link = "https://social.example/casino-page/";

                try {
                    Application.OpenURL(link);
                }catch {
                    PSLog.LogError("Could not open url for FacebookLikeDialog: " + link);
                }
            }
            break;
        }
    }

    private void OnLPInstantMessage(LeanplumIMData data) 
    {
        StartCoroutine(coLPInstantMessage(data));
    }

    private IEnumerator coLPInstantMessage(LeanplumIMData data)
    {
        string currentView = ViewManager.GetInstance().GetTopViewName();
        if (currentView.ToLowerInvariant() == "home") {
            while (!HomeView.homeViewStartingSequenceFinished) {
                yield return new WaitForEndOfFrame();
            }
        }
        else {
            yield return new WaitForEndOfFrame();
        }

        DialogManager.GetInstance().ShowDialogInAssetBundle("main", "prefabs/Dialogs/GenericLeanplumDialog", (d) => {
            GenericLeanplumDialog lvDialog = d as GenericLeanplumDialog;

            if(data != null) {
                lvDialog.SetBackgroundDataOrPath(data.imagePathOrData);
                lvDialog.SetOkText(false, data.actionText);
                lvDialog.SetTitle(false, data.titleText);
                lvDialog.SetMessage(false, data.messageText, null);
                
                lvDialog.closeButton.SetActive(data.hasCloseButton);
                
                UniversalAnalyticsManager ua = DorveRo.Analytics.Singleton<UniversalAnalyticsManager>.Instance;
                CommonTrackingEvent evt = ConfigManager.Analytics.GetCommonTrackingEvent(TrackingCommon.Promo_BlockerView);
                Dictionary<string, string> eventParams = new Dictionary<string, string>();
                eventParams.Add("n", "promo_blockerview");
                eventParams.Add("st3", data.messageId);
                ua.LogEventWithParameters(evt, eventParams);

                if (SlotsConfig.LEANPLUM_ENABLED) {
                    Dictionary<string, System.Object> _params = new Dictionary<string, System.Object>();
                    _params.Add("promoId", data.messageId);
                    DorveRo.Segmentation.Singleton<LeanplumManager>.Instance.Track(LeanplumEventId.Promo_BlockerView, _params);
                }
            }

            lvDialog.SetOkCallback((d2)=> {
                d2.OnClose(false);
                TriggerCommonAction(data.actionType, data.actionData);

                UniversalAnalyticsManager ua = DorveRo.Analytics.Singleton<UniversalAnalyticsManager>.Instance;
                CommonTrackingEvent evt = ConfigManager.Analytics.GetCommonTrackingEvent(TrackingCommon.Promo_BlockerClick);
                Dictionary<string, string> eventParams = new Dictionary<string, string>();
                eventParams.Add("n", "promo_blockerclick");
                eventParams.Add("st3", data.messageId);
                ua.LogEventWithParameters(evt, eventParams);

                if (SlotsConfig.LEANPLUM_ENABLED) {
                    // Log that the user clicked thru
                    Dictionary<string, System.Object> _params = new Dictionary<string, System.Object>();
                    _params.Add("promoId", data.messageId);
                    DorveRo.Segmentation.Singleton<LeanplumManager>.Instance.Track(LeanplumEventId.Promo_BlockerClick, _params);

                    // If there is a next message id, log it
                    if (!string.IsNullOrEmpty(data.nextMessageId)) {
                        _params = new Dictionary<string, System.Object>();
                        _params.Add("MessageId", data.nextMessageId);
                        DorveRo.Segmentation.Singleton<LeanplumManager>.Instance.Track(LeanplumEventId.Leanplum_TriggerNextBlocker, _params);
                    }
                }
            });
            
            lvDialog.SetOnCloseButtonPressedEvent((button) => {
                UniversalAnalyticsManager ua = DorveRo.Analytics.Singleton<UniversalAnalyticsManager>.Instance;
                CommonTrackingEvent evt = ConfigManager.Analytics.GetCommonTrackingEvent(TrackingCommon.Promo_BlockerClose);
                Dictionary<string, string> eventParams = new Dictionary<string, string>();
                eventParams.Add("promoId", data.messageId);
                ua.LogEventWithParameters(evt, eventParams);

                if (SlotsConfig.LEANPLUM_ENABLED) {
                    // Log that the user clicked closed
                    Dictionary<string, System.Object> _params = new Dictionary<string, System.Object>();
                    _params.Add("promoId", data.messageId);
                    DorveRo.Segmentation.Singleton<LeanplumManager>.Instance.Track(LeanplumEventId.Promo_BlockerClose, _params);

                    // If there is a next message id, log it
                    if (!string.IsNullOrEmpty(data.nextMessageId)) {
                        _params = new Dictionary<string, System.Object>();
                        _params.Add("MessageId", data.nextMessageId);
                        DorveRo.Segmentation.Singleton<LeanplumManager>.Instance.Track(LeanplumEventId.Leanplum_TriggerNextBlocker, _params);
                    }
                }
            });
        }, DialogManager.DialogTagEnum.UserConfirm);
    }
    
    private void OnSingleOffer(LeanplumSingleOfferData data) {
        // Get the product first since it is required
        DorveRo.Network.IapProduct offerProduct = UniversalIAPManager.GetInstance().GetSingleOfferProduct();
        if (offerProduct != null) {
            DialogManager.GetInstance().ShowDialogInAssetBundle("store", "prefabs/Dialogs/SingleOfferDialog", (d) => {
                SingleOfferDialog sod = d as SingleOfferDialog;
                sod.Initialize(data, offerProduct);
            });
        }
    }

    private void OnLPAskForPush(LeanplumAskForPushData data)
    {
        StartCoroutine(coLPAskForPush(data));
    }

    private IEnumerator coLPAskForPush(LeanplumAskForPushData data) 
    {
        string currentView = ViewManager.GetInstance().GetTopViewName();
        if (currentView.ToLowerInvariant() == "home") {
            while (!HomeView.homeViewStartingSequenceFinished) {
                yield return new WaitForEndOfFrame();
            }
        }
        else {
            yield return new WaitForEndOfFrame();
        }
    }

    private IEnumerable<ICachedDataController> DataNetworkControllers {
        // these are the apis to call that want to be cached.
        get {
            yield return new GameListController(DorveRo.Ads.Singleton<DownloadHandler, DownloadHandler>.Instance);
        }
    }

    public void OnAspectChange()
    {
        StartCoroutine(ReLayout());
    }

    private IEnumerator ReLayout()
    {
        yield return null;

        var topNav = TopNavController.instance;
        if (topNav != null)
        {
            topNav.UpdateTopNav();
        }

        foreach (var fit in FindObjectsOfType<FitToScreen>())
        {
            fit.Scale();
        }
    }

    private void OnFacebookLogin() {
        DorveRo.Network.Singleton<INetworkManager, NetworkManager>.Instance.AssociateFacebookAccount<CredentialsPreview>(DorveRo.Social.Singleton<IFacebookManager, FacebookManager>.Instance.AccessToken, 
            CredentialsRequest.MigrationStrategy_.MigrateAll, () =>
         {
            bool isCredentalPreviewAvailable = DorveRo.Network.Singleton<INetworkManager, NetworkManager>.Instance.CredentialsPreview != null && DorveRo.Network.Singleton<INetworkManager, NetworkManager>.Instance.CredentialsPreview.AnyAccountsAssociated;

            if (!isCredentalPreviewAvailable)
            {
                DeviceAuthenticatonProvider.ClearSavedCredentials();
                this.Reconnect((startupInfo) =>
                {
                    int creditsAwarded = 0;
                    if (DorveRo.Network.Singleton<INetworkManager, NetworkManager>.Instance.CredentialsResponse != null)
                    {
                        Trace.TraceInformation("First time Facebook login CreditsAwarded = {0}",
                                               (int)DorveRo.Network.Singleton<INetworkManager, NetworkManager>.Instance.CredentialsResponse.CreditsAwarded);

                          PlayerProgressManager.GetInstance().SetCreditsBalance(
                              PlayerProgressManager.GetInstance().creditsBalance - DorveRo.Network.Singleton<INetworkManager, NetworkManager>.Instance.CredentialsResponse.CreditsAwarded);
                        creditsAwarded = (int) DorveRo.Network.Singleton<INetworkManager, NetworkManager>.Instance.CredentialsResponse.CreditsAwarded;
                    }
                    DorveRo.Analytics.Singleton<UniversalAnalyticsManager>.Instance.LogEventWithParameters(ConfigManager.Analytics.GetCommonTrackingEvent(TrackingCommon.Facebook_LoginClick),
                        new Dictionary<string, string>{{"v", creditsAwarded.ToString()}}
                    );

                    EventManager.OnHideWaitingAlert(() => {
                        DialogManager.GetInstance().
                            ShowDialogInAssetBundle("main", "prefabs/Dialogs/FacebookDeviceSyncedDialog", (d)=> {

                            d.SetDismissedCallback(() => EventManager.OnUnlockView());
                            // Its OK pays in the award held back above; its chips fly to the meter.
                            d.SetOkCallback((d2) => {
                                PlayerProgressManager.GetInstance().UpdateBalances(creditsAwarded, 0, 0, 0);
                                EffectsManager.GetInstance().SpawnChipDoobers(new Vector3[] { d2.okButton.transform.position }, 5);
                            });
                        }, DialogManager.DialogTagEnum.FacebookLogin);
                    });

                    NativeBridgeManager.RegisterForPushNotifications();
                });
            }
            else
            {

                EventManager.OnHideWaitingAlert(() =>
                {
                    DialogManager.GetInstance().ShowDialogInAssetBundle("main", "prefabs/Dialogs/FacebookAlreadyPlayingDialog", null, 
                        DialogManager.DialogTagEnum.FacebookLogin);
                });

            }
        });
    }
    
    private void OnFacebookLogout() {
        if (SlotsConfig.LEANPLUM_ENABLED) {
            DorveRo.Segmentation.Singleton<LeanplumManager>.Instance.SetUserAttribute(LeanplumManager.UserAttribute.FacebookConnected, false);
        }
        
        Reconnect((startupInfo) => {
            RewardsManager.GetInstance().ClearUserRewardPurchaseInfoFromPlayerPrefs();

            EventManager.OnHideWaitingAlert(() => {
                DialogManager.GetInstance().DismissAllDialogs();
                ViewManager.GetInstance().GetViewController().TransitionToHome();
            });
        });
    }

    private void ShowFacebookError(string error) {
        EventManager.OnHideWaitingAlert(() => {
            DialogManager.GetInstance().ShowDialogInAssetBundle("main", "prefabs/dialogs/GenericError", (x) => {
                x.SetOkText(false, "OK");
                x.SetTitle(false, "Login Error");
                x.SetMessage(false, error, null);
                x.closeButton.SetActive(false);
                x.SetOkCallback((z) => { x.OnClose(false); });
            });
        });
    }

    private string AdjustAppToken {
        get {
            return ConfigManager.Config.ADJUST_APP_TOKEN_GOOGLEPLAY;
        }
    }

    private void SetBalancesForAnalytic() {
        UniversalAnalyticsManager universalAnalyticsManager = DorveRo.Analytics.Singleton<UniversalAnalyticsManager>.Instance;
        PlayerProgressManager progressManager = PlayerProgressManager.GetInstance();
        universalAnalyticsManager.Kontagent_SetParam("c_chip", progressManager.creditsBalance.ToString("F0"));
        universalAnalyticsManager.Kontagent_SetParam("c_ex", progressManager.experienceBalance.ToString("F0"));
        universalAnalyticsManager.Kontagent_SetParam("c_loy", progressManager.loyaltyBalance.ToString("F0"));
        universalAnalyticsManager.Kontagent_SetParam("c_token", progressManager.tokenBalance.ToString("F0"));
    }

    private string KontagentApiKey {
        get {
            String apiKey = null;
            if (ConfigManager.Config.KONTAGENT_USE_PRODUCTION_VALUES) {
                if (Device.IsRunningOnTablet()) {
                    Trace.TraceInformation("Starting Kontagent Android Prod Tablet session");
                    apiKey = ConfigManager.Config.KONTAGENT_API_KEY_PROD_ANDROID_TABLET;
                } else {
                    Trace.TraceInformation("Starting Kontagent Android Prod Phone session");
                    apiKey = ConfigManager.Config.KONTAGENT_API_KEY_PROD_ANDROID_PHONE;
                }
            } else {
                if (Device.IsRunningOnTablet()) {
                    Trace.TraceInformation("Starting Kontagent Android Dev Tablet session");
                    apiKey = ConfigManager.Config.KONTAGENT_API_KEY_DEV_ANDROID_TABLET;
                } else {
                    Trace.TraceInformation("Starting Kontagent Android Dev Phone session");
                    apiKey = ConfigManager.Config.KONTAGENT_API_KEY_DEV_ANDROID_PHONE;
                }
            }
            
            return apiKey;
        }
    }

    private string AnalyticsPlatform {
        get {
            return "android";
        }
    }
}
