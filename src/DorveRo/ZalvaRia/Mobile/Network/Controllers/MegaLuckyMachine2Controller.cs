/*
 * Wraps two server calls for the second lucky machine, each returning a Transaction built from a
 * RequestBuilder. Spin POSTs the premium amount, wrapped in a MegaLuckyMachine2SpinRequest, to the
 * "spin" path, and GetState sends a GET to "getstate" and reads back the machine state.
 */
using DorveRo.Network;
using DorveRo.ZalvaRia.Mobile.Network.Models;
using DorveRo.MyVegas.Mobile.Network.Models;

namespace DorveRo.ZalvaRia.Mobile.Network.Controllers {
		public class MegaLuckyMachine2Controller : ApiController {
			public MegaLuckyMachine2Controller(string path)
                : base(path)
            {
            }

			public Transaction<MegaLuckyMachineSpinResult> Spin(int premiumSpent) {
				MegaLuckyMachine2SpinRequest spinParams = new MegaLuckyMachine2SpinRequest(premiumSpent);
                RequestBuilder builder = RequestBuilder.Post(GetPath("spin"), spinParams);
                return new Transaction<MegaLuckyMachineSpinResult>(builder);
			}

            public Transaction<MegaLuckyMachine2State> GetState() {
                RequestBuilder builder = RequestBuilder.Get(GetPath("getstate"));
                return new Transaction<MegaLuckyMachine2State>(builder);
            }
		}
}
