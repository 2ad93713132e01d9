/*
 * Seven reel strip kinds and a count member, plus ReelsListStruct holding reels as jagged strings.
 */
using Newtonsoft.Json;

public enum ReelStripType
{
	MPF_REELS,
	FREESPIN_REELS,
	RESPIN_REELS,
	MPFRESPIN_REELS,
	FSRESPIN_REELS,
	GOLD_REELS,
	SILVER_REELS,
	/// <summary>
	/// Being last, its value 7 equals the number of strip kinds.
	/// </summary>
	_REEL_TYPES_COUNT
}

public struct ReelsListStruct
{
	[JsonProperty]
	public string[][] Reels;
}
