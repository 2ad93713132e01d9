/*
 * Parses the Mayan Chief spin result from a server dictionary, adding transform-symbol remap
 * indices and Balance of Fortune offers to the shared slot spin result. BalanceOfFortuneAvailable
 * fills one of two field sets, chosen by its recovery flag, and SpinResult always builds it with
 * that flag false.
 */
using System.Collections.Generic;
using System.Linq;
using DorveRo.Network;
using DorveRo.MyVegas.Mobile.Network.Models.Games.SlotsModels;
using DorveRo.MyVegas.Mobile.Network.Models.Games.Garvetra.MayanChiefSlotsModels;
using DorveRo.MyVegas.Mobile.Network.Models.Games.Slots.Components.InstantFreeSpinsModel;

namespace DorveRo.MyVegas.Mobile.Network.Models.Games.Garvetra.MayanChiefSlotsModels
{
	public class SpinResult : DorveRo.MyVegas.Mobile.Network.Models.Games.SlotsModels.SpinResult
	{
		public BalanceOfFortuneAvailable[] BOFA;
		public int[] TransformSymbolIndexRemaps;
		
		public SpinResult()
		{
			Init();
		}
		
		/// <summary>
		/// Init runs before FromDictionary, so the instant free spins component is already in
		/// BonusComponents when base.FromDictionary is reached.
		/// </summary>
		public SpinResult(IDictionary<string, object> dictionary) : base(dictionary)
		{
			Init();
			FromDictionary(dictionary);
		}
		
		public void Init()
		{
			BonusComponents.Add(new InstantFreeSpinsSpinResult());
		}
		
		public override void FromDictionary(IDictionary<string, object> dictionary)
		{
			TransformSymbolIndexRemaps = dictionary.GetEnumerable("TransformSymbolIndexRemaps").Select(x => x.AsInt()).ToArray();
			
			// When the key is absent, BOFA keeps its previous value, which is null on a new
			// instance.
			if (dictionary.ContainsKey("BalanceOfFortuneAvailable"))
			{
				BOFA = dictionary.GetEnumerable("BalanceOfFortuneAvailable").Select(x => new BalanceOfFortuneAvailable(x.AsObjectDictionary(), false)).ToArray();
			}
			
			base.FromDictionary(dictionary);
		}
	}
	
	public class BalanceOfFortuneAvailable
	{
		public long MinChips { get; private set; }
		public long MaxChips { get; private set; }
		public bool BScreen { get; private set; }		
		public int BasisFreeSpinCount { get; private set; }
		public decimal MoneyLeft { get; private set; }
		
		public BalanceOfFortuneAvailable(){
			
		}
		
		public BalanceOfFortuneAvailable(IDictionary<string, object> dictionary, bool recovery)
		{			
			// With recovery false, only BScreen, MinChips and MaxChips are read; with true, only
			// BasisFreeSpinCount and MoneyLeft are read; the other fields keep their defaults.
			if(!recovery)
			{
				this.BScreen = dictionary.GetBool("BScreen");			
				this.MinChips = dictionary.GetLong("MinChips");
				this.MaxChips = dictionary.GetLong("MaxChips");
			}
			else
			{
				this.BasisFreeSpinCount = dictionary.GetInt("BasisFreeSpinCount");
				this.MoneyLeft = dictionary.GetDecimal("MoneyLeft");
			}
			
		}
	}
}
