/*
 * Spin request that adds an SW value to the base fields and serializes SO, CLP, FSRT and SW as one
 * flat JSON object through MiniJSON.
 */
using System.Collections.Generic;
using DorveRo.Network;

namespace DorveRo.MyVegas.Mobile.Network.Models.Games.Garvetra.FlyingFortuneSlotsModels
{
	public class SpinRequest : SlotsModels.SpinRequest {
		
		public long SW { get; private set; }
		
		public SpinRequest(int[] suppressedOutcomes, long[] clp, int[] fsrt, long sw) : base(suppressedOutcomes, clp, fsrt){
			this.SW = sw;
		}
		
		public override string ToJson()
		{
			Dictionary<string, object> dictionary = new Dictionary<string, object>();
			dictionary.Add("SO", SO);
			dictionary.Add("CLP", CLP);
			dictionary.Add("FSRT", FSRT);
			dictionary.Add("SW", SW);
			
			return JSONWrapper.Serialize(dictionary, JSONWrapper.JSONLibrary.MiniJSON);
		}
	}
}
