/*
 * Exposes Json.Serialize and Json.Deserialize as extension methods, so dictionaries and lists can
 * be turned into JSON text and JSON strings can be parsed back into a typed collection. The
 * parsing methods cast the untyped result with an explicit cast, so if the top-level JSON value is
 * of another type the cast throws InvalidCastException.
 */
using System.Collections.Generic;
using MiniJSON_AOTSafe;

namespace DorveRo.Social.MiniJSON_AOTSafe {
    public static class MiniJsonExtensions {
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
            return (List<object>) Json.Deserialize(json);
        }

        public static Dictionary<string, object> dictionaryFromJson(this string json)
        {
            return (Dictionary<string, object>) Json.Deserialize(json);
        }

        public static System.Collections.Hashtable hashtableFromJson(this string json)
        {
            return (System.Collections.Hashtable)Json.Deserialize(json);
        }
    }
}
