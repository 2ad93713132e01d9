/*
 * Dispatches bonus-game activation by type name. With only a default branch, every type logs an
 * error and no state changes.
 */
using System.Collections.Generic;
using DorveRo.ZalvaRia.Mobile.Network.Models.Games.Garvetra.WildAztecBonusModels;

namespace DorveRo.ZalvaRia.Mobile.Network.Models.Games.Garvetra.WildAztecGameModels
{
	static class BonusModelUpdater
	{
		public static void ActivateAndInitBonus(string bonusGameType, IDictionary<string, object> bonusGameData)
		{
			switch(bonusGameType)
			{
			default:
				// String concatenation turns a null type into empty brackets.
				PSLog.LogError("Unable to update bonus game state of unknown type[" + bonusGameType + "]");
			break;
			}
		}
	}
}
