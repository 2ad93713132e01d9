/*
 * Builds this slot game's server requests: a GET of "state" for metadata, and POSTs to "spin" for
 * paid and free spins. Each method returns an unsent Transaction that pairs the request with a
 * handler from a shared singleton. Both spin methods fill the game's own SpinRequest, which adds
 * SW to the base request fields.
 */
using System.Collections.Generic;
using System.Linq;
using DorveRo.ZalvaRia.Mobile.Network.Models.Games.Garvetra.MaskedBallNightsGameModels;
using DorveRo.ZalvaRia.Mobile.Network.Models.Games.Garvetra.MaskedBallNightsSlotsModels;
using DorveRo.Network;
using DorveRo.MyVegas.Mobile.Network.Controllers.Games;

namespace DorveRo.ZalvaRia.Mobile.Network.Controllers.Games.Garvetra
{
    public class MaskedBallNightsController : ApiController, IGameController
    {
        public MaskedBallNightsController(string path)
            : base(path) {}

        public Transaction<MetaData> GetMetaData()
        {
            var request = RequestBuilder.Get(GetPath("state"));
            return new Transaction<MetaData>(request,Bootstrap.Instance.StartUp);
        }

        /// <summary>
        /// For 20 lines at 50 per line, CLP is {1000, 20, 50} and SW is 750. The int-times-long
        /// product is computed as long, so it cannot overflow as int. SO and FSRT are sent empty.
        /// </summary>
        public Transaction<SpinResult> SpinReel(int payLines, long wagerPerLine)
        {
            int[] suppressedOutcomes = new int[] {}; 
            SpinRequest spinRequest = new SpinRequest(suppressedOutcomes, 
                                                      new long[] {payLines * wagerPerLine, payLines, wagerPerLine}, 
                                                      new int[0],
                                                      wagerPerLine * 15);
            
            var request = RequestBuilder.Post(GetPath("spin"), spinRequest);
            return new Transaction<SpinResult>(request, DotNetMobileServer.GetInstance().RecoverForSlotGameAction);
        }
        
        /// <summary>
        /// FSRT lists freeSpinsRemaining first, then freeSpinTotals, so 3 and {10, 5} give {3, 10,
        /// 5}. freeSpinTotals must not be null, because AddRange throws on null. With wager 50, SW
        /// is 500 and SO is {2}.
        /// </summary>
        public Transaction<SpinResult> FreeSpin(int payLines, long wager,int freeSpinsRemaining, int[] freeSpinTotals)
        {
            List<int> fsTotals = new List<int>() {freeSpinsRemaining};
            fsTotals.AddRange(freeSpinTotals);
            SpinRequest spinRequest = new SpinRequest(new int[] {2}, 
                                                      new long[] {wager}, 
                                                      fsTotals.ToArray(),
                                                      wager * 10);

            var request = RequestBuilder.Post(GetPath("spin"), spinRequest);
            return new Transaction<SpinResult>(request, DotNetMobileServer.GetInstance().RecoverForSlotGameAction);
        }
    }
}
