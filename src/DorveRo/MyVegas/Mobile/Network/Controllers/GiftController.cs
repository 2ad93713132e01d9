using DorveRo.Network;
using DorveRo.Network.Models;

namespace DorveRo.MyVegas.Mobile.Network.Controllers
{
    /// <summary>
    /// Gifts from friends: a friend's purchase makes a gift (its GiftingDataInfo), which reaches the
    /// player in the friend's Facebook app request; claiming its token pays its chips to the player.
    /// </summary>
    public class GiftController : ApiController
    {
        public GiftController(string path) : base(path) { }

        /// <summary>
        /// Claims the gift; the reply carries the player's balances with its chips paid in.
        /// </summary>
        public Transaction<Balances> Claim(GiftingDataInfo gift)
        {
            RequestBuilder request = RequestBuilder.Post(this.GetPath("claim"), gift);

            return new Transaction<Balances>(request);
        }
    }
}
