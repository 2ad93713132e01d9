/*
 * Builds the server transactions for this game: reading state, base and free spins, and setting,
 * clearing or claiming the Balance of Fortune screen. Each method forms a request on a path from
 * GetPath, wraps it in a Transaction together with a recovery callback, and returns it to the
 * caller. Spin requests carry suppressed outcomes, a wager list, a free-spin list and an extra
 * long value packed into a SpinRequest.
 */
using System.Collections.Generic;

using DorveRo.Network;
using DorveRo.MyVegas.Mobile.Network.Models.Games.Garvetra;
using DorveRo.MyVegas.Mobile.Network.Models.Games.Garvetra.AdornedPeacockGameModels;
using DorveRo.MyVegas.Mobile.Network.Models.Games.Garvetra.AdornedPeacockSlotsModels;
using DorveRo.MyVegas.Mobile.Network.Models.Games.Garvetra.AdornedPeacockBonusModels;

namespace DorveRo.MyVegas.Mobile.Network.Controllers.Games.Garvetra
{
  public class AdornedPeacockController : ApiController, IGameController
  {        
    public AdornedPeacockController(string path) : base(path)
    {
    }

    // Get the game state.
    public Transaction<MetaData> GetMetaData()
    {
      var request = RequestBuilder.Get(GetPath("state"));      
      // State reads use Bootstrap.Instance.StartUp as the recovery callback, unlike the spin
      // calls.
      var transaction = new Transaction<MetaData>(request, Bootstrap.Instance.StartUp);

      return transaction;
    }

    // Perform a spin.
    public Transaction<SpinResult> SpinReel(int payLines, long wagerPerLine)
    {            
      var suppressedOutcomes = new int[]{};      
      // With payLines 30 and wagerPerLine 100 this gives CLP [3000, 30, 100] and an SW of 1500.
      var clp = new long[] { payLines * wagerPerLine, payLines, wagerPerLine };
      var fsrt = new int[]{};
      var request = new SpinRequest(suppressedOutcomes, clp, fsrt, wagerPerLine * 15);

      var path = GetPath("spin");
      var requestBuilder = RequestBuilder.Post(path, request);            

      // Spins, free spins and SetBalanceOfFortune recover through RecoverForSlotGameAction.
      var transaction = new Transaction<SpinResult>(requestBuilder, DotNetMobileServer.GetInstance().RecoverForSlotGameAction);

      return transaction;
    }

	  //Perform a freespin
	  public Transaction<SpinResult> FreeSpin(int payLines, long wager, int freeSpinsRemaining, int[] freeSpinTotals)
      {			
      	// The list starts with the remaining count, followed by the totals; for example, 5
      	// remaining with totals [10] becomes [5, 10].
      	var frst = new List<int>(){freeSpinsRemaining};
 
      	frst.AddRange (freeSpinTotals);

      	// Free spins send a single suppress outcome and a one-item wager list, with SW set to ten
      	// times the wager.
      	var request = new SpinRequest(new int[] { (int)FreeSpinSuppress.Suppress},
      		new long[] { wager}, frst.ToArray(), wager * 10);

      	var requestBuilder = RequestBuilder.Post(GetPath("spin"), request);
        var transaction = new Transaction<SpinResult>(requestBuilder, DotNetMobileServer.GetInstance().RecoverForSlotGameAction);

      	return transaction;	
      }

    // Set the Balance of Fortune screen flag.
    public Transaction SetBalanceOfFortune()
    {
      var request = RequestBuilder.Post(GetPath("SetInBScreen"));
      var transaction = new Transaction(request, DotNetMobileServer.GetInstance().RecoverForSlotGameAction);

      return transaction;
    }

    // Clear the Balance of Fortune screen flag.
    public Transaction ClearBalanceOfFortune()
    {
      var request = RequestBuilder.Post(GetPath("ClearInBScreen"));
      var transaction = new Transaction(request, Bootstrap.Instance.StartUp);

      return transaction;
    }

    public Transaction<BalanceClaimResult> ClaimBalanceOfFortune(bool cashOutAndClear)
    {
      RequestBuilder request;

      // true cashes out and clears the screen; false calls CreateBalanceOfFortune instead. Both
      // paths parse the reply as a BalanceClaimResult.
      if(cashOutAndClear)
      {
        request = RequestBuilder.Post(GetPath("BalanceOfFortuneCashOutAndClear"));
      }
      else
      {
        request = RequestBuilder.Post(GetPath("CreateBalanceOfFortune"));
      }

      var transaction = new Transaction<BalanceClaimResult>(request, Bootstrap.Instance.StartUp);

      return transaction;
    }
  }
}
