/*
 * Wraps this machine's two server calls in typed Transaction objects. Spin posts a body carrying
 * the premium amount to the "spin" action and expects a MegaLuckyMachineSpinResult. GetState
 * issues a bodyless GET to "getstate" for a MegaLuckyMachine3State.
 */
using DorveRo.ZalvaRia.Mobile.Network.Models;
using DorveRo.Network;
using DorveRo.MyVegas.Mobile.Network.Models;

namespace DorveRo.ZalvaRia.Mobile.Network.Controllers
{
    public class MegaLuckyMachine3Controller : ApiController
    {

        public MegaLuckyMachine3Controller(string path) : base(path)
        {

        }

        public Transaction<MegaLuckyMachineSpinResult> Spin(int premiumSpent)
        {
            // The premium amount goes out as the PremiumSpent field of the JSON body.
            MegaLuckyMachine3SpinRequest spinRequest = new MegaLuckyMachine3SpinRequest(premiumSpent);
            RequestBuilder request = RequestBuilder.Post(GetPath("spin"), spinRequest);
            return new Transaction<MegaLuckyMachineSpinResult>(request);
        }

        public Transaction<MegaLuckyMachine3State> GetState()
        {
            RequestBuilder request = RequestBuilder.Get(GetPath("getstate"));
            return new Transaction<MegaLuckyMachine3State>(request);
        }
    }
}
