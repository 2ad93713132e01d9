/*
 * Three migration choices for a credentials request: migrate none, all, or only loyalty.
 */
using Newtonsoft.Json;

public enum CredentialsRequestMigrationTypes
{
	MigrateNone,
	MigrateAll,
	MigrateOnlyLoyalty
}
