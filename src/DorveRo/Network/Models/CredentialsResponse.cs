/*
 * Result of posting credentials: the credit and loyalty amounts, as decimals, that the server
 * reports awarding.
 */
using UnityEngine;

namespace DorveRo.Network.Models
{
    public class CredentialsResponse
    {
        public CredentialsResponse()
        {

        }

        public decimal CreditsAwarded { get; set; }

        public decimal LoyaltyAwarded { get; set; }


    }
}
