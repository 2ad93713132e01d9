/*
 * Drives what happens after each spin by swapping the base-game and free-spin controllers held by
 * the shared SlotsSubView. Initialize must run first: it stores the sub-view and aligns
 * CurrentSpinState with the controller already in place. HandleBonusEvents walks the spin's bonus
 * components. A free-spin trigger during free spins counts as a retrigger; one in the base game
 * plays the trigger sequence and stores the component for TransitionToSecondScreenBonusGame.
 */
using System.Collections;
using System.Collections.Generic;
using DorveRo.MyVegas.Mobile.Network.Controllers.Games.Garvetra;
using DorveRo.MyVegas.Mobile.Network.Models.Games.Slots.Components.InstantFreeSpinsModel;
using DorveRo.MyVegas.Mobile.Network.Controllers.Games;

public class AdornedPeacockSpinCompleteHandler : SpinCompleteHandler 
{
	/// <summary>
	/// Set by the base-game branch of HandleBonusEvents and read by
	/// TransitionToSecondScreenBonusGame; if several components trigger in one spin, the last one
	/// is kept.
	/// </summary>
	private ISlotsModelComponent m_bonusComponent;

	public AdornedPeacockSpinCompleteHandler()
	{
	}

	public override void Initialize(SlotsSubView subview)
	{
		SubView = subview;
		// Only a free-spin controller changes the state here; otherwise CurrentSpinState keeps the
		// value it already had.
		if (SubView.CurrentSpinController is AdornedPeacockFreeSpinController)
			CurrentSpinState = SpinState.FREESPIN;
	}
	
	public override void Activate()
	{

	}

	public override void ExitCurrentState()
	{
		// Toggles between the two states, so calling it from SPIN enters free spins and calling it
		// from FREESPIN returns to the base game.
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
		// Asking for the current state does nothing, so controllers are neither exited nor
		// re-entered.
		if (newState != CurrentSpinState)
		{
			CurrentSpinState = newState;

			// The old controller is exited before the swap so that Enter is only ever called on
			// the newly selected one.
			SubView.CurrentSpinController.Exit();

			switch (newState)
			{
				case SpinState.SPIN:
					SubView.CurrentSpinController = SubView.GetSpinController<SlotsSpinController>();
					break;
				case SpinState.FREESPIN:
					SubView.CurrentSpinController = SubView.GetSpinController<AdornedPeacockFreeSpinController>();
					break;
			}

			SubView.CurrentSpinController.Enter();
		}
	}

	public override IEnumerator HandleBonusEvents(ISpinResult spinResult)
	{
		foreach (ISlotsModelComponent component in spinResult.BonusComponents)
		{
			if (component is InstantFreeSpinsSpinResult && ((SlotsBonusComponent)component).HasTriggered())
			{
				// The cast throws if SubView is not an AdornedPeacockSlotSubView.
				AdornedPeacockSlotSubView chinaView = (AdornedPeacockSlotSubView)SubView;

				if (CurrentSpinState == SpinState.FREESPIN)
				{
					chinaView.Retriggering = true;
					// The state is already FREESPIN here, so this call returns without changing
					// controllers and the retrigger is handed to the current free-spin controller.
					TransitionToState(SpinState.FREESPIN);
					yield return StartCoroutine(SubView.CurrentSpinController.HandleBonusResult(spinResult));
				}
				else
				{
					InstantFreeSpinsSpinResult fsComponent = (InstantFreeSpinsSpinResult)component;
					
					//Cleanup the main symbol cache so we are clean for when the game comes back to full screen
					StartCoroutine(SubView.CleanUpMemory());
				
					willEnterBonusGame = true;
					m_bonusComponent = component;
					
					chinaView.EnableSkip();
					// Each step is yielded in turn: symbols cycle fully before the plaque shows
					// the awarded spin count.
					yield return chinaView.coroutainer.StartCoroutine(chinaView.CycleBonusSymbols(spinResult));
					yield return chinaView.coroutainer.StartCoroutine(chinaView.ShowFSPlaque(fsComponent.FreeSpinsTriggerInstant.NumFreeSpins));
				}
			}
		}
	}

	public override void TransitionToSecondScreenBonusGame()
	{
		// Needs a prior free-spin trigger in the base game to have set m_bonusComponent.
		SubView.PlayBonusGame(((SlotsBonusComponent)m_bonusComponent));
	}
}
