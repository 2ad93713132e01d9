/*
 * Holds this game's metadata: the shared Common block, the slot state, the Balance of Fortune
 * bonus state, and fixed payline data. Every path that builds it from server data or a launch name
 * registers the instance with GameManager. It then checks whether the Balance of Fortune screen
 * should open. BonusModelUpdater reads that registered instance back to set GameToLaunch. GetState
 * and SetState expose only the slot state.
 */
using System.Collections.Generic;
using System.Linq;

using static CommonConfig;

using DorveRo.Network;
using DorveRo.Network.Models;
using DorveRo.MyVegas.Mobile.Network.Models.Games.GameModels;
using DorveRo.MyVegas.Mobile.Network.Models.Games.Garvetra.AdornedPeacockSlotsModels;
using DorveRo.MyVegas.Mobile.Network.Models.Games.Garvetra.AdornedPeacockBonusModels;

namespace DorveRo.MyVegas.Mobile.Network.Models.Games.Garvetra.AdornedPeacockGameModels
{
  internal static class BonusModelUpdater
  {
    public static void ActivateAndInitBonus(string bonusGameType, IDictionary<string, object> bonusGameData)
    {
      // The metadata is read from GameManager rather than passed in, so callers must register it
      // with SetMetaData before calling; the cast throws if another game's metadata is registered.
      var metaData = (MetaData)GameManager.GetInstance().GetMetaData();

      switch(bonusGameType)
      {
        case "BalanceOfFortune":
          // FromDictionary and the game-to-launch constructor set BalanceState.
          metaData.GameToLaunch = metaData.BalanceState.Type;
          break;
        
        default:
          // Any type other than "BalanceOfFortune" is only logged and changes nothing.
          PSLog.LogError("Unable to update bonus game state of unknown type[" + bonusGameType + "]");
          break;
      }

      return;
    }
  }

  public class MetaData : GameModels.MetaData
  {
    static PaylineDisplayConfig paylinesConfig = new PaylineDisplayConfig (3, 5, 30, 30);
    /// <summary>
    /// Thirty paylines, each a list of five values of 0, 1 or 2; for example {0, 1, 2, 1, 0} rises
    /// then falls.
    /// </summary>
    static List<List<int>> PAYLINES = new List<List<int>>()
    {
      new List<int>(){1, 1, 1, 1, 1}, new List<int>(){0, 0, 0, 0, 0}, new List<int>(){2, 2, 2, 2, 2},
      new List<int>(){0, 1, 2, 1, 0}, new List<int>(){2, 1, 0, 1, 2}, new List<int>(){1, 2, 2, 2, 1},
      new List<int>(){1, 0, 0, 0, 1}, new List<int>(){2, 2, 1, 2, 2}, new List<int>(){0, 0, 1, 0, 0},
      new List<int>(){1, 1, 2, 1, 1}, new List<int>(){1, 1, 0, 1, 1}, new List<int>(){0, 2, 0, 2, 0},
      new List<int>(){2, 0, 2, 0, 2}, new List<int>(){0, 1, 0, 1, 0}, new List<int>(){2, 1, 2, 1, 2},
      new List<int>(){1, 0, 1, 0, 1}, new List<int>(){1, 2, 1, 2, 1}, new List<int>(){0, 1, 1, 1, 0},
      new List<int>(){2, 1, 1, 1, 2}, new List<int>(){0, 2, 2, 2, 0}, new List<int>(){2, 0, 0, 0, 2},
      new List<int>(){2, 0, 1, 0, 2}, new List<int>(){0, 2, 1, 2, 0}, new List<int>(){1, 0, 2, 0, 1},
      new List<int>(){1, 2, 0, 2, 1}, new List<int>(){0, 0, 2, 0, 0}, new List<int>(){2, 2, 0, 2, 2},
      new List<int>(){0, 0, 1, 2, 2}, new List<int>(){2, 2, 1, 0, 0}, new List<int>(){1, 2, 1, 0, 1}
    };
    public AdornedPeacockSlotsModels.State SlotsState 
    {
      get;
      private set;
    }

    public AdornedPeacockBonusModels.State BalanceState
    {
      get;
      private set;
    }

    /// <summary>
    /// This constructor and the next set only Common and SlotsState; BalanceState stays null and
    /// nothing is registered.
    /// </summary>
    public MetaData(Common common, AdornedPeacockSlotsModels.State slotsState)
    {
      this.Common = common;
      this.SlotsState = slotsState;
    }

    public MetaData(IDictionary<string, object> dictionary, Common common, AdornedPeacockSlotsModels.State slotsState)
      : base(dictionary)
    {
      this.Common = common;
      this.SlotsState = slotsState;
    }    

    public MetaData(string gameToLaunch, Common common, AdornedPeacockSlotsModels.State slotsState)
      : base(gameToLaunch)
    {
      this.Common = common;
      this.SlotsState = slotsState;

      // Overrides whatever the base constructor set from gameToLaunch with the configured name.
      GameToLaunch = ConfigManager.Config.GetGameName ("AdornedPeacock",CommonGameTypes.Slots);
      this.BalanceState = new AdornedPeacockBonusModels.State("AdornedPeacock_BalanceOfFortunes", new Dictionary<string, object>());
      // Registration comes before the bonus check because ActivateAndInitBonus reads the metadata
      // from GameManager and needs BalanceState already set. slotsState must be non-null, since it
      // is dereferenced on the next line.
      GameManager.GetInstance().SetMetaData(this);
      SlotsState.CheckBonusGame(BonusModelUpdater.ActivateAndInitBonus);
    }

    public MetaData()
    {

    }

    public MetaData(IDictionary<string, object> dictionary)
      : base(dictionary)
    {
    }

    protected override void FromDictionary(IDictionary<string, object> dictionary)
    {
      GameToLaunch = ConfigManager.Config.GetGameName ("AdornedPeacock",CommonGameTypes.Slots);

      this.Common = Common.FromDictonary(dictionary.GetObjectDictionary("Common"));
      // BalanceState is built from the same top-level dictionary as Common and SlotsState.
      this.SlotsState = new AdornedPeacockSlotsModels.State (dictionary);

      this.BalanceState = new AdornedPeacockBonusModels.State("AdornedPeacock_BalanceOfFortunes", dictionary);
      
      GameManager.GetInstance().SetMetaData(this);

      // Check to see if we need a bonus game
      if( ( dictionary.ContainsKey( "BalanceOfFortuneState" ) 
            && dictionary.GetEnumerable( "BalanceOfFortuneState" ).ToArray().Length > 0 )
          || (this.SlotsState.BOFA != null && this.SlotsState.BOFA.Length > 0 && this.SlotsState.BOFA[0].BScreen ))
      {
        BonusModelUpdater.ActivateAndInitBonus("BalanceOfFortune", null);
      }      
    }

    public override void SetState(IGameModelsState newState)
    {
      if(newState is Garvetra.AdornedPeacockSlotsModels.State)
      {
        // Only this game's State is kept; any other state is ignored.
        this.SlotsState = (Garvetra.AdornedPeacockSlotsModels.State)newState;
      }
    }

    public override IGameModelsState GetState(string stateName)
    {
      // "SlotsState" is the only name recognized; any other name returns null.
      switch (stateName) 
      {
      case "SlotsState":
        return SlotsState;
      }
      return null;
    }

    public override IPaylineDisplayConfig GetPaylineDisplayConfig()
    {
      return paylinesConfig;
    }

    public override List<List<int>> GetSlotPaylines()
    {
      return PAYLINES;
    }
  }
}
