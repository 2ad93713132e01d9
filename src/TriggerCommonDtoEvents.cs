/*
 * Passes one server Common response on to the player, event and meta systems. TriggerAllEvents
 * runs TriggerEvents first, which updates balances, level and loyalty in that order. It then runs
 * TriggerMetaEvents, which handles unlocks, adventure, jackpots and bingo. Unlocks, level-up,
 * jackpots and the adventure-time step skip themselves when their part is null.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using DorveRo.Analytics;
using DorveRo.Network;
using DorveRo.Network.Models;
using UnityEngine;

/// <summary>
/// Place any static methods here if they occur on multiple constructions of Common DTOs and used to Generalize where we process those.
/// Created so that we can Trigger "common" events in more controlled manner.
/// </summary>
public static class TriggerCommonDtoEvents
{
	/// <summary>
	/// PlayerPrefs key that holds 1 while the loyalty cap is recorded as hit and 0 otherwise.
	/// </summary>
	private const string loyaltyCapHitKey = "GooglePlayLoyaltyCapHit";

	#region Common

	public static void TriggerAllEvents(Common common)
	{
		TriggerEvents(common);
		TriggerMetaEvents(common);
	}

	public static void TriggerMetaEvents(Common common)
	{
		UnlocksUpdate(common);
		TriggerAdventureTimeEvents(common);
		if( common.Jackpots != null )
		{
			SlotsMetaControllers.GetInstance().SlotsProgressiveController.setProgressiveData( common.Jackpots, false );
		}

		// Pass in bingo spin data
		SlotsMetaControllers.GetInstance().BingoCtrl.SpinResult(common.BingoPerSpinState);
		SlotsMetaControllers.GetInstance().AdventureController.UpdateAdventure(common.AdventureCommon);
	}

	public static void TriggerEvents(Common common)
	{
		BalancesUpdate(common);
		LevelUpdate(common);
		LoyaltyUpdate(common);
}

	public static void BalancesUpdate(Common common)
	{
		// Logs the current stack trace so that each balance update can be traced back to its
		// caller.
		PSLog.Log("BALANCES UPDATING: " + Environment.StackTrace, false, false);
		InformOfBalancesUpdate(common.Balances);
		PlayerProgressManagerBase.GetInstance().SetLevelInfo(common.LevelUpEvent);
	}

	public static void UnlocksUpdate(Common common)
	{
		if (common.Unlocks != null)
		{
			InformOfNewUnlocks(common.Unlocks);
		}
	}

	public static void LevelUpdate(Common common)
	{
		// Only a level-up fires the level events. OnLevelUpStart gets the level-up deltas for
		// credits, loyalty and premium, taken from Balances.
		if (common.LevelUpEvent != null )
		{
			PlayerProgressManager.GetInstance().SetLevelInfo(common.LevelUpEvent);
			EventManager.OnUpdatedUserLevel(common.LevelUpEvent.Level);
			EventManager.OnLevelUpStart(common.LevelUpEvent.Level, common.Balances.GetDeltaTotal(DeltaCurrencyType.Credits, DeltaReason.LevelUp), common.Balances.GetDeltaTotal(DeltaCurrencyType.Loyalty, DeltaReason.LevelUp), common.Balances.GetDeltaTotal(DeltaCurrencyType.Premium, DeltaReason.LevelUp));
			EventManager.OnRefreshServerProducts();
		}
	}

	public static void LoyaltyUpdate(Common common)
	{
		// The accumulator and availability are broadcast on every call, before the cap bookkeeping
		// below.
		EventManager.OnLoyaltyAccumulator(common.LoyaltyAccumulator, common.IsLoyaltyAvailable);
		bool loyaltyPopupShowed = false;
		// Example: on the first run with loyalty unavailable, the key is set to 1 but
		// loyaltyPopupShowed stays false, so the cap-view event is still logged. Later calls read
		// back 1 and skip the event. When loyalty is available again, the key is reset to 0, so
		// the next time the cap is hit the event is logged again.
		if( PlayerPrefs.HasKey( loyaltyCapHitKey ) )
		{
			loyaltyPopupShowed = PlayerPrefs.GetInt(loyaltyCapHitKey) == 1 ? true:false;
		}
		else {
			if ( !common.IsLoyaltyAvailable)
			{
				PlayerPrefs.SetInt(loyaltyCapHitKey, 1);
				PlayerPrefs.Save();
			}else
			{
				PlayerPrefs.SetInt(loyaltyCapHitKey, 0);
				PlayerPrefs.Save();
			}
		}
		if( !common.IsLoyaltyAvailable && !loyaltyPopupShowed )
		{
			UniversalAnalyticsManager.Instance.LogEventWithParameters(ConfigManager.Analytics.GetCommonTrackingEvent(TrackingCommon.GLP_GooglePlayLoyaltyCapView),new Dictionary<string, string>{{"st2", "Limit_Hit"}});
			PlayerPrefs.SetInt(loyaltyCapHitKey, 1);
			PlayerPrefs.Save();
		}else if( common.IsLoyaltyAvailable && loyaltyPopupShowed )
		{
			PlayerPrefs.SetInt(loyaltyCapHitKey, 0);
			PlayerPrefs.Save();
		}
	}

	public static void TriggerAdventureTimeEvents(Common common)
	{
		if (common.AdventureCommon != null)
		{
			// The adventure credits are read only to be logged. UpdateAdventure receives the
			// adventure DTO itself.
			decimal adventureChips = common.Balances.GetDeltaTotal(DeltaCurrencyType.Credits, DeltaReason.Adventure);
			Trace.TraceInformation("Adventure triggered =====> " + adventureChips.ToString());
			AdventureCommonDTO adventure = common.AdventureCommon;
			SlotsMetaControllers.GetInstance().AdventureController.UpdateAdventure(adventure);
		}
	}

	#endregion

	#region Private methods

	private static void InformOfBalancesUpdate(Balances newBalances)
	{
		PlayerProgressManager.GetInstance().UpdateBalances(newBalances);
	}

	private static void InformOfNewUnlocks(Unlocks newUnlocks)
	{
		PlayerProgressManager.GetInstance().UpdateUnlocks(newUnlocks);
	}

	#endregion
}
