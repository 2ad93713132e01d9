using DorveRo.MyVegas.Mobile.Network.Models;
using DorveRo.Network;
using DorveRo.Network.Models;

namespace DorveRo.MyVegas.Mobile.Network.Controllers
{
    public class VideoBonusController : ApiController
    {
        public VideoBonusController(string path) : base(path)
        {
        }

        /// <summary>
        /// The response is a Balances model, so callers receive balances from this call.
        /// </summary>
        public Transaction<Balances> PostRatingBonus()
        {
            RequestBuilder request = RequestBuilder.Post(GetPath("rating"));
            return new Transaction<Balances>(request);
        }

        /// <summary>
        /// After the video-idle is shown in the game, call this url to get the bonus.
        /// </summary>
        public Transaction<RecurringBonusResult> PostVideoBonus()
        {
            // This should only be posted after the video has been shown in the game, since the
            // server grants the bonus on receipt.
            RequestBuilder request = RequestBuilder.Post(GetPath("video"));
            return new Transaction<RecurringBonusResult>(request);
        }
    }
}
