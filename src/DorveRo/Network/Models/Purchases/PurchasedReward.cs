/*
 * Plain reward purchase record with public setters and no serialization attributes or parsing
 * logic of its own. It holds descriptive text, links, cost, redemption details, expiry and a set
 * of status flags.
 */
using System;

namespace DorveRo.Network.Models.Purchases
{
	public class PurchasedReward
	{
		public PurchasedReward()
		{
		}

		public int TypeId { get; set; }

		public int TransactionId { get; set; }

		public string Name { get; set; }

		public string NameShort { get; set; }

		public string Description { get; set; }

		public string LocationName { get; set; }

		public string PropertyName { get; set; }

		public string OutletName { get; set; }

		public string ImageThumbUrl { get; set; }

		public string LinkUrl { get; set; }

		public string LinkLabel { get; set; }

		public string LinkDescription { get; set; }

		public decimal Cost { get; set; }

		/// <summary>
		/// Stored exactly as assigned; no space stripping happens on this model.
		/// </summary>
		public string RedemptionCode { get; set; }

		public DateTime Expires { get; set; }

		public bool UserCanCancel { get; set; }

		public string RedemptionHours { get; set; }

		public string RedemptionInstructionsExtended { get; set; }

		public string RedemptionPhone { get; set; }

		public string RefundPolicy { get; set; }

		public string TermsAndConditionsExtended { get; set; }

		/// <summary>
		/// Each flag is a separate bool, and nothing here keeps them exclusive of one another.
		/// </summary>
		public bool IsReserved { get; set; }

		public bool IsRedeemed { get; set; }

		public bool IsExpired { get; set; }

		public bool IsRefunded { get; set; }

		public bool IsCanceled { get; set; }
	}
}
