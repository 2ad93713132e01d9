/*
 * Preview of player progress from credentials: balances and level.
 */
using DorveRo.Network.Models;

public interface ICredentialsPreviewProgress
{
	Balances Balances { get; }

	int Level { get; }
}
