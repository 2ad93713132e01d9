// Stand-in for the AOT-safe MiniJSON variant (namespace MiniJSON_AOTSafe, static class Json); same shapes as
// MiniJSON.Json, done by Newtonsoft.Json (see MiniJsonCore). The game's MiniJSON_AOTSafe folder holds only
// the extension methods that call it.
namespace MiniJSON_AOTSafe
{
    public static class Json
    {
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
