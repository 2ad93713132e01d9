/*
 * Issues hourly bonus POST requests. Collect posts to "collect" and returns a transaction typed to
 * HourlyBonusCollectResponse, built with Bootstrap.Instance.StartUp and true. PostHourlyBonusCheat
 * posts to "CheatForceCollect" as an untyped transaction with no further arguments.
 */
using DorveRo.MyVegas.Mobile.Network.Models;
using DorveRo.Network.Models.Responses;
using DorveRo.Network;

namespace DorveRo.MyVegas.Mobile.Network.Controllers
{
    public class HourlyBonusController : ApiController
    {
        public HourlyBonusController(string path) : base(path)
        {
        }

        public Transaction<HourlyBonusCollectResponse> Collect()
        {
            RequestBuilder requestBuilder = RequestBuilder.Post(this.GetPath("collect"));
            return new Transaction<HourlyBonusCollectResponse>(requestBuilder, Bootstrap.Instance.StartUp, true);
        }

        public Transaction PostHourlyBonusCheat()
        {
            RequestBuilder requestBuilder = RequestBuilder.Post(this.GetPath("CheatForceCollect"));
            return new Transaction(requestBuilder);
        }
    }
}
