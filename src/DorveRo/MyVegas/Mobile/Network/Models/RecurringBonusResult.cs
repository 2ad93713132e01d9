/*
 * Holds updated balances and the time the next collection opens, both set only through Newtonsoft
 * deserialization.
 */
using Newtonsoft.Json;
using DorveRo.Network.Models;
using System;

namespace DorveRo.MyVegas.Mobile.Network.Models
{
	public class RecurringBonusResult
	{
		public RecurringBonusResult()
		{
		}

		[JsonProperty]
		public Balances Balances { get; private set; }

		[JsonProperty]
		public DateTime NextCollectAt { get; private set; }
	}
}
