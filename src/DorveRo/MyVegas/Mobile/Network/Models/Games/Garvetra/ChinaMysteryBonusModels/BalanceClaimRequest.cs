/*
 * Request body for a balance claim; ToJson always serializes an empty dictionary with MiniJSON, so
 * the request carries no fields.
 */
namespace DorveRo.MyVegas.Mobile.Network.Models.Games.Garvetra.ChinaMysteryBonusModels
{
  using DorveRo.Network;
  using Newtonsoft.Json;
  using DorveRo.Network.Models;
  using System.Collections.Generic;

  public sealed class BalanceClaimRequest : IJsonSerializable
  {
    public BalanceClaimRequest()
    {
    }

    public string ToJson()
    {
      return JSONWrapper.Serialize(new Dictionary<string, object>(), JSONWrapper.JSONLibrary.MiniJSON);
    }
  }
}
