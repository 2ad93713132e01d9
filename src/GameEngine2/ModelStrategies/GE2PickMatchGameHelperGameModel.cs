/*
 * Reads match-game state through the same accessors as the pick-game base. It overrides
 * GetGameModelStrategy to look up the match strategy, so the inherited GetPickGameInfo and
 * GetPickRounds read from it as well. The match methods cast the rounds to MatchRoundInfo[] and
 * the game info to MatchGameInfo to reach match counters, history and per-round match values.
 */
namespace GameEngine2.ModelStrategies
{
  public class GE2PickMatchGameHelperGameModel : GE2PickGameHelperGameModel, IGE2PickMatchGameHelperGameModel
  {
    public GE2PickMatchGameHelperGameModel()
    {
    }

    public override AModelStrategy GetGameModelStrategy()
    {
      // Looked up on each call as in the base; a null result is traced and returned.
      GE2PickMatchGameModelStrategy gameModel = GameEngine2.GE2GameManager.GetInstance().GameModel.ComponentModel.getModel<GE2PickMatchGameModelStrategy>(string.Empty, string.Empty, true);
      if (gameModel == null)
      {
        System.Diagnostics.Trace.TraceError("GE2PickMatchGameHelperGameModel.GetGameModelStrategy, Game model error.");
      }
      return gameModel;
    }

    public virtual MatchValues[] GetMatchInfo(int currentRound)
    {
      // The `as` cast succeeds only when the array's runtime type is MatchRoundInfo[] or an array
      // of a subtype. A PickRoundInfo[] that merely holds MatchRoundInfo items gives null, and
      // this method then returns null without a trace.
      MatchRoundInfo[] pickRounds = GetPickRounds() as MatchRoundInfo[];

      if (pickRounds != null && currentRound < pickRounds.Length)
      {
        return pickRounds[currentRound].MatchInfo;
      }

      return null;
    }

    public virtual int GetMatchesRequired(int currentRound)
    {
      MatchRoundInfo[] pickRounds = GetPickRounds() as MatchRoundInfo[];

      // A failed cast and an out-of-range round both trace and give 0.
      if (pickRounds == null || currentRound >= pickRounds.Length)
      {
        System.Diagnostics.Trace.TraceError("GE2PickMatchGameHelperGameModel.GetMatchesRequired, Invalid round request:  " + currentRound);
        return 0;
      }

      return pickRounds[currentRound].MatchSetCounters.Required.Value;
    }

    public virtual int GetMatchesComplete(int currentRound)
    {
      MatchRoundInfo[] pickRounds = GetPickRounds() as MatchRoundInfo[];

      if (pickRounds == null || currentRound >= pickRounds.Length)
      {
        System.Diagnostics.Trace.TraceError("GE2PickMatchGameHelperGameModel.GetMatchesComplete, Invalid round request:  " + currentRound);
        return 0;
      }

      return pickRounds[currentRound].MatchSetCounters.Complete.Value;
    }

    public virtual int GetTotalMatchesComplete()
    {
      // There is no null test after the cast, so game info that is not a MatchGameInfo raises
      // NullReferenceException.
      return (GetPickGameInfo() as MatchGameInfo).MatchSetCounters.Complete.Value;
    }

    public virtual int GetTotalMatchesRequired()
    {
      return (GetPickGameInfo() as MatchGameInfo).MatchSetCounters.Required.Value;
    }

    public virtual PickMatch[] GetMatchHistory(int currentRound)
    {
      MatchRoundInfo[] pickRounds = GetPickRounds() as MatchRoundInfo[];

      if (pickRounds == null || currentRound >= pickRounds.Length)
      {
        System.Diagnostics.Trace.TraceError("GE2PickMatchGameHelperGameModel.GetMatchHistory, Invalid round request:  " + currentRound);
        return null;
      }

      return pickRounds[currentRound].MatchHistory;
    }
  }
}
