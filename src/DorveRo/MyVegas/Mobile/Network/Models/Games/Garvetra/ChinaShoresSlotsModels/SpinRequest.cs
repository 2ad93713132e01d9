/*
 * Slots spin request with one extra field, SW, which its own ToJson writes next to the base
 * class's SO, CLP and FSRT.
 */
using System.Collections.Generic;
using DorveRo.Network;
using DorveRo.Network.Models;
using DorveRo.MyVegas.Mobile.Network.Models.Games.SlotsModels;

namespace DorveRo.MyVegas.Mobile.Network.Models.Games.Garvetra.ChinaShoresSlotsModels
{
	public class SpinRequest : Games.SlotsModels.SpinRequest
	{
		public long SW { get; private set; }

		public SpinRequest (int[] suppressedOutcomes, long[] clp, int[] fsrt, long sw) : base(suppressedOutcomes, clp, fsrt)
		{
			this.SW = sw;
		}

		public override string ToJson ()
		{
			// The keys SO, CLP, FSRT and SW are the wire names the server receives.
			Dictionary<string, object> dict = new Dictionary<string, object>();
			dict.Add("SO", SO);
			dict.Add("CLP", CLP);
			dict.Add("FSRT", FSRT);
			dict.Add("SW", SW);

			return JSONWrapper.Serialize(dict);
		}
	}
}
