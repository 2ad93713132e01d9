/*
 * Match-game writable-model helper that adds no keys or behaviour of its own; ClearModel only
 * delegates to the match base class.
 */
namespace GameEngine2.ModelStrategies
{
  using GameEngine2;

  public class GE2PickConcentrationMatchGameHelperWritableModel : GE2PickMatchGameHelperWritableModel, IGE2PickConcentrationMatchGameHelperWritableModel
  {
    public GE2PickConcentrationMatchGameHelperWritableModel()
    {
    }

    public override void ClearModel()
    {
      base.ClearModel();
    }
  }
}
