/*
 * Extends the slots spin result with Balance of Fortune entries. Each constructor first adds an
 * InstantFreeSpinsSpinResult to BonusComponents, the type that ChinaMysterySpinCompleteHandler
 * looks for as a free-spin trigger. FromDictionary fills BOFA with normal entries only when the
 * key is present, leaving it unchanged otherwise, and then runs the base parsing.
 */
using System.Linq;
using DorveRo.Network;
using DorveRo.MyVegas.Mobile.Network.Models.Games.Slots.Components.InstantFreeSpinsModel;
using System.Collections.Generic;
using DorveRo.MyVegas.Mobile.Network.Models.Games.SlotsModels;

namespace DorveRo.MyVegas.Mobile.Network.Models.Games.Garvetra.ChinaMysterySlotsModels
{
  public class SpinResult : DorveRo.MyVegas.Mobile.Network.Models.Games.SlotsModels.SpinResult
  {
    public BalanceOfFortuneAvailable[] BOFA;

    // Constructors
    public SpinResult()
    {
      this.Init();
    }

    public SpinResult(IDictionary<string, object> dictionary) : base(dictionary)
    {
      this.Init();
      this.FromDictionary(dictionary);
    }

    // Methods
    public void Init()
    {
      this.BonusComponents.Add(new InstantFreeSpinsSpinResult());
    }

    public override void FromDictionary(IDictionary<string, object> dictionary)
    {
      if (dictionary.ContainsKey("BalanceOfFortuneAvailable"))
      {
        this.BOFA = dictionary.GetEnumerable("BalanceOfFortuneAvailable").Select<object, BalanceOfFortuneAvailable>(x => new BalanceOfFortuneAvailable(x.AsObjectDictionary(), false)).ToArray<BalanceOfFortuneAvailable>();
      }
      base.FromDictionary(dictionary);
    }
  }
}
