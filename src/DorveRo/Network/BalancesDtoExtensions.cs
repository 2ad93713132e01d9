/*
 * Builds a new Balances from a string-keyed object dictionary and sums the delta entries that
 * match a given currency type and reason. UpdateFromDictionary reads the three totals and relies
 * on ParseDeltas to turn each Deltas entry into a Balances.Delta.
 */
using System.Collections.Generic;
using System.Linq;
using DorveRo.Network.Models;

namespace DorveRo.Network
{
    public static class BalancesDtoExtensions
    {
        /// <summary>
        /// Adds up Amount only for deltas whose reason and currency type both match, so deltas of 5
        /// and 3 with the requested pair and 2 with another reason give 8.
        /// </summary>
        public static decimal GetDeltaTotal(this Balances balances, DeltaCurrencyType currencyType, DeltaReason reason)
        {
            var total = new decimal(0);
            foreach (var delta in balances.Deltas)
            {
                if (delta.Reason == reason && delta.CurrencyType == currencyType)
                {
                    total += delta.Amount;
                }
            }

            return total;
        }

        /// <summary>
        /// The balances argument is never read; a fresh instance replaces it, so a null dictionary
        /// returns null rather than the original.
        /// </summary>
        public static Balances UpdateFromDictionary(this Balances balances, IDictionary<string, object> dictionary)
        {
            if (dictionary == null)
            {
                return null;
            }

            balances = new Balances()
            {
                Credits = dictionary.GetDecimal("Credits"),
                Experience = dictionary.GetDecimal("Experience"),
                Loyalty = dictionary.GetDecimal("Loyalty"),
                Deltas = ParseDeltas(dictionary)
            };

            return balances;
        }

        private static List<Balances.Delta> ParseDeltas(IDictionary<string, object> dictionary)
        {
            // A missing Deltas key yields a null list, not an empty one.
            if (dictionary.ContainsKey("Deltas"))
            {
                var result = new List<Balances.Delta>();
                var deltas = dictionary.GetEnumerable("Deltas").Select(entry => entry.AsObjectDictionary());
                foreach (var delta in deltas)
                {
                    result.Add(new Balances.Delta()
                    {
                        Amount = delta.GetDecimal("Amount"),
                        CurrencyType = delta.GetEnumOrDefault<DeltaCurrencyType>("CurrencyType"),
                        Reason = delta.GetEnumOrDefault<DeltaReason>("Reason")
                    });
                }

                return result;
            }

            return null;
        }
    }
}
