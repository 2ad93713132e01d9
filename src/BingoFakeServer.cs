/// <summary>
/// Simulates the bingo backend on the device, with no network calls. InitializeNewGame shuffles
/// balls 1 to 75 into a draw pile, zeroes the accumulated bet, and then runs a coroutine on the
/// controller. That coroutine waits for an asset manifest update event, starts the bundle download
/// and only then runs the callback. GetNextBingoBall takes balls from the front of the pile after a
/// random drop check, whose odds rise with the controller's bet level. Bets add to the estimated
/// prize only while the bet level meets the configured minimum.
/// </summary>
public class BingoFakeServer : IBingoServer {
  /// <summary>
  /// One-shot override. CheckForBallDrop clears it on use, so the next draw skips both the random
  /// roll and the minimum-bet check.
  /// </summary>
  public bool ForceNextBallDrop;
  private BingoController controller;
  private System.Collections.Generic.List<int> AllBingoBalls = new System.Collections.Generic.List<int>();
  private System.Collections.Generic.Queue<int> BingoBallHistory = new System.Collections.Generic.Queue<int>();
  private long AccumulatedBet;
  private bool waitingOnManifestUpdate = true;

  public BingoFakeServer(BingoController ctrl) {
    controller = ctrl;
  }

  /// <summary>
  /// Linear in bet level and clamped to 0..1. For example, start 0.2 and step 0.1 give 0.5 at index
  /// 3, while index 10 gives 1.2, which is clamped to 1.
  /// </summary>
  private float GetBallDropPercentage() {
    float percentage = controller.Config.StartingBallDropPercentage + controller.betLevelIndex * controller.Config.BetLevelDropIncreaseStep;
    if (percentage > 1f) {
      percentage = 1f;
    } else if (percentage < 0f) {
      percentage = 0f;
    }
    return percentage;
  }

  private bool CheckForBallDrop() {
    if (ForceNextBallDrop) {
      ForceNextBallDrop = false;
      return true;
    }
    float roll = UnityEngine.Random.Range(0f, 1f);
    // Unless forced, a drop also needs a qualifying bet level, so low bets never draw balls.
    return roll <= GetBallDropPercentage() && ValidBetThisRound;
  }

  public void InitializeNewGame(System.Action callback) {
    AllBingoBalls.Clear();
    BingoBallHistory.Clear();
    for (int ball = 1; ball <= 75; ball++) {
      AllBingoBalls.Add(ball);
    }
    // The draw order is fixed here for the whole game, because GetNextBingoBall always takes index
    // 0.
    AllBingoBalls = new System.Collections.Generic.List<int>(DorveRo.MyVegas.Mobile.Network.EnumerableExtensions.Shuffle<int>(AllBingoBalls));
    AccumulatedBet = 0L;
    controller.StartCoroutine(coGetAssets(callback));
  }

  private System.Collections.IEnumerator coGetAssets(System.Action AsyncCallback) {
    // The flag is reset before subscribing, so every new game waits for a fresh manifest update.
    waitingOnManifestUpdate = true;
    EventManager.AssetManifestUpdated += AssetBundlesUpdated;
    while (waitingOnManifestUpdate) {
      yield return null;
    }
    AssetBundleManager.StartBundleDownloadIfRequired(controller.GetAssetBundleName(), false, false, false);
    if (AsyncCallback != null) {
      AsyncCallback();
    }
  }

  private void AssetBundlesUpdated() {
    // The handler unsubscribes itself, so each subscription fires at most once.
    waitingOnManifestUpdate = false;
    EventManager.AssetManifestUpdated -= AssetBundlesUpdated;
  }

  public decimal GetEstimatePrizeAmount() {
    // For example, a bet of 1000 at 0.05 contributes 50, and a ratio of 10 turns that into 5 plus
    // the default card prize.
    decimal contribution = AccumulatedBet * controller.Config.BetContributionPercentage;
    return contribution / controller.Config.CreditToTicketRatio + controller.Config.DefaultCardPrize;
  }

  public void Play() {
    controller.ResetGame();
  }

  public void UpdateBingoServerStateAfterSpin(DorveRo.Network.Models.BingoPerSpinState spinState) {
    if (controller.Accumulator != null) {
      controller.Accumulator.BingoPrizeAmountChanged(controller.GetExactPrizeValue());
    }
  }

  public void UpdateBingoServerState() {
  }

  public void AddQualifiedBet(long betAmount) {
    if (ValidBetThisRound) {
      AccumulatedBet += betAmount;
    }
  }

  public int GetNextBingoBall() {
    // Returns -1 both for a missed drop and once all 75 balls are drawn.
    if (!CheckForBallDrop() || AllBingoBalls.Count == 0) {
      return -1;
    }
    int ball = AllBingoBalls[0];
    BingoBallHistory.Enqueue(ball);
    AllBingoBalls.RemoveAt(0);
    return ball;
  }

  public System.TimeSpan GetEventTimeLeft() {
    System.DateTime endDate;
    // If parsing fails, endDate stays DateTime.MinValue, the difference is negative, and zero is
    // returned. Local time is used here.
    System.DateTime.TryParse(controller.Config.FakeServerEndDate, out endDate);
    System.TimeSpan timeLeft = endDate - System.DateTime.Now;
    if (timeLeft.TotalSeconds > 0d) {
      return timeLeft;
    }
    return new System.TimeSpan(0, 0, 0);
  }

  public void SetServerDeltaTime(System.DateTime serverTime) {
  }

  public void SetStartTimeDelta(System.TimeSpan delta) {
  }

  public bool ValidBetThisRound {
    get { return controller.betLevelIndex >= controller.Config.MinBetLevel; }
  }
}
