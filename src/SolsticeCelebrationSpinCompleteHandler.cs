/*
 * Switches the sub view between the base-game spin controller and the free-spin controller.
 * CurrentSpinState records which one is active. TransitionToState exits the current controller,
 * swaps in the other and enters it, and ExitCurrentState toggles between the two states.
 * HandleBonusEvents and BonusTriggered scan a result's bonus components for a triggered instant
 * free spins component and set willEnterBonusGame.
 */
using System.Collections;
using DorveRo.ZalvaRia.Mobile.Network.Models.Games.Garvetra.SolsticeCelebrationGameModels;
using DorveRo.MyVegas.Mobile.Network.Models.Games.Garvetra.SolsticeCelebrationSlotsModels;
using DorveRo.MyVegas.Mobile.Network.Models.Games.Slots.Components;
using DorveRo.MyVegas.Mobile.Network.Models.Games.Slots.Components.InstantFreeSpinsModel;

//This class does the logic for transitioning between the base game and free spins
public class SolsticeCelebrationSpinCompleteHandler : SpinCompleteHandler
{
	public override void Initialize(SlotsSubView subview)
	{
		SubView = subview;

		// When the sub view starts in the free-spin controller, the state is set to match, so the
		// first toggle goes back to the base game.
		if( SubView.CurrentSpinController is SolsticeCelebrationFreeSpinController )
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

	public override void TransitionToState( SpinState newState )
	{
		// A request for the state already active is ignored, so repeated calls never re-enter a
		// controller.
		if(newState != CurrentSpinState)
		{
			CurrentSpinState = newState;

			// The state field is already updated when the old controller's Exit runs; the new
			// controller's Enter runs only after the swap.
			SubView.CurrentSpinController.Exit();

			switch(newState)
			{
				case SpinState.SPIN:
					// Returning to the base game clears the pending-bonus flag.
					willEnterBonusGame = false;
					SubView.CurrentSpinController = SubView.GetSpinController<SlotsSpinController>();
					break;
				case SpinState.FREESPIN:
					SubView.CurrentSpinController = SubView.GetSpinController<SolsticeCelebrationFreeSpinController>();
					break;
			}

			SubView.CurrentSpinController.Enter();
		}
	}

	public override IEnumerator HandleBonusEvents( ISpinResult spinResult )
	{
		foreach(ISlotsModelComponent component in spinResult.BonusComponents)
		{
			// A triggered component sets retriggering, moves to free spins and locks the popsicle.
			// A second triggered component finds the state already FREESPIN, so its transition
			// does nothing.
			if(component is InstantFreeSpinsSpinResult
				&& ((SlotsBonusComponent)component).HasTriggered() )
			{
				willEnterBonusGame = true;
				((SolsticeCelebrationSlotSubView)SubView).Retriggering = true;
				TransitionToState( SpinState.FREESPIN );
				SubView.GetPopsicle().Lock();
			}
		}
		yield return null;
	}
	//used for initiating autospins properly during free spins
	public bool BonusTriggered( ISpinResult spinResult )
	{
		// Uses the same test as HandleBonusEvents but makes no transition. It stops at the first
		// triggered component and also sets willEnterBonusGame.
		foreach(ISlotsModelComponent component in spinResult.BonusComponents)
		{
			if(component is InstantFreeSpinsSpinResult
				&& ((SlotsBonusComponent)component).HasTriggered() )
			{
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
