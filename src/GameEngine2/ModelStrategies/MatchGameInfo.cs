/*
 * Pick-game info for match games, adding MatchSetCounters with required and completed match
 * counts.
 */
namespace GameEngine2.ModelStrategies
{
  public class MatchGameInfo : PickGameInfo
  {
    public MatchGameInfo()
    {

    }

    public PickRequiredInfo MatchSetCounters { get; set; }
  }
}
