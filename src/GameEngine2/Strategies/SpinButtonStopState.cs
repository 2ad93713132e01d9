/*
 * Spin button state used while the reels turn. It shows the same bet amount as the spin state. A
 * press forces the reels to slam stop, restores the previous button state, disables the button and
 * logs a stop-spin analytics event. ReelSetStrategy must be assigned before any press, because
 * HandleButtonPress calls it directly.
 */
using UnityEngine;
using static GameEngine2.GameEvents;

namespace GameEngine2.Strategies
{
  public class SpinButtonStopState : SpinButtonState
  {
    protected System.Collections.Generic.List<global::MetaInfoUnlock> lineBets;
    protected AReelSetStrategy reelSetStrategy;

    public AReelSetStrategy ReelSetStrategy
    {
      get
      {
        return reelSetStrategy;
      }
      set
      {
        reelSetStrategy = value;
      }
    }

    public override void Init(ASpinButtonStrategy spinButtonStrategy)
    {
      base.Init(spinButtonStrategy);
      lineBets = GE2GameManager.GetInstance().GetLineBetUnlocks();
    }

    public override void SetAmount()
    {
      // The amount is the bet at the saved "LastBet" index, 0 when none is saved, times the cost
      // to play.
      int lastBetPlayerPref = PlayerPrefs.GetInt("LastBet", 0);
      long betAtIndex = GE2GameManager.GetInstance().getBetAtIndex(lastBetPlayerPref);
      int costToPlay = WagerController.GetCostToPlay();
      long betAmnt = betAtIndex * costToPlay;
      SpinButtonStrategy.SpinButtonComponent.SetAmount(betAmnt);
    }

    public override void HandleButtonPress()
    {
      base.HandleButtonPress();
      // The reels are stopped first, then the button is restored and disabled so it cannot be
      // pressed again during the stop.
      ReelSetStrategy.ForceSlamStop();
      SpinButtonStrategy.RestoreSpinButtonState();
      SpinButtonStrategy.Disable();

      AnalyticsEventData eventData = new AnalyticsEventData();
      eventData.Handler = AnalyticsEventData.AnalyticsEventHandler.LogStopSpin;
      GE2GameManager.GetInstance().Events.DispatchEvent(CoreEvents.ANALYTICS_LOG_EVENT, eventData);
    }
  }
}
