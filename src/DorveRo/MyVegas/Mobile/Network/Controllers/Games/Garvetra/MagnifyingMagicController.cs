/*
 * Builds the network requests for a slot game: a GET of the "state" path for metadata, and POSTs
 * to the "spin" path for paid and free spins. Each method wraps its request in a Transaction.
 * Spins pass the mobile server's slot-game recovery callback, while metadata passes the bootstrap
 * startup callback.
 */
using System.Collections.Generic;
using JetBrains.Annotations;
using DorveRo.Network;
using DorveRo.MyVegas.Mobile.Network.Models.Games.Garvetra.MagnifyingMagicGameModels;
using DorveRo.MyVegas.Mobile.Network.Models.Games.SlotsModels;
using SpinResult = DorveRo.MyVegas.Mobile.Network.Models.Games.Garvetra.MagnifyingMagicSlotsModels.SpinResult;

namespace DorveRo.MyVegas.Mobile.Network.Controllers.Games.Garvetra
{
    public class MagnifyingMagicController : ApiController, IGameController
    {
        public MagnifyingMagicController(string path) : base(path) { }

        [UsedImplicitly]
		public Transaction<MetaData> GetMetaData()
        {
			
            var request = RequestBuilder.Get(GetPath("state"));
            return new Transaction<MetaData>(request, Bootstrap.Instance.StartUp, true);
        }

        [UsedImplicitly]
        public Transaction<SpinResult> SpinReel(int payLines, long wagerPerLine)
        {
            var modifierList = new int[0];

            // The wager array holds the total, the line count and the per-line wager, in that
            // order. For example, 20 lines at 50 per line gives {1000, 20, 50}. The product is a
            // long because payLines is widened to match wagerPerLine.
            var wagers = new long[]{ payLines * wagerPerLine, payLines, wagerPerLine};

            var body = new SpinRequest(modifierList, wagers, new int[0] {});
            var request = RequestBuilder.Post(GetPath("spin"), body);
			
            return new Transaction<SpinResult>(request, DotNetMobileServer.GetInstance().RecoverForSlotGameAction, true);
        }

        [UsedImplicitly]
        public Transaction<SpinResult> FreeSpin(int payLines, long wager, int freeSpinsRemaining, int[] freeSpinTotals) 
        {
			
            // The free-spin list puts the remaining count first, followed by every entry of
            // freeSpinTotals; for example, 3 with {5, 10} gives {3, 5, 10}.
            var freeSpinsCompleted = new List<int>{ freeSpinsRemaining };
            freeSpinsCompleted.AddRange(freeSpinTotals);

            // A free spin sends a modifier list of {2} and a single-element wager array, unlike a
            // paid spin, which sends empty modifiers and three wager values.
            var body = new SpinRequest(new[]{2}, new long[]{wager},  freeSpinsCompleted.ToArray() );
			
            var request = RequestBuilder.Post(GetPath("spin"), body);
            return new Transaction<SpinResult>(request, DotNetMobileServer.GetInstance().RecoverForSlotGameAction, true);
        }
    }
}
