/*
 * Builds the network requests for the Flying Fortune slot game: a GET of the "state" route for
 * metadata, and POSTs to the "spin" route for paid spins and free spins. Each method resolves its
 * route with GetPath from the path given to the constructor and wraps the request in a typed
 * Transaction. State requests are paired with the bootstrap startup callback, and spin requests
 * with the server's slot-action recovery.
 */
namespace DorveRo.ZalvaRia.Mobile.Network.Controllers.Games.Garvetra
{
    using DorveRo.ZalvaRia.Mobile.Network.Models.Games.Garvetra.FlyingFortuneGameModels;
    using DorveRo.MyVegas.Mobile.Network.Models.Games.Garvetra.FlyingFortuneSlotsModels;
    using DorveRo.Network;
    using DorveRo.MyVegas.Mobile.Network.Models.Games.Garvetra.FlyingFortuneGameModels;
    using DorveRo.MyVegas.Mobile.Network.Controllers.Games;

    public class FlyingFortuneController : ApiController, IGameController
	{
		public FlyingFortuneController(string path) : 
			base(path)
		{
		}

        #region State

        public Transaction<MetaData> GetMetaData()
		{
			var builder = RequestBuilder.Get(GetPath("state"));
			return new Transaction<MetaData>(
				builder, 
				Bootstrap.Instance.StartUp, 
				true);
		}

		#endregion
		
        #region Actions
        public Transaction<SpinResult> SpinReel(int payLines, long wagerPerLine)
		{
		    // The wager array is total, pay lines, then per-line wager. For example, 20 lines at
		    // 50 gives {1000, 20, 50}, and the last argument is 50 * 15 = 750.
		    var request = new SpinRequest(new int[]{}, new long[] { payLines * wagerPerLine, payLines, wagerPerLine }, new int[]{}, wagerPerLine * 15);
			var builder = RequestBuilder.Post<SpinRequest>(GetPath("spin"), request);
			return new Transaction<SpinResult>(
				builder,
				DotNetMobileServer.GetInstance().RecoverForSlotGameAction,
				true);
		}

        public Transaction<SpinResult> FreeSpin(int payLines, long wager, int freeSpinsRemaining, int[] freeSpinTotals)
        {
            var this_freeSpinTotals = new System.Collections.Generic.List<int>() { freeSpinsRemaining };
            // AddRange throws ArgumentNullException if freeSpinTotals is null.
            this_freeSpinTotals.AddRange(freeSpinTotals);

            // The remaining count comes first, followed by the given totals: 3 and {5, 8} give {3,
            // 5, 8}. The final argument is wager * 10.
            SpinRequest request = new SpinRequest(new int[] { 2 }, new long[] { wager }, this_freeSpinTotals.ToArray(), wager * 10);
            var builder = RequestBuilder.Post<SpinRequest>(GetPath("spin"), request);
            return new Transaction<SpinResult>(
                builder,
                DotNetMobileServer.GetInstance().RecoverForSlotGameAction,
                true);
        }
		#endregion
	}
}
