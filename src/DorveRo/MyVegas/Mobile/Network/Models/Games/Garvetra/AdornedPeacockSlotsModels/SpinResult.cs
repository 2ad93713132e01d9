/*
 * Parses a spin reply for this game. Init must run before parsing because it adds an
 * InstantFreeSpinsSpinResult to BonusComponents, the list HandleBonusEvents checks for triggers.
 * After the base fields, FromDictionary reads the win multiple and the final reel grid. It reads
 * Balance of Fortune offers and nudges only when the server sends those keys.
 */
using System.Collections.Generic;
using System.Linq;
using DorveRo.Network;
using DorveRo.MyVegas.Mobile.Network.Models.Games.Garvetra.AdornedPeacockBonusModels;
using DorveRo.MyVegas.Mobile.Network.Models.Games.Slots.Components.InstantFreeSpinsModel;

namespace DorveRo.MyVegas.Mobile.Network.Models.Games.Garvetra.AdornedPeacockSlotsModels
{
  public class SpinResult : SlotsModels.SpinResult
  {
    public decimal WinMultiple { get; private set; }
    public int[][] FinalReelsBySymbolIndex { get; private set; }
    public BalanceOfFortuneAvailable[] BOFA {get; private set;}
    public PossibleNudge[] PossibleNudge { get; private set; }

    public SpinResult()
    {
      Init();
    }

    public SpinResult(IDictionary<string, object> dictionary)
      : base(dictionary)
    {
      // Init runs after base(dictionary) and before FromDictionary, so the bonus component is in
      // the list before the parsed fields are set.
      Init();
      FromDictionary(dictionary);
    }
    
    public void Init()
    {      
      BonusComponents.Add(new InstantFreeSpinsSpinResult());
    }

	public override void FromDictionary(IDictionary<string, object> dictionary)
	{
		 
		base.FromDictionary(dictionary);

		WinMultiple = dictionary.GetDecimal("WinMultiple");

		// Each inner array holds the symbol indices of one entry of FinalReelsBySymbolIndex.
		FinalReelsBySymbolIndex = dictionary.GetEnumerable("FinalReelsBySymbolIndex")
            .Select(x => x.AsEnumerable().Select(y => y.AsInt()).ToArray()).ToArray();

        //Capture if we went up to the balance of fortune.
        if(dictionary.ContainsKey("BalanceOfFortuneAvailable"))
        {
          // Offers here are always read in normal mode, so BScreen, MinChips and MaxChips are set.
          // When the key is absent, BOFA is left unchanged, which is null on a fresh object.
          BOFA = dictionary.GetEnumerable("BalanceOfFortuneAvailable")
            .Select((x => new BalanceOfFortuneAvailable(x.AsObjectDictionary(),false))).ToArray();
        }
      
        if(dictionary.ContainsKey("PossibleNudge"))
        {
          // Null entries are dropped before parsing, so the array can be shorter than the server
          // list.
          PossibleNudge = dictionary.GetEnumerable("PossibleNudge")
            .Where(x => x != null)
            .Select(y => new PossibleNudge(y.AsObjectDictionary())).ToArray();
        }

  }
  }
}
