/*
 * Adds extension methods that turn dictionaries and lists into JSON strings and parse JSON strings
 * back. Each one delegates to Json.Serialize or Json.Deserialize, and the parsing methods cast the
 * result to the requested collection type.
 */
using System.Collections;
using System.Collections.Generic;

namespace MiniJSON_AOTSafe
{
    public static class MiniJsonExtensions
    {
        public static string toJson(this Dictionary<string, object> obj)
        {
            return Json.Serialize(obj);
        }

        public static string toJson(this List<Dictionary<string, object>> obj)
        {
            return Json.Serialize(obj);
        }

        public static string toJson(this List<object> obj)
        {
            return Json.Serialize(obj);
        }

        public static List<object> listFromJson(this string json)
        {
            // The cast throws InvalidCastException when Deserialize returns a non-null object of
            // any other type.
            return (List<object>)Json.Deserialize(json);
        }

        public static Dictionary<string, object> dictionaryFromJson(this string json)
        {
            return (Dictionary<string, object>)Json.Deserialize(json);
        }

        public static Hashtable hashtableFromJson(this string json)
        {
            return (Hashtable)Json.Deserialize(json);
        }
    }
}
