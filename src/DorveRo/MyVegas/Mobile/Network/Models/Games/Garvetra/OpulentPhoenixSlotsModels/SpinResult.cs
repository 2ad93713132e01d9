/*
 * Parses a spin response dictionary into this game's spin result, extending the shared slots spin
 * result. The base parser runs first. Then it reads a per-reel auxiliary int grid, a
 * transform-symbol target index, an optional feature object and an optional list of possible
 * scatter wins. The chips of the first possible scatter win are added to the inherited
 * TotalPayout. Both constructors register an instant-free-spins bonus component before parsing.
 */
using System.Collections.Generic;
using System.Linq;
using DorveRo.Network;
using DorveRo.MyVegas.Mobile.Network.Models.Games.SlotsModels;
using DorveRo.MyVegas.Mobile.Network.Models.Games.Slots.Components.InstantFreeSpinsModel;

#pragma warning disable

namespace DorveRo.MyVegas.Mobile.Network.Models.Games.Garvetra.OpulentPhoenixSlotsModels
{ 
	public class SpinResult : DorveRo.MyVegas.Mobile.Network.Models.Games.SlotsModels.SpinResult
	{		
		public int[][] ReelsBySymbolAuxInfo { get; private set; }
   		public int TransformSymbolTargetIndex { get; private set; }
		public PhoenixFeature PhoenixFeature { get; private set; }
		public PossibleScatterPayWin[] PossibleScatterPayWin { get; protected set; }
		
        public SpinResult() : base()
        {
			Init();
        }

        /// <summary>
        /// Init runs before FromDictionary, so the added component is already in BonusComponents
        /// when parsing happens.
        /// </summary>
        public SpinResult(IDictionary<string, object> dictionary)
            : base(dictionary)
        {
			Init();
            FromDictionary(dictionary);
        }

		/// <summary>
		/// Each call appends one more InstantFreeSpinsSpinResult to BonusComponents.
		/// </summary>
		public void Init() {
			BonusComponents.Add(new InstantFreeSpinsSpinResult());
		}  

        public override void FromDictionary(IDictionary<string, object> dictionary) 
        {
            base.FromDictionary(dictionary);

			// Each outer element of the list becomes one int array, each item converted with
			// AsInt, giving one inner array per outer entry.
			this.ReelsBySymbolAuxInfo = dictionary.GetEnumerable("ReelsBySymbolAuxInfo").Select(x => x.AsEnumerable().Select(y => y.AsInt()).ToArray()).ToArray();
			this.TransformSymbolTargetIndex = dictionary.GetInt("TransformSymbolTargetIndex");
			
			// PhoenixFeature and PossibleScatterPayWin stay null when their keys are absent, so
			// readers must check both for null.
			if(dictionary.ContainsKey("PhoenixFeature"))
			{
				this.PhoenixFeature = new PhoenixFeature(dictionary.GetObjectDictionary("PhoenixFeature"));
			}

			if(dictionary.ContainsKey("PossibleScatterPayWin"))
			{
				this.PossibleScatterPayWin = dictionary.GetEnumerable("PossibleScatterPayWin").Select(x => new PossibleScatterPayWin(x.AsObjectDictionary())).ToArray();
				
				// Only the first entry's Chips is added, and an empty array adds nothing. For
				// example, entries worth 500 and 300 raise TotalPayout by 500.
				if(PossibleScatterPayWin.Length > 0)
				{
					TotalPayout += PossibleScatterPayWin[0].Chips;
				}
			}
		}
	}
	
	/// <summary>
	/// Holds one candidate scatter win: its chip amount and a jagged array of ints read from
	/// ReelRowsContributing.
	/// </summary>
	public class PossibleScatterPayWin 
	{
		public long Chips { get; private set; }
		public int[][] ReelRowsContributing { get; protected set; }
		
        public PossibleScatterPayWin(IDictionary<string, object> dictionary) 
        {
			Chips = dictionary.GetLong("Chips");
			ReelRowsContributing = dictionary.GetEnumerable("ReelRowsContributing").Select(x => x.AsEnumerable().Select(y => y.AsInt()).ToArray()).ToArray();
		}
	}
	
	/// <summary>
	/// Holds one bool for each element of PhoenixEnables, plus the Active flag.
	/// </summary>
	public class PhoenixFeature 
	{
		public bool[] PhoenixEnables {get; private set;}
		public bool Active {get; private set;}
		
		public PhoenixFeature(IDictionary<string, object> dictionary)
		{
			PhoenixEnables = dictionary.GetEnumerable("PhoenixEnables").Select(x => x.AsBool()).ToArray();
			Active = dictionary.GetBool("Active");
		}
	}
}
