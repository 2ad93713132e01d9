/*
 * Groups the request and entry shapes of one pick game inside a static class, so the nested names
 * stay apart from other games' types of the same name.
 */
using Newtonsoft.Json;
using DorveRo.MyVegas.Mobile.Network.Models.Games.BonusModels;
using DorveRo.Network.Models;

namespace DorveRo.Network.Models.Games.BonusGameModels
{
    public static class PG_13_001
    {
        public class PickGameRequestDTO
        {
            public int[] ChipPickIDs { get; set; }
            public int[] MultiplierPickIDs { get; set; }
            public bool Clear { get; set; }
            /// <summary>
            /// Amounts use decimal rather than double, keeping base-ten values exact.
            /// </summary>
            public decimal Claim { get; set; }
        }

        public class PickMiniGameEntryDTO
        {
            public decimal[] ChipsFuture{ get; set; }
            /// <summary>
            /// Jagged arrays let each inner row have its own length; the type fixes no size.
            /// </summary>
            public decimal[][] ChoiceAndChipsAmountHistory{ get; set; }
            public decimal[][] ChipsPFuture { get; set; }
            public decimal[][] ChoiceChipsPHistory { get; set; }
            public decimal[][] ChipsUnpicked { get; set; }
            public decimal[] MultipliersFuture{ get; set; }
            public decimal[][] ChoiceAndMultipliersHistory { get; set; }
            public decimal MoneyLeft { get; set; }
        }
    }
}
