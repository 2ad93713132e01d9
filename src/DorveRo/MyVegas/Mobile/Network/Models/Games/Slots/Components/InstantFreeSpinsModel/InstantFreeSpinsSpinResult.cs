/*
 * Parses an instant free-spin trigger from a spin result dictionary, accepting the package under
 * any one of three key spellings. A state component later reads the package and applies it to the
 * slot state.
 */
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using DorveRo.MyVegas.Mobile.Network.Models.Games.SlotsModels;
using DorveRo.Network;

namespace DorveRo.MyVegas.Mobile.Network.Models.Games.Slots.Components.InstantFreeSpinsModel
{
	public class InstantFreeSpinsSpinResult : SlotsBonusComponent
	{
		[JsonProperty]
		public FreeSpinPackage FreeSpinsTriggerInstant { get; private set; }

		public InstantFreeSpinsSpinResult()
		{
		}

		public override string GetName()
		{
			return "InstantFreeSpins";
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
			// Keys are tried in a fixed order and only the first key present is read. For example,
			// a dictionary holding both "FreeSpinsTriggerInstant" and "FreeSpinsTriggered" uses
			// only the first. In every branch, exactly one package is needed to set a trigger.
			if (dictionary.ContainsKey("FreeSpinsTriggeredInstant"))
			{
				var fs = dictionary.GetEnumerable("FreeSpinsTriggeredInstant").Select(x => new FreeSpinPackage( (IDictionary<string, object>)x )).ToArray();
				FreeSpinsTriggerInstant = fs.Length == 1 ? fs[0] : null;
			} else if (dictionary.ContainsKey("FreeSpinsTriggerInstant"))
            {
                var fs = dictionary.GetEnumerable("FreeSpinsTriggerInstant").Select(x => new FreeSpinPackage((IDictionary<string, object>)x)).ToArray();
                FreeSpinsTriggerInstant = fs.Length == 1 ? fs[0] : null;
            } else if (dictionary.ContainsKey("FreeSpinsTriggered"))
            {
                var fs = dictionary.GetEnumerable("FreeSpinsTriggered").Select(x => new FreeSpinPackage((IDictionary<string, object>)x)).ToArray();
                FreeSpinsTriggerInstant = fs.Length == 1 ? fs[0] : null;
            }
		}
	}
}
