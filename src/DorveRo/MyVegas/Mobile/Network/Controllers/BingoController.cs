using DorveRo.Network;
using DorveRo.Network.Models;

namespace DorveRo.MyVegas.Mobile.Network.Controllers
{
    /// <summary>
    /// An API controller for Bingo endpoints
    /// </summary>
    public class BingoController : ApiController
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="BingoController"/> class.
        /// </summary>
        /// <param name="path">The base path to the API path</param>
        public BingoController(string path) : base(path) { }

        /// <summary>
        /// Gets the state of the Bingo game
        /// </summary>
        public Transaction<BingoState> GetState()
        {
            // Both bingo calls target the controller's base path. Only the HTTP verb differs: GET
            // reads the state.
            RequestBuilder requestBuilder = RequestBuilder.Get(this.GetPath(string.Empty));
            // Built without the StartUp or setup arguments that other controllers pass.
            return new Transaction<BingoState>(requestBuilder);
        }

        /// <summary>
        /// Requests a new Bingo game
        /// </summary>
        public Transaction<BingoState> Play()
        {
            // A POST to the same path starts a new game, so it must not be retried as if it were a
            // read.
            RequestBuilder requestBuilder = RequestBuilder.Post(this.GetPath(string.Empty));
            return new Transaction<BingoState>(requestBuilder);
        }

    }
}
