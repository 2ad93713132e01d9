/*
 * Spin body for this game: the base request's SO, CLP and FSRT plus an extra SW value, which
 * ToJson writes out as a four-key JSON object.
 */
using DorveRo.Network;
using System.Collections.Generic;

namespace DorveRo.MyVegas.Mobile.Network.Models.Games.Garvetra.LionFestivalProgressiveSlotsModels
{
    public class SpinRequest : DorveRo.MyVegas.Mobile.Network.Models.Games.SlotsModels.SpinRequest
    {
        /// <summary>
        /// sw is not passed to the base; only this class stores and serializes it.
        /// </summary>
        public SpinRequest(int[] suppressedOutcomes, long[] clp, int[] fsrt, long sw) : base(suppressedOutcomes, clp, fsrt)
        {
            SW = sw;
        }    

        public long SW { get; private set; }

        public override string ToJson()
        {            
            Dictionary<string, object> persistSlotsStateDictionary = new Dictionary<string, object>() {
                { "SO", SO },
                { "CLP", CLP },
                { "FSRT", FSRT },
                { "SW", SW},
            };
            
            return JSONWrapper.Serialize(persistSlotsStateDictionary);
        }
    }
}
