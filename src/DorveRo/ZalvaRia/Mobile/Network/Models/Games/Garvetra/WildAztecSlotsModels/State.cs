/*
 * Slots state for WildAztec. Both constructors add an InstantFreeSpinsState to ModelComponents,
 * and the dictionary constructor then parses through the FromDictionary override below.
 * ClearFreeSpinState drops the free-spin state on request.
 */
using System.Linq;
using System.Collections.Generic;
using DorveRo.Network;
using DorveRo.ZalvaRia.Mobile.Network.Models;
using DorveRo.ZalvaRia.Mobile.Network.Models.Games.Garvetra.WildAztecGameModels;
using DorveRo.MyVegas.Mobile.Network.Models.Games.Slots.Components.InstantFreeSpinsModel;

namespace DorveRo.ZalvaRia.Mobile.Network.Models.Games.Garvetra.WildAztecSlotsModels
{
    public class State : DorveRo.MyVegas.Mobile.Network.Models.Games.SlotsModels.State
    {
		public State() : base()
		{
			Init();
		}

		public State(IDictionary<string, object> dictionary) : base(dictionary)
        {
			// The free-spin component is added before parsing, so base parsing can fill it.
			Init();
			FromDictionary(dictionary);
		}

		public void Init()
		{
			ModelComponents.Add(new InstantFreeSpinsState());
		}

	    protected override void FromDictionary(IDictionary<string, object> dictionary)
	    {
			// fsStates is built but never used.
			var fsStates = dictionary.GetEnumerable("FreeSpinState").Select(x => x.AsObjectDictionary()).ToArray();

			// All parsing of fields is left to the base, and it happens after the FreeSpinState
			// key has been read above.
			base.FromDictionary(dictionary);
		}

		public void ClearFreeSpinState()
		{
			// Only FreeSpinState is cleared; the InstantFreeSpinsState added by Init stays in
			// ModelComponents.
			FreeSpinState = null;
		}
    }
}
