/*
 * Turns one parsed Graph API request node into read-only properties. The node's values are read
 * through Get, GetString and GetLong, so a missing or odd-shaped key leaves its property at its
 * default instead of throwing. The game's payload is the only part parsed further, as JSON.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Newtonsoft.Json;

namespace DorveRo.Social
{
    /// <summary>
    /// A Facebook app request read from a Graph API "apprequests" node: "id", "message",
    /// "from"/"to" ({"id","name"}), "created_time" and the game's "data" payload. A missing
    /// payload leaves RequestData null; one that does not parse gives RequestType bad.
    /// </summary>
    public class FBAppRequest : IFBAppRequest
    {
        public FBAppRequest(IDictionary<string, object> requestNode)
        {
            // A null node leaves every property at its default: null strings, zero ids and
            // default(DateTime).
            if (requestNode == null)
            {
                return;
            }

            RequestId = GetString(requestNode, "id");
            Message = GetString(requestNode, "message");

            // "from" and "to" must be nested dictionaries; any other shape, or a missing key,
            // leaves that side's id at 0 and its name null.
            IDictionary<string, object> from = Get(requestNode, "from") as IDictionary<string, object>;
            if (from != null)
            {
                FromId = GetLong(from, "id");
                FromName = GetString(from, "name");
            }

            IDictionary<string, object> to = Get(requestNode, "to") as IDictionary<string, object>;
            if (to != null)
            {
                ToId = GetLong(to, "id");
                ToName = GetString(to, "name");
            }

            DateTime created;
            // A missing or unparsable time gives TryParse a null or bad string, so RequestDateTime
            // keeps its default value.
            if (DateTime.TryParse(GetString(requestNode, "created_time"), CultureInfo.InvariantCulture,
                DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal, out created))
            {
                RequestDateTime = created;
            }

            string data = GetString(requestNode, "data");
            if (data != null)
            {
                try
                {
                    // Only a JsonException is caught; the raw payload text is kept in the
                    // bad-typed data so callers can still inspect it.
                    RequestData = JsonConvert.DeserializeObject<FBRequestData>(data);
                }
                catch (JsonException)
                {
                    RequestData = new FBRequestData(FBRequestData.FBAppRequestPlatform.facebook, FBRequestData.FBAppRequestType.bad, data);
                }
            }
        }

        public string RequestId { get; private set; }
        public string Message { get; private set; }
        public long FromId { get; private set; }
        public string FromName { get; private set; }
        public long ToId { get; private set; }
        public string ToName { get; private set; }
        public DateTime RequestDateTime { get; private set; }
        public FBRequestData RequestData { get; private set; }

        private static object Get(IDictionary<string, object> node, string key)
        {
            object value;
            // TryGetValue turns a missing key into null rather than a KeyNotFoundException.
            return node.TryGetValue(key, out value) ? value : null;
        }

        private static string GetString(IDictionary<string, object> node, string key)
        {
            object value = Get(node, key);
            return value == null ? null : value.ToString();
        }

        private static long GetLong(IDictionary<string, object> node, string key)
        {
            long result;
            // Numbers and numeric strings both go through ToString, so "12345" and 12345 both give
            // 12345L; anything else gives 0.
            return long.TryParse(GetString(node, key), out result) ? result : 0L;
        }
    }
}
