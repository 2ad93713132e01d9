/*
 * Slots state for ChinaShores, with an InstantFreeSpinsState component and a BOFA list that
 * MetaData reads to decide whether the Balance of Fortune screen should open.
 */
using System.Collections.Generic;
using System.Linq;
using DorveRo.Network;
using DorveRo.MyVegas.Mobile.Network.Models.Games.SlotsModels;
using DorveRo.MyVegas.Mobile.Network.Models.Games.GameModels;
using DorveRo.MyVegas.Mobile.Network.Models.Games.Slots.Components.InstantFreeSpinsModel;

namespace DorveRo.MyVegas.Mobile.Network.Models.Games.Garvetra.ChinaShoresSlotsModels
{
	public class State : Games.SlotsModels.State
	{
		public BalanceOfFortuneAvailable[] BOFA;

		public State () { Init(); }
		public State (IDictionary<string, object> dictionary) : base(dictionary)
		{
			Init();
			FromDictionary(dictionary);
		}

		public void Init()
		{
			ModelComponents.Add(new InstantFreeSpinsState());
		}

		/// <summary>
		/// BOFA comes from the first FreeSpinState entry's BalanceOfFortuneAvailable in live form
		/// when free spins exist. Otherwise it comes from the top-level BalanceOfFortuneState in
		/// recovered form. The base class then parses the rest of the dictionary.
		/// </summary>
		protected override void FromDictionary (IDictionary<string, object> dictionary)
		{ 
			var freeSpinState = dictionary.GetEnumerable ("FreeSpinState").Select (x => x.AsObjectDictionary ()).ToArray();
			if (freeSpinState != null && freeSpinState.Length > 0) {
				BOFA = freeSpinState[0].GetEnumerable("BalanceOfFortuneAvailable").Select(x => new BalanceOfFortuneAvailable(x.AsObjectDictionary(), false)).ToArray();
			} else {
				BOFA = dictionary.GetEnumerable("BalanceOfFortuneState").Select(x => new BalanceOfFortuneAvailable(x.AsObjectDictionary(), true)).ToArray();
			}
			base.FromDictionary(dictionary);
		}

		public void ClearFreeSpinState()
		{
			// Only the inherited free-spin state is cleared; BOFA keeps its entries.
			FreeSpinState = null;
		}
	}
}
