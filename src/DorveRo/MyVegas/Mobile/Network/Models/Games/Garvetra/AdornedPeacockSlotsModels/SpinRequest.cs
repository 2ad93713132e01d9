/*
 * Adds an SW value to the base spin request. ToJson writes SO, CLP, FSRT and SW; from SpinReel
 * this gives CLP [3000, 30, 100] and SW 1500.
 */
using System.Collections.Generic;
using DorveRo.Network;
using DorveRo.MyVegas.Mobile.Network.Models.Games.SlotsModels;

namespace DorveRo.MyVegas.Mobile.Network.Models.Games.Garvetra.AdornedPeacockSlotsModels
{
  public class SpinRequest: SlotsModels.SpinRequest
  {
    public SpinRequest(int[] suppressedOutcomes, long[] clp, int[] fsrt, long sw)
      : base(suppressedOutcomes, clp, fsrt)
    {
      SW = sw;
    }

    public long SW { get; private set; }

    public override string ToJson()
    {
      var param = new Dictionary<string, object>();
      param.Add("SO", SO);
      param.Add("CLP", CLP);
      param.Add("FSRT", FSRT);
      param.Add("SW", SW);

      return JSONWrapper.Serialize(param);
    }
  }
}
