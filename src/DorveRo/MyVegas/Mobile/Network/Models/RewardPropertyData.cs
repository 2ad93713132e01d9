/*
 * Reward property record holding an id and two image URLs, with a multi-line ToString.
 */
using DorveRo.Network;
using Newtonsoft.Json;
using System;

namespace DorveRo.MyVegas.Mobile.Network.Models
{
	public class RewardPropertyData : IRewardPropertyData
	{
		public RewardPropertyData()
		{
		}

		[JsonProperty]
		public int Id { get; set; }

		[JsonProperty]
		public string PropertyImageUrl { get; set; }

		[JsonProperty]
		public string LogoImageUrl { get; set; }

		public override String ToString ()
		{
			// Builds one "[Name] = value" line per property inside braces; null URLs print as
			// empty because string concatenation treats null as empty.
			string output = string.Empty;
			output += "RewardPropertyData\n{\n";
			output += "  [Id] = " + this.Id + "\n";
			output += "  [PropertyImageUrl] = " + this.PropertyImageUrl + "\n";
			output += "  [LogoImageUrl] = " + this.LogoImageUrl + "\n";
			output += "}";
			return output;
		}
	}
}
