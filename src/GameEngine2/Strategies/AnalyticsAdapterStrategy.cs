/*
 * Turns analytics log events from the game manager's event system into tracking calls on
 * UniversalAnalyticsManager, with some also sent to Leanplum. Init registers the handler for
 * ANALYTICS_LOG_EVENT, and OnDestroy removes this instance's registrations unless the application
 * is quitting. The handler reads the Handler field of the incoming AnalyticsEventData and calls
 * the matching Log method. Each Log method builds a new AnalyticsEventData with a tracking event
 * and, mostly, the game's endpoint key, then sends it through LogEventWithParameters, which keeps
 * only the non-empty fields. The wager is worked out from the saved "LastBet" index, and a
 * qualified progressive adapter switches spins and wins to their progressive tracking events.
 */
namespace GameEngine2.Strategies
{
  using System;
  using System.Collections.Generic;
  using static GameEngine2.GameEvents;
  using DorveRo.Analytics;
  using UnityEngine;

  /// <summary>
  /// Analytics adapter strategy.
  /// </summary>
  public class AnalyticsAdapterStrategy : AAnalyticsAdapterStrategy
  {
    /// <summary>
    /// The progressive adapter strategy.
    /// </summary>
    protected AProgressiveAdapterStrategy progressiveAdapterStrategy;

    /// <summary>
    /// Initializes a new instance of the <see cref="GameEngine2.Strategies.AnalyticsAdapterStrategy"/> class.
    /// </summary>
    public AnalyticsAdapterStrategy()
      : base()
    {
    }

    /// <summary>
    /// Init this instance.
    /// </summary>
    public override System.Collections.IEnumerator Init()
    {
      // The handler stays registered until OnDestroy, so Init must have run before any
      // ANALYTICS_LOG_EVENT dispatch, or that event reaches no handler here.
      GE2GameManager.GetInstance().Events.RegisterEvent(CoreEvents.ANALYTICS_LOG_EVENT, Handle_ANALYTICS_LOG_EVENT);
      // A single yield lets Init be run as a coroutine alongside the other strategies' Init
      // methods.
      yield return null;
    }

    /// <summary>
    /// Raises the destroy event.
    /// </summary>
    public void OnDestroy()
    {
      // Unregistering is skipped while the application is quitting, so GetInstance is not called
      // during shutdown.
      if (!GE2GameManager.isApplicationQuitting)
      {
        // Removes the registrations made for this instance, including the ANALYTICS_LOG_EVENT
        // handler added in Init.
        GE2GameManager.GetInstance().Events.UnRegisterAll(this);
      }
    }

    /// <summary>
    /// Handles the analytics log event.
    /// </summary>
    /// <param name="eventData">Event data.</param>
    protected void Handle_ANALYTICS_LOG_EVENT(System.Object eventData)
    {
      // The as cast gives null both for a null payload and for a payload of another type, and both
      // cases log an error and return.
      AnalyticsEventData d = eventData as AnalyticsEventData;
      if (d == null)
      {
        System.Diagnostics.Trace.TraceError("Event ANALYTICS_LOG_EVENT Requires eventData in the form of a AnalyticsEventData");
        return;
      }

      // Handler values with no case here, such as LogChallengeRondelClick, fall through and log
      // nothing.
      switch (d.Handler)
      {
        case AnalyticsEventData.AnalyticsEventHandler.LogEventWithParameters:
          LogEventWithParameters(d);
          break;

        case AnalyticsEventData.AnalyticsEventHandler.LogManualSpin:
          LogManualSpin();
          break;

        case AnalyticsEventData.AnalyticsEventHandler.LogStopSpin:
          LogStopSpin();
          break;

        case AnalyticsEventData.AnalyticsEventHandler.LogAutoSpinSelect:
          // Value carries the selected auto spin count, which ends up in ST3 as "auto" plus the
          // number.
          LogAutoSpinSelect(d.Value);
          break;

        case AnalyticsEventData.AnalyticsEventHandler.LogAutoSpin:
          LogAutoSpin();
          break;

        case AnalyticsEventData.AnalyticsEventHandler.LogFreeSpin:
          LogFreeSpin();
          break;

        case AnalyticsEventData.AnalyticsEventHandler.LogSpinResult:
          LogSpinResult();
          break;

        case AnalyticsEventData.AnalyticsEventHandler.LogGameLoyaltyAward:
          // Value is the loyalty award amount, which is logged as the V parameter.
          LogGameLoyaltyAward(d.Value);
          break;

        case AnalyticsEventData.AnalyticsEventHandler.LogBetDecrease:
          // Both bet-direction handlers share LogBetChanged, and the literal passed here becomes
          // ST3 and the Leanplum "direction" value.
          LogBetChanged("decrease");
          break;

        case AnalyticsEventData.AnalyticsEventHandler.LogBetIncrease:
          LogBetChanged("increase");
          break;

        case AnalyticsEventData.AnalyticsEventHandler.LogBetMax:
          LogBetMax();
          break;
      }
    }

