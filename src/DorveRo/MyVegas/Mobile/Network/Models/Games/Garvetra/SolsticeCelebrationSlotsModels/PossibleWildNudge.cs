/*
 * Holds the wild nudge options a spin result can offer, as one jagged int array for above and one
 * for below; [JsonProperty] lets Newtonsoft fill the private setters after calling the
 * parameterless constructor.
 */
using Newtonsoft.Json;
using DorveRo.MyVegas.Mobile.Network.Models.Games.GameModels;
using DorveRo.MyVegas.Mobile.Network.Models.Games.Garvetra.SolsticeCelebrationSlotsModels;
using DorveRo.MyVegas.Mobile.Network.Models.Games.SlotsModels;
using DorveRo.Network;
using DorveRo.Network.Models;

namespace DorveRo.MyVegas.Mobile.Network.Models.Games.Garvetra.SolsticeCelebrationSlotsModels
{
    public class PossibleWildNudge
    {
        [JsonProperty]
        public int[][] ReelsBySymbolIndexAbove { get; private set; }
        [JsonProperty]
        public int[][] ReelsBySymbolIndexBelow { get; private set; }

        public PossibleWildNudge() { }
    }
}
