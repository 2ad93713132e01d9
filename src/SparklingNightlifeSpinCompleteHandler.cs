/*
 * Drives a slot subview between the normal spin controller and this game's free-spin controller.
 * On a triggered instant-free-spins component, it either retriggers within free spins or plays the
 * intro sequence and stores the component so the bonus can be launched later.
 */
using System.Collections;

using UnityEngine;


using System.Collections.Generic;


using DorveRo.MyVegas.Mobile.Network.Models.Games.Slots.Components.InstantFreeSpinsModel;

public class SparklingNightlifeSpinCompleteHandler : SpinCompleteHandler {
	private ISlotsModelComponent m_bonusComponent;

	public SparklingNightlifeSpinCompleteHandler() : base() {
	}

	public override void Initialize(SlotsSubView subview) {
		this.SubView = subview;
		// The handler starts in FREESPIN only if the subview is already on the free-spin
		// controller; otherwise CurrentSpinState is left unchanged.
		if(SubView.CurrentSpinController is SparklingNightlifeFreeSpinController) {
			CurrentSpinState = SpinState.FREESPIN;
		}
	}

	public override void Activate() {
	}

	/// <summary>
	/// Toggles between SPIN and FREESPIN; any other state does nothing.
	/// </summary>
	public override void ExitCurrentState() {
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

	public override void TransitionToState(SpinState newState) {
		// A request for the current state does nothing; otherwise the old controller exits before
		// the new one is fetched and entered.
		if(newState != CurrentSpinState)
		{
			CurrentSpinState = newState;
			SubView.CurrentSpinController.Exit();
			switch(newState)
			{
			case SpinState.SPIN:
				SubView.CurrentSpinController = SubView.GetSpinController<SlotsSpinController>();
				break;
			case SpinState.FREESPIN:
				SubView.CurrentSpinController = SubView.GetSpinController<SparklingNightlifeFreeSpinController>();
				break;
			}
			SubView.CurrentSpinController.Enter();
		}
	}

	public override IEnumerator HandleBonusEvents(ISpinResult spinResult) {
		foreach(ISlotsModelComponent cmpnt in spinResult.BonusComponents) {
			if ( cmpnt is InstantFreeSpinsSpinResult && ((SlotsBonusComponent) cmpnt).HasTriggered() ) {
				var subview = (SparklingNightlifeSlotSubView) (SubView);
				// Here CurrentSpinState is already FREESPIN, so the transition below does not swap
				// controllers, and the current free-spin controller handles the retrigger.
				if(CurrentSpinState == SpinState.FREESPIN) {
					subview.Retriggering = true;
					TransitionToState(SpinState.FREESPIN);
					yield return StartCoroutine(SubView.CurrentSpinController.HandleBonusResult(spinResult));
				}
				else {
					var fsComponent = (InstantFreeSpinsSpinResult) cmpnt;
					// CleanUpMemory is started without being awaited, so it runs alongside the
					// intro sequence.
					StartCoroutine(SubView.CleanUpMemory());
					willEnterBonusGame = true;
					// The component is stored here so TransitionToSecondScreenBonusGame can launch
					// the bonus afterwards.
					m_bonusComponent = cmpnt;
					yield return subview.ShowRoundel();
					subview.EnableSkip();
					yield return subview.coroutainer.StartCoroutine(subview.CycleBonusSymbols(spinResult));
					yield return subview.coroutainer.StartCoroutine(subview.ShowFSPlaque(fsComponent.FreeSpinsTriggerInstant.NumFreeSpins));
				}
			}
		}
	}

	/// <summary>
	/// This relies on HandleBonusEvents having stored m_bonusComponent first.
	/// </summary>
	public override void TransitionToSecondScreenBonusGame() {
		SubView.PlayBonusGame((SlotsBonusComponent) m_bonusComponent);
	}
}
