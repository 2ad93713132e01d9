/*
 * Declares an ActivateAndInitBonus entry point that takes a bonus type and a data dictionary; its
 * body is empty, so a call changes nothing.
 */
using System.Collections.Generic;

namespace DorveRo.MyVegas.Mobile.Network.Models.Games.Garvetra.RichesDaikokuProgressiveGameModels
{
    internal static class BonusModelUpdater
    {
        public static void ActivateAndInitBonus(string bonusGameType, IDictionary<string, object> bonusGameData)
        {
        }
    }
}
