/*
 * Builds the server requests for one slot game and wraps each in a Transaction typed by the
 * response model it expects. Each method turns an endpoint name into a path with GetPath, builds a
 * GET or POST with RequestBuilder, and attaches a recovery callback. That callback is either
 * Bootstrap.Instance.StartUp or DotNetMobileServer's RecoverForSlotGameAction. The instance holds
 * no state beyond the base path given to the constructor.
 */
using System.Collections.Generic;
using System.Linq;
using DorveRo.MyVegas.Mobile.Network.Models.Games.Garvetra.SparklingNightlifeBonusModels;
using DorveRo.MyVegas.Mobile.Network.Models.Games.Garvetra.SparklingNightlifeGameModels;
using DorveRo.MyVegas.Mobile.Network.Models.Games.Garvetra.SparklingNightlifeSlotsModels;
using DorveRo.Network;
using DorveRo.MyVegas.Mobile.Network.Models.Games;
using DorveRo.MyVegas.Mobile.Network.Models.Games.SlotsModels;
using SpinResult = DorveRo.MyVegas.Mobile.Network.Models.Games.Garvetra.SparklingNightlifeSlotsModels.SpinResult;


namespace DorveRo.MyVegas.Mobile.Network.Controllers.Games.Garvetra
{
    public class SparklingNightlifeController : ApiController, IGameController
    {
        public SparklingNightlifeController(string path)
            : base(path)
        {
        }
        public Transaction<MetaData> GetMetaData()
        {
            var request = RequestBuilder.Get(GetPath("state"));
            // The game state is fetched with GET and, on recovery, falls back to a full StartUp.
            return new Transaction<MetaData>(request, Bootstrap.Instance.StartUp, true);
        }
    

        public Transaction<SpinResult> SpinReel(int payLines, long wagerPerLine)
        {
            int[] symbolIndices = new int[0];
            // The wager array is total, line count, per-line stake in that order; for example, 30
            // lines at 100 each sends {3000, 30, 100}. The product is int times long, so it is
            // computed as a long. A normal spin sends empty input-mode and extra-data arrays.
            var spinRequest = new SpinRequest(symbolIndices, new [] { payLines * wagerPerLine, payLines, wagerPerLine }, new int [0]);
            var request = RequestBuilder.Post(GetPath("spin"), spinRequest);
            return new Transaction<SpinResult>(request, DotNetMobileServer.GetInstance().RecoverForSlotGameAction, true);
        }

        public Transaction<SpinResult> FreeSpin(int payLines, long wager, int freeSpinsRemaining, int[] freeSpinTotals)
        {
            // The extra data puts the remaining count first and then the totals; for example, 5
            // remaining with totals {10, 20} sends {5, 10, 20}.
            var freeSpinData = new List<int> { freeSpinsRemaining };
            freeSpinData.AddRange(freeSpinTotals);
            // Unlike a paid spin, the mode array carries SpinInputMode.FreeSpin and the wager
            // array holds only the single wager value.
            var spinRequest = new SpinRequest(new [] { (int) SpinInputMode.FreeSpin }, new [] { wager }, freeSpinData.ToArray());
            var request = RequestBuilder.Post(GetPath("spin"), spinRequest);
            return new Transaction<SpinResult>(request, DotNetMobileServer.GetInstance().RecoverForSlotGameAction, true);
        }

        public Transaction SetBalanceOfFortune()
        {
            var request = RequestBuilder.Post(GetPath("SetInBScreen"));
            // Entering the bonus screen recovers through the slot-action path, while clearing it
            // recovers through StartUp.
            return new Transaction(request, DotNetMobileServer.GetInstance().RecoverForSlotGameAction, true);
        }

        public Transaction ClearBalanceOfFortune()
        {
            var request = RequestBuilder.Post(GetPath("ClearInBScreen"));
            return new Transaction(request, Bootstrap.Instance.StartUp, true);
        }

        public Transaction<BalanceClaimResult> ClaimBalanceOfFortune(bool cashOutAndClear)
        {
            RequestBuilder request;
            // true selects the cash-out-and-clear endpoint and false selects the create endpoint;
            // both return a BalanceClaimResult.
            if (cashOutAndClear)
            {
                request = RequestBuilder.Post(GetPath(@"BalanceOfFortuneCashOutAndClear"));
            }
            else
            {
                request = RequestBuilder.Post(GetPath(@"CreateBalanceOfFortune"));
            }
            return new Transaction<BalanceClaimResult>(request, Bootstrap.Instance.StartUp, true);

        }
    }
}
