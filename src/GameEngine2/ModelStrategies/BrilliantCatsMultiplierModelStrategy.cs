/*
 * Holds per-reel multiplier arrays and a flag enabling the big-win reveal.
 */
namespace GameEngine2.ModelStrategies
{
public class BrilliantCatsMultiplierModelStrategy : AModelStrategy
{
public int[][] PossibleMultipliers {get;set;}
public bool PossibleBigWin {get;set;}
}
}
