/*
 * Defines the identifiers and shape of an analytics event. ThirdParty is a bit-flag set.
 * TrackingCommon numbers each game event between the _MIN and _MAX sentinels. TrackingEventTypes
 * gives a coarse category whose zero value is None. ITrackingEvent ties these together for one
 * event: a string id and name, a category, two string dictionaries of parameters, and third-party
 * settings held both as combined flags and as separate bools.
 */
using System;
using System.Collections.Generic;

namespace DorveRo.Analytics
{
    /// <summary>
    /// Flags lets values be combined with |. ADJUST, KONTAGENT and AMPLITUDE are single bits, but
    /// OTHERLEVELS uses two, so test combinations with &amp; rather than ==. For example, ADJUST |
    /// AMPLITUDE is 9, and 9 &amp; KONTAGENT is 0.
    /// </summary>
    [Flags]
    public enum ThirdParty
    {
        None = 0,
        ADJUST = 1,
        KONTAGENT = 2,
        /// <summary>
        /// This equals 132, which sets both the 4 and 128 bits. A value holding only 4 fails
        /// HasFlag(OTHERLEVELS) and (x &amp; OTHERLEVELS) == OTHERLEVELS, yet passes (x &amp;
        /// OTHERLEVELS) != 0.
        /// </summary>
        OTHERLEVELS = 128 | 4,
        AMPLITUDE = 8
    }

    // Tracking represents a particular event that happens in the game
    // Note: When adding more events to this list, please add them before _MAX.
    public enum TrackingCommon
    {
        /// <summary>
        /// Values after this sentinel are implicit, so AdventureQuest_NodeAccrual is 301 and each
        /// later member is one more; with the list as shown, _MAX is 470. A check of value &gt;
        /// _MIN &amp;&amp; value &lt; _MAX accepts exactly the real events. Inserting a member
        /// anywhere but just before _MAX renumbers every member after it, which changes any numeric
        /// value already stored or sent.
        /// </summary>
        _MIN = 300,

        AdventureQuest_NodeAccrual,
        AdventureQuest_NodeComplete,
        AdventureQuest_StageComplete,
        AdventureQuest_StageStarted,
        AdventureQuest_RoundelClicked,

        AppLoad_Authenticate,
        AppLoad_Complete,
        AppLoad_DeviceInfo,
        AppLoad_PromoAssets,
        AppLoad_PromoData,
        AppLoad_Start,
        AppLoad_StartupInfo,

        Bingo_Close,
        Bingo_Loaded,
        Bingo_Loading,
        Bingo_Play,
        Bingo_PromoView,
        Bingo_ReelWin,
        Bingo_ResultWin,
        Bingo_SpinAuto,
        Bingo_SpinManual,
        Bingo_TutorialClose,
        Bingo_TutorialView,

        Browser_Atrribute,
        CrossPromo_Click,
        CrossPromo_Close,
        CrossPromo_View,

        Coupon_Attempt,
        Coupon_Error,
        Coupon_SuccessChips,
        Coupon_SuccessLP,
        Coupon_View,

        DailyBonus_Collect,
        DailyBonus_Loaded,
        DailyBonus_Loading,
        DailyBonus_Spin,
        DailyBonus_View,
        DailyChestBonus_Loaded,
        DailyChestBonus_Loading,

        Error_ConnectionErrorBegin,
        Error_ConnectionErrorEnd,
        Error_NetworkDelay,
        Error_NetworkDelayRestart,
        Error_NetworkDelayWait,
        Error_StoreConnection,
        Error_View,
        Error_WaitingForNetwork,

        Facebook_LoginClick,
        Facebook_LoginSuccess,
        Facebook_LoginView,
        Facebook_LogoutClick,

        Game_AwardLP,
        Game_Exit,
        Game_Loaded,
        Game_Loading,
        Game_PaytableView,
        Game_PickBonusPick,
        Game_WheelBonusSpin,

        GLP_GooglePlayLoyaltyCapView,

        Help_View,
        HourlyBonus_Collect,

        LevelUp_AutoSpinUnlock,
        LevelUp_AwardChips,
        LevelUp_AwardLP,
        LevelUp_AwardTokens,
        LevelUp_BenefitsView,
        LevelUp_LineUnlock,
        LevelUp_View,

        Location_ServiceAccept,
        Location_ServiceShown,

        LowFunds_Chips,
        LowFunds_ChipsGoToStore,
        LowFunds_Close,
        LowFunds_HighRollerChips,
        LowFunds_HighRollerChipsGoToStore,
        LowFunds_HighRollerChipsReduceBet,
        LowFunds_LP,
        LowFunds_MLMChips,
        LowFunds_MLMClick,
        LowFunds_MLMClose,
        LowFunds_MLMGoToStore,

        MegaLucky_InfoView,
        MegaLucky_InfoClick,
        MegaLucky_TutorialStep,

