/*
 * Data model for a credentials request: a Facebook access token or an email and password, with a
 * migration strategy chosen from three enum values.
 */
using UnityEngine;

namespace DorveRo.Network.Models
{
    public class CredentialsRequest
    {
        public enum MigrationStrategy_
        {
            MigrateNone,
            MigrateAll,
            MigrateOnlyLoyalty
        }

        public CredentialsRequest()
        {

        }

        public string FacebookAccessToken { get; set; }

        public string EmailAddress { get; set; }

        public string Password { get; set; }

        public MigrationStrategy_ MigrationStrategy { get; set; }

    }
}
