using DorveRo.Network;

namespace DorveRo.MyVegas.Mobile.Network.Controllers
{
    /// <summary>
    /// An API controller for Logout endpoints.
    /// </summary>
    public class LogoutController : ApiController
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="LogoutController"/> class.
        /// </summary>
        /// <param name="path">The path.</param>
        public LogoutController(string path) : base(path) { }

        /// <summary>
        /// Logout the current customer
        /// </summary>
        public Transaction Logout()
        {
            // A POST on the base path with no body or response model.
            RequestBuilder requestBuilder = RequestBuilder.Post(this.GetPath());
            return new Transaction(requestBuilder);
        }
    }
}
