/*
 * Tracks whether the Lion Festival slot is in base spins or free spins and swaps the subview's
 * current spin controller to match. ExitCurrentState toggles between the two states.
 * TransitionToState ignores a move to the current state; otherwise it calls Exit on the old
 * controller, picks the new one from the subview and calls Enter on it. HandleBonusEvents reacts
 * to triggered instant free-spin components: during free spins it flags a retrigger and hands over
 * to the free-spin controller, while in base spins it marks the bonus game and plays the trigger
 * presentation.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using DorveRo.MyVegas.Mobile.Network.Models.Games.Slots.Components.InstantFreeSpinsModel;

public class LionFestivalSpinCompleteHandler : ChinaMysterySpinCompleteHandler {

  // Set yourself as the first spin state
  public override void Initialize(SlotsSubView subview) {
    SubView = subview;
    // Starts in FREESPIN only when the current controller is the free-spin one; otherwise the
    // state is left as it was.
    if (SubView.CurrentSpinController is LionFestivalFreeSpinController) {
      CurrentSpinState = SpinState.FREESPIN;
    }
  }

  public override void Activate() { }

  // This function manages state transitions between Spin and free spin
  public override void ExitCurrentState() {
    switch (CurrentSpinState) {
      case SpinState.SPIN:
        TransitionToState(SpinState.FREESPIN);
        break;

      case SpinState.FREESPIN:
        TransitionToState(SpinState.SPIN);
        break;
    }
  }

  public override void TransitionToState(SpinState newState) {
    if (newState != CurrentSpinState) {

      CurrentSpinState = newState;
      SubView.CurrentSpinController.Exit();

      switch (CurrentSpinState) {
        case SpinState.SPIN:
          SubView.CurrentSpinController = SubView.GetSpinController<SlotsSpinController>();
          break;

        case SpinState.FREESPIN:
          SubView.CurrentSpinController = SubView.GetSpinController<LionFestivalFreeSpinController>();
          break;
      }

      SubView.CurrentSpinController.Enter();
    }
  }

  public override IEnumerator HandleBonusEvents(ISpinResult spinResult) {
    foreach (ISlotsModelComponent bonusComp in spinResult.BonusComponents) {
      if (bonusComp is InstantFreeSpinsSpinResult && ((SlotsBonusComponent)bonusComp).HasTriggered()) {
        LionFestivalSlotsSubView subView = (LionFestivalSlotsSubView)SubView;
        
        if (CurrentSpinState == SpinState.FREESPIN) {
          subView.Retriggering = true;
          // Since the state is already FREESPIN, this changes nothing; the free-spin controller
          // stays current and handles the retrigger.
          TransitionToState(SpinState.FREESPIN);
          yield return StartCoroutine(SubView.CurrentSpinController.HandleBonusResult(spinResult));
        }
        else {
          InstantFreeSpinsSpinResult fsComponent = (InstantFreeSpinsSpinResult)bonusComp;

          StartCoroutine(SubView.CleanUpMemory());

          willEnterBonusGame = true;
          subView.EnableSkip();

          // The firecracker animation plays only for awards of 100 spins or more; 99 skips it.
          if (fsComponent.FreeSpinsTriggerInstant.NumFreeSpins > 99) {
            yield return subView.coroutainer.StartCoroutine(AnimateFirecrackers());
          }

          yield return subView.coroutainer.StartCoroutine(subView.CycleBonusSymbols(spinResult));
          yield return subView.coroutainer.StartCoroutine(subView.ShowFSPlaque(fsComponent.FreeSpinsTriggerInstant.NumFreeSpins));
        }
      }
    }
  }

  private IEnumerator AnimateFirecrackers() {
    GameObject firecrackers = ((LionFestivalSlotsSubView)SubView).mpf.transform.Find("FirecrackersAnim").gameObject;

    SoundManager.GetInstance().PlaySoundEffect(ConfigManager.Config.GetBundleForGame(SubView.GameID), SoundList.lionfestival_firecrackers, 0.5f, 0);

    firecrackers.transform.localPositionTo(1f, new Vector3(0f, 120f - firecrackers.transform.localPosition.y, 0f), true);
    yield return new WaitForSeconds(1f);
    
    // The true argument also collects animators on inactive children, so every one is switched on
    // after the move.
    Animator[] anims = firecrackers.GetComponentsInChildren<Animator>(true);
    foreach (Animator anim in anims) {
      anim.enabled = true;
    }
    yield return new WaitForSeconds(2f);
    yield return null;
  }
}
