/*
 * Holds a fixed table of slot-game tracking events keyed by TrackingSlots id, and measures how
 * long a player stays in a slots game. The constructor builds the table and subscribes to
 * EventManager's SubViewLoaded and GameExit events. GetSlotsTrackingEvent looks entries up by id.
 * OnSubViewLoaded and OnGameExit share slotsStartTime and inActiveGame: a slots subview starts the
 * timer once, and a game exit clears the flag and reports the elapsed milliseconds to analytics
 * and, when enabled, to Leanplum.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using DorveRo.Analytics;
using DorveRo.Segmentation;

public class SlotsAnalyticsConfig : AnalyticsConfig
{
	/// <summary>
	/// Several entries share an event name such as "close" or "reel_win" and are told apart only by
	/// their id or by their st3 parameter.
	/// </summary>
	private List<SlotsTrackingEvent> events;
	/// <summary>
	/// Value of Time.realtimeSinceStartup, in seconds, when the current slots session began; it
	/// stays 0 until the first slots subview loads.
	/// </summary>
	private float slotsStartTime;
	/// <summary>
	/// Set by the first slots subview and cleared on game exit, so further subviews within one game
	/// do not restart the timer.
	/// </summary>
	private bool inActiveGame;

	public SlotsAnalyticsConfig()
	{
		events = new List<SlotsTrackingEvent>
		{
			new SlotsTrackingEvent(TrackingSlots.MarketingBlocker_Click, "click", TrackingEventTypes.OTHER, null, ThirdParty.AMPLITUDE),
			new SlotsTrackingEvent(TrackingSlots.MarketingBlocker_Close, "close", TrackingEventTypes.OTHER, null, ThirdParty.AMPLITUDE),
			new SlotsTrackingEvent(TrackingSlots.MarketingBlocker_View, "view", TrackingEventTypes.OTHER, null, ThirdParty.AMPLITUDE),
			new SlotsTrackingEvent(TrackingSlots.MegaLucky_CardClick, "mlm_card_click", TrackingEventTypes.REMOTECONFIG, null, ThirdParty.AMPLITUDE),
			new SlotsTrackingEvent(TrackingSlots.MegaLucky_LobbyClose, "mlm_close", TrackingEventTypes.REMOTECONFIG, null, ThirdParty.AMPLITUDE),
			new SlotsTrackingEvent(TrackingSlots.MegaLucky_LobbyView, "mlm_view", TrackingEventTypes.REMOTECONFIG, null, ThirdParty.AMPLITUDE),
			new SlotsTrackingEvent(TrackingSlots.MoreGames_Click, "download", TrackingEventTypes.OTHER, null, ThirdParty.AMPLITUDE),
			new SlotsTrackingEvent(TrackingSlots.MoreGames_Close, "close", TrackingEventTypes.OTHER, null, ThirdParty.AMPLITUDE),
			new SlotsTrackingEvent(TrackingSlots.MoreGames_View, "view", TrackingEventTypes.OTHER, null, ThirdParty.AMPLITUDE),
			new SlotsTrackingEvent(TrackingSlots.Slots_BetChanged, "betchanged", TrackingEventTypes.REMOTECONFIG, null, ThirdParty.AMPLITUDE),
			new SlotsTrackingEvent(TrackingSlots.Slots_BetMax, "betmax", TrackingEventTypes.REMOTECONFIG, null, ThirdParty.AMPLITUDE),
			new SlotsTrackingEvent(TrackingSlots.Slots_FreeSpin, "freespin", TrackingEventTypes.REMOTECONFIG, 
			new Dictionary<string, string>() {{"st3", "Spin"}}, ThirdParty.AMPLITUDE),
			new SlotsTrackingEvent(TrackingSlots.Slots_NoWin, "no_win", TrackingEventTypes.REMOTECONFIG, null, ThirdParty.AMPLITUDE),
			new SlotsTrackingEvent(TrackingSlots.Slots_ReelWin, "reel_win", TrackingEventTypes.REMOTECONFIG, null, ThirdParty.AMPLITUDE),
			new SlotsTrackingEvent(TrackingSlots.Slots_ReelWinProgressive, "reel_win", TrackingEventTypes.REMOTECONFIG, 
			new Dictionary<string, string>() {{"st3", "ProgressiveJackpot"}}, ThirdParty.AMPLITUDE),
			new SlotsTrackingEvent(TrackingSlots.Slots_SpinAuto, "auto", TrackingEventTypes.REMOTECONFIG,
			new Dictionary<string, string>() {{"st3", "Spin"}}, ThirdParty.AMPLITUDE),
			new SlotsTrackingEvent(TrackingSlots.Slots_SpinAutoProgressive, "auto_prog", TrackingEventTypes.REMOTECONFIG,
			new Dictionary<string, string>() {{"st3", "Spin"}}, ThirdParty.AMPLITUDE),
			new SlotsTrackingEvent(TrackingSlots.Slots_SpinAutoSelect, "auto_select", TrackingEventTypes.REMOTECONFIG,
			new Dictionary<string, string>() {{"st3", "Spin"}}, ThirdParty.AMPLITUDE),
			new SlotsTrackingEvent(TrackingSlots.Slots_SpinManual, "manual", TrackingEventTypes.REMOTECONFIG,
			new Dictionary<string, string>() {{"st3", "Spin"}}, ThirdParty.AMPLITUDE),
			new SlotsTrackingEvent(TrackingSlots.Slots_SpinManualProgreessive, "manual_prog", TrackingEventTypes.REMOTECONFIG,
			new Dictionary<string, string>() {{"st3", "Spin"}}, ThirdParty.AMPLITUDE),
			new SlotsTrackingEvent(TrackingSlots.Slots_StopSpin, "stop_spin", TrackingEventTypes.REMOTECONFIG, null, ThirdParty.AMPLITUDE),
		};

		EventManager.SubViewLoaded += OnSubViewLoaded;
		EventManager.GameExit += OnGameExit;
	}

	public SlotsTrackingEvent GetSlotsTrackingEvent(TrackingSlots eventId)
	{
		// An id missing from the table gives null; otherwise the result of CreateCopy on the first
		// matching entry is returned.
		if(events.Any(x => x.eventId == eventId))
		{
			return events.Find(x => x.eventId == eventId).CreateCopy();
		}

		return null;

	}

	void OnSubViewLoaded(SubViewController subView)
	{
		if(subView is SlotsSubView && !inActiveGame)
		{
			slotsStartTime = Time.realtimeSinceStartup;
			inActiveGame = true;
		}
	}

	void OnGameExit(string gameName)
	{
		inActiveGame = false;
		// Duration is (now - start) * 1000 truncated to int; for example, start 10.0 s and exit
		// 12.3456 s give "2345". The start keeps its last value, which is 0 before any slots
		// subview has loaded.
		UniversalAnalyticsManager.Instance.LogEventWithParameters(
			GetCommonTrackingEvent (TrackingCommon.Game_Exit),
			new Dictionary<string, string>{{"st2", gameName}, {"v", ((int)((Time.realtimeSinceStartup - slotsStartTime) * 1000)).ToString()}},
			null);
		 // Leanplum gets the game name and the duration as an int rather than a string. The
		 // duration is read from the clock again, so it can differ slightly from the value logged
		 // above.
		 if(SlotsConfig.LEANPLUM_ENABLED) {
			LeanplumManager.Instance.Track(LeanplumEventId.Game_Exit,
				new Dictionary<string, object>{{"game", gameName}, {"duration", (int)((Time.realtimeSinceStartup - slotsStartTime) * 1000)}});
		}
	}
}
