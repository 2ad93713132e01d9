/*
 * Reads a spin result's instant free-spin trigger from a server dictionary and exposes it as a
 * package that state components can apply. It reports a trigger when either its accumulated or its
 * instant package is set, and it returns itself as its data.
 */
using System.Collections.Generic;
using UnityEngine;
using DorveRo.MyVegas.Mobile.Network.Models.Games.SlotsModels;
using DorveRo.Network;
using System.Linq;

namespace DorveRo.MyVegas.Mobile.Network.Models.Games.Slots.Components.BonusTriggeredFreeSpinsModel
{
	public class BonusFreeSpinsSpinResult : SlotsBonusComponent
	{
		public BonusFreeSpinsSpinResult()
		{
		}

		public FreeSpinPackage FreeSpinsTriggerFromAccumulated { get; private set; }
		public FreeSpinPackage FreeSpinsTriggerInstant { get; private set; }

		public override string GetName()
		{
			return "AccumulatedSymbols";
		}

		public override object GetData()
		{
			return this;
		}

		public override bool HasTriggered()
		{
			return FreeSpinsTriggerFromAccumulated != null || FreeSpinsTriggerInstant != null;
		}

		public override void FromDictionary(IDictionary<string, object> dictionary)
		{
			if (dictionary.ContainsKey("FreeSpinsTriggeredInstant"))
			{
				// Each array element must itself be a dictionary, because the cast inside Select
				// fails on any other element type.
				var fs = dictionary.GetEnumerable("FreeSpinsTriggeredInstant").Select(x => new FreeSpinPackage( (IDictionary<string, object>)x )).ToArray();
				// Only a single package counts: an empty list or a list of two or more leaves no
				// instant trigger. If the key is absent, the property keeps whatever value it
				// already had.
				FreeSpinsTriggerInstant = fs.Length == 1 ? fs[0] : null;
			}
		}
	}
}
