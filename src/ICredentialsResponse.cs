/// <summary>
/// Credentials response that exposes only the credits awarded, as a decimal.
/// </summary>
public interface ICredentialsResponse
{
	decimal CreditsAwarded { get; }
}
