/*
 * Exposes one spin call: it builds a POST to this controller's "spin" path with no body and wraps
 * it in a transaction typed to DailyBonus.
 */
using DorveRo.MyVegas.Mobile.Network.Models;
using DorveRo.Network;

namespace DorveRo.MyVegas.Mobile.Network.Controllers.Games.Garvetra
{
    public class MegaLuckySlotsController : ApiController, IGameController
    {
	    public MegaLuckySlotsController(string path) : base(path) {}

	    public Transaction<DailyBonus> Spin() {
		    RequestBuilder request = RequestBuilder.Post(this.GetPath("spin"));
		    
		    return new Transaction<DailyBonus>(request);
	    }
    }
}
