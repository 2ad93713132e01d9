/*
 * Slots model component that applies a spin result to a slots State.
 */
using DorveRo.MyVegas.Mobile.Network.Models.Games.SlotsModels;

public interface ISlotsStateComponent : ISlotsModelComponent
{
	void ApplyState(ISpinResult stateModifier, State state);
}
