/*
 * Switches the subview between the regular spin controller and the free-spin controller.
 * Initialize starts in FREESPIN when the current controller is the free-spin one. ExitCurrentState
 * toggles between the two states, and TransitionToState exits the old controller, swaps it and
 * enters the new one. HandleBonusEvents moves to free spins when an instant-free-spins component
 * has triggered; BonusTriggered only reports this and sets the flag.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DorveRo.MyVegas.Mobile.Network.Models.Games.SlotsModels;
using DorveRo.MyVegas.Mobile.Network.Models.Games.Slots.Components.InstantFreeSpinsModel;

public class WildAztecSpinCompleteHandler : SpinCompleteHandler 
{
	public override void Initialize(SlotsSubView subview)
	{
		SubView = subview;

		// Otherwise the inherited CurrentSpinState is left as it is.
		if(SubView.CurrentSpinController is WildAztecFreeSpinController)
		{
			CurrentSpinState = SpinState.FREESPIN;
		}
	}
	
	public override void Activate()
	{
	}
	
	public override void ExitCurrentState()
	{
		switch(CurrentSpinState)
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
		// Requesting the current state does nothing, so no controller is exited or re-entered.
		if(newState != CurrentSpinState)
		{
			// The state is updated before the old controller's Exit runs, so that code already
			// sees the new state.
			CurrentSpinState = newState;
			SubView.CurrentSpinController.Exit();
			switch(newState)
			{
			case SpinState.SPIN:
				// The bonus flag is cleared only on the return to regular spins.
				willEnterBonusGame = false;
				SubView.CurrentSpinController = SubView.GetSpinController<SlotsSpinController>();
				break;
			case SpinState.FREESPIN:
				SubView.CurrentSpinController = SubView.GetSpinController<WildAztecFreeSpinController>();
				break;
			}
			SubView.CurrentSpinController.Enter();
		}
	}

	public override IEnumerator HandleBonusEvents(ISpinResult spinResult)
	{
		foreach(var component in spinResult.BonusComponents)
		{
			if(component is InstantFreeSpinsSpinResult
				&& (component as SlotsBonusComponent).HasTriggered())
			{
				willEnterBonusGame = true;
				(SubView as WildAztecSlotsSubView).Retriggering = true;
				// If several components have triggered, later transitions do nothing because the
				// state is already FREESPIN, but the popsicle is locked again.
				TransitionToState(SpinState.FREESPIN);
				SubView.GetPopsicle().Lock();
			}
		}
		yield return null;
	}
	
	public bool BonusTriggered(ISpinResult spinResult)
	{
		foreach(var component in spinResult.BonusComponents)
		{
			if(component is InstantFreeSpinsSpinResult
				&& (component as SlotsBonusComponent).HasTriggered())
			{
				// The flag is set as a side effect, and the method returns at the first triggered
				// component.
				willEnterBonusGame = true;
				return true;
			}
		}
		return false;
	}

	public override void TransitionToSecondScreenBonusGame()
	{
		PSLog.Log("No 2nd screen bonus");
	}
}
