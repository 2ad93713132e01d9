/*
 * Exposes one server call for this game: Spin builds a POST request for the path GetPath derives
 * from "spin" and wraps it in a Transaction typed to a DailyBonus reply.
 */
#region

using DorveRo.ZalvaRia.Mobile.Network.Models;
using DorveRo.Network;
using DorveRo.MyVegas.Mobile.Network.Models;
using DorveRo.MyVegas.Mobile.Network.Controllers.Games;

#endregion

namespace DorveRo.ZalvaRia.Mobile.Network.Controllers.Games.Garvetra {
	public class MegaLuckySlots2Controller : ApiController, IGameController {
		#region Constructors

		public MegaLuckySlots2Controller(string path)
			: base(path) {
		}

		#endregion

		#region Public Methods

		public Transaction<DailyBonus> Spin() {
			RequestBuilder builder = RequestBuilder.Post(GetPath("spin"));
			return new Transaction<DailyBonus>(builder);
		}

		#endregion
	}
}
