/*
 * Declares an API controller with no endpoints of its own; its constructor only passes the path to
 * the ApiController base.
 */
using DorveRo.Network;

namespace DorveRo.MyVegas.Mobile.Network.Controllers
{
    public class ResetController : ApiController
    {
        public ResetController(string path) : base(path) {}
    }
}
