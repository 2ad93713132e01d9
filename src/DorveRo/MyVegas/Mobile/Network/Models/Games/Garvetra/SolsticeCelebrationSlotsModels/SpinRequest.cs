/*
 * Extends the base slots spin request with one extra long, SW, which is set once in the
 * constructor and written with the other three values into a JSON object.
 */
using System.Collections.Generic;
using DorveRo.MyVegas.Mobile.Network.Models.Games.SlotsModels;
using DorveRo.Network;

namespace DorveRo.MyVegas.Mobile.Network.Models.Games.Garvetra.SolsticeCelebrationSlotsModels {
    public class SpinRequest : SlotsModels.SpinRequest {
        public SpinRequest(int[] suppressedOutcomes, long[] clp, int[] fsrt, long sw) : base(suppressedOutcomes, clp, fsrt) {
            SW          = sw;
        }

        public long SW { get; private set; }

        /// <summary>
        /// Builds a new dictionary on each call, so the JSON reflects the current property values;
        /// renaming any key changes the output.
        /// </summary>
        public override string ToJson() {
            var data                = new Dictionary<string, object>();
            data["SO"]              = SO;
            data["CLP"]             = CLP;
            data["FSRT"]            = FSRT;
            data["SW"]              = SW;

            return JSONWrapper.Serialize(data);
        }
    }

}
