namespace DorveRo.ZalvaRia.Mobile.Network.Controllers.Games.Garvetra
{
    using DorveRo.ZalvaRia.Mobile.Network.Models.Games.Garvetra.OpulentPhoenixGameModels;
    using DorveRo.ZalvaRia.Mobile.Network.Models.Games.Garvetra.OpulentPhoenixSlotsModels;
    using SpinRequest = DorveRo.MyVegas.Mobile.Network.Models.Games.SlotsModels.SpinRequest;
    using DorveRo.Network;
    using System.Collections.Generic;
    using DorveRo.MyVegas.Mobile.Network.Models.Games.Garvetra.OpulentPhoenixSlotsModels;
    using DorveRo.MyVegas.Mobile.Network.Controllers.Games;

    /// <summary>
    /// The OpulentPhoenixController makes the required server requests to play Opulent Phoenix.
    /// </summary>
    public class OpulentPhoenixController : ApiController, IGameController
    {
        /// <summary>
        /// Instantiates a new <see cref="OpulentPhoenixController"/> object.
        /// </summary>
        /// <param name="path">The base endpoint path for all <see cref="OpulentPhoenixController"/> endpoints.</param>
        public OpulentPhoenixController(string path) : base(path)
        {
        }

        /// <summary>
        /// Gets the meta data for the game.
        /// </summary>
        /// <returns>A <see cref="Transaction{T}" /> containing a <see cref="MetaData" /> object.</returns>
        public Transaction<MetaData> GetMetaData()
        {
            RequestBuilder requestBuilder = RequestBuilder.Get(this.GetPath("state"));
            return new Transaction<MetaData>(requestBuilder, Bootstrap.Instance.StartUp, true);
        }

        /// <summary>
        /// Performs a regular spin.
        /// </summary>
        /// <param name="payLines">The number of pay lines being spun.</param>
        /// <param name="wagerPerLine">The wager per pay line.</param>
        /// <returns>A <see cref="Transaction{T}" /> containing a <see cref="SpinResult" /> object.</returns>
        public Transaction<SpinResult> SpinReel(int payLines, long wagerPerLine)
        {
            int[] groupIDs = new int[] { };
            // The amounts array is the total wager, the line count and the per-line wager. For
            // example, 30 lines at 100 gives { 3000, 30, 100 }. The product is computed in long.
            SpinRequest spinRequest = new SpinRequest(groupIDs, new long[] { payLines * wagerPerLine, payLines, wagerPerLine }, new int[] { });
            RequestBuilder requestBuilder = RequestBuilder.Post(this.GetPath("spin"), spinRequest);

            return new Transaction<SpinResult>(requestBuilder, DotNetMobileServer.GetInstance().RecoverForSlotGameAction, true);
        }

        /// <summary>
        /// Performs a free spin.
        /// </summary>
        /// <param name="payLines">The number of pay lines being spun.</param>
        /// <param name="wager">The wager amount.</param>
        /// <param name="freeSpinsRemaining">The number of free spins remaining.</param> 
        /// <param name="freeSpinTotals">The free spin totals sent after the remaining count.</param>
        /// <returns>A <see cref="Transaction{T}" /> containing a <see cref="SpinResult" /> object.</returns>
        public Transaction<SpinResult> FreeSpin(int payLines, long wager, int freeSpinsRemaining, int[] freeSpinTotals)
        {
            // Group 2 marks this spin as a free spin in the request. Regular spins send no group.
            int[] groupIDs = new int[] { 2 };
            
            // The remaining count goes first, followed by the totals. For example, 5 remaining
            // with totals { 10, 2 } is sent as { 5, 10, 2 }.
            List<int> freeSpinList = new List<int>() { freeSpinsRemaining };
            freeSpinList.AddRange(freeSpinTotals);
            
            SpinRequest spinRequest = new SpinRequest(groupIDs, new long[] { wager }, freeSpinList.ToArray());
            RequestBuilder requestBuilder = RequestBuilder.Post(this.GetPath("spin"), spinRequest);

            return new Transaction<SpinResult>(requestBuilder, DotNetMobileServer.GetInstance().RecoverForSlotGameAction, true);
        }
    }
}
