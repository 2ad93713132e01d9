/*
 * Reward purchase record that can be filled two ways: Newtonsoft deserialization through the
 * JsonProperty attributes, or the IJsonParser path where FromJson casts an already-parsed object
 * to a dictionary and FromDictionary copies each key into its property. Both paths route the
 * redemption code through a setter that strips spaces, and the dictionary path turns the expiry
 * string into a DateTime with ParseDateTime, which logs instead of throwing when the text cannot
 * be parsed.
 */
using Newtonsoft.Json;
using DorveRo.Network;
using System;
using System.Collections.Generic;

namespace DorveRo.MyVegas.Mobile.Network.Models
{
	public class PurchasedReward : IJsonParser, IPurchasedReward
	{
		/// <summary>
		/// Backing field for RedemptionCode so the setter can normalize the value before storing
		/// it.
		/// </summary>
		private String _RedemptionCode;

		public PurchasedReward()
		{
		}

		[JsonProperty]
		public int TypeId { get; private set; }

		[JsonProperty]
		public int TransactionId { get; private set; }

		[JsonProperty]
		public string Name { get; private set; }

		[JsonProperty]
		public string NameShort { get; private set; }

		[JsonProperty]
		public string Description { get; private set; }

		[JsonProperty]
		public string LocationName { get; private set; }

		[JsonProperty]
		public string PropertyName { get; private set; }

		[JsonProperty]
		public string OutletName { get; private set; }

		[JsonProperty]
		public string ImageThumbUrl { get; private set; }

		[JsonProperty]
		public string LinkUrl { get; private set; }

		[JsonProperty]
		public string LinkLabel { get; private set; }

		[JsonProperty]
		public string LinkDescription { get; private set; }

		[JsonProperty]
		public int Status { get; private set; }

		[JsonProperty]
		public decimal Cost { get; private set; }

		/// <summary>
		/// If an invalid characters are included in the redemption code, remove them
		/// </summary>
		/// <value>The redemption code.</value>
		[JsonProperty]
		public string RedemptionCode 
		{
			get{ return this._RedemptionCode;}
            // Removes every space but keeps null as null, e.g. "AB 12 CD" becomes "AB12CD"; other
            // whitespace such as tabs is left in place.
            private set { this._RedemptionCode = value == null ? null : value.Replace (" ", string.Empty); }
		}

		[JsonProperty]
		public DateTime Expires { get; private set; }

		[JsonProperty]
		public bool UserCanCancel { get; private set; }

		[JsonProperty]
		public string RedemptionHours { get; private set; }

		[JsonProperty]
		public string RedemptionInstructionsExtended { get; private set; }

		[JsonProperty]
		public string RedemptionPhone { get; private set; }

		[JsonProperty]
		public string RefundPolicy { get; private set; }

		[JsonProperty]
		public string TermsAndConditionsExtended { get; private set; }

		[JsonProperty]
		public bool IsReserved { get; private set; }

		[JsonProperty]
		public bool IsRedeemed { get; private set; }

		[JsonProperty]
		public bool IsExpired { get; private set; }

		[JsonProperty]
		public bool IsRefunded { get; private set; }

		[JsonProperty]
		public bool IsCanceled { get; private set; }

		/// <summary>
		/// Reads values through the dictionary helpers, using keys that match the property names;
		/// the redemption code and expiry get extra handling below.
		/// </summary>
		public void FromDictionary ( IDictionary<String, Object> dictonary )
		{
			this.TypeId = dictonary.GetInt ( "TypeId" );
			this.TransactionId = dictonary.GetInt ( "TransactionId" );
			this.Name = dictonary.GetString ( "Name" );
			this.NameShort = dictonary.GetString ( "NameShort" );
			this.Description = dictonary.GetString ( "Description" );
			this.LocationName = dictonary.GetString ( "LocationName" );
			this.PropertyName = dictonary.GetString ( "PropertyName" );
			this.OutletName = dictonary.GetString ( "OutletName" );
			this.ImageThumbUrl = dictonary.GetString ( "ImageThumbUrl" );
			this.LinkUrl = dictonary.GetString ( "LinkUrl" );
			this.LinkLabel = dictonary.GetString ( "LinkLabel" );
			this.LinkDescription = dictonary.GetString ( "LinkDescription" );
			this.Status = dictonary.GetInt ( "Status" );
			this.Cost = dictonary.GetDecimal ( "Cost" );
			this.RedemptionCode = dictonary.GetString ( "RedemptionCode" ).Replace ( " ", string.Empty );
			// Expiry arrives as text; an unparseable value leaves DateTime.MinValue here rather
			// than failing the whole copy.
			this.Expires = ParseDateTime ( dictonary.GetString ( "Expires" ) );
			this.RedemptionHours = dictonary.GetString ( "RedemptionHours" );
			this.RedemptionInstructionsExtended = dictonary.GetString ( "RedemptionInstructionsExtended" );
			this.RedemptionPhone = dictonary.GetString ( "RedemptionPhone" );
			this.RefundPolicy = dictonary.GetString ( "RefundPolicy" );
			this.TermsAndConditionsExtended = dictonary.GetString ( "TermsAndConditionsExtended" );
		}

		public DateTime ParseDateTime ( string dateStr )
		{
			DateTime expiresTime;

			// TryParse uses the current culture and sets expiresTime to its default on failure, so
			// the method returns DateTime.MinValue after logging.
			if ( DateTime.TryParse ( dateStr, out expiresTime ) == false )
			{
				PSLog.LogError ( "PurchasedReward::ParseDateTime() - Unable to parse System.DateTime from the following string: " + dateStr );
			}

			return expiresTime;
		}

		public void FromJson(Object parsedJson)
		{
			// The cast throws InvalidCastException unless the parsed object is a
			// Dictionary<String, Object>, so the parser must produce that exact type.
			this.FromDictionary((Dictionary<String, Object>)parsedJson);
		}
	}
}
