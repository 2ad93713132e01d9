/*
 * Holds a fixed table of analytics event definitions and hands out copies of them by id, plus
 * static helpers that format a duration and the install age as strings. The constructor fills a
 * private list once, pairing each TrackingCommon id with an event name, a TrackingEventTypes
 * category, optional fixed st1/st2/st3 values and a set of ThirdParty flags.
 * GetCommonTrackingEvent searches that list by id and returns CreateCopy of the match, or logs an
 * error and returns null when the id has no entry. The static members do not touch the list;
 * LastStoreViewSource is a single mutable string shared by every instance and subclass for the
 * whole run.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using UnityEngine;

namespace DorveRo.Analytics {
    /// <summary>
    /// Abstract, so only subclasses are created. Each instance builds its own table, because the
    /// list is filled in this base constructor, which runs before any subclass constructor body.
    /// </summary>
    public abstract class AnalyticsConfig {

        /// <summary>
        /// Builds the lookup table in a fixed order. Lookup takes the first entry whose id matches,
        /// so if an id were ever added twice only the earlier line would be used. Event names are
        /// not unique keys: "view", "loaded", "close", "click" and others appear under many ids.
        /// Between such entries, only the category, the optional st values and the flags differ.
        /// </summary>
        public AnalyticsConfig() {
            // The list is created here and never replaced, so commonEvents is non-null for the
            // life of every instance and lookups need no null check on it.
            commonEvents = new List<CommonTrackingEvent>();

            // Five-argument form: id, event name, category, a dictionary of fixed st values, and
            // the ThirdParty flags. Every entry in this group has st1 set to "Adventure Quest" and
            // only the KONTAGENT flag.
            commonEvents.Add(new CommonTrackingEvent(TrackingCommon.AdventureQuest_NodeAccrual, "Node_Accrual", TrackingEventTypes.Adventure, new Dictionary<string, string>() { { "st1", "Adventure Quest" } }, ThirdParty.KONTAGENT));
            commonEvents.Add(new CommonTrackingEvent(TrackingCommon.AdventureQuest_NodeComplete, "Node_Complete", TrackingEventTypes.Adventure, new Dictionary<string, string>() { { "st1", "Adventure Quest" } }, ThirdParty.KONTAGENT));
            commonEvents.Add(new CommonTrackingEvent(TrackingCommon.AdventureQuest_StageComplete, "Stage_Complete", TrackingEventTypes.Adventure, new Dictionary<string, string>() { { "st1", "Adventure Quest" } }, ThirdParty.KONTAGENT));
            commonEvents.Add(new CommonTrackingEvent(TrackingCommon.AdventureQuest_StageStarted, "Stage_Started", TrackingEventTypes.Adventure, new Dictionary<string, string>() { { "st1", "Adventure Quest" } }, ThirdParty.KONTAGENT));
            commonEvents.Add(new CommonTrackingEvent(TrackingCommon.AdventureQuest_RoundelClicked, "roundel_click", TrackingEventTypes.Adventure, new Dictionary<string, string>() { { "st1", "Adventure Quest" } }, ThirdParty.KONTAGENT));

            // App-load entries pass null for the dictionary, so they define no fixed st values,
            // and all use the Navigation category. AppLoad_Complete and AppLoad_Start reuse the
            // names "loaded" and "loading" that the Bingo, DailyBonus and Game entries also use.
            // Only the id, the category and the st values separate them.
            commonEvents.Add(new CommonTrackingEvent(TrackingCommon.AppLoad_Authenticate, "load_authenticate", TrackingEventTypes.Navigation, null, ThirdParty.KONTAGENT));
            commonEvents.Add(new CommonTrackingEvent(TrackingCommon.AppLoad_Complete, "loaded", TrackingEventTypes.Navigation, null, ThirdParty.KONTAGENT));
            commonEvents.Add(new CommonTrackingEvent(TrackingCommon.AppLoad_DeviceInfo, "load_deviceinfo", TrackingEventTypes.Navigation, null, ThirdParty.KONTAGENT));
            commonEvents.Add(new CommonTrackingEvent(TrackingCommon.AppLoad_PromoAssets, "load_promoassets", TrackingEventTypes.Navigation, null, ThirdParty.KONTAGENT));
            commonEvents.Add(new CommonTrackingEvent(TrackingCommon.AppLoad_PromoData, "load_promodata", TrackingEventTypes.Navigation, null, ThirdParty.KONTAGENT));
            commonEvents.Add(new CommonTrackingEvent(TrackingCommon.AppLoad_Start, "loading", TrackingEventTypes.Navigation, null, ThirdParty.KONTAGENT));
            commonEvents.Add(new CommonTrackingEvent(TrackingCommon.AppLoad_StartupInfo, "load_startupinfo", TrackingEventTypes.Navigation, null, ThirdParty.KONTAGENT));

            // Most Bingo entries put "Bingo" under st2. PromoView, ReelWin, SpinAuto and
            // SpinManual put it under st3 instead, and PromoView is in the Dialog category.
            // Bingo_Play and Bingo_SpinManual both use the name "manual" and differ only in which
            // st key holds "Bingo".
            commonEvents.Add(new CommonTrackingEvent(TrackingCommon.Bingo_Close, "close", TrackingEventTypes.Games, new Dictionary<string, string>() { { "st2", "Bingo" } }, ThirdParty.KONTAGENT));
            commonEvents.Add(new CommonTrackingEvent(TrackingCommon.Bingo_Loaded, "loaded", TrackingEventTypes.Games, new Dictionary<string, string>() { { "st2", "Bingo" } }, ThirdParty.KONTAGENT));
            commonEvents.Add(new CommonTrackingEvent(TrackingCommon.Bingo_Loading, "loading", TrackingEventTypes.Games, new Dictionary<string, string>() { { "st2", "Bingo" } }, ThirdParty.KONTAGENT));
            commonEvents.Add(new CommonTrackingEvent(TrackingCommon.Bingo_Play, "manual", TrackingEventTypes.Games, new Dictionary<string, string>() { { "st2", "Bingo" } }, ThirdParty.KONTAGENT));
            commonEvents.Add(new CommonTrackingEvent(TrackingCommon.Bingo_PromoView, "view", TrackingEventTypes.Dialog, new Dictionary<string, string>() { { "st3", "Bingo" } }, ThirdParty.KONTAGENT));
            commonEvents.Add(new CommonTrackingEvent(TrackingCommon.Bingo_ReelWin, "reel_win", TrackingEventTypes.Games, new Dictionary<string, string>() { { "st3", "Bingo" } }, ThirdParty.KONTAGENT));
            // The only Bingo entry with two fixed values: st2 is "Bingo" and st3 is "Premium".
            commonEvents.Add(new CommonTrackingEvent(TrackingCommon.Bingo_ResultWin, "bingo_win", TrackingEventTypes.Games, new Dictionary<string, string>() { { "st2", "Bingo" }, { "st3", "Premium" } }, ThirdParty.KONTAGENT));
            commonEvents.Add(new CommonTrackingEvent(TrackingCommon.Bingo_ResultLose, "bingo_lose", TrackingEventTypes.Games, new Dictionary<string, string>() { { "st2", "Bingo" } }, ThirdParty.KONTAGENT));
            commonEvents.Add(new CommonTrackingEvent(TrackingCommon.Bingo_GameComplete, "game_complete", TrackingEventTypes.Games, new Dictionary<string, string>() { { "st2", "Bingo" } }, ThirdParty.KONTAGENT));
            commonEvents.Add(new CommonTrackingEvent(TrackingCommon.Bingo_SpinAuto, "auto", TrackingEventTypes.Games, new Dictionary<string, string>() { { "st3", "Bingo" } }, ThirdParty.KONTAGENT));
            commonEvents.Add(new CommonTrackingEvent(TrackingCommon.Bingo_SpinManual, "manual", TrackingEventTypes.Games, new Dictionary<string, string>() { { "st3", "Bingo" } }, ThirdParty.KONTAGENT));
            // The Bingo tutorial entries use the Tutorial category with no st values. Their names
            // "close" and "view" are shared with many other entries, so they are told apart only
            // by id and category.
            commonEvents.Add(new CommonTrackingEvent(TrackingCommon.Bingo_TutorialClose, "close", TrackingEventTypes.Tutorial, null, ThirdParty.KONTAGENT));
            commonEvents.Add(new CommonTrackingEvent(TrackingCommon.Bingo_TutorialView, "view", TrackingEventTypes.Tutorial, null, ThirdParty.KONTAGENT));
            
            // The only entry in the Attribution category. The id is spelled Atrribute, and callers
            // must use that exact spelling.
            commonEvents.Add(new CommonTrackingEvent(TrackingCommon.Browser_Atrribute, "attribute", TrackingEventTypes.Attribution, null, ThirdParty.KONTAGENT));

            // Cross-promo entries are Navigation events with no st values; the click is recorded
            // under the name "download".
            commonEvents.Add(new CommonTrackingEvent(TrackingCommon.CrossPromo_Click, "download", TrackingEventTypes.Navigation, null, ThirdParty.KONTAGENT));
            commonEvents.Add(new CommonTrackingEvent(TrackingCommon.CrossPromo_Close, "close", TrackingEventTypes.Navigation, null, ThirdParty.KONTAGENT));
            commonEvents.Add(new CommonTrackingEvent(TrackingCommon.CrossPromo_View, "view", TrackingEventTypes.Navigation, null, ThirdParty.KONTAGENT));

            // Coupon_Attempt combines OTHERLEVELS and KONTAGENT with bitwise OR, which shows that
            // ThirdParty is a set of flags rather than a single target. The rest of this group
            // carry KONTAGENT alone. Coupon_Error moves to the Error category but keeps st2
            // "Coupon".
            commonEvents.Add(new CommonTrackingEvent(TrackingCommon.Coupon_Attempt, "validate", TrackingEventTypes.Dialog, new Dictionary<string, string>() { { "st2", "Coupon" } }, ThirdParty.OTHERLEVELS | ThirdParty.KONTAGENT));
            commonEvents.Add(new CommonTrackingEvent(TrackingCommon.Coupon_Error, "view", TrackingEventTypes.Error, new Dictionary<string, string>() { { "st2", "Coupon" } }, ThirdParty.KONTAGENT));
            commonEvents.Add(new CommonTrackingEvent(TrackingCommon.Coupon_SuccessChips, "chips_award", TrackingEventTypes.Dialog, new Dictionary<string, string>() { { "st2", "Coupon" } }, ThirdParty.KONTAGENT));
            commonEvents.Add(new CommonTrackingEvent(TrackingCommon.Coupon_SuccessLP, "loyalty_award", TrackingEventTypes.Dialog, new Dictionary<string, string>() { { "st2", "Coupon" } }, ThirdParty.KONTAGENT));
            commonEvents.Add(new CommonTrackingEvent(TrackingCommon.Coupon_View, "view", TrackingEventTypes.Dialog, new Dictionary<string, string>() { { "st2", "Coupon" } }, ThirdParty.KONTAGENT));

            // DailyBonus entries all sit in the Games category with st2 "DailyBonus". The chest
            // entries below use the lower-case "dailychestbonus", which is a different string.
            commonEvents.Add(new CommonTrackingEvent(TrackingCommon.DailyBonus_Collect, "collect", TrackingEventTypes.Games, new Dictionary<string, string>() { { "st2", "DailyBonus" } }, ThirdParty.KONTAGENT));
            commonEvents.Add(new CommonTrackingEvent(TrackingCommon.DailyBonus_Loaded, "loaded", TrackingEventTypes.Games, new Dictionary<string, string>() { { "st2", "DailyBonus" } }, ThirdParty.KONTAGENT));
            commonEvents.Add(new CommonTrackingEvent(TrackingCommon.DailyBonus_Loading, "loading", TrackingEventTypes.Games, new Dictionary<string, string>() { { "st2", "DailyBonus" } }, ThirdParty.KONTAGENT));
            commonEvents.Add(new CommonTrackingEvent(TrackingCommon.DailyBonus_Spin, "spin", TrackingEventTypes.Games, new Dictionary<string, string>() { { "st2", "DailyBonus" } }, ThirdParty.KONTAGENT));
            commonEvents.Add(new CommonTrackingEvent(TrackingCommon.DailyBonus_View, "view", TrackingEventTypes.Games, new Dictionary<string, string>() { { "st2", "DailyBonus" } }, ThirdParty.KONTAGENT));

            commonEvents.Add(new CommonTrackingEvent(TrackingCommon.DailyChestBonus_Loaded, "loaded", TrackingEventTypes.Games, new Dictionary<string, string>() { { "st2", "dailychestbonus" } }, ThirdParty.KONTAGENT));
            commonEvents.Add(new CommonTrackingEvent(TrackingCommon.DailyChestBonus_Loading, "loading", TrackingEventTypes.Games, new Dictionary<string, string>() { { "st2", "dailychestbonus" } }, ThirdParty.KONTAGENT));

            // The connection-error begin and end entries are Navigation events without st values.
            // The network-delay, store and waiting entries use the Error category, with st2 naming
            // the condition. Error_View is a Dialog event with st2 "Error".
            commonEvents.Add(new CommonTrackingEvent(TrackingCommon.Error_ConnectionErrorBegin, "connection_error_begin", TrackingEventTypes.Navigation, null, ThirdParty.KONTAGENT));
            commonEvents.Add(new CommonTrackingEvent(TrackingCommon.Error_ConnectionErrorEnd, "connection_error_end", TrackingEventTypes.Navigation, null, ThirdParty.KONTAGENT));
            commonEvents.Add(new CommonTrackingEvent(TrackingCommon.Error_NetworkDelay, "view", TrackingEventTypes.Error, new Dictionary<string, string>() { { "st2", "Network_Delay" } }, ThirdParty.KONTAGENT));
            commonEvents.Add(new CommonTrackingEvent(TrackingCommon.Error_NetworkDelayRestart, "restart", TrackingEventTypes.Error, new Dictionary<string, string>() { { "st2", "Network_Delay" } }, ThirdParty.KONTAGENT));
            commonEvents.Add(new CommonTrackingEvent(TrackingCommon.Error_NetworkDelayWait, "wait", TrackingEventTypes.Error, new Dictionary<string, string>() { { "st2", "Network_Delay" } }, ThirdParty.KONTAGENT));
            commonEvents.Add(new CommonTrackingEvent(TrackingCommon.Error_StoreConnection, "view", TrackingEventTypes.Error, new Dictionary<string, string>() { { "st2", "Store_Error" } }, ThirdParty.KONTAGENT));
            commonEvents.Add(new CommonTrackingEvent(TrackingCommon.Error_View, "view", TrackingEventTypes.Dialog, new Dictionary<string, string>() { { "st2", "Error" } }, ThirdParty.KONTAGENT));
            commonEvents.Add(new CommonTrackingEvent(TrackingCommon.Error_WaitingForNetwork, "view", TrackingEventTypes.Error, new Dictionary<string, string>() { { "st2", "Waiting_For_Network" } }, ThirdParty.KONTAGENT));

            // Facebook login entries use the FBConnect category; only the logout click carries an
            // st value, st2 "Settings".
            commonEvents.Add(new CommonTrackingEvent(TrackingCommon.Facebook_LoginClick, "FB_connect_click", TrackingEventTypes.FBConnect, null, ThirdParty.KONTAGENT));
            commonEvents.Add(new CommonTrackingEvent(TrackingCommon.Facebook_LoginSuccess, "FB_connect_success", TrackingEventTypes.FBConnect, null, ThirdParty.KONTAGENT));
            commonEvents.Add(new CommonTrackingEvent(TrackingCommon.Facebook_LoginView, "FB_connect_view", TrackingEventTypes.FBConnect, null, ThirdParty.KONTAGENT));
            commonEvents.Add(new CommonTrackingEvent(TrackingCommon.Facebook_LogoutClick, "FB_connect_logout", TrackingEventTypes.FBConnect, new Dictionary<string, string>() { { "st2", "Settings" } }, ThirdParty.KONTAGENT));

            // Game_AwardLP is a Dialog event tagged st2 "Loyalty_Meter". The other Game entries
            // sit in Games with no st values, and Game_PaytableView reuses the generic name
            // "view".
            commonEvents.Add(new CommonTrackingEvent(TrackingCommon.Game_AwardLP, "loyalty_award", TrackingEventTypes.Dialog, new Dictionary<string, string>() { { "st2", "Loyalty_Meter" } }, ThirdParty.KONTAGENT));
            commonEvents.Add(new CommonTrackingEvent(TrackingCommon.Game_Exit, "exit", TrackingEventTypes.Games, null, ThirdParty.KONTAGENT));
            commonEvents.Add(new CommonTrackingEvent(TrackingCommon.Game_Loaded, "loaded", TrackingEventTypes.Games, null, ThirdParty.KONTAGENT));
            commonEvents.Add(new CommonTrackingEvent(TrackingCommon.Game_Loading, "loading", TrackingEventTypes.Games, null, ThirdParty.KONTAGENT));
            commonEvents.Add(new CommonTrackingEvent(TrackingCommon.Game_PaytableView, "view", TrackingEventTypes.Games, null, ThirdParty.KONTAGENT));
            commonEvents.Add(new CommonTrackingEvent(TrackingCommon.Game_PickBonusPick, "bonus_game_pick", TrackingEventTypes.Games, null, ThirdParty.KONTAGENT));
            commonEvents.Add(new CommonTrackingEvent(TrackingCommon.Game_WheelBonusSpin, "bonus_game_spin", TrackingEventTypes.Games, null, ThirdParty.KONTAGENT));
            commonEvents.Add(new CommonTrackingEvent(TrackingCommon.Game_BonusEnter, "bonus_game_enter", TrackingEventTypes.Games, null, ThirdParty.KONTAGENT));

            // The only entry in the GLP category; it uses the generic name "view" with no st
            // values.
            commonEvents.Add(new CommonTrackingEvent(TrackingCommon.GLP_GooglePlayLoyaltyCapView, "view", TrackingEventTypes.GLP, null, ThirdParty.KONTAGENT));

            // Help_View is a Dialog event with st2 "Help".
            commonEvents.Add(new CommonTrackingEvent(TrackingCommon.Help_View, "view", TrackingEventTypes.Dialog, new Dictionary<string, string>() { { "st2", "Help" } }, ThirdParty.KONTAGENT));

            // A Games event tagged st2 "Hourly_Bonus". It shares the name "collect" with
            // DailyBonus_Collect and VideoAdBonus_Collect, which differ by their st2 value.
            commonEvents.Add(new CommonTrackingEvent(TrackingCommon.HourlyBonus_Collect, "collect", TrackingEventTypes.Games, new Dictionary<string, string>() { { "st2", "Hourly_Bonus" } }, ThirdParty.KONTAGENT));

            // Level-up entries share st2 "Level_Up", except LevelUp_BenefitsView, which uses
            // "Level_Benefits". The names chips_award and loyalty_award are the same ones the
            // coupon entries use; only st2 tells them apart.
            commonEvents.Add(new CommonTrackingEvent(TrackingCommon.LevelUp_AutoSpinUnlock, "auto_spin_unlock", TrackingEventTypes.Dialog, new Dictionary<string, string>() { { "st2", "Level_Up" } }, ThirdParty.KONTAGENT));
            commonEvents.Add(new CommonTrackingEvent(TrackingCommon.LevelUp_AwardChips, "chips_award", TrackingEventTypes.Dialog, new Dictionary<string, string>() { { "st2", "Level_Up" } }, ThirdParty.KONTAGENT));
            commonEvents.Add(new CommonTrackingEvent(TrackingCommon.LevelUp_AwardLP, "loyalty_award", TrackingEventTypes.Dialog, new Dictionary<string, string>() { { "st2", "Level_Up" } }, ThirdParty.KONTAGENT));
            commonEvents.Add(new CommonTrackingEvent(TrackingCommon.LevelUp_AwardTokens, "tokens_award", TrackingEventTypes.Dialog, new Dictionary<string, string>() { { "st2", "Level_Up" } }, ThirdParty.KONTAGENT));
            commonEvents.Add(new CommonTrackingEvent(TrackingCommon.LevelUp_BenefitsView, "view", TrackingEventTypes.Dialog, new Dictionary<string, string>() { { "st2", "Level_Benefits" } }, ThirdParty.KONTAGENT));
            commonEvents.Add(new CommonTrackingEvent(TrackingCommon.LevelUp_LineUnlock, "line_unlock", TrackingEventTypes.Dialog, new Dictionary<string, string>() { { "st2", "Level_Up" } }, ThirdParty.KONTAGENT));
            commonEvents.Add(new CommonTrackingEvent(TrackingCommon.LevelUp_View, "view", TrackingEventTypes.Dialog, new Dictionary<string, string>() { { "st2", "Level_Up" } }, ThirdParty.KONTAGENT));

            // Location-service entries are filed under the Rewards category with no st values.
            commonEvents.Add(new CommonTrackingEvent(TrackingCommon.Location_ServiceAccept, "location_service_accept", TrackingEventTypes.Rewards, null, ThirdParty.KONTAGENT));
            commonEvents.Add(new CommonTrackingEvent(TrackingCommon.Location_ServiceShown, "location_service_view", TrackingEventTypes.Rewards, null, ThirdParty.KONTAGENT));

            // Low-funds entries share the Dialog category and are grouped by st2: "Low_Funds",
            // "High_Roller", "Insufficient_Loyalty" and "Low_Funds_SLR". The names view,
            // go_to_store and close repeat across these groups. For example,
            // LowFunds_ChipsGoToStore and LowFunds_HighRollerChipsGoToStore differ only by st2.
            commonEvents.Add(new CommonTrackingEvent(TrackingCommon.LowFunds_Chips, "view", TrackingEventTypes.Dialog, new Dictionary<string, string>() { { "st2", "Low_Funds" } }, ThirdParty.KONTAGENT));
            commonEvents.Add(new CommonTrackingEvent(TrackingCommon.LowFunds_ChipsGoToStore, "go_to_store", TrackingEventTypes.Dialog, new Dictionary<string, string>() { { "st2", "Low_Funds" } }, ThirdParty.KONTAGENT));
            commonEvents.Add(new CommonTrackingEvent(TrackingCommon.LowFunds_Close, "close", TrackingEventTypes.Dialog, new Dictionary<string, string>() { { "st2", "Low_Funds" } }, ThirdParty.KONTAGENT));
            commonEvents.Add(new CommonTrackingEvent(TrackingCommon.LowFunds_HighRollerChips, "view", TrackingEventTypes.Dialog, new Dictionary<string, string>() { { "st2", "High_Roller" } }, ThirdParty.KONTAGENT));
            commonEvents.Add(new CommonTrackingEvent(TrackingCommon.LowFunds_HighRollerChipsGoToStore, "go_to_store", TrackingEventTypes.Dialog, new Dictionary<string, string>() { { "st2", "High_Roller" } }, ThirdParty.KONTAGENT));
            commonEvents.Add(new CommonTrackingEvent(TrackingCommon.LowFunds_HighRollerChipsReduceBet, "reduce_bet", TrackingEventTypes.Dialog, new Dictionary<string, string>() { { "st2", "High_Roller" } }, ThirdParty.KONTAGENT));
            commonEvents.Add(new CommonTrackingEvent(TrackingCommon.LowFunds_LP, "view", TrackingEventTypes.Dialog, new Dictionary<string, string>() { { "st2", "Insufficient_Loyalty" } }, ThirdParty.KONTAGENT));
            commonEvents.Add(new CommonTrackingEvent(TrackingCommon.LowFunds_MLMChips, "view", TrackingEventTypes.Dialog, new Dictionary<string, string>() { { "st2", "Low_Funds_SLR" } }, ThirdParty.KONTAGENT));
            commonEvents.Add(new CommonTrackingEvent(TrackingCommon.LowFunds_MLMClick, "click", TrackingEventTypes.Dialog, new Dictionary<string, string>() { { "st2", "Low_Funds_SLR" } }, ThirdParty.KONTAGENT));
            commonEvents.Add(new CommonTrackingEvent(TrackingCommon.LowFunds_MLMClose, "close", TrackingEventTypes.Dialog, new Dictionary<string, string>() { { "st2", "Low_Funds_SLR" } }, ThirdParty.KONTAGENT));
            commonEvents.Add(new CommonTrackingEvent(TrackingCommon.LowFunds_MLMGoToStore, "go_to_store", TrackingEventTypes.Dialog, new Dictionary<string, string>() { { "st2", "Low_Funds_SLR" } }, ThirdParty.KONTAGENT));

            // The MegaLucky info entries use st2 "Mega_Lucky_Room_Info". The tutorial step uses
            // "Mega_Lucky_Room" in the Tutorial category and shares the name "tutorial_step" with
            // Tutorial_Step below.
            commonEvents.Add(new CommonTrackingEvent(TrackingCommon.MegaLucky_InfoView, "view", TrackingEventTypes.Dialog, new Dictionary<string, string>() { { "st2", "Mega_Lucky_Room_Info" } }, ThirdParty.KONTAGENT));
            commonEvents.Add(new CommonTrackingEvent(TrackingCommon.MegaLucky_InfoClick, "click", TrackingEventTypes.Dialog, new Dictionary<string, string>() { { "st2", "Mega_Lucky_Room_Info" } }, ThirdParty.KONTAGENT));
            commonEvents.Add(new CommonTrackingEvent(TrackingCommon.MegaLucky_TutorialStep, "tutorial_step", TrackingEventTypes.Tutorial, new Dictionary<string, string>() { { "st2", "Mega_Lucky_Room" } }, ThirdParty.KONTAGENT));

            // Monetization entries have no st values and use the Store category, except
            // Monetization_UnibillFailure, which is filed under Error.
            commonEvents.Add(new CommonTrackingEvent(TrackingCommon.Monetization_Cancel, "fe_transact_cancel", TrackingEventTypes.Store, null, ThirdParty.KONTAGENT));
            commonEvents.Add(new CommonTrackingEvent(TrackingCommon.Monetization_CelebrationCollect, "celebration_collect", TrackingEventTypes.Store, null, ThirdParty.KONTAGENT));
            commonEvents.Add(new CommonTrackingEvent(TrackingCommon.Monetization_CelebrationView, "celebration_view", TrackingEventTypes.Store, null, ThirdParty.KONTAGENT));
            commonEvents.Add(new CommonTrackingEvent(TrackingCommon.Monetization_Error, "fe_transact_error", TrackingEventTypes.Store, null, ThirdParty.KONTAGENT));
            commonEvents.Add(new CommonTrackingEvent(TrackingCommon.Monetization_Success, "fe_transact", TrackingEventTypes.Store, null, ThirdParty.KONTAGENT));
            commonEvents.Add(new CommonTrackingEvent(TrackingCommon.Monetization_SuccessFirst, "fe_first_transact", TrackingEventTypes.Store, null, ThirdParty.KONTAGENT));
            commonEvents.Add(new CommonTrackingEvent(TrackingCommon.Monetization_UnibillFailure, "failure", TrackingEventTypes.Error, null, ThirdParty.KONTAGENT));
            commonEvents.Add(new CommonTrackingEvent(TrackingCommon.Monetization_UnibillInitialize, "initialize", TrackingEventTypes.Store, null, ThirdParty.KONTAGENT));
            commonEvents.Add(new CommonTrackingEvent(TrackingCommon.Monetization_UnibillSuccess, "success", TrackingEventTypes.Store, null, ThirdParty.KONTAGENT));
            commonEvents.Add(new CommonTrackingEvent(TrackingCommon.Monetization_ValidationAttempt, "fe_validation_attempt", TrackingEventTypes.Store, null, ThirdParty.KONTAGENT));

            // Only Navigation_ApplicationFocus carries an st value here. Navigation_GamesView and
            // Navigation_HomeView both use the name "home_view" and differ only by category, Games
            // versus Navigation. Navigation_GameCardClick is also in Games, not Navigation.
            commonEvents.Add(new CommonTrackingEvent(TrackingCommon.Navigation_ApplicationFocus, "focus", TrackingEventTypes.Navigation, new Dictionary<string, string>() { { "st2", "application_focus" } }, ThirdParty.KONTAGENT));
            commonEvents.Add(new CommonTrackingEvent(TrackingCommon.Navigation_BackButton, "back", TrackingEventTypes.Navigation, null, ThirdParty.KONTAGENT));
            commonEvents.Add(new CommonTrackingEvent(TrackingCommon.Navigation_BuyButtonClick, "click", TrackingEventTypes.Navigation, null, ThirdParty.KONTAGENT));
            commonEvents.Add(new CommonTrackingEvent(TrackingCommon.Navigation_CrossPromoMenuCardClick, "MenuCard_click", TrackingEventTypes.Navigation, null, ThirdParty.KONTAGENT));
            commonEvents.Add(new CommonTrackingEvent(TrackingCommon.Navigation_GameCardClick, "game_card_click", TrackingEventTypes.Games, null, ThirdParty.KONTAGENT));
            commonEvents.Add(new CommonTrackingEvent(TrackingCommon.Navigation_GamesView, "home_view", TrackingEventTypes.Games, null, ThirdParty.KONTAGENT));
            commonEvents.Add(new CommonTrackingEvent(TrackingCommon.Navigation_HomeView, "home_view", TrackingEventTypes.Navigation, null, ThirdParty.KONTAGENT));
            commonEvents.Add(new CommonTrackingEvent(TrackingCommon.Navigation_MainMenuView, "menu", TrackingEventTypes.Navigation, null, ThirdParty.KONTAGENT));
            commonEvents.Add(new CommonTrackingEvent(TrackingCommon.Navigation_PlayOnFacebookMenuCardClick, "PlayOnFB_MenuCard_Click", TrackingEventTypes.Navigation, null, ThirdParty.KONTAGENT));
            commonEvents.Add(new CommonTrackingEvent(TrackingCommon.Navigation_GamesInfoBarSwipe, "games_info_bar_swipe", TrackingEventTypes.Navigation, null, ThirdParty.KONTAGENT));
            commonEvents.Add(new CommonTrackingEvent(TrackingCommon.Navigation_HomeInfoBarSwipe, "home_info_bar_swipe", TrackingEventTypes.Navigation, null, ThirdParty.KONTAGENT));

            // Both notification ids map to the same name "click" in the Notification category with
            // no st values. The two entries are identical except for their id.
            commonEvents.Add(new CommonTrackingEvent(TrackingCommon.Notification_AppOpened, "click", TrackingEventTypes.Notification, null, ThirdParty.KONTAGENT));
            commonEvents.Add(new CommonTrackingEvent(TrackingCommon.Notification_CouponRedeemed, "click", TrackingEventTypes.Notification, null, ThirdParty.KONTAGENT));

            // Progressive_Help is a Dialog event and Progressive_Win a Games event; neither has st
            // values.
            commonEvents.Add(new CommonTrackingEvent(TrackingCommon.Progressive_Help, "progressive_help", TrackingEventTypes.Dialog, null, ThirdParty.KONTAGENT));
            commonEvents.Add(new CommonTrackingEvent(TrackingCommon.Progressive_Win, "progressive_win_event", TrackingEventTypes.Games, null, ThirdParty.KONTAGENT));

            // Banner entries are plain Navigation events. Blocker entries use the MarketingBlocker
            // category and set both st1 "Dialog" and st2 "Marketing_Blocker".
            commonEvents.Add(new CommonTrackingEvent(TrackingCommon.Promo_BannerClick, "click", TrackingEventTypes.Navigation, null, ThirdParty.KONTAGENT));
            commonEvents.Add(new CommonTrackingEvent(TrackingCommon.Promo_BannerView, "view", TrackingEventTypes.Navigation, null, ThirdParty.KONTAGENT));
            commonEvents.Add(new CommonTrackingEvent(TrackingCommon.Promo_BlockerClick, "click", TrackingEventTypes.MarketingBlocker, new Dictionary<string, string>() { { "st1", "Dialog" }, { "st2", "Marketing_Blocker" } }, ThirdParty.KONTAGENT));
            commonEvents.Add(new CommonTrackingEvent(TrackingCommon.Promo_BlockerClose, "close", TrackingEventTypes.MarketingBlocker, new Dictionary<string, string>() { { "st1", "Dialog" }, { "st2", "Marketing_Blocker" } }, ThirdParty.KONTAGENT));
            commonEvents.Add(new CommonTrackingEvent(TrackingCommon.Promo_BlockerView, "view", TrackingEventTypes.MarketingBlocker, new Dictionary<string, string>() { { "st1", "Dialog" }, { "st2", "Marketing_Blocker" } }, ThirdParty.KONTAGENT));

            // Purchase-wheel entries use Dialog with st1 "Store" and st2 "Bonus_Purchase_Wheel".
            // The names do not mirror the ids: Close maps to "offer_no", Error to "offer_cancel"
            // and Success to "offer_spin".
            commonEvents.Add(new CommonTrackingEvent(TrackingCommon.PurchaseBonusWheel_Click, "offer_yes", TrackingEventTypes.Dialog, new Dictionary<string, string>() { { "st1", "Store" }, { "st2", "Bonus_Purchase_Wheel" } }, ThirdParty.KONTAGENT));
            commonEvents.Add(new CommonTrackingEvent(TrackingCommon.PurchaseBonusWheel_Close, "offer_no", TrackingEventTypes.Dialog, new Dictionary<string, string>() { { "st1", "Store" }, { "st2", "Bonus_Purchase_Wheel" } }, ThirdParty.KONTAGENT));
            commonEvents.Add(new CommonTrackingEvent(TrackingCommon.PurchaseBonusWheel_Collect, "offer_collect", TrackingEventTypes.Dialog, new Dictionary<string, string>() { { "st1", "Store" }, { "st2", "Bonus_Purchase_Wheel" } }, ThirdParty.KONTAGENT));
            commonEvents.Add(new CommonTrackingEvent(TrackingCommon.PurchaseBonusWheel_Error, "offer_cancel", TrackingEventTypes.Dialog, new Dictionary<string, string>() { { "st1", "Store" }, { "st2", "Bonus_Purchase_Wheel" } }, ThirdParty.KONTAGENT));
            commonEvents.Add(new CommonTrackingEvent(TrackingCommon.PurchaseBonusWheel_Success, "offer_spin", TrackingEventTypes.Dialog, new Dictionary<string, string>() { { "st1", "Store" }, { "st2", "Bonus_Purchase_Wheel" } }, ThirdParty.KONTAGENT));
            commonEvents.Add(new CommonTrackingEvent(TrackingCommon.PurchaseBonusWheel_View, "offer_view", TrackingEventTypes.Dialog, new Dictionary<string, string>() { { "st1", "Store" }, { "st2", "Bonus_Purchase_Wheel" } }, ThirdParty.KONTAGENT));

            // Each rating answer has its own name in the Navigation category, with no st values.
            commonEvents.Add(new CommonTrackingEvent(TrackingCommon.Rating_Later, "Rate_Us_Later", TrackingEventTypes.Navigation, null, ThirdParty.KONTAGENT));
            commonEvents.Add(new CommonTrackingEvent(TrackingCommon.Rating_No, "Rate_Us_No", TrackingEventTypes.Navigation, null, ThirdParty.KONTAGENT));
            commonEvents.Add(new CommonTrackingEvent(TrackingCommon.Rating_Yes, "Rate_Us_Yes", TrackingEventTypes.Navigation, null, ThirdParty.KONTAGENT));

            // Rewards_View uses "lobby_view", the same name as Wallet_View and
            // OtherLevels_RewardsView. Wallet_View differs by category, and
            // OtherLevels_RewardsView by its flags.
            commonEvents.Add(new CommonTrackingEvent(TrackingCommon.Rewards_Click, "rewards_click", TrackingEventTypes.Rewards, null, ThirdParty.KONTAGENT));
            commonEvents.Add(new CommonTrackingEvent(TrackingCommon.Rewards_InfoView, "view", TrackingEventTypes.Dialog, new Dictionary<string, string>() { { "st2", "Rewards_Info" } }, ThirdParty.KONTAGENT));
            commonEvents.Add(new CommonTrackingEvent(TrackingCommon.Rewards_Purchase, "rewards_purchase", TrackingEventTypes.Rewards, new Dictionary<string, string>() { { "st2", "Rewards_Purchase" } }, ThirdParty.KONTAGENT));
            commonEvents.Add(new CommonTrackingEvent(TrackingCommon.Rewards_View, "lobby_view", TrackingEventTypes.Rewards, null, ThirdParty.KONTAGENT));

            // Settings entries share st2 "Settings", the same value Facebook_LogoutClick uses.
            commonEvents.Add(new CommonTrackingEvent(TrackingCommon.Settings_Music, "music", TrackingEventTypes.Dialog, new Dictionary<string, string>() { { "st2", "Settings" } }, ThirdParty.KONTAGENT));
            commonEvents.Add(new CommonTrackingEvent(TrackingCommon.Settings_Sound, "sound", TrackingEventTypes.Dialog, new Dictionary<string, string>() { { "st2", "Settings" } }, ThirdParty.KONTAGENT));
            commonEvents.Add(new CommonTrackingEvent(TrackingCommon.Settings_View, "view", TrackingEventTypes.Dialog, new Dictionary<string, string>() { { "st2", "Settings" } }, ThirdParty.KONTAGENT));

            // The SPP and SingleOffer entries use identical names and categories; only their st2
            // value differs.
            commonEvents.Add(new CommonTrackingEvent(TrackingCommon.SPP_BundleClick, "Bundle_Click", TrackingEventTypes.Dialog, new Dictionary<string, string>() { { "st2", "SPP" } }, ThirdParty.KONTAGENT));
            commonEvents.Add(new CommonTrackingEvent(TrackingCommon.SPP_View, "view", TrackingEventTypes.Dialog, new Dictionary<string, string>() { { "st2", "SPP" } }, ThirdParty.KONTAGENT));

            commonEvents.Add(new CommonTrackingEvent(TrackingCommon.SingleOffer_BundleClick, "Bundle_Click", TrackingEventTypes.Dialog, new Dictionary<string, string>() { { "st2", "SingleOffer" } }, ThirdParty.KONTAGENT));
            commonEvents.Add(new CommonTrackingEvent(TrackingCommon.SingleOffer_View, "view", TrackingEventTypes.Dialog, new Dictionary<string, string>() { { "st2", "SingleOffer" } }, ThirdParty.KONTAGENT));

            // Store entries have no st values; Store_View uses the generic name "view" in the
            // Store category.
            commonEvents.Add(new CommonTrackingEvent(TrackingCommon.Store_BundleClick, "chip_bundle_click", TrackingEventTypes.Store, null, ThirdParty.KONTAGENT));
            commonEvents.Add(new CommonTrackingEvent(TrackingCommon.Store_View, "view", TrackingEventTypes.Store, null, ThirdParty.KONTAGENT));

            // Only the first-session entry carries st2. Tutorial_Step shares the name
            // "tutorial_step" with MegaLucky_TutorialStep but has no st value.
            commonEvents.Add(new CommonTrackingEvent(TrackingCommon.Tutorial_FirstSession, "first_session", TrackingEventTypes.Tutorial, new Dictionary<string, string>() { { "st2", "First_Session" } }, ThirdParty.KONTAGENT));
            commonEvents.Add(new CommonTrackingEvent(TrackingCommon.Tutorial_FirstSpin, "tutorial_first_spin", TrackingEventTypes.Tutorial, null, ThirdParty.KONTAGENT));
            commonEvents.Add(new CommonTrackingEvent(TrackingCommon.Tutorial_Step, "tutorial_step", TrackingEventTypes.Tutorial, null, ThirdParty.KONTAGENT));

            // VideoAdBonus_Click is recorded under the name "view", not "click". All four entries
            // share st2 "VideoAd_Bonus".
            commonEvents.Add(new CommonTrackingEvent(TrackingCommon.VideoAdBonus_Click, "view", TrackingEventTypes.Games, new Dictionary<string, string>() { { "st2", "VideoAd_Bonus" } }, ThirdParty.KONTAGENT));
            commonEvents.Add(new CommonTrackingEvent(TrackingCommon.VideoAdBonus_Collect, "collect", TrackingEventTypes.Games, new Dictionary<string, string>() { { "st2", "VideoAd_Bonus" } }, ThirdParty.KONTAGENT));
            commonEvents.Add(new CommonTrackingEvent(TrackingCommon.VideoAdBonus_WatchNo, "watch_Ad_No", TrackingEventTypes.Games, new Dictionary<string, string>() { { "st2", "VideoAd_Bonus" } }, ThirdParty.KONTAGENT));
            commonEvents.Add(new CommonTrackingEvent(TrackingCommon.VideoAdBonus_WatchYes, "watch_Ad_Yes", TrackingEventTypes.Games, new Dictionary<string, string>() { { "st2", "VideoAd_Bonus" } }, ThirdParty.KONTAGENT));

            commonEvents.Add(new CommonTrackingEvent(TrackingCommon.Wallet_ItemClick, "item_click", TrackingEventTypes.Wallet, null, ThirdParty.KONTAGENT));
            // Uses the dictionary initializer without parentheses, which builds the same kind of
            // dictionary. It sets st2 "Home" and st3 "RewardsWallet" and shares the name
            // "MenuCard_click" with Navigation_CrossPromoMenuCardClick, which has no st values.
            commonEvents.Add(new CommonTrackingEvent(TrackingCommon.Wallet_MenuClick, "MenuCard_click", TrackingEventTypes.Navigation, new Dictionary<string, string> { { "st2", "Home" }, { "st3", "RewardsWallet" } }, ThirdParty.KONTAGENT));
            commonEvents.Add(new CommonTrackingEvent(TrackingCommon.Wallet_View, "lobby_view", TrackingEventTypes.Wallet, null, ThirdParty.KONTAGENT));

            // Four-argument form: no dictionary argument and category None. The flags combine
            // ADJUST, KONTAGENT and OTHERLEVELS, so each of these entries carries three flags at
            // once.
            commonEvents.Add(new CommonTrackingEvent(TrackingCommon.Adjust_BundleClick, "Bundle_Click", TrackingEventTypes.None, ThirdParty.ADJUST | ThirdParty.KONTAGENT | ThirdParty.OTHERLEVELS));
            commonEvents.Add(new CommonTrackingEvent(TrackingCommon.Adjust_BuyButtonClick, "Buy_Button", TrackingEventTypes.None, ThirdParty.ADJUST | ThirdParty.KONTAGENT | ThirdParty.OTHERLEVELS));
            commonEvents.Add(new CommonTrackingEvent(TrackingCommon.Adjust_DailyBonus, "Daily_Bonus", TrackingEventTypes.None, ThirdParty.ADJUST | ThirdParty.KONTAGENT | ThirdParty.OTHERLEVELS));
            commonEvents.Add(new CommonTrackingEvent(TrackingCommon.Adjust_FirstHourlyBonusCollect, "Ret_1hr", TrackingEventTypes.None, ThirdParty.ADJUST | ThirdParty.KONTAGENT | ThirdParty.OTHERLEVELS));
            commonEvents.Add(new CommonTrackingEvent(TrackingCommon.Adjust_FirstSpin, "First_Spin", TrackingEventTypes.None, ThirdParty.ADJUST | ThirdParty.KONTAGENT | ThirdParty.OTHERLEVELS));
            commonEvents.Add(new CommonTrackingEvent(TrackingCommon.Adjust_PurchaseView, "Purchase_view", TrackingEventTypes.None, ThirdParty.ADJUST | ThirdParty.KONTAGENT | ThirdParty.OTHERLEVELS));
            commonEvents.Add(new CommonTrackingEvent(TrackingCommon.Adjust_Sale, "Sale", TrackingEventTypes.None, ThirdParty.ADJUST | ThirdParty.KONTAGENT | ThirdParty.OTHERLEVELS));
            commonEvents.Add(new CommonTrackingEvent(TrackingCommon.Adjust_Startup, "Startup", TrackingEventTypes.None, ThirdParty.ADJUST | ThirdParty.KONTAGENT | ThirdParty.OTHERLEVELS));
            
            #region OtherLevels
            // These entries carry only the OTHERLEVELS flag and the Rewards category. Three of
            // them reuse names from the KONTAGENT-only rewards entries ("view",
            // "rewards_purchase", "lobby_view"), so the chosen id decides which flag set comes
            // back.
            commonEvents.Add(new CommonTrackingEvent(TrackingCommon.OtherLevels_LevelUp, "Level_Up", TrackingEventTypes.Rewards, ThirdParty.OTHERLEVELS));
            commonEvents.Add(new CommonTrackingEvent(TrackingCommon.OtherLevels_RewardsDetailView, "view", TrackingEventTypes.Rewards, ThirdParty.OTHERLEVELS));
			commonEvents.Add(new CommonTrackingEvent(TrackingCommon.OtherLevels_RewardsPurchase, "rewards_purchase", TrackingEventTypes.Rewards, ThirdParty.OTHERLEVELS));
			commonEvents.Add(new CommonTrackingEvent(TrackingCommon.OtherLevels_RewardsView, "lobby_view", TrackingEventTypes.Rewards, ThirdParty.OTHERLEVELS));
			#endregion
		}
		
		/// <summary>
		/// Outputs the event for a given id.
		/// </summary>
		public CommonTrackingEvent GetCommonTrackingEvent(TrackingCommon eventId) {
			// Any scans the list to test for a match, then Find scans it again to fetch it, so a
			// hit walks up to about twice the list length. Both stop at the first entry whose
			// eventId equals the argument.
			if (commonEvents.Any(x => x.eventId == eventId)) {
				// Find returns the first match in insertion order. Any has already confirmed a
				// match, and the list never changes after construction, so Find cannot return null
				// here. CreateCopy is called on that entry, and its result, not the stored entry,
				// is returned.
				return commonEvents.Find(delegate(CommonTrackingEvent x) {
					// The conditional only passes on the comparison result; it behaves the same as
					// returning x.eventId == eventId.
					return (x.eventId == eventId) ? true : false;
				}).CreateCopy();
			} else {
				// On a miss the method logs through System.Diagnostics.Trace and returns null, so
				// every caller must handle null. Any TrackingCommon value not registered in the
				// constructor lands here. The TraceError call is only compiled in when the TRACE
				// symbol is defined.
				Trace.TraceError("Unable to find Anaylytics tracking event with eventId=" + eventId);
				return null;
			}			
		}
		
		/// <summary>
		/// Static and mutable, so one value is shared by every instance and subclass for the whole
		/// run. It starts as "Home_Card" and keeps whatever was last assigned; nothing in this
		/// class reads or writes it after initialization.
		/// </summary>
		public static string LastStoreViewSource = "Home_Card";
		
		/// <summary>
		/// Gets the analytics time from a float. 
		/// </summary>
		/// <returns>The analytics time.</returns>
		/// <param name="timeInSeconds">Time in seconds in decimal format.</param>
		public static string GetAnalyticsTime(float timeInSeconds) {
			// Converts seconds to whole milliseconds by multiplying by 1000 and casting to int,
			// which truncates toward zero. For example, 2.5f gives "2500", 0.0019f gives 1.9 and
			// so "1", and -0.5f gives "-500". Inputs above about 2,147,483 seconds exceed int
			// range, and C# leaves the result of such an unchecked float-to-int cast unspecified.
			return ((int)(timeInSeconds * 1000)).ToString();
		}
		
		/// <summary>
		/// Gets the application install age in seconds as string
		/// </summary>
		/// <returns>The install date serialized value.</returns>
		public static string GetInstallDate() {
			// TryParse always assigns this variable and sets it to 0 when parsing fails, so this
			// initial value is never read.
			long installDateFileTime = 0L;
			string retVal;

			// The stored preference is read as a decimal string and handed to FromFileTimeUtc, so
			// it must hold a Windows file time: 100-nanosecond ticks since 1601 UTC. A value that
			// fails to parse, or parses to zero or below, takes the else branch. The > 0 test also
			// keeps negative values away from FromFileTimeUtc, which rejects them with an
			// exception.
			if(long.TryParse(PlayerPrefs.GetString("InstallDate"), out installDateFileTime) && installDateFileTime > 0L) {
				// A positive value beyond DateTime's range still makes FromFileTimeUtc throw
				// ArgumentOutOfRangeException, and that exception propagates to the caller of
				// GetInstallDate.
				DateTime installDate = DateTime.FromFileTimeUtc(installDateFileTime);
				// The age is the current UTC time minus the install time, in whole seconds
				// truncated by the int cast: an install 90.7 seconds ago yields "90". If the
				// stored time lies in the future, the difference is negative and a negative number
				// string comes back.
				retVal = ((int)((DateTime.UtcNow.Subtract(installDate)).TotalSeconds)).ToString();
			} else {
				// An unparsable or non-positive stored value is reported as age "0". A valid
				// install less than one second old produces the same string.
				retVal = "0";
			}
			
			return retVal;
		}


        #region Variables & Properties

        /// <summary>
        /// Filled only by the constructor and read only by GetCommonTrackingEvent. Being private,
        /// it cannot be changed by subclasses, so the set of known ids is fixed once construction
        /// finishes.
        /// </summary>
        private List<CommonTrackingEvent> commonEvents;

		#endregion
	}
}
