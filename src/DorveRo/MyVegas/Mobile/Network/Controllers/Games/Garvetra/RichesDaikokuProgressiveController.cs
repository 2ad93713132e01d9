/*
 * Builds the server requests for a progressive slot game and wraps each one in a Transaction typed
 * to the result it expects. GetMetaData sends a GET to the "state" path and passes the start-up
 * handler from Bootstrap. SpinReel and FreeSpin both POST a SpinRequest to the "spin" path and
 * pass the same slot-game recovery callback from the mobile server singleton. The two spin methods
 * differ only in how they fill the four SpinRequest arguments.
 */
using DorveRo.MyVegas.Mobile.Network.Models.Games.Garvetra.RichesDaikokuProgressiveGameModels;
using DorveRo.ZalvaRia.Mobile.Network.Models.Games.Garvetra.RichesDaikokuProgressiveSlotsModels;

using DorveRo.Network;


using System.Collections.Generic;
using System.Linq;
using DorveRo.ZalvaRia.Mobile.Network.Models.Games.Garvetra.RichesDaikokuProgressiveGameModels;
namespace DorveRo.MyVegas.Mobile.Network.Controllers.Games.Garvetra
{
    /// <summary>
    /// The RD Progressive controller.
    /// </summary>
    public class RichesDaikokuProgressiveController : ApiController, IGameController
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="RichesDaikokuProgressiveController"/> class.
        /// </summary>
        /// <param name="path">Path.</param>
        public RichesDaikokuProgressiveController(string path) : base(path)
        {
        }

        /// <summary>
        /// Get the meta data.
        /// </summary>
        /// <returns>Meta data result.</returns>
        public Transaction<MetaData> GetMetaData()
        {
            var request = RequestBuilder.Get(GetPath("state"));
            return new Transaction<MetaData>(request, Bootstrap.Instance.StartUp, true);
        }

        /// <summary>
        /// Spins the reel.
        /// </summary>
        /// <returns>The reel.</returns>
        /// <param name="payLines">Pay lines.</param>
        /// <param name="wagerPerLine">Wager per line.</param>
        public Transaction<SpinResult> SpinReel(int payLines, long wagerPerLine)
        {
            var payLinesInitial = new int[0];
            // The wager array holds the total, the line count and the per-line amount, in that
            // order; for example, 25 lines at 100 gives {2500, 25, 100}. The product is int times
            // long, so it is computed as a long.
            var wager = new long[] { payLines * wagerPerLine, payLines, wagerPerLine };
            var freeSpinInfo = new int[0];
            // The fourth argument is wagerPerLine times 15, so 100 per line gives 1500; FreeSpin
            // fills the same slot with a value it names maxTotalBetForRtp.
            var spinRequest = new SpinRequest(payLinesInitial, wager, freeSpinInfo, wagerPerLine * 15);
            var request = RequestBuilder.Post(GetPath("spin"), spinRequest);
            return new Transaction<SpinResult>(request, DotNetMobileServer.GetInstance().RecoverForSlotGameAction, true);
        }

        /// <summary>
        /// Spins the reel during free spins.
        /// </summary>
        public Transaction<SpinResult> FreeSpin(int payLines, long wager, int freeSpinsRemaining, int[] freeSpinTotals)
        {
            // Free spins send a fixed {2} here, while a paid spin sends an empty array.
            var payLinesInitial = new[] { 2 };
            // The remaining count always comes first and the totals follow it; for example, 3
            // remaining with totals {10} gives {3, 10}. AddRange throws if freeSpinTotals is null.
            var freeSpinInfo = new List<int> { freeSpinsRemaining };
            freeSpinInfo.AddRange(freeSpinTotals);
            var wagers = new long[] { wager };
            // Ten times the single wager; for example, 500 gives 5000.
            var maxTotalBetForRtp = wager * 10;
            var spinRequest = new SpinRequest(payLinesInitial, wagers, freeSpinInfo.ToArray(), maxTotalBetForRtp);
            var request = RequestBuilder.Post(GetPath("spin"), spinRequest);
            return new Transaction<SpinResult>(request, DotNetMobileServer.GetInstance().RecoverForSlotGameAction, true);
        }
    }
}
