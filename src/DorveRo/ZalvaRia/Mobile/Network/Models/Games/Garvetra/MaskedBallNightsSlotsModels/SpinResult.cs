/*
 * Parses this game's spin response on top of the shared slot result, adding scatter pays and
 * symbol remaps. Both constructors register an instant free-spins bonus component. In the
 * dictionary constructor this happens before FromDictionary parses, so the component is already
 * present. The spin controller and the complete handler later check it for a trigger.
 */
using System.Collections.Generic;
using System.Linq;
using DorveRo.Network;
using DorveRo.MyVegas.Mobile.Network.Models.Games.SlotsModels;
using DorveRo.Network.Models;
using DorveRo.MyVegas.Mobile.Network.Models.Games.Slots.Components.InstantFreeSpinsModel;

namespace DorveRo.ZalvaRia.Mobile.Network.Models.Games.Garvetra.MaskedBallNightsSlotsModels
{
    public class SpinResult : DorveRo.MyVegas.Mobile.Network.Models.Games.SlotsModels.SpinResult
    {
        public SpinResult() {
            Init();
        }

        public SpinResult(IDictionary<string, object> dictionary) : base(dictionary) {
            Init();
            FromDictionary(dictionary);
        }
        public PossibleScatterPayWin[] PossibleScatterPayWin { get; protected set; }
        public int[][] SymbolRemaps { get; private set; }

        public void Init()
        {
            BonusComponents.Add(new InstantFreeSpinsSpinResult());
            
        }
        
        
        public override void FromDictionary(IDictionary<string, object> dictionary) { 
            base.FromDictionary(dictionary);
            if (dictionary.ContainsKey("PossibleScatterPayWin"))
            {
                PossibleScatterPayWin = dictionary.GetEnumerable("PossibleScatterPayWin").Select(x => new PossibleScatterPayWin(x.AsObjectDictionary()))
                    .ToArray();
                // Only the first scatter entry counts. If TotalPayout is 500 after
                // base.FromDictionary and the first entry's Chips is 200, TotalPayout becomes 700,
                // and later entries are not added.
                if(PossibleScatterPayWin.Length > 0)
                     TotalPayout += PossibleScatterPayWin[0].Chips;
            }
            
            // SymbolRemaps is reset first, so a response without that key yields null instead of
            // an earlier value.
            SymbolRemaps = null;
            if (dictionary.ContainsKey("SymbolRemaps"))
            {
                SymbolRemaps = dictionary.GetEnumerable("SymbolRemaps").Select(x => x.AsEnumerable().Select(y => y.AsInt())
                                              .ToArray())
                    .ToArray();
            }
            
        }

    }
}
