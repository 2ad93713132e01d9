/*
 * Builds the server requests for one slot game: each method makes a RequestBuilder from a path
 * relative to the one given at construction, then wraps it in a Transaction tied to
 * Bootstrap.Instance.StartUp. Spins post a SpinRequest body. The balance-screen calls post with no
 * body. The state call is a GET whose result is this game's MetaData.
 */
using DorveRo.MyVegas.Mobile.Network.Models.Games.Garvetra.LionFestivalProgressiveGameModels;
using DorveRo.MyVegas.Mobile.Network.Models.Games.Garvetra.LionFestivalProgressiveBonusModels;
using DorveRo.MyVegas.Mobile.Network.Models.Games.Garvetra.LionFestivalProgressiveSlotsModels;
using DorveRo.Network;
using System.Collections.Generic;
using System.Linq;

namespace DorveRo.MyVegas.Mobile.Network.Controllers.Games.Garvetra
{    
	public class LionFestivalProgressiveController : ApiController, IGameController
    {
        public LionFestivalProgressiveController(string path) : base(path)
        {

		}

		public Transaction<MetaData> GetMetaData()
        {
            RequestBuilder request = RequestBuilder.Get(GetPath("state"));

            return new Transaction<MetaData>(request, Bootstrap.Instance.StartUp, true);
        }

		/// <summary>
		/// CLP holds the total bet, the line count and the per-line bet. For example, 30 lines at
		/// 100 per line gives {3000, 30, 100}; the product is a long because wagerPerLine is long.
		/// SO and FSRT go out as empty arrays.
		/// </summary>
		public Transaction<SpinResult> SpinReel(int payLines, long wagerPerLine)
		{
			int[] suppressedoutcomes = new int[0];
			int[] freeSpinLeft = new int[0];

			long[] clp = new long[] { payLines * wagerPerLine, payLines, wagerPerLine};

			
			long totalCoinIn = wagerPerLine * 15;

			SpinRequest payload = new SpinRequest(suppressedoutcomes, clp, freeSpinLeft, totalCoinIn);
			RequestBuilder request = RequestBuilder.Post<SpinRequest>(GetPath("spin"), payload);

			return new Transaction<SpinResult>(request, Bootstrap.Instance.StartUp, true);
		}
        /// <summary>
        /// FSRT is the remaining count followed by each entry of freeSpinTotals in order, so 3 with
        /// {5, 8} gives [3, 5, 8]. A null freeSpinTotals makes AddRange throw. CLP carries only the
        /// single wager value.
        /// </summary>
        public Transaction<SpinResult> FreeSpin(int payLines, long wager, int freeSpinsRemaining, int[] freeSpinTotals)
        {
            List<int> fsrt = new List<int>() { freeSpinsRemaining };
            fsrt.AddRange(freeSpinTotals);

            SpinRequest payload = new SpinRequest(new int[] { 2  }, new long[] { wager }, fsrt.ToArray(), wager * 10);
            RequestBuilder request = RequestBuilder.Post<SpinRequest>(GetPath("spin"), payload);

            return new Transaction<SpinResult>(request, Bootstrap.Instance.StartUp, true);
        }

        /// <summary>
        /// SetBalanceOfFortune and ClearBalanceOfFortune form a set/clear pair; neither sends a
        /// body or gets a typed result.
        /// </summary>
        public Transaction SetBalanceOfFortune()
        {
            RequestBuilder request = RequestBuilder.Post(GetPath("SetInBScreen"));

            return new Transaction(request, Bootstrap.Instance.StartUp, true);
        }

        public Transaction ClearBalanceOfFortune()
        {
            RequestBuilder request = RequestBuilder.Post(GetPath("ClearInBScreen"));

            return new Transaction(request, Bootstrap.Instance.StartUp, true);
        }

        /// <summary>
        /// The flag only picks which endpoint is posted to; both endpoints return a
        /// BalanceClaimResult.
        /// </summary>
        public Transaction<BalanceClaimResult> ClaimBalanceOfFortune(bool cashOutAndClear)
        {
            RequestBuilder request = null;            

            if (cashOutAndClear)
            {
                request = RequestBuilder.Post(GetPath("BalanceOfFortuneCashOutAndClear"));
            }
            else
            {
                request = RequestBuilder.Post(GetPath("CreateBalanceOfFortune"));
            }

            return new Transaction<BalanceClaimResult>(request, Bootstrap.Instance.StartUp, true);
        }
    }
}
