// Stand-in for the Facebook SDK for Unity (Facebook.Unity): FB. The sign-in service is not rebuilt:
// - Init completes on the next frame (callback called) and leaves the SDK object "UnityFacebookSDKPlugin";
// - a login signs in a local user: a numeric user id made once per device (kept in PlayerPrefs) and a newly
//   generated token, with the permissions asked for; LogOut clears it. The session is kept in the data folder
//   (Application.persistentDataPath) and read back at Init, as the SDK keeps its access token;
// - Graph API calls answer on the next frame from the local user: "me" (id, name), "me/permissions",
//   "me/friends" (the friends named by the environment variable DORVERO_FB_FRIENDS, "id:Name,id:Name";
//   none when unset), "me/apprequests" (the held app requests sent to the local user), a user id (id,
//   name), batch requests (one {"code":200,"body":...} per entry), other list edges an empty "data" list,
//   anything else an empty object; a DELETE of a request id removes that request; without a session an
//   OAuth error;
// - AppRequest answers a new request id and the recipients (cancelled when no recipient is given, as the
//   friend picker would be closed);
// - the app requests are held as Facebook holds them, in the data folder (facebook-apprequests.json, a JSON
//   list of Graph apprequest nodes: id, from {id, name}, to {id, name}, message, data, created_time): those
//   the local user sends (one a recipient) and those that friends send to the local user, which their apps
//   put there;
// - Canvas.Pay never charges: the payment dialog answers cancelled;
// - app events and purchases are logged as records (VendorStandIns.VendorLog, "Facebook").
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using VendorStandIns;

namespace Facebook.Unity
{
    public sealed class FB
    {
        private const string UserIdKey = "FacebookStandIn.UserId";
        private const string PluginObjectName = "UnityFacebookSDKPlugin";
        private const string SessionFile = "facebook-session.json";
        private const string RequestsFile = "facebook-apprequests.json";
        private static int nextRequest = 1;

        private FB() { }

        public static bool IsInitialized { get; private set; }

        public static bool IsLoggedIn
        {
            get { return AccessToken.CurrentAccessToken != null && AccessToken.CurrentAccessToken.ExpirationTime > DateTime.UtcNow; }
        }

        public static void Init(InitDelegate onInitComplete = null, HideUnityDelegate onHideUnity = null, string authResponse = null)
        {
            VendorLog.Write("Facebook", "Init");
            VendorDispatcher.Post(() =>
            {
                if (GameObject.Find(PluginObjectName) == null)
                {
                    var go = new GameObject(PluginObjectName);
                    UnityEngine.Object.DontDestroyOnLoad(go);
                    go.AddComponent<StandInFacebookGameObject>();
                }
                IsInitialized = true;
                string kept = Path.Combine(Application.persistentDataPath, SessionFile);
                AccessToken.CurrentAccessToken = File.Exists(kept) ? AccessToken.FromDictionary(MiniJSON.Json.Deserialize(File.ReadAllText(kept)) as IDictionary<string, object>) : null;
                if (!string.IsNullOrEmpty(authResponse))
                    SetSessionFromJson(authResponse);
                if (onInitComplete != null)
                    onInitComplete();
            });
        }

        public static void LogInWithReadPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null)
        {
            List<string> granted = permissions != null ? permissions.Where(p => p != null).ToList() : new List<string>();
            if (!granted.Contains("public_profile"))
                granted.Insert(0, "public_profile");
            VendorLog.Write("Facebook", "LogInWithReadPermissions " + string.Join(",", granted.ToArray()));
            if (!IsInitialized)
                throw new InvalidOperationException("Facebook object is not yet loaded.  Did you call FB.Init()?");
            VendorDispatcher.Post(() =>
            {
                var token = new AccessToken("EAA" + Guid.NewGuid().ToString("N"), LocalUserId(), DateTime.UtcNow.AddDays(60), granted, DateTime.UtcNow);
                KeepSession(token);
                var answer = MiniJSON.Json.Deserialize(token.ToJson()) as Dictionary<string, object>;
                answer["granted_permissions"] = granted.Cast<object>().ToList();
                answer["declined_permissions"] = new List<object>();
                answer["callback_id"] = "1";
                if (callback != null)
                    callback(new LoginResult(new ResultContainer(MiniJSON.Json.Serialize(answer))));
            });
        }