    /// <summary>
    /// Gets or sets the progressive adapter strategy.
    /// </summary>
    /// <value>The progressive adapter strategy.</value>
    public override AProgressiveAdapterStrategy ProgressiveAdapterStrategy
    {
      get
      {
        return this.progressiveAdapterStrategy;
      }

      set
      {
        this.progressiveAdapterStrategy = value;
      }
    }

    /// <summary>
    /// Logs the event with parameters.
    /// </summary>
    /// <param name="eventData">Event data.</param>
    public override void LogEventWithParameters(AnalyticsEventData eventData)
    {
      // A null argument is ignored, since the public Log methods can also be called directly and
      // not only through the handler.
      if (eventData == null)
      {
        return;
      }

      // Each string field of AnalyticsEventData starts as string.Empty, so any field a caller did
      // not set is left out. For example, LogStopSpin sets only ST2, so this dictionary holds just
      // "st2".
      Dictionary<string, string> parameters = new Dictionary<string, string>();
      
      if (eventData.ST1Parameter != string.Empty)
      {
        parameters.Add("st1", eventData.ST1Parameter);
      }

      if (eventData.ST2Parameter != string.Empty)
      {
        parameters.Add("st2", eventData.ST2Parameter);
      }

      if (eventData.ST3Parameter != string.Empty)
      {
        parameters.Add("st3", eventData.ST3Parameter);
      }

      if (eventData.NParameter != string.Empty)
      {
        parameters.Add("n", eventData.NParameter);
      }

      if (eventData.VParameter != string.Empty)
      {
        parameters.Add("v", eventData.VParameter);
      }

      UniversalAnalyticsManager.Instance.LogEventWithParameters(
        eventData.TrackingEvent,
        parameters,
        null);
    }

    /// <summary>
    /// Logs the manual spin.
    /// </summary>
    public override void LogManualSpin()
    {
      // get the bet amount
      int betIndex = PlayerPrefs.GetInt("LastBet", 0);
      // The wager is the line bet unlocked at the saved "LastBet" index times the cost to play.
      // For example, index 2 holding 50 with a cost of 20 gives 1000, logged as "1000". A saved
      // index outside the unlock list makes the indexer throw.
      List<MetaInfoUnlock> betList = GE2GameManager.GetInstance().GetLineBetUnlocks();

      long lineBet = betList[betIndex].value;
      int costToPlay = WagerController.GetCostToPlay();
      long wager = lineBet * costToPlay;

      AnalyticsEventData eventData = new AnalyticsEventData();

      // determine progressive slot spin vs non progressive slot spin
      if (this.ProgressiveAdapterStrategy != null && this.ProgressiveAdapterStrategy.ProgressiveIsQualified())
      {
        // Progressive tracking is used only when a progressive adapter is assigned and reports
        // qualified. A null adapter always gives the plain manual-spin event.
        eventData.TrackingEvent = ConfigManager.GetAnalytics<SlotsAnalyticsConfig>().GetSlotsTrackingEvent(TrackingSlots.Slots_SpinManualProgreessive);
      }
      else
      {
        eventData.TrackingEvent = ConfigManager.GetAnalytics<SlotsAnalyticsConfig>().GetSlotsTrackingEvent(TrackingSlots.Slots_SpinManual);
      }

      // ST2 carries the game's endpoint key, which identifies the game in every slots event here.
      eventData.ST2Parameter = GE2GameManager.GetInstance().GameModel.GameConfiguration.GameData.EndpointKey;
      eventData.VParameter = wager.ToString();
      
      this.LogEventWithParameters(eventData);

      // The flag is set before tracking, so only the first manual spin of the session reaches
      // Leanplum. The flag is set even when Leanplum is disabled.
      if (PlayerProgressManager.GetInstance().firstSessionSpin == false)
      {
        PlayerProgressManager.GetInstance().firstSessionSpin = true;
        if (SlotsConfig.LEANPLUM_ENABLED == true)
        {
          DorveRo.Segmentation.Singleton<DorveRo.Segmentation.LeanplumManager>.Instance.Track(
            DorveRo.Segmentation.LeanplumEventId.Game_FirstSessionSpin, new Dictionary<string, object>
            {
              { "game", GE2GameManager.GetInstance().GameModel.GameConfiguration.GameData.EndpointKey },
              { "chips", wager }
            }
            );
        }
      }
    }

