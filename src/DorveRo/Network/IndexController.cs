using DorveRo.Network;
using DorveRo.Network.Models;
using System;
using System.Collections.Generic;

namespace DorveRo.Network
{
    /// <summary>
    /// An API controller for Index endpoints.
    /// </summary>
    public class IndexController : ApiController
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="IndexController"/> class.
        /// </summary>
        /// <param name="path">The base path to the API path(s.)</param>
        public IndexController(string path) : base(path) { }

        /// <summary>
        /// Gets the index.
        /// </summary>
        public Transaction<DorveRo.Network.Models.Index> GetIndex(DeviceProfile deviceProfile)
        {
            // The metadata is passed empty.
            Dictionary<string, string> metadata = new Dictionary<string, string>();
            
            RequestBuilder requestBuilder = RequestBuilder.Get(this.GetPath(), metadata);
            // The explicit null and false differ from the StartUp and true used by the setup
            // calls.
            return new Transaction<DorveRo.Network.Models.Index>(requestBuilder, null, false);
        }
    }
}
