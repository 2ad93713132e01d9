/*
 * Picks the active spin controller for the slot subview and reacts to free spin triggers after
 * each spin. TransitionToState exits the current controller, fetches the base or free spin
 * controller from the subview, and enters it, while ExitCurrentState flips between those two
 * states. HandleBonusEvents checks a result's bonus components: during free spins a trigger is
 * handed to the active controller as a retrigger, and in the base game it sets willEnterBonusGame,
 * keeps the component, and plays the symbol cycle and plaque. TransitionToSecondScreenBonusGame
 * launches the bonus from that kept component, so it must run after HandleBonusEvents.
 */
using System.Collections;
using System.Collections.Generic;
using DorveRo.MyVegas.Mobile.Network.Models.Games.Slots.Components.InstantFreeSpinsModel;
using UnityEngine;


public class BullMysterySpinCompleteHandler : SpinCompleteHandler
{
	public override void Initialize(SlotsSubView subview)
	{
		SubView = subview;
		// Only a free spin controller switches the state here; otherwise CurrentSpinState keeps
		// its current value.
		if (SubView.CurrentSpinController is BullMysteryFreeSpinController)
	    {
		    CurrentSpinState = SpinState.FREESPIN;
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
        // Repeating the current state returns here, before the current controller is exited or
        // re-entered.
        if (newState == CurrentSpinState)
            return;
        CurrentSpinState = newState;

        // The outgoing controller is exited before the swap and the new one is entered after it,
        // so each controller sees one Exit and one Enter.
        SubView.CurrentSpinController.Exit();
        switch (newState)
        {
            case SpinState.SPIN:
                SubView.CurrentSpinController = SubView.GetSpinController<SlotsSpinController>();
				break;
			case SpinState.FREESPIN:
				SubView.CurrentSpinController = SubView.GetSpinController<BullMysteryFreeSpinController>();
				break;
        }
        SubView.CurrentSpinController.Enter();
    }

	/// <summary>
	///   Represents the logic to process when spins produce various bonus game states.
	/// </summary>
	public override IEnumerator HandleBonusEvents(ISpinResult spinResult)
	{
        foreach (ISlotsModelComponent component in spinResult.BonusComponents)
		{
            // The cast assumes every InstantFreeSpinsSpinResult is a SlotsBonusComponent.
            if (component is InstantFreeSpinsSpinResult && ((SlotsBonusComponent)component).HasTriggered())
            {
                var BullView = (BullMysterySlotSubView)SubView;
                if (CurrentSpinState == SpinState.FREESPIN)
                {
                    BullView.Retriggering = true;
                    // The state is already FREESPIN, so this call returns at the guard and the
                    // current free spin controller handles the retrigger.
                    TransitionToState(SpinState.FREESPIN);
                    yield return StartCoroutine(SubView.CurrentSpinController.HandleBonusResult(spinResult));
                }
                else
                {
                    var fsComponent = component as InstantFreeSpinsSpinResult;
                    // Memory cleanup is started but not awaited, so it runs alongside the symbol
                    // cycle.
                    StartCoroutine(SubView.CleanUpMemory());
                    willEnterBonusGame = true;
                    m_bonusComponent = component;
                    BullView.EnableSkip();	
                    yield return BullView.coroutainer.StartCoroutine(BullView.CycleBonusSymbols(spinResult));
                    yield return BullView.coroutainer.StartCoroutine(BullView.ShowFSPlaque(fsComponent.FreeSpinsTriggerInstant.NumFreeSpins));
                }
            }
        }
    }

    /// <summary>
    /// Set only on a base-game trigger; TransitionToSecondScreenBonusGame casts it, so it must
    /// already hold a triggered component.
    /// </summary>
    private ISlotsModelComponent m_bonusComponent;
    // This method has to be here, I can't call this in the spin result handler,
    // it can't start asynchronous coroutines;
	public override void TransitionToSecondScreenBonusGame()
    {
        SubView.PlayBonusGame((SlotsBonusComponent)m_bonusComponent);
	}
}
