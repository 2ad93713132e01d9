namespace MiniJSON_AOTSafe
{
    /// <summary>
    /// The AOT-safe entry point: the same plain objects and JSON text as MiniJSON.Json, which
    /// uses no runtime code generation.
    /// </summary>
    public static class Json
    {
        public static object Deserialize(string json)
        {
            return MiniJSON.Json.Deserialize(json);
        }

        public static string Serialize(object obj)
        {
            return MiniJSON.Json.Serialize(obj);
        }
    }
}
