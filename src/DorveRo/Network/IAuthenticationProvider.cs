/*
 * Adds authentication headers to a header dictionary and clears saved credentials.
 */
using System.Collections.Generic;

namespace DorveRo.Network
{
    public interface IAuthenticationProvider
    {
        void AddHeaders(IDictionary<string, string> headers);
        void ClearSavedCredentials();
    }
}
