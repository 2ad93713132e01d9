/*
 * Holds the ChinaMystery game's metadata: common data, the slots state and the Balance of Fortune
 * bonus state, plus the fixed payline layout and its display config. Building from a dictionary or
 * from a game name first registers the instance with GameManager. If the data then shows an active
 * Balance of Fortune, it calls BonusModelUpdater so that GameToLaunch switches to the bonus.
 * Registration must come first because the updater reads the metadata back through GameManager.
 * SetState and GetState expose only the slots state.
 */
using DorveRo.MyVegas.Mobile.Network.Models.Games.Garvetra.ChinaMysteryBonusModels;
using DorveRo.MyVegas.Mobile.Network.Models.Games.Garvetra.ChinaMysterySlotsModels;
using System;
using System.Linq;
using DorveRo.Network;
using DorveRo.Network.Models;
using DorveRo.MyVegas.Mobile.Network.Models.Games.GameModels;
using System.Collections.Generic;
using State = DorveRo.MyVegas.Mobile.Network.Models.Games.Garvetra.ChinaMysterySlotsModels.State;

namespace DorveRo.MyVegas.Mobile.Network.Models.Games.Garvetra.ChinaMysteryGameModels
{
  // Main meta data
  public class MetaData : GameModels.MetaData
  {
    /// <summary>
    /// One static display config instance is shared by all MetaData objects.
    /// </summary>
    private static PaylineDisplayConfig paylinesConfig = new PaylineDisplayConfig(3, 5, 30, 30);

    // Constructors
    public MetaData(Common common, State slotsState)
    {
      this.Common = common;
      this.SlotsState = slotsState;
    }

    public MetaData(IDictionary<string, object> dictionary, Common common, State slotsState) : base(dictionary)
    {
      this.Common = common;
      this.SlotsState = slotsState;
    }

    public MetaData(string gameToLaunch, Common common, State slotsState) : base(gameToLaunch)
    {
      this.Common = common;
      this.SlotsState = slotsState;
      // This replaces the game name passed to the base constructor with the configured
      // ChinaMystery slots name.
      this.GameToLaunch = ConfigManager.Config.GetGameName("Chinamystery", CommonConfig.CommonGameTypes.Slots);
      this.BalanceState = new ChinaMysteryBonusModels.State("Chinamystery_BalanceOfFortunes", new Dictionary<string, object>());
      GameManager.GetInstance().SetMetaData(this);
      this.SlotsState.CheckBonusGame(new Action<string, IDictionary<string, object>>(BonusModelUpdater.ActivateAndInitBonus));
    }

    public MetaData()
    {
    }

    public MetaData(IDictionary<string, object> dictionary) : base(dictionary)
    {
    }

    // Properties
    public State SlotsState { get; private set; }
    public ChinaMysteryBonusModels.State BalanceState { get; private set; }
    /// <summary>
    /// Each row lists a row index from 0 to 2 for each of the five reels. The 30 lines are numbered
    /// 0 to 29 in the trailing comments, and row 0 runs straight across the middle index.
    /// </summary>
    static List<List<int>> PAYLINES = new List<List<int>>()
    {
      new List<int>() {1,1,1,1,1}, //0
      new List<int>() {0,0,0,0,0}, //1
      new List<int>() {2,2,2,2,2}, //2
      new List<int>() {0,1,2,1,0}, //3
      new List<int>() {2,1,0,1,2}, //4
      new List<int>() {1,2,2,2,1}, //5
      new List<int>() {1,0,0,0,1}, //6
      new List<int>() {2,2,1,2,2}, //7
      new List<int>() {0,0,1,0,0}, //8
      new List<int>() {1,1,2,1,1}, //9
      new List<int>() {1,1,0,1,1}, //10
      new List<int>() {0,2,0,2,0}, //11
      new List<int>() {2,0,2,0,2}, //12
      new List<int>() {0,1,0,1,0}, //13
      new List<int>() {2,1,2,1,2}, //14
      new List<int>() {1,0,1,0,1}, //15
      new List<int>() {1,2,1,2,1}, //16
      new List<int>() {0,1,1,1,0}, //17
      new List<int>() {2,1,1,1,2}, //18
      new List<int>() {0,2,2,2,0}, //19
      new List<int>() {2,0,0,0,2}, //20

      //Extra Paylines:
      new List<int>(){2,0,1,0,2}, //21
      new List<int>(){0,2,1,2,0}, //22
      new List<int>(){1,0,2,0,1}, //23
      new List<int>(){1,2,0,2,1}, //24
      new List<int>(){0,0,2,0,0}, //25
      new List<int>(){2,2,0,2,2}, //26
      new List<int>(){0,0,1,2,2}, //27
      new List<int>(){2,2,1,0,0}, //28
      new List<int>(){1,2,1,0,1}, //29
    };

    // Methods
    protected override void FromDictionary(IDictionary<string, object> dictionary)
    {
      this.GameToLaunch = ConfigManager.Config.GetGameName("Chinamystery", CommonConfig.CommonGameTypes.Slots);
      this.Common = Common.FromDictonary(dictionary.GetObjectDictionary("Common"));
      this.SlotsState = new State(dictionary);
      this.BalanceState = new ChinaMysteryBonusModels.State("Chinamystery_BalanceOfFortunes", dictionary);
      GameManager.GetInstance().SetMetaData(this);
      // The bonus launches when the dictionary has a non-empty BalanceOfFortuneState list, or when
      // the first BOFA entry of the slots state has BScreen set. A null or empty BOFA skips the
      // second check.
      if ((dictionary.ContainsKey("BalanceOfFortuneState") && dictionary.GetEnumerable("BalanceOfFortuneState").ToArray<object>().Length > 0) || (this.SlotsState.BOFA != null && (this.SlotsState.BOFA.Length > 0 && this.SlotsState.BOFA[0].BScreen)))
      {
        BonusModelUpdater.ActivateAndInitBonus("BalanceOfFortune", null);
      }
    }

    public override void SetState(IGameModelsState newState)
    {
      // Only this game's State is kept; any other state is ignored.
      if (newState is State)
      {
        this.SlotsState = (State) newState;
      }
    }

    public override IGameModelsState GetState(string stateName)
    {
      // Only "SlotsState" returns a value; null or any other name returns null.
      string key = stateName;
      if (key != null)
      {
        if (key == "SlotsState")
        {
          return this.SlotsState;
        }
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
