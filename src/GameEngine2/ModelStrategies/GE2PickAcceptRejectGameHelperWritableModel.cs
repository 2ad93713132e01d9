/*
 * Extends the pick-game writable-model helper with one more integer, the number of offers
 * remaining, kept under its own key. ClearModel removes the base keys first and then this one. The
 * getter and setter reach the writable model through the game manager singleton directly rather
 * than through GetWritableModel.
 */
namespace GameEngine2.ModelStrategies
{
  using GameEngine2;

  public class GE2PickAcceptRejectGameHelperWritableModel : GE2PickGameHelperWritableModel, IGE2PickAcceptRejectGameHelperWritableModel
  {
    public const string OFFERS_REMAINING = "PickAcceptRejectOffersRemaining";

    public GE2PickAcceptRejectGameHelperWritableModel()
    {
 
    }

    public override void ClearModel()
    {
      base.ClearModel();

      WritableModel writableModel = GetWritableModel();
      writableModel.UnsetElement(OFFERS_REMAINING);
    }

    public virtual int GetTotalOffersRemaining()
    {
      // 0 is passed as the fallback for when OFFERS_REMAINING is absent, such as after ClearModel.
      WritableModel writableModel = GE2GameManager.GetInstance().GameModel.writableModel;
      if (writableModel == null)
      {
        System.Diagnostics.Trace.TraceError("GE2PickWritableModelUtility.GetTotalOffersRemaining, Writable model error.");
      }

      return writableModel.GetTypedElement<int>(OFFERS_REMAINING, 0);
    }

    public virtual void SetTotalOffersRemaining(int matchesRemaining)
    {
      WritableModel writableModel = GE2GameManager.GetInstance().GameModel.writableModel;

      if (writableModel != null)
      {
        writableModel.SetTypedElement<int>(OFFERS_REMAINING, matchesRemaining);
      }
      else
      {
        System.Diagnostics.Trace.TraceError("GE2PickWritableModelUtility.SetTotalMatchesRemaining, Writable model error.");
      }
    }
  }
}
