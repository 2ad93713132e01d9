/*
 * Builds the machine's two server calls: Spin posts a MegaLuckyMachineSpinRequest carrying the
 * premium spent to the "spin" path, and GetState sends a GET to "getstate". Each returns a
 * transaction wrapping its request, typed to its reply model.
 */
using DorveRo.MyVegas.Mobile.Network.Models;
using DorveRo.Network;

namespace DorveRo.MyVegas.Mobile.Network.Controllers
{
    public class MegaLuckyMachineController : ApiController
    {
        public MegaLuckyMachineController(string path) : base(path) {}

        public Transaction<MegaLuckyMachineSpinResult> Spin(int premiumSpent) {
            var postModel = new MegaLuckyMachineSpinRequest(premiumSpent);
            RequestBuilder request = RequestBuilder.Post(this.GetPath("spin"), postModel);

            return new Transaction<MegaLuckyMachineSpinResult>(request);
        }

        /// <returns>The state of the machine.</returns>
        public Transaction<MegaLuckyMachineState> GetState() {
            RequestBuilder request = RequestBuilder.Get(this.GetPath("getstate"));

            return new Transaction<MegaLuckyMachineState>(request);
        }
    }
}