    /// <summary>
    /// Logs the stop spin.
    /// </summary>
    public override void LogStopSpin()
    {
      AnalyticsEventData eventData = new AnalyticsEventData();
      eventData.TrackingEvent = ConfigManager.GetAnalytics<SlotsAnalyticsConfig>().GetSlotsTrackingEvent(TrackingSlots.Slots_StopSpin);
      eventData.ST2Parameter = GE2GameManager.GetInstance().GameModel.GameConfiguration.GameData.EndpointKey;
      this.LogEventWithParameters(eventData);
    }

    /// <summary>
    /// Logs the auto spin select.
    /// </summary>
    /// <param name="value">Value.</param>
    public override void LogAutoSpinSelect(int value)
    {
      // get the bet amount
      int betIndex = PlayerPrefs.GetInt("LastBet", 0);
      List<MetaInfoUnlock> betList = GE2GameManager.GetInstance().GetLineBetUnlocks();

      long lineBet = betList[betIndex].value;
      int costToPlay = WagerController.GetCostToPlay();
      long wager = lineBet * costToPlay;

      AnalyticsEventData eventData = new AnalyticsEventData();
      eventData.TrackingEvent = ConfigManager.GetAnalytics<SlotsAnalyticsConfig>().GetSlotsTrackingEvent(TrackingSlots.Slots_SpinAutoSelect);
      eventData.ST2Parameter = GE2GameManager.GetInstance().GameModel.GameConfiguration.GameData.EndpointKey;
      // With a selection of 25 auto spins, ST3 becomes "auto25".
      eventData.ST3Parameter = "auto" + value.ToString();
      eventData.VParameter = wager.ToString();

      this.LogEventWithParameters(eventData);
    }

    /// <summary>
    /// Logs the auto spin.
    /// </summary>
    public override void LogAutoSpin()
    {
      // get the bet amount
      int betIndex = PlayerPrefs.GetInt("LastBet", 0);
      List<MetaInfoUnlock> betList = GE2GameManager.GetInstance().GetLineBetUnlocks();

      long lineBet = betList[betIndex].value;
      int costToPlay = WagerController.GetCostToPlay();
      long wager = lineBet * costToPlay;

      AnalyticsEventData eventData = new AnalyticsEventData();

      // determine progressive slot spin vs non progressive slot spin
      if (this.ProgressiveAdapterStrategy != null && this.ProgressiveAdapterStrategy.ProgressiveIsQualified())
      {
        // Same progressive test as in LogManualSpin, so a single auto spin is tracked under the
        // progressive or plain event depending on qualification at that moment.
        eventData.TrackingEvent = ConfigManager.GetAnalytics<SlotsAnalyticsConfig>().GetSlotsTrackingEvent(TrackingSlots.Slots_SpinAutoProgressive);
      }
      else
      {
        eventData.TrackingEvent = ConfigManager.GetAnalytics<SlotsAnalyticsConfig>().GetSlotsTrackingEvent(TrackingSlots.Slots_SpinAuto);
      }

      eventData.ST2Parameter = GE2GameManager.GetInstance().GameModel.GameConfiguration.GameData.EndpointKey;
      eventData.VParameter = wager.ToString();

      this.LogEventWithParameters(eventData);
    }

    /// <summary>
    /// Logs the free spin.
    /// </summary>
    public override void LogFreeSpin()
    {
      AnalyticsEventData eventData = new AnalyticsEventData();
      eventData.TrackingEvent = ConfigManager.GetAnalytics<SlotsAnalyticsConfig>().GetSlotsTrackingEvent(TrackingSlots.Slots_FreeSpin);
      eventData.ST2Parameter = GE2GameManager.GetInstance().GameModel.GameConfiguration.GameData.EndpointKey;
      // Free spins log a fixed zero wager instead of reading the saved bet.
      eventData.VParameter = "0";

      this.LogEventWithParameters(eventData);
    }

    /// <summary>
    /// Logs the spin result.
    /// </summary>
    public override void LogSpinResult()
    {
      // Spins with no payout are not logged. A missing TotalPayout reads as 0 and is also skipped.
      if (GE2GameManager.GetInstance().GameModel.writableModel.GetTypedElement<long>("TotalPayout", 0) == 0L)
      {
        return;
      }

      AnalyticsEventData eventData = new AnalyticsEventData();

      // determine progressive slot pay vs non progressive slot pay
      if (this.ProgressiveAdapterStrategy != null && this.ProgressiveAdapterStrategy.ProgressiveIsQualified())
      {
        eventData.TrackingEvent = ConfigManager.GetAnalytics<SlotsAnalyticsConfig>().GetSlotsTrackingEvent(TrackingSlots.Slots_ReelWinProgressive);
      }
      else
      {
        eventData.TrackingEvent = ConfigManager.GetAnalytics<SlotsAnalyticsConfig>().GetSlotsTrackingEvent(TrackingSlots.Slots_ReelWin);
      }

      eventData.ST2Parameter = GE2GameManager.GetInstance().GameModel.GameConfiguration.GameData.EndpointKey;
      // The payout is read again here, so V is the same value the early-return test checked.
      eventData.VParameter = GE2GameManager.GetInstance().GameModel.writableModel.GetTypedElement<long>("TotalPayout", 0).ToString();

      this.LogEventWithParameters(eventData);
    }

