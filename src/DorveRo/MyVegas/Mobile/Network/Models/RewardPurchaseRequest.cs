/*
 * Request to buy a reward, holding the reward id and the buyer's name and email, set once by the
 * constructor and read-only to outside code.
 */
using Newtonsoft.Json;
using DorveRo.Network;
using System;
using System.Collections.Generic;

namespace DorveRo.MyVegas.Mobile.Network.Models
{
	public class RewardPurchaseRequest : IJsonSerializable
	{
		public RewardPurchaseRequest(int rewardId, string firstName, string lastName, string email)
		{
			this.RewardId = rewardId;
			this.FirstName = firstName;
			this.LastName = lastName;
			this.Email = email;
		}

		[JsonProperty]
		public String Email { get; protected set; }

		[JsonProperty]
		public String FirstName { get; protected set; }

		[JsonProperty]
		public String LastName { get; protected set; }

		[JsonProperty]
		public Int32 RewardId { get; protected set; }

		public String ToJson()
		{
			// Keys mirror the property names and the dictionary goes through MiniJSON, so the
			// JsonProperty attributes play no part in this output.
			Dictionary<String, Object> requestDict = new Dictionary<String, Object>()
			{
				{ "RewardId", this.RewardId },
				{ "FirstName", this.FirstName },
				{ "LastName", this.LastName },
				{ "Email", this.Email }
			};
			return JSONWrapper.Serialize(requestDict, JSONWrapper.JSONLibrary.MiniJSON);
		}
	}
}