        Monetization_Cancel,
        Monetization_CelebrationCollect,
        Monetization_CelebrationView,
        Monetization_Error,
        Monetization_Success,
        Monetization_SuccessFirst,
        Monetization_UnibillInitialize,
        Monetization_UnibillFailure,
        Monetization_UnibillSuccess,
        Monetization_ValidationAttempt,

        Navigation_ApplicationFocus,
        Navigation_BackButton,
        Navigation_BuyButtonClick,
        Navigation_CrossPromoMenuCardClick,
        Navigation_GameCardClick,
        Navigation_GamesView,
        Navigation_HomeView,
        Navigation_MainMenuView,
        Navigation_PlayOnFacebookMenuCardClick,

        Notification_AppOpened,
        Notification_CouponRedeemed,

        Progressive_Help, // best used when player clicks on jackpot symbol to get description
        Progressive_Win, // best used at end of free games when there is just one jackpot to award
        Promo_BannerClick,
        Promo_BannerView,
        Promo_BlockerClick,
        Promo_BlockerClose,
        Promo_BlockerView,
        PurchaseBonusWheel_Click,
        PurchaseBonusWheel_Close,
        PurchaseBonusWheel_Collect,
        PurchaseBonusWheel_Error,
        PurchaseBonusWheel_Success,
        PurchaseBonusWheel_View,

        Rating_Later,
        Rating_No,
        Rating_Yes,
        Rewards_Click,
        Rewards_InfoView,
        Rewards_Purchase,
        Rewards_View,

        Settings_Music,
        Settings_Sound,
        Settings_View,
        SPP_BundleClick,
        SPP_View,
        SingleOffer_BundleClick,
        SingleOffer_View,
        Store_BundleClick,
        Store_View,

        Tutorial_FirstSession,
        Tutorial_FirstSpin,
        Tutorial_Step,

        VideoAdBonus_Click,
        VideoAdBonus_Collect,
        VideoAdBonus_WatchNo,
        VideoAdBonus_WatchYes,
        Wallet_ItemClick,
        Wallet_MenuClick,
        Wallet_View,

        Adjust_BundleClick,
        Adjust_BuyButtonClick,
        Adjust_DailyBonus,
        Adjust_FirstHourlyBonusCollect,
        Adjust_FirstSpin,
        Adjust_PurchaseView,
        Adjust_Sale,
        Adjust_Startup,

        Game_BonusEnter,
        Navigation_GamesInfoBarSwipe,
        Navigation_HomeInfoBarSwipe,
        DAILY_MISSION_COMPLETE,
        /// <summary>
        /// The digits in these names are not their values: LEVEL5 is 457 and LEVEL30 is 463.
        /// </summary>
        LEVEL5,
        LEVEL8,
        LEVEL10,
        LEVEL15,
        LEVEL20,
        LEVEL25,
        LEVEL30,

        OtherLevels_LevelUp,
        OtherLevels_RewardsDetailView,
        OtherLevels_RewardsPurchase,
        OtherLevels_RewardsView,

        /// <summary>
        /// These two Bingo members sit after every other group, at 468 and 469. Moving them up into
        /// the Bingo group would shift the value of every member in between.
        /// </summary>
        Bingo_GameComplete,
        Bingo_ResultLose,

        /// <summary>
        /// With the members as listed this is 470, one past Bingo_ResultLose.
        /// </summary>
        _MAX            // This must be the last value
    };

    // Represents an event type that can be monitored
    public enum TrackingEventTypes
    {
        /// <summary>
        /// None is zero, so a default or unassigned value reads as None. These values run from 0 to
        /// 17 and do not overlap TrackingCommon's 301 to 469.
        /// </summary>
        None,

        Adventure,
        Attribution,
        Collections,
        Dialog,
        Error,
        FBConnect,
        Games,
        GLP,
        MarketingBlocker,
        Navigation,
        Notification,
        Rewards,
        Store,
        Tutorial,
        Wallet,
        REMOTECONFIG,
        OTHER
    }

    // Tracking represents a particular event that happens in the game
    public interface ITrackingEvent
    {
        string eventIdStr
        {
            get;
        }

        string eventName
        {
            get;
        }

        TrackingEventTypes eventType
        {
            get;
        }

        // Track parameters on server
        Dictionary<string, string> parameters
        {
            get;
        }

        // Track json parameters on server
        Dictionary<string, string> jsonParameters
        {
            get;
        }

        /// <summary>
        /// These are combined ThirdParty bits; for example, ADJUST | KONTAGENT gives 3.
        /// </summary>
        ThirdParty thirdPartyFlags
        {
            get;
        }

        /// <summary>
        /// useAdjust, useKontagent and useOtherLevels are separate from thirdPartyFlags, and the
        /// interface does not require them to agree. AMPLITUDE has no matching bool, so it can only
        /// be read through the flags.
        /// </summary>
        bool useAdjust
        {
            get;
        }

        bool useKontagent
        {
            get;
        }

        bool useOtherLevels
        {
            get;
        }
    };
}
