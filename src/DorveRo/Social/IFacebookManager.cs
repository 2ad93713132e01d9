/*
 * Contract for Facebook sign-in and user lookup. Initialize, Login and Logout come with events for
 * start, success, failure with a message, cancellation and logout. It also exposes the access
 * token and current user, plus user and friend queries, some returning at once and others through
 * callbacks, where failureCallback defaults to null.
 */
using System;
using System.Collections.Generic;

namespace DorveRo.Social
{
    public interface IFacebookManager
    {
        event Action OnInitialized;
        event Action OnLoginStart;
        event Action OnLogin;
        event Action<string> OnLoginFailed;
        event Action OnLoginCancelled;
        event Action OnLogout;

        void Initialize();

        string LastFacebookConnectSource { get; set; }
        string LastFacebookConnectLocation { get; set; }

        bool IsLoggedIn { get; }
        void Logout();
        void Login();
        string AccessToken { get; }

        IFacebookUser CurrentUser { get; }
        IFacebookUser GetFacebookUser(long facebookId);
        void GetFacebookUser(long facebookId, Action<IFacebookUser> cb);
        List<IFacebookUser> GetFriendsForInvite(int count);
        void GetFacebookFriends(IList<long> facebookIDs, IList<string> fields, Action<IList<Dictionary<string, string>>> successCallback, Action<string> failureCallback = null);
    }
}
