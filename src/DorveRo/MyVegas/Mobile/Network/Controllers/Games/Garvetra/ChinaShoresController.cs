/*
 * Builds the ChinaShores server calls. Each method makes a GET or POST RequestBuilder for a named
 * route from GetPath and wraps it in a Transaction typed by the reply it expects. Spins post a
 * SpinRequest body, and the Balance of Fortune routes post no body. The controller keeps no state
 * between calls.
 */
using System.Collections.Generic;
using DorveRo.Network;
using DorveRo.MyVegas.Mobile.Network.Models.Games.Garvetra.ChinaShoresBonusModels;
using DorveRo.MyVegas.Mobile.Network.Models.Games.Garvetra.ChinaShoresGameModels;
using DorveRo.MyVegas.Mobile.Network.Models.Games.Garvetra.ChinaShoresSlotsModels;

namespace DorveRo.MyVegas.Mobile.Network.Controllers.Games.Garvetra
{
	public class ChinaShoresController : ApiController, IGameController
	{
		public ChinaShoresController (string path) : base(path) {}

		public Transaction<MetaData> GetMetaData()
		{
			RequestBuilder requestBuilder = RequestBuilder.Get(GetPath("state"));
			return new Transaction<MetaData> (requestBuilder, Bootstrap.Instance.StartUp, true);
		}

		public Transaction<SpinResult> SpinReel(int payLines, long wagerPerLine)
		{
			var freeSpinRemainingTotals = new int[0];
			// CLP holds the total bet, the line count and the per-line wager, in that order. For
			// example, 30 lines at 100 give CLP [3000, 30, 100] and SW 100 × 15 = 1500, and SO and
			// FSRT go out empty.
			var clp = new[]{ payLines * wagerPerLine, payLines, wagerPerLine };
			var suppressedOutcomes = new int[0];

			var json = new SpinRequest (suppressedOutcomes, clp, freeSpinRemainingTotals, wagerPerLine * 15L);
			RequestBuilder requestBuilder = RequestBuilder.Post (GetPath ("spin"), json);
			return new Transaction<SpinResult> (requestBuilder, DotNetMobileServer.GetInstance().RecoverForSlotGameAction, true);
		}

		public Transaction<SpinResult> FreeSpin(int payLines, long wager, int freeSpinsRemaining, int[] freeSpinTotals)
		{
			// FSRT puts freeSpinsRemaining first and then freeSpinTotals, so 5 and [10, 3] give
			// [5, 10, 3]. freeSpinTotals must not be null, because List.AddRange throws on null.
			var freeSpinRemainingTotals = new List<int>{ freeSpinsRemaining };
			freeSpinRemainingTotals.AddRange (freeSpinTotals);

			// Here CLP holds only the wager, SO is the fixed array [2], and SW is wager × 10, so a
			// wager of 100 sends SW 1000.
			var json = new SpinRequest (new[]{2}, new[]{wager}, freeSpinRemainingTotals.ToArray(), wager * 10L);
			RequestBuilder requestBuilder = RequestBuilder.Post (GetPath ("spin"), json);
			return new Transaction<SpinResult> (requestBuilder, DotNetMobileServer.GetInstance().RecoverForSlotGameAction, true);
		}


		public Transaction SetBalanceOfFortune()
		{
			RequestBuilder requestBuilder = RequestBuilder.Post (GetPath ("SetInBScreen"));
			// SetInBScreen passes RecoverForSlotGameAction, as the spins do. The clear and claim
			// routes pass Bootstrap.Instance.StartUp, as GetMetaData does.
			return new Transaction (requestBuilder, DotNetMobileServer.GetInstance().RecoverForSlotGameAction, true);
		}

		public Transaction ClearBalanceOfFortune()
		{
			RequestBuilder requestBuilder = RequestBuilder.Post (GetPath ("ClearInBScreen"));
			return new Transaction (requestBuilder, Bootstrap.Instance.StartUp, true);
		}

		public Transaction<BalanceClaimResult> ClaimBalanceOfFortune(bool cashOutAndClear)
		{
			RequestBuilder requestBuilder;

			if (cashOutAndClear)
			{
				requestBuilder = RequestBuilder.Post (GetPath ("BalanceOfFortuneCashOutAndClear"));
			}
			else
			{
				requestBuilder = RequestBuilder.Post (GetPath ("CreateBalanceOfFortune"));
			}
			return new Transaction<BalanceClaimResult> (requestBuilder, Bootstrap.Instance.StartUp, true);
		}
	}
}
