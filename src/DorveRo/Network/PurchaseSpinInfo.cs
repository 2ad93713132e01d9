/*
 * Spin token and wheel wedges attached to a purchase; the parameterless constructor chains in an
 * empty token, and ToString prints the token through the format fixed in the constructor.
 */
using Newtonsoft.Json;
using DorveRo.Network.Models;

using System;
using System.Collections.Generic;

namespace DorveRo.Network
{
	public class PurchaseSpinInfo
	{
		private readonly String toStringFormat;

		public PurchaseSpinInfo() : this(String.Empty)
		{
		}

		public PurchaseSpinInfo(String spinToken)
		{
			this.SpinToken = spinToken;
			this.toStringFormat = "\t\tGiftingToken: {0}\n";
		}
			
		[JsonProperty]
		public String SpinToken { get; set; }

		[JsonProperty]
		public ICollection<Wedge> Wedges { get; set; }

		public override String ToString()
		{
			return String.Format(this.toStringFormat, this.SpinToken);
		}
	}
}
