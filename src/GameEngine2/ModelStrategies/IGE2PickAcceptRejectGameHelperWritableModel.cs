/*
 * Reads and writes the count of offers still remaining in a pick accept/reject game model.
 */
namespace GameEngine2.ModelStrategies
{
	public interface IGE2PickAcceptRejectGameHelperWritableModel
	{
		int GetTotalOffersRemaining();

		void SetTotalOffersRemaining(int matchesRemaining);
	}
}
