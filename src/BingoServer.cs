/// <summary>
/// Drives bingo from the remote game server through DotNetMobileServer. InitializeNewGame fetches
/// the state, copies it into the controller's config, and builds the hopper and card progress.
/// After each spin, entries past the last known hopper length are queued in NewBalls, and
/// GetNextBingoBall hands them out one at a time. Play asks the server to settle the card;
/// PlayFinished credits any award, logs analytics and resets the game. Time left uses the server's
/// end date, shifted by offsets set through SetServerDeltaTime and then SetStartTimeDelta.
/// </summary>
public class BingoServer : IBingoServer {
  private System.Collections.Generic.List<int> CurrentHopper = new System.Collections.Generic.List<int>();
  private System.Collections.Generic.Queue<int> NewBalls = new System.Collections.Generic.Queue<int>();
  private System.DateTime EventEndingTime = System.DateTime.MinValue;
  private System.TimeSpan ServerDeltaTime = System.TimeSpan.Zero;
  private System.TimeSpan ServerDeltaTimeAtStart = System.TimeSpan.Zero;
  private System.TimeSpan extraDeltaTime = System.TimeSpan.Zero;
  private decimal EstimatedPrizeAmount;
  private BingoController controller;

  public BingoServer(BingoController ctrl) {
    controller = ctrl;
  }

  /// <summary>
  /// A null card only switches bingo off and leaves the other config values, the hopper and the end
  /// date as they were.
  /// </summary>
  private void Update(DorveRo.Network.IBingoState state) {
    if (state.BingoCard == null) {
      controller.Config.BingoActive = false;
      return;
    }
    controller.Config.BingoActive = true;
    controller.Config.PlayersCanLose = state.BingoType == "Losing";
    controller.Config.PromoSetting = state.PromoSetting;
    controller.Config.BingoObjective = state.BingosToComplete;
    controller.Config.BallsToCollectBeforePlaying = state.DrawThreshold;
    // The server's tier is one-based and the bet level index is zero-based, so tier 1 becomes
    // level 0.
    controller.Config.MinBetLevel = state.MinBetTier - 1;
    controller.Config.ActiveGameIDs = state.GamesWhiteList;
    EventEndingTime = state.EndDate;
    EstimatedPrizeAmount = state.EstimatedPremiumAward;
    // This resets the baseline that UpdateBingoServerStateAfterSpin compares against. Balls
    // already waiting in NewBalls stay queued.
    CurrentHopper = state.HopperContent;
    controller.Hopper = new BingoBallHopper(controller, CurrentHopper);
    controller.UpdateBingoState();
  }

  private void UpdateError() {
    UnityEngine.Debug.LogError("BingoServer: Updating BingoState resulted in error.");
  }

  private void PlayFinished(DorveRo.Network.IBingoState state) {
    // With no award value, the method returns before crediting, before analytics and before
    // ResetGame.
    if (!state.PremiumAwardedAmount.HasValue) {
      return;
    }
    PlayerProgressManagerBase.GetInstance().UpdateBalances(0m, 0m, 0m, state.PremiumAwardedAmount.Value);

    var analytics = DorveRo.Analytics.Singleton<DorveRo.Analytics.UniversalAnalyticsManager>.Instance;
    var awardEvent = ConfigManager.Analytics.GetCommonTrackingEvent(DorveRo.Analytics.TrackingCommon.Bingo_ResultWin);
    var parameters = new System.Collections.Generic.Dictionary<string, string>();
    parameters.Add("v", state.PremiumAwardedAmount.ToString());
    analytics.LogEventWithParameters(awardEvent, parameters, null);

    if (SlotsConfig.LEANPLUM_ENABLED) {
      var leanplumParameters = new System.Collections.Generic.Dictionary<string, object>();
      leanplumParameters.Add("tokens", state.PremiumAwardedAmount);
      DorveRo.Segmentation.Singleton<DorveRo.Segmentation.LeanplumManager>.Instance.Track(DorveRo.Segmentation.LeanplumEventId.Bingo_ResultWin, leanplumParameters);
    }
    controller.ResetGame();
    DorveRo.Analytics.Singleton<DorveRo.Analytics.UniversalAnalyticsManager>.Instance.LogEvent(ConfigManager.Analytics.GetCommonTrackingEvent(DorveRo.Analytics.TrackingCommon.Bingo_GameComplete));
  }

  private void PlayFailed() {
    UnityEngine.Debug.LogError("BingoServer: Play resulted in error.");
  }

  public void InitializeNewGame(System.Action callback) {
    // The callback runs on success, on an empty card and on error, so the caller is never left
    // waiting. On success it runs before the bundle download starts.
    DotNetMobileServer.GetInstance().Bingo_GetState(state => {
      if (state.BingoCard == null) {
        controller.Config.BingoActive = false;
        if (callback != null) {
          callback();
        }
        return;
      }
      controller.Config.BingoActive = true;
      Update(state);
      controller.Progress = new BingoCardProgress(new BingoCard(state.BingoCard));
      if (callback != null) {
        callback();
      }
      AssetBundleManager.StartBundleDownloadIfRequired(controller.GetAssetBundleName(), false, false, false);
    }, () => {
      UnityEngine.Debug.LogError("BingoServer: Initializing New Game - BingoState resulted in error.");
      if (callback != null) {
        callback();
      }
    });
  }

