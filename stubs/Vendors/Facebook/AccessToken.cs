// Stand-in for the Facebook SDK for Unity (Facebook.Unity): AccessToken, the session of the signed-in user.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace Facebook.Unity
{
    public class AccessToken
    {
        public AccessToken(string tokenString, string userId, DateTime expirationTime, IEnumerable<string> permissions, DateTime? lastRefresh)
        {
            if (string.IsNullOrEmpty(tokenString))
                throw new ArgumentNullException("tokenString");
            if (string.IsNullOrEmpty(userId))
                throw new ArgumentNullException("userId");
            if (permissions == null)
                throw new ArgumentNullException("permissions");
            // This stub accepts any expiration time, unlike the Facebook SDK, whose constructor
            // also throws ArgumentException when expirationTime is DateTime.MinValue.
            TokenString = tokenString;
            UserId = userId;
            ExpirationTime = expirationTime;
            Permissions = permissions.ToList();
            LastRefresh = lastRefresh;
        }

        /// <summary>The token of the signed-in user, or null when nobody is signed in.</summary>
        public static AccessToken CurrentAccessToken { get; internal set; }

        public string TokenString { get; private set; }
        public string UserId { get; private set; }
        public DateTime ExpirationTime { get; private set; }
        public IEnumerable<string> Permissions { get; private set; }
        public DateTime? LastRefresh { get; private set; }

        /// <summary>The token as the SDK's JSON (what a login answer carries).</summary>
        public string ToJson()
        {
            var dict = new Dictionary<string, object>();
            dict["opened"] = true;
            dict["access_token"] = TokenString;
            dict["user_id"] = UserId;
            dict["expiration_timestamp"] = ToTimestamp(ExpirationTime).ToString(CultureInfo.InvariantCulture);
            dict["permissions"] = Permissions.Cast<object>().ToList();
            if (LastRefresh.HasValue)
                dict["last_refresh"] = ToTimestamp(LastRefresh.Value).ToString(CultureInfo.InvariantCulture);
            return MiniJSON.Json.Serialize(dict);
        }

        public override string ToString()
        {
            return "AccessToken(user " + UserId + ", expires " + ExpirationTime.ToString("o") + ")";
        }

        internal static long ToTimestamp(DateTime time)
        {
            return (long)(time.ToUniversalTime() - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds;
        }

        /// <summary>Reads a token from a login answer (as ToJson writes, or with granted_permissions); null when there is none.</summary>
        internal static AccessToken FromDictionary(IDictionary<string, object> dict)
        {
            object token, user;
            if (dict == null || !dict.TryGetValue("access_token", out token) || !dict.TryGetValue("user_id", out user)
                || string.IsNullOrEmpty(token as string) || user == null)
                return null;
            DateTime expires = DateTime.UtcNow.AddDays(60);
            object value;
            long seconds;
            if (dict.TryGetValue("expiration_timestamp", out value) && value != null
                && long.TryParse(value.ToString(), NumberStyles.Integer, CultureInfo.InvariantCulture, out seconds))
                expires = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc).AddSeconds(seconds);
            var permissions = new List<string>();
            object perms;
            if ((dict.TryGetValue("granted_permissions", out perms) || dict.TryGetValue("permissions", out perms)) && perms is IEnumerable<object>)
                permissions.AddRange(((IEnumerable<object>)perms).Select(p => p as string).Where(p => p != null));
            DateTime? lastRefresh = null;
            if (dict.TryGetValue("last_refresh", out value) && value != null
                && long.TryParse(value.ToString(), NumberStyles.Integer, CultureInfo.InvariantCulture, out seconds))
                lastRefresh = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc).AddSeconds(seconds);
            return new AccessToken((string)token, user.ToString(), expires, permissions, lastRefresh);
        }
    }
}
