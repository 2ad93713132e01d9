/*
 * Reacts to a bonus trigger by setting GameToLaunch on the current ChinaMystery metadata. Only
 * "BalanceOfFortune" is handled, which launches the type of BalanceState; any other type logs an
 * error and leaves the metadata unchanged. The metadata must already be registered with
 * GameManager as this MetaData type.
 */
using DorveRo.MyVegas.Mobile.Network.Models.Games.Garvetra.ChinaMysteryBonusModels;
using DorveRo.MyVegas.Mobile.Network.Models.Games.Garvetra.ChinaMysterySlotsModels;
using System;
using DorveRo.MyVegas.Mobile.Network.Models.Games.Garvetra.ChinaMysteryGameModels;
using System.Collections.Generic;

namespace DorveRo.MyVegas.Mobile.Network.Models.Games.Garvetra.ChinaMysteryGameModels
{
  internal static class BonusModelUpdater
  {
    public static void ActivateAndInitBonus(string bonusGameType, IDictionary<string, object> bonusGameData)
    {
      MetaData data = (MetaData) GameManager.GetInstance().GetMetaData();
      switch (bonusGameType)
      {
        case "BalanceOfFortune":
          data.GameToLaunch = data.BalanceState.Type;
          break;
        default:
          PSLog.LogError("Unable to update bonus game state of unknown type[" + bonusGameType + "]", true, false);
          break;
      }
    }
  }
}
