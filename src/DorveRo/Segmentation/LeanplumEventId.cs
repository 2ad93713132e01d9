/*
 * Numbers event ids implicitly, from Bingo_Play at 0 up to Navigation_HomeInfoBarSwipe at 65. Many
 * names match TrackingCommon members but the values do not: Bingo_Play is 0 here and 316 there.
 * Converting between the two enums must therefore go by name, for example parsing the ToString()
 * result, not by casting the number.
 */
namespace DorveRo.Segmentation
{
    public enum LeanplumEventId
    {
        /// <summary>
        /// Because Bingo_Play is zero and the enum has no None member, default(LeanplumEventId) and
        /// any unset field hold Bingo_Play.
        /// </summary>
        Bingo_Play,
        Bingo_ResultWin,
        Coupon_SuccessChips,
        Coupon_SuccessLP,
        DailyBonus_Collect,
        /// <summary>
        /// Game_BetChanged, Game_BetMax, Game_FirstSessionSpin and Game_Win have no same-named
        /// TrackingCommon member, so a name lookup finds nothing for them.
        /// </summary>
        Game_BetChanged,
        Game_BetMax,
        Game_Exit,
        Game_FirstSessionSpin,
        Game_Win,
        HourlyBonus_Collect,
        Leanplum_TriggerNextBlocker,
        LevelUp_BenefitsView,
        LevelUp_Milestone,
        LowFunds_Chips,
        LowFunds_ChipsGoToStore,
        LowFunds_HighRollerChips,
        LowFunds_HighRollerChipsGoToStore,
        LowFunds_HighRollerChipsReduceBet,
        LowFunds_MLMChips,
        MegaLucky_CardClick,
        MegaLucky_LobbyView,
        Monetization_Cancel,
        Monetization_Error,
        Monetization_Success,
        Monetization_SuccessFirst,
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
        Progressive_Win,
        Promo_BannerClick,
        Promo_BlockerClick,
        Promo_BlockerClose,
        Promo_BlockerShow,
        Promo_BlockerView,
        PurchaseBonusWheel_Close,
        PurchaseBonusWheel_Collect,
        PurchaseBonusWheel_View,
        PurchaseBonusWheel_Error,
        PurchaseBonusWheel_Success,
        Rating_Later,
        Rating_No,
        Rating_Yes,
        Rewards_Purchase,
        Rewards_View,
        Revenue_Purchase,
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
        VideoAdBonus_Collect,
        /// <summary>
        /// These two sit after the otherwise mostly alphabetical run, at 64 and 65. Placing new ids
        /// in sorted position would shift the value of every member after the insertion point.
        /// </summary>
        Navigation_GamesInfoBarSwipe,
        Navigation_HomeInfoBarSwipe
    }
}
