using DorveRo.Network;
using DorveRo.MyVegas.Mobile.Network.Models;

namespace DorveRo.MyVegas.Mobile.Network.Controllers
{
    /// <summary>
    /// An API controller for Daily Bonus Chest endpoints.
    /// </summary>
    public class DailyBonusChestController : ApiController
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DailyBonusChestController"/> class.
        /// </summary>
        /// <param name="path">The path.</param>
        public DailyBonusChestController(string path) : base(path) { }

        /// <summary>
        /// Opens today's chest; the reply is its award (or the unclaimed one of an earlier day).
        /// </summary>
        public Transaction<DailyBonusChest> Activate()
        {
            RequestBuilder requestBuilder = RequestBuilder.Post(this.GetPath("activate"));
            return new Transaction<DailyBonusChest>(requestBuilder);
        }

        /// <summary>
        /// Sends a claim result request to the backend to verify the chest award has been processed.
        /// </summary>
        public Transaction<DorveRo.Network.Models.Common> ClaimResult()
        {
            RequestBuilder requestBuilder = RequestBuilder.Post(this.GetPath("claim"));
            return new Transaction<DorveRo.Network.Models.Common>(requestBuilder, Bootstrap.Instance.StartUp, true /* setup */);
        }
    }
}
