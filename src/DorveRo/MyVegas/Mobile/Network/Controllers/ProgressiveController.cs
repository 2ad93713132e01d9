using DorveRo.Network;
using DorveRo.Network.Models;

namespace DorveRo.MyVegas.Mobile.Network.Controllers
{
    public class ProgressiveController : ApiController
    {
        public ProgressiveController(string path) : base(path) { }

        //This function allows users is call the progressive controller, with or without a gameId, if they want to pass a gameId for the jackpot they prefer
        public Transaction<JackpotInfo> GetProgressiveState (string gameId)
        {
            // Null or empty gameId requests "State" for all jackpots.
            if (gameId == null || gameId == string.Empty)
            {
                RequestBuilder requestBuilder = RequestBuilder.Get(this.GetPath(new string[] { "State" }));
                return new Transaction<JackpotInfo>(requestBuilder, Bootstrap.Instance.StartUp, true /* setup */);
            }
            else
            {
                // The gameId is inserted into the query string exactly as given, with no escaping.
                RequestBuilder requestBuilder = RequestBuilder.Get(this.GetPath(new string[] { string.Format("State?gameId={0}", gameId) }));
                return new Transaction<JackpotInfo>(requestBuilder, Bootstrap.Instance.StartUp, true /* setup */);
            }
        }

    }
}
