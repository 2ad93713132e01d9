/*
 * Gives read and write access to pick game state in a writable model. It mirrors the game-model
 * reader and adds setters, remaining-pick and remaining-collect counters, the last pick, and a
 * pick request made of a display position, a symbol name and an index pair.
 */
using GameEngine2.ModelStrategies;

namespace GameEngine2.ModelStrategies
{
public interface IGE2PickGameHelperWritableModel
{
    GameEngine2.WritableModel GetWritableModel();
    void ClearModel();

    PickGameInfo GetPickGameInfo();
    void SetPickGameInfo(PickGameInfo pickGameInfo);

    PickRoundInfo[] GetPickRounds();
    /// <summary>
    /// Takes the array by ref, so the implementation may reassign the caller's reference.
    /// </summary>
    void SetPickRounds(ref PickRoundInfo[] pickRounds);

    int GetTotalRounds();
    void SetTotalRounds(int totalRounds);

    int GetCurrentRound();
    void SetCurrentRound(int currentRound);

    int GetTotalPicksComplete();
    void SetTotalPicksComplete(int picksComplete);

    int GetPicksComplete(int currentRound);
    void SetPicksComplete(int currentRound, int picksComplete);

    int GetMaxPicks();
    void SetMaxPicks(int maxPicks);

    int GetMaxPicks(int currentRound);
    void SetMaxPicks(int currentRound, int maxPicks);

    int GetRoundPicksRemaining();
    void SetRoundPicksRemaining(int picksRemaining);

    int GetGamePicksRemaining();
    void SetGamePicksRemaining(int picksRemaining);

    /// <summary>
    /// Collects have maximum getters but no maximum setter here. Progress is written as completed
    /// or remaining counts.
    /// </summary>
    int GetCollectsComplete();
    int GetMaxCollects();
    void SetCollectsComplete(int collectsRemaining);
    void SetCollectsRemaining(int collectsRemaining);

    int GetCollectsComplete(int currentRound);
    int GetMaxCollects(int currentRound);
    void SetCollectsComplete(int currentRound, int collectsComplete);
    void SetCollectsRemaining(int currentRound, int collectsRemaining);

    PickIndexPair[] GetPickHistory(int currentRound);
    /// <summary>
    /// Also takes the array by ref, like SetPickRounds.
    /// </summary>
    void SetPickHistory(int currentRound, ref PickIndexPair[] pickHistory);
    PickIndexPair GetLastHistoryPick(int currentRound);

    /// <summary>
    /// The last pick takes no round argument, unlike GetLastHistoryPick.
    /// </summary>
    PickIndexPair GetLastPick();
    void SetLastPick(PickIndexPair pickPair);

    int[] GetDisplayPositions(int currentRound);

    int GetPickRequestDisplayPosition();
    void SetPickRequestDisplayPosition(int displayPosition);

    string GetPickRequestSymbolName();
    void SetPickRequestSymbolName(string pickSymbolName);

    PickIndexPair GetPickRequest();
    void SetPickRequest(PickIndexPair pickPair);
}
}
