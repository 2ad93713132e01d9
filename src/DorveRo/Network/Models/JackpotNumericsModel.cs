/*
 * Read-only jackpot numeric shapes. JackpotNumerics maps a game name to a container. The container
 * holds CatIfSingle entries and, in LevelToCatIfMLP, dictionaries from an int level to an entry.
 * Each entry has a balance, a minimum line bet and a disabled flag.
 */
using System.Collections.Generic;

namespace DorveRo.Network.Models
{
    public class JackpotNumericDataContainer
    {
        public JackpotNumericDataContainer()
        {
        }

        /// <summary>
        /// This is the only member with a public setter; the other members of this file have
        /// private setters.
        /// </summary>
        public bool Disabled { get; set; }

        public JackpotNumericsEntry[] CatIfSingle { get; private set; }

        /// <summary>
        /// An array of dictionaries, so each element maps its own int levels to entries.
        /// </summary>
        public IDictionary<int, JackpotNumericsEntry>[] LevelToCatIfMLP { get; private set; }

    }

    public class JackpotNumerics
    {
        public JackpotNumerics()
        {
        }

        public decimal BoundHighPercent { get; private set; }

        public decimal BoundLowPercent { get; private set; }

        public decimal ClientChangeRate { get; private set; }

        public bool Disabled { get; private set; }

        public IDictionary<string, JackpotNumericDataContainer> GameNameToNumerics { get; private set; }
    }

    public class JackpotNumericsEntry
    {
        public JackpotNumericsEntry()
        {
        }

        public decimal Balance { get; private set; }

        public decimal MinLineBet { get; private set; }

        public bool Disabled { get; private set; }
    }
}
