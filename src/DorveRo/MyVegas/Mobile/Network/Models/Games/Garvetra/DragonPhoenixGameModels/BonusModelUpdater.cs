/*
 * The switch has only a default case, so every call logs an error naming the bonus type and
 * updates no state.
 */
using System.Collections.Generic;

namespace DorveRo.MyVegas.Mobile.Network.Models.Games.Garvetra.DragonPhoenixGameModels
{
    internal static class BonusModelUpdater
    {
        public static void ActivateAndInitBonus(string bonusGameType, IDictionary<string, object> bonusGameData)
        {
            switch (bonusGameType)
            {

                default:
                    PSLog.LogError("Unable to update bonus game state of unknown type[" + bonusGameType + "]", true, false);
                    break;
            }
        }
    }
}
