/// <summary>
/// Tracking event names for slots, marketing blocker, MegaLucky and more-games screens, bracketed
/// by the _MIN and _MAX members.
/// </summary>
public enum TrackingSlots
{
	_MIN,
	MarketingBlocker_Click,
	MarketingBlocker_Close,
	MarketingBlocker_View,
	MegaLucky_CardClick,
	MegaLucky_LobbyClose,
	MegaLucky_LobbyView,
	MoreGames_Click,
	MoreGames_Close,
	MoreGames_View,
	Slots_BetChanged,
	Slots_BetMax,
	Slots_FreeSpin,
	Slots_NoWin,
	Slots_ReelWin,
	Slots_ReelWinProgressive,
	Slots_SpinAuto,
	Slots_SpinAutoProgressive,
	Slots_SpinAutoSelect,
	Slots_SpinManual,
	Slots_SpinManualProgreessive,
	Slots_StopSpin,
	_MAX
}
