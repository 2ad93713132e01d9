/*
 * Carries three integer arrays for a spin request and serializes them under the keys SO, CLP and
 * FSRT as one MiniJSON object. The constructor stores the array references as given, without
 * copying, so later changes by the caller show up in the JSON.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using Newtonsoft.Json;
using DorveRo.Network;

namespace DorveRo.MyVegas.Mobile.Network.Models.Games.SlotsModels
{
    public class SpinRequest : IJsonSerializable
    {
        [SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors")]
        public SpinRequest(int[] suppressedOutcomes, long[] clp, int[] fsrt)
        {
            SO = suppressedOutcomes;
            CLP = clp;
            FSRT = fsrt;
        }

        public int[] SO { get; private set; }
        public long[] CLP { get; private set; }
        public int[] FSRT { get; private set; }

        /// <summary>
        /// Virtual, so a subclass can replace the output, for example to add more keys.
        /// </summary>
        public virtual string ToJson()
        {
            var outcomes = new Dictionary<string, object>();
            outcomes.Add("SO", SO);
            outcomes.Add("CLP", CLP);
            outcomes.Add("FSRT", FSRT);
            return JSONWrapper.Serialize(outcomes, JSONWrapper.JSONLibrary.MiniJSON);
        }
    }
}
