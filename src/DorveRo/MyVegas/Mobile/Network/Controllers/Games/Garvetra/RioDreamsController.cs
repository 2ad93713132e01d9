/*
 * Builds the server calls for this slot game: a GET of "state" for the game's metadata, and POSTs
 * to "spin" for paid and free spins. Each call is wrapped in a Transaction with a callback to run
 * on failure. Spin requests carry a CLP wager array, an FSRT array and an SW value, all derived
 * from the wager arguments.
 */
using DorveRo.MyVegas.Mobile.Network.Controllers.Games.Garvetra;
using DorveRo.MyVegas.Mobile.Network.Models.Games.Garvetra.RioDreamsGameModels;
using DorveRo.MyVegas.Mobile.Network.Models.Games.Garvetra.RioDreamsSlotsModels;
using DorveRo.Network;
using System.Collections.Generic;

namespace DorveRo.MyVegas.Mobile.Network.Controllers.Games.Garvetra
{
	public class RioDreamsController : ApiController, IGameController
	{
		public RioDreamsController(string path)
			: base(path)
		{
		}

		public Transaction<MetaData> GetMetaData()
		{
			RequestBuilder request = RequestBuilder.Get(GetPath("state"));
			return new Transaction<MetaData>(request, Bootstrap.Instance.StartUp, true);
		}

		public Transaction<SpinResult> SpinReel(int payLines, long wagerPerLine)
		{
			int[] so = new int[0];
			int[] fsrt = new int[0];
			// payLines is an int and wagerPerLine a long, so the product is computed as a long.
			// For example, 30 lines × 100 gives 3000.
			long totalwager = payLines * wagerPerLine;
			// SO and FSRT are sent empty on a paid spin. CLP is ordered as {total, lines, per
			// line}, for example {3000, 30, 100}. SW is 15 times the per-line wager, so 100 gives
			// 1500.
			SpinRequest model = new SpinRequest(so, new long[3] { totalwager, payLines, wagerPerLine }, fsrt, wagerPerLine * 15);
			RequestBuilder request = RequestBuilder.Post(GetPath("spin"), model);
			return new Transaction<SpinResult>(request, DotNetMobileServer.GetInstance().RecoverForSlotGameAction, true);
		}

		public Transaction<SpinResult> FreeSpin(int payLines, long wager, int freeSpinsRemaining, int[] freeSpinTotals)
		{
			// FSRT is the remaining count followed by the totals. For example, 5 remaining with
			// totals [10, 3] gives [5, 10, 3]. A null freeSpinTotals makes AddRange throw an
			// ArgumentNullException.
			List<int> list = new List<int> { freeSpinsRemaining };
			list.AddRange(freeSpinTotals);
			// Free spins send SO as {2} and CLP as the single wager. SW is ten times that wager,
			// so a wager of 3000 gives an SW of 30000.
			SpinRequest model = new SpinRequest(new int[1] { 2 }, new long[1] { wager }, list.ToArray(), wager * 10);
			RequestBuilder request = RequestBuilder.Post(GetPath("spin"), model);
			return new Transaction<SpinResult>(request, DotNetMobileServer.GetInstance().RecoverForSlotGameAction, true);
		}
	}
}
