/*
 * Idle spin state of the button: it shows the cost of a spin and starts one when pressed. Entering
 * it sets Screen.sleepTimeout to -2, Unity's SleepTimeout.SystemSetting, so the device's own sleep
 * rule applies again. A press dispatches the change-state event, "OnSpin" by default.
 */
using UnityEngine;
using static GameEngine2.GameEvents;

namespace GameEngine2.Strategies
{
  public class SpinButtonSpinState : SpinButtonState
  {
    protected System.Collections.Generic.List<global::MetaInfoUnlock> lineBets;
    protected string changeGameStateEventData = "OnSpin";

    public override string ChangeGameStateEventData
    {
      get { return changeGameStateEventData; }
      set { changeGameStateEventData = value; }
    }

    public override void Execute()
    {
      base.Execute();
      Screen.sleepTimeout = -2;
    }

    public override void Init(ASpinButtonStrategy spinButtonStrategy)
    {
      base.Init(spinButtonStrategy);
      lineBets = GE2GameManager.GetInstance().GetLineBetUnlocks();
    }

    public override void SetAmount()
    {
      // The amount is the bet at the saved "LastBet" index, which is 0 when no index is saved,
      // times the cost to play. For example, a bet of 50 with a cost of 20 shows 1000.
      int lastBetPlayerPref = PlayerPrefs.GetInt("LastBet", 0);
      long betAtIndex = GE2GameManager.GetInstance().getBetAtIndex(lastBetPlayerPref);
      int costToPlay = WagerController.GetCostToPlay();
      long betAmnt = betAtIndex * costToPlay;
      SpinButtonStrategy.SpinButtonComponent.SetAmount(betAmnt);
    }

    public override void HandleButtonPress()
    {
      base.HandleButtonPress();
      GE2GameManager.GetInstance().Events.DispatchEvent(CoreEvents.CHANGE_STATE, ChangeGameStateEventData);
    }
  }
}
