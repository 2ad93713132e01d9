using DorveRo.Network.Models;
using System.Collections.Generic;

public interface ISpinResult
{
	Common Common { get; }

	/// <summary>
	/// The total payout for the spin.
	/// </summary>
	long TotalPayout { get; }

	/// <summary>
	/// One array for each reel, listing the symbol indices on that reel.
	/// </summary>
	int[][] ReelsBySymbolIndex { get; }

	/// <summary>
	/// One value for each payline, held as longs.
	/// </summary>
	long[] PLW { get; }

	IList<ISlotsModelComponent> BonusComponents { get; }

	/// <typeparam name="T">The type of ISlotsModelComponent to retrieve.</typeparam>
	/// <returns>The concrete type of the component corresponding to the generic component <paramref name="T"/>.</returns>
	T getComponent<T>() where T : ISlotsModelComponent;
}
