namespace DorveRo.ZalvaRia.Mobile.Network.Models.Games.Garvetra.OpulentPhoenixGameModels
{
    using System.Collections.Generic;
    
    /// <summary>
    /// Responsible for updating bonus game states.
    /// </summary>
    internal static class BonusModelUpdater
    {
        /// <summary>
        /// Activates a bonus type and initialises it from the data it supplies.
        /// </summary>
        /// <param name="bonusGameType">The type of bonus that is active.</param>
        /// <param name="bonusGameData">The data required to update the specified bonus session.</param>
        public static void ActivateAndInitBonus(string bonusGameType, IDictionary<string, object> bonusGameData)
        {
            // No bonus types are handled, so every call logs an error and changes nothing.
            switch (bonusGameType)
            {
                default:
                    PSLog.LogError($"Unable to update bonus game state of unknown type[{bonusGameType}]");
                    break;
            }
        }
    }
}