        public static void LogOut()
        {
            VendorLog.Write("Facebook", "LogOut");
            KeepSession(null);
        }

        public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback = null, IDictionary<string, string> formData = null)
        {
            VendorLog.Write("Facebook", "API " + method + " " + query);
            string answer = GraphAnswer(query, method, formData);
            VendorDispatcher.Post(() =>
            {
                if (callback != null)
                    callback(new GraphResult(new ResultContainer(answer)));
            });
        }

        public static void AppRequest(string message, IEnumerable<string> to = null, IEnumerable<object> filters = null, IEnumerable<string> excludeIds = null, int? maxRecipients = null, string data = "", string title = "", FacebookDelegate<IAppRequestResult> callback = null)
        {
            List<string> recipients = to != null ? to.Where(id => !string.IsNullOrEmpty(id)).ToList() : new List<string>();
            if (maxRecipients.HasValue && recipients.Count > maxRecipients.Value)
                recipients = recipients.Take(maxRecipients.Value).ToList();
            var answer = new Dictionary<string, object>();
            if (recipients.Count == 0)
            {
                answer["cancelled"] = true;
            }
            else
            {
                answer["request"] = (nextRequest++).ToString(CultureInfo.InvariantCulture) + DateTime.UtcNow.Ticks.ToString(CultureInfo.InvariantCulture).Substring(10);
                answer["to"] = recipients.Cast<object>().ToList();
            }
            VendorLog.Record("Facebook", "AppRequest title=" + title + " message=" + message + " data=" + data + " to=" + string.Join(",", recipients.ToArray()));
            AccessToken session = AccessToken.CurrentAccessToken;
            if (recipients.Count > 0 && session != null)
            {
                List<object> held = HeldRequests();
                foreach (string id in recipients)
                {
                    string name;
                    Friends().TryGetValue(id, out name);
                    held.Add(new Dictionary<string, object>
                    {
                        { "id", answer["request"] + "_" + id },
                        { "from", new Dictionary<string, object> { { "id", session.UserId }, { "name", "Player " + session.UserId } } },
                        { "to", new Dictionary<string, object> { { "id", id }, { "name", name ?? "Friend " + id } } },
                        { "message", message }, { "data", data }, { "created_time", DateTime.UtcNow.ToString("yyyy-MM-ddTHH:mm:ss+0000", CultureInfo.InvariantCulture) },
                    });
                }
                KeepRequests(held);
            }
            string raw = MiniJSON.Json.Serialize(answer);
            VendorDispatcher.Post(() =>
            {
                if (callback != null)
                    callback(new AppRequestResult(new ResultContainer(raw)));
            });
        }

        /// <summary>The app link the app was opened with: none here.</summary>
        public static void GetAppLink(FacebookDelegate<IAppLinkResult> callback)
        {
            VendorDispatcher.Post(() =>
            {
                if (callback != null)
                    callback(new AppLinkResult(new ResultContainer("{\"did_complete\":true}")));
            });
        }

        public static void LogAppEvent(string logEvent, float? valueToSum = null, Dictionary<string, object> parameters = null)
        {
            VendorLog.Record("Facebook", "AppEvent " + logEvent
                + (valueToSum.HasValue ? " value=" + valueToSum.Value.ToString(CultureInfo.InvariantCulture) : "")
                + (parameters != null ? " " + MiniJSON.Json.Serialize(parameters) : ""));
        }

        public static void LogPurchase(float logPurchase, string currency = null, Dictionary<string, object> parameters = null)
        {
            VendorLog.Record("Facebook", "Purchase " + logPurchase.ToString(CultureInfo.InvariantCulture) + " " + (currency ?? "USD")
                + (parameters != null ? " " + MiniJSON.Json.Serialize(parameters) : ""));
        }

        public sealed class Canvas
        {
            private Canvas() { }

            /// <summary>The payment dialog: nothing is ever charged here, it answers cancelled.</summary>
            public static void Pay(string product, string action = "purchaseitem", int quantity = 1, int? quantityMin = null, int? quantityMax = null, string requestId = null, string pricepointId = null, string testCurrency = null, FacebookDelegate<IPayResult> callback = null)
            {
                VendorLog.Write("Facebook", "Canvas.Pay " + product + " x" + quantity + ": no payment service, answered cancelled");
                VendorDispatcher.Post(() =>
                {
                    if (callback != null)
                        callback(new PayResult(new ResultContainer("{\"cancelled\":true,\"error_code\":1383010,\"error_message\":\"User canceled the order.\"}")));
                });
            }
        }

        /// <summary>The local user's numeric id, made once per device.</summary>
        private static string LocalUserId()
        {
            string id = PlayerPrefs.GetString(UserIdKey, "");
            if (string.IsNullOrEmpty(id))
            {
                var rng = new System.Random();
                id = "10" + rng.Next(100000000, 999999999).ToString(CultureInfo.InvariantCulture) + rng.Next(1000, 9999).ToString(CultureInfo.InvariantCulture);
                PlayerPrefs.SetString(UserIdKey, id);
                PlayerPrefs.Save();
            }
            return id;
        }

        internal static void SetSessionFromJson(string accessTokenJson)
        {
            AccessToken token = AccessToken.FromDictionary(MiniJSON.Json.Deserialize(accessTokenJson) as IDictionary<string, object>);
            if (token != null)
                KeepSession(token);
        }

        /// <summary>The session from now on, kept in the data folder for the next run (none: the file goes).</summary>
        private static void KeepSession(AccessToken token)
        {
            AccessToken.CurrentAccessToken = token;
            string kept = Path.Combine(Application.persistentDataPath, SessionFile);
            if (token != null)
                File.WriteAllText(kept, token.ToJson());
            else
                File.Delete(kept);
        }

        private static string GraphAnswer(string query, HttpMethod method, IDictionary<string, string> formData)
        {
            string path = (query ?? "").Trim();
            var parameters = new Dictionary<string, string>();
            int q = path.IndexOf('?');
            if (q >= 0)
            {
                foreach (string pair in path.Substring(q + 1).Split('&'))
                {
                    int eq = pair.IndexOf('=');
                    if (eq > 0)
                        parameters[Uri.UnescapeDataString(pair.Substring(0, eq))] = Uri.UnescapeDataString(pair.Substring(eq + 1));
                }
                path = path.Substring(0, q);
            }
            if (formData != null)
            {
                foreach (KeyValuePair<string, string> kv in formData)
                    parameters[kv.Key] = kv.Value;
            }
            path = path.Trim('/');

            AccessToken session = AccessToken.CurrentAccessToken;
            string token;
            parameters.TryGetValue("access_token", out token);
            bool authorised = session != null && (string.IsNullOrEmpty(token) || token == session.TokenString);
            if (!authorised)
                return "{\"error\":{\"message\":\"An active access token must be used to query information about the current user.\",\"type\":\"OAuthException\",\"code\":2500}}";

            string batch;
            if (parameters.TryGetValue("batch", out batch) && method == HttpMethod.POST)
                return BatchAnswer(batch, session);
            return NodeAnswer(path, method, session);
        }

        private static string NodeAnswer(string path, HttpMethod method, AccessToken session)
        {
            if (method == HttpMethod.DELETE)
            {
                KeepRequests(HeldRequests().Where(r => !path.Equals(RequestField(r, null, "id"))).ToList());
                return "{\"success\":true}";
            }
            if (path == "me" || path == session.UserId)
            {
                var me = new Dictionary<string, object>();
                me["id"] = session.UserId;
                me["name"] = "Player " + session.UserId;
                me["installed"] = true;
                return MiniJSON.Json.Serialize(me);
            }
            if (path == "me/friends")
            {
                var data = Friends().Select(f => (object)new Dictionary<string, object> { { "id", f.Key }, { "name", f.Value }, { "installed", true } }).ToList();
                return MiniJSON.Json.Serialize(new Dictionary<string, object>
                {
                    { "data", data },
                    { "summary", new Dictionary<string, object> { { "total_count", (long)data.Count } } },
                });
            }
            if (path == "me/apprequests")
            {
                var data = HeldRequests().Where(r => session.UserId.Equals(RequestField(r, "to", "id"))).ToList();
                return MiniJSON.Json.Serialize(new Dictionary<string, object> { { "data", data } });
            }
            if (path == "me/permissions")
            {
                var data = session.Permissions.Select(p => (object)new Dictionary<string, object> { { "permission", p }, { "status", "granted" } }).ToList();
                return MiniJSON.Json.Serialize(new Dictionary<string, object> { { "data", data } });
            }
            if (method == HttpMethod.POST)
                return "{\"success\":true}";
            if (path.Contains("/"))
                return "{\"data\":[]}"; // an edge of a node: nothing is there
            if (path.Length > 0 && path.All(char.IsDigit))
            {
                var node = new Dictionary<string, object> { { "id", path } };
                string name;
                if (Friends().TryGetValue(path, out name))
                    node["name"] = name;
                return MiniJSON.Json.Serialize(node);
            }
            return "{}";
        }

        /// <summary>The held app requests (Graph apprequest nodes); none when the file is missing.</summary>
        private static List<object> HeldRequests()
        {
            string file = Path.Combine(Application.persistentDataPath, RequestsFile);
            return (File.Exists(file) ? MiniJSON.Json.Deserialize(File.ReadAllText(file)) as List<object> : null) ?? new List<object>();
        }

        private static void KeepRequests(List<object> requests)
        {
            File.WriteAllText(Path.Combine(Application.persistentDataPath, RequestsFile), MiniJSON.Json.Serialize(requests));
        }

        /// <summary>A field of a request node, or of its part ("from", "to"), as text; null when missing.</summary>
        private static string RequestField(object request, string part, string field)
        {
            var node = request as IDictionary<string, object>;
            object value = null;
            if (node != null && part != null && node.TryGetValue(part, out value))
                node = value as IDictionary<string, object>;
            return node != null && node.TryGetValue(field, out value) && value != null ? Convert.ToString(value, CultureInfo.InvariantCulture) : null;
        }

        /// <summary>The local user's friends: DORVERO_FB_FRIENDS = "id:Name,id:Name" (id to name).</summary>
        private static Dictionary<string, string> Friends()
        {
            var friends = new Dictionary<string, string>();
            string setting = Environment.GetEnvironmentVariable("DORVERO_FB_FRIENDS");
            if (string.IsNullOrEmpty(setting))
                return friends;
            foreach (string entry in setting.Split(','))
            {
                string e = entry.Trim();
                if (e.Length == 0)
                    continue;
                int colon = e.IndexOf(':');
                string id = colon >= 0 ? e.Substring(0, colon).Trim() : e;
                string name = colon >= 0 ? e.Substring(colon + 1).Trim() : "Friend " + id;
                if (id.Length > 0)
                    friends[id] = name;
            }
            return friends;
        }

        private static string BatchAnswer(string batch, AccessToken session)
        {
            var answers = new List<object>();
            var entries = MiniJSON.Json.Deserialize(batch) as List<object>;
            if (entries == null)
                return "{\"error\":{\"message\":\"Invalid batch parameter\",\"type\":\"GraphBatchException\",\"code\":190}}";
            foreach (object entry in entries)
            {
                var e = entry as Dictionary<string, object>;
                string relative = e != null && e.ContainsKey("relative_url") ? Convert.ToString(e["relative_url"], CultureInfo.InvariantCulture) : "";
                string verb = e != null && e.ContainsKey("method") ? Convert.ToString(e["method"], CultureInfo.InvariantCulture) : "GET";
                HttpMethod m = string.Equals(verb, "DELETE", StringComparison.OrdinalIgnoreCase) ? HttpMethod.DELETE
                    : string.Equals(verb, "POST", StringComparison.OrdinalIgnoreCase) ? HttpMethod.POST : HttpMethod.GET;
                string p = relative;
                int q = p.IndexOf('?');
                if (q >= 0) p = p.Substring(0, q);
                string body = NodeAnswer(p.Trim('/'), m, session);
                if (m == HttpMethod.DELETE)
                    body = "true";
                answers.Add(new Dictionary<string, object> { { "code", 200L }, { "headers", new List<object>() }, { "body", body } });
            }
            return MiniJSON.Json.Serialize(answers);
        }
    }

    public static class Constants
    {
        /// <summary>Whether the game runs in the Unity editor (as the engine says).</summary>
        public static bool IsEditor
        {
            get { return Application.isEditor; }
        }
    }

    /// <summary>The SDK's own GameObject component; native logins report back through it.</summary>
    public abstract class FacebookGameObject : MonoBehaviour
    {
        /// <summary>A finished login, given as the access token's JSON: it becomes the current session.</summary>
        public void OnLoginComplete(string message)
        {
            FB.SetSessionFromJson(message);
        }
    }

    internal sealed class StandInFacebookGameObject : FacebookGameObject
    {
    }
}
