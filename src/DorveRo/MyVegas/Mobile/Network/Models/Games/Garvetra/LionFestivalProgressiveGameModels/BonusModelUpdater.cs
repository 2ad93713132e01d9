/*
 * Switches the game's launch target to its bonus game when a bonus is reported active. It reads
 * the current MetaData from GameManager, so that MetaData must be registered first; the cast
 * throws if the registered object is a different MetaData type.
 */
using System;
using System.Collections.Generic;
using DorveRo.MyVegas.Mobile.Network.Models.Games.Garvetra.LionFestivalProgressiveBonusModels;

namespace DorveRo.MyVegas.Mobile.Network.Models.Games.Garvetra.LionFestivalProgressiveGameModels
{    
    static class BonusModelUpdater
    {
        public static void ActivateAndInitBonus(string bonusGameType, IDictionary<string, object> bonusGameData)
        {
            MetaData metaData = (MetaData)GameManager.GetInstance().GetMetaData();

            switch (bonusGameType)
            {
                // This is the only known type, and it makes GameToLaunch the BalanceState type
                // name. Any other type logs an error and changes nothing.
                case "BalanceOfFortune":
                    metaData.GameToLaunch = metaData.BalanceState.Type;
                    break;
                default:
                    PSLog.LogError("Unable to update bonus game state of unknown type[" + bonusGameType + "]");
                    break;
            }
        }
    }
}
