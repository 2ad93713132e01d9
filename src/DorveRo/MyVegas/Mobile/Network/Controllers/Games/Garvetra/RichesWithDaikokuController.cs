/*
 * Builds requests for this game's server endpoints and wraps each one in a typed Transaction. It
 * sends a GET to "state" for metadata, and a POST to "spin" for both paid and free spins. Both
 * spin methods build a SpinRequest from the caller's wager values and pass DotNetMobileServer's
 * RecoverForSlotGameAction to the Transaction.
 */
using System.Collections.Generic;
using DorveRo.Network;
using DorveRo.MyVegas.Mobile.Network.Models.Games.Garvetra.RichesWithDaikokuGameModels;
using DorveRo.MyVegas.Mobile.Network.Models.Games.Garvetra.RichesWithDaikokuSlotsModels;


namespace DorveRo.MyVegas.Mobile.Network.Controllers.Games.Garvetra
{

    public class RichesWithDaikokuController : ApiController, IGameController
    {
        public RichesWithDaikokuController(string path) 
            : base(path)
        {
        }

        public Transaction<MetaData> GetMetaData()
        {
            var builder = RequestBuilder
                .Get(GetPath("state"));

            return new Transaction<MetaData>(builder, Bootstrap.Instance.StartUp, true);
        }

        public Transaction<SpinResult> SpinReel(int payLines, long wagerPerLine)
        {

            // For payLines 30 and wagerPerLine 100, the long array is {3000, 30, 100} and the last
            // argument is 1500.
            var spin = new SpinRequest(new int[0], new long[] { payLines * wagerPerLine, payLines, wagerPerLine }, new int[0], wagerPerLine * 15);

            var builder = RequestBuilder.Post(GetPath("spin"), spin);

            return new Transaction<SpinResult>(builder, DotNetMobileServer.GetInstance().RecoverForSlotGameAction, true);
            
        }
        
        public Transaction<SpinResult> FreeSpin(int payLines, long wager, int freeSpinsRemaining, int[] freeSpinTotals)
        {
            // freeSpinsRemaining comes first, then every entry of freeSpinTotals in order, so 5
            // with {10, 3} gives {5, 10, 3}. A null freeSpinTotals makes AddRange throw.
            List<int> spinRequestFreeSpinTotals = new List<int>{freeSpinsRemaining};
            spinRequestFreeSpinTotals.AddRange(freeSpinTotals);
            
            var spin = new SpinRequest(new int[] { 2 }, new long[] { wager }, spinRequestFreeSpinTotals.ToArray(), wager * 10);

            var builder = RequestBuilder.Post(GetPath("spin"), spin);

            return new Transaction<SpinResult>(builder, DotNetMobileServer.GetInstance().RecoverForSlotGameAction, true);
            
        }
        
    }
}
