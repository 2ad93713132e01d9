using DorveRo.Network.Models;

namespace DorveRo.Network
{
    /// <summary>
    /// An API controller for linking other credentials (Facebook) to the signed-in account.
    /// </summary>
    public class CredentialsController : ApiController
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="CredentialsController"/> class.
        /// </summary>
        /// <param name="path">The base path to the API path(s.)</param>
        public CredentialsController(string path) : base(path) { }

        /// <summary>
        /// Asks which accounts are already linked to the Facebook account, without linking.
        /// </summary>
        /// <param name="authenticationProvider">The account's own provider, used instead of the current one.</param>
        public Transaction<TCredentialsPreview> GetCredentialsPreview<TCredentialsPreview>(string facebookAccessToken, IAuthenticationProvider authenticationProvider)
        where TCredentialsPreview : CredentialsPreviewBase, new()
        {
            CredentialsRequest request = new CredentialsRequest() { FacebookAccessToken = facebookAccessToken };
            RequestBuilder requestBuilder = RequestBuilder.Post(this.GetPath("preview"), request);
            Transaction<TCredentialsPreview> transaction = new Transaction<TCredentialsPreview>(requestBuilder);
            transaction.AuthenticationProviderOverride = authenticationProvider;
            return transaction;
        }

        /// <summary>
        /// Links the Facebook account to the signed-in account with the given migration strategy.
        /// </summary>
        /// <param name="authenticationProvider">The account's own provider, used instead of the current one.</param>
        public Transaction<CredentialsResponse> PostCredentials(string facebookAccessToken, CredentialsRequest.MigrationStrategy_ migrationStrategy, IAuthenticationProvider authenticationProvider)
        {
            CredentialsRequest request = new CredentialsRequest()
            {
                FacebookAccessToken = facebookAccessToken,
                MigrationStrategy = migrationStrategy
            };
            RequestBuilder requestBuilder = RequestBuilder.Post(this.GetPath(), request);
            Transaction<CredentialsResponse> transaction = new Transaction<CredentialsResponse>(requestBuilder);
            transaction.AuthenticationProviderOverride = authenticationProvider;
            return transaction;
        }
    }
}
