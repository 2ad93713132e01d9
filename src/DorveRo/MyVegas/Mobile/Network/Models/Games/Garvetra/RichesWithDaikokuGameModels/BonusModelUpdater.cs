/*
 * Internal static helper with one method that takes a bonus game type name and its data
 * dictionary.
 */
using System.Collections.Generic;

namespace DorveRo.MyVegas.Mobile.Network.Models.Games.Garvetra.RichesWithDaikokuGameModels
{
    internal static class BonusModelUpdater
    {
        public static void ActivateAndInitBonus(string bonusGameType, IDictionary<string, object> bonusGameData)
        {
        }
    }
}
