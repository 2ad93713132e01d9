/*
 * Gives read-only access to pick-game state held by the pick game model strategy.
 * GetGameModelStrategy looks that strategy up on each call through the GE2GameManager singleton's
 * component model. GetPickGameInfo and GetPickRounds go through that lookup, and the other
 * accessors build on one of them, so a subclass that overrides GetGameModelStrategy redirects them
 * all. Per-round methods index the rounds array with a zero-based round number and check it
 * against GetTotalRounds. A round at or past that count writes a trace error and returns 0 or null
 * rather than throwing.
 */
namespace GameEngine2.ModelStrategies
{
  using System.Linq;

  public class GE2PickGameHelperGameModel : IGE2PickGameHelperGameModel
  {
    public GE2PickGameHelperGameModel()
    {
    }

    public virtual AModelStrategy GetGameModelStrategy()
    {
      // Looked up again on every call, with nothing cached; a missing strategy is traced and null
      // is still returned.
      GE2PickGameModelStrategy gameModel = GameEngine2.GE2GameManager.GetInstance().GameModel.ComponentModel.getModel<GE2PickGameModelStrategy>(string.Empty, string.Empty, true);
      if (gameModel == null)
      {
        System.Diagnostics.Trace.TraceError("GE2PickGameHelperGameModel.GetGameModelStrategy, Game model error.");
      }
      return gameModel;
    }

    public virtual PickGameInfo GetPickGameInfo()
    {
      // The `as` cast gives null if the found strategy does not implement
      // IGE2PickGameModelStrategy.
      IGE2PickGameModelStrategy gameModel = GetGameModelStrategy() as IGE2PickGameModelStrategy;
      return gameModel.GetPickGameInfo();
    }

    public virtual PickRoundInfo[] GetPickRounds()
    {
      IGE2PickGameModelStrategy gameModel = GetGameModelStrategy() as IGE2PickGameModelStrategy;
      return gameModel.GetPickRounds();
    }

    public virtual int GetCurrentRound()
    {
      // The number of completed rounds, read from RoundCounters.Complete, is what this class
      // reports as the current round.
      return GetPickGameInfo().RoundCounters.Complete.Value;
    }

    public virtual int GetTotalRounds()
    {
      return GetPickRounds().Length;
    }

    public virtual int GetTotalPicksComplete()
    {
      return GetPickGameInfo().PickCounters.Complete.Value;
    }

    public virtual int GetPicksComplete(int currentRound)
    {
      // The test is currentRound < GetTotalRounds(): with 3 rounds, round 2 is read while round 3
      // traces and returns 0.
      if (currentRound < GetTotalRounds())
      {
        return GetPickRounds()[currentRound].PickCounters.Complete.Value;
      }
      System.Diagnostics.Trace.TraceError("GE2PickGameHelperGameModel.GetPickIndex, Invalid round request:  " + currentRound);
      return 0;
    }

    public virtual int GetMaxPicks(int currentRound)
    {
      if (currentRound < GetTotalRounds())
      {
        return GetPickRounds()[currentRound].PickCounters.Max.Value;
      }
      System.Diagnostics.Trace.TraceError("GE2PickGameHelperGameModel.GetMaxPicks, Invalid round request:  " + currentRound);
      return 0;
    }

    public virtual int GetCollectsComplete()
    {
      // Game-wide collect counters are optional and their absence gives 0, but when they exist
      // Complete must hold a value, since .Value is read without a HasValue test.
      PickLimitInfo pickLimitInfo = GetPickGameInfo().CollectCounters;
      if (pickLimitInfo != null)
      {
        return pickLimitInfo.Complete.Value;
      }
      return 0;
    }

    public virtual int GetMaxCollects()
    {
      PickLimitInfo pickLimitInfo = GetPickGameInfo().CollectCounters;
      // Both the counters object and Max.HasValue are tested here, so an unset maximum also gives
      // 0.
      if (pickLimitInfo != null && pickLimitInfo.Max.HasValue)
      {
        return pickLimitInfo.Max.Value;
      }
      return 0;
    }

    public virtual int GetCollectsComplete(int currentRound)
    {
      // A round without collect counters, or without a Complete value, gives 0 with no trace; only
      // a bad round is traced.
      if (currentRound < GetTotalRounds())
      {
        PickLimitInfo collectCounters = GetPickRounds()[currentRound].CollectCounters;
        if (collectCounters != null && collectCounters.Complete.HasValue)
        {
          return collectCounters.Complete.Value;
        }
        return 0;
      }
      System.Diagnostics.Trace.TraceError("GE2PickGameHelperGameModel.GetCollectsComplete, Invalid round request:  " + currentRound);
      return 0;
    }

