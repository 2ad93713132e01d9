using DorveRo.Network.Models;

namespace DorveRo.Network
{
    /// <summary>
    /// An API controller for user registration endpoints.
    /// </summary>
    public class UsersController : ApiController
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="UsersController"/> class.
        /// </summary>
        /// <param name="path">The base path to the API path(s.)</param>
        public UsersController(string path) : base(path) { }

        /// <summary>
        /// Registers a new user for the Facebook account of the given token.
        /// </summary>
        public Transaction PutFacebookUser(string facebookAccessToken)
        {
            CredentialsRequest request = new CredentialsRequest() { FacebookAccessToken = facebookAccessToken };
            RequestBuilder requestBuilder = RequestBuilder.Put(this.GetPath("facebook"), request);
            // Registration runs before any credentials exist, so it is sent unauthenticated.
            return new Transaction(requestBuilder, null, false);
        }

        /// <summary>
        /// Registers a new user for this device; the response holds the account credentials.
        /// </summary>
        public Transaction<DeviceAccountCredentials> PutDeviceUser(DeviceAccountId deviceAccountId)
        {
            RequestBuilder requestBuilder = RequestBuilder.Put(this.GetPath("device"), deviceAccountId);
            return new Transaction<DeviceAccountCredentials>(requestBuilder, null, false);
        }
    }
}
