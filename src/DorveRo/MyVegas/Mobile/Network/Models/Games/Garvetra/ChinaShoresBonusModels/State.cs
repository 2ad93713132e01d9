/*
 * Balance of Fortune bonus state; it passes its type and dictionary to the shared bonus State.
 * MetaData creates it with type "ChinaShores_BalanceOfFortunes".
 */
using System.Collections.Generic;
using DorveRo.MyVegas.Mobile.Network.Models.Games.Garvetra.ChinaShoresGameModels;
using DorveRo.MyVegas.Mobile.Network.Models.Games.Garvetra.ChinaShoresSlotsModels;

namespace DorveRo.MyVegas.Mobile.Network.Models.Games.Garvetra.ChinaShoresBonusModels
{
	public sealed class State : Games.BonusModels.State
	{
		public State (string type, IDictionary<string, object> dictionary) : base(type, dictionary){}

		public void Update(IDictionary<string, object> dictionary)
		{
			
		}
	}
}
