using System;
using System.Collections.Generic;
using System.Linq;

namespace DorveRo.Network
{
    /// <summary>
    /// Base of the API controllers: holds the controller's base path from the index and builds
    /// request paths under it.
    /// </summary>
    public abstract class ApiController
    {
        /// <summary>
        /// The base path of this controller, relative to NetworkManager.RootUrl.
        /// </summary>
        private readonly string path;

        /// <summary>
        /// Initializes a new instance of the <see cref="ApiController"/> class.
        /// </summary>
        /// <param name="path">The base path to the API path(s.)</param>
        protected ApiController(string path)
        {
            this.path = path;
        }

        /// <summary>
        /// Relative URI made of the base path and each component joined by "/". For example,
        /// base path "api/rewards" with ("available", 3) gives "api/rewards/available/3".
        /// </summary>
        protected Uri GetPath(params object[] pathComponents)
        {
            string fullPath = string.Join(
                "/",
                new List<object> { path }
                .Concat(pathComponents)
                .Select(obj => obj.ToString())
                .ToArray());

            return new Uri(fullPath, UriKind.Relative);
        }
    }
}
