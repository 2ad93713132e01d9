/*
 * Holds the fade-away stages that the chili fire feature plays in order.
 */
namespace GameEngine2.ModelStrategies
{
  public class ChiliFireFadeAwayModelStrategy : AModelStrategy
  {
    public ChiliFireFadeAwayStage[] FadeAwayStages { get; set; }
  }
}
