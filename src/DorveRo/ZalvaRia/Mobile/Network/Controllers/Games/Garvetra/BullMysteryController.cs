/*
 * Builds the game's server calls as Transaction objects: one GET for state, and POSTs for spins,
 * free spins and three bonus choices, each on a path from GetPath. The spin calls and
 * SetBalanceOfFortune recover through the server's slot game recovery. The state fetch and the two
 * spin choices recover by rerunning Bootstrap.StartUp.
 */
using DorveRo.Network;
using System.Collections.Generic;
using DorveRo.MyVegas.Mobile.Network.Models.Games.SlotsModels;
using DorveRo.ZalvaRia.Mobile.Network.Models.Games.Garvetra.BullMysteryGameModels;
using DorveRo.MyVegas.Mobile.Network.Controllers.Games;
using SpinResult = DorveRo.ZalvaRia.Mobile.Network.Models.Games.Garvetra.BullMysterySlotsModels.SpinResult;


namespace DorveRo.ZalvaRia.Mobile.Network.Controllers.Games.Garvetra
{
	// This is an API controller that works in Slots capacity
	public class BullMysteryController : ApiController, IGameController
	{
		public BullMysteryController(string path) : base(path)
	    {
	    }
		
        public Transaction<MetaData> GetMetaData()
        {
            RequestBuilder requestBuilder = RequestBuilder.Get(GetPath("state"));
            return new Transaction<MetaData>(requestBuilder, new Transaction.CustomRecoveryDelegate(Bootstrap.Instance.StartUp), true);
        }

		/// <summary>
		/// Paid spins send no used seeds and an empty free spin totals array.
		/// </summary>
		public Transaction<SpinResult> SpinReel(int payLines, long wagerPerLine)
		{
			int[] usedSeeds = { };
			// The wager array is total, lines, per line; 30 lines at 100 each gives {3000, 30,
			// 100}. Because wagerPerLine is a long, the product is computed as a long.
			SpinRequest spinRequest = new SpinRequest(usedSeeds, new long[] { payLines * wagerPerLine, payLines, wagerPerLine }, new int[] { });
			RequestBuilder requestBuilder = RequestBuilder.Post(GetPath("spin"), spinRequest);	
			return new Transaction<SpinResult>(requestBuilder, new Transaction.CustomRecoveryDelegate(DotNetMobileServer.GetInstance().RecoverForSlotGameAction), true);
		}
		
        /// <summary>
        /// The totals array sent is the remaining count followed by the given totals; 5 remaining
        /// with totals [10, 3] sends [5, 10, 3].
        /// </summary>
        public Transaction<SpinResult> FreeSpin(int payLines, long wager, int freeSpinsRemaining, int[] freeSpinTotals)
        {
			List<int> finalFreeSpinTotals = new List<int>();
			finalFreeSpinTotals.Add(freeSpinsRemaining);
            finalFreeSpinTotals.AddRange(freeSpinTotals);
            SpinRequest spinRequest = new SpinRequest(new int[1] { 2 }, new long[] { wager }, finalFreeSpinTotals.ToArray());
			RequestBuilder requestBuilder = RequestBuilder.Post(GetPath("spin"), spinRequest);	
			return new Transaction<SpinResult>(requestBuilder, new Transaction.CustomRecoveryDelegate(DotNetMobileServer.GetInstance().RecoverForSlotGameAction), true);
        }
        
        /// <summary>
        /// A body-less POST to the SetInBScreen path that uses the slot game recovery, unlike the
        /// two choice calls below.
        /// </summary>
        public Transaction SetBalanceOfFortune()
        {
			RequestBuilder requestBuilder = RequestBuilder.Post(GetPath("SetInBScreen"));
			return new Transaction(requestBuilder, new Transaction.CustomRecoveryDelegate(DotNetMobileServer.GetInstance().RecoverForSlotGameAction), true);
        }
        
        public Transaction ChooseFreeSpins()
        {
            RequestBuilder requestBuilder = RequestBuilder.Post(GetPath("ChooseFreeSpins"));
            return new Transaction(requestBuilder, new Transaction.CustomRecoveryDelegate(Bootstrap.Instance.StartUp), true);
        }

        public Transaction ChooseSuperSpins()
        {
            RequestBuilder requestBuilder = RequestBuilder.Post(GetPath("ChooseSuperSpins"));
            return new Transaction(requestBuilder, new Transaction.CustomRecoveryDelegate(Bootstrap.Instance.StartUp), true);
        }
    }
}
