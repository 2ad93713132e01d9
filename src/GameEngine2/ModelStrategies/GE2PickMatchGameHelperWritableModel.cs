/*
 * Extends the pick-game writable-model helper for match games, reading and writing PICK_GAME_INFO
 * and PICK_ROUNDS as MatchGameInfo and MatchRoundInfo[]. Three more keys hold the total and
 * current-round matches remaining and a nested match-accounting dictionary. Because GetPickRounds
 * is overridden, GetTotalRounds and every inherited per-round method work on the match rounds too.
 * Match counters inside MatchGameInfo and each MatchRoundInfo are changed by assigning into the
 * objects the getters return, as in the base class. ClearModel calls the base first and then
 * unsets the three match keys.
 */
namespace GameEngine2.ModelStrategies
{
	using System.Collections.Generic;
	using GameEngine2;

	public class GE2PickMatchGameHelperWritableModel : GE2PickGameHelperWritableModel, IGE2PickMatchGameHelperWritableModel
	{
		/// <summary>
		/// Keys added by match games; ClearModel below unsets all three.
		/// </summary>
		public const string TOTAL_MATCHES_REMAINING = "PickMatchGameMatchesRemaining";
		public const string CURRENT_ROUND_MATCHES_REMAINING = "PickMatchRoundMatchesRemaining";
		public const string MATCH_ACCOUNTING = "PickMatchMatchAccounting";

    public GE2PickMatchGameHelperWritableModel()
    {
    }

    public override void ClearModel()
    {
      base.ClearModel();

      WritableModel writableModel = GetWritableModel();
      writableModel.UnsetElement(TOTAL_MATCHES_REMAINING);
      writableModel.UnsetElement(CURRENT_ROUND_MATCHES_REMAINING);
      writableModel.UnsetElement(MATCH_ACCOUNTING);
    }

    public override PickGameInfo GetPickGameInfo()
    {
      WritableModel writableModel = GetWritableModel();

      // Read with the MatchGameInfo type argument and returned as the base type; callers cast it
      // back with `as MatchGameInfo`.
      return writableModel.GetTypedElement<MatchGameInfo>(PICK_GAME_INFO, null);
    }

    public override void SetPickGameInfo(PickGameInfo pickGameInfo)
    {
      WritableModel writableModel = GetWritableModel();

      // The explicit cast throws InvalidCastException for info that is not a MatchGameInfo, and
      // unlike the base no Copy() is made before storing.
      writableModel.SetTypedElement<MatchGameInfo>(PICK_GAME_INFO, (MatchGameInfo)pickGameInfo);
    }

    public override PickRoundInfo[] GetPickRounds()
    {
      WritableModel writableModel = GetWritableModel();

      // Read as MatchRoundInfo[]; array covariance lets it be returned as PickRoundInfo[], and the
      // `as MatchRoundInfo[]` casts below turn it back.
      return writableModel.GetTypedElement<MatchRoundInfo[]>(PICK_ROUNDS, null);
    }

    public override void SetPickRounds(ref PickRoundInfo[] pickRounds)
    {
      // The array built is a MatchRoundInfo[], the type GetPickRounds asks for, though it is
      // stored through the PickRoundInfo[] type argument. An element that is not a MatchRoundInfo
      // becomes null under `as`, and calling Copy on it throws NullReferenceException.
      MatchRoundInfo[] pickRoundsCopy = new MatchRoundInfo[pickRounds.Length];
      for(int i = 0; i < pickRounds.Length; i++)
      {
        pickRoundsCopy[i] = (pickRounds[i] as MatchRoundInfo).Copy() as MatchRoundInfo;
      }

      WritableModel writableModel = GetWritableModel();

      writableModel.SetTypedElement<PickRoundInfo[]>(PICK_ROUNDS, pickRoundsCopy);
    }

    public virtual int GetTotalMatchesComplete()
    {
      // Game-wide match counts live in MatchGameInfo.MatchSetCounters; the setters below write
      // into the returned object without storing it again.
      return (GetPickGameInfo() as MatchGameInfo).MatchSetCounters.Complete.Value;
    }

    public virtual void SetTotalMatchesComplete(int matchesComplete)
    {
      (GetPickGameInfo() as MatchGameInfo).MatchSetCounters.Complete = matchesComplete;
    }

    public virtual int GetTotalMatchesRequired()
    {
      return (GetPickGameInfo() as MatchGameInfo).MatchSetCounters.Required.Value;
    }

    public virtual void SetTotalMatchesRequired(int matchesRequired)
    {
      (GetPickGameInfo() as MatchGameInfo).MatchSetCounters.Required = matchesRequired;
    }

