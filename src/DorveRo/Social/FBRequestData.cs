using Newtonsoft.Json;

namespace DorveRo.Social
{
    /// <summary>
    /// The payload the game puts in the "data" field of a Facebook app request, serialized as
    /// JSON: which platform sent it, what kind of request it is, and the request's own data.
    /// </summary>
    public class FBRequestData
    {
        public enum FBAppRequestPlatform
        {
            facebook
        }

        /// <summary>
        /// bad marks a payload that could not be read.
        /// </summary>
        public enum FBAppRequestType
        {
            bad,
            gift
        }

        public FBRequestData()
        {
        }

        public FBRequestData(FBAppRequestPlatform platform, FBAppRequestType requestType, string data)
        {
            Platform = platform;
            RequestType = requestType;
            Data = data;
        }

        [JsonProperty]
        public FBAppRequestPlatform Platform { get; set; }

        [JsonProperty]
        public FBAppRequestType RequestType { get; set; }

        [JsonProperty]
        public string Data { get; set; }
    }
}
