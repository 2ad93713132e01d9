/*
 * Holds the wire models for this slot game. State and SpinResult each add an instant-free-spins
 * component when constructed, with or without a dictionary. SpinResult also reads optional scatter
 * wins, adds the first one's chips to TotalPayout, and reads the symbol-transform remaps that the
 * spin controller uses to animate reveals. SpinRequest serialises to JSON with the keys SO, CLP,
 * FSRT and SW.
 */
using DorveRo.MyVegas.Mobile.Network.Models.Games.Slots.Components.InstantFreeSpinsModel;
using DorveRo.MyVegas.Mobile.Network.Models.Games.SlotsModels;
using DorveRo.Network;
using System.Collections.Generic;
using System.Linq;

namespace DorveRo.MyVegas.Mobile.Network.Models.Games.Garvetra.RioDreamsSlotsModels
{
	public class State : SlotsModels.State
	{
		public State()
		{
			Init();
		}

		public State(IDictionary<string, object> dictionary)
			: base(dictionary)
		{
			// Init runs before this class's FromDictionary, so the component is already in the
			// list when the dictionary is read.
			Init();
			FromDictionary(dictionary);
		}

		public void Init()
		{
			ModelComponents.Add(new InstantFreeSpinsState());
		}

		/// <summary>
		/// Clears only FreeSpinState; the rest of the state is kept.
		/// </summary>
		public void ClearFreeSpinState()
		{
			FreeSpinState = null;
		}
	}

	public class SpinResult : SlotsModels.SpinResult
	{
		/// <summary>
		/// A non-empty array here is what makes the spin controller play the symbol-transform
		/// reveal.
		/// </summary>
		public int[] TransformSymbolIndexRemaps;
		public int TransformSymbolTargetIndex;

		public PossibleScatterPayWin[] PossibleScatterPayWin { get; protected set; }

		public SpinResult()
		{
			Init();
		}

		public SpinResult(IDictionary<string, object> dictionary)
			: base(dictionary)
		{
			Init();
			FromDictionary(dictionary);
		}

		public void Init()
		{
			base.BonusComponents.Add(new InstantFreeSpinsSpinResult());
		}

		public override void FromDictionary(IDictionary<string, object> dictionary)
		{
			base.FromDictionary(dictionary);
			// Scatter wins are optional. When the key is absent, PossibleScatterPayWin is left as
			// it was, which is null for a new result.
			if (dictionary.ContainsKey("PossibleScatterPayWin"))
			{
				PossibleScatterPayWin = dictionary.GetEnumerable("PossibleScatterPayWin").Select((object x) => new PossibleScatterPayWin(x.AsObjectDictionary())).ToArray();
				if (PossibleScatterPayWin.Length > 0)
				{
					// Only the first scatter win's chips are added. For example, wins of 500 and
					// 200 raise TotalPayout by 500.
					base.TotalPayout += PossibleScatterPayWin[0].Chips;
				}
			}
			// Unlike the scatter key, the remaps and the target index are read without checking
			// that the keys are present.
			TransformSymbolIndexRemaps = dictionary.GetEnumerable("TransformSymbolIndexRemaps").Select((object x) => x.AsInt()).ToArray();
			TransformSymbolTargetIndex = dictionary.GetInt("TransformSymbolTargetIndex");
		}
	}

	public class SpinRequest : SlotsModels.SpinRequest
	{
		public long SW { get; private set; }

		public SpinRequest(int[] suppressedOutcomes, long[] clp, int[] fsrt, long sw)
			: base(suppressedOutcomes, clp, fsrt)
		{
			SW = sw;
		}

		public override string ToJson()
		{
			Dictionary<string, object> dictionary = new Dictionary<string, object>();
			dictionary.Add("SO", SO);
			dictionary.Add("CLP", CLP);
			dictionary.Add("FSRT", FSRT);
			dictionary.Add("SW", SW);
			return JSONWrapper.Serialize(dictionary, JSONWrapper.JSONLibrary.MiniJSON);
		}
	}

	public class PossibleScatterPayWin
	{
		public long Chips { get; private set; }

		public int[][] ReelRowsContributing { get; protected set; }

		public PossibleScatterPayWin()
		{
		}

		public PossibleScatterPayWin(IDictionary<string, object> dictionary)
		{
			Chips = dictionary.GetLong("Chips");
			// Each entry is itself a list, and each is converted to an int array, giving one inner
			// array per entry.
			ReelRowsContributing = dictionary.GetEnumerable("ReelRowsContributing").Select((object x) => x.AsEnumerable().Select((object y) => y.AsInt()).ToArray()).ToArray();
		}
	}
}
