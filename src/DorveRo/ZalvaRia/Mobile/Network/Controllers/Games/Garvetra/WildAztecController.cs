/*
 * Builds server requests for this slot game and wraps each one in a Transaction. GetMetaData sends
 * a GET to the "state" path. SpinReel and FreeSpin both POST a SpinRequest to the "spin" path and
 * differ only in how they pack the payload arrays and the final amount.
 */
using System.Collections.Generic;
using DorveRo.Network;
using DorveRo.ZalvaRia.Mobile.Network.Models;
using DorveRo.ZalvaRia.Mobile.Network.Models.Games.Garvetra.WildAztecGameModels;
using DorveRo.ZalvaRia.Mobile.Network.Models.Games.Garvetra.WildAztecSlotsModels;
using DorveRo.MyVegas.Mobile.Network.Models.Games.Garvetra.WildAztecSlotsModels;
using DorveRo.MyVegas.Mobile.Network.Controllers.Games;

namespace DorveRo.ZalvaRia.Mobile.Network.Controllers.Games.Garvetra
{
	public class WildAztecController : ApiController, IGameController
	{
		public WildAztecController (string path) : base(path)
		{}

        public Transaction<MetaData> GetMetaData()
		{
			RequestBuilder request = RequestBuilder.Get( GetPath("state"));
			return new Transaction<MetaData>(request, Bootstrap.Instance.StartUp, true);
		}

		public Transaction<SpinResult> SpinReel(int payLines, long wagerPerLine)
		{
			int[] freeSpinTotals = { };

			// The multiplication promotes payLines to long, so the total cannot overflow int. With
			// 30 lines at 100 per line, the long array is {3000, 30, 100} and the last argument is
			// 1500.
			SpinRequest payload = new SpinRequest(freeSpinTotals, new long[] { payLines * wagerPerLine, payLines, wagerPerLine}, new int[] { }, wagerPerLine * 15);
			RequestBuilder request = RequestBuilder.Post( GetPath("spin"), payload);
			return new Transaction<SpinResult>(request, DotNetMobileServer.GetInstance().RecoverForSlotGameAction, true);
		}

		public Transaction<SpinResult> FreeSpin(int payLines, long wager, int freeSpinsRemaining, int[] freeSpinTotals)
		{
			// The remaining count goes first, followed by the caller's totals. For example, 5
			// remaining with totals {10, 3} sends {5, 10, 3}.
			var totals = new List<int> { freeSpinsRemaining };
			totals.AddRange(freeSpinTotals);

			// The wager is sent as a single-element array, and the last argument is ten times the
			// wager (e.g. wager 200 gives 2000).
			SpinRequest payload = new SpinRequest(new int[] { 2 }, new long[] { wager }, totals.ToArray(), wager * 10);
			RequestBuilder request = RequestBuilder.Post( GetPath("spin"), payload);
			return new Transaction<SpinResult>(request, DotNetMobileServer.GetInstance().RecoverForSlotGameAction, true);
		}
	}
}
