/*
 * Game-specific meta controllers singleton. It creates the progressive, bingo and adventure
 * controllers once, and it buffers adventure startup data and server time that can arrive before
 * the adventure controller exists. Each settable property takes a value only while it is empty,
 * and assigning the controller consumes the buffered data.
 */
using System;
using DorveRo.MyVegas.Mobile.Slots.Meta.Progressive;
using DorveRo.Network.Models;

public class SlotsMetaControllers : MetaControllers
{
  private AdventureQuestController _adventureController;
  private AdventureStartupDTO _adventureStartupinfo;
  private DateTime? _serverTime;

  public SlotsProgressiveController SlotsProgressiveController { get; protected set; }

  /// <summary>
  /// Hides the base accessor so callers get the instance typed as SlotsMetaControllers.
  /// </summary>
  public static new SlotsMetaControllers GetInstance()
  {
    return GetInstance<SlotsMetaControllers, MetaControllers>(ref instance);
  }

  protected override void Initialize()
  {
  }

  public override void SetupGameSpecificControllers()
  {
    // Skipped once ControllersInitialized is set, so the controllers are not created twice.
    if (ControllersInitialized)
    {
      return;
    }
    SlotsProgressiveController = SlotsProgressiveController.CreateSlotsProgressiveController(gameObject);
    ProgressiveController = this.SlotsProgressiveController;
    BingoCtrl = BingoController.CreateBingoController(gameObject);
    AdventureController = new AdventureQuestController();
    base.SetupGameSpecificControllers();
  }

  public AdventureQuestController AdventureController
  {
    get
    {
      return _adventureController;
    }

    set
    {
      if (_adventureController == null)
      {
        _adventureController = value;
        // Buffered startup data is applied only when the new controller has not initialised.
        // Server time is applied only together with it, and both are then cleared, so new values
        // can be buffered again.
        if (_adventureStartupinfo != null && !_adventureController.HasInitialized)
        {
          _adventureController.StartAdventureTime(_adventureStartupinfo);
          _adventureStartupinfo = null;
          if (_serverTime.HasValue)
          {
            _adventureController.SetServerTime(_serverTime.Value);
            _serverTime = null;
          }
        }
      }
    }
  }

  public AdventureStartupDTO AdventureStartUp
  {
    get
    {
      return _adventureStartupinfo;
    }
    set
    {
      // Kept while empty: a later value is ignored until the adventure controller consumes and
      // clears the stored one.
      if (_adventureStartupinfo == null)
      {
        _adventureStartupinfo = value;
      }
    }
  }

  public DateTime? ServerTime
  {
    get
    {
      return _serverTime;
    }
    set
    {
      if( _serverTime == null )
      _serverTime = value;
    }
  }
}
