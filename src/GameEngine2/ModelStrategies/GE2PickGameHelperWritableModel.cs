/*
 * Keeps pick-game state in the game's WritableModel, each value under one of the string keys
 * declared here, and offers typed getters and setters for it. Whole objects (PickGameInfo, the
 * PickRoundInfo[] rounds, the pick request and the last pick) and plain integers such as the
 * picks-remaining counts live under their own keys. Counters inside PickGameInfo and inside each
 * round are changed by calling a getter and assigning into the object it returns. Per-round
 * methods take a zero-based round and test it against GetTotalRounds, which counts the stored
 * rounds; out of range, they trace and fall back to 0 or null. ClearModel unsets every key, and
 * subclasses extend it by calling the base first.
 */
using System;
using System.Linq;

namespace GameEngine2.ModelStrategies
{
  using GameEngine2;

  public class GE2PickGameHelperWritableModel : IGE2PickGameHelperWritableModel
  {
    /// <summary>
    /// Keys under which each value is stored in the WritableModel; ClearModel unsets each one, so a
    /// key added here needs a matching UnsetElement there.
    /// </summary>
    public const string TOTAL_ROUNDS = "PickGameTotalRounds";
    public const string ROUND_PICKS_REMAINING = "PickGameRoundPicksRemaining";
    public const string GAME_PICKS_REMAINING = "PickGameGamePicksRemaining";
    public const string ROUND_COLLECTS_REMAINING = "PickGameRoundCollectysRemaining";
    public const string GAME_COLLECTS_REMAINING = "PickGameGameCollectsRemaining";
    public const string PICK_GAME_INFO = "PickGameInfo";
    public const string PICK_ROUNDS = "PickGamePickRounds";
    public const string PICK_REQUEST = "PickGamePickRequest";
    public const string LAST_PICK_COMPLETED = "PickGameLastPickCompleted";
    public const string PICK_SYMBOL_NAME = "PickGameLastSymbolSelected-SymbolName";
    public const string PICK_SYMBOL_DISPLAY_POSITION = "PickGameLastSymbolSelected-DisplayPosition";

    public GE2PickGameHelperWritableModel()
    {
    }

    public virtual WritableModel GetWritableModel()
    {
      // Fetched from the GE2GameManager singleton on every call; a null model is traced and still
      // returned.
      WritableModel writableModel = GE2GameManager.GetInstance().GameModel.writableModel;
      if (writableModel == null)
      {
        System.Diagnostics.Trace.TraceError("GE2PickWritableModelUtilityObject.GetWritableModel, Writable model error.");
      }
      return writableModel;
    }

    public virtual void ClearModel()
    {
      // Removes all eleven keys declared above.
      WritableModel writableModel = GetWritableModel();

      writableModel.UnsetElement(TOTAL_ROUNDS);
      writableModel.UnsetElement(ROUND_PICKS_REMAINING);
      writableModel.UnsetElement(GAME_PICKS_REMAINING);
      writableModel.UnsetElement(ROUND_COLLECTS_REMAINING);
      writableModel.UnsetElement(GAME_COLLECTS_REMAINING);
      writableModel.UnsetElement(PICK_GAME_INFO);
      writableModel.UnsetElement(PICK_ROUNDS);
      writableModel.UnsetElement(PICK_REQUEST);
      writableModel.UnsetElement(LAST_PICK_COMPLETED);
      writableModel.UnsetElement(PICK_SYMBOL_NAME);
      writableModel.UnsetElement(PICK_SYMBOL_DISPLAY_POSITION);
    }

    public virtual PickGameInfo GetPickGameInfo()
    {
      WritableModel writableModel = GetWritableModel();

      // Null is the fallback when nothing is stored, such as before SetPickGameInfo or after
      // ClearModel.
      return writableModel.GetTypedElement<PickGameInfo>(PICK_GAME_INFO, null);
    }

    public virtual void SetPickGameInfo(PickGameInfo pickGameInfo)
    {
      WritableModel writableModel = GetWritableModel();

      // Stores what Copy() returns instead of the argument itself; a null argument throws here,
      // before anything is written.
      PickGameInfo pickGameInfoCopy = pickGameInfo.Copy();

      writableModel.SetTypedElement<PickGameInfo>(PICK_GAME_INFO, pickGameInfoCopy);
    }

    public virtual PickRoundInfo[] GetPickRounds()
    {
      WritableModel writableModel = GetWritableModel();

      return writableModel.GetTypedElement<PickRoundInfo[]>(PICK_ROUNDS, null);
    }

