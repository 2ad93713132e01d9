/*
 * Requires a view strategy to supply Reorder and CleanUp operations.
 */
namespace GameEngine2.Strategies
{
	public abstract class AGarvetraTallSymbolReorderStrategy : AViewStrategy
	{
		public abstract void Reorder();
		public abstract void CleanUp();
	}
}
