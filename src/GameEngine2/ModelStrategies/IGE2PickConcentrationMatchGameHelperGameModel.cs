namespace GameEngine2.ModelStrategies
{
	/// <summary>
	/// The game model helper of a concentration match pick game.
	/// </summary>
	public interface IGE2PickConcentrationMatchGameHelperGameModel
	{
	}
}
