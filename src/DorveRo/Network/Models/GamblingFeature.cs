/*
 * Nested shapes for a multiplier feature: a GamblingFeature holds multiplier games, and each game
 * splits into possibly in-play entries, historical entries and a display cap for prior cards.
 */
namespace DorveRo.Network.Models
{
    public class GamblingFeature
    {
        public MultiplierGame[] MultiplierGame { get; set; }
    }

    public sealed class MultiplierGameInPlay
    {
        public int BaseWager { get; set; }
        /// <summary>
        /// Card values are plain strings, so their format is not checked here.
        /// </summary>
        public string[] PriorCards { get; set; }
        public int MultiplierBaseForGame { get; set; }
        public string[] Choices { get; set; }
    }

    public sealed class MultiplierGameHistorical
    {
        public int BaseWager { get; set; }
        public bool SuccessfullyClaimed { get; set; }
        public string[] CardsSeen { get; set; }
    }
    
    public sealed class MultiplierGame
    {
        public MultiplierGameInPlay[] PossiblyInPlay { get; set; }
        public MultiplierGameHistorical[] Historical { get; set; }
        public int PriorCardDisplayCountCap { get; set; }
    }
}
