/*
 * Slots state for this game that always carries an InstantFreeSpinsState in ModelComponents. The
 * dictionary constructor parses through the inherited FromDictionary, and ClearFreeSpinState lets
 * callers drop the free-spin state.
 */
using DorveRo.MyVegas.Mobile.Network.Models.Games.SlotsModels;
using DorveRo.MyVegas.Mobile.Network.Models.Games.Slots.Components.InstantFreeSpinsModel;
using System;
using System.Collections.Generic;
using Object = System.Object;

namespace DorveRo.ZalvaRia.Mobile.Network.Models.Games.Garvetra.RichesDaikokuProgressiveSlotsModels
{
	public class State : DorveRo.MyVegas.Mobile.Network.Models.Games.SlotsModels.State
	{
		public State()
		{
			this.Init();
		}

		public State(IDictionary<string,object> dictionary) : base(dictionary)
		{
			this.Init();
			// Runs after Init, so the free-spin component is already in ModelComponents when
			// parsing starts.
			this.FromDictionary(dictionary);
		}

		/// <summary>
		/// Both constructors call this. Each call adds another InstantFreeSpinsState.
		/// </summary>
		public void Init() {
			ModelComponents.Add( new InstantFreeSpinsState());
		}

		public void ClearFreeSpinState()
		{
			FreeSpinState = null;
		}
	}
}
