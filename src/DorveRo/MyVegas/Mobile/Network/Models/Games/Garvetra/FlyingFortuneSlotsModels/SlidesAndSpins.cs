/*
 * Turns the SlidesAndSpins part of a spin payload into objects: SlidesAndSpins owns one
 * CopyPasteFeature and an array of Respin, and each Respin owns an array of PossibleNudge. Each
 * type reads only its own keys from the dictionary its parent hands it and converts nested lists
 * into jagged arrays with AsInt or AsBool. Setters are private, so the references are fixed once
 * each constructor returns.
 */
using System.Linq;
using System.Collections.Generic;
using DorveRo.Network;
namespace DorveRo.MyVegas.Mobile.Network.Models.Games.Garvetra.FlyingFortuneSlotsModels {
	public class SlidesAndSpins
	{
		
		public CopyPasteFeature CopyPasteFeature { get; private set; }
		public Respin[] Respins { get; private set; }
		
		public SlidesAndSpins(IDictionary<string, object> dictionary){
			// The indexer throws KeyNotFoundException if CopyPasteFeature or Respins is absent;
			// null respin entries are skipped rather than parsed.
			CopyPasteFeature = new CopyPasteFeature(dictionary["CopyPasteFeature"].AsObjectDictionary());
			Respins = ((IEnumerable<object>)dictionary["Respins"].AsEnumerable()).Where(x => x != null).Select(y => new Respin(y.AsObjectDictionary())).ToArray();
		}
	}
	
	public class CopyPasteFeature
	{
		
		public int SourceReelIndex { get; private set; }
		public int[] DestinationReelIndices { get; private set; }
		
		public CopyPasteFeature(IDictionary<string, object> dictionary){
			SourceReelIndex = dictionary.GetInt("SourceReelIndex");
			DestinationReelIndices = ((IEnumerable<object>)dictionary.GetEnumerable("DestinationReelIndices")).Select(x => x.AsInt()).ToArray();
		}
	}
	
	public class Respin{
		
		public bool[] LockedReels { get; private set; }
		public int[][][] PossibleReelRespinSymbols { get; private set; }
		public PossibleNudge[] PossibleNudge { get; private set; }
		public Respin(IDictionary<string, object> dictionary){
			LockedReels = ((IEnumerable<object>)dictionary.GetEnumerable("LockedReels")).Select(x => x.AsBool()).ToArray();
			// Three levels deep: an outer list of lists whose innermost lists are converted to
			// ints, kept in payload order.
			PossibleReelRespinSymbols = ((IEnumerable<object>)dictionary.GetEnumerable("PossibleReelRespinSymbols")).Select(x => ((IEnumerable<object>)x.AsEnumerable()).Select(y => ((IEnumerable<object>)y.AsEnumerable()).Select(z => z.AsInt()).ToArray()).ToArray()).ToArray();
			
			
			// Null nudge entries are dropped, so this array can be shorter than the source list.
			PossibleNudge = ((IEnumerable<object>)dictionary.GetEnumerable("PossibleNudge")).AsEnumerable().Where(x => x != null).Select(y => new PossibleNudge(y.AsObjectDictionary())).ToArray();
		}
	}
	
	public class PossibleNudge {
		
		public int[][] ReelsBySymbolIndexAbove { get; private set; }
		public int[][] ReelsBySymbolIndexBelow { get; private set; }
		public PossibleNudge(IDictionary<string, object> dictionary){
			ReelsBySymbolIndexAbove = ((IEnumerable<object>)dictionary.GetEnumerable("ReelsBySymbolIndexAbove")).Select(x => ((IEnumerable<object>)x.AsEnumerable()).Select(y => y.AsInt()).ToArray()).ToArray();
			ReelsBySymbolIndexBelow = ((IEnumerable<object>)dictionary.GetEnumerable("ReelsBySymbolIndexBelow")).Select(x => ((IEnumerable<object>)x.AsEnumerable()).Select(y => y.AsInt()).ToArray()).ToArray();
		}
	}
}
