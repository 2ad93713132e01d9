/*
 * Pairs a gift token with a credit value, serialized by Json.NET and printed for logs as a
 * tab-indented two-line block.
 */
using Newtonsoft.Json;

namespace DorveRo.Network
{
	public class GiftingDataInfo : IGiftingDataInfo
	{
		private readonly string toStringFormat;

		/// <summary>
		/// Defaults to an empty token and zero credits.
		/// </summary>
		public GiftingDataInfo() :
			this(string.Empty, 0)
		{ }

		public GiftingDataInfo(string giftToken, decimal creditsValue)
		{
			GiftingToken = giftToken;
			CreditsValue = creditsValue;
			toStringFormat = "\t\tGiftingToken: {0}, \n \t\tCreditsValue: {1} \n";
		}

		[JsonProperty]
		public string GiftingToken { get;  set; }

		[JsonProperty]
		public decimal CreditsValue { get;  set; }

		public override string ToString()
		{
			return string.Format(toStringFormat, GiftingToken, CreditsValue);
		}
	}
}
