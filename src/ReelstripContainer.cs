/*
 * Turns server reel data into lists of ReelStrip grouped by ReelStripType and exposes one of those
 * lists as the active set. The input dictionary is round-tripped through JSON into ReelDataStruct,
 * and symbol names are mapped to their position in SymbolOrder. Each reel's names are swapped
 * through ReplaceSymbols, converted to indices and reversed before a strip is built. Base reels
 * are always loaded and the other sets only when present; LoadReelStripType later changes which
 * list GetStripByName and Print use.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using DorveRo.Network;

public class ReelStripContainer : IReelStripContainer
{
	/// <summary>
	/// Refers to a list held in _ReelStripTable, not a copy, so strip pointer positions carry over
	/// when a type is loaded again.
	/// </summary>
	protected List<ReelStrip> ReelStripList { get; set; }
    public ReelDataStruct ReelData;
    /// <summary>
    /// Maps a symbol name to its position in SymbolOrder.
    /// </summary>
    protected Dictionary<string, int > SymbolsIndex;
    
    protected Dictionary<ReelStripType, List<ReelStrip>> _ReelStripTable;
    
    /// <summary>
    /// Load reelstrips from JSON string and symbol tables
    /// </summary>
    /// <param name="dict">IDictionary data from server needs to parse</param>
	/// <param name="SymbolOrder">Symbol Order array</param>
    public ReelStripContainer (IDictionary<string, object> dict, IList<string> SymbolOrder)
	{
        _ReelStripTable = new Dictionary<ReelStripType, List<ReelStrip>>();
        // Seeds an empty list for each type from MPF_REELS up to underlying value 6, so types
        // missing from the data still resolve to an empty list.
        for (ReelStripType reelStripType = ReelStripType.MPF_REELS; (int)reelStripType < 7; reelStripType++)
        {
            _ReelStripTable[reelStripType] = new List<ReelStrip>();
        }
		SymbolsIndex = new Dictionary<string, int>();
		FromDictionary (dict,SymbolOrder);
        // The active set defaults to the base reels once loading is done.
        ReelStripList = _ReelStripTable[ReelStripType.MPF_REELS];
    }
	
	protected virtual void FromDictionary(IDictionary<string, object> dict, IList<string> SymbolOrder)
    {
        // Serializes the dictionary back to a JSON string so Json.NET can map it onto
        // ReelDataStruct.
        FromJson(JsonConvert.SerializeObject(dict), SymbolOrder);
    }

    protected virtual void FromJson(string parsedJson, IList<string> SymbolOrder)
    {
        ReelData = JsonConvert.DeserializeObject<ReelDataStruct>(parsedJson);
        for (int i = 0; i < SymbolOrder.Count; i++)
        {
            // A name repeated in SymbolOrder keeps its last index.
            SymbolsIndex[SymbolOrder[i]] = i;
        }

        // MPFReels is read unconditionally; each set below is built only when its Reels array is
        // present, otherwise its table entry stays empty.
        _ReelStripTable[ReelStripType.MPF_REELS] = SetupReels(ref ReelData.MPFReels.Reels);
        if (ReelData.FSReels.Reels != null)
        {
            _ReelStripTable[ReelStripType.FREESPIN_REELS] = SetupReels(ref ReelData.FSReels.Reels);
        }

        if (ReelData.RespinReels.Reels != null)
        {
            _ReelStripTable[ReelStripType.RESPIN_REELS] = SetupReels(ref ReelData.RespinReels.Reels);
        }

        if (ReelData.MPFRespinReels.Reels != null)
        {
            _ReelStripTable[ReelStripType.MPFRESPIN_REELS] = SetupReels(ref ReelData.MPFRespinReels.Reels);
        }

        if (ReelData.FSRespinReels.Reels != null)
        {
            _ReelStripTable[ReelStripType.FSRESPIN_REELS] = SetupReels(ref ReelData.FSRespinReels.Reels);
        }

        if (ReelData.GoldReels.Reels != null)
        {
            _ReelStripTable[ReelStripType.GOLD_REELS] = SetupReels(ref ReelData.GoldReels.Reels);
        }

        if (ReelData.SilverReels.Reels != null)
        {
            _ReelStripTable[ReelStripType.SILVER_REELS] = SetupReels(ref ReelData.SilverReels.Reels);
        }
    }

    protected List<ReelStrip> SetupReels(ref string[][] reelStrings)
    {
        List<ReelStrip> reelStripList = new List<ReelStrip>();
        for (int i = 0; i < reelStrings.Length; i++)
        {
            List<int> reelStripInt = new List<int>();

            for (int j = 0; j < reelStrings[i].Length; j++)
            {
                string appSymbol = reelStrings[i][j];

                // The replacement name is used for the index lookup, so one symbol can stand in
                // for another.
                if (ReelData.ReplaceSymbols.ContainsKey(appSymbol))
                    appSymbol = ReelData.ReplaceSymbols[appSymbol];

                // An unknown name makes the dictionary lookup throw; it is logged and left out, so
                // that strip comes out one symbol shorter.
                try
                {
                    reelStripInt.Add(SymbolsIndex[appSymbol]);
                }
                catch
                {
                    PSLog.LogError(appSymbol + " is not accepted....");
                }
            }

            // FetchNext starts on the head and walks toward Previous, so after this reversal the
            // head holds the data's last symbol.
            reelStripInt.Reverse();
            
            // Strips are named by their position in the data (Reel0, Reel1, and so on), and
            // GetStripByName finds them by these names.
            reelStripList.Add(new ReelStrip(reelStripInt, String.Format("Reel{0}", i)));
        }

        return reelStripList;
    }
    
    public virtual void LoadReelStripType(ReelStripType type)
    {
       // Swaps in the stored list without rebuilding any strip, so pointers keep their positions.
       ReelStripList = _ReelStripTable[type];
    }

	public virtual ReelStrip GetStripByName(string stripname)
	{
		// First throws when no strip in the active set has that name.
		return ReelStripList.Where(x => x.name == stripname).First();
	}

	public virtual void Print()
	{
		foreach (ReelStrip rs in ReelStripList)
			PSLog.Log ("Strip:" + rs.ToString());
	}
}
