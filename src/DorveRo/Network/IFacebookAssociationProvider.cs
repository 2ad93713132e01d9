/*
 * Links a Facebook access token to the account behind a CredentialsController under a chosen
 * migration strategy. The credentials preview and the response are passed to onComplete.
 */
using System;
using DorveRo.Network.Models;

namespace DorveRo.Network
{
    public interface IFacebookAssociationProvider
    {
        void AssociateFacebookAccount(CredentialsController credentials, string accessToken, CredentialsRequest.MigrationStrategy_ strategy,
            Action<CredentialsPreviewBase, CredentialsResponse> onComplete);
    }
}
