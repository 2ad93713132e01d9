using System.Collections.Generic;
using DorveRo.Helpshift;

namespace DorveRo.Social
{
    /// <summary>
    /// The permissions a user granted the app, read from the raw result of the Graph API
    /// "me/permissions" call: {"data":[{"permission":"email","status":"granted"}, ...]}.
    /// Text that does not parse gives no permissions.
    /// </summary>
    public class PermissionsComponent
    {
        private readonly List<string> granted = new List<string>();

        public PermissionsComponent(string rawResult)
        {
            IDictionary<string, object> result = MiniJSON.Json.Deserialize(rawResult) as IDictionary<string, object>;
            object data;
            if (result == null || !result.TryGetValue("data", out data) || !(data is List<object>))
            {
                return;
            }

            foreach (object entry in (List<object>)data)
            {
                IDictionary<string, object> permission = entry as IDictionary<string, object>;
                if (permission != null && (permission["status"] as string) == "granted")
                {
                    granted.Add(permission["permission"] as string);
                }
            }
        }

        /// <summary>
        /// The granted permissions, comma separated, as sent with the support metadata.
        /// </summary>
        [IsHelpshiftMetaData]
        public string Granted
        {
            get { return string.Join(",", granted.ToArray()); }
        }
    }
}
