/*
 * Extends the shared slots spin request with an extra long value, SW, and serializes all four
 * fields to JSON through MiniJSON.
 */
using DorveRo.Network;
using System.Collections.Generic;

namespace DorveRo.MyVegas.Mobile.Network.Models.Games.Garvetra.WildAztecSlotsModels
{
    public class SpinRequest : DorveRo.MyVegas.Mobile.Network.Models.Games.SlotsModels.SpinRequest
    {
        public SpinRequest( int[] suppressedOutcomes, long[] clp, int[] fsrt, long sw ) : base( suppressedOutcomes, clp, fsrt )
        {
            SW = sw;
        }

        public long SW { get; private set; }

        public override string ToJson()
        {
            // This override builds its own dictionary and does not call the base ToJson, so only
            // the four keys listed here are sent.
            Dictionary<string, object> values = new Dictionary<string, object>();
            values.Add( "SO", SO );
            values.Add( "CLP", CLP );
            values.Add( "FSRT", FSRT );
            values.Add( "SW", SW );
            return JSONWrapper.Serialize( values, JSONWrapper.JSONLibrary.MiniJSON );
        }
    }
}
