/*
 * Switches this slot between its base-spin and free-spin controllers. TransitionToState exits the
 * current controller, swaps SubView.CurrentSpinController and enters the new one, while
 * ExitCurrentState flips between the two states. HandleBonusEvents moves to free spins when a
 * triggered InstantFreeSpinsSpinResult is found. BonusTriggered runs the same test without
 * switching, but it still sets willEnterBonusGame.
 */
using System.Collections.Generic;
using System.Collections;
using DorveRo.MyVegas.Mobile.Network.Models.Games.Garvetra.RichesWithDaikokuSlotsModels;
using DorveRo.MyVegas.Mobile.Network.Models.Games.Slots.Components.InstantFreeSpinsModel;

public class RichesWithDaikokuSpinCompleteHandler : SpinCompleteHandler
{
	
	public override void Initialize(SlotsSubView subview)
	{
		SubView = subview;
	
		// A handler initialised while the free-spin controller is current starts in FREESPIN, so
		// the next ExitCurrentState returns to base spins.
		if (SubView.CurrentSpinController is RichesWithDaikokuFreeSpinController)
		{
			CurrentSpinState= SpinState.FREESPIN;
		}
	}

	public override void Activate()
	{
	}

	public override void ExitCurrentState()
	{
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
		// Requesting the current state does nothing, so repeated triggers do not rerun Exit and
		// Enter. The new state is recorded before Exit runs.
		if (newState != CurrentSpinState)
		{
			CurrentSpinState = newState;
			
			SubView.CurrentSpinController.Exit();
			
			switch(newState)
			{
			case SpinState.SPIN: {
				willEnterBonusGame = false;
				SubView.CurrentSpinController = SubView.GetSpinController<SlotsSpinController>();
			} break;
				
			case SpinState.FREESPIN: {
				SubView.CurrentSpinController = SubView.GetSpinController<RichesWithDaikokuFreeSpinController>();
			} break;
			}
			
			SubView.CurrentSpinController.Enter();
		}
	}

	public override IEnumerator HandleBonusEvents(ISpinResult spinResult)
	{
		
		foreach (ISlotsModelComponent component in spinResult.BonusComponents)
		{
			if (component is InstantFreeSpinsSpinResult)
			{
				if (((SlotsBonusComponent)component).HasTriggered())
				{
					willEnterBonusGame = true;
					(SubView as RichesWithDaikokuSlotSubView).Retriggering = true;
					TransitionToState(SpinState.FREESPIN);
					SubView.GetPopsicle().Lock();
					
					
				}
			}
		}
		yield return null;
	}

	public bool BonusTriggered(ISpinResult spinResult)
	{
		foreach (ISlotsModelComponent component in spinResult.BonusComponents)
		{
			if (component is InstantFreeSpinsSpinResult)
			{
				if (((SlotsBonusComponent)component).HasTriggered())
				{
					willEnterBonusGame = true;
					return true;
				}
			}
		}
		return false;
	}

	public override void TransitionToSecondScreenBonusGame()
	{
		PSLog.Log("No 2nd screen bonus");
	}
}
