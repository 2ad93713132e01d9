/*
 * Tracks whether the China Shores subview is in the base-game or free-spin state and makes the
 * subview's current spin controller match. Each switch calls Exit on the outgoing controller and
 * Enter on the incoming one. HandleBonusEvents reacts to triggered instant free-spin components.
 * During free spins it flags a retrigger and passes the result to the free-spin controller;
 * otherwise it marks that a bonus game will follow and plays the trigger presentation.
 */
using DorveRo.MyVegas.Mobile.Network.Models.Games.Slots.Components.InstantFreeSpinsModel;
using System.Collections;
using UnityEngine;

public class ChinaShoresSpinCompleteHandler : ChinaMysterySpinCompleteHandler
{
    public override void Initialize(SlotsSubView subview)
    {
        SubView = subview;
        // A free-spin controller already current at setup, as after a recovered session, starts
        // the handler in FREESPIN; otherwise CurrentSpinState keeps its existing value.
        if (SubView.CurrentSpinController is ChinaShoresFreeSpinController)
        {
            CurrentSpinState = SpinState.FREESPIN;
        }
    }

    public override void Activate()
    {

    }

    public override void ExitCurrentState()
    {
        // Flips between the two states; any other state is left as it is.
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
        // Asking for the current state does nothing. Exit runs before the swap, so the outgoing
        // controller resets its UI and reel strips first.
        if (newState != CurrentSpinState)
        {
            CurrentSpinState = newState;
            SubView.CurrentSpinController.Exit();
            
            switch (newState)
            {
                case SpinState.SPIN:
                    SubView.CurrentSpinController = SubView.GetSpinController<SlotsSpinController>();
                    break;
                case SpinState.FREESPIN:
        
                    SubView.CurrentSpinController = SubView.GetSpinController<ChinaShoresFreeSpinController>();
                    break;
            }
            SubView.CurrentSpinController.Enter();
        }
    }

    // handle post spin behavior - spin again, free spins, bonus, etc.
    public override IEnumerator HandleBonusEvents(ISpinResult spinResult)
    {
        foreach (ISlotsModelComponent component in spinResult.BonusComponents) {
            if (component is InstantFreeSpinsSpinResult && ((SlotsBonusComponent)component).HasTriggered())
            {

                ChinaShoresSlotSubView shss = (ChinaShoresSlotSubView)SubView;

                if (CurrentSpinState == SpinState.FREESPIN)
                {
                    // The state is already FREESPIN, so the transition below has no effect. The
                    // retrigger flag is what lets SkipCoreography jump the count.
                    shss.Retriggering = true;
                    // go to free spin state and handle the fs.
                    TransitionToState(SpinState.FREESPIN);
                    yield return StartCoroutine(SubView.CurrentSpinController.HandleBonusResult(spinResult));
                }
                else // start the free spin bonus game
                {
              
                    
                    InstantFreeSpinsSpinResult fsComponent = component as InstantFreeSpinsSpinResult;
                    // Memory cleanup runs in parallel and is not waited on.
                    StartCoroutine(SubView.CleanUpMemory());
                    // Read through the subview's spin-complete handler once HandleBonusEvents
                    // returns, to choose the second-screen transition.
                    willEnterBonusGame = true;
                    shss.EnableSkip();
                    yield return shss.coroutainer.StartCoroutine(shss.CycleBonusSymbols(spinResult));
                    yield return shss.coroutainer.StartCoroutine(shss.ShowFSPlaque(fsComponent.FreeSpinsTriggerInstant.NumFreeSpins));
                 
                }


          
            }
        }
    }
}
