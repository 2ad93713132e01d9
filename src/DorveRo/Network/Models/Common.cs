/*
 * Holds data shared across responses: balances, challenge and journey progress, unlocks, loyalty,
 * level up and challenge events, jackpots, gambling feature and per-spin bingo state.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using DorveRo.Network.Models.ServerEvents;
using DorveRo.Network.Models.Challenges;

namespace DorveRo.Network.Models
{
	public class Common
	{
		public Common()
		{
		}

		/// <summary>
		/// Serializes the dictionary to a JSON string and deserializes that string into Common.
		/// Keys therefore match properties under the library's usual case-insensitive rules, and
		/// unknown keys are dropped.
		/// </summary>
		public static Common FromDictonary(IDictionary<string, object> json)
		{
			var jsonStr = JsonConvert.SerializeObject(json);
			return JsonConvert.DeserializeObject<Common>(jsonStr);
		}

		public Balances Balances { get; set; }

		public ChallengeProgress ChallengeProgress { get; set; }

		public JourneySummary JourneySummary { get; set; }

		public Unlocks Unlocks { get; set; }

		public bool IsLoyaltyAvailable { get; set; }

		public LoyaltyAccumulator LoyaltyAccumulator { get; set; }

		public LevelInfo LevelUpEvent { get; set; }

		public ChallengeCompletedEvent ChallengeCompletedEvent { get; set; }

		public AdventureCommonDTO AdventureCommon { get; set; }

		public JackpotInfo Jackpots { get; set; }

		public JackpotInfo Jackpots2 { get; set; }

		public GamblingFeature GamblingFeature { get; set; }

		public BingoPerSpinState BingoPerSpinState { get; set; }
	}
}
