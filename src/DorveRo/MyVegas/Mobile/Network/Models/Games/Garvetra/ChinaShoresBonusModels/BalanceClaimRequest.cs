/*
 * Request body for a balance claim; ToJson always serializes an empty dictionary, so the request
 * carries no fields.
 */
using System.Collections.Generic;
using DorveRo.Network;

namespace DorveRo.MyVegas.Mobile.Network.Models.Games.Garvetra.ChinaShoresBonusModels
{
	public sealed class BalanceClaimRequest : IJsonSerializable
	{
		public BalanceClaimRequest () {}

		public string ToJson()
		{
			return JSONWrapper.Serialize (new Dictionary<string, object>());
		}
	}
}
