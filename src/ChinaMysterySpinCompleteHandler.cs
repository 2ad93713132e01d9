/*
 * Switches a slots subview between its regular controller and its ChinaMystery free-spin
 * controller, and reacts to free-spin triggers after each spin. TransitionToState exits the old
 * controller, selects the new one and enters it. HandleBonusEvents retriggers when already in free
 * spins. From regular play it instead stores the triggering component, shows the symbol cycle and
 * the plaque, and sets willEnterBonusGame, so that TransitionToSecondScreenBonusGame can launch
 * the bonus later.
 */
using System.Collections;
using InstantFreeSpinsModel = DorveRo.MyVegas.Mobile.Network.Models.Games.Slots.Components.InstantFreeSpinsModel;

public class ChinaMysterySpinCompleteHandler : SpinCompleteHandler
{
  private ISlotsModelComponent m_bonusComponent;

  public ChinaMysterySpinCompleteHandler()
  {
  }

  public override void Initialize(SlotsSubView subview)
  {
    this.SubView = subview;
    // If any other controller is current, CurrentSpinState keeps its existing value.
    if (!(this.SubView.CurrentSpinController is ChinaMysteryFreeSpinController))
      return;
    this.CurrentSpinState = SpinCompleteHandler.SpinState.FREESPIN;
  }

  public override void Activate()
  {
  }

  public override void ExitCurrentState()
  {
    // Toggles between SPIN and FREESPIN; any other state is left alone.
    switch (this.CurrentSpinState)
    {
      case SpinCompleteHandler.SpinState.SPIN:
        this.TransitionToState(SpinCompleteHandler.SpinState.FREESPIN);
        break;
      case SpinCompleteHandler.SpinState.FREESPIN:
        this.TransitionToState(SpinCompleteHandler.SpinState.SPIN);
        break;
    }
  }

  public override void TransitionToState(SpinCompleteHandler.SpinState newState)
  {
    // Asking for the current state does nothing, so the controller is not exited and re-entered.
    if (newState == this.CurrentSpinState)
      return;
    this.CurrentSpinState = newState;
    this.SubView.CurrentSpinController.Exit();
    switch (newState)
    {
      case SpinCompleteHandler.SpinState.SPIN:
        this.SubView.CurrentSpinController = this.SubView.GetSpinController<SlotsSpinController>();
        break;
      case SpinCompleteHandler.SpinState.FREESPIN:
        this.SubView.CurrentSpinController = this.SubView.GetSpinController<ChinaMysteryFreeSpinController>();
        break;
    }
    this.SubView.CurrentSpinController.Enter();
  }

  public override IEnumerator HandleBonusEvents(ISpinResult spinResult)
  {
    foreach (ISlotsModelComponent bonusComponent in spinResult.BonusComponents)
    {
      if (bonusComponent is InstantFreeSpinsModel.InstantFreeSpinsSpinResult && ((SlotsBonusComponent) bonusComponent).HasTriggered())
      {
        ChinaMysterySlotsSubView view = (ChinaMysterySlotsSubView) this.SubView;
        if (this.CurrentSpinState == SpinCompleteHandler.SpinState.FREESPIN)
        {
          view.Retriggering = true;
          // This asks for FREESPIN while already in FREESPIN, which the guard in TransitionToState
          // turns into a no-op, so the current free-spin controller handles the retrigger result.
          this.TransitionToState(SpinCompleteHandler.SpinState.FREESPIN);
          yield return this.StartCoroutine(this.SubView.CurrentSpinController.HandleBonusResult(spinResult));
        }
        else
        {
          InstantFreeSpinsModel.InstantFreeSpinsSpinResult fsComponent = (InstantFreeSpinsModel.InstantFreeSpinsSpinResult) bonusComponent;
          this.StartCoroutine(this.SubView.CleanUpMemory());
          this.willEnterBonusGame = true;
          // TransitionToSecondScreenBonusGame casts this field, so it must be set before that
          // method runs.
          this.m_bonusComponent = bonusComponent;
          view.EnableSkip();
          yield return view.coroutainer.StartCoroutine(view.CycleBonusSymbols(spinResult));
          yield return view.coroutainer.StartCoroutine(view.ShowFSPlaque(fsComponent.FreeSpinsTriggerInstant.NumFreeSpins));
        }
      }
    }
  }

  public override void TransitionToSecondScreenBonusGame()
  {
    this.SubView.PlayBonusGame((SlotsBonusComponent) this.m_bonusComponent);
  }
}
