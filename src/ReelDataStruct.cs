/*
 * JSON-bound reel data with one reel list for each set (MPF, free spin, gold, silver and the three
 * respin variants), plus a string-to-string symbol replacement map.
 */
using Newtonsoft.Json;
using System.Collections.Generic;
using UnityEngine;

public struct ReelDataStruct
{
	[JsonProperty]
	public ReelsListStruct MPFReels;

	[JsonProperty]
	public ReelsListStruct FSReels;

	[JsonProperty]
	public ReelsListStruct GoldReels;

	[JsonProperty]
	public ReelsListStruct SilverReels;

	[JsonProperty]
	public ReelsListStruct RespinReels;

	[JsonProperty]
	public ReelsListStruct MPFRespinReels;

	[JsonProperty]
	public ReelsListStruct FSRespinReels;

	[JsonProperty]
	public Dictionary<string, string> ReplaceSymbols;
}
