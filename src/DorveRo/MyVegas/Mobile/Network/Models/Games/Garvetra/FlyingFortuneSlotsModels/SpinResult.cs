/*
 * Spin result for this game: after the base parsing it reads a symbol target index, a decimal win
 * multiple and the final symbol grid, then picks up optional SlidesAndSpins data from the reel
 * spin events.
 */
using System.Collections.Generic;
using System.Linq;
using DorveRo.Network;
namespace DorveRo.MyVegas.Mobile.Network.Models.Games.Garvetra.FlyingFortuneSlotsModels
{
	public class SpinResult : SlotsModels.SpinResult {
		
		public int TransformSymbolTargetIndex { get; private set; }
		public decimal WinMultiple { get; private set; }
		public SlidesAndSpins SlidesAndSpins { get; private set; }
		public int[][] FinalReelsBySymbolIndex { get; private set; }
		
		public SpinResult(): base (){
			Init();
		}
		
		public SpinResult(IDictionary<string, object> dictionary) : base(dictionary){
			Init();
			
			FromDictionary(dictionary);
		}
		
		public void Init(){
			
		}
		
		public override void FromDictionary(IDictionary<string, object> dictionary)
		{
			base.FromDictionary(dictionary);
			TransformSymbolTargetIndex = dictionary.GetInt("TransformSymbolTargetIndex");
			
			WinMultiple = dictionary.GetDecimal("WinMultiple");
			
			// A jagged int grid with one inner array per entry of the outer list, each value
			// converted with AsInt.
			FinalReelsBySymbolIndex = ((IEnumerable<object>)dictionary.GetEnumerable("FinalReelsBySymbolIndex")).Select(x => ((IEnumerable<object>)x.AsEnumerable()).Select(y => y.AsInt()).ToArray()).ToArray();
			
			
			
			if(dictionary.ContainsKey("ReelSpinEvents") ) {
				// Only the first event holding a SlidesAndSpins key is used. With no
				// ReelSpinEvents key or no matching event, SlidesAndSpins keeps its previous
				// value, which is null on a fresh object.
				IDictionary<string,object> reelSpinEventDictionary = ((IEnumerable<object>)dictionary.GetEnumerable("ReelSpinEvents")).Where(x => x.AsObjectDictionary().ContainsKey("SlidesAndSpins")).Select(y => (IDictionary<string,object>)y.AsObjectDictionary()["SlidesAndSpins"].AsObjectDictionary()).FirstOrDefault();
				if(reelSpinEventDictionary != null)
				 	SlidesAndSpins = new SlidesAndSpins(reelSpinEventDictionary);
			}
		}
	}
}
