/*
 * Turns adventure quest moments into analytics events: stage start, node accrual, stage and node
 * completion, and roundel click. Each public method fills four preset parameter slots (st2, st3,
 * n, v) and a small JSON dictionary that carries the adventure name. HandleTrackingEvent then
 * looks up the configured event for the type, rewrites the slots per event type through the
 * Generate methods, and sends the result. The analytics manager is captured once in the
 * constructor; if it was absent then, every event from this instance is dropped without error.
 */
using DorveRo.Analytics;
using System.Collections.Generic;

public class AdventureAnalyticsTracker
{
    /// <summary>
    /// Members 0 to 4 double as indexes into _trackingEvents, so the two must keep the same order.
    /// NONE is -1 and is the only value GetTrackingEvent rejects.
    /// </summary>
    private enum TrackingEvent
    {
        STAGE_START,
        NODE_ACCRUE,
        STAGE_COMPLETE,
        NODE_COMPLETE,
        ROUNDEL_CLICKED,
        NONE = -1
    }

    private IUniversalAnalyticsManager _analytics;

    public AdventureAnalyticsTracker()
    {
        // Read once here. If the singleton does not exist yet, _analytics stays null for this
        // tracker's lifetime and SendTrackingEvent silently skips every event.
        _analytics = (Singleton<UniversalAnalyticsManager>.Instance != null) ? Singleton<UniversalAnalyticsManager>.Instance : null;
    }

    /// <summary>
    /// Indexed by (int)TrackingEvent, so entry k must be the configured event for enum value k.
    /// Adding an event type means adding its entry at the matching position.
    /// </summary>
    private static TrackingCommon[] _trackingEvents =
    {
        TrackingCommon.AdventureQuest_StageStarted,
        TrackingCommon.AdventureQuest_NodeAccrual,
        TrackingCommon.AdventureQuest_StageComplete,
        TrackingCommon.AdventureQuest_NodeComplete,
        TrackingCommon.AdventureQuest_RoundelClicked
    };

    /// <summary>
    /// Example: stageID "s1" and stageIndex 2. The empty st3 becomes "Stage" in GenerateST3ID, n
    /// passes through as "s1", and v "2" becomes "Stage 2" in GenerateVID.
    /// </summary>
    public void StageStarted(string gameName, string stageID, int stageIndex, string adventureName)
    {
        Dictionary<string, string> overrides = CreateDefaultOverrides();
        // A null or empty gameName falls back to the game name GameManager currently reports; the
        // other four methods repeat this rule.
        overrides["st2"] = ((string.IsNullOrEmpty(gameName) ? GameManager.GetInstance().GetGameName() : gameName));
        overrides["n"] = stageID;
        overrides["v"] = string.Format("{0}", stageIndex);
        Dictionary<string, string> json = new Dictionary<string, string>()
        {
            {"Adventure_Quest", adventureName},
        };
        HandleTrackingEvent(TrackingEvent.STAGE_START, overrides, json);
    }

    /// <summary>
    /// goal and goalText pass through unchanged as st3 and n, and nodeIndex 3 ends up as v "Goal
    /// 3". Only this event adds Quest_Bet to the JSON.
    /// </summary>
    public void NodeAccrued(string gameName, string goal, string goalText, int nodeIndex, string adventureName, string minQuestBet)
    {
        Dictionary<string, string> overrides = CreateDefaultOverrides();
        overrides["st2"] = ((string.IsNullOrEmpty(gameName) ? GameManager.GetInstance().GetGameName() : gameName));
        overrides["st3"] = goal;
        overrides["n"] = goalText;
        overrides["v"] = string.Format("{0}", nodeIndex);
        Dictionary<string, string> json = new Dictionary<string, string>()
        {
            {"Adventure_Quest", adventureName},
            {"Quest_Bet", minQuestBet}
        };
        HandleTrackingEvent(TrackingEvent.NODE_ACCRUE, overrides, json);
    }

    /// <summary>
    /// Example: stageIndex 1 and collected 5000 send st3 "Stage 1", n "stage_collect" in place of
    /// the empty preset, and v "5000" unchanged.
    /// </summary>
    public void StageCompleted(string gameName, int stageIndex, long collected, string adventureName)
    {
        Dictionary<string, string> overrides = CreateDefaultOverrides();
        overrides["st2"] = ((string.IsNullOrEmpty(gameName) ? GameManager.GetInstance().GetGameName() : gameName));
        overrides["st3"] = string.Format("{0}", stageIndex);
        overrides["v"] = string.Format("{0}", collected);
        Dictionary<string, string> json = new Dictionary<string, string>()
        {
            {"Adventure_Quest", adventureName},
        };
        HandleTrackingEvent(TrackingEvent.STAGE_COMPLETE, overrides, json);
    }

    /// <summary>
    /// Same shape as StageCompleted: nodeIndex 2 gives st3 "Goal 2", n is fixed to "goal_collect",
    /// and v carries collected as is.
    /// </summary>
    public void NodeCompleted(string gameName, int nodeIndex, long collected, string adventureName)
    {
        Dictionary<string, string> overrides = CreateDefaultOverrides();
        overrides["st2"] = ((string.IsNullOrEmpty(gameName) ? GameManager.GetInstance().GetGameName() : gameName));
        overrides["st3"] = string.Format("{0}", nodeIndex);
        overrides["v"] = string.Format("{0}", collected);
        Dictionary<string, string> json = new Dictionary<string, string>()
        {
            {"Adventure_Quest", adventureName},
        };
        HandleTrackingEvent(TrackingEvent.NODE_COMPLETE, overrides, json);
    }

