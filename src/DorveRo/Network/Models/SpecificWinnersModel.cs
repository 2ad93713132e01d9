/*
 * Winner lists: SpecificWinnersModel wraps one container. Its CatIfSingle holds arrays of win
 * events, and LevelToCatIfMLP holds dictionaries from an int level to win-event arrays. Only
 * Disabled has a public setter.
 */
using System.Collections.Generic;

namespace DorveRo.Network.Models
{
    public class SpecificWinnersDataContainer
    {
        public SpecificWinnersDataContainer()
        {
        }

        public bool Disabled { get; set; }

        public GameJackpotWinEvent[][] CatIfSingle { get; private set; }

        public IDictionary<int, GameJackpotWinEvent[]>[] LevelToCatIfMLP { get; private set; }

    }

    public class SpecificWinnersModel
    {
        public SpecificWinnersModel()
        {
        }

        public SpecificWinnersDataContainer Winners { get; private set; }
    }
}
