/*
 * Switches this game between its normal-spin and free-spin controllers. When a spin result's
 * instant-free-spins component reports a trigger, HandleBonusEvents marks the bonus as pending,
 * flags a retrigger on the sub-view, moves to the free-spin controller and locks the message bar.
 * Each switch exits the old controller before entering the new one.
 */
using DorveRo.MyVegas.Mobile.Network.Models.Games.Slots.Components.InstantFreeSpinsModel;
using System.Collections;

public class RioDreamsSpinCompleteHandler : SpinCompleteHandler
{
	public override void Initialize(SlotsSubView subview)
	{
		base.SubView = subview;
		// A handler set up while the free-spin controller is current starts in FREESPIN, so
		// ExitCurrentState will go back to SPIN.
		if (base.SubView.CurrentSpinController is RioDreamsFreeSpinController)
		{
			base.CurrentSpinState = SpinState.FREESPIN;
		}
	}

	public override void Activate()
	{
	}

	public override void ExitCurrentState()
	{
		switch (base.CurrentSpinState)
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
		// Asking for the current state does nothing, so Exit and Enter are not repeated. Otherwise
		// the state is recorded first, then the old controller exits, the controller is swapped,
		// and the new one enters.
		if (newState != base.CurrentSpinState)
		{
			base.CurrentSpinState = newState;
			base.SubView.CurrentSpinController.Exit();
			switch (newState)
			{
			case SpinState.SPIN:
				// The pending-bonus flag is cleared only when returning to normal spins.
				base.willEnterBonusGame = false;
				base.SubView.CurrentSpinController = base.SubView.GetSpinController<RioDreamsSlotsSpinController>();
				break;
			case SpinState.FREESPIN:
				base.SubView.CurrentSpinController = base.SubView.GetSpinController<RioDreamsFreeSpinController>();
				break;
			}
			base.SubView.CurrentSpinController.Enter();
		}
	}

	public override IEnumerator HandleBonusEvents(ISpinResult spinResult)
	{
		foreach (ISlotsModelComponent component in spinResult.BonusComponents)
		{
			// Every triggered component sets the flags again, but after the first one
			// TransitionToState does nothing because the state is already FREESPIN.
			if (component is InstantFreeSpinsSpinResult && ((InstantFreeSpinsSpinResult)component).HasTriggered())
			{
				base.willEnterBonusGame = true;
				((RioDreamsSlotsSubView)(object)base.SubView).Retriggering = true;
				TransitionToState(SpinState.FREESPIN);
				base.SubView.GetPopsicle().Lock();
			}
		}
		yield return null;
	}

	public override void TransitionToSecondScreenBonusGame()
	{
		PSLog.Log("No 2nd screen bonus", false, false);
	}
}
