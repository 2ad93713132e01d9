/*
 * Reel-by-row grids of symbol states (positive removes, negative falls) and incoming symbols.
 */
namespace GameEngine2.ModelStrategies
{
  public class ChiliFireFadeAwayStage
  {
    public int[][] SymbolStates { get; set; }
    public int[][] FallingSymbols { get; set; }
  }
}
