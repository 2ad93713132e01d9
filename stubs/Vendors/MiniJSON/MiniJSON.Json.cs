// Stand-in for MiniJSON (namespace MiniJSON, static class Json): Deserialize/Serialize in MiniJSON's shapes,
// done by Newtonsoft.Json (see MiniJsonCore).
namespace MiniJSON
{
    public static class Json
    {
        /// <summary>Dictionary&lt;string, object&gt;, List&lt;object&gt;, long, double, string, bool or null; null for invalid text.</summary>
        public static object Deserialize(string json)
        {
            return VendorStandIns.MiniJson.MiniJsonCore.Deserialize(json);
        }

        public static string Serialize(object obj)
        {
            return VendorStandIns.MiniJson.MiniJsonCore.Serialize(obj);
        }
    }
}