    public virtual void SetPickRounds(ref PickRoundInfo[] pickRounds)
    {
      // Builds a new array of per-round Copy() results, and the ref parameter is only read, never
      // reassigned. Three rounds in give a new three-element array of copies.
      PickRoundInfo[] pickRoundsCopy = new PickRoundInfo[pickRounds.Length];
      for(int i = 0; i < pickRounds.Length; i++)
      {
        pickRoundsCopy[i] = pickRounds[i].Copy();
      }

      WritableModel writableModel = GetWritableModel();

      writableModel.SetTypedElement<PickRoundInfo[]>(PICK_ROUNDS, pickRoundsCopy);
    }

    public virtual int GetTotalRounds()
    {
      // The count is the length of the stored PICK_ROUNDS array, not the TOTAL_ROUNDS value. With
      // no rounds stored it traces and returns 0, so every per-round method below then takes its
      // error branch.
      if (GetPickRounds() != null)
      {
        return GetPickRounds().Length;
      }
      System.Diagnostics.Trace.TraceError("GE2PickWritableModelUtility.GetTotalRounds, Writable model error.");
      return 0;
    }

    public virtual void SetTotalRounds(int totalRounds)
    {
      WritableModel writableModel = GetWritableModel();

      // Only writes TOTAL_ROUNDS; the rounds array, and so GetTotalRounds, are not affected.
      writableModel.SetTypedElement<int>(TOTAL_ROUNDS, totalRounds);
    }

    public virtual int GetCurrentRound()
    {
      if (GetPickGameInfo() != null)
      {
        return GetPickGameInfo().RoundCounters.Complete.Value;
      }

      System.Diagnostics.Trace.TraceError("GE2PickWritableModelUtility.GetCurrentRound, Writable model error.");
      return 0;
    }

    public virtual void SetCurrentRound(int currentRound)
    {
      if (GetPickGameInfo() != null)
      {
        // Assigns into the RoundCounters of the object GetPickGameInfo returns; nothing is written
        // back with SetTypedElement.
        GetPickGameInfo().RoundCounters.Complete = currentRound;
      }
      else
      {
        System.Diagnostics.Trace.TraceError("GE2PickWritableModelUtility.SetCurrentRound, Writable model error.");
      }
    }

    public virtual int GetTotalPicksComplete()
    {
      // Unlike GetCurrentRound there is no null test, so a missing PickGameInfo raises
      // NullReferenceException here and in the next three methods.
      return GetPickGameInfo().PickCounters.Complete.Value;
    }

    public virtual void SetTotalPicksComplete(int picksComplete)
    {
      GetPickGameInfo().PickCounters.Complete = picksComplete;
    }

    public virtual int GetMaxPicks()
    {
      return GetPickGameInfo().PickCounters.Max.Value;
    }

    public virtual void SetMaxPicks(int maxPicks)
    {
      GetPickGameInfo().PickCounters.Max = maxPicks;
    }

    public virtual int GetPicksComplete(int currentRound)
    {
      if (currentRound < GetTotalRounds())
      {
        // Round 0 is the first, so with two rounds stored, rounds 0 and 1 are valid.
        return GetPickRounds()[currentRound].PickCounters.Complete.Value;
      }
      System.Diagnostics.Trace.TraceError("GE2PickWritableModelUtility.GetPicksComplete, Invalid round: " + currentRound);
      return 0;
    }

    public virtual void SetPicksComplete(int currentRound, int picksComplete)
    {
      if (currentRound < GetTotalRounds())
      {
        // Same in-place write as SetCurrentRound, here on the round's PickCounters.
        GetPickRounds()[currentRound].PickCounters.Complete = picksComplete;
      }
      else
      {
        System.Diagnostics.Trace.TraceError("GE2PickWritableModelUtility.SetPicksComplete, Invalid round: " + currentRound);
      }
    }

    public virtual int GetMaxPicks(int currentRound)
    {
      if (currentRound < GetTotalRounds())
      {
        return GetPickRounds()[currentRound].PickCounters.Max.Value;
      }

      System.Diagnostics.Trace.TraceError("GE2PickWritableModelUtility.GetMaxPicks, Invalid round: " + currentRound);
      return 0;
    }

