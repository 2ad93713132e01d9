/*
 * Sends a payline win to every message bar, with the total payout from the game model and a
 * one-based payline number from GetSinglePaylineIndex.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace GameEngine2.Strategies
{
  public class MultiSlotsWinMessageStrategy : WinMessageStrategy
  {
    public AMultiSlotsReelSetUtilityStrategy MultiSlotsReelSetUtilityStrategy { get; set; }

    /// <summary>
    /// Stores the settings only; MultiSlotsReelSetUtilityStrategy must be assigned before
    /// CyclePaylineOutcome runs.
    /// </summary>
    public override IEnumerator Init(List<ASlotReelStrategy> slotReelStrategies, float resolveSpeed, float waitTime)
    {
      this.SlotReelStrategies = slotReelStrategies;
      this.ResolveSpeed = resolveSpeed;
      this.WaitTime = waitTime;
      
      yield return null;
    }

    public override IEnumerator CyclePaylineOutcome(long[] winParameters)
    {
      long totalPayout = GameEngine2.GE2GameManager.GetInstance().GameModel.writableModel.GetTypedElement<long>("TotalPayout", 0);
      // Adds one so payline numbers start at 1: a single-payline index of 0 is shown as "1".
      int paylineIndex = MultiSlotsReelSetUtilityStrategy.GetSinglePaylineIndex((int)winParameters[0]) + 1;
      long paylinePay = winParameters[1];
      // A pay of zero or less sends no message.
      if (paylinePay > 0)
      {
        foreach (GameEngine2.Strategies.AMessageBarStrategy messageBarStrategy in MessageBarStrategies)
        {
          messageBarStrategy.ShowPaylineWinMessage(totalPayout, paylineIndex.ToString(), paylinePay);
        }
      }
      yield return null;
    }
  }
}
