/*
 * Spin-complete handling for Dragon Phoenix without bonus games: bonus events finish after one
 * frame, and there is no second-screen bonus.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DragonPhoenixSlotsModels = DorveRo.MyVegas.Mobile.Network.Models.Games.Garvetra.DragonPhoenixSlotsModels;

public class DragonPhoenixSpinCompleteHandler : SpinCompleteHandler
{
	public override void Initialize(SlotsSubView subview)
	{
		SubView = subview;
	}
	
	public override void Activate()
	{
	}
	
	
	public override void ExitCurrentState()
	{
		SpinState state = CurrentSpinState;
		switch(state)
		{
			default:
			{
				break;
			}
		}
	}
	
	public override void TransitionToState(SpinCompleteHandler.SpinState newState)
	{
		// A transition to the same state is ignored. Otherwise the current controller exits,
		// FREESPIN swaps in the base SlotsSpinController, and whichever controller is current is
		// entered, so other states re-enter the same one.
		if(newState != CurrentSpinState)
		{	
			CurrentSpinState = newState;
			SubView.CurrentSpinController.Exit();
			switch(newState)
			{
				case SpinState.FREESPIN:
				{	
					willEnterBonusGame = false;
					SubView.CurrentSpinController = SubView.GetSpinController<SlotsSpinController>();
					break;
				}
			}
			SubView.CurrentSpinController.Enter();
		}
	}

	public override IEnumerator HandleBonusEvents(ISpinResult spinResult)
	{
		yield return null;
	}

	public bool BonusTriggered(ISpinResult spinResult)
	{
		// Requires a Dragon Phoenix result; any reel spin event counts as a trigger.
		if((spinResult as DragonPhoenixSlotsModels.SpinResult).ReelSpinEvents.Count > 0)
		{
			return true;
		}
		return false;
	}

	public override void TransitionToSecondScreenBonusGame()
	{
		PSLog.Log("No 2nd screen bonus", false, false);
	}
}
