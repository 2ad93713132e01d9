using DorveRo.Network;
using DorveRo.Network.Models;

namespace DorveRo.MyVegas.Mobile.Network.Controllers
{
    /// <summary>
    /// An API controller for balances endpoints.
    /// </summary>
    public class BalancesController : ApiController
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="BalancesController"/> class.
        /// </summary>
        /// <param name="path">The base path to the API path(s.)</param>
        public BalancesController(string path) : base(path) { }

        /// <summary>
        /// Gets the balances.
        /// </summary>
        public Transaction<Balances> GetBalances()
        {
            RequestBuilder requestBuilder = RequestBuilder.Get(this.GetPath());
            // The StartUp reference and the flag marked setup are passed along with the request.
            return new Transaction<Balances>(requestBuilder, Bootstrap.Instance.StartUp, true /* setup */);
        }
    }
    
}
