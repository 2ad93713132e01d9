/*
 * Holds four decimal currency balances and a list of Delta entries, each giving an amount, a
 * currency type and a reason, with no parsing code attached.
 */
using System.Collections.Generic;

namespace DorveRo.Network.Models
{
    public class Balances
    {
        public Balances()
        {
        }

        public decimal Credits { get; set; }
        public decimal Experience { get; set; }
        public decimal Loyalty { get; set; }
        public decimal Premium { get; set; }
        /// <summary>
        /// The list starts null because nothing here creates it.
        /// </summary>
        public List<Delta> Deltas { get; set; }

        public class Delta
        {
            public Delta()
            {
            }

            public decimal Amount { get; set; }
            public DeltaCurrencyType CurrencyType { get; set; }
            public DeltaReason Reason { get; set; }
        }
    }
}
