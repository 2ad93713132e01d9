/*
 * Wraps the Facebook SDK's init, login, logout and Graph API calls, and raises events for each
 * login outcome. Initialize must run first: it creates the friend and app-request controllers,
 * adds handlers that keep isLoggingIn in step with the login events, and starts SDK init. After
 * init finds a session, or after a successful login, GetInfoAndFriends fetches the profile and
 * permissions in a coroutine and the friend list through FriendController. Both responses pass
 * through HandleIGraphResult, whose failures end in OnMyFacebookInfoError and so in OnLoginFailed.
 * OnApplicationPause and CheckWeirdState watch for a login that left the app without finishing,
 * and log the SDK out after a five-second wait. In the editor, a token saved in PlayerPrefs
 * replays a login by building access-token JSON and handing it to the SDK's game object.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Facebook.Unity;
using DorveRo.Network;
using UnityEngine;

namespace DorveRo.Social
{
    /// <summary>
    ///   <para>this guy is a boy who wraps class Facebook.Unity.FB and tacks in our stuff</para>
    /// </summary>
    public class FacebookManager : Singleton<IFacebookManager, FacebookManager>, IFacebookManager
    {
        /// <summary>
        /// Read permissions requested by every call to Login; they are also joined into the login
        /// trace.
        /// </summary>
        private static readonly string[] LoginPermissions = new string[]
            {
                "email",
                "user_friends"
            };

        /// <summary>
        /// Created in Initialize only when null; until then, GetFriendsForInvite returns an empty
        /// list and the user lookups return null or do nothing.
        /// </summary>
        private FriendController friendController;
        private FBAppRequestController appRequestController;

        /// <summary>
        /// Replaced by ParseUserFacebookInfo from each /me response and set to null by Logout, so
        /// it is null before the first profile fetch succeeds; CurrentUser and the permissions
        /// callback can see null.
        /// </summary>
        private FacebookUserInfo facebookUserInfo;

        /// <summary>
        /// Set by the OnLoginStart handler and cleared by the OnLogin and OnLoginFailed handlers
        /// added in Initialize; OnApplicationPause and CheckWeirdState read it to tell whether an
        /// SDK login dialog is still pending.
        /// </summary>
        private bool isLoggingIn = false;
        /// <summary>
        /// Set by a pause that arrives while a login is pending and the SDK has no session; the
        /// next OnApplicationPause call starts CheckWeirdState, which clears it.
        /// </summary>
        private bool isInWeirdState = false;

        public event Action OnInitialized;
        public event Action OnLoginStart;
        public event Action<string> OnLoginFailed;
        public event Action OnLogin;
        public event Action OnLoginCancelled;
        public event Action OnLogout;

        /// <summary>
        /// Labels set by callers before Login; Login formats them into its analytics trace as st2
        /// and st3.
        /// </summary>
        public string LastFacebookConnectSource { get; set; }
        public string LastFacebookConnectLocation { get; set; }

        public IFacebookUser CurrentUser
        {
            get
            {
                return facebookUserInfo;
            }
        }

        /// <summary>
        /// Keeps no state of its own and reflects the SDK session directly.
        /// </summary>
        public bool IsLoggedIn { get { return FB.IsLoggedIn; } }

        /// <summary>
        /// The handlers below are appended on every call, so each call adds another set of them and
        /// starts FB.Init again.
        /// </summary>
        public void Initialize()
        {
            if (this.friendController == null)
            {
                this.friendController = new FriendController();
            }

            if (this.appRequestController == null)
            {
                this.appRequestController = new FBAppRequestController();
            }

            // Besides tracking isLoggingIn, these handlers make OnLoginFailed and OnLogin
            // non-null, which OnMyFacebookInfoError and OnFBLoginComplete rely on because they
            // invoke those events without a null check.
            this.OnLoginStart += () =>
            {
                System.Diagnostics.Trace.TraceInformation("FBManager: OnLoginStart");
                this.isLoggingIn = true;
            };
            this.OnLoginFailed += (error) =>
            {
                isLoggingIn = false;
            };
            this.OnLogin += () =>
            {
                System.Diagnostics.Trace.TraceInformation("FBManager: OnSdkLoginSucceeded");
                this.isLoggingIn = false;
                GetInfoAndFriends();
            };
                
            // The callback fetches profile and friends if the SDK already has a session, then
            // raises OnInitialized.
            Facebook.Unity.FB.Init(OnFacebookInitializationComplete);

        }


        /// <summary>
        /// Starts two independent requests that are not ordered against each other: profile plus
        /// permissions in a coroutine, and the friend list through FriendController. Friend results
        /// pass null for onParseComplete and onError, so a friend fetch failure also goes through
        /// OnMyFacebookInfoError and fires OnLoginFailed.
        /// </summary>
        private void GetInfoAndFriends()
        {
            System.Diagnostics.Trace.TraceInformation("GetInfoAndFriends");

            StartCoroutine(RetrieveMyFacebookInfo());
            this.friendController.RetrieveFacebookFriends((result, parseData) =>
            {
                HandleIGraphResult(result, parseData, null, null);
            });
        }

        private void OnFacebookInitializationComplete()
        {
            System.Diagnostics.Trace.Write("OnFacebookInitializationComplete", "SOCIAL");

            System.Diagnostics.Trace.TraceInformation("OnFacebookInitializationComplete");

            // A session the SDK restores at startup gets the same data fetch as a fresh login, but
            // OnLogin is not raised for it.
            if (IsLoggedIn)
            {
                GetInfoAndFriends();
            }

            if (OnInitialized != null)
            {
                OnInitialized();
            }

            // this is for testing in the editor // 
            // Facebook Unity SDK sucks and doesn't support the player logging into Facebook againto retrieve the accessToken //
            // when the session is still active.  ( we dont have a way to test player in FB group expiriment in SPIN without this because ) //

            if (Constants.IsEditor)
            {
                // Logout writes an empty string to this key, so the next editor start skips the
                // replay.
                string accessToken = PlayerPrefs.GetString("EDITOR_FACEBOOK_ACCESS_TOKEN");
                if (!string.IsNullOrEmpty(accessToken))
                {
                    // We need a fake access token to login with unless we want to use the FB API here which requires two async trips
                    EditorLoginWithToken(accessToken);
                }
            }
        }

        /// <summary>
        /// Unity calls this on both pause and resume. Trace: Login sets isLoggingIn, the user
        /// switches to a browser, and the pause call (isPaused true, no session) sets
        /// isInWeirdState. The resume call then finds the flag set and starts CheckWeirdState
        /// instead of recomputing it.
        /// </summary>
        private void OnApplicationPause(bool isPaused)
        {
            System.Diagnostics.Trace.TraceWarning("FBManager: Entering OnApplicationPause, isPaused = {0}, isInWeirdState = {1}, isLoggingIn = {2}, isLoggedIn = {3}", isPaused, isInWeirdState, isLoggingIn, FB.IsLoggedIn);

            if (isInWeirdState)
            {
                // weird state recovery test
                // (sdk should see isInWeirdState is true in time to call login status callback, because we delay after setting)
                // (uses delegate so app pause won't interrupt)
                StartCoroutine(CheckWeirdState());
            }
            else
            {
                // This occurs in the case of being in a weird state (for example, having logged in from the browser) and leaving the app
                isInWeirdState = this.isLoggingIn && isPaused && !FB.IsLoggedIn;
            }

            System.Diagnostics.Trace.TraceWarning("FBManager: Exiting OnApplicationPause, isPaused = {0}, isInWeirdState = {1}, isLoggingIn = {2}, isLoggedIn = {3}", isPaused, isInWeirdState, isLoggingIn, FB.IsLoggedIn);
        }

        /// <summary>
        /// Waits five wall-clock seconds, yielding once per frame, so that the SDK's login callback
        /// has time to clear isLoggingIn or open a session. If a login is still pending with no
        /// session after that, it logs the SDK out. The flag is cleared in both outcomes.
        /// </summary>
        private IEnumerator CheckWeirdState()
        {
            System.Diagnostics.Trace.TraceWarning("-- POSSIBLE WEIRD STATE. WAITING 5 SECONDS TO CHECK -- isInWeirdState = {0}, isLoggingIn = {1}, isLoggedIn = {2}", isInWeirdState, isLoggingIn, FB.IsLoggedIn);

            DateTime start = DateTime.Now;

            do
            {
                yield return 0;
            }
            while ((DateTime.Now - start).TotalSeconds < 5);

            if (isLoggingIn && !FB.IsLoggedIn)
            {
                System.Diagnostics.Trace.TraceWarning("-- WEIRD STATE RECOVERY ACTIVATED --");
                // Only the SDK session is closed here; isLoggingIn is left as it is and no manager
                // event is raised.
                FB.LogOut();
            }
            else
            {
                System.Diagnostics.Trace.TraceWarning("-- NOT IN WEIRD STATE --");
            }

            isInWeirdState = false;
        }

        /// <summary>
        /// Common handler for Graph responses. An SDK error, a body that does not deserialize to an
        /// object, and a JSON "error" object each end the call with a message. Otherwise parseData
        /// gets the dictionary, then onParseComplete runs. Messages go to onError when one is
        /// given, else to OnMyFacebookInfoError; the SDK-error branch always uses
        /// OnMyFacebookInfoError. Exceptions thrown by parseData or onParseComplete are caught and
        /// reported as "Parsing Error".
        /// </summary>
        private void HandleIGraphResult(IGraphResult result, Action<IDictionary<string, object>> parseData, Action onParseComplete, Action<string> onError = null)
        {
            System.Diagnostics.Trace.Write("HandleIGraphResult", "SOCIAL");

            if (result != null && result.Error != null)
            {
                OnMyFacebookInfoError(result.Error);
                return;
            }

            string rawResult = result.RawResult;
            System.Diagnostics.Trace.TraceInformation("Facebook SDK: {0}", rawResult);

            // The as cast yields null when the text is not a JSON object, for example a top-level
            // array or malformed text.
            Dictionary<string, object> data = JSONWrapper.Deserialize(rawResult, JSONWrapper.JSONLibrary.MiniJSON) as Dictionary<string, object>;

            System.Diagnostics.Trace.TraceInformation("Deserialized");

            if (data == null)
            {
                System.Diagnostics.Trace.TraceError("Error deserializing user info from Facebook SDK: response[" + rawResult + "]");
                if (onError != null)
                {
                    onError("Response deserialization failure");
                }
                else
                {
                    OnMyFacebookInfoError("Response deserialization failure");
                }

                System.Diagnostics.Trace.TraceInformation("Facebook SDK Deserialized: {0}", data);

                return;
            }

            if (data.ContainsKey("error"))
            {
                // Assumes the Graph error shape {"error":{"message":"..."}}; this code sits
                // outside the try below, so a different shape is not turned into an onError call.
                IDictionary<string, object> innerData = (IDictionary<string, object>)data["error"];
                if (onError != null)
                {
                    onError((string)innerData["message"]);
                }
                else
                {
                    OnMyFacebookInfoError((string)innerData["message"]);
                }

                return;
            }

            try
            {
                parseData(data);
                if (onParseComplete != null)
                {
                    onParseComplete();
                }
            }
            catch (Exception e)
            {
                System.Diagnostics.Trace.TraceError("Error parsing user info from Facebook SDK: {0}", e);

                if (onError != null)
                {
                    onError("Parsing Error");
                }
                else
                {
                    OnMyFacebookInfoError("Parsing Error");
                }
            }
        }

        /// <summary>
        /// Any profile or friend fetch failure becomes OnLoginFailed, whose Initialize handler
        /// clears isLoggingIn; so a failed profile fetch after a successful SDK login is reported
        /// to listeners as a failed login.
        /// </summary>
        private void OnMyFacebookInfoError(string error)
        {
            System.Diagnostics.Trace.TraceError("Error obtaining user info from Facebook SDK: error[" + error + "]");

            OnLoginFailed(error);
        }

        /// <summary>
        /// An error raises both OnLoginFailed and OnLoginCancelled, and a cancel raises only
        /// OnLoginCancelled. Success raises OnLogin, whose Initialize handler starts
        /// GetInfoAndFriends.
        /// </summary>
        private void OnFBLoginComplete(ILoginResult loginResult)
        {
            if (!String.IsNullOrEmpty(loginResult.Error))
            {
                System.Diagnostics.Trace.TraceError("Error in SDK auth response: {0}", loginResult.Error);

                OnLoginFailed(loginResult.Error);

                if (OnLoginCancelled != null)
                {
                    OnLoginCancelled();
                }

                return;
            }
            else if (loginResult.Cancelled)
            {
                if (OnLoginCancelled != null)
                {
                    OnLoginCancelled();
                }

                return;
            }

            OnLogin();
        }

        public string AccessToken
        {
            get
            {
                // Empty when there is no session, so requests built while logged out send an empty
                // access_token value.
                return (Facebook.Unity.FB.IsLoggedIn) ? Facebook.Unity.AccessToken.CurrentAccessToken.TokenString : String.Empty;
            }
        }

        private void LogoutClient()
        {
            System.Diagnostics.Trace.TraceInformation("Logging user out of Facebook SDK");
            Facebook.Unity.FB.LogOut();
			
		    System.Diagnostics.Trace.Write(string.Empty, "analytics/Facebook_LogoutClick");
        }

        private void AquireFacebookPermissionsCallback(IGraphResult result)
        {
            System.Diagnostics.Trace.Write("AquireFacebookPermissionsCallback", "SOCIAL");

            if (result != null && result.Error != null)
            {
                // This happens rarely, but sometimes, for specific user-app combinations, retreiving permissions just fails.
                // In these cases, we want to assume Marketing permission is missing. Thus, this function leaves 
                // both the 'Permissions' object and its 'Md' field null. We are logging it as an error, but not 
                // setting it as a game click
                System.Diagnostics.Trace.TraceError("Error retrieving user permissions: error[" + result.Error + "]");
            }
            else
            {
                string resultString = result.RawResult;
                // The profile request finishes before this request starts, so this is null only
                // when that request produced no user; the permissions are then dropped.
                if (facebookUserInfo != null)
                {
                    facebookUserInfo.Permissions = new PermissionsComponent(resultString);
                }
            }
        }

        /// <summary>
        /// Sends /me and then /me/permissions one after the other, polling a shared flag once per
        /// frame. The permissions request must wait because its callback stores onto the
        /// facebookUserInfo created by the first response.
        /// </summary>
        private IEnumerator RetrieveMyFacebookInfo()
        {
            System.Diagnostics.Trace.Write("RetrieveMyFacebookInfo", "SOCIAL");

            // Captured by both callbacks: set to true before each request and set to false when
            // that request's callback runs.
            bool waitForFBCall = true;
            FB.API(
                "/me?fields=id,name,email,picture.type(large),installed",
                Facebook.Unity.HttpMethod.GET,
                delegate(IGraphResult result)
                {
                    System.Diagnostics.Trace.TraceInformation("RetrieveMyFacebookInfo RawResult: " + result.RawResult);
                    // Passing OnMyFacebookInfoError as onError means every failure path of the
                    // profile fetch ends in OnLoginFailed.
                    HandleIGraphResult(result, ParseUserFacebookInfo, null, OnMyFacebookInfoError);
                    waitForFBCall = false;
                },
                new Dictionary<string, string>()
                {
                    {
                        "access_token",
                        AccessToken
                    }
                }
            );

            while (waitForFBCall)
            {
                yield return null;
            }

            // Re-armed before the second request so that the loop below waits for the second
            // callback, not the first.
            waitForFBCall = true;

            // Kick off call for getting permissions, which needs to be done outside the FB.API above since that callback returns void 

            System.Diagnostics.Trace.TraceInformation("/me/permissions");
            FB.API(
                "/me/permissions",
                Facebook.Unity.HttpMethod.GET,
                delegate(IGraphResult x)
                {
                    AquireFacebookPermissionsCallback(x);
                    waitForFBCall = false;
                },
                new Dictionary<string, string>()
                {
                    {
                        "access_token",
                        AccessToken
                    }
                }
            );

            // Wait for it to finish
            while (waitForFBCall)
            {
                yield return null;
            }
        }

        /// <summary>
        /// Replaces the earlier user object as a whole, so Permissions from an earlier fetch are
        /// gone until the permissions request returns.
        /// </summary>
        private void ParseUserFacebookInfo(IDictionary<string, object> facebookData)
        {
            this.facebookUserInfo = new FacebookUserInfo(facebookData);
        }

        public void Login()
        {
            Login(false);
        }

        /// <summary>
        /// Returns before raising any event when the SDK is not initialized, so isLoggingIn stays
        /// false. Otherwise OnLoginStart fires before the SDK dialog opens, which sets the
        /// isLoggingIn flag that OnApplicationPause checks.
        /// </summary>
        private void Login(bool force)
        {
            System.Diagnostics.Trace.TraceInformation("LOGIN");
            System.Diagnostics.Trace.Write("Login", "SOCIAL");

            if (!Facebook.Unity.FB.IsInitialized)
            {
                System.Diagnostics.Trace.TraceError("Unable to login to Facebook SDK! Facebook SDK has not been initialized!");
                return;
            }

            System.Diagnostics.Trace.Write(string.Format("st2:{0};st3:{1}", LastFacebookConnectSource, LastFacebookConnectLocation), "analytics/Facebook_LoginClick");
            System.Diagnostics.Trace.TraceInformation("Logging in to Facebook SDK with permissions[" + string.Join(",", LoginPermissions) + "]");

            if (OnLoginStart != null)
            {
                OnLoginStart();
            }

            FB.LogInWithReadPermissions(LoginPermissions, result =>
            {
                OnFBLoginComplete(result);
            });
        }

        public void Logout()
        {
            System.Diagnostics.Trace.Write("Logout", "SOCIAL");

            LogoutClient();

            // Cleared after the SDK logout and before OnLogout fires, so handlers already see a
            // null CurrentUser.
            this.facebookUserInfo = null;

            if (OnLogout != null)
            {
                OnLogout();
            }

            if (Constants.IsEditor)
            {   
                PlayerPrefs.SetString("EDITOR_FACEBOOK_ACCESS_TOKEN", String.Empty); // meant for the editor
            }
        }

        public List<IFacebookUser> GetFriendsForInvite(int howMany)
        {
            if (this.friendController == null)
            {
                return new List<IFacebookUser>();
            }
            return this.friendController.GetRandomFacebookFriendForInvite(howMany);
        }

        /// <summary>
        /// Checks the cache of users added one by one before the friend list.
        /// </summary>
        public IFacebookUser GetFacebookUser(long userID)
        {
            if (friendController == null)
            {
                return null;
            }
            return friendController.GetFacebookUser(userID);
        }

        private void AddFacebookUser(IFacebookUser user)
        {

            if (friendController == null)
            {
                return;
            }
            friendController.AddFacebookUser(user);
        }

        public void GetFacebookUser(long fbId, Action<IFacebookUser> cb)
        {
            // On a miss, StartCoroutine runs GetPublicFacebookUserInfo up to its first yield at
            // once, so cb is called before this method returns. fbId is not passed on, so every
            // miss yields a placeholder with the same values.
            var user = GetFacebookUser(fbId);
            if (user != null)
            {
                cb(user);
            }
            else
            {
                StartCoroutine(GetPublicFacebookUserInfo(fbId, cb));
            }
        }

        public void GetFacebookFriends(IList<long> facebookIDs, IList<string> fields, Action<IList<Dictionary<string, string>>> successCallback, Action<string> failureCallback = null)
        {
            // Neither callback runs when the id list is empty or there is no session.
            if (facebookIDs.Count == 0 || !FB.IsLoggedIn)
            {
                return;
            }

            // Builds one JSON array of batch entries, one per id, and sends it as the batch
            // parameter of a single POST to "/".
            string batchRequest = "[";
            foreach (long id in facebookIDs)
            {
                batchRequest += FBAppRequestController.ConstructFacebookBatchRequestString(id.ToString(), fields, "GET") + ",";
            }
            // For two ids the string is "[a,b," and becomes "[a,b" before "]" is added; the Count
            // check above ensures there is always a trailing comma to drop.
            batchRequest = batchRequest.Substring(0, batchRequest.Length - 1); //remove last ','
            batchRequest += "]";

            System.Diagnostics.Trace.TraceInformation("[RetrieveFacebookFriendInfoInBatch] - Batch Request string = " + batchRequest);

            FB.API("/", Facebook.Unity.HttpMethod.POST, (result) =>
            {
                if (result != null && result.Error != null)
                {
                    System.Diagnostics.Trace.TraceError("Error retrieveing Friend Info: error[" + result.Error + "]");
                    if (failureCallback != null)
                    {
                        failureCallback(result.Error);
                    }
                }
                else
                {
                    // http://developers.facebook.com/docs/reference/api/batch/
                    string rawResult = result.RawResult;


                    List<Dictionary<string, string>> friendInfoList = new List<Dictionary<string, string>>();

                    List<object> friendInfoSet = JSONWrapper.Deserialize(rawResult, JSONWrapper.JSONLibrary.MiniJSON) as List<object>;
                    foreach (object innerResult in friendInfoSet)
                    {
                        Dictionary<string, object> innerResultDictionary = innerResult as Dictionary<string, object>;
                        // Each batch item carries its own response as JSON text in "body", which
                        // is deserialized a second time.
                        Dictionary<string, object> data = JSONWrapper.Deserialize(innerResultDictionary["body"] as string, JSONWrapper.JSONLibrary.MiniJSON) as Dictionary<string, object>;
                        Dictionary<string, string> friendInfo = new Dictionary<string, string>();
                        foreach (KeyValuePair<string, object> dataKVP in data)
                        {
                            // The as cast turns non-string values, such as numbers or nested
                            // objects, into null entries rather than failing.
                            friendInfo.Add(dataKVP.Key, dataKVP.Value as string);
                        }
                        friendInfoList.Add(friendInfo);
                    }

                    if (successCallback != null)
                    {
                        successCallback(friendInfoList);
                    }
                }
            }, new Dictionary<string, string>() { { "access_token", this.AccessToken }, { "batch", batchRequest } });
        }

        private IEnumerator GetPublicFacebookUserInfo(long fbId, Action<IFacebookUser> cb)
        {
            // Cached through AddFacebookUser under whatever UserId this object reports, so a later
            // lookup may hit the cache instead of creating a new one.
            var user = new FacebookUserInfo(0, "Guest", "", true);
            AddFacebookUser(user);
            cb(user);
            yield return null;
        }

        /// <summary>
        /// Our fake login token is actually our facebook ID, so we need to fetch the permissions 
        /// for this client so they can upload their profile picture
        /// </summary>
        /// <param name="accessToken"></param>
        private void EditorLoginWithToken(string accessToken)
        {
            // Chains two requests with the saved token in the query string: /me for the id, then
            // /me/permissions. Either error is only logged and raises no event. On success it
            // builds an AccessToken that expires in 60 days and adds granted and declined lists to
            // its JSON.
            FB.API("/me?fields=id&access_token=" + accessToken, Facebook.Unity.HttpMethod.GET, (graphResult) =>
            {
                if (!string.IsNullOrEmpty(graphResult.Error))
                {
                    System.Diagnostics.Trace.TraceError("Graph API error: {0}", graphResult.Error);
                    return;
                }

                string facebookID = graphResult.ResultDictionary["id"] as string;

                // Now that we've fetch the ID, go and get the enabled permissions
                FB.API("/me/permissions?access_token=" + accessToken, Facebook.Unity.HttpMethod.GET, (permResult) =>
                {
                    if (!string.IsNullOrEmpty(permResult.Error))
                    {
                        System.Diagnostics.Trace.TraceError("Graph API error: {0}", permResult.Error);
                        return;
                    }

                    List<string> grantedPermissions = new List<string>();
                    List<string> declinedPermissions = new List<string>();

                    List<object> data = permResult.ResultDictionary["data"] as List<object>;
                    foreach (IDictionary<string, object> permEntry in data)
                    {
                        // Any status other than "granted" is counted as declined.
                        if (permEntry["status"] as string == "granted")
                        {
                            grantedPermissions.Add(permEntry["permission"] as string);
                        }
                        else
                        {
                            declinedPermissions.Add(permEntry["permission"] as string);
                        }
                    }

                    AccessToken parsedToken = new AccessToken(accessToken,
                                         facebookID,
                                         DateTime.UtcNow.AddDays(60),
                                         grantedPermissions,
                                         DateTime.UtcNow);

                    IDictionary<string, object> tkDict = (IDictionary<string, object>)MiniJSON.Json.Deserialize(parsedToken.ToJson());
                    tkDict.Add("granted_permissions", grantedPermissions);
                    tkDict.Add("declined_permissions", declinedPermissions);
                    string fakeAcccesTokenJson = MiniJSON.Json.Serialize(tkDict);

                    // Trigger a fake response
                    GameObject sdkObject = GameObject.Find("UnityFacebookSDKPlugin");
                    // The same JSON feeds the SDK object here and the LoginResult below, so both
                    // see the same token and permissions.
                    sdkObject.GetComponent<FacebookGameObject>().OnLoginComplete(fakeAcccesTokenJson);

                    Component loginDialog = sdkObject.GetComponent("MockLoginDialog");
                    if (null != loginDialog)
                    {
                        GameObject.Destroy(loginDialog);
                    }

                    // Goes through the normal completion path, so OnLogin fires and its handler
                    // starts GetInfoAndFriends.
                    OnFBLoginComplete(new LoginResult(new ResultContainer(fakeAcccesTokenJson)));
                }, null);

            }, null);
        }
    }
}
