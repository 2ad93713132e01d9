/*
 * Request body for a balance claim; ToJson always serializes an empty dictionary, so it carries no
 * fields.
 */
using DorveRo.Network;
using System.Collections.Generic;

namespace DorveRo.MyVegas.Mobile.Network.Models.Games.Garvetra.AdornedPeacockBonusModels
{
  public sealed class BalanceClaimRequest : IJsonSerializable
  {
    public BalanceClaimRequest()
    {
    }

    public string ToJson()
    {
      var param = new Dictionary<string, object>();

      return JSONWrapper.Serialize(param);
    }    
  }
}
