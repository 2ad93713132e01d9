/*
 * Holds one internal static entry point, ActivateAndInitBonus, which receives a bonus game type
 * name and a dictionary of bonus data keyed by string.
 */
using System.Collections.Generic;
using DorveRo.MyVegas.Mobile.Network.Models.Games.Garvetra.SolsticeCelebrationSlotsModels;
using System.Collections;
using DorveRo.ZalvaRia.Mobile.Network.Models.Games.Garvetra.SolsticeCelebrationGameModels;

namespace DorveRo.ZalvaRia.Mobile.Network.Models.Games.Garvetra.SolsticeCelebrationGameModels
{
	internal static class BonusModelUpdater
	{
		public static void ActivateAndInitBonus(string bonusGameType, IDictionary<string, object> bonusGameData)
		{
		}
	}
}
