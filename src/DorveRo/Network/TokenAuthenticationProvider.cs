using System.Collections.Generic;

namespace DorveRo.Network
{
    /// <summary>
    /// Authenticates requests with the access token handed out by the startup call.
    /// </summary>
    public class TokenAuthenticationProvider : IAuthenticationProvider
    {
        /// <summary>
        /// The authorization header.
        /// </summary>
        private string header;

        /// <summary>
        /// Initializes a new instance of the <see cref="TokenAuthenticationProvider"/> class.
        /// </summary>
        /// <param name="accessToken">The access token from the startup info.</param>
        public TokenAuthenticationProvider(string accessToken)
        {
            // Sent verbatim as the Authorization value, e.g. token "abc" gives "Token abc".
            this.header = string.Format("Token {0}", accessToken);
        }

        /// <summary>
        /// Adds the authentication headers to the request.
        /// </summary>
        /// <param name="headers">The request headers.</param>
        public void AddHeaders(IDictionary<string, string> headers)
        {
            if (header != null)
            {
                headers.Add("Authorization", header);
            }
        }

        /// <summary>
        /// The token is kept in memory only; clearing it drops the header.
        /// </summary>
        public void ClearSavedCredentials()
        {
            header = null;
        }
    }
}
