/*
 * Switches this game between its normal spin controller and its free-spin controller. Initialize
 * records the FREESPIN state when the subview's current controller is already the free-spin
 * controller. ExitCurrentState toggles between SPIN and FREESPIN. TransitionToState exits the old
 * controller, installs the new one and enters it, and does nothing when the state is unchanged.
 * HandleBonusEvents moves to FREESPIN when an instant free-spins component has triggered.
 */
using System.Collections;
using DorveRo.MyVegas.Mobile.Network;
using DorveRo.MyVegas.Mobile.Network.Models.Games.Garvetra.RichesDaikokuProgressiveGameModels;
using DorveRo.MyVegas.Mobile.Network.Models.Games.Slots.Components.InstantFreeSpinsModel;
using UnityEngine;

public class RichesDaikokuProgressiveSpinCompleteHandler : SpinCompleteHandler
{
    public override void Initialize(SlotsSubView subview)
    {
        SubView = subview;

        // If FREESPIN on initialize then represent the Current Spin state accordingly.
        if (SubView.CurrentSpinController is RichesDaikokuProgressiveFreeSpinController)
        {
            // In any other case CurrentSpinState keeps the value it already had.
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

            // Exit from Free Spin will start at normal paylines
            case SpinState.FREESPIN:
                TransitionToState(SpinState.SPIN);
                break;
        }
    }

    public override void TransitionToState(SpinState newState)
    {
        // A retrigger during free spins requests FREESPIN while already in it, so no controller is
        // exited or re-entered.
        if (newState != CurrentSpinState)
        {
            CurrentSpinState = newState;
            // The state is updated before Exit runs on the outgoing controller.
            SubView.CurrentSpinController.Exit();

            switch (newState)
            {
                case SpinState.SPIN:
                    // Returning to normal spins clears the bonus flag, and the controller is
                    // fetched by the base SlotsSpinController type.
                    willEnterBonusGame = false;
                    SubView.CurrentSpinController = SubView.GetSpinController<SlotsSpinController>();
                    break;
                case SpinState.FREESPIN:
                    SubView.CurrentSpinController = SubView.GetSpinController<RichesDaikokuProgressiveFreeSpinController>();
                    break;
            }

            SubView.CurrentSpinController.Enter();
        }
    }

    public override IEnumerator HandleBonusEvents(ISpinResult spinResult)
    {
        foreach (var bonusComponent in spinResult.BonusComponents)
        {
            // Each triggered instant free-spins component repeats these steps; transitions after
            // the first are no-ops because the state is already FREESPIN.
            if (bonusComponent is InstantFreeSpinsSpinResult && ((SlotsBonusComponent)bonusComponent).HasTriggered())
            {
                willEnterBonusGame = true;
                (SubView as RichesDaikokuProgressiveSlotSubView).Retriggering = true;
                TransitionToState(SpinState.FREESPIN);
                SubView.GetPopsicle().Lock();
            }
        }

        yield return null;
    }

    /// <summary>
    /// Uses the same test as HandleBonusEvents but only sets willEnterBonusGame, stops at the first
    /// match and does not change state.
    /// </summary>
    public bool BonusTriggered( ISpinResult spinResult )
    {
        foreach (var bonusComponent in spinResult.BonusComponents)
        {
            if (bonusComponent is InstantFreeSpinsSpinResult && ((SlotsBonusComponent)bonusComponent).HasTriggered())
            {
                willEnterBonusGame = true;
                return true;
            }
        }
        return false;
    }

    public override void TransitionToSecondScreenBonusGame()
    {
        // No second-screen bonus exists here; the call only writes a log line.
        PSLog.Log("No 2nd screen bonus", false, false);
    }
}
