namespace GameEngine2.Strategies
{
  using DorveRo.Analytics;

  /// <summary>
  /// Analytics event data.
  /// </summary>
  public class AnalyticsEventData
  {
    /// <summary>
    /// The handler.
    /// </summary>
    public AnalyticsEventHandler Handler;

    /// <summary>
    /// The granular tracking code. This is a custom application tracking code.
    /// </summary>
    public ITrackingEvent TrackingEvent;

    /// <summary>
    /// The st1 parameter is used for storing application-specific page category-related data; for example: Lobby, Game, Collect, Facebook, etc.
    /// </summary>
    public string ST1Parameter = string.Empty;

    /// <summary>
    /// The st2 parameter is used for storing application-specific category (action) data; for example: Slots, bingo, CollectChips, Training, or Welcome
    /// </summary>
    public string ST2Parameter = string.Empty;

    /// <summary>
    /// The st3 parameter is used for storing application-specific parameter (element) data about the origin of the event; for example: Top, Footer, or resource request type (Freebie/Requests/Claiming)
    /// </summary>
    public string ST3Parameter = string.Empty;

    /// <summary>
    /// The n parameter is used for storing application-specific in-page descriptive data; for example: section, tab, page sequence, action sequence
    /// </summary>
    public string NParameter = string.Empty;

    /// <summary>
    /// The v.
    /// </summary>
    public string VParameter = string.Empty;

    /// <summary>
    /// The value.
    /// </summary>
    public int Value;

    /// <summary>
    /// Analytics event handler.
    /// </summary>
    public enum AnalyticsEventHandler
    {
      /// <summary>
      /// Log event with parameteres
      /// </summary>
      LogEventWithParameters,
      
      /// <summary>
      /// Log manual spin event
      /// </summary>
      LogManualSpin,
      
      /// <summary>
      /// Log stop spin event
      /// </summary>
      LogStopSpin,
      
      /// <summary>
      /// Log auto spin select event
      /// </summary>
      LogAutoSpinSelect,
      
      /// <summary>
      /// Log auto spin event
      /// </summary>
      LogAutoSpin,
      
      /// <summary>
      /// Log free spin event
      /// </summary>
      LogFreeSpin,
      
      /// <summary>
      /// Log spin result event
      /// </summary>
      LogSpinResult,
      
      /// <summary>
      /// Log challenge rondel click event
      /// </summary>
      LogChallengeRondelClick,
      
      /// <summary>
      /// Log Game loyalty award
      /// </summary>
      LogGameLoyaltyAward,
      
      /// <summary>
      /// Log bet decrease
      /// </summary>
      LogBetDecrease,
      
      /// <summary>
      /// Log bet increase
      /// </summary>
      LogBetIncrease,
      
      /// <summary>
      /// Log bet max
      /// </summary>
      LogBetMax
    }
  }
}
