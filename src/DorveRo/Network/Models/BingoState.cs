/*
 * Holds the state of a bingo promotion: its type, settings, thresholds, card, collected and hopper
 * numbers, end date and premium award. It is filled either by Newtonsoft through the JsonProperty
 * setters or by hand with FromJson. FromJson passes any non-null parsed object on to
 * FromDictionary, which overwrites the fields in one pass.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;

namespace DorveRo.Network.Models
{
	public class BingoState : IJsonParser, IBingoState
	{
		public BingoState()
		{
		}

		[JsonProperty]
		public DateTime EndDate { get; private set; }

		[JsonProperty]
		public string BingoType { get; private set; }

		[JsonProperty]
		public string PromoSetting { get; private set; }

		[JsonProperty]
		public int BingosToComplete { get; private set; }

		[JsonProperty]
		public int DrawThreshold { get; private set; }

		[JsonProperty]
		public int MinBetTier { get; private set; }

		[JsonProperty]
		public decimal EstimatedPremiumAward { get; private set; }

		[JsonProperty]
		public decimal? PremiumAwardedAmount { get; private set; }

		[JsonProperty]
		public List<string> GamesWhiteList { get; private set; }

		[JsonProperty]
		public List<int> BingoCard { get; private set; }

		[JsonProperty]
		public List<int> CollectedNumbers { get; private set; }

		[JsonProperty]
		public List<int> HopperContent { get; private set; }

		public void FromJson(object parsedJson)
		{
			// A null input leaves all fields unchanged instead of failing. Any non-null value must
			// be a string-keyed dictionary of objects, or the cast throws.
			if (parsedJson != null)
			{
				FromDictionary((Dictionary<string, object>)parsedJson);
			}
		}

		public void FromDictionary(IDictionary<string, object> dictionary)
		{
			BingoType = dictionary.GetString("BingoType");
			PromoSetting = dictionary.GetString("PromoSetting");
			BingosToComplete = dictionary.GetInt("BingosToComplete");
			DrawThreshold = dictionary.GetInt("DrawThreshold");
			MinBetTier = dictionary.GetInt("MinBetTier");
			EstimatedPremiumAward = dictionary.GetDecimal("EstimatedPremiumAward");

			// Without the key, the nullable amount keeps its earlier value, so on a new object it
			// stays null.
			if (dictionary.ContainsKey("PremiumAwardedAmount"))
			{
				PremiumAwardedAmount = dictionary.GetDecimal("PremiumAwardedAmount");
			}

			// These four lists have no null check on GetEnumerable, so each key must yield a
			// sequence or Select throws. Each call builds new lists.
			GamesWhiteList = new List<string>(dictionary.GetEnumerable("GamesWhiteList").Select(x => x.AsString()));
			BingoCard = new List<int>(dictionary.GetEnumerable("BingoCard").Select(x => x.AsInt()));
			CollectedNumbers = new List<int>(dictionary.GetEnumerable("CollectedNumbers").Select(x => x.AsInt()));
			HopperContent = new List<int>(dictionary.GetEnumerable("HopperContent").Select(x => x.AsInt()));
			EndDate = dictionary.GetDateTime("EndDate");
		}
	}
}
