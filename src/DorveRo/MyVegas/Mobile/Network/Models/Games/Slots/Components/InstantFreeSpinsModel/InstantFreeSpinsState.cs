/*
 * After a spin, copies the instant free-spin package from that spin's InstantFreeSpinsSpinResult
 * into the shared slot state.
 */
using DorveRo.MyVegas.Mobile.Network.Models.Games.SlotsModels;
using System.Collections.Generic;

namespace DorveRo.MyVegas.Mobile.Network.Models.Games.Slots.Components.InstantFreeSpinsModel
{
	public class InstantFreeSpinsState : ISlotsModelComponent, ISlotsStateComponent
	{
		public InstantFreeSpinsState()
		{
		}

		public string GetName()
		{
			return "InstantFreeSpins";
		}

		public object GetData()
		{
			return this;
		}

		/// <summary>
		/// The spin result must carry the component, because it is not null-checked. The state
		/// changes only when a package was parsed.
		/// </summary>
		public void ApplyState(ISpinResult stateModifier, State slotsState)
		{
			var freeSpinResult = stateModifier.getComponent<InstantFreeSpinsSpinResult>();

			if (freeSpinResult.FreeSpinsTriggerInstant != null)
			{
				slotsState.ApplyFreeSpinPackageToState(freeSpinResult.FreeSpinsTriggerInstant);
			}
		}

		public void FromDictionary(IDictionary<string, object> dictionary)
		{
		}
	}
}