    public virtual void SetMaxPicks(int currentRound, int maxPicks)
    {
      if (currentRound < GetTotalRounds())
      {
        GetPickRounds()[currentRound].PickCounters.Max = maxPicks;
      }
      else
      {
        System.Diagnostics.Trace.TraceError("GE2PickWritableModelUtility.SetMaxPicks, Invalid round: " + currentRound);
      }
    }

    public virtual int GetRoundPicksRemaining()
    {
      WritableModel writableModel = GetWritableModel();

      // Round and game picks-remaining are separate integer keys, independent of the counters
      // inside PickGameInfo and the rounds, with 0 as the fallback.
      return writableModel.GetTypedElement<int>(ROUND_PICKS_REMAINING, 0);
    }

    public virtual void SetRoundPicksRemaining(int picksRemaining)
    {
      WritableModel writableModel = GetWritableModel();

      writableModel.SetTypedElement<int>(ROUND_PICKS_REMAINING, picksRemaining);
    }

    public virtual int GetGamePicksRemaining()
    {
      WritableModel writableModel = GetWritableModel();

      return writableModel.GetTypedElement<int>(GAME_PICKS_REMAINING, 0);
    }

    public virtual void SetGamePicksRemaining(int picksRemaining)
    {
      WritableModel writableModel = GetWritableModel();

      writableModel.SetTypedElement<int>(GAME_PICKS_REMAINING, picksRemaining);
    }

    public virtual int GetCollectsComplete()
    {
      // A missing CollectCounters gives 0, but an existing one must have Complete set (and Max,
      // for GetMaxCollects), since .Value is read without a HasValue test.
      PickLimitInfo collectCounters = GetPickGameInfo().CollectCounters;
      if (collectCounters != null)
      {
        return collectCounters.Complete.Value;
      }
      return 0;
    }

    public virtual int GetMaxCollects()
    {
      PickLimitInfo collectCounters = GetPickGameInfo().CollectCounters;
      if (collectCounters != null)
      {
        return collectCounters.Max.Value;
      }
      return 0;
    }

    public virtual void SetCollectsComplete(int collectsComplete)
    {
      PickLimitInfo collectCounters = GetPickGameInfo().CollectCounters;
      // With no collect counters the value is dropped with no trace.
      if (collectCounters != null)
      {
        collectCounters.Complete = collectsComplete;
      }
    }

    public virtual void SetCollectsRemaining(int collectsRemaining)
    {
      WritableModel writableModel = GetWritableModel();

      writableModel.SetTypedElement<int>(GAME_COLLECTS_REMAINING, collectsRemaining);
    }

    public virtual int GetCollectsComplete(int currentRound)
    {
      if (currentRound < GetTotalRounds())
      {
        // An out-of-range round and a round without CollectCounters both fall through to the same
        // trace and 0.
        PickLimitInfo collectCounters = GetPickRounds()[currentRound].CollectCounters;
        if (collectCounters != null)
        {
          return collectCounters.Complete.Value;
        }
      }

      System.Diagnostics.Trace.TraceError("GE2PickWritableModelUtility.GetCollectsComplete, Invalid round: " + currentRound);
      return 0;
    }

    public virtual int GetMaxCollects(int currentRound)
    {
      if (currentRound < GetTotalRounds())
      {
        PickLimitInfo collectCounters = GetPickRounds()[currentRound].CollectCounters;
        if (collectCounters != null)
        {
          return collectCounters.Max.Value;
        }
      }

      System.Diagnostics.Trace.TraceError("GE2PickWritableModelUtility.GetMaxCollects, Invalid round: " + currentRound);
      return 0;
    }

    public virtual void SetCollectsComplete(int currentRound, int collectsComplete)
    {
      if (currentRound < GetTotalRounds())
      {
        PickLimitInfo collectCounters = GetPickRounds()[currentRound].CollectCounters;
        if (collectCounters != null)
        {
          collectCounters.Complete = collectsComplete;
        }
      }
      else
      {
        System.Diagnostics.Trace.TraceError("GE2PickWritableModelUtility.SetCollectsComplete, Invalid round: " + currentRound);
      }
    }

    public virtual void SetCollectsRemaining(int currentRound, int collectsComplete)
    {
      // The round is only checked, not used as an index: the value goes to the one
      // ROUND_COLLECTS_REMAINING key, so a later call for another round overwrites it.
      if (currentRound < GetTotalRounds())
      {
        WritableModel writableModel = GetWritableModel();

        writableModel.SetTypedElement<int>(ROUND_COLLECTS_REMAINING, collectsComplete);
      }
      else
      {
        System.Diagnostics.Trace.TraceError("GE2PickWritableModelUtility.SetCollectsRemaining, Invalid round: " + currentRound);
      }
    }

