/*
 * Keeps track of whether the game is in normal or free-spin play and swaps the subview's current
 * spin controller to match. It also reacts to triggered instant free-spin awards: in free spins it
 * passes them to the free-spin controller as retriggers, and from normal play it plays the award
 * presentation.
 */
using System.Collections;
using UnityEngine;

public class LionFestivalProgressiveSpinCompleteHandler : ChinaMysterySpinCompleteHandler
{
	/// <summary>
	/// Starts in FREESPIN when the subview's current controller is the free-spin controller.
	/// Otherwise the state keeps its base default.
	/// </summary>
	public override void Initialize(SlotsSubView subview)
	{
		SubView = subview;
		if (SubView.CurrentSpinController is LionFestivalProgressiveFreeSpinController)
		{
			CurrentSpinState = SpinCompleteHandler.SpinState.FREESPIN;
		}
	}

	public override void Activate()
	{
	}

	/// <summary>
	/// Moves between SPIN and FREESPIN; any other state is left as it is.
	/// </summary>
	public override void ExitCurrentState()
	{
		switch (CurrentSpinState)
		{
		case SpinCompleteHandler.SpinState.SPIN:
			TransitionToState(SpinCompleteHandler.SpinState.FREESPIN);
			break;
		case SpinCompleteHandler.SpinState.FREESPIN:
			TransitionToState(SpinCompleteHandler.SpinState.SPIN);
			break;
		}
	}

	/// <summary>
	/// Does nothing when the state is unchanged, so the old controller's Exit and the new one's
	/// Enter never run twice. The old controller is exited before the new one is made current and
	/// entered.
	/// </summary>
	public override void TransitionToState(SpinCompleteHandler.SpinState newState)
	{
		if (newState != CurrentSpinState)
		{
			CurrentSpinState = newState;
			SubView.CurrentSpinController.Exit();
			switch (newState)
			{
			case SpinCompleteHandler.SpinState.SPIN:
				SubView.CurrentSpinController = SubView.GetSpinController<SlotsSpinController>();
				break;
			case SpinCompleteHandler.SpinState.FREESPIN:
				SubView.CurrentSpinController = SubView.GetSpinController<LionFestivalProgressiveFreeSpinController>();
				break;
			}
			SubView.CurrentSpinController.Enter();
		}
	}

	/// <summary>
	/// Only instant free-spin components that have triggered are handled. In free spins, each one
	/// marks a retrigger and is passed to the free-spin controller's HandleBonusResult. From normal
	/// play, it sets willEnterBonusGame for the normal controller to act on, plays firecrackers for
	/// awards above 99, then cycles the bonus symbols and shows the plaque.
	/// </summary>
	public override IEnumerator HandleBonusEvents(ISpinResult spinResult)
	{
		foreach (ISlotsModelComponent component in spinResult.BonusComponents)
		{
			if (!(component is DorveRo.MyVegas.Mobile.Network.Models.Games.Slots.Components.InstantFreeSpinsModel.InstantFreeSpinsSpinResult) || !((SlotsBonusComponent)component).HasTriggered())
			{
				continue;
			}
			LionFestivalProgressiveSlotsSubView subView = (LionFestivalProgressiveSlotsSubView)SubView;
			if (CurrentSpinState == SpinCompleteHandler.SpinState.FREESPIN)
			{
				subView.Retriggering = true;
				// The state is already FREESPIN here, so this call changes nothing.
				TransitionToState(SpinCompleteHandler.SpinState.FREESPIN);
				yield return StartCoroutine(SubView.CurrentSpinController.HandleBonusResult(spinResult));
				continue;
			}
			DorveRo.MyVegas.Mobile.Network.Models.Games.Slots.Components.InstantFreeSpinsModel.InstantFreeSpinsSpinResult fsComponent = (DorveRo.MyVegas.Mobile.Network.Models.Games.Slots.Components.InstantFreeSpinsModel.InstantFreeSpinsSpinResult)component;
			StartCoroutine(SubView.CleanUpMemory());
			willEnterBonusGame = true;
			subView.EnableSkip();
			if (fsComponent.FreeSpinsTriggerInstant.NumFreeSpins > 99)
			{
				yield return subView.coroutainer.StartCoroutine(AnimateFirecrackers());
			}
			yield return subView.coroutainer.StartCoroutine(subView.CycleBonusSymbols(spinResult));
			yield return subView.coroutainer.StartCoroutine(subView.ShowFSPlaque(fsComponent.FreeSpinsTriggerInstant.NumFreeSpins));
		}
	}

	/// <summary>
	/// Plays the firecracker sound and moves the FirecrackersAnim child of mpf over one second. It
	/// then turns on every Animator under it, inactive ones included, and holds for two more
	/// seconds and a frame.
	/// </summary>
	private IEnumerator AnimateFirecrackers()
	{
		GameObject firecrackers = (SubView as LionFestivalProgressiveSlotsSubView).mpf.transform.Find("FirecrackersAnim").gameObject;
		SoundManager.GetInstance().PlaySoundEffect(ConfigManager.Config.GetBundleForGame(SubView.GameID), SoundList.lionfestival_firecrackers, 0.5f);
		firecrackers.transform.localPositionTo(1f, new Vector3(0f, 120f - firecrackers.transform.localPosition.y, 0f), true);
		yield return new WaitForSeconds(1f);
		Animator[] componentsInChildren = firecrackers.GetComponentsInChildren<Animator>(includeInactive: true);
		foreach (Animator anim in componentsInChildren)
		{
			anim.enabled = true;
		}
		yield return new WaitForSeconds(2f);
		yield return null;
	}
}
