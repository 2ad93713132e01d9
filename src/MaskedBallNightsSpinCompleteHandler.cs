/*
 * Switches the game between SPIN and FREESPIN. It does this by exiting the subview's current spin
 * controller and entering the matching one. HandleBonusEvents triggers the switch when an instant
 * free-spins component reports a trigger, and ExitCurrentState flips back.
 */
using System.Collections;
using System.Collections.Generic;
using DorveRo.MyVegas.Mobile.Network.Models.Games.Slots.Components.InstantFreeSpinsModel;
using DorveRo.MyVegas.Mobile.Network.Models.Games.SlotsModels;

public class MaskedBallNightsSpinCompleteHandler : SpinCompleteHandler
{
	public override void Initialize(SlotsSubView subview)
	{
		SubView = subview;
		// Starts in FREESPIN only if the subview's current controller is already the free-spin
		// controller.
		if(SubView.CurrentSpinController is MaskedBallNightsFreeSpinController)
			CurrentSpinState = SpinState.FREESPIN;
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

	/// <summary>
	/// A transition to the current state does nothing. The state is set before the old controller's
	/// Exit, so Exit already sees the new state. Returning to SPIN clears willEnterBonusGame.
	/// </summary>
	public override void TransitionToState(SpinCompleteHandler.SpinState newState)
	{
		if (newState == CurrentSpinState)
		{
			return;
		}
		CurrentSpinState = newState;
		SubView.CurrentSpinController.Exit();
		switch (newState)
		{
		case SpinState.SPIN:
			willEnterBonusGame = false;
			SubView.CurrentSpinController = SubView.GetSpinController<MaskedBallNightsSlotsSpinController>();
			break;
		case SpinState.FREESPIN:
			SubView.CurrentSpinController = SubView.GetSpinController<MaskedBallNightsFreeSpinController>();
			break;
		}
		SubView.CurrentSpinController.Enter();
	}
	
	/// <summary>
	/// Several triggered components each set the flags and lock the popsicle, but only the first
	/// changes the state, because repeats are no-ops. Yields one frame.
	/// </summary>
	public override IEnumerator HandleBonusEvents(ISpinResult spinResult)
	{
		foreach (ISlotsModelComponent component in spinResult.BonusComponents)
		{
			if (component is InstantFreeSpinsSpinResult)
			{
				if (((SlotsBonusComponent)component).HasTriggered())
				{
					willEnterBonusGame = true;
                    (SubView as MaskedBallNightsSlotsSubView).Retriggering = true;
                    TransitionToState(SpinState.FREESPIN);
                    SubView.GetPopsicle().Lock();
				}
			}
		}
		yield return null;
	}

	public override void TransitionToSecondScreenBonusGame()
	{
		// This game has no second-screen bonus, so this only logs.
		PSLog.Log("No 2nd screen bonus game",false,false);
	}
}
