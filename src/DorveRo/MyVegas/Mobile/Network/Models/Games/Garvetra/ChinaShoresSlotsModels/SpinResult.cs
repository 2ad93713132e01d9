/*
 * Spin reply for ChinaShores. Both constructors add an InstantFreeSpinsSpinResult component, and
 * FromDictionary reads any BalanceOfFortuneAvailable entries into BOFA in their live shape before
 * the base class parses the rest.
 */
using System.Collections.Generic;
using System.Linq;
using DorveRo.Network;
using DorveRo.MyVegas.Mobile.Network.Models.Games.SlotsModels;
using DorveRo.MyVegas.Mobile.Network.Models.Games.Slots.Components.InstantFreeSpinsModel;

namespace DorveRo.MyVegas.Mobile.Network.Models.Games.Garvetra.ChinaShoresSlotsModels
{
	public class SpinResult : Games.SlotsModels.SpinResult
	{
		public BalanceOfFortuneAvailable[] BOFA;
		public SpinResult ()
		{
			Init();
		}

		public SpinResult (IDictionary<string, object> dictionary) : base(dictionary)
		{
			Init();
			FromDictionary(dictionary);
		}

		public void Init()
		{
			// Each call adds another component, so Init runs once per constructor.
			BonusComponents.Add(new InstantFreeSpinsSpinResult());
		}

		public override void FromDictionary (IDictionary<string, object> dictionary)
		{
			// When the key is missing, BOFA keeps its earlier value, which is null on a new
			// instance.
			if (dictionary.ContainsKey("BalanceOfFortuneAvailable"))
			{
				BOFA = dictionary.GetEnumerable("BalanceOfFortuneAvailable").Select(x => new BalanceOfFortuneAvailable(x.AsObjectDictionary(), false)).ToArray();
			}
			base.FromDictionary(dictionary);
		}
	}
}
