namespace GameEngine2.ModelStrategies
{
	/// <summary>
	/// The game model helper of an accept/reject pick game.
	/// </summary>
	public interface IGE2PickAcceptRejectGameHelperGameModel
	{
	}
}