    public virtual PickIndexPair[] GetPickHistory(int currentRound)
    {
      if (currentRound < GetTotalRounds())
      {
        return GetPickRounds()[currentRound].PickHistory;
      }
      System.Diagnostics.Trace.TraceError("GE2PickWritableModelUtility.GetPickHistory, Invalid round: " + currentRound);
      return null;
    }

    public virtual void SetPickHistory(int currentRound, ref PickIndexPair[] pickHistory)
    {
      if (currentRound < GetTotalRounds())
      {
        // A null or empty history is stored as null, not as an empty array. Otherwise a new array
        // of the same length receives the entries by Array.Copy, which copies the PickIndexPair
        // references, not the pairs.
        if (pickHistory != null && pickHistory.Length > 0)
        {
          GetPickRounds()[currentRound].PickHistory = new PickIndexPair[pickHistory.Length];

          System.Array.Copy(pickHistory, GetPickRounds()[currentRound].PickHistory, pickHistory.Length);
        }
        else
        {
          GetPickRounds()[currentRound].PickHistory = null;
        }
      }
      else
      {
        System.Diagnostics.Trace.TraceError("GE2PickWritableModelUtility.SetPickHistory, Invalid round: " + currentRound);
      }
    }

    public virtual PickIndexPair GetLastHistoryPick(int currentRound)
    {
      if (currentRound < GetTotalRounds())
      {
        // A round whose history SetPickHistory set to null makes Enumerable.Last throw
        // ArgumentNullException; an empty array makes it throw InvalidOperationException.
        return GetPickRounds()[currentRound].PickHistory.Last();
      }

      System.Diagnostics.Trace.TraceError("GE2PickWritableModelUtility.GetLastHistoryPick, Invalid round: " + currentRound);
      return null;
    }

    public virtual PickIndexPair GetLastPick()
    {
      WritableModel writableModel = GetWritableModel();

      // The last completed pick and the pending pick request (PICK_REQUEST) are separate keys,
      // each stored as the object given.
      return writableModel.GetTypedElement<PickIndexPair>(LAST_PICK_COMPLETED, null);
    }

    public virtual void SetLastPick(PickIndexPair pickPair)
    {
      WritableModel writableModel = GetWritableModel();

      writableModel.SetTypedElement<PickIndexPair>(LAST_PICK_COMPLETED, pickPair);
    }

    public virtual int[] GetDisplayPositions(int currentRound)
    {
      if (currentRound < GetTotalRounds())
      {
        return GetPickRounds()[currentRound].DisplayPositions;
      }
      System.Diagnostics.Trace.TraceError("GE2PickWritableModelUtility.GetDisplayPositions, Invalid round: " + currentRound);
      return null;
    }

    public virtual int GetPickRequestDisplayPosition()
    {
      WritableModel writableModel = GetWritableModel();

      // Position and symbol name of the selected symbol have their own keys, with 0 and null as
      // fallbacks.
      return writableModel.GetTypedElement<int>(PICK_SYMBOL_DISPLAY_POSITION, 0);
    }

    public virtual void SetPickRequestDisplayPosition(int displayPosition)
    {
      WritableModel writableModel = GetWritableModel();

      writableModel.SetTypedElement<int>(PICK_SYMBOL_DISPLAY_POSITION, displayPosition);
    }

    public virtual string GetPickRequestSymbolName()
    {
      WritableModel writableModel = GetWritableModel();

      return writableModel.GetTypedElement<string>(PICK_SYMBOL_NAME, null);
    }

    public virtual void SetPickRequestSymbolName(string pickSymbolName)
    {
      WritableModel writableModel = GetWritableModel();

      writableModel.SetTypedElement<string>(PICK_SYMBOL_NAME, pickSymbolName);
    }

    public virtual PickIndexPair GetPickRequest()
    {
      WritableModel writableModel = GetWritableModel();

      return writableModel.GetTypedElement<PickIndexPair>(PICK_REQUEST, null);
    }

    public virtual void SetPickRequest(PickIndexPair pickPair)
    {
      WritableModel writableModel = GetWritableModel();

      writableModel.SetTypedElement<PickIndexPair>(PICK_REQUEST, pickPair);
    }
  }
}
