using System.Collections.Generic;
using DorveRo.ZalvaRia.Mobile.Network.Models.Commands;
using DorveRo.ZalvaRia.Mobile.Network.Models.Common.DTO;
using DorveRo.ZalvaRia.Mobile.Network.Models.Games.Garvetra.SolsticeCelebrationSlotsModels;
using DorveRo.ZalvaRia.Mobile.Network.Models.Games.Slots.Controller;
using System.Collections;
using DorveRo.ZalvaRia.Mobile.Network.Models.Games.Garvetra.SolsticeCelebrationGameModels;

namespace DorveRo.ZalvaRia.Mobile.Network.Models.Games.Garvetra.SolsticeCelebrationGameModels
{
	internal static class BonusModelUpdater
	{
		/// <summary>
		/// The body is empty, so the bonus type and data passed in have no effect.
		/// </summary>
		public static void ActivateAndInitBonus(string bonusGameType, IDictionary<string, object> bonusGameData)
		{
		}
	}
}
