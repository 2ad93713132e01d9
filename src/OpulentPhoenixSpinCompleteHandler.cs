/*
 * Switches this game between its base spin controller and its free-spin controller. Initialize
 * starts in FREESPIN when the subview is already on the free-spin controller. TransitionToState
 * exits the old controller, swaps in the new one and enters it, and ExitCurrentState toggles
 * between the two states. HandleBonusEvents switches to free spins when an instant free-spins
 * component has triggered, while BonusTriggered only reports such a trigger and sets
 * willEnterBonusGame.
 */
using DorveRo.ZalvaRia.Mobile.Network.Models.Games;
using DorveRo.MyVegas.Mobile.Network.Models.Games.Slots.Components;
using DorveRo.MyVegas.Mobile.Network.Models.Games.Slots.Components.InstantFreeSpinsModel;
using System.Collections;

public class OpulentPhoenixSpinCompleteHandler : SpinCompleteHandler
{
    public override void Initialize(SlotsSubView subview)
    {
        SubView = subview;

        // Otherwise CurrentSpinState keeps whatever value it already had.
        if (SubView.CurrentSpinController is OpulentPhoenixFreeSpinController)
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
        // Asking for the current state does nothing, so a retrigger during free spins does not
        // exit and re-enter the controller; note that CurrentSpinState already holds the new value
        // while the old controller's Exit runs.
        if (newState != CurrentSpinState)
        {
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
                    SubView.CurrentSpinController = SubView.GetSpinController<OpulentPhoenixFreeSpinController>();
                    break;
            }

            SubView.CurrentSpinController.Enter();
        }
    }

    public override IEnumerator HandleBonusEvents(ISpinResult spinResult)
    {
        foreach (var component in spinResult.BonusComponents)
        {
            switch (component)
            {
                case InstantFreeSpinsSpinResult model:

                    // During free spins the transition below does nothing, but Retriggering and
                    // the popsicle lock still apply.
                    if (model.HasTriggered())
                    {
                        willEnterBonusGame = true;
                        (SubView as OpulentPhoenixSlotSubView).Retriggering = true;
                        TransitionToState(SpinState.FREESPIN);
                        SubView.GetPopsicle().Lock();
                    }

                    break;
            }
        }

        yield return null;
    }

    /// <summary>
    /// Unlike HandleBonusEvents, this makes no transition; it returns at the first triggered
    /// component and sets willEnterBonusGame as a side effect.
    /// </summary>
    public bool BonusTriggered (ISpinResult spinResult)
    {
        foreach (var component in spinResult.BonusComponents)
        {
            switch (component)
            {
                case InstantFreeSpinsSpinResult model:

                    if (model.HasTriggered())
                    {
                        willEnterBonusGame = true;
                        return true;
                    }

                    break;
            }
        }

        return false;

    }

    public override void TransitionToSecondScreenBonusGame()
    {
        PSLog.Log("No 2nd screen bonus");
    }
}
