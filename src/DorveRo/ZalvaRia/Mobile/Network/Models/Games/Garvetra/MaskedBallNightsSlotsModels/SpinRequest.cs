/*
 * Extends the shared slots spin request with an SW value and replaces its JSON output so that SW
 * is sent alongside SO, CLP and FSRT.
 */
using System.Collections.Generic;
using DorveRo.Network;
using DorveRo.MyVegas.Mobile.Network.Models.Games.SlotsModels;
using DorveRo.Network.Models;

namespace DorveRo.ZalvaRia.Mobile.Network.Models.Games.Garvetra.MaskedBallNightsSlotsModels
{
    public class SpinRequest : DorveRo.MyVegas.Mobile.Network.Models.Games.SlotsModels.SpinRequest
    {
        public SpinRequest(int[] suppressedOutcomes, long[] clp, int[] fsrt, long sw) :
            base(suppressedOutcomes, clp, fsrt)
        {
            SW = sw;
        }

        public long SW { get; private set; }

        /// <summary>
        /// These keys are the wire names. SO, CLP and FSRT are set through the base constructor.
        /// The map is serialized with MiniJSON.
        /// </summary>
        public override string ToJson()
        {
            Dictionary<string, object> jobj = new Dictionary<string, object>
                                              {
                                                  {"SO", SO},
                                                  {"CLP", CLP},
                                                  {"FSRT", FSRT},
                                                  {"SW", SW},

                                              };
            return JSONWrapper.Serialize(jobj, JSONWrapper.JSONLibrary.MiniJSON);
        }
    }
}
