/*
 * Switches the game between its base and free-spin controllers and reacts to free-spin triggers in
 * a spin result. The spin controller awaits HandleBonusEvents after each spin. It either handles a
 * retrigger while already in free spins or, from the base game, sets willEnterBonusGame, keeps the
 * triggering component and plays the door, symbol and plaque sequence. The spin controller later
 * calls TransitionToSecondScreenBonusGame, which passes the kept component to the view.
 */
using System.Collections;
using System.Collections.Generic;
using DorveRo.MyVegas.Mobile.Network.Models.Games.Slots.Components.InstantFreeSpinsModel;
using UnityEngine;
using Object = System.Object;
using UnityEngine.Events;
using DorveRo.MyVegas.Mobile.Network.Models.Games.Garvetra.MayanChiefSlotsModels;
using DorveRo.MyVegas.Mobile.Network.Models.Games.Garvetra.MayanChiefGameModels;
using DorveRo.MyVegas.Mobile.Network.Models.Games.Garvetra.MayanChiefBonusModels;

public class MayanChiefSpinCompleteHandler : SpinCompleteHandler
{
    #region Variables

    /// <summary>
    /// Holds the free-spin component kept by HandleBonusEvents on a base-game trigger;
    /// TransitionToSecondScreenBonusGame passes it to the view.
    /// </summary>
    private ISlotsModelComponent m_bonusComponent;

    #endregion

    /// <summary>
    /// Sets FREESPIN when the view already uses the free-spin controller; otherwise
    /// CurrentSpinState is left unchanged.
    /// </summary>
    public override void Initialize(SlotsSubView subview)
    {
        SubView = subview;
        if (SubView.CurrentSpinController is MayanChiefFreeSpinController)
        {
            CurrentSpinState = SpinState.FREESPIN;
        }
    }

    public override void Activate()
    {
    }

    public override void ExitCurrentState()
    {
        // Toggles between SPIN and FREESPIN; any other state does nothing.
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
    /// Does nothing when newState equals the current state. Otherwise it sets the state, exits the
    /// old controller, then fetches and enters the matching one. Example: SPIN to FREESPIN exits
    /// the base controller and enters MayanChiefFreeSpinController.
    /// </summary>
    public override void TransitionToState(SpinState newState)
    {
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
                    SubView.CurrentSpinController = SubView.GetSpinController<MayanChiefFreeSpinController>();
                    break;
            }

            SubView.CurrentSpinController.Enter();
        }
    }

    /// <summary>
    /// Acts only on components that are an InstantFreeSpinsSpinResult and have triggered; all other
    /// components are skipped.
    /// </summary>
    public override IEnumerator HandleBonusEvents(ISpinResult spinResult)
    {
        foreach (ISlotsModelComponent component in spinResult.BonusComponents)
        {
            if (component is InstantFreeSpinsSpinResult && ((SlotsBonusComponent) component).HasTriggered())
            {
                MayanChiefSlotsSubView chinaView = (MayanChiefSlotsSubView) SubView;
                if (CurrentSpinState.Equals(SpinState.FREESPIN))
                {
                    // Set before the doors open, so OpenSymbolDoors plays the bonus sounds for a
                    // retrigger.
                    chinaView.Retriggering = true;
                    if (SubView.CurrentSpinController is MayanChiefSlotsSpinController)
                    {
                        yield return StartCoroutine((SubView.CurrentSpinController as MayanChiefSlotsSpinController)
                            .OpenSymbolDoors());
                    }
                    else if (SubView.CurrentSpinController is MayanChiefFreeSpinController)
                    {
                        yield return StartCoroutine((SubView.CurrentSpinController as MayanChiefFreeSpinController)
                            .OpenSymbolDoors());
                    }

                    TransitionToState(SpinState.FREESPIN);
                    // The current free-spin controller handles the retrigger result.
                    yield return StartCoroutine(SubView.CurrentSpinController.HandleBonusResult(spinResult));
                }
                else
                {
                    InstantFreeSpinsSpinResult fsComponent = (InstantFreeSpinsSpinResult) component;

                    // Started without waiting, so cleanup runs alongside the door and plaque
                    // sequence.
                    StartCoroutine(SubView.CleanUpMemory());
                    // Setting this before the doors open does three things. OpenSymbolDoors uses
                    // the bonus sounds, DisplaySpinResults skips its own door opening, and
                    // DisplaySpinResults later calls TransitionToSecondScreenBonusGame.
                    willEnterBonusGame = true;
                    m_bonusComponent = component;

                    if (SubView.CurrentSpinController is MayanChiefSlotsSpinController)
                    {
                        yield return StartCoroutine((SubView.CurrentSpinController as MayanChiefSlotsSpinController)
                            .OpenSymbolDoors());
                    }
                    else if (SubView.CurrentSpinController is MayanChiefFreeSpinController)
                    {
                        yield return StartCoroutine((SubView.CurrentSpinController as MayanChiefFreeSpinController)
                            .OpenSymbolDoors());
                    }

                    chinaView.EnableSkip();
                    yield return chinaView.coroutainer.StartCoroutine(chinaView.CycleBonusSymbols(spinResult));
                    // The plaque shows the free-spin count from the trigger.
                    yield return chinaView.coroutainer.StartCoroutine(
                        chinaView.ShowFSPlaque(fsComponent.FreeSpinsTriggerInstant.NumFreeSpins));
                }
            }
        }
    }

    public override void TransitionToSecondScreenBonusGame()
    {
        SubView.PlayBonusGame((SlotsBonusComponent) m_bonusComponent);
    }
}
