/*
 * Network models for the game's bonus: a bonus State that adds nothing to its base, an empty claim
 * request, and the claim result read back from the server.
 */
using System.Collections.Generic;
using DorveRo.MyVegas.Mobile.Network.Models.Games.BonusModels;
using DorveRo.Network;
using DorveRo.Network.Models;
using UnityEngine;

namespace DorveRo.ZalvaRia.Mobile.Network.Models.Games.Garvetra.BullMysteryBonusModels
{
	public sealed class State : DorveRo.MyVegas.Mobile.Network.Models.Games.BonusModels.State
	{
		public State(string type, IDictionary<string,object> dictionary) : base(type, dictionary)
		{
		}
		
		/// <summary>
		/// The dictionary is ignored, so the state keeps what its base read at construction.
		/// </summary>
		public void Update(IDictionary<string,object> dictionary)
		{
		}
	}

	public sealed class BalanceClaimRequest : IJsonSerializable
	{
		public BalanceClaimRequest()
		{
		}

		/// <summary>
		/// Serializes an empty dictionary, so the claim request carries no fields.
		/// </summary>
		public string ToJson()
		{
			return JSONWrapper.Serialize(new Dictionary<string, object>(), JSONWrapper.JSONLibrary.MiniJSON);
		}
	}
	
	public sealed class BalanceClaimResult
	{
		public BalanceClaimResult()
		{
		}

		/// <summary>
		/// Newtonsoft calls this constructor on deserialization because the properties have private
		/// setters.
		/// </summary>
		[Newtonsoft.Json.JsonConstructor]
		public BalanceClaimResult(Common common, decimal moneyLeft)
		{
            Common = common;
            MoneyLeft = moneyLeft;
		}

		[Newtonsoft.Json.JsonProperty]
		public Common Common { get; private set; }

		[Newtonsoft.Json.JsonProperty]
		public decimal MoneyLeft { get; private set; }
	}
}
