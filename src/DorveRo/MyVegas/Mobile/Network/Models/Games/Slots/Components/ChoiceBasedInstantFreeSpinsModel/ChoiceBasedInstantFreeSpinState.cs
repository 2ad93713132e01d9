/*
 * Applies choice-based instant free spins to the slot state after a spin, using the same component
 * name as the matching spin-result class so the two pair up.
 */
using DorveRo.MyVegas.Mobile.Network.Models.Games.SlotsModels;
using System.Collections.Generic;

namespace DorveRo.MyVegas.Mobile.Network.Models.Games.Slots.Components.ChoiceBasedInstantFreeSpinsModel
{
	public class ChoiceBasedInstantFreeSpinState : ISlotsModelComponent, ISlotsStateComponent
	{
		public ChoiceBasedInstantFreeSpinState()
		{
		}

		public string GetName()
		{
			return "ChoiceBasedInstantFreeSpins";
		}

		public object GetData()
		{
			return this;
		}

		/// <summary>
		/// The spin result must carry a ChoiceBasedInstantFreeSpinsSpinResult, because the
		/// component is dereferenced without a null check; only a parsed instant package changes
		/// the state.
		/// </summary>
		public void ApplyState(ISpinResult stateModifier, State slotsState)
		{
			var freeSpinResult = stateModifier.getComponent<ChoiceBasedInstantFreeSpinsSpinResult>();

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
