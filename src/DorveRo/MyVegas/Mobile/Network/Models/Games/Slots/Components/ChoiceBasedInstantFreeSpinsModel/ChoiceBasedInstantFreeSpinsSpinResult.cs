/*
 * Parses a choice-based free-spin spin result, holding an instant free-spin package and the
 * pick-screen choices the player could have seen. FromDictionary fills both from the server
 * dictionary; a state component later reads the package and applies it to the slot state.
 */
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using DorveRo.MyVegas.Mobile.Network.Models.Games.SlotsModels;
using DorveRo.Network;

namespace DorveRo.MyVegas.Mobile.Network.Models.Games.Slots.Components.ChoiceBasedInstantFreeSpinsModel
{
	public class ChoiceBasedInstantFreeSpinsSpinResult : SlotsBonusComponent
	{
		[JsonProperty]
		public FreeSpinPackage FreeSpinsTriggerInstant { get; private set; }
        /// <summary>
        /// Stays null unless the dictionary carries a "PossiblePickScreen" key.
        /// </summary>
        public List<PossiblePickScreenData> PossiblePickScreen;

		public ChoiceBasedInstantFreeSpinsSpinResult()
		{
		}

		public override string GetName()
		{
			return "ChoiceBasedInstantFreeSpins";
		}
			
		public override object GetData()
		{
			return this;
		}

		public override bool HasTriggered()
		{
			return FreeSpinsTriggerInstant != null;
		}

		public override void FromDictionary(IDictionary<string, object> dictionary)
		{
			if (dictionary.ContainsKey("FreeSpinsTriggeredInstant"))
			{
				var fs = dictionary.GetEnumerable("FreeSpinsTriggeredInstant").Select(x => new FreeSpinPackage( (IDictionary<string, object>)x )).ToArray();
				// Exactly one package is required; zero or several entries leave no trigger.
				FreeSpinsTriggerInstant = fs.Length == 1 ? fs[0] : null;
			}
            if (dictionary.ContainsKey("PossiblePickScreen"))
            {
                // The whole dictionary is serialized back to JSON so that Json.NET can build typed
                // pick-screen objects from the nested data. Keys other than PossiblePickScreen
                // have no matching member in CBRSE and are skipped during that pass.
                var str = JsonConvert.SerializeObject(dictionary);
                var toks = JsonConvert.DeserializeObject<CBRSE>(str);
                PossiblePickScreen = toks.PossiblePickScreen;
            }
		}
	}

    /// <summary>
    /// Exists only as a deserialization target for that JSON round trip.
    /// </summary>
    public class CBRSE
    {
        [JsonProperty]
        public List<PossiblePickScreenData> PossiblePickScreen;
    }

    /// <summary>
    /// One pick screen: the value that was picked and every value on offer.
    /// </summary>
    public class PossiblePickScreenData
    {
        [JsonProperty]
        public int PickedValue;
        [JsonProperty]
        public int[] AllPickValues;
    }
}
