/*
 * Moves the current game to a bonus screen. It reads the registered metadata back from GameManager
 * and casts it to the ChinaShores MetaData, so another game's metadata would throw.
 */
using System;
using System.Collections.Generic;
using DorveRo.MyVegas.Mobile.Network.Models.Games.Garvetra.ChinaShoresBonusModels;

namespace DorveRo.MyVegas.Mobile.Network.Models.Games.Garvetra.ChinaShoresGameModels
{
	internal static class BonusModelUpdater
	{
		public static void ActivateAndInitBonus(string bonusGameType, IDictionary<string, object> bonusGameData)
		{
			var gameMetaData = (MetaData)GameManager.GetInstance().GetMetaData();
			// For now being in B is only the balance screen
			switch (bonusGameType)
			{
			case "BalanceOfFortune":
				// BalanceState must already be set, which is why MetaData assigns it before
				// registering and checking bonuses.
				gameMetaData.GameToLaunch = gameMetaData.BalanceState.Type;
				break;
			default:
				PSLog.LogError("Unable to update bonus game state of unknown type[" + bonusGameType + "]");
				break;
			}
		}
	}
}
