/*
 * Supplies the callback that MetaData hands to State.CheckBonusGame, taking a bonus type name and
 * that bonus's data dictionary.
 */
using System.Collections.Generic;
 
namespace DorveRo.MyVegas.Mobile.Network.Models.Games.Garvetra.RioDreamsGameModels
{
	internal static class BonusModelUpdater
	{
		public static void ActivateAndInitBonus(string bonusGameType, IDictionary<string, object> bonusGameData)
		{
		}
	}
}