  public int GetNextBingoBall() {
    // Returns -1 when nothing is queued, the same sentinel the fake server uses for no ball.
    if (NewBalls.Count > 0) {
      return NewBalls.Dequeue();
    }
    return -1;
  }

  public decimal GetEstimatePrizeAmount() {
    return EstimatedPrizeAmount;
  }

  public void Play() {
    // The request is asynchronous: analytics below are logged at once, whatever the outcome, and
    // the result arrives later in PlayFinished or PlayFailed.
    DotNetMobileServer.GetInstance().Bingo_Play(PlayFinished, PlayFailed);
    var analytics = DorveRo.Analytics.Singleton<DorveRo.Analytics.UniversalAnalyticsManager>.Instance;
    var playEvent = ConfigManager.Analytics.GetCommonTrackingEvent(DorveRo.Analytics.TrackingCommon.Bingo_Play);
    var parameters = new System.Collections.Generic.Dictionary<string, string>();
    parameters.Add("v", controller.Config.BallsToCollectBeforePlaying.ToString());
    analytics.LogEventWithParameters(playEvent, parameters, null);
    if (SlotsConfig.LEANPLUM_ENABLED) {
      DorveRo.Segmentation.Singleton<DorveRo.Segmentation.LeanplumManager>.Instance.Track(DorveRo.Segmentation.LeanplumEventId.Bingo_Play);
    }
  }

  public void UpdateBingoServerStateAfterSpin(DorveRo.Network.Models.BingoPerSpinState spinState) {
    // A null spin state changes nothing and does not notify the accumulator.
    if (spinState == null) {
      return;
    }
    EstimatedPrizeAmount = spinState.EstimatedPremiumAward;
    // Only growth is handled. If the server's hopper is the same size or shorter, nothing is
    // queued and the old baseline is kept until Update replaces it.
    if (spinState.HopperContent != null && CurrentHopper.Count < spinState.HopperContent.Count) {
      // Balls still queued are already in the old hopper, e.g. hopper 4 to 7 with 1 queued logs 3.
      int newBallCount = spinState.HopperContent.Count - CurrentHopper.Count;
      var analytics = DorveRo.Analytics.Singleton<DorveRo.Analytics.UniversalAnalyticsManager>.Instance;
      var ballsEvent = ConfigManager.Analytics.GetCommonTrackingEvent(DorveRo.Analytics.TrackingCommon.Bingo_ReelWin);
      var parameters = new System.Collections.Generic.Dictionary<string, string>();
      parameters.Add("st2", controller.currentActiveGame);
      parameters.Add("v", newBallCount.ToString());
      analytics.LogEventWithParameters(ballsEvent, parameters, null);
      for (int i = CurrentHopper.Count; i < spinState.HopperContent.Count; i++) {
        // Entries are taken by position past the old hopper, so the server must append
        // new balls at the end without reordering earlier ones.
        NewBalls.Enqueue(spinState.HopperContent[i]);
      }
      // Keeps the server's list itself as the new baseline, so the next spin is compared against
      // this length.
      CurrentHopper = spinState.HopperContent;
    }
    if (controller.Accumulator != null) {
      controller.Accumulator.BingoPrizeAmountChanged(spinState.EstimatedPremiumAward);
    }
  }

  public void UpdateBingoServerState() {
    DotNetMobileServer.GetInstance().Bingo_GetState(Update, UpdateError);
  }

  public System.TimeSpan GetEventTimeLeft() {
    // Server time is estimated as UTC now plus the start offset. For example, an end of 12:00, a
    // device time of 11:00 and a +5 minute offset leave 55 minutes. The default MinValue end date
    // gives zero.
    System.TimeSpan timeLeft = EventEndingTime - System.DateTime.UtcNow.Add(ServerDeltaTimeAtStart);
    if (timeLeft.TotalSeconds > 0d) {
      return timeLeft;
    }
    return new System.TimeSpan(0, 0, 0);
  }

  public void SetServerDeltaTime(System.DateTime serverTime) {
    // Positive when the server clock is ahead of the device.
    ServerDeltaTime = serverTime.ToUniversalTime() - System.DateTime.UtcNow;
  }

  public void SetStartTimeDelta(System.TimeSpan delta) {
    extraDeltaTime = delta;
    // Only this method updates the offset that GetEventTimeLeft reads, so a later
    // SetServerDeltaTime has no effect until this is called again.
    ServerDeltaTimeAtStart = ServerDeltaTime.Add(extraDeltaTime);
  }
}
