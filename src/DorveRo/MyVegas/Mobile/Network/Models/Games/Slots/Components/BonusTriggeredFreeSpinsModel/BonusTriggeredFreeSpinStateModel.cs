/*
 * Holds a free-spin state under the name "FreeSpinState" and, after a spin, copies any instant
 * free-spin package from that spin's result into the shared slot state. Its trigger check and data
 * both rest on that state package.
 */
using System.Collections.Generic;
using UnityEngine;
using DorveRo.MyVegas.Mobile.Network.Models.Games.SlotsModels;

namespace DorveRo.MyVegas.Mobile.Network.Models.Games.Slots.Components.BonusTriggeredFreeSpinsModel
{
	public class BonusTriggeredFreeSpinStateModel : SlotsBonusComponent
	{
        public FreeSpinPackage FreeSpinState { get; private set; }

		public BonusTriggeredFreeSpinStateModel()
		{
		}
		public override bool HasTriggered()
		{
            return FreeSpinState != null;
		}

		public override string GetName()
		{
			return "FreeSpinState";
		}
			
		public override object GetData()
		{
			return FreeSpinState;
		}

		public override void FromDictionary(IDictionary<string, object> dictionary)
		{
		}

		/// <summary>
		/// The spin result may lack the bonus component, so both the component and its instant
		/// package are null-checked before the slot state is changed.
		/// </summary>
		public virtual void ApplyState(SpinResult stateModifier, State slotsState)
		{
			var freeSpinResult = stateModifier.getComponent<BonusFreeSpinsSpinResult>();

			if (freeSpinResult != null && freeSpinResult.FreeSpinsTriggerInstant != null)
			{
				slotsState.ApplyFreeSpinPackageToState(freeSpinResult.FreeSpinsTriggerInstant);
			}
		}
	}
}