    /// <summary>
    /// The adventure name goes into st3, which passes through unchanged, and into the JSON. n
    /// becomes "roundel_click" and v stays empty.
    /// </summary>
    public void RoundelClicked(string gameName, string adventureName)
    {
        Dictionary<string, string> overrides = CreateDefaultOverrides();
        overrides["st2"] = ((string.IsNullOrEmpty(gameName) ? GameManager.GetInstance().GetGameName() : gameName));
        overrides["st3"] = adventureName;
        Dictionary<string, string> json = new Dictionary<string, string>()
        {
            {"Adventure_Quest", adventureName},
        };
        HandleTrackingEvent(TrackingEvent.ROUNDEL_CLICKED, overrides, json);
    }

    /// <summary>
    /// All four keys start empty so HandleTrackingEvent can read every slot with the indexer
    /// without a KeyNotFoundException, whichever slots the caller set.
    /// </summary>
    private Dictionary<string, string> CreateDefaultOverrides()
    {
        Dictionary<string, string> overrides = new Dictionary<string, string>() { { "st2", string.Empty }, { "st3", string.Empty }, { "n", string.Empty }, { "v", string.Empty } };
        return overrides;
    }

    /// <summary>
    /// The JSON dictionary is passed on untouched; only the four slots are rewritten.
    /// </summary>
    private void HandleTrackingEvent(TrackingEvent eventType, Dictionary<string, string> overrides, Dictionary<string, string> json)
    {
        CommonTrackingEvent trackingEvent = GetTrackingEvent(eventType);
        Dictionary<string, string> trackingParams = GetTrackingParameters(eventType, overrides["st2"], overrides["st3"], overrides["n"], overrides["v"]);
        SendTrackingEvent(trackingEvent, trackingParams, json);
    }

    private CommonTrackingEvent GetTrackingEvent(TrackingEvent eventType)
    {
        // Any declared member other than NONE passes and picks its configured event from
        // ConfigManager by array position.
        if (eventType > TrackingEvent.NONE)
        {
            return ConfigManager.Analytics.GetCommonTrackingEvent(_trackingEvents[(int)eventType]);
        }
        else
        {
            // With NONE the event is null, and HandleTrackingEvent still passes that null on to
            // SendTrackingEvent.
            System.Diagnostics.Trace.TraceError("EVENT TYPE DOESN'T EXIST, RETURNING NULL");
            return null;
        }
    }

    private Dictionary<string, string> GetTrackingParameters(TrackingEvent eventType, string st2ID, string st3ID, string nID, string vID)
    {
        Dictionary<string, string> trackingParameters = new Dictionary<string, string>()
        {
            {"st2", st2ID},
            {"st3", GenerateST3ID(eventType, st3ID)},
            {"n", GenerateNID(eventType, nID) },
            {"v", GenerateVID(eventType, vID)}
        };
        return trackingParameters;
    }

    /// <summary>
    /// STAGE_START gets the fixed "Stage" and ignores description. NODE_COMPLETE gets "Goal " plus
    /// the index, and STAGE_COMPLETE gets "Stage " plus the index. Other types pass description
    /// through.
    /// </summary>
    private string GenerateST3ID(TrackingEvent eventType, string description = "")
    {
        string st3ID = string.Empty;
        switch (eventType)
        {
            case TrackingEvent.STAGE_START:
                st3ID = "Stage";
                break;
            case TrackingEvent.NODE_COMPLETE:
                st3ID = string.Format("Goal {0}", description);
                break;
            case TrackingEvent.STAGE_COMPLETE:
                st3ID = string.Format("Stage {0}", description);
                break;
            default:
                st3ID = description;
                break;
        }
        return st3ID;
    }

    /// <summary>
    /// Completion and roundel events get a fixed action name that replaces whatever the caller put
    /// in n; start and accrual keep the caller's value.
    /// </summary>
    private string GenerateNID(TrackingEvent eventType, string description = "")
    {
        string nID = string.Empty;
        switch (eventType)
        {
            case TrackingEvent.NODE_COMPLETE:
                nID = "goal_collect";
                break;
            case TrackingEvent.STAGE_COMPLETE:
                nID = "stage_collect";
                break;
            case TrackingEvent.ROUNDEL_CLICKED:
                nID = "roundel_click";
                break;
            default:
                nID = description;
                break;
        }
        return nID;
    }

    /// <summary>
    /// Only start and accrual events wrap v with a label. For completion events v stays the raw
    /// collected amount.
    /// </summary>
    private string GenerateVID(TrackingEvent eventType, string description = "")
    {
        string vID = string.Empty;

        switch (eventType)
        {
            case TrackingEvent.STAGE_START:
                vID = string.Format("Stage {0}", description);
                break;
            case TrackingEvent.NODE_ACCRUE:
                vID = string.Format("Goal {0}", description);
                break;
            default:
                vID = description;
                break;
        }

        return vID;
    }

    private void SendTrackingEvent(CommonTrackingEvent trackingEvent, Dictionary<string, string> parameters, Dictionary<string, string> json)
    {
        // Without a manager the event is dropped and nothing is logged.
        if (_analytics != null)
        {
            _analytics.LogEventWithParameters(trackingEvent, parameters, json);
        }
    }
}