    /// <summary>
    /// Logs the game loyalty award.
    /// </summary>
    /// <param name="value">Value.</param>
    public override void LogGameLoyaltyAward(int value)
    {
      AnalyticsEventData eventData = new AnalyticsEventData();
      // The loyalty award uses the common tracking table instead of the slots table and sends no
      // game key, so only "v" is in the parameters.
      eventData.TrackingEvent = ConfigManager.Analytics.GetCommonTrackingEvent(TrackingCommon.Game_AwardLP);
      eventData.VParameter = value.ToString();

      this.LogEventWithParameters(eventData);
    }

    /// <summary>
    /// Logs the bet max.
    /// </summary>
    public override void LogBetMax()
    {
      // this function is called after the bet amount is changed, so user has selected a higher bet index
      // since that is not sent to this class, use the lastbet key instead
      string game = GE2GameManager.GetInstance().GameModel.GameConfiguration.GameData.EndpointKey;
      // This runs after the bet has changed, so the saved index already points at the new maximum
      // bet.
      int betIndex = PlayerPrefs.GetInt("LastBet", 0);
      List<MetaInfoUnlock> betList = GE2GameManager.GetInstance().GetLineBetUnlocks();

      long lineBet = betList[betIndex].value;
      int costToPlay = WagerController.GetCostToPlay();
      long wager = lineBet * costToPlay;

      AnalyticsEventData eventData = new AnalyticsEventData();
      eventData.TrackingEvent = ConfigManager.GetAnalytics<SlotsAnalyticsConfig>().GetSlotsTrackingEvent(TrackingSlots.Slots_BetMax);
      eventData.ST1Parameter = "Games";
      eventData.ST2Parameter = game;
      // ST1 "Games" and the N value tell a max bet ("betmax") apart from a step change
      // ("betchange") under the same parameter layout.
      eventData.NParameter = "betmax";
      eventData.VParameter = wager.ToString();

      this.LogEventWithParameters(eventData);

      if (SlotsConfig.LEANPLUM_ENABLED == true)
      {
        // A max bet is reported to Leanplum as Game_BetChanged, like a step change, but without a
        // direction entry.
        DorveRo.Segmentation.Singleton<DorveRo.Segmentation.LeanplumManager>.Instance.Track(
          DorveRo.Segmentation.LeanplumEventId.Game_BetChanged, new Dictionary<string, object>
          {
            { "amount", wager },
            { "game", game }
          }
          );
      }
    }

    /// <summary>
    /// Logs the bet changed.
    /// </summary>
    /// <param name="direction">Direction.</param>
    public override void LogBetChanged(string direction)
    {
      // As with LogBetMax, the saved index already reflects the new bet, so the wager logged is
      // the amount after the change.
      string game = GE2GameManager.GetInstance().GameModel.GameConfiguration.GameData.EndpointKey;
      int betIndex = PlayerPrefs.GetInt("LastBet", 0);
      List<MetaInfoUnlock> betList = GE2GameManager.GetInstance().GetLineBetUnlocks();

      long lineBet = betList[betIndex].value;
      int costToPlay = WagerController.GetCostToPlay();
      long wager = lineBet * costToPlay;

      AnalyticsEventData eventData = new AnalyticsEventData();
      eventData.TrackingEvent = ConfigManager.GetAnalytics<SlotsAnalyticsConfig>().GetSlotsTrackingEvent(TrackingSlots.Slots_BetChanged);
      eventData.ST1Parameter = "Games";
      eventData.ST2Parameter = game;
      eventData.ST3Parameter = direction;
      eventData.NParameter = "betchange";
      eventData.VParameter = wager.ToString();

      this.LogEventWithParameters(eventData);

      if (SlotsConfig.LEANPLUM_ENABLED == true)
      {
        DorveRo.Segmentation.Singleton<DorveRo.Segmentation.LeanplumManager>.Instance.Track(
          DorveRo.Segmentation.LeanplumEventId.Game_BetChanged, new Dictionary<string, object>
          {
            { "amount", wager },
            { "direction", direction },
            { "game", game }
          }
          );
      }
    }
  }
}
