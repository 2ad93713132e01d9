/*
 * Returns a spin outcome string for a symbol at a given reel and row.
 */
namespace GameEngine2.Strategies
{
    public interface IGetSymbolSpinOutcome
    {
        string GetSymbolSpinOutcome(string symbolName, int reelIndex, int rowIndex);
    }
}
