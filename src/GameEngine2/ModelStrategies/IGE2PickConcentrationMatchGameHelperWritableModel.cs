namespace GameEngine2.ModelStrategies
{
	/// <summary>
	/// The writable model helper of a concentration match pick game.
	/// </summary>
	public interface IGE2PickConcentrationMatchGameHelperWritableModel
	{
	}
}
