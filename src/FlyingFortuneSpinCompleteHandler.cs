/*
 * Switches the subview between the normal spin controller and the free-spin controller.
 * TransitionToState exits the current controller, picks the controller matching the new state and
 * enters it, and ignores a request for the current state. ExitCurrentState toggles between SPIN
 * and FREESPIN. HandleBonusEvents moves to free spins when a triggered instant free-spins
 * component is found. BonusTriggered only reports whether such a trigger exists.
 */
using UnityEngine;
using System.Collections;
using DorveRo.MyVegas.Mobile.Network.Models.Games.Slots.Components;
using DorveRo.MyVegas.Mobile.Network.Models.Games.Slots.Components.InstantFreeSpinsModel;


public class FlyingFortuneSpinCompleteHandler : SpinCompleteHandler 
{

	public override void Initialize(SlotsSubView subview)
	{
		this.SubView = subview;

		// If the controller is not the free-spin one, CurrentSpinState keeps whatever value it
		// already had.
		if (SubView.CurrentSpinController is FlyingFortuneFreeSpinController)
	    {
		  CurrentSpinState = SpinState.FREESPIN;
	    }
	}
		
	public override void Activate()
	{
	}

	public override void ExitCurrentState()
	{
		switch (this.CurrentSpinState)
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
		if (newState != CurrentSpinState)
		{
			// The new state is recorded before Exit runs on the old controller.
			CurrentSpinState = newState;
			SubView.CurrentSpinController.Exit();
			switch (newState)
			{
				case SpinState.SPIN:
					// willEnterBonusGame is reset only on the return to SPIN.
					willEnterBonusGame = false;
					SubView.CurrentSpinController = SubView.GetSpinController<SlotsSpinController>();
					break;
				case SpinState.FREESPIN:
					SubView.CurrentSpinController = SubView.GetSpinController<FlyingFortuneFreeSpinController>();
					break;
			}
			SubView.CurrentSpinController.Enter();
		}
		
	}
	public override IEnumerator HandleBonusEvents(ISpinResult spinResult)
	{
		foreach (ISlotsModelComponent bc in spinResult.BonusComponents)
		{
			if (bc is InstantFreeSpinsSpinResult)
			{
				if (((SlotsBonusComponent)bc).HasTriggered())
				{
					willEnterBonusGame = true;
					(SubView as FlyingFortuneSlotsSubView).Retriggering = true;
					// With several triggered components, only the first one transitions, because
					// later calls ask for the same state; the popsicle is still locked once per
					// component.
					TransitionToState(SpinState.FREESPIN);
					SubView.GetPopsicle().Lock();
				}
			}
		}
		yield return null;
	}

	public bool BonusTriggered(ISpinResult spinResult)
	{
		foreach (ISlotsModelComponent bc in spinResult.BonusComponents)
		{
			if (bc is InstantFreeSpinsSpinResult)
			{
				if (((SlotsBonusComponent)bc).HasTriggered())
				{
					// Although this only queries, it also sets willEnterBonusGame whenever it
					// returns true.
					willEnterBonusGame = true;
					return true;
				}
			}
		}

		return false;
	}

	/// <summary>
	/// First Screen is the slot view and the bonus game they enter is considered the second screen bonus game
	/// </summary>
	public override void TransitionToSecondScreenBonusGame()
	{
		PSLog.Log("No 2nd screen bonus");
	}
}
