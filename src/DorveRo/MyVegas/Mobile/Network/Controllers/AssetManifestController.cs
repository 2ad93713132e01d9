using DorveRo.Network;
using System;

namespace DorveRo.MyVegas.Mobile.Network.Controllers
{
    /// <summary>
    /// An API controller for asset manifest endpoints.
    /// </summary>
    public class AssetManifestController
    {
        /// <summary>
        /// The full manifest URL, not a base path.
        /// </summary>
        private string path;

        /// <summary>
        /// Initializes a new instance of the <see cref="AssetManifestController"/> class.
        /// </summary>
        /// <param name="assetManifestUrl">The path to the asset manifest endpoint(s.)</param>
        public AssetManifestController(string assetManifestUrl)
        {
            path = assetManifestUrl;
        }

        /// <summary>
        /// Gets the asset manifest.
        /// </summary>
        public Transaction<AssetManifest> GetManifest()
        {
            // The request uses the no-cache JSON headers. A null or empty path makes Uri
            // construction throw, so check IsLocal first.
            RequestBuilder requestBuilder = RequestBuilder.Get(this.Path, DorveRo.Network.RequestBuilder.NoCacheJsonTypeHeaders);
            // The null second argument means no StartUp dependency, unlike the balance and bonus
            // calls.
            return new Transaction<AssetManifest>(requestBuilder, null, true);
        }

        /// <summary>
        /// Gets the configured path to the asset manifest.
        /// </summary>
        private System.Uri Path { get { return new System.Uri(this.path); } }

        /// <summary>
        /// True when no manifest URL was given.
        /// </summary>
        public bool IsLocal
        {
            get
            {
                return string.IsNullOrEmpty(path);
            }
        }
    }
}
