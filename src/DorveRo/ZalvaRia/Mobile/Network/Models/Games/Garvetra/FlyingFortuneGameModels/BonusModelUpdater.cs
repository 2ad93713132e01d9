/*
 * Handles bonus-game setup requests by bonus type name. The switch has only a default branch, so
 * every type, including null, logs an error, and bonusGameData is never read.
 */
using System.Collections.Generic;
using DorveRo.MyVegas.Mobile.Network.Models.Games.SlotsModels;

namespace DorveRo.ZalvaRia.Mobile.Network.Models.Games.Garvetra.FlyingFortuneGameModels
{
    internal static class BonusModelUpdater
    {
        public static void ActivateAndInitBonus(string bonusGameType, IDictionary<string, object> bonusGameData)
        {
            switch (bonusGameType)
            {
                default:
                    PSLog.LogError("Unable to update bonus game state of unknown type[" + bonusGameType + "]");
                    break;
            }
        }
    }
}
