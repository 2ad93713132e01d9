using DorveRo.Network.Models;

namespace DorveRo.Network
{
    public class StartupController : ApiController
    {
        public StartupController(string path) : base(path)
        {
        }

        /// <summary>
        /// Major way for client to get startup information 
        /// whether or not it is signed in.
        /// </summary>
        public Transaction<TStartupInfo> GetStartupInfo<TStartupInfo>(PlatformType platformType)
        where TStartupInfo : StartupInfoBase, new()
        {
            // The request goes to the controller's own path with no sub-path appended.
            RequestBuilder request = RequestBuilder.Get(GetPath());
            // This Transaction is created without the StartUp argument that the purchase and
            // reward calls pass.
            return new Transaction<TStartupInfo>(request);
        }
    }
}
