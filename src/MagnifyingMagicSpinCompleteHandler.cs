/*
 * Switches the slot view between its paid and free-spin controllers. Each transition exits the
 * current controller, picks the controller for the new state and enters it. HandleBonusEvents
 * causes that switch when a spin result carries a triggered instant free-spins component.
 */
using System.Collections;
using System.Collections.Generic;
using DorveRo.MyVegas.Mobile.Network.Models.Games.SlotsModels;
using DorveRo.MyVegas.Mobile.Network.Models.Games.Slots.Components.InstantFreeSpinsModel;

public class MagnifyingMagicSpinCompleteHandler : SpinCompleteHandler 
{
	public override void Initialize(SlotsSubView subview)
	{
		SubView = subview;

		// Starting under the free-spin controller sets the state to FREESPIN, so that
		// ExitCurrentState later switches back to SPIN.
		if (SubView.CurrentSpinController is MagnifyingMagicFreeSpinController)
			CurrentSpinState = SpinState.FREESPIN;
	}

	public override void Activate()
	{

	}

	public override void ExitCurrentState()
	{
		// Toggles between the two states; any other state is left unchanged.
		switch (CurrentSpinState)
		{
		case SpinState.SPIN:
			TransitionToState(SpinState.FREESPIN);
			break;

		case SpinState.FREESPIN:
			TransitionToState(SpinState.SPIN);
			break;
		}
	}

	public override void TransitionToState(SpinState newState)
	{
		// Asking for the current state does nothing, so the controller is not exited and entered
		// again.
		if (newState != CurrentSpinState)
		{
			CurrentSpinState = newState;
			SubView.CurrentSpinController.Exit();

			switch (newState)
			{
			case SpinState.SPIN:
				// Returning to paid spins clears the pending bonus flag.
				willEnterBonusGame = false;
				SubView.CurrentSpinController = SubView.GetSpinController<SlotsSpinController>();
				break;
			case SpinState.FREESPIN:
				SubView.CurrentSpinController = SubView.GetSpinController<MagnifyingMagicFreeSpinController>();
				break;
			}

			SubView.CurrentSpinController.Enter();
		}
	}

	public override IEnumerator HandleBonusEvents(ISpinResult spinResult)
	{
		foreach (ISlotsModelComponent comp in spinResult.BonusComponents)
		{
			// A triggered free-spins component marks the bonus, flags a retrigger on the sub view,
			// switches to free spins and locks the popsicle. A second triggered component sets the
			// flags again, but its transition does nothing.
			if (comp is InstantFreeSpinsSpinResult && ((SlotsBonusComponent)comp).HasTriggered())
			{
				willEnterBonusGame = true;
				((MagnifyingMagicSlotSubView)SubView).Retriggering = true;
				TransitionToState(SpinState.FREESPIN);
				SubView.GetPopsicle().Lock();
			}
		}

		yield return null;
	}

	/// <summary>
	/// Unlike HandleBonusEvents, this only sets willEnterBonusGame and returns true at the first
	/// triggered free-spins component, without changing the state.
	/// </summary>
	public bool BonusTriggered(ISpinResult spinResult)
	{
		foreach (ISlotsModelComponent comp in spinResult.BonusComponents)
		{
			if (comp is InstantFreeSpinsSpinResult && ((SlotsBonusComponent)comp).HasTriggered())
			{
			
				willEnterBonusGame = true;
				return (true);
			}
		}
		return false;
	}

	public override void TransitionToSecondScreenBonusGame()
	{
		PSLog.Log("No 2nd screen bonus");
	}
}