    public virtual int GetMaxCollects(int currentRound)
    {
      if (currentRound < GetTotalRounds())
      {
        PickLimitInfo collectCounters = GetPickRounds()[currentRound].CollectCounters;
        if (collectCounters != null && collectCounters.Max.HasValue)
        {
          return collectCounters.Max.Value;
        }
        return 0;
      }
      System.Diagnostics.Trace.TraceError("GE2PickGameHelperGameModel.GetMaxCollects, Invalid round request:  " + currentRound);
      return 0;
    }

    public virtual long GetTotalPayout()
    {
      return GetPickGameInfo().TotalPayout.Value;
    }

    /// <summary>
    /// Maps the n-th pick made in a round to the board index stored in that round's PickOrder; with
    /// PickOrder {4, 0, 2}, currentPick 1 returns 0. A bad round, or a pick at or past
    /// PickOrder.Length, traces and also returns 0.
    /// </summary>
    public virtual int GetPickIndex(int currentRound, int currentPick)
    {
      if (currentRound >= GetTotalRounds())
      {
        System.Diagnostics.Trace.TraceError("GE2PickGameHelperGameModel.GetPickIndex, Invalid round request:  " + currentRound);
        return 0;
      }
      if (currentPick >= GetPickRounds()[currentRound].PickOrder.Length)
      {
        System.Diagnostics.Trace.TraceError("GE2PickGameHelperGameModel.GetPickIndex, Invalid pick index:  " + currentPick);
        return 0;
      }
      return GetPickRounds()[currentRound].PickOrder[currentPick];
    }

    public virtual PickDefinition[] GetPicks(int currentRound)
    {
      // A bad round gives null without a trace; GetPickDefinition treats that null as its own
      // error case.
      if (currentRound < GetTotalRounds())
      {
        return GetPickRounds()[currentRound].Picks;
      }
      return null;
    }

    public virtual PickIndexPair[] GetPickHistory(int currentRound)
    {
      if (currentRound < GetTotalRounds())
      {
        return GetPickRounds()[currentRound].PickHistory;
      }
      System.Diagnostics.Trace.TraceError("GE2PickGameHelperGameModel.GetPickHistory, Invalid round request:  " + currentRound);
      return null;
    }

    public virtual int[] GetPickOrder(int currentRound)
    {
      if (currentRound < GetTotalRounds())
      {
        return GetPickRounds()[currentRound].PickOrder;
      }
      System.Diagnostics.Trace.TraceError("GE2PickGameHelperGameModel.GetPickOrder, Invalid round request:  " + currentRound);
      return null;
    }

    public virtual int GetMaxPicks()
    {
      return GetPickGameInfo().PickCounters.Max.Value;
    }

    public virtual int[] GetDisplayPositions(int currentRound)
    {
      if (currentRound < GetTotalRounds())
      {
        return GetPickRounds()[currentRound].DisplayPositions;
      }
      System.Diagnostics.Trace.TraceError("GE2PickGameHelperGameModel.GetDisplayPositions, Invalid round request:  " + currentRound);
      return null;
    }

    public virtual PickDefinition GetPickDefinition(int currentRound, int pickIndex)
    {
      // Null picks and a pickIndex at or past their length both end in the single trace below and
      // a null result.
      PickDefinition[] pickValues = GetPicks(currentRound);

      if (pickValues != null && pickIndex < pickValues.Length)
      {
        return pickValues[pickIndex];
      }

      System.Diagnostics.Trace.TraceError("GE2PickGameHelperGameModel.GetPickValue, Game model error:  Invalid pick for round #: " + currentRound + ", pickIndex: " + pickIndex);
      return null;
    }

    public virtual PickIndexPair GetLastHistoryPick(int currentRound)
    {
      // Enumerable.Last throws InvalidOperationException on an empty history array; only a null
      // array, including the one a bad round gives, becomes a traced null.
      PickIndexPair[] pickHistory = GetPickHistory(currentRound);
      if (pickHistory != null)
      {
        return pickHistory.Last();
      }

      System.Diagnostics.Trace.TraceError("GE2PickGameHelperGameModel.GetCurrentRoundLastPick, Game model error:  No pick history available.");
      return null;
    }
  }
}
