using System.Collections.Generic;
using DorveRo.Network;
using DorveRo.MyVegas.Mobile.Network.Models.Games.Garvetra;
using DorveRo.MyVegas.Mobile.Network.Models.Games.Garvetra.MayanChiefBonusModels;
using DorveRo.MyVegas.Mobile.Network.Models.Games.Garvetra.MayanChiefSlotsModels;
using DorveRo.MyVegas.Mobile.Network.Models.Games.Garvetra.MayanChiefGameModels;
using DorveRo.MyVegas.Mobile.Network.Models.Games.SlotsModels;

namespace DorveRo.MyVegas.Mobile.Network.Controllers.Games.Garvetra
{
    /// <summary>
    /// Provides access to the mayanchief game server interface
    /// </summary>
    public class MayanChiefController : ApiController, IGameController
    {
        /// <summary>
        /// Initialize a the controller for the given path
        /// </summary>
        /// <param name="path">The base path for the controller including the user id</param>
        public MayanChiefController(string path) : base(path) { }

        /// <summary>
        /// Gets the game model for the game from the server and makes sure the game should still be played.
        /// </summary>
        /// <returns>The transaction to be placed</returns>
        public Transaction<Models.Games.Garvetra.MayanChiefGameModels.MetaData> GetMetaData()
        {
            var requestBuilder = RequestBuilder.Get(GetPath("state"));
            return new Transaction<Models.Games.Garvetra.MayanChiefGameModels.MetaData>(requestBuilder, global::Bootstrap.Instance.StartUp);
        }

        /// <summary>
        /// Get the information for a spin
        /// </summary>
        /// <param name="payLines">The number of pay lines to play.</param>
        /// <param name="wagerPerLine">The bet per paying line.</param>
        public Transaction<Models.Games.Garvetra.MayanChiefSlotsModels.SpinResult> SpinReel(int payLines, long wagerPerLine)
        {
            // A base spin sends no special directions.
            var specialDirections = new int[] { };

            // The values sent are total bet, line count and bet per line. For example, 30 lines at
            // 100 gives {3000, 30, 100}.
            var spinRequest = new SpinRequest(specialDirections, new[] { payLines * wagerPerLine, payLines, wagerPerLine }, new int[0]) { };
            var requestBuilder = RequestBuilder.Post(GetPath("spin"), spinRequest);
            return new Transaction<Models.Games.Garvetra.MayanChiefSlotsModels.SpinResult>(requestBuilder, DotNetMobileServer.GetInstance().RecoverForSlotGameAction);
        }

        /// <summary>
        ///     Returns the result of a free spin
        /// </summary>
        /// <param name="payLines">The number of lines to play</param>
        /// <param name="wager">The current wager amount</param>
        /// <param name="freeSpinTotals">
        ///     The total credits won from the %th spin (Where % is the number of spin remaining to
        ///     be played (eg, if there are 3 free spins left, you pass in the credits won from the first spin [3rd spin played] as
        ///     freeSpinWinTotals[2])
        /// </param>
        public Transaction<Models.Games.Garvetra.MayanChiefSlotsModels.SpinResult> FreeSpin(int payLines, long wager, int freeSpinsRemaining, int[] freeSpinTotals)
        {
            // The list is sent as [freeSpinsRemaining, totals...]. With 3 spins left and totals
            // {50, 0}, this gives {3, 50, 0}.
            var freeSpinTotalsList = new List<int> {freeSpinsRemaining};
            freeSpinTotalsList.AddRange(freeSpinTotals);

            // Direction 2 marks the request as a free spin, and only the wager is passed as the
            // bet.
            var request = new SpinRequest(new int[] {2}, new[] {wager},
                freeSpinTotalsList.ToArray());
            var requestBuilder = RequestBuilder.Post(GetPath("spin"), request);
            return new Transaction<Models.Games.Garvetra.MayanChiefSlotsModels.SpinResult>(requestBuilder, DotNetMobileServer.GetInstance().RecoverForSlotGameAction);
        }

        public Transaction SetBalanceOfFortune()
        {
            var requestBuilder = RequestBuilder.Post(GetPath("SetInBScreen"));
            return new Transaction(requestBuilder, DotNetMobileServer.GetInstance().RecoverForSlotGameAction);
        }

        public Transaction ClearBalanceOfFortune()
        {
            var requestBuilder = RequestBuilder.Post(GetPath("ClearInBScreen"));
            return new Transaction(requestBuilder, global::Bootstrap.Instance.StartUp);
        }

        /// <summary>
        /// When cashOutAndClear is true, one call cashes out and clears. Otherwise a new balance
        /// bonus is created.
        /// </summary>
        public Transaction<BalanceClaimResult> ClaimBalanceOfFortune(bool cashOutAndClear)
        {
            RequestBuilder request;
            if (cashOutAndClear)
            {
                request = RequestBuilder.Post(GetPath("BalanceOfFortuneCashOutAndClear"));
            }
            else
            {
                request = RequestBuilder.Post(GetPath("CreateBalanceOfFortune"));
            }

            return new Transaction<BalanceClaimResult>(request, global::Bootstrap.Instance.StartUp);
        }
    }
}
