/*
 * Parses a Wild Aztec spin response on top of the shared slot spin result, adding scatter pay wins
 * and a copy-paste feature taken from the reel spin events. Both constructors register an instant
 * free spins bonus component before any parsing here. The dictionary constructor then runs
 * FromDictionary, which calls the base parser first.
 */
using DorveRo.Network;
using System.Collections.Generic;
using System.Linq;

namespace DorveRo.MyVegas.Mobile.Network.Models.Games.Garvetra.WildAztecSlotsModels
{
    public class SpinResult : DorveRo.MyVegas.Mobile.Network.Models.Games.SlotsModels.SpinResult
    {
        public SpinResult() : base()
        {
            Init();
        }

        public SpinResult(IDictionary<string, object> dictionary) : base(dictionary)
        {
            Init();
            FromDictionary(dictionary);
        }

        public PossibleScatterPayWin[] PossibleScatterPayWin { get; protected set; }

        public PossibleCopyPasteFeature PossibleCopyPasteFeature { get; private set; }

        /// <summary>
        /// Each call appends another component; each constructor calls it once.
        /// </summary>
        public void Init()
        {
            BonusComponents.Add(new DorveRo.MyVegas.Mobile.Network.Models.Games.Slots.Components.InstantFreeSpinsModel.InstantFreeSpinsSpinResult());
        }

        public override void FromDictionary(IDictionary<string, object> dictionary)
        {
            base.FromDictionary(dictionary);

            if (dictionary.ContainsKey("PossibleScatterPayWin"))
            {
                PossibleScatterPayWin = dictionary.GetEnumerable("PossibleScatterPayWin")
                    .Select(x => new PossibleScatterPayWin(x.AsObjectDictionary())).ToArray();
                // NOTE: We want to make sure we add the scatter pays to the total payout in order to calculate the win funnel appropriately
                if (PossibleScatterPayWin.Length > 0)
                {
                    // Only the first scatter entry's chips are added. For example, entries of 500
                    // and 200 chips raise a payout of 1000 to 1500, not 1700.
                    this.TotalPayout += PossibleScatterPayWin[0].Chips;
                }
            }

            if (dictionary.ContainsKey("ReelSpinEvents"))
            {
                // Walks the events in order and skips non-object events, events without the key,
                // and empty feature lists. It keeps the first element of the first list that
                // remains. If nothing matches, the property is left unset.
                var payWin = dictionary.GetEnumerable("ReelSpinEvents")
                                       .Select(x => x.AsObjectDictionary())
                                       .Where(y => y != null && y.ContainsKey("PossibleCopyPasteFeature"))
                                       .Select(z => z["PossibleCopyPasteFeature"])
                                       .Select(a => a.AsList())
                                       .Where(b => b.Count > 0)
                                       .Select(c => c[0].AsObjectDictionary())
                                       .FirstOrDefault();
                if (payWin != null)
                {
                    this.PossibleCopyPasteFeature = new PossibleCopyPasteFeature(payWin);
                }
            }
        }
    }
}
