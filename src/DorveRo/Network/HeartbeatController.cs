using DorveRo.Network;

namespace DorveRo.Network
{
    /// <summary>
    /// An API controller for Heartbeat endpoints.
    /// </summary>
    public class HeartbeatController : ApiController
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="HeartbeatController"/> class.
        /// </summary>
        /// <param name="path">The path.</param>
        public HeartbeatController(string path) : base(path) { }

        /// <summary>
        /// Gets the heartbeat.
        /// </summary>
        public Transaction GetHeartbeat()
        {
            // A plain GET on the base path with an untyped Transaction, so no response model is
            // parsed.
            RequestBuilder requestBuilder = RequestBuilder.Get(this.GetPath());            
            return new Transaction(requestBuilder);
        }
    }
}
