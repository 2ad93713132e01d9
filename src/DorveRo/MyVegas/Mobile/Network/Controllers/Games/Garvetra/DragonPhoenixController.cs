/*
 * Builds the two server requests for the Dragon Phoenix slot: a GET of the state path that yields
 * metadata, and a POST to the spin path that yields a spin result. Each method only assembles a
 * RequestBuilder, wraps it in a Transaction with a recovery callback and returns it.
 */
using DorveRo.Network;
using DorveRo.MyVegas.Mobile.Network.Models.Games.SlotsModels;

namespace DorveRo.MyVegas.Mobile.Network.Controllers.Games.Garvetra
{
	public class DragonPhoenixController : DorveRo.Network.ApiController, IGameController
	{
		public DragonPhoenixController(string path) : base(path)
		{

		}
		
		// GET	state
		public Transaction<DorveRo.MyVegas.Mobile.Network.Models.Games.Garvetra.DragonPhoenixGameModels.MetaData> GetMetaData()
		{
			RequestBuilder builder = RequestBuilder.Get(GetPath("state"));
			
			// State loads recover through the startup routine, not through the slot-action
			// recovery used for spins.
			Transaction<DorveRo.MyVegas.Mobile.Network.Models.Games.Garvetra.DragonPhoenixGameModels.MetaData> transaction = new Transaction<DorveRo.MyVegas.Mobile.Network.Models.Games.Garvetra.DragonPhoenixGameModels.MetaData>(builder, global::Bootstrap.Instance.StartUp, true);


			return transaction;
		}
		
		// POST	spin
		public Transaction<DorveRo.MyVegas.Mobile.Network.Models.Games.Garvetra.DragonPhoenixSlotsModels.SpinResult> SpinReel(int payLines, long wagerPerLine )
		{
			int[] linesToSpin = new int[] { };
			// The wager array is total, lines, per line: 20 lines at 50 gives {1000, 20, 50}. The
			// product is computed as long, so it cannot overflow int.
			SpinRequest requestData = new SpinRequest( linesToSpin, new long[] { (payLines * wagerPerLine), payLines, wagerPerLine }, new int[0] );
			
			Transaction<DorveRo.MyVegas.Mobile.Network.Models.Games.Garvetra.DragonPhoenixSlotsModels.SpinResult> transaction;
			RequestBuilder builder = RequestBuilder.Post<SpinRequest>( GetPath("spin"), requestData );
			
			// we have a special recovery method for slot games spin requests
			transaction = new Transaction<DorveRo.MyVegas.Mobile.Network.Models.Games.Garvetra.DragonPhoenixSlotsModels.SpinResult>(builder, global::DotNetMobileServer.GetInstance().RecoverForSlotGameAction, true );
			
			return transaction;
		}
	}
}