    public virtual int GetTotalMatchesRemaining()
		{
			WritableModel writableModel = GetWritableModel();

			// Game-wide and current-round remaining counts are plain integer keys, apart from
			// MatchSetCounters, with 0 as the fallback.
			return writableModel.GetTypedElement<int>(TOTAL_MATCHES_REMAINING, 0);
		}

		public virtual void SetTotalMatchesRemaining(int matchesRemaining)
		{
			WritableModel writableModel = GetWritableModel();

			writableModel.SetTypedElement<int>(TOTAL_MATCHES_REMAINING, matchesRemaining);
		}

    public virtual int GetMatchesComplete(int currentRound)
		{
      if (currentRound < GetTotalRounds())
      {
        return (GetPickRounds() as MatchRoundInfo[])[currentRound].MatchSetCounters.Complete.Value;
      }

      System.Diagnostics.Trace.TraceError("GE2PickWritableModelUtility.GetCurrentRound, Writable model error.");
      return 0;
    }

		public virtual void SetMatchesComplete(int currentRound, int matchesComplete)
		{
      if (currentRound < GetTotalRounds())
      {
        (GetPickRounds() as MatchRoundInfo[])[currentRound].MatchSetCounters.Complete = matchesComplete;
      }
      else
      {
        System.Diagnostics.Trace.TraceError("GE2PickMatchGameHelperWritableModel.SetMatchesComplete, Invalid round: " + currentRound);
      }
		}

		public virtual int GetMatchesRemaining()
		{
			WritableModel writableModel = GetWritableModel();

			// One key holds this value, not one per round.
			return writableModel.GetTypedElement<int>(CURRENT_ROUND_MATCHES_REMAINING, 0);
		}

		public virtual void SetMatchesRemaining(int matchesRemaining)
		{
			WritableModel writableModel = GetWritableModel();

			writableModel.SetTypedElement<int>(CURRENT_ROUND_MATCHES_REMAINING, matchesRemaining);
		}

    public virtual int GetMatchesRequired(int currentRound)
    {
      if (currentRound < GetTotalRounds())
      {
        return (GetPickRounds() as MatchRoundInfo[])[currentRound].MatchSetCounters.Required.Value;
      }

      System.Diagnostics.Trace.TraceError("GE2PickMatchGameHelperWritableModel.GetMatchesRequired, Invalid round: " + currentRound);
      return 0;
    }

    public virtual void SetMatchesRequired(int currentRound, int matchesRequired)
    {
      if (currentRound < GetTotalRounds())
      {
        (GetPickRounds() as MatchRoundInfo[])[currentRound].MatchSetCounters.Required = matchesRequired;
      }
      else
      {
        System.Diagnostics.Trace.TraceError("GE2PickMatchGameHelperWritableModel.SetMatchesRequired, Invalid round: " + currentRound);
      }
    }

    public virtual PickMatch[] GetMatchHistory(int currentRound)
    {
      if (currentRound < GetTotalRounds())
      {
        return (GetPickRounds() as MatchRoundInfo[])[currentRound].MatchHistory;
      }

      System.Diagnostics.Trace.TraceError("GE2PickMatchGameHelperWritableModel.GetMatchHistory, Invalid round: " + currentRound);
      return null;
    }

    public virtual void SetMatchHistory(int currentRound, PickMatch[] matchHistory)
    {
      // A null matchHistory takes the error branch and leaves the stored history as it was, unlike
      // SetPickHistory, which sets it to null. Otherwise the entries are copied by reference into
      // a new array of the same length.
      if (currentRound < GetTotalRounds() && matchHistory != null)
      {
        (GetPickRounds() as MatchRoundInfo[])[currentRound].MatchHistory = new PickMatch[matchHistory.Length];

        System.Array.Copy(matchHistory, (GetPickRounds() as MatchRoundInfo[])[currentRound].MatchHistory, matchHistory.Length);
      }
      else
      {
        System.Diagnostics.Trace.TraceError("GE2PickMatchGameHelperWritableModel.SetMatchHistory, Invalid round: " + currentRound);
      }
    }

    public virtual Dictionary<int, Dictionary<string, PickMatch>> GetMatchAccounting()
		{
			WritableModel writableModel = GetWritableModel();

			// An outer int key maps to a dictionary from string to PickMatch; it is handed to
			// SetTypedElement without copying, with null as the read fallback.
			return writableModel.GetTypedElement<Dictionary<int, Dictionary<string, PickMatch>>>(MATCH_ACCOUNTING, null);
		}

		public virtual void SetMatchAccounting(Dictionary<int, Dictionary<string, PickMatch>> matchAccounting)
		{
			WritableModel writableModel = GetWritableModel();

			writableModel.SetTypedElement<Dictionary<int, Dictionary<string, PickMatch>>>(MATCH_ACCOUNTING, matchAccounting);
		}
  }
}
