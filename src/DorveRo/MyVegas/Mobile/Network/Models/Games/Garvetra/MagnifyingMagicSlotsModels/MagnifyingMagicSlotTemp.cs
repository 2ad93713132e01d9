/*
 * Parses a slot spin result from a string-keyed dictionary, extending the shared slots spin result
 * with an instant-free-spins bonus component and an optional list of possible scatter pay wins.
 * Each scatter win is built from its own nested dictionary holding a chip amount and a jagged
 * array of integers. The first scatter win's chips are added onto the total payout set by the base
 * parsing. A separate wrapper exposes a JSON-serialized list of vanishing symbol indices.
 */
using System.Collections.Generic;
using System.Linq;
using DorveRo.MyVegas.Mobile.Network.Models.Games.SlotsModels;
using DorveRo.Network;
using DorveRo.MyVegas.Mobile.Network.Models.Games.Slots.Components.InstantFreeSpinsModel;
using Newtonsoft.Json;

namespace DorveRo.MyVegas.Mobile.Network.Models.Games.Garvetra.MagnifyingMagicSlotsModels
{
    public class SpinResult : DorveRo.MyVegas.Mobile.Network.Models.Games.SlotsModels.SpinResult
    {
        public SpinResult()
        {
            Init();
        }

        public SpinResult(IDictionary<string, object> dictionary)
            : base(dictionary)
        {
            // Registers the bonus component before parsing, so the component exists when
            // FromDictionary runs.
            Init();
            FromDictionary(dictionary);
        }
        public PossibleScatterPayWin[] PossibleScatterPayWin { get; protected set; }

        public void Init()
        {
            BonusComponents.Add(new InstantFreeSpinsSpinResult());
        }

        override public void FromDictionary(IDictionary<string, object> dictionary)
        {
            base.FromDictionary(dictionary);

            // Without this key the array stays unset (null), not empty.
            if (dictionary.ContainsKey("PossibleScatterPayWin"))
            {
                PossibleScatterPayWin = dictionary.GetEnumerable("PossibleScatterPayWin")
                                .Select(x => new PossibleScatterPayWin(x.AsObjectDictionary())).ToArray();
                // An empty array leaves the total payout unchanged.
                if (PossibleScatterPayWin.Length > 0)
                {
                    // For example, a base total of 500 and first-entry chips of 200 give 700.
                    TotalPayout = TotalPayout + PossibleScatterPayWin[0].Chips;
                }
            }
        }
    }




    public class VanishingSymbolIndicesWrapper
    {
        [JsonProperty]
        public List<int> VanishingSymbolIndices;
    }

        public class PossibleScatterPayWin
        {
            public PossibleScatterPayWin()
            {
            }

            public PossibleScatterPayWin(IDictionary<string, object> dictionary)
            {
                Chips =  dictionary.GetLong("Chips");
                // Each outer element must itself be an enumerable of integers, giving one int
                // array per entry.
                ReelRowsContributing = dictionary.GetEnumerable("ReelRowsContributing").Select(x => x.AsEnumerable().Select(y => y.AsInt()).ToArray()).ToArray();
            }

            public long Chips { get; private set; }

            public int[][] ReelRowsContributing { get; protected set; }


        }
}
