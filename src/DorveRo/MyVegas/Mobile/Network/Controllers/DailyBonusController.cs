using DorveRo.Network;
using DorveRo.MyVegas.Mobile.Network.Models;
using Network = DorveRo.Network;

namespace DorveRo.MyVegas.Mobile.Network.Controllers
{
    /// <summary>
    /// An API controller for Daily Bonus endpoints.
    /// </summary>
    public class DailyBonusController : ApiController
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DailyBonusController"/> class.
        /// </summary>
        /// <param name="path">The path.</param>
        public DailyBonusController(string path) : base(path) { }

        /// <summary>
        /// Sends a claim result request to the backend to verify the bonus has been processed.
        /// </summary>
        public Transaction<DorveRo.Network.Models.Common> ClaimResult()
        {
            // A POST to "claim" under the base path, marked as setup with StartUp.
            RequestBuilder requestBuilder = RequestBuilder.Post(this.GetPath("claim"));
            return new Transaction<DorveRo.Network.Models.Common>(requestBuilder, Bootstrap.Instance.StartUp, true /* setup */);
        }

        /// <summary>
        /// Requests a spin on the DailyBonus wheel
        /// </summary>
        public Transaction<DailyBonus> SpinWheel()
        {
            // A POST to "spin". It uses no StartUp or setup arguments.
            RequestBuilder requestBuilder = RequestBuilder.Post(this.GetPath("spin"));
            return new Transaction<DailyBonus>(requestBuilder);
        }
    }
}
